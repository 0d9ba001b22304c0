// Stand-in for the engine's script runtime's UnityScript.Lang.Array, which no package registry serves:
// only the members that dbAccess, MainMenu and GameController call.
using System.Collections.Generic;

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
