/*
 * Alert icons; the mixed-case members are aliases of the upper-case ones.
 */
namespace SysFramework.Tools
{
	public enum IconType
	{
		ERROR,
		WARNING,
		INFORMATION,
		QUESTION,
		Stop,
		Error = ERROR,
		Warning = WARNING,
		Information = INFORMATION
	}
}
