/*
 * Brand values numbered from 1, so QUARENOR is 2 and SYNOMEX 3.
 */
namespace SysFramework.Widgets.SysMessageAlert
{
    public enum BRAND_NAME
    {
        PRINOVEX = 1,
        QUARENOR,
        SYNOMEX
    }
}
