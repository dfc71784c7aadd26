/*
 * Drives a Gecko browser control from the UI thread. It finds elements by XPath, clicks them,
 * reads and writes their text and attributes, navigates, and builds an XPath string for a given
 * element. Waiting is done by spinning on the caller's thread while pumping Windows Forms
 * messages, so the page keeps loading while these methods block. The public flags
 * b_navigatingFired and b_docCompleted are read by BrowserWait, but nothing in this class ever
 * sets either of them to true. The click, attribute and text helpers swallow exceptions instead of
 * throwing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using Gecko;
using System.Diagnostics;

namespace myBuiltInMethod
{
	public class CopyOfbrowserLib
	{
		public bool b_docCompleted { get; set; }
		public bool b_navigatingFired { get; set; }
		public string errmsg { get; set; }

		GeckoWebBrowser web = null;
		public CopyOfbrowserLib( GeckoWebBrowser browser )
		{
		    web = browser;
		}

	    /// <summary>
	    /// XPATHでクリック
	    /// </summary>
	    /// <param name="index">
		/// 負の値で該当する全エレメントをクリックする
		/// 0以上でGetElementsで取得したエレメントの配列からクリック対象を選ぶ
		/// </param>

		public void ClickXpath ( string XPATH, int index = 0 )
		{
			if( index < 0 ){
				ClickXpath_All( XPATH );
				return;
			}
			try
			{

				var Eles = web.Document.GetElements( XPATH ).ToArray();
				if( Eles == null || Eles.Length <= 0 ) return;

				GeckoElement ele;

				// An index past the end falls back to the last match: with 3 matches and index 5,
				// Eles[2] is clicked.
				if( index < Eles.Length )
					ele  = Eles[ index ];
				else
					ele  = Eles[ Eles.Length - 1 ];
				this.b_navigatingFired = false;
				ele.Click();
				waitBrowser();

			}
			catch
			{
				// Any failure, including a null Document, is caught here. The XPath goes into
				// errmsg and Debug output, and nothing reaches the caller.
				errmsg = "@@@@@@@@@@@@@@@@@@@@@@@" + Environment.NewLine + "クリックエラー"+ Environment.NewLine +  XPATH + Environment.NewLine;
				System.Diagnostics.Debug.WriteLine( errmsg );
			}
		}

		/// <summary>
		///  ajax一通り待つ。 
		/// </summary>
		public void waitBrowser(){
			// Polls every 100 ms with no timeout, pumping the message loop so the browser can
			// progress on this same thread.
			while( web.IsBusy || web.IsAjaxBusy ){
				System.Threading.Thread.Sleep( 100 );
				System.Windows.Forms.Application.DoEvents();
				System.Windows.Forms.Application.RaiseIdle( new System.EventArgs() );
			}
		}

		private void ClickXpath_All ( string XPATH )
		{
			try
			{

				var Eles = web.Document.GetElements( XPATH ).ToArray();
				if( Eles == null || Eles.Length <= 0 ) return;

				foreach( var ele in Eles ){
					ele.Click();	
					waitBrowser();
				}
			}catch {
				errmsg = "@@@@@@@@@@@@@@@@@@@@@@@" + Environment.NewLine + "クリックエラー ClickXpath_All "+ Environment.NewLine +  XPATH + Environment.NewLine;
				System.Diagnostics.Debug.WriteLine( errmsg );
			}
		}
		/// <summary>
		/// Xpathからテキストノードを返す
		/// 必ず配列で返す　該当するのがない場合は ["NULL"]
		/// </summary>
		public string[] GetInnerText( string XPATH )
		{
			// A null XPath returns null, but no matches returns the one-element array {"NULL"}, so
			// callers must handle both.
			if( XPATH ==null )return null;
			var ns = this.web.Document.GetElements( XPATH ).ToArray();
			if( ns.Length == 0 ){
				string[] st = {""};
				st[0] = "NULL";
				return st;	
			}
			else{
				string[] stra = new string[ns.Length];
				for( int i = 0; i < ns.Length ; i++ ){
					stra[i] = ns[i].TextContent;
				}
				return stra;
			}
		}

		public void setAttribute( GeckoElement ele ,string attName ,string attVal )
		{
			try
				{
				((GeckoDomElement)ele).SetAttribute( attName, attVal );
			}catch( Exception ){ }
		}
		public void setAttribute( string Xpath, string attName, string attVal )
		{
			try
			{
				// Only the first match is used. With no match, index 0 throws and the empty catch
				// turns the call into a silent no-op.
				var ele = web.Document.GetElements( Xpath ).ToArray()[ 0 ];				
				((GeckoDomElement)ele).SetAttribute( attName, attVal );
			}catch( Exception ){ }
		}

		public string getAttribute( string Xpath, string attName )
		{
			string str = "";
			try
			{
				// Any failure, including no match, leaves the returned value as the empty string.
				var ele = web.Document.GetElements( Xpath ).ToArray()[ 0 ];				
				str = ((GeckoDomElement)ele).GetAttribute( attName );
			}catch( Exception ){ }
			return str;
		}

		public void setTextcontents( string Xpath, string textcontent )
		{
			try
			{
				var ele = web.Document.GetElements( Xpath ).ToArray()[ 0 ];				
				ele.TextContent = textcontent;
			}catch( Exception ){ }
		}

		public string getTextcontents( string  Xpath )
		{
			string str = "";
			try
			{
				var ele = web.Document.GetElements( Xpath ).ToArray()[ 0 ];				
				str = ele.TextContent;
			}catch( Exception ){ }
			return str;
		}

		public void CreateElement( GeckoElement ele  )
		{
			web.Document.Body.AppendChild( ele );
		}

		public void RemoveElement( GeckoElement ele  )
		{
			web.Document.Body.RemoveChild( ele );
		}
		public void WaitAndNavigate( string URL )
		{
			b_navigatingFired = false; //Naviga()実行前にしなければならない
			web.Navigate( URL ); //非同期
			BrowserWait();
		}

		public void BrowserWait( )
		{

			var Dt = DateTime.Now;
			//Navigatingの発火を待つ。
			while( b_navigatingFired == false ){
				Application.DoEvents();
				Application.RaiseIdle( new System.EventArgs() );

				// Gives the navigating flag at most about 200 ms to become true, then continues
				// regardless.
				if( ( (DateTime.Now) - Dt).TotalMilliseconds > 200 ) {
					break;
				}
			}

			//Donenの後のリダイレクト対策と強制終了によるナビゲーション抑制を待つ。
			while( web.StatusText.Length > 0 || web.IsBusy || b_docCompleted == false ){
				Application.DoEvents();
				Application.RaiseIdle( new System.EventArgs() );	
			}
		}



		/// <summary>
		/// Recurses up through parent elements, building each step from the lowercase tag name and
		/// its 1-based position among same-tag siblings.
		/// </summary>
		public string getXpathFromElement( GeckoElement ele)
		{
			if( ele == null )return "";
			int count = 0;
			int result = 0;
			string xpath="";
			string name = ((GeckoDomElement)ele).TagName.ToLower();
			
			// An element with no Parent returns its tag with a leading slash, for example "/html".
			if (ele.Parent == null){
				return "/" + name;
			}else{

				foreach (GeckoNode sibling in ele.Parent.ChildNodes){
					var ele_b = sibling as GeckoElement;
					if ((ele_b != null) && (((GeckoDomElement)ele_b).TagName.ToLower() == name))
					{
						count++;
						if (ele_b.Equals(ele))
						{
							result = count;
						}
					}
				}
				// Position 1 is left out: the first of three div siblings gives "div", the third
				// gives "div[3]".
				if ( result > 1 ){
					xpath = name + "[" + result.ToString() + "]";
				}else{
					xpath = name;
				}

				if ( ((GeckoNode)ele).ParentElement != null ){
					var e2 = ((GeckoNode)ele).ParentElement;
					if ( e2 != null ){
						// Prefixing the parent's path makes the string read from the outermost
						// ancestor down to this element.
						xpath =  getXpathFromElement( e2 ) + "/" + xpath;
					}
				}
				return xpath;
			}
		}

	}
}
