/*
 * Maps enum values to display text and back through DescriptionAttribute: a value's text is its
 * first Description, else its member name, and lookup by text reverses that rule.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;


namespace TELBEZO.Hive.Cms.UI.Shared.Extensions
{
	public static class EnumExtension
	{
		public static string GetEnumDescription(this Enum enumValue)
		{
			// The field is found by the ToString name, so an undefined number or a combined flags
			// value finds no field and this line throws.
			DescriptionAttribute[] attributes = (DescriptionAttribute[])enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
			if (attributes.Length == 0)
			{
				return enumValue.ToString();
			}
			return attributes[0].Description;
		}

		public static T GetValueFromDescription<T>(string description) where T : Enum
		{
			foreach (FieldInfo field in typeof(T).GetFields())
			{
				DescriptionAttribute attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
				// A field with a Description matches only by that text, never by its name; the
				// first match is returned.
				if (attribute != null)
				{
					if (attribute.Description == description)
					{
						return (T)field.GetValue(null);
					}
				}
				else if (field.Name == description)
				{
					return (T)field.GetValue(null);
				}
			}
			throw new ArgumentException("", "");
		}
	}
}
