/*
 * Drives an embedded Gecko browser for scripts: exported methods click, read and write elements
 * found by XPath, navigate, zoom, set the user agent and clear cookies. State is shared through
 * two flags. b_navigatingFired is never set true inside this class, so the wait loops only end
 * early if another caller sets it through its public setter. Clicks and Navigate clear that flag,
 * then call BrowserWait, which pumps the Windows message loop until the page settles or a timeout
 * passes. init or InitWeblib must supply the browser before any method that touches it.
 */
using System;
using Gecko;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;

namespace myBuiltInMethod
{
	//************************************************************
	//
	// attributeの定義
	//
	//************************************************************
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
	public class BrowserBusyCheckAttribute : Attribute
	{
		private string _describe;
		

		/// <summary>
		/// The description defaults to empty and can only be set here, because the describe setter
		/// is private.
		/// </summary>
		public BrowserBusyCheckAttribute(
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

	public class BrowserScriptInterfaces
	{
		/// <summary>
		/// Zoom refills this with the current document's viewer on every call.
		/// </summary>
		public Gecko.GeckoMarkupDocumentViewer ZoomViewer;

		private Gecko.GeckoWebBrowser _browserInstance;
		public Gecko.GeckoWebBrowser browserInstance
		{
			get { return _browserInstance; }
			set { _browserInstance = value; }
		}

		/// <summary>
		/// The SetEventScript_* methods store these script texts; nothing in this class runs them.
		/// </summary>
		public string strEventScript_DocComp;
		public string strEventScript_Navigating;
		public string strEventScript_AfterDocComp;

		/// <summary>
		/// These start as not navigating and completed, so a BrowserWait before any navigation does
		/// not wait on a load; init restores the same values.
		/// </summary>
		private bool _b_navigatingFired = false;
		private bool _b_DocCompleted = true;

		public bool b_navigatingFired
		{
			get { return _b_navigatingFired; }
			set { _b_navigatingFired = value; }
		}

		public bool b_DocCompleted
		{
			get { return _b_DocCompleted; }
			set { _b_DocCompleted = value; }
		}


		/// <summary>
		/// Holds the message from the last failed click; a later success does not clear it.
		/// </summary>
		private string _errmsg;
		public string errmsg
		{
			get { return _errmsg; }
			set { _errmsg = value; }
		}


		public BrowserScriptInterfaces()
		{

		}

		/// <summary>
		/// browserInstance stays null until this runs, so every method that queries the document
		/// depends on it.
		/// </summary>
		public void init(Gecko.GeckoWebBrowser browser)
		{
			
			this.browserInstance = browser;
			this.b_DocCompleted = true;
			this.b_navigatingFired = false;
		}
		
		/// <summary>
		/// Restores normal zoom and sets the user agent to the same string that SetUserAgent uses
		/// by default.
		/// </summary>
		public void BrowserReset()
		{
			this.Zoom(1.0f);
			this.SetUserAgent(
				"Mozilla/5.0 (Linux; U; Android 2.3.5; ja-jp; T-01D Build/F0001) AppleWebKit/533.1 (KHTML, like Gecko) Version/4.0 Mobile Safari/533.1"
				);
		}


		//********************************
		[ExportMethod]
		public void InitWeblib(Gecko.GeckoWebBrowser browser){
			init(browser);
		}


		//********************************
		[ExportMethod]
		public void SetEventScript_DocComp(string script)
        {
			this.strEventScript_DocComp = script;
        }
		//********************************
		[ExportMethod]
		public void SetEventScript_Navigating(string script)
		{
			this.strEventScript_Navigating = script;
		}

		[ExportMethod]
		public void SetEventScript_AfterDocComp(string script)
		{
			this.strEventScript_AfterDocComp = script;
		}


		
		
		//********************************
		[ExportMethod]
		[BrowserBusyCheck]
		public void Zoom(float zoom=1.0f)
		{
			this.ZoomViewer = this.browserInstance.GetMarkupDocumentViewer();
			// The zoom is a full-page factor: 1.0 shows the page at normal size and 1.5 at 150%.
			this.ZoomViewer.SetFullZoomAttribute(zoom);

		}


		//********************************
		[ExportMethod]
		public void SetUserAgent(string ua = "Mozilla/5.0 (Linux; U; Android 2.3.5; ja-jp; T-01D Build/F0001) AppleWebKit/533.1 (KHTML, like Gecko) Version/4.0 Mobile Safari/533.1")
		{
			// Writes a global Gecko user preference rather than a setting on this one browser
			// instance.
			Gecko.GeckoPreferences.User["general.useragent.override"] = ua;
		}
	
		//********************************
		[BrowserBusyCheck]
		[ExportMethod]
		public bool DeleteAllCookies()
        {

			bool ret = false;
			try
			{
				// Any failure in getting or using the cookie service is caught and reported as
				// false; true means RemoveAll returned without throwing.
				var cm = Xpcom.GetService<nsICookieManager>("@mozilla.org/cookiemanager;1");
				cm = Xpcom.QueryInterface<nsICookieManager>(cm);
				cm.RemoveAll();
				ret = true;
            }
            catch (Exception)
            {
				Debug.WriteLine(" Xpcom.DeleteAllCookies(); エラー");
				ret = false;
			}

			return ret;
        }


		//********************************
		[ExportMethod]
		public bool ClickXpath(string XPATH,int index=0)
		{
			bool ret = false;
			// A negative index means click every match, which ClickXpath_All handles.
			if (index < 0)
			{
				ret = this.ClickXpath_All(XPATH);
				return ret;
			}

			try
			{
				var eleList = this.browserInstance.Document.GetElements(XPATH).ToArray();
				if (eleList != null && eleList.Length > 0)
				{
					GeckoElement ele;
					// An index past the end falls back to the last match: with 3 matches, index 5
					// clicks the third element.
					if (eleList.Length > index)
					{
						ele = eleList[index];

					}
					else
					{
						ele = eleList.Last<GeckoElement>();
					}
					// The flag is cleared before the click so that BrowserWait can see whether
					// this click started a navigation.
					b_navigatingFired = false;
					ele.Click();

					this.BrowserWait(b_waitNavigateStart:true);						
					ret = true;

				}

			}
			catch
			{
				// Exceptions from the query, the click or the wait all land here. No matches at
				// all is not an error; the method just returns false.
				this.errmsg = "@@@@@@@@@@@@@@@@@@@@@@@" + Environment.NewLine + "クリックエラー" + Environment.NewLine + XPATH + Environment.NewLine;
				Debug.WriteLine(errmsg);
				ret = false;
			}
			return ret;
		}
	
		[ExportMethod]
		private bool ClickXpath_All(string XPATH)
		{
			bool ret = false;
			try
			{
				var eleList = this.browserInstance.Document.GetElements(XPATH).ToArray();
				if (eleList != null && eleList.Length > 0)
				{

					// Elements are clicked in document order with a wait after each click. An
					// exception stops at that element, leaves the earlier clicks done, and returns
					// false.
					foreach (var ele in eleList)
					{
						b_navigatingFired = false;
						ele.Click();
						this.BrowserWait(b_waitNavigateStart: true);

					}
					ret = true;

				}

			}
			catch
			{
				this.errmsg = "@@@@@@@@@@@@@@@@@@@@@@@" + Environment.NewLine + "クリックエラー ClickXpath_All " + Environment.NewLine + XPATH + Environment.NewLine;
				Debug.WriteLine(errmsg);
				ret = false;
			}

			return ret;
		}


		//********************************
		[ExportMethod]
		public string getURL()
		{
			return browserInstance.Url.ToString();
		}


		//********************************
		[ExportMethod]
		public string[] GetTextContents(string XPATH)
		{
			if (XPATH == null)
				return null;

			var eleList = browserInstance.Document.GetElements(XPATH).ToArray();

			// No match returns a one-element array holding the text "NULL" rather than an empty
			// array, while a null XPath returns null.
			if (eleList.Length == 0)
			{
				return new string[] { "NULL" };
			}
			else
			{
				var strs = new string[eleList.Length];
				for (int i = 0; i < eleList.Length; i++)
				{
					strs[i] = eleList[i].TextContent;
				}
				return strs;
			}


		}


		//********************************
		[ExportMethod]
		public string GetInnerHtml(GeckoElement ele)
		{
			return ele.InnerHtml;
		}


		//********************************
		[ExportMethod]
		public string GetOuterHtml(GeckoElement ele)
		{
			return ele.OuterHtml;
		}

		
		//********************************
		[BrowserBusyCheck]
		[ExportMethod]
		public void SetAttribute(object ele, string attName, string attVal)
		{
			// Accepts either an element or an XPath string; any other type, including null, is
			// silently ignored. The typed private overloads do the work and swallow all
			// exceptions.
			var element = ele as GeckoElement;
			if (element!=null)
			{
				this.SetAttribute(element, attName, attVal);
				
			}
			else
			{
				var xpath = ele as string;
				if (xpath != null)
				{
					this.SetAttribute(xpath, attName, attVal);

				}


			}

		}
		private void SetAttribute(GeckoElement ele, string attName, string attVal)
		{

			try
			{
				ele.SetAttribute(attName, attVal);
			}
			catch (Exception)
			{

			}
		}
		private void SetAttribute(string Xpath, string attName, string attVal)
		{
			try
			{
				// Only the first XPath match is changed. With no match, indexing [0] throws and
				// the exception is swallowed, so nothing happens.
				var ele = this.browserInstance.Document.GetElements(Xpath).ToArray()[0];
				ele.SetAttribute(attName, attVal);
			}
			catch (Exception)
			{

			}
		}


		//********************************
		[ExportMethod]
		public string GetAttribute(object ele, string attName)
		{
			// Dispatches the same way as SetAttribute, and returns null for an argument that is
			// neither an element nor a string.
			var element = ele as GeckoElement;
			if (element != null)
			{
				return this.GetAttribute(element, attName);
			}
			else
			{
				var xpath = ele as string;
				if (xpath != null)
				{
					return this.GetAttribute(xpath, attName);

				}
			}
			return null;

		}
		private string GetAttribute(GeckoElement ele, string attName)
		{
			// Unlike the XPath overload, this overload does not catch exceptions.
			var ret = ele.GetAttribute(attName);				
			return ret;
		}
		private string GetAttribute(string Xpath, string attName)
		{
			// Returns an empty string when no element matches, because the index exception is
			// swallowed; this differs from the null the public method returns for a wrong argument
			// type.
			string ret = "";
			try
			{
				var ele = this.browserInstance.Document.GetElements(Xpath).ToArray()[0];
				ret = ele.GetAttribute(attName);
			}
			catch (Exception)
			{

			}

			return ret;
		}

		//********************************
		[BrowserBusyCheck]
		[ExportMethod]
		public void SetTextcontents(string Xpath, string textcontent)
		{

			try
			{
				// Only the first match is set; a missing match is ignored.
				var ele = this.browserInstance.Document.GetElements(Xpath).ToArray()[0];
				ele.TextContent = textcontent;
			}
			catch (Exception)
			{

			}
		}


		//********************************
		[BrowserBusyCheck]
		[ExportMethod]
		public void CreateElement(GeckoElement ele)
		{
			// Appends the given element as the last child of the document body.
			this.browserInstance.Document.Body.AppendChild(ele);
		}

		
		//********************************
		[BrowserBusyCheck]
		[ExportMethod]
		public void RemoveElement(GeckoElement ele)
		{
			this.browserInstance.Document.Body.RemoveChild(ele);
		}



		[ExportMethod]
		public GeckoElement GetElementById(string id)
		{
			GeckoElement ele = null;
			try
			{
				// If the lookup or the cast throws, the exception is swallowed and null is
				// returned.
				var node = ((GeckoDomDocument)browserInstance.Document).GetElementById(id);
				ele = (GeckoElement)node;
			}
			catch (Exception)
			{

			}

			return ele;
		}


		[ExportMethod]
		public GeckoElement[] GetElementsByName(string name)
		{
			// Stays null, not an empty array, when the query throws.
			GeckoElement[] eles = null;
			try
			{
				eles = browserInstance.Document.GetElementsByName(name).ToArray();
			}
			catch (Exception)
			{

			}

			return eles;
		}


		[ExportMethod]
		public GeckoElement[] GetElements(string XPath)
		{
			// Stays null, not an empty array, when the XPath query throws.
			GeckoElement[] eles = null;
			try
			{
				eles = browserInstance.Document.GetElements(XPath).ToArray();
			}
			catch (Exception)
			{

			}

			return eles;
		}


		

		//********************************
		[ExportMethod]
		public void Navigate(string URL,bool b_waitNavigateStart =true, int timeoutMillisec = 30000)
		{
			// Lets any load already in progress finish first. Passing false skips the
			// navigation-start wait, so this only waits while the document is incomplete or busy.
			this.BrowserWait(false);

			this.b_navigatingFired = false;

			this.browserInstance.Navigate(URL);
			if (b_waitNavigateStart)
			{
				// Gives the navigation up to about 500 ms to raise b_navigatingFired, pumping
				// messages every 50 ms so that browser events can run on this UI thread.
				var st = DateTime.Now;
				while (!b_navigatingFired)
				{
					System.Threading.Thread.Sleep(50);
					Debug.Write("=");
					Application.DoEvents();
					Application.RaiseIdle(new EventArgs());
					if ((DateTime.Now - st).TotalMilliseconds > 500)
                    {
						break;
                    }
				}
			}
			// Waits for the load. With b_waitNavigateStart true, BrowserWait first polls the flag
			// for up to another 200 ms.
			this.BrowserWait(b_waitNavigateStart: b_waitNavigateStart,timeoutMillisec:timeoutMillisec);

		}

		[ExportMethod]
		public void BrowserWait(bool b_waitNavigateStart = true, int timeoutMillisec = 30000)
        {
			// A short grace period that polls every 50 ms, for about 200 ms at most, for a
			// navigation to start.
			if (b_waitNavigateStart)
			{
				var st = DateTime.Now;

				while (!b_navigatingFired)
				{
					System.Threading.Thread.Sleep(50);
					Debug.Write("+");
					Application.DoEvents();
					Application.RaiseIdle(new EventArgs());
					if ((DateTime.Now - st).TotalMilliseconds > 200)
					{
						break;
					}

				}

			}

			// If no navigation started, the document is treated as complete, so the next loop
			// waits only on the busy checks and not on a load that will never come.
			if (!b_navigatingFired)
            {
				b_DocCompleted = true;
			}

			var st2 = DateTime.Now;

			// Polls every 50 ms while the document is incomplete or the browser or its AJAX
			// requests are busy. On timeout (30 s by default) it returns silently, so callers
			// cannot tell a timeout from a finished load.
			while ((!b_DocCompleted || browserInstance.IsAjaxBusy || browserInstance.IsBusy))
			{
				System.Threading.Thread.Sleep(50);
				Debug.Write("-");
				Application.DoEvents();
				Application.RaiseIdle(new EventArgs());
				if ((DateTime.Now - st2).TotalMilliseconds > timeoutMillisec)
                {
					return;
                }
			}

		}


		[ExportMethod]
		public string getXpathFromElement(GeckoElement ele)
		{
			// A null element gives an empty path.
			if (ele == null)
				return "";

			// Builds an XPath by counting element siblings with the same tag: for the third div
			// under body, the parent lists three div elements, nodeIndex becomes 3, and this level
			// gives div[3].
			var index = 0;
			var nodeIndex = 0;
			var response = "";

			var tagName = ele.TagName.ToLower();
			if (ele.Parent == null)
			{
				return '/' + tagName;
			}

			foreach (var node in ele.Parent.ChildNodes)
			{
				var childEle = node as GeckoElement;

				if (childEle != null && childEle.TagName.ToLower() == tagName)
				{
					index++;
					if (childEle.Equals(ele))
					{
						nodeIndex = index;
					}
				}
			}

			// Position 1 is left out, so the first or only sibling with a given tag gets a bare
			// tag name.
			if (nodeIndex > 1)
			{
				response = tagName + '[' + nodeIndex.ToString() + ']';
			}
			else
			{
				response = tagName;
			}

			// Recurses up through the parent elements. When Parent exists but ParentElement is
			// null, no leading slash is added at that top step; the slash appears only where
			// Parent itself is null.
			if (ele.ParentElement != null)
			{
				var parentEle = ele.ParentElement;
				if (parentEle != null)
				{
					response = getXpathFromElement(parentEle) + '/' + response;
				}

			}

			return response;

		}

	}
}
