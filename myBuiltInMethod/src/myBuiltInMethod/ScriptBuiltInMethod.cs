/*
 * Supplies built-in functions for an Irony interpreter script: each public method takes the
 * running ScriptThread and the script's argument array and returns an object, or null when there
 * is nothing to return. Init hands in the browser and form helpers, and GetFormControlDictionary
 * reads from the form helper. The other functions act on their own, covering message boxes, arrays
 * and dictionaries, assembly loading and reflection, UTF-8 file reading and writing, string
 * helpers and a message-pumping sleep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Irony.Interpreter;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace myBuiltInMethod
{

    public class ScriptBuiltInMethod
    {
		BrowserScriptInterfaces weblib = null;
		FormScriptInterfaces formlib = null;

		public ScriptBuiltInMethod()
        {

		}

		public void Init(BrowserScriptInterfaces browserinterfaces, FormScriptInterfaces formInterfaces)
        {
			weblib = browserinterfaces;
			formlib = formInterfaces;
		}

		public void Init(FormScriptInterfaces formInterfaces)
        {
			weblib = null;
			formlib = formInterfaces;
		}

		public void Init()
        {

		}

		public object GetFormControlDictionary(ScriptThread thread, object[] args)
        {
			return formlib.GetFormControlDictionary();
        }

		public object PerformClick(ScriptThread thread, object[] args)
        {
			// Tries a tool-strip item first and then a Button; any other argument does nothing,
			// and every path returns null.
			ToolStripItem stripItem = args[0] as ToolStripItem;
			if (stripItem != null)
            {
				stripItem.PerformClick();
				return null;
			}
			Button btn = args[0] as Button;
			if (btn != null)
            {
				btn.PerformClick();
				return null;
			}
			return null;
		}


		public object msgbox(ScriptThread thread, object[] args)
        {
			string text = String.Empty;
			// No arguments shows an empty box, one argument is converted to text, and several are
			// joined with spaces: the arguments ("a", 1) show "a 1".
			switch (args.Length)
			{
				case 0:
					break;
				case 1:
					text = (String.Empty) + args[0];
					break;
				default:
					text = String.Join(" ", args);
					break;
			}

			MessageBox.Show(text);
			return null;
		}


		public object new_Array(ScriptThread thread, object[] args)
        {
			int arraysize = 0;
			// A non-numeric size falls back to 1, unlike Array, which keeps 0: for "x", new_Array
			// gives one slot and Array gives an empty array.
			if (!int.TryParse(args[0].ToString(), out arraysize)) {
				arraysize = 1;
			}

			var ret = new object[arraysize];
			return ret;
		}
		public object new_Dictionary(ScriptThread thread, object[] arg)
        {
			var ret = new Dictionary<object, object>();
			return ret;
		}

		public object Asm_LoadWithPartialName(ScriptThread thread, object[] args)
        {
			string text = String.Empty;
			switch (args.Length)
			{
				case 0:
					break;
				case 1:
					text = (String.Empty) + args[0];
					break;
				default:
					text = String.Join(" ", args);
					break;
			}

			var ret = Assembly.LoadWithPartialName(text);
			return ret;
		}
		public object Asm_LoadFrom(ScriptThread thread, object[] args)
        {
			string text = String.Empty;
			switch (args.Length)
			{
				case 0:
					break;
				case 1:
					text = (String.Empty) + args[0];
					break;
				default:
					text = String.Join(" ", args);
					break;
			}

			var ret = Assembly.LoadFrom(text);
			return ret;
		}


		public object getClass(ScriptThread thread, object[] args)
        {
			var asms = AppDomain.CurrentDomain.GetAssemblies();
			// The namespace is the name minus its last dot segment: "Lib.Tools.Widget" gives
			// "Lib.Tools". Only the first loaded assembly whose full name starts with that prefix
			// is searched, and First throws if none does.
			string namespc = string.Join(".", args[0].ToString().Split('.').Reverse().Skip(1).Reverse());
			var asm = asms.Where(a => { return a.FullName.StartsWith(namespc); }).First();
			var type = asm.GetType(args[0].ToString());
			return type;
		}
		public object CreateInstance(ScriptThread thread, object[] args)
        {
			if (args == null || args.Length == 0) {
				throw new ScriptException("引数がたりません");
			}
			// The first argument must be a Type, such as one from getClass; the remaining
			// arguments go to the matching constructor.
			var type = args[0] as Type;
			if (args.Length == 1)
            {
				return Activator.CreateInstance(type, null);
			}
			else
            {
				var objs = args.Skip(1).ToArray();
				return Activator.CreateInstance(type, objs);
			}
		}
		
		public object GetAssemblies(ScriptThread thread, object[] args)
        {
			var ret = AppDomain.CurrentDomain.GetAssemblies();
			return ret;
		}


		public object ReadFile(ScriptThread thread, object[] args)
        {
			var file = args[0].ToString();
			string retVal = "";

			// A missing file returns an empty string with no message; a read error shows a message
			// box and also returns an empty string.
			if (File.Exists(file))
            {
				try
				{
					retVal = File.ReadAllText(file, Encoding.UTF8);
				}
				catch (Exception e) {
					MessageBox.Show("ファイル読み込み失敗しました。" + Environment.NewLine  + e.Message);
					retVal = "";
				}
			}
			return retVal;
		}
		public object WriteFile(ScriptThread thread, object[] args)
        {
			string file;
			string outtxt;
			// Fewer than two arguments, or a null one, throw here and are reported as false with a
			// message box.
			try
			{
				file = args[0].ToString();
				outtxt = args[1].ToString();
			}
			catch (Exception e)
            {
				MessageBox.Show("指定が正しくありません。" + Environment.NewLine + e.Message);
				return false;
				
			}

			bool retVal = false;
			try
			{
				// WriteAllText without an encoding argument writes UTF-8 without a byte order
				// mark, which ReadFile's UTF-8 read can load back.
				File.WriteAllText(file, outtxt);
				retVal = true;
			}
			catch (Exception e)
			{
				MessageBox.Show("ファイル書き込み失敗しました。" + Environment.NewLine + e.Message);
				retVal = false;
			}
			return retVal;
		}

		public object Array(ScriptThread thread, object[] args)
        {
			int arraysize = 0;
			int.TryParse(args[0].ToString(), out arraysize);

			var ret = new object[arraysize];
			return ret;
		}


		public object Substring(ScriptThread thread, object[] args)
        {
			string source = args[0].ToString();
			// int.Parse and Substring throw on non-numeric or out-of-range arguments, and nothing
			// here catches them.
			int startIndex = int.Parse(args[1].ToString());
			int length = int.Parse(args[2].ToString());
			return source.Substring(startIndex, length);
		}

	
		public object Split(ScriptThread thread, object[] args)
        {
			string source = args[0].ToString();
			string[] delimiter = { args[1].ToString() };
			// The delimiter is one whole string, not a set of characters, and empty fields are
			// kept: "a,,b" split on "," gives three items.
			return source.Split(delimiter, StringSplitOptions.None);
		}

	
		public object Sleep(ScriptThread thread, object[] args)
        {
			// Only a boxed int is accepted; any other type, such as a double or a string, falls
			// back to 100 ms.
			int? wait = args[0] as int? ;
			if (!wait.HasValue)
				wait = 100;
			DateTime st = DateTime.Now;
			while (true)
            {
				// Pumps messages every 10 ms so the UI keeps responding, and stops once the
				// elapsed time exceeds the wait.
				Application.DoEvents();
				Application.RaiseIdle(new EventArgs());
				System.Threading.Thread.Sleep(10);
				if ((DateTime.Now - st).TotalMilliseconds > wait)
                {
					break;
				}
			}
			return null;
		}

		public object DicToarray(ScriptThread thread, object[] args)
        {
			var ret = new List<object>();
			// Turns each entry into a two-element [key, value] array. args[0] must implement
			// IDictionary, as the result of new_Dictionary does.
			foreach (System.Collections.DictionaryEntry entry in (System.Collections.IDictionary)args[0])
			{
				ret.Add(new object[] { entry.Key, entry.Value });
			}
			return ret.ToArray();
		}

	}

}
