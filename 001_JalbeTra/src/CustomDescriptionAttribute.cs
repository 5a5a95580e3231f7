/*
 * Holds the label that EnumHelper and Extensions read from enum members.
 */
using System;
namespace JalbeTra
{
	public class CustomDescriptionAttribute : Attribute
	{
		public virtual string Name { get; set; }
	}
}
