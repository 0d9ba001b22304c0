// Stand-in for the engine's script runtime (Boo.Lang.Runtime.RuntimeServices and UnityScript.Lang.Array),
// which no package registry serves: only the members that dbAccess and MainMenu call.
using System;
using System.Collections.Generic;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}

		// Only string addition is called: either side may be any object, as the script's "+" allows.
		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			if (operatorName != "op_Addition")
				throw new NotSupportedException(operatorName);
			return string.Concat(lhs, rhs);
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
				return value;
			return Convert.ChangeType(value, toType);
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			return object.Equals(lhs, rhs);
		}
	}
}

namespace UnityScript.Lang
{
	public class Array
	{
		private readonly List<object> items;

		public Array(params object[] values)
		{
			items = new List<object>(values);
		}

		public object this[int index]
		{
			get { return items[index]; }
		}

		public int length
		{
			get { return items.Count; }
		}

		public void Push(object value)
		{
			items.Add(value);
		}
	}
}
