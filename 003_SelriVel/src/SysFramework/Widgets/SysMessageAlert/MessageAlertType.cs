namespace SysFramework.Widgets.SysMessageAlert
{
	/// <summary>
	/// Chooses the icon and tone of the message alert.
	/// </summary>
	public enum MessageAlertType
	{
		ERROR,
		WARNING,
		INFORMATION,
		QUESTION
	}
}
