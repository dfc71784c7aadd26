using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Gecko;
using geckoFXbrowser;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.geckoFXbrowser
{
    /// <summary>
    /// Answers the dialogs a test opens, as a user would: a WinForms Timer finds the InputBox,
    /// file dialog, edit dialog or MessageBox in Application.OpenForms, notes what it proposed or
    /// said, and answers with the next queued text (null presses Cancel).
    /// </summary>
    sealed class Prompts : IDisposable
    {
        /// <summary>
        /// A WinForms timer ticks on the UI thread through the message loop, and a modal dialog
        /// pumps that loop. This lets it reach dialogs opened by a call that is still blocked in
        /// ShowDialog.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 30 };
        private readonly Queue<string> answers;
        public readonly List<string> Proposed = new List<string>();
        public readonly List<string> Messages = new List<string>();

        public Prompts(params string[] answers)
        {
            this.answers = new Queue<string>(answers);
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // The main window and hidden forms are not dialogs to answer.
                    if (form is Form_main || !form.Visible)
                        continue;
                    // A form with a private msgbox_text field is treated as a message box. Its
                    // text is recorded and it is closed without taking an answer from the queue.
                    var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        Messages.Add((string)text.GetValue(form));
                        form.Close();
                        continue;
                    }
                    // The answer goes into the first TextBox, or the first editable ComboBox,
                    // found parent-first. Its text before the answer is what the dialog proposed.
                    var box = Ui.All(form).FirstOrDefault(c => c is TextBox || c is ComboBox && ((ComboBox)c).DropDownStyle != ComboBoxStyle.DropDownList);
                    Proposed.Add(box.Text);
                    // Every other dialog takes exactly one queued answer, in the order the dialogs
                    // appear.
                    var answer = this.answers.Dequeue();
                    if (answer == null)
                    {
                        ((Button)form.CancelButton).PerformClick();
                        continue;
                    }
                    box.Text = answer;
                    ((Button)form.AcceptButton ?? Ui.All(form).OfType<Button>().First(b => b.Text == "OK")).PerformClick();
                }
            };
            timer.Start();
        }

        /// <summary>
        /// After disposal the timer stops, so dialogs opened later are left unanswered.
        /// </summary>
        public void Dispose()
        {
            timer.Dispose();
        }
    }

    /// <summary>
    /// The site stand-in, started once as its own process; page loads go through it as their proxy.
    /// </summary>
    static class Site
    {
        public static readonly List<string> Log = new List<string>();
        private static Process process;

        public static void Start()
        {
            if (process != null)
                return;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SiteStandIn.exe");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // This handler runs off the UI thread, so Log is locked. At end of stream e.Data is
            // null, and Wait skips null lines.
            process.OutputDataReceived += (s, e) => { lock (Log) Log.Add(e.Data); };
            process.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => process.Kill();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            Wait("listening");
        }

        /// <summary>
        /// A test can note Count before an action and pass it as skip to Wait, so that only
        /// requests made after the action match.
        /// </summary>
        public static int Count
        {
            get { lock (Log) return Log.Count; }
        }

        public static string Wait(params string[] parts)
        {
            return Wait(0, parts);
        }

        /// <summary>
        /// The first log line after the first <paramref name="skip"/> that holds every part,
        /// waiting for it to arrive.
        /// </summary>
        public static string Wait(int skip, params string[] parts)
        {
            // There are 200 tries, 25 ms apart, so Wait gives up after about five seconds.
            for (var i = 0; i < 200; i++)
            {
                lock (Log)
                {
                    // The lock is held only while scanning and released during the sleep, so the
                    // output reader can keep appending.
                    var line = Log.Skip(skip).FirstOrDefault(l => l != null && parts.All(l.Contains));
                    if (line != null)
                        return line;
                }
                Thread.Sleep(25);
            }
            throw new Exception("no request with " + string.Join(", ", parts));
        }
    }

    static class Ui
    {
        public static readonly string DataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "信長データ");
        public static readonly string PageDir = Path.Combine(Path.GetTempPath(), "geckoFXbrowser-tests");

        public static ApplicationSettingsBase Settings =>
            (ApplicationSettingsBase)typeof(Form_main).Assembly.GetType("geckoFXbrowser.Properties.Settings")
                .GetProperty("Default", BindingFlags.Public | BindingFlags.Static).GetValue(null, null);

        /// <summary>
        /// Writes the data files and starts the main window as the program does.
        /// </summary>
        public static Form_main Open(string favorites = "", string ids = "", string clicks = "", string infos = "", string memo = "", bool keepSettings = false)
        {
            Site.Start();
            // Reset returns settings to their defaults so one test does not see values saved by
            // another. Passing keepSettings lets a test reopen the window with what an earlier
            // window saved.
            if (!keepSettings)
                Settings.Reset();
            Directory.CreateDirectory(DataDir);
            // Every data file is rewritten on each open, empty unless given, so files left by an
            // earlier test do not carry over.
            File.WriteAllText(Path.Combine(DataDir, "favorites.txt"), favorites, Encoding.Default);
            File.WriteAllText(Path.Combine(DataDir, "IDInfo.txt"), ids, Encoding.Default);
            File.WriteAllText(Path.Combine(DataDir, "clickxpath.txt"), clicks, Encoding.Default);
            File.WriteAllText(Path.Combine(DataDir, "infoxpath.txt"), infos, Encoding.Default);
            File.WriteAllText(Path.Combine(DataDir, "memo.txt"), memo, Encoding.Default);
            var form = new Form_main();
            form.Show();
            return form;
        }

        /// <summary>
        /// Writes a local page and returns its path.
        /// </summary>
        public static string Page(string name, string body)
        {
            var path = Path.Combine(PageDir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The page name becomes its title, which the browser stub stores as the history entry
            // title.
            File.WriteAllText(path, "<html><head><title>" + name + "</title></head><body>" + body + "</body></html>");
            return path;
        }

        /// <summary>
        /// Runs a user's action, answering the dialogs it opens.
        /// </summary>
        public static Prompts Answer(Action action, params string[] answers)
        {
            // Dialogs are answered only while the action runs. The returned object is already
            // disposed but still holds what was proposed and said.
            using (var prompts = new Prompts(answers))
            {
                action();
                return prompts;
            }
        }

        public static void Choose(this Form form, params string[] path)
        {
            form.Menu(path).PerformClick();
        }

        public static ToolStripMenuItem Menu(this Form form, params string[] path)
        {
            // Exactly one MenuStrip must exist, and each step of the path must match exactly one
            // item's text, or Single throws.
            var items = form.Controls.OfType<MenuStrip>().Single().Items;
            ToolStripMenuItem item = null;
            foreach (var text in path)
            {
                item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
                items = item.DropDownItems;
            }
            return item;
        }

        public static T Get<T>(this Form form, string name) where T : Control
        {
            // Searches every descendant, and the name must be unique there.
            return (T)form.Controls.Find(name, true).Single();
        }

        public static GeckoWebBrowser Browser(this Form form)
        {
            return form.Controls.OfType<GeckoWebBrowser>().Single();
        }

        public static string Info(this Form form)
        {
            return form.Get<TextBox>("textBox_info").Text;
        }

        /// <summary>
        /// Brings the button's tab to the front and presses it.
        /// </summary>
        public static void Press(this Form form, string text)
        {
            // Button.PerformClick raises Click only when the button can be selected. A button on a
            // tab page that is not in front is not visible, so its tab is selected first.
            var button = All(form).OfType<Button>().Single(b => b.Text == text);
            var page = button.Parent as TabPage;
            if (page != null)
                ((TabControl)page.Parent).SelectedTab = page;
            button.PerformClick();
        }

        public static IEnumerable<Control> All(Control parent)
        {
            // Yields controls depth-first, each parent before its children.
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var grandchild in All(child))
                    yield return grandchild;
            }
        }

        /// <summary>
        /// Moves the pointer onto the page's line at y, or clicks there, through the control's
        /// own mouse handling.
        /// </summary>
        public static void Mouse(this GeckoWebBrowser browser, string handler, int y)
        {
            // OnMouseMove and OnMouseClick are protected, so they are invoked by reflection. The
            // virtual call reaches the browser's override, which picks the line by y divided by
            // the line height. The pointer is at x = 5 with one left-button click.
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(browser, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, y, 0) });
        }
    }
}
