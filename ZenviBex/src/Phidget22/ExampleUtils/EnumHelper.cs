using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Phidget22.ExampleUtils
{
	/// <summary>
	/// Enum values as combo box items and as the text of their Description attributes.
	/// </summary>
	public static class EnumHelper
	{
		/// <summary>
		/// One item per value, for a combo box bound with ValueMember "Key" (the value itself, boxed
		/// as its enum type) and DisplayMember "Value" (its description).
		/// </summary>
		public static IList ToList(Type enumType)
		{
			List<KeyValuePair<Enum, string>> list = new List<KeyValuePair<Enum, string>>();
			foreach (Enum value in Enum.GetValues(enumType))
				list.Add(new KeyValuePair<Enum, string>(value, value.GetDescription()));
			return list;
		}

		/// <summary>
		/// The Description attribute of the value, or its name where it has none.
		/// </summary>
		public static string GetDescription(this Enum value)
		{
			FieldInfo field = value.GetType().GetField(value.ToString());
			DescriptionAttribute attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
			return attribute != null ? attribute.Description : value.ToString();
		}
	}
}
