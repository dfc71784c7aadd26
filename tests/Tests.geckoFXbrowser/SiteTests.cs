/*
 * Checks the form's requests against a local site whose Site.Log records each request as one text
 * line of method, URL, body, cookie and user agent, matched by substring. Site.Wait returns the
 * logged line that contains the given text, and Site.Count marks where a step's requests start.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.geckoFXbrowser
{
    public class SiteTests
    {
        [Fact]
        public void SwitchingAccountLogsInWithoutTheEarlierCookieAndOpensTheGame()
        {
            using (var form = Ui.Open(ids: "one\tuser1\tpass1\ntwo\tuser2\tpass2\n"))
            {
                form.Choose("ID切り替え", "one");
                // Login posts the chosen ID with a mobile user agent, and the window title changes
                // to the user.
                Assert.Contains("User-Agent=Mozilla/5.0 (Linux; U; Android 2.3.5",
                    Site.Wait("POST http://sp.mbga.jp/_my0 body=login_id=user1&login_pw=pass1&login="));
                Assert.Equal("信長ブラウザー - user1", form.Text);
                Site.Wait("GET http://sp.pf.mbga.jp/12007002?url=start");
                form.Choose("navi", "マイページ");
                Site.Wait("GET http://sp.mbga.jp/_my0?_from=globalfooter", "Cookie=session=user1");

                // With the login box cleared, switching opens no game page; the log is copied
                // under its lock, and its first new entry is a page request with an empty cookie.
                form.Get<CheckBox>("checkBox_login_Nobu").Checked = false;
                var before = Site.Count;
                form.Choose("ID切り替え", "two");
                Site.Wait("login_id=user2&login_pw=pass2");
                string[] requests;
                lock (Site.Log)
                    requests = Site.Log.Skip(before).ToArray();
                Assert.StartsWith("GET http://sp.mbga.jp/_my0?_from=globalfooter body= Cookie= User-Agent", requests[0]);
                Assert.DoesNotContain(requests, r => r.Contains("12007002"));
                Assert.Equal("信長ブラウザー - user2", form.Text);
            }
        }

        [Fact]
        public void NaviItemsLoadTheirPagesAndBackReturns()
        {
            using (var form = Ui.Open())
            {
                var browser = form.Browser();
                // Each navi item loads its page, and 戻る returns to the previous one.
                form.Choose("navi", "マイページ");
                Assert.Equal("http://sp.mbga.jp/_my0?_from=globalfooter", browser.Url.ToString());
                Assert.NotNull(browser.Document.GetElementById("login_id"));
                form.Choose("navi", "信長TOP");
                Assert.Equal("http://sp.pf.mbga.jp/12007002", browser.Url.ToString());
                Assert.Single(browser.Document.GetElements("/html/body/div/center/div/a/img"));
                form.Choose("navi", "戻る");
                Assert.Equal("http://sp.mbga.jp/_my0?_from=globalfooter", browser.Url.ToString());
            }
        }
    }
}
