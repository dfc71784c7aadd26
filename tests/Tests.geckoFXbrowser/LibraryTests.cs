/*
 * Tests the script library that the program hosts. ScriptBuiltInMethod built-ins are called as the
 * interpreter calls them, with a ScriptThread and an object array of arguments, and the tests also
 * cover BasicMethodInterfaces conversions and the FormScriptInterfaces registry of controls by
 * name. BrowserScriptInterfaces is tested against the browser stub loading a local page. The
 * stub's Navigate finishes loading before it returns, so each assertion after a click already sees
 * the new page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Gecko;
using Irony.Interpreter;
using myBuiltInMethod;
using Xunit;

namespace Tests.geckoFXbrowser
{
    public class LibraryTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so these are never shared
        /// between tests.
        /// </summary>
        private readonly ScriptThread thread = new ScriptThread();
        private readonly ScriptBuiltInMethod builtIns = new ScriptBuiltInMethod();

        /// <summary>
        /// A browser as a host hands it over: its Navigating handler tells the library a load began.
        /// </summary>
        private static myBuiltInMethod.BrowserScriptInterfaces Web(string body)
        {
            var web = new myBuiltInMethod.BrowserScriptInterfaces();
            var browser = new GeckoWebBrowser();
            // The flag stays false unless a load starts after this point, which the last
            // ClickXpath test relies on.
            browser.Navigating += (s, e) => web.b_navigatingFired = true;
            web.InitWeblib(browser);
            // Every call rewrites the same library.html under the shared page folder.
            web.Navigate(Ui.Page("library.html", body));
            return web;
        }

        /// <summary>
        /// The linked files do not exist. Clicking one makes the stub load an error page, but the
        /// browser's Url still becomes the link's address, which getURL reports.
        /// </summary>
        private const string Links = "<a href='a1.html'>1</a><a href='a2.html'>2</a><a href='a3.html'>3</a>";

        [Fact]
        public void BuiltInsReadWriteSplitAndCreateTypes()
        {
            var file = Path.Combine(Ui.PageDir, "builtin.txt");
            Directory.CreateDirectory(Ui.PageDir);
            // WriteFile reports success as true.
            Assert.Equal(true, builtIns.WriteFile(thread, new object[] { file, "a,b,c" }));
            // The second file checks that non-ASCII text survives a write and a read.
            builtIns.WriteFile(thread, new object[] { file + "2", "合戦" });
            Assert.Equal("合戦", builtIns.ReadFile(thread, new object[] { file + "2" }));
            var text = (string)builtIns.ReadFile(thread, new object[] { file });
            Assert.Equal(new[] { "a", "b", "c" }, builtIns.Split(thread, new object[] { text, "," }));
            // The arguments are text. In "a,b,c", a start of 2 with a length of 3 gives the
            // characters at positions 2 to 4, which is "b,c".
            Assert.Equal("b,c", builtIns.Substring(thread, new object[] { text, "2", "3" }));
            var type = (Type)builtIns.getClass(thread, new object[] { "System.Windows.Forms.Button" });
            var button = (Button)builtIns.CreateInstance(thread, new object[] { type });
            var clicked = 0;
            button.Click += (s, e) => clicked++;
            var forms = new FormScriptInterfaces();
            forms.Add("ok", button);
            // Init hands the registry to the built-ins, after which GetFormControlDictionary
            // returns the button under "ok".
            builtIns.Init(forms);
            var controls = (Dictionary<string, object>)builtIns.GetFormControlDictionary(thread, new object[0]);
            builtIns.PerformClick(thread, new object[] { controls["ok"] });
            Assert.Equal(1, clicked);
            // The length is given as the text "3".
            Assert.Equal(3, ((object[])builtIns.new_Array(thread, new object[] { "3" })).Length);
        }

        [Fact]
        public void BuiltInsRefuseOrFallBackOnBadArguments()
        {
            // With no type argument, CreateInstance throws a ScriptException, while a missing file
            // reads as an empty string.
            Assert.Throws<ScriptException>(() => builtIns.CreateInstance(thread, new object[0]));
            Assert.Equal("", builtIns.ReadFile(thread, new object[] { Path.Combine(Ui.PageDir, "missing.txt") }));
            // For the same argument "x", new_Array gives one element and Array gives none.
            Assert.Single((object[])builtIns.new_Array(thread, new object[] { "x" }));
            Assert.Empty((object[])builtIns.Array(thread, new object[] { "x" }));
        }

        [Fact]
        public void DicToarrayGivesKeyValuePairsInOrder()
        {
            var dic = (Dictionary<object, object>)builtIns.new_Dictionary(thread, new object[0]);
            dic["b"] = 2;
            dic["a"] = 1;
            var pairs = (object[])builtIns.DicToarray(thread, new object[] { dic });
            // The pairs come back in insertion order, b before a, each as a two-element array of
            // key and value.
            Assert.Equal(new object[] { new object[] { "b", 2 }, new object[] { "a", 1 } }, pairs);
        }

        [Fact]
        public void BasicMethodsMatchConvertAndCopy()
        {
            var basic = new BasicMethodInterfaces();
            Assert.Equal("42", basic.RegexMatch("id=42;", @"\d+").Value);
            Assert.Equal(42, basic.Toint("42"));
            // Text that is not a whole number, and null, both give 0 rather than throwing.
            Assert.Equal(0, basic.Toint("4x"));
            Assert.Equal(0, basic.Toint(null));
            Assert.Equal(new object[] { 1, 2 }, basic.ToArray(new List<int> { 1, 2 }));
        }

        [Fact]
        public void FormControlsAreKeptByNameAndReplaced()
        {
            var forms = new FormScriptInterfaces();
            var info = new TextBox { Name = "info", Text = "old" };
            var first = new ToolStripMenuItem("run");
            var second = new ToolStripMenuItem("run");
            // The keys are "info", "run" and "alias". The second "run" replaces the first, which
            // leaves three entries.
            forms.Add(info);
            forms.Add(first);
            forms.Add(second);
            forms.Add("alias", info);
            // cls empties the text box registered as the info box.
            forms.SetInfoTextBox(info);
            forms.cls();
            Assert.Equal("", info.Text);
            Assert.Same(second, forms.GetCont("run"));
            Assert.Same(info, forms.GetCont("alias"));
            Assert.Null(forms.GetCont("none"));
            Assert.Equal(3, forms.GetFormControlDictionary().Count);
        }

        [Fact]
        public void BrowserMethodsReadWriteAndClickByXpath()
        {
            var web = Web("<div id='d' name='n' class='x'>first</div><div>second</div>" + Links);
            Assert.Equal(new[] { "first", "second" }, web.GetTextContents("//div"));
            web.SetAttribute("//div", "class", "y");
            Assert.Equal("y", web.GetAttribute("//div", "class"));
            web.SetTextcontents("//div[2]", "changed");
            Assert.Equal(new[] { "first", "changed" }, web.GetTextContents("//div"));
            Assert.Equal("first", web.GetInnerHtml(web.GetElementsByName("n")[0]));
            // The path starts at html, and the first of its kind gets no index.
            Assert.Equal("html/body/div", web.getXpathFromElement(web.GetElementById("d")));
            // The element is made by the stub's document. The library's CreateElement puts it into
            // the page and RemoveElement takes it out again.
            var added = web.browserInstance.Document.CreateElement("p");
            web.CreateElement(added);
            Assert.Single(web.GetElements("//p"));
            web.RemoveElement(added);
            Assert.Empty(web.GetElements("//p"));
            web.Zoom(2.0f);
            web.SetUserAgent("agent");
            Assert.Equal("agent", GeckoPreferences.User["general.useragent.override"]);
            Assert.True(web.DeleteAllCookies());
            // The index counts from zero, so 1 clicks the second link, a2.html.
            Assert.True(web.ClickXpath("//a", 1));
            Assert.EndsWith("a2.html", web.getURL());
        }

        [Fact]
        public void ClickXpathPastTheEndClicksTheLastAndNegativeClicksEvery()
        {
            var web = Web(Links);
            // An index past the last match clicks the last one.
            web.ClickXpath("//a", 10);
            Assert.EndsWith("a3.html", web.getURL());
            web = Web(Links);
            var before = web.browserInstance.History.Count;
            // Minus one clicks every match in turn. Each link resolves against the current address
            // in the same folder and adds a history entry, so three entries are added and a3.html
            // ends up loaded.
            Assert.True(web.ClickXpath("//a", -1));
            Assert.Equal(before + 3, web.browserInstance.History.Count);
            Assert.EndsWith("a3.html", web.getURL());
            web = Web("<div>1</div><div>2</div>");
            // A div is neither inside a link nor a submit control in a form, so the stub's click
            // loads nothing and Navigating never fires.
            web.ClickXpath("//div", -1);
            Assert.False(web.b_navigatingFired);
        }

        [Fact]
        public void TextOfNoMatchIsNullAndXpathCountsTheElementItself()
        {
            var web = Web("<div>one</div><div><span>two</span></div>");
            // When nothing matches, the result is a one-item array holding the text "NULL".
            Assert.Equal(new[] { "NULL" }, web.GetTextContents("//table"));
            // The second div gets [2], and the span inside it keeps that index in its own path.
            Assert.Equal("html/body/div[2]", web.getXpathFromElement(web.GetElements("//div")[1]));
            Assert.Equal("html/body/div[2]/span", web.getXpathFromElement(web.GetElements("//span")[0]));
        }
    }
}
