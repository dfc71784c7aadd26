/*
 * Drives the browser form end to end through its menus, buttons and data files, with one xUnit
 * fact per feature. Each test opens a form with Ui.Open, optionally seeding the memo, ID,
 * favorite, click and info files with tab-separated lines. It loads small local pages written by
 * Ui.Page, triggers menu items and buttons with Choose and Press, and uses Answer to feed replies
 * to the prompts they raise. Results are read back from text boxes, menu Tags, the browser URL or
 * the files in Ui.DataDir. Every test disposes its form through using, except the closing test,
 * which calls Close itself so the save-on-close path runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Gecko;
using geckoFXbrowser;
using Xunit;

namespace Tests.geckoFXbrowser
{
    public class ProgramTests
    {
        /// <summary>
        /// Seeded input uses bare \n line ends, while text the form shows or writes back is
        /// expected with the platform newline, so expected strings are built with NL.
        /// </summary>
        private static readonly string NL = Environment.NewLine;
        /// <summary>
        /// Three anchors to a1.html, a2.html and a3.html with texts 1, 2 and 3, so a test can tell
        /// which anchor was hit from the URL suffix or the listed text.
        /// </summary>
        private const string Links = "<a href='a1.html'>1</a><a href='a2.html'>2</a><a href='a3.html'>3</a>";

        /// <summary>
        /// Reads a file from the form's data directory with Encoding.Default, so saved content
        /// compares as text.
        /// </summary>
        private static string DataFile(string name)
        {
            return File.ReadAllText(Path.Combine(Ui.DataDir, name), Encoding.Default);
        }

        /// <summary>
        /// Favorites list the leaf before its folders, yet the nested folder\inner\page item must
        /// still be built; folder items carry no Tag and leaves carry their URL.
        /// </summary>
        [Fact]
        public void StartShowsMemoNestedMenusAndSettings()
        {
            using (var form = Ui.Open(memo: "memo text", ids: "main\tuser\tpass\n",
                favorites: "folder\\inner\\page\thttp://x/\nfolder\t\nfolder\\inner\t\n",
                clicks: "click\t//a\t0\n", infos: "info\t//p\n"))
            {
                Assert.Equal("memo text", form.Get<TextBox>("textBox_memo").Text);
                // An ID line splits at its first tab: the name becomes the item text and the rest,
                // user and password still tab-joined, becomes the Tag.
                Assert.Equal("user\tpass", form.Menu("ID切り替え", "main").Tag);
                Assert.Null(form.Menu("お気に入り", "folder").Tag);
                Assert.Equal("http://x/", form.Menu("お気に入り", "folder", "inner", "page").Tag);
                // A click line keeps its XPath and position together in the Tag, as "//a\t0".
                Assert.Equal("//a\t0", form.Menu("クリック", "click").Tag);
                Assert.Equal("//p", form.Menu("情報", "info").Tag);
                // With fresh settings, the auto-proceed box starts cleared and the login box
                // starts checked.
                Assert.False(form.Get<CheckBox>("checkBox_AutoClick_proceedButton").Checked);
                Assert.True(form.Get<CheckBox>("checkBox_login_Nobu").Checked);
            }
        }

        [Fact]
        public void GoButtonNavigatesToTheUrlBox()
        {
            using (var form = Ui.Open())
            {
                var page = Ui.Page("go.html", "<p>here</p>");
                form.Get<TextBox>("textBox_URL").Text = page;
                // The Go button navigates to the URL box text; LocalPath is compared because
                // Ui.Page hands back a local file path.
                form.Press("移動");
                Assert.Equal(page, form.Browser().Url.LocalPath);
            }
        }

        [Fact]
        public void TestButtonDumpsTheBody()
        {
            using (var form = Ui.Open())
            {
                form.Browser().Navigate(Ui.Page("dump.html", "<p>body text</p>"));
                // The test button copies the body's inner HTML into textBox3.
                form.Press("テスト用ボタン");
                Assert.Equal("<p>body text</p>", form.Get<TextBox>("textBox3").Text);
            }
        }

        [Fact]
        public void AddFavouriteProposesTheTitleAndKeepsTheUrl()
        {
            using (var form = Ui.Open())
            {
                // The proposed title is the font text inside center in the second inner div; the
                // answer becomes the item text and the current URL its Tag.
                form.Browser().Navigate(Ui.Page("fav.html", "<div><div>x</div><div><center><font>Castle</font></center></div></div>"));
                var prompts = Ui.Answer(() => form.Choose("お気に入り", "このページを追加"), "My castle");
                Assert.Equal(new[] { "Castle" }, prompts.Proposed);
                Assert.Equal(form.Browser().Url.ToString(), form.Menu("お気に入り", "My castle").Tag);
            }
        }

        [Fact]
        public void EditFavouritesSavesAndRebuildsOnOkOnly()
        {
            using (var form = Ui.Open(favorites: "folder\t\nfolder\\page\thttp://x/\n"))
            {
                // Answering null cancels the editor: the file keeps its bare \n line ends even
                // though the editor was offered the text with NL.
                var prompts = Ui.Answer(() => form.Choose("お気に入り", "お気に入り編集"), (string)null);
                Assert.Equal("folder\t" + NL + "folder\\page\thttp://x/" + NL, prompts.Proposed[0]);
                Assert.Equal("folder\t\nfolder\\page\thttp://x/\n", DataFile("favorites.txt"));

                // An OK answer replaces the file and rebuilds the menu, so the two fixed items and
                // the separator remain while the old folder entry is gone.
                Ui.Answer(() => form.Choose("お気に入り", "お気に入り編集"), "top\thttp://y/" + NL);
                Assert.Equal("top\thttp://y/" + NL, DataFile("favorites.txt"));
                Assert.Equal(new[] { "このページを追加", "お気に入り編集", "", "top" },
                    form.Menu("お気に入り").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal("http://y/", form.Menu("お気に入り", "top").Tag);

                var page = Ui.Page("edited.html", "<p>edited</p>");
                Ui.Answer(() => form.Choose("お気に入り", "お気に入り編集"), "top\t" + page + NL);
                // Playing back a menu path uses the rebuilt item, so a second edit pointing at a
                // real page proves the new Tag is what navigates.
                form.Get<TextBox>("textBox_Record").Text = "お気に入り\\top";
                form.Press("再生");
                Assert.Equal(page, form.Browser().Url.LocalPath);
            }
        }

        [Fact]
        public void NestedFavouriteNavigates()
        {
            var page = Ui.Page("nested.html", "<p>nested</p>");
            using (var form = Ui.Open(favorites: "folder\t\nfolder\\page\t" + page + "\n"))
            {
                // Choosing through two menu levels navigates to the leaf's Tag.
                form.Choose("お気に入り", "folder", "page");
                Assert.Equal(page, form.Browser().Url.LocalPath);
            }
        }

        [Fact]
        public void RegisterClickAddsAnItemAndRefusesAPositionThatIsNoNumber()
        {
            using (var form = Ui.Open())
            {
                form.Browser().Navigate(Ui.Page("links.html", Links));
                // Registration asks for name, XPath and a zero-based position; position 1 picks
                // the second anchor, so the click lands on a2.html.
                Ui.Answer(() => form.Choose("テストメニュー", "クリック登録（XPATH）"), "second", "//a", "1");
                form.Choose("クリック", "second");
                Assert.EndsWith("a2.html", form.Browser().Url.ToString());

                // A position that is not a number shows one message and adds no item, so only the
                // earlier entry remains.
                var prompts = Ui.Answer(() => form.Choose("テストメニュー", "クリック登録（XPATH）"), "bad", "//a", "x");
                Assert.Equal(new[] { "スキップ指定が数字ではありません" }, prompts.Messages);
                Assert.Equal(new[] { "second" }, form.Menu("クリック").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            }
        }

        [Fact]
        public void ElementByIdShowsItsInnerHtml()
        {
            using (var form = Ui.Open())
            {
                form.Browser().Navigate(Ui.Page("byid.html", "<div id='box'><b>bold</b></div>"));
                // The prompted id is looked up and its inner HTML is shown in the info box.
                Ui.Answer(() => form.Choose("テストメニュー", "getElementByid"), "box");
                Assert.Equal("<b>bold</b>", form.Info());
            }
        }

        [Fact]
        public void ElementsByXpathListsMatchesKeepsTheFirstAndRefusesABadXpath()
        {
            using (var form = Ui.Open())
            {
                form.Browser().Navigate(Ui.Page("elements.html", "<a href='a1.html'>one</a><a href='a2.html'></a>"));
                // Each match is listed as its one-based index, a tab and its text, or its outer
                // HTML when the text is empty; EndsWith allows for text before the list.
                Ui.Answer(() => form.Choose("テストメニュー", "getElements(XPATH)"), "//a");
                Assert.EndsWith("1\tone" + NL + "2\t<a href='a2.html'></a>" + NL, form.Info());

                // A malformed XPath shows one message that repeats the expression.
                var prompts = Ui.Answer(() => form.Choose("テストメニュー", "getElements(XPATH)"), "//a[");
                Assert.Contains("Xpathエラー？ //a[", prompts.Messages.Single());

                // After the failed query, clickTestElement still clicks the first element of the
                // earlier successful listing.
                form.Choose("テストメニュー", "clickTestElement");
                Assert.EndsWith("a1.html", form.Browser().Url.ToString());
            }
        }

        [Fact]
        public void ScrollTestSendsOnlyScriptAddresses()
        {
            using (var form = Ui.Open())
            {
                var page = Ui.Page("scroll.html", "<p>stay</p>");
                form.Browser().Navigate(page);
                // Both prompts propose 10; after answering 5 and 7, the URL and body must be
                // unchanged, so the action must not navigate or rewrite the loaded page.
                var prompts = Ui.Answer(() => form.Choose("テストメニュー", "内政移動テスト"), "5", "7");
                Assert.Equal(new[] { "10", "10" }, prompts.Proposed);
                Assert.Equal(page, form.Browser().Url.LocalPath);
                Assert.Equal("stay", form.Browser().Document.Body.TextContent);
            }
        }

        [Fact]
        public void AllLinksAppendsEveryAnchorText()
        {
            using (var form = Ui.Open())
            {
                form.Browser().Navigate(Ui.Page("links.html", Links));
                // Every anchor's text is appended to the info box, each followed by NL.
                form.Choose("テストメニュー", "リンク全部出力");
                Assert.EndsWith("1" + NL + "2" + NL + "3" + NL, form.Info());
            }
        }

        [Fact]
        public void RegisteredAndLoadedInfoItemsShowEveryMatch()
        {
            using (var form = Ui.Open(infos: "paras\t//p\n"))
            {
                form.Browser().Navigate(Ui.Page("paras.html", "<p>one</p><p>two</p>"));
                // An info item loaded from file shows all matches joined by NL with no trailing
                // newline.
                form.Choose("情報", "paras");
                Assert.Equal("one" + NL + "two", form.Info());
                // A registered info item with //p[2] shows only the second paragraph.
                Ui.Answer(() => form.Choose("テストメニュー", "情報登録（XPATH)）"), "second", "//p[2]");
                form.Choose("情報", "second");
                Assert.Equal("two", form.Info());
            }
        }

        [Fact]
        public void AttributeAndTextAreSetAndRead()
        {
            using (var form = Ui.Open())
            {
                form.Browser().Navigate(Ui.Page("attr.html", "<input id='i' value='old'><p>old</p>"));
                // The prompts ask for XPath, attribute name and value; the second prompt proposes
                // "value" as the attribute name.
                var prompts = Ui.Answer(() => form.Choose("テストメニュー", "setAttribute"), "//input", "value", "new");
                Assert.Equal("value", prompts.Proposed[1]);
                Ui.Answer(() => form.Choose("テストメニュー", "getAttribute"), "//input", "value");
                Assert.Equal("new", form.Info());
                Ui.Answer(() => form.Choose("テストメニュー", "setTextContent"), "//p", "text");
                Ui.Answer(() => form.Choose("テストメニュー", "getTextContent"), "//p");
                Assert.Equal("text", form.Info());
            }
        }

        [Fact]
        public void HighlightTintsTheElementUnderThePointerAndRestoresItsStyle()
        {
            using (var form = Ui.Open())
            {
                var browser = form.Browser();
                browser.Navigate(Ui.Page("hover.html", "<p style='color: red'>hover me</p>"));
                // Pointer positions 1 and 1000 are used as over and off the paragraph;
                // highlighting starts off, so hovering leaves the style alone.
                var p = browser.Document.GetElements("//p")[0];
                browser.Mouse("OnMouseMove", 1);
                Assert.Equal("color: red", p.GetAttribute("style"));
                browser.Mouse("OnMouseMove", 1000);

                // Once toggled on, hovering replaces the style with a half-transparent green
                // background, and leaving restores the saved original.
                form.Choose("テストメニュー", "マウスポインターOFF/ON");
                browser.Mouse("OnMouseMove", 1);
                Assert.Equal("background-color: green;opacity: 0.5;", p.GetAttribute("style"));
                browser.Mouse("OnMouseMove", 1000);
                Assert.Equal("color: red", p.GetAttribute("style"));
            }
        }

        [Fact]
        public void ClickItemClicksItsPositionOrEveryMatch()
        {
            // Positions 1 and -1 select the second anchor and every anchor.
            using (var form = Ui.Open(clicks: "second\t//a\t1\nall\t//a\t-1\n"))
            {
                var links = Ui.Page("links.html", Links);
                form.Browser().Navigate(links);
                form.Choose("クリック", "second");
                Assert.EndsWith("a2.html", form.Browser().Url.ToString());

                form.Browser().Navigate(links);
                // Position -1 clicks each match in turn: three anchors add three history entries,
                // and the browser ends on the last one, a3.html.
                var before = form.Browser().History.Count;
                form.Choose("クリック", "all");
                Assert.Equal(before + 3, form.Browser().History.Count);
                Assert.EndsWith("a3.html", form.Browser().Url.ToString());
            }
        }

        [Fact]
        public void BattleKindIsTheMostFrequentArmyWord()
        {
            using (var form = Ui.Open())
            {
                // 鉄砲 occurs twice against one 騎馬, giving fire; the one-to-one tie between 足軽 and
                // 騎馬 gives horse; a page with neither gives an empty info box.
                form.Browser().Navigate(Ui.Page("kind.html", "<p>鉄砲 騎馬 鉄砲</p>"));
                form.Choose("コマンド", "種別確認");
                Assert.Equal("fire", form.Info());
                form.Browser().Navigate(Ui.Page("tie.html", "<p>足軽 騎馬</p>"));
                form.Choose("コマンド", "種別確認");
                Assert.Equal("horse", form.Info());
                form.Browser().Navigate(Ui.Page("none.html", "<p>なし</p>"));
                form.Choose("コマンド", "種別確認");
                Assert.Equal("", form.Info());
            }
        }

        [Fact]
        public void StockBufferClearsAppendsAndShows()
        {
            using (var form = Ui.Open())
            {
                // Each save appends the info text to a buffer without a separator, so two saves of
                // abc show abcabc, and after clearing the dialog shows an empty string.
                form.Get<TextBox>("textBox_info").Text = "abc";
                form.Choose("コマンド", "テキスト保存");
                form.Choose("コマンド", "テキスト保存");
                var prompts = Ui.Answer(() => form.Choose("コマンド", "情報表示（ダイアログ）"));
                form.Choose("コマンド", "バッファクリア");
                prompts.Messages.AddRange(Ui.Answer(() => form.Choose("コマンド", "情報表示（ダイアログ）")).Messages);
                Assert.Equal(new[] { "abcabc", "" }, prompts.Messages);
            }
        }

        [Fact]
        public void AutoSwitchesSetTheirCheckBoxes()
        {
            using (var form = Ui.Open())
            {
                // Each ON and OFF command sets its check box directly, whatever its state was
                // before.
                form.Choose("コマンド", "適当に先に進めるON");
                Assert.True(form.Get<CheckBox>("checkBox_AutoClick_proceedButton").Checked);
                form.Choose("コマンド", "適当に先に進めるOFF");
                Assert.False(form.Get<CheckBox>("checkBox_AutoClick_proceedButton").Checked);
                form.Choose("コマンド", "アイテム画面進むOFF");
                Assert.False(form.Get<CheckBox>("checkBox_PutProduct").Checked);
                form.Choose("コマンド", "アイテム画面進むON");
                Assert.True(form.Get<CheckBox>("checkBox_PutProduct").Checked);
            }
        }

        [Fact]
        public void SupportRequestPostsTheFixedMessage()
        {
            // The form sits in nested divs at a fixed position, with a textarea inside dl/dd, five
            // hidden inputs and a named submit button.
            var form6 = "<form action='posted.html'><dl><dd><textarea name='body'>old</textarea></dd>"
                + string.Concat(Enumerable.Range(1, 5).Select(i => "<input type='hidden' name='h" + i + "' value='" + i + "'>"))
                + "<input type='submit' name='post' value='send'></dl></form>";
            var page = Ui.Page("support.html", "<div></div><div><div></div><div></div><div><div><div></div><div></div><div>" + form6 + "</div></div></div></div>");
            // The command loads the page from the favorite at this folder path, fills the textarea
            // with a fixed message and submits it.
            using (var form = Ui.Open(favorites: "応援\t\n応援\\応援要請新規投稿\t" + page + "\n"))
            {
                form.Choose("コマンド", "応援要請　合戦");
                Assert.EndsWith("posted.html", form.Browser().Url.LocalPath);
                // The query is percent-encoded, so it is unescaped; body preceding h1=1 shows that
                // the textarea is sent first and the hidden fields keep their values.
                Assert.Contains("body=合戦応援お願いします。&h1=1", Uri.UnescapeDataString(form.Browser().Url.Query));
                Assert.Contains("post=send", form.Browser().Url.Query);
                form.Choose("コマンド", "応援要請　内政");
                Assert.Contains("body=内政応援お願いします。", Uri.UnescapeDataString(form.Browser().Url.Query));
            }
        }

        [Fact]
        public void OwnTroopsIsTheFirstNumberAfterTheWord()
        {
            using (var form = Ui.Open())
            {
                // The number after 兵力 is taken, not the 3 after 部隊, and its thousands comma is
                // kept.
                form.Browser().Navigate(Ui.Page("troops.html", "<p>部隊 3</p><p>兵力：1,234/2,000</p>"));
                form.Choose("コマンド", "自兵力取得");
                Assert.Equal("1,234", form.Info());
            }
        }

        [Fact]
        public void BookmarkInfoBuildsTwoLinksOrNothing()
        {
            using (var form = Ui.Open())
            {
                // With no matching avatar image, the info box keeps its earlier text.
                form.Browser().Navigate(Ui.Page("noimg.html", "<img src='other.png'>"));
                form.Get<TextBox>("textBox_info").Text = "kept";
                form.Choose("コマンド", "ブクマ情報取得");
                Assert.Equal("kept", form.Info());

                // The first eight characters of the image file name, ABCDEFGH from ABCDEFGH123,
                // become the id in a plain visit link, followed by a second link whose query is
                // URL-encoded.
                form.Browser().Navigate(Ui.Page("img.html", "<img src='http://ava-app-a.sp.mbga.jp/img_op/ABCDEFGH123.png'>"));
                form.Choose("コマンド", "ブクマ情報取得");
                Assert.Contains("mnb.game.mbga.jp/100Mnobu/entrance.htm?kind=visit&mbid=ABCDEFGH" + NL, form.Info());
                Assert.EndsWith("%26mbid%3dABCDEFGH", form.Info());
            }
        }

        [Fact]
        public void FinishedPageLogsUrlMarksTerritoryAndShowsStatus()
        {
            using (var form = Ui.Open())
            {
                var browser = form.Browser();
                // The handler records the first status item's text each time the status changes;
                // one load must show the URL and then nothing.
                var status = form.Controls.OfType<StatusStrip>().Single().Items[0];
                var shown = "";
                browser.StatusTextChanged += (s, e) => shown += "[" + status.Text + "]";
                // The ⇒領地の詳細 link text makes the form add マイ領地 after the logged URL.
                var page = Ui.Page("territory.html", "<a href='x.html'>⇒領地の詳細</a>");
                browser.Navigate(page);
                Assert.Equal("[" + browser.Url + "][]", shown);
                Assert.Equal(browser.Url + NL + "マイ領地", form.Info());
            }
        }

        [Fact]
        public void AnimationPagesAreSkippedToTheirReports()
        {
            using (var form = Ui.Open())
            {
                // A ProduceFlash page is replaced by a report URL carrying the same bid;
                // BattleFlash goes to a report whose prefix alone is checked; any other name is
                // left alone.
                var flash = Ui.Page("100Mnobu/flash-view.htm", "<p>flash</p>");
                form.Browser().Navigate(flash + "?name=ProduceFlash&bid=4521");
                Assert.Equal("http://sp.pf.mbga.jp/12007002?url=http://mnb-game2.gamecity.ne.jp/100Mnobu/report/item-produce-report.htm?bid=4521&guid=ON",
                    form.Browser().Url.ToString());
                form.Browser().Navigate(flash + "?name=BattleFlash");
                Assert.StartsWith("http://sp.pf.mbga.jp/12007002?url=http://mnb-game2.gamecity.ne.jp/100Mnobu/00060", form.Browser().Url.ToString());
                form.Browser().Navigate(flash + "?name=OtherFlash");
                Assert.EndsWith("flash-view.htm?name=OtherFlash", form.Browser().Url.ToString());
            }
        }

        [Fact]
        public void ProceedAndItemScreenInputsAreClicked()
        {
            // The pages chain regist to exec to done through form actions; the regist and exec
            // buttons are pressed on load, while btnSubmit on the proceed page is pressed only
            // once auto-proceed is checked.
            Ui.Page("done.html", "<p>done</p>");
            Ui.Page("exec.html", "<form action='done.html'><input type='submit' id='m_Form_exec' value='exec'></form>");
            var regist = Ui.Page("regist.html", "<form action='exec.html'><input type='submit' id='form_regist' value='regist'></form>");
            var proceed = Ui.Page("proceed.html", "<form action='done.html'><input type='submit' id='btnSubmit' value='next'></form>");
            using (var form = Ui.Open())
            {
                form.Browser().Navigate(regist);
                Assert.EndsWith("done.html", form.Browser().Url.LocalPath);
                form.Browser().Navigate(proceed);
                Assert.EndsWith("proceed.html", form.Browser().Url.LocalPath);
                form.Get<CheckBox>("checkBox_AutoClick_proceedButton").Checked = true;
                form.Browser().Navigate(proceed);
                Assert.EndsWith("done.html", form.Browser().Url.LocalPath);
            }
        }

        [Fact]
        public void PageClickShowsItsXpathAndIsRecorded()
        {
            using (var form = Ui.Open())
            {
                // While recording, clicking the paragraph shows its absolute path without indexes
                // and records a # line with the text minus its tab, "one\ttab" becoming "#onetab",
                // followed by a clickXPATH call.
                form.Browser().Navigate(Ui.Page("click.html", "<div><p>one\ttab</p></div>"));
                form.Press("記録");
                form.Browser().Mouse("OnMouseClick", 1);
                Assert.Equal("html/body/div/p", form.Info());
                Assert.Equal("#onetab" + NL + "clickXPATH(html/body/div/p)" + NL, form.Get<TextBox>("textBox_Record").Text);
            }
        }

        [Fact]
        public void RecordedMenuPathsPlayBack()
        {
            var page = Ui.Page("recorded.html", "<p>recorded</p>");
            using (var form = Ui.Open(favorites: "folder\t\nfolder\\page\t" + page + "\n"))
            {
                // Each menu item chosen while recording is written as its item path joined by
                // backslashes; Stop ends recording, so the later buffer clear is not recorded.
                form.Browser().Navigate(Ui.Page("start.html", "<p>start</p>"));
                form.Press("記録");
                form.Choose("navi", "信長TOP");
                form.Choose("お気に入り", "folder", "page");
                form.Choose("コマンド", "適当に先に進めるON");
                form.Press("停止");
                form.Choose("コマンド", "バッファクリア");
                var record = form.Get<TextBox>("textBox_Record");
                Assert.Equal("navi\\信長TOP" + NL + "お気に入り\\folder\\page" + NL + "コマンド\\適当に先に進めるON" + NL, record.Text);

                // Two GoBack calls and unchecking the box undo the recorded effects, so playback
                // must redo them.
                form.Browser().GoBack();
                form.Browser().GoBack();
                form.Get<CheckBox>("checkBox_AutoClick_proceedButton").Checked = false;
                // Site.Count is taken before playback so the wait only accepts the game-top
                // request made by the replay.
                var before = Site.Count;
                form.Press("再生");
                Site.Wait(before, "GET http://sp.pf.mbga.jp/12007002 ");
                Assert.Equal(page, form.Browser().Url.LocalPath);
                Assert.True(form.Get<CheckBox>("checkBox_AutoClick_proceedButton").Checked);
            }
        }

        [Fact]
        public void ScriptIsSavedAndLoaded()
        {
            // The file is deleted first so the content read back comes from this save; the file
            // dialogs are answered with its path.
            var file = Path.Combine(Ui.PageDir, "script.txt");
            File.Delete(file);
            using (var form = Ui.Open())
            {
                var record = form.Get<TextBox>("textBox_Record");
                record.Text = "clickXPATH(//a)";
                Ui.Answer(() => form.Press("保存"), file);
                Assert.Equal("clickXPATH(//a)", File.ReadAllText(file));
                record.Text = "";
                Ui.Answer(() => form.Press("読込"), file);
                Assert.Equal("clickXPATH(//a)", record.Text);
            }
        }

        [Fact]
        public void PlaybackSkipsCommentsReplacesTagsClicksAndRunsFiles()
        {
            // exefile scripts are looked up in the スクリプト folder under the data directory.
            Directory.CreateDirectory(Path.Combine(Ui.DataDir, "スクリプト"));
            File.WriteAllText(Path.Combine(Ui.DataDir, "スクリプト", "sub.txt"), "コマンド\\アイテム画面進むOFF");
            using (var form = Ui.Open(infos: "paras\t//p\n"))
            {
                // Lines starting with # or ; are skipped, so auto-proceed stays off; clickXPATH
                // lands on a2.html; a menu path with an XPath in parentheses replaces the info
                // item's Tag before running it; exefile runs sub.txt.
                Ui.Page("a2.html", "<p>one</p><p>two</p>");
                form.Browser().Navigate(Ui.Page("play.html", Links));
                form.Get<TextBox>("textBox_Record").Text = string.Join(NL, "# コマンド\\適当に先に進めるON", "; skipped",
                    "clickXPATH(//a[2])", "情報\\paras(//p[2])", "exefile(sub.txt)");
                form.Press("再生");
                Assert.Equal("two", form.Info());
                Assert.Equal("//p[2]", form.Menu("情報", "paras").Tag);
                Assert.EndsWith("a2.html", form.Browser().Url.ToString());
                Assert.False(form.Get<CheckBox>("checkBox_PutProduct").Checked);
                Assert.False(form.Get<CheckBox>("checkBox_AutoClick_proceedButton").Checked);
            }
        }

        [Fact]
        public void ClosingSavesFilesAndSettingsThatTheNextStartShows()
        {
            // The favorites use NL, so the saved file equals the seed, while the click and info
            // seeds use \n and come back with NL, with the added click appended.
            var favorites = "folder\t" + NL + "folder\\page\thttp://x/" + NL;
            var form = Ui.Open(memo: "old", favorites: favorites, clicks: "click\t//a\t0\n", infos: "info\t//p\n");
            form.Get<TextBox>("textBox_memo").Text = "new memo";
            Ui.Answer(() => form.Choose("テストメニュー", "クリック登録（XPATH）"), "added", "//b", "-1");
            form.Get<CheckBox>("checkBox_AutoClick_proceedButton").Checked = true;
            // Close is called directly so saving on close runs before the files are read.
            form.Close();
            Assert.Equal("new memo", DataFile("memo.txt"));
            Assert.Equal(favorites, DataFile("favorites.txt"));
            Assert.Equal("click\t//a\t0" + NL + "added\t//b\t-1" + NL, DataFile("clickxpath.txt"));
            Assert.Equal("info\t//p" + NL, DataFile("infoxpath.txt"));

            // With the settings reloaded and kept, the next form must start with the auto-proceed
            // box checked as it was saved on close.
            Ui.Settings.Reload();
            using (form = Ui.Open(favorites: favorites, keepSettings: true))
                Assert.True(form.Get<CheckBox>("checkBox_AutoClick_proceedButton").Checked);
        }
    }
}
