/*
 * Stand-in for Irony.Interpreter, the script interpreter that hosts the built-in methods. No
 * registry serves it here (the Irony package holds only the parser), so this file gives the two
 * types the library names: the thread a built-in is called on, and the exception it throws.
 */
using System;

namespace Irony.Interpreter
{
    public class ScriptThread
    {
    }

    public class ScriptException : Exception
    {
        public ScriptException(string message) : base(message)
        {
        }
    }
}
