/*
 * Calls the built-ins the way a script host hands them to its interpreter: a ScriptThread and an
 * object[] of arguments. Usage: mono example.exe [page.html]; without a page it writes a small one.
 */
using System;
using System.IO;
using Irony.Interpreter;
using myBuiltInMethod;

namespace example
{
    static class Program
    {
        static void Main(string[] args)
        {
            var thread = new ScriptThread();
            var builtIns = new ScriptBuiltInMethod();
            // A given path is made absolute; without an argument a fixed file in the temp folder
            // is used and written first, so ReadFile below has a page to read.
            var page = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "example-page.html");
            if (args.Length == 0)
                builtIns.WriteFile(thread, new object[] { page, "<html><body><div>first</div><div><a href='#'>second</a></div></body></html>" });

            var text = (string)builtIns.ReadFile(thread, new object[] { page });
            Console.WriteLine("ReadFile: " + text.Length + " characters");
            var parts = (string[])builtIns.Split(thread, new object[] { text, "<div" });
            Console.WriteLine("Split on <div: " + parts.Length + " parts");
            var type = (Type)builtIns.getClass(thread, new object[] { "Gecko.GeckoWebBrowser" });
            var browser = (Gecko.GeckoWebBrowser)builtIns.CreateInstance(thread, new object[] { type });
            Console.WriteLine("getClass + CreateInstance: " + browser.GetType().FullName);

            var web = new myBuiltInMethod.BrowserScriptInterfaces();
            // The wait loops only read b_navigatingFired, and only this handler sets it, so it is
            // attached before Navigate; without it each wait would run to its short timeout.
            browser.Navigating += (s, e) => web.b_navigatingFired = true;
            web.InitWeblib(browser);
            web.Navigate(page);
            Console.WriteLine("getURL: " + web.getURL());
            foreach (var div in web.GetTextContents("//div"))
                Console.WriteLine("GetTextContents(//div): " + div);
            // The last match is taken by index; GetElements is called twice and returns null if
            // the XPath throws.
            var last = web.GetElements("//div")[web.GetElements("//div").Length - 1];
            Console.WriteLine("getXpathFromElement(last div): " + web.getXpathFromElement(last));
            // The concatenation runs left to right, so ClickXpath clicks the first link and waits
            // before getURL reads the address after the click.
            Console.WriteLine("ClickXpath(//a): " + web.ClickXpath("//a") + ", now at " + web.getURL());
        }
    }
}
