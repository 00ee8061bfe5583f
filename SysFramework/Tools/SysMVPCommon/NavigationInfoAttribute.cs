/*
 * Declares an attribute that tags a class with a name and a parent container string.
 */
namespace SysFramework.Tools.SysMVPCommon
{
	using System;

	/// <summary>
	/// Only classes can carry it, and at most once each, since AllowMultiple keeps its default of
	/// false.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class NavigationInfoAttribute : Attribute
	{
		public string Name { get; set; }
		public string ParentContainer { get; set; }

		public NavigationInfoAttribute(string name, string parentcontainer)
		{
			Name = name;
			ParentContainer = parentcontainer;
		}
	}
}
