/*
 * Stand-in for the GeckoFX browser control (namespace Gecko). No GeckoFX package is served here and
 * a browser engine is not rebuilt: this control loads a page synchronously inside Navigate (a file,
 * about:blank, or http(s) through HttpWebRequest with one cookie store, the user agent preference
 * and the default proxy), keeps its DOM (GeckoDom.cs), follows links and submits forms on Click,
 * and paints the page as lines of text that can be clicked and hovered. No script engine, no
 * layout: javascript: addresses are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HtmlAgilityPack;

namespace Gecko
{
    public static class Xpcom
    {
        /// <summary>
        /// The one cookie store that every page load uses.
        /// </summary>
        internal static CookieContainer Cookies = new CookieContainer();

        /// <summary>
        /// Nothing to load: the stand-in has no engine.
        /// </summary>
        public static void Initialize(string binDirectory)
        {
        }

        public static void DeleteAllCookies()
        {
            Cookies = new CookieContainer();
        }

        /// <summary>
        /// The contract ID is ignored and a cookie manager is always returned, whereas GeckoFX
        /// looks up the XPCOM service named by the contract ID.
        /// </summary>
        public static T GetService<T>(string contractId)
        {
            return (T)(object)new CookieManager();
        }

        /// <summary>
        /// This is a plain C# cast, whereas GeckoFX performs an XPCOM interface query.
        /// </summary>
        public static T QueryInterface<T>(object obj)
        {
            return (T)obj;
        }

        private class CookieManager : nsICookieManager
        {
            public void RemoveAll()
            {
                DeleteAllCookies();
            }
        }
    }

    public interface nsICookieManager
    {
        void RemoveAll();
    }

    public class GeckoPreferences
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static GeckoPreferences User { get; } = new GeckoPreferences();

        public object this[string name]
        {
            get { object value; return values.TryGetValue(name, out value) ? value : null; }
            set { values[name] = value; }
        }
    }

    public delegate void GeckoNavigatingEventHandler(object sender, GeckoNavigatingEventArgs e);
    public delegate void GeckoNavigatedEventHandler(object sender, GeckoNavigatedEventArgs e);
    public delegate void GeckoDomEventHandler(object sender, GeckoDomEventArgs e);
    public delegate void GeckoDomMouseEventHandler(object sender, GeckoDomMouseEventArgs e);
    public delegate void GeckoHistoryEventHandler(object sender, GeckoHistoryEventArgs e);

    /// <summary>
    /// No address and no Cancel flag are carried here, so a Navigating handler cannot see or stop
    /// the load, unlike GeckoFX's navigating arguments.
    /// </summary>
    public class GeckoNavigatingEventArgs : EventArgs
    {
    }

    public class GeckoNavigatedEventArgs : EventArgs
    {
    }

    public class GeckoHistoryEventArgs : EventArgs
    {
    }

    public class GeckoDomEventArgs : EventArgs
    {
        public GeckoDomEventArgs(GeckoElement target)
        {
            Target = target;
        }

        public GeckoElement Target { get; }
    }

    public class GeckoDomMouseEventArgs : GeckoDomEventArgs
    {
        public GeckoDomMouseEventArgs(GeckoElement target) : base(target)
        {
        }
    }

    public class NavigateFinishedNotifier
    {
        public event EventHandler NavigateFinished;

        internal void Raise(object sender)
        {
            NavigateFinished?.Invoke(sender, EventArgs.Empty);
        }
    }

    public class GeckoHistoryEntry
    {
        internal GeckoHistoryEntry(Uri url, string title)
        {
            Url = url;
            Title = title;
        }

        public Uri Url { get; }
        public string Title { get; }
    }

    public class GeckoSessionHistory : IEnumerable<GeckoHistoryEntry>
    {
        internal readonly List<GeckoHistoryEntry> Entries = new List<GeckoHistoryEntry>();
        internal int Index = -1;

        public int Count => Entries.Count;

        public IEnumerator<GeckoHistoryEntry> GetEnumerator()
        {
            return Entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GeckoMarkupDocumentViewer
    {
        private readonly GeckoWebBrowser browser;

        internal GeckoMarkupDocumentViewer(GeckoWebBrowser browser)
        {
            this.browser = browser;
        }

        /// <summary>
        /// Zoom here only scales the font and line height of the painted text lines (see LineHeight
        /// and OnPaint), whereas GeckoFX zooms the rendered page.
        /// </summary>
        public void SetFullZoomAttribute(float zoom)
        {
            browser.Zoom = zoom;
            browser.Invalidate();
        }
    }

    public class GeckoWebBrowser : Control
    {
        private const string BlankPage = "<html><head></head><body></body></html>";
        internal float Zoom = 1.0f;
        private GeckoElement hovered;

        public GeckoWebBrowser()
        {
            Document = Parse(BlankPage);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public GeckoDocument Document { get; private set; }
        public Uri Url { get; private set; } = new Uri("about:blank");
        public string StatusText { get; private set; } = "";
        public bool IsBusy { get; private set; }
        /// <summary>
        /// This is always false in this stub.
        /// </summary>
        public bool IsAjaxBusy => false;
        public GeckoSessionHistory History { get; } = new GeckoSessionHistory();
        public NavigateFinishedNotifier NavigateFinishedNotifier { get; } = new NavigateFinishedNotifier();
        public bool DisableWmImeSetContext { get; set; }
        public bool NoDefaultContextMenu { get; set; }

        public event EventHandler StatusTextChanged;
        public event GeckoNavigatingEventHandler Navigating;
        public event GeckoNavigatedEventHandler Navigated;
        public event EventHandler DocumentCompleted;
        public event GeckoDomMouseEventHandler DomMouseOver;
        public event GeckoDomMouseEventHandler DomMouseOut;
        public event GeckoDomEventHandler DomClick;
        public event GeckoHistoryEventHandler HistoryNewEntry;

        public GeckoMarkupDocumentViewer GetMarkupDocumentViewer()
        {
            return new GeckoMarkupDocumentViewer(this);
        }

        /// <summary>
        /// Loads the address, relative to the current page, before it returns.
        /// </summary>
        public void Navigate(string url)
        {
            if (url.TrimStart().StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
                return;
            Uri uri;
            if ((Url.IsFile || Url.Scheme == "about") && Path.IsPathRooted(url))
                uri = new Uri("file://" + Path.GetFullPath(url));
            else if (!Uri.TryCreate(Url, url, out uri))
                uri = new Uri(url);
            Load(uri, null, true);
        }

        /// <summary>
        /// Loads the previous history entry without adding one.
        /// </summary>
        public void GoBack()
        {
            if (History.Index <= 0)
                return;
            History.Index--;
            Load(History.Entries[History.Index].Url, null, false);
        }

        private GeckoDocument Parse(string html)
        {
            var doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);
            return new GeckoDocument(doc, this);
        }

        private void SetStatus(string text, bool busy)
        {
            StatusText = text;
            IsBusy = busy;
            StatusTextChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Load(Uri uri, string postData, bool newEntry)
        {
            SetStatus(uri.ToString(), true);
            Navigating?.Invoke(this, new GeckoNavigatingEventArgs());
            string html;
            try
            {
                html = Fetch(ref uri, postData);
            }
            catch (Exception ex)
            {
                html = "<html><head><title>Error</title></head><body><p>" + WebUtility.HtmlEncode(ex.Message) + "</p></body></html>";
            }
            Url = uri;
            Document = Parse(html);
            hovered = null;
            if (newEntry)
            {
                History.Entries.RemoveRange(History.Index + 1, History.Entries.Count - History.Index - 1);
                var title = Document.Html.DocumentNode.SelectSingleNode("//title");
                History.Entries.Add(new GeckoHistoryEntry(Url, title == null ? "" : HtmlEntity.DeEntitize(title.InnerText)));
                History.Index = History.Entries.Count - 1;
                HistoryNewEntry?.Invoke(this, new GeckoHistoryEventArgs());
            }
            Navigated?.Invoke(this, new GeckoNavigatedEventArgs());
            DocumentCompleted?.Invoke(this, EventArgs.Empty);
            SetStatus("", false);
            NavigateFinishedNotifier.Raise(this);
            Invalidate();
        }

        private static string Fetch(ref Uri uri, string postData)
        {
            if (uri.Scheme == "about")
                return BlankPage;
            if (uri.IsFile)
                return File.ReadAllText(uri.LocalPath);
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.CookieContainer = Xpcom.Cookies;
            request.UserAgent = GeckoPreferences.User["general.useragent.override"] as string;
            if (postData != null)
            {
                var body = Encoding.UTF8.GetBytes(postData);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (var stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                uri = response.ResponseUri;
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// DomClick first; then the nearest link is followed, or a submit, image input or button
        /// submits its form.
        /// </summary>
        internal void ClickElement(GeckoElement element)
        {
            DomClick?.Invoke(this, new GeckoDomEventArgs(element));
            var link = element.Node.AncestorsAndSelf().FirstOrDefault(n => n.Name == "a" && n.Attributes["href"] != null);
            if (link != null)
            {
                Navigate(HtmlEntity.DeEntitize(link.GetAttributeValue("href", "")));
                return;
            }
            var type = (element.GetAttribute("type") ?? "").ToLowerInvariant();
            var form = element.Node.Ancestors("form").FirstOrDefault();
            if (form == null || !(element.Node.Name == "button" || element.Node.Name == "input" && (type == "submit" || type == "image")))
                return;
            var fields = new List<string>();
            foreach (var field in Document.Elements(form).Where(e => e.GetAttribute("name") != null))
            {
                var fieldType = (field.GetAttribute("type") ?? "").ToLowerInvariant();
                string value;
                if (field.Node.Name == "textarea")
                    value = field.TextContent;
                else if (field.Node.Name != "input"
                    || (fieldType == "submit" || fieldType == "image" || fieldType == "button") && !field.Equals(element)
                    || (fieldType == "checkbox" || fieldType == "radio") && field.GetAttribute("checked") == null)
                    continue;
                else
                    value = field.GetAttribute("value") ?? "";
                fields.Add(WebUtility.UrlEncode(field.GetAttribute("name")) + "=" + WebUtility.UrlEncode(value));
            }
            var query = string.Join("&", fields);
            var action = new Uri(Url, HtmlEntity.DeEntitize(form.GetAttributeValue("action", "")));
            if (form.GetAttributeValue("method", "get").ToLowerInvariant() == "post")
                Load(action, query, true);
            else
                Load(new UriBuilder(action) { Query = query }.Uri, null, true);
        }

        /// <summary>
        /// One line for each body element that has text of its own, or is an a, input, img or
        /// textarea.
        /// </summary>
        private List<KeyValuePair<GeckoElement, string>> Lines()
        {
            var lines = new List<KeyValuePair<GeckoElement, string>>();
            var body = Document.Body;
            if (body == null)
                return lines;
            foreach (var element in Document.Elements(body.Node))
            {
                var name = element.Node.Name;
                string text;
                if (name == "input")
                    text = element.GetAttribute("value") ?? "";
                else if (name == "img")
                    text = element.GetAttribute("alt") ?? "";
                else if (name == "a" || name == "textarea")
                    text = element.TextContent;
                else
                    text = HtmlEntity.DeEntitize(string.Concat(element.Node.ChildNodes.Where(n => n.NodeType == HtmlNodeType.Text).Select(n => n.InnerText)));
                text = text.Trim();
                if (text != "" || name == "input" || name == "img" || name == "a" || name == "textarea")
                    lines.Add(new KeyValuePair<GeckoElement, string>(element, "<" + name + "> " + text));
            }
            return lines;
        }

        private int LineHeight => (int)Math.Ceiling(Font.GetHeight() * Zoom) + 2;

        private GeckoElement ElementAt(int y)
        {
            var lines = Lines();
            var index = y / LineHeight;
            return y >= 0 && index < lines.Count ? lines[index].Key : null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(Color.White);
            var lines = Lines();
            using (var font = new Font(Font.FontFamily, Font.Size * Zoom))
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    var rect = new Rectangle(0, i * LineHeight, Width, LineHeight);
                    var match = Regex.Match(lines[i].Key.GetAttribute("style") ?? "", @"background-color\s*:\s*([^;]+)");
                    if (match.Success)
                    {
                        try
                        {
                            using (var brush = new SolidBrush(ColorTranslator.FromHtml(match.Groups[1].Value.Trim())))
                                e.Graphics.FillRectangle(brush, rect);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    TextRenderer.DrawText(e.Graphics, lines[i].Value, font, rect, Color.Black, TextFormatFlags.Left | TextFormatFlags.SingleLine);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ElementAt(e.Y)?.Click();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Hover(ElementAt(e.Y));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Hover(null);
        }

        private void Hover(GeckoElement element)
        {
            if (Equals(element, hovered))
                return;
            var left = hovered;
            hovered = element;
            if (left != null)
                DomMouseOut?.Invoke(this, new GeckoDomMouseEventArgs(left));
            if (element != null)
                DomMouseOver?.Invoke(this, new GeckoDomMouseEventArgs(element));
            Invalidate();
        }
    }
}
