/*
 * Helper methods for scripts, each marked with ExportMethodAttribute, which carries an optional
 * description set only through its constructor. They wrap regex matching, lenient integer parsing,
 * and copying any non-generic sequence into an object array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace myBuiltInMethod
{
	//************************************************************
	//
	// attributeの定義
	//
	//************************************************************
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
	public class ExportMethodAttribute : Attribute
	{
		private string _describe;
		
		public ExportMethodAttribute(
			 string describe = ""
			)
		{
			this.describe = describe;
		}
		
		public string describe
		{
			get { return _describe; }
			private set { _describe = value; }
		}
	}

	//************************************************************
	//
	// Interfaceの定義
	//
	//************************************************************

	public class BasicMethodInterfaces
	{
		[ExportMethod("")]
		public Match RegexMatch(string src, string pattern)
		{
			var regex = new Regex(pattern);
			return regex.Match(src);
		}


		[ExportMethod("")]
		public int Toint(string src)
        {
			int i;
			// Any text that TryParse rejects, including null, empty or out-of-range text, yields
			// 0, so a result of 0 does not tell a parsed zero from a failure.
			if (int.TryParse(src, out i))
				return i;
			else
				return 0;
		}


		[ExportMethod("")]
		public object[] ToArray(IEnumerable objs)
        {
			if (objs == null)
				return null;


			// A first pass counts the items so the array can be allocated at its exact size, and a
			// second pass copies them in. Both passes must yield the same items.
			var length = 0;
			foreach (var obj in objs)
			{
				length++;
			}
			var ret = new object[length];

			var index = 0;
			foreach (var obj in objs)
			{
				ret[index] = obj;
				index++;
			}
			return ret;
		}

	}
}
