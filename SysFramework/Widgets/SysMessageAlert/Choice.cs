/*
 * Alert button choices; YesNo is an alias with the same value as YESNO.
 */
namespace SysFramework.Tools
{
    public enum Choice
    {
        YESNO,
        YES,
        NO,
        OK,
        OkCancel,
        YesNo = YESNO
    }
}
