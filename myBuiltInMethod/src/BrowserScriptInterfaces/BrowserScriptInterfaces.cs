/*
 * Declares two delegate types, one taking a script string and one taking no arguments.
 */
using Irony.Interpreter;
using myBuiltInMethod;
using System.Windows.Forms;

namespace BrowserScriptInterfaces
{
	public class BrowserScriptInterfaces
	{
		public  delegate void EvalScript(string script);
		public delegate void clickButton();

	}
}
