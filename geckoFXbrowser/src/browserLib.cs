/*
 * Wraps a GeckoWebBrowser so pages can be driven by XPath: elements are found through
 * web.Document.GetElements, then clicked, read, rewritten, or appended to and removed from the
 * body. Clicking and navigating first clear b_navigatingFired and then call BrowserWait, which
 * pumps the Windows Forms message loop until the browser reports it is idle. Nothing in this class
 * sets b_navigatingFired or b_docCompleted to true, so code outside it must set them from browser
 * events. Most accessors swallow exceptions and return an empty string. getXpathFromElement
 * rebuilds a path by recursing up the parent chain.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Gecko;
using System.Windows.Forms;

namespace geckoFXbrowser
{
    public class browserLib
    {
        /// <summary>
        /// Assigned once in the constructor; every lookup uses whatever Document the browser holds
        /// at the time of the call.
        /// </summary>
        private GeckoWebBrowser web = null;
        private bool _b_docCompleted;
        private bool _b_navigatingFired;

        /// <summary>
        /// ドキュメントロード完了
        /// </summary>
        public bool b_docCompleted { get => _b_docCompleted; set => _b_docCompleted = value; }
        /// <summary>
        /// ページ遷移開始
        /// </summary>
        public bool b_navigatingFired { get => _b_navigatingFired; set => _b_navigatingFired = value; }
        /// <summary>
        /// エラーメッセージ用
        /// </summary>
        private string _errmsg;
        /// <summary>
        /// エラーメッセージ用
        /// </summary>
        public string errmsg { get => _errmsg; set => _errmsg = value; }

        public browserLib(GeckoWebBrowser browser)
        {
            web = browser;
        }


        #region 操作系
        /// <summary>
        /// Xpathによるクリックと、クリック後の完了を待機する。
        /// </summary>
        /// <param name="XPATH"></param>
        /// <param name="index">クリックするエレメントを取得したうちのindex番目</param>
        public void ClickXpath(string XPATH,int index = 0)
        {
            // index が負の時は全て実行する！！
            if (index < 0)
            {
                ClickXpath_All(XPATH);
                return;
            }
            try
            {
                // Any failure here, including an invalid XPath or a missing document, lands in the
                // catch below, so the click is skipped.
                GeckoElement[] ges = web.Document.GetElements(XPATH).ToArray();
                if ((ges != null) && (ges.Length > 0))
                {
                    GeckoElement target;
                    // An index past the end falls back to the last match, e.g. three matches with
                    // index 5 clicks ges[2].
                    if (ges.Length > index) {
                        target = ges[index];
                    }
                    else
                    {
                        target = ges[ges.Length - 1];
                    }
                    // Cleared just before the click so that BrowserWait's first loop can observe a
                    // navigation caused by this click.
                    b_navigatingFired = false;
                    target.Click();
                    BrowserWait();
                }
            }
            catch
            {
                // The failure is only recorded in errmsg and written to debug output; the caller
                // gets no exception or return value.
                errmsg = "@@@@@@@@@@@@@@@@@@@@@@@" + Environment.NewLine + "クリックエラー" + Environment.NewLine + XPATH + Environment.NewLine;
                Debug.WriteLine(errmsg);
            }
        }
        
        private void ClickXpath_All(string XPATH)
        {
            try
            {
                GeckoElement[] ges = web.Document.GetElements(XPATH).ToArray();
                if ((ges != null) && (ges.Length > 0))
                {
                    // Each click clears the flag and waits on its own, as ClickXpath does.
                    foreach (GeckoElement ge in ges) {
                        b_navigatingFired = false;
                        ge.Click();
                        BrowserWait();
                    }
                }
            }
            catch
            {
                errmsg = "@@@@@@@@@@@@@@@@@@@@@@@" + Environment.NewLine + "クリックエラー ClickXpath_All " + Environment.NewLine + XPATH + Environment.NewLine;
                Debug.WriteLine(errmsg);
            }
        }

        /// <summary>
        /// Xpathからエレメントの文字を取得する
        /// </summary>
        /// <param name="XPATH"></param>
        /// <returns></returns>
        public string[] GetInnerText(string XPATH) {
            GeckoElement[] ges = web.Document.GetElements(XPATH).ToArray();
            if (ges.Length == 0) {
                // When nothing matches, a one-element array holding "NULL" is returned instead of
                // an empty array.
                return new string[] { "NULL" };
            }

            string[] resInnerText = new string[ges.Length];
            for (int i = 0; i < ges.Length; i++)
            {
                // TextContent joins the text of all descendants, not just the element's own text
                // nodes.
                resInnerText[i] = ges[i].TextContent;
            }
            return resInnerText;
        }

        /// <summary>
        /// エレメントの特定の属性を変更する
        /// </summary>
        /// <param name="ele"></param>
        /// <param name="attName"></param>
        /// <param name="attVal"></param>
        public void setAttribute(GeckoElement ele,string attName, string attVal) {
            try
            {
                ele.SetAttribute(attName, attVal);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Xpathからエレメントを取得して、特定の属性を変更する
        /// </summary>
        /// <param name="Xpath"></param>
        /// <param name="attName"></param>
        /// <param name="attVal"></param>
        public void setAttribute(string Xpath,string attName, string attVal) {
            try
            {
                // Only the first match is used; when nothing matches, indexing throws, the
                // exception is swallowed, and the call does nothing.
                GeckoElement ge = web.Document.GetElements(Xpath).ToArray()[0];
                ge.SetAttribute(attName, attVal);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Xpathからエレメントを取得して、特定の属性を取得する
        /// </summary>
        /// <param name="Xpath"></param>
        /// <param name="attName"></param>
        /// <returns></returns>
        public string getAttribute(string Xpath, string attName)
        {
            // Stays empty when the lookup throws.
            string res = "";
            try
            {
                GeckoElement ge = web.Document.GetElements(Xpath).ToArray()[0];
                res = ge.GetAttribute(attName);
            }
            catch (Exception) { }
            return res;
        }

        /// <summary>
        /// Xpathからエレメントを取得して、文字列を変更する
        /// </summary>
        /// <param name="Xpath"></param>
        /// <param name="textcontent"></param>
        public void setTextcontents(string Xpath,string textcontent)
        {
            try
            {
                GeckoElement ge = web.Document.GetElements(Xpath).ToArray()[0];
                // Under the DOM standard, setting TextContent replaces all of the element's
                // children with a single text node.
                ge.TextContent = textcontent;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Xpathからエレメントを取得して、文字列を取得する
        /// </summary>
        /// <param name="Xpath"></param>
        /// <returns></returns>
        public string getTextcontents(string Xpath)
        {
            string res = "";
            try
            {
                GeckoElement ge = web.Document.GetElements(Xpath).ToArray()[0];
                res = ge.TextContent;
            }
            catch (Exception) { }
            return res;
        }

        /// <summary>
        /// ドキュメントにエレメントを追加する
        /// </summary>
        /// <param name="ele"></param>
        public void CreateElement(GeckoElement ele) {
            // Adds the element as the last child of the body; under the DOM standard, a node
            // already in the tree is moved rather than copied.
            web.Document.Body.AppendChild(ele);
        }

        /// <summary>
        /// ドキュメントからエレメントを削除する
        /// </summary>
        /// <param name="ele"></param>
        public void RemoveElement(GeckoElement ele) {
            // The element must be a direct child of the body; exceptions are not caught here.
            web.Document.Body.RemoveChild(ele);
        }
        #endregion





        #region ウェイト

        /// <summary>
        /// 直近のNaviateイベントからページ遷移と描画を済ませるためのWaitします。
        /// </summary>
        public void WaitAndNavigate(string URL) {
            // Cleared before Navigate so the wait tracks this navigation and not an earlier one.
            b_navigatingFired = false;
            web.Navigate(URL);
            BrowserWait();
        }

        /// <summary>
        /// ウェブブラウザをWaitさせる。非同期読み込みなどに使う。
        /// </summary>
        public void BrowserWait()
        {
            // あるURLにアクセスした直後はまだ遷移していない状態から_webがはじまるので。
            DateTime st = DateTime.Now;
            // Pumps messages for at most 200 ms while waiting for navigation to start, so a click
            // that never navigates does not hang here.
            while (b_navigatingFired == false)
            {
                Application.DoEvents();
                Application.RaiseIdle(new EventArgs());
                if ((DateTime.Now - st).TotalMilliseconds > 200)
                {
                    break;
                }
            }
            // ウェブの読み込みが終わるまで待つ
            while (!(web.StatusText.Length <= 0 && !web.IsBusy) || _b_docCompleted == false)
            {
                Application.DoEvents();
                Application.RaiseIdle(new EventArgs());
            }
        }

        #endregion







        #region 取得系
        /// <summary>
        /// エレメントからXPathを取得する
        /// </summary>
        /// <param name="ele"></param>
        /// <returns></returns>
        public string getXpathFromElement(GeckoElement ele) {
            if (ele == null) return "";

            int cnt=0;
            int cntTarget = 0;
            string resXpath = "";
            string tagpath = ele.TagName.ToLower();
            // An element with no parent node is written as an absolute single step, e.g. "/div".
            if (ele.Parent == null)
            {
                return "/" + tagpath;
            }
            else {
                // Counts same-tag element siblings in document order to find the element's 1-based
                // position, e.g. the second of three div siblings gives cnt 3 and cntTarget 2.
                foreach (var child in ele.Parent.ChildNodes)
                {
                    var tmpele = child as GeckoElement;
                    if (tmpele != null && tmpele.TagName.ToLower() == tagpath)
                    {
                        cnt++;
                        if (tmpele.Equals(ele)) cntTarget = cnt;
                    }
                }

                
                // Position 1 writes the bare tag with no predicate; otherwise e.g. "div[2]".
                if(cntTarget > 1) {
                    resXpath = tagpath + "[" + cntTarget.ToString() + "]";
                } else {
                    resXpath = tagpath;
                }

                // Recursion stops at an element whose ParentElement is null; that ancestor's step
                // is written without a leading slash, because its Parent is not null.
                if (ele.ParentElement!=null) {
                    var upEle = ele.ParentElement as GeckoElement;
                    if (upEle != null) resXpath = getXpathFromElement(upEle) + "/"+ resXpath;
                }
                return resXpath;
            }
        }

        #endregion
    }
}
