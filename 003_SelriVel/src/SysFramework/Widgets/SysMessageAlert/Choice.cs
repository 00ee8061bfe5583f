namespace SysFramework.Widgets.SysMessageAlert
{
    /// <summary>
    /// Chooses which buttons the message alert shows.
    /// </summary>
    public enum Choice
    {
        YESNO,
        YES,
        NO,
        OK
    }
}
