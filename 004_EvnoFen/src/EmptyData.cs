using System;

namespace EvnoFen
{
	/// <summary>
	/// Converts database values: DBNull or null gives the type's empty value.
	/// </summary>
	public class EmptyData
	{
		private static bool IsEmpty(object Value)
		{
			return Value == null || Value == DBNull.Value;
		}

		public static int IntValue(object Value)
		{
			return IsEmpty(Value) ? 0 : Convert.ToInt32(Value);
		}

		public static string StringValue(object Value)
		{
			return IsEmpty(Value) ? string.Empty : Convert.ToString(Value);
		}

		public static bool BoolValue(object Value)
		{
			return IsEmpty(Value) ? false : Convert.ToBoolean(Value);
		}

		public static DateTime DateValue(object Value)
		{
			return IsEmpty(Value) ? DateTime.MinValue : Convert.ToDateTime(Value);
		}

		public static decimal DecimalValue(object Value)
		{
			return IsEmpty(Value) ? 0m : Convert.ToDecimal(Value);
		}

		public static char CharValue(object Value)
		{
			return IsEmpty(Value) ? char.MinValue : Convert.ToChar(Value);
		}

		/// <summary>
		/// What a DataRow gets: DBNull for null or empty text, else the value.
		/// </summary>
		public static object EmptyValue(object Value)
		{
			if (Value == null || (Value is string && ((string)Value).Length == 0))
				return DBNull.Value;
			return Value;
		}
	}
}
