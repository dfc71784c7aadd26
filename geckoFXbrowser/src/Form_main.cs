/*
 * Main window of a GeckoFX browser with game helpers added. It loads tab-separated data files from
 * beside the executable into nested menus (accounts, favorites, XPath click shortcuts and info
 * shortcuts). After each finished navigation it runs automatic skips and clicks, and it records
 * and replays menu and element clicks as text scripts. Each menu item carries its payload in Tag
 * (a URL, an XPath with a position, or an id and password), and its Click handler passes that
 * payload to browserLib. menuitemList maps backslash-joined menu paths to items, and recording
 * writes that same path format, so the two must stay in step. Closing the form writes the memo,
 * favorites and shortcut menus back to disk.
 */
using Gecko;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace geckoFXbrowser
{
    public class Form_main : Form
    {
        /// <summary>
        /// Every data file is read from and written to settingpath. Each line holds a backslash
        /// path, a tab, then the item's Tag fields.
        /// </summary>
        private const string idFileName = "IDInfo.txt";
        private const string FavoritesFileName = "favorites.txt";
        private const string MemoFileName = "memo.txt";
        private const string ClickXPATHFileName = "clickxpath.txt";
        /// <summary>
        /// Separates fields in every data file and inside Tag strings. An ID item's Tag is
        /// id&lt;TAB&gt;password, and a click item's Tag is xpath&lt;TAB&gt;position.
        /// </summary>
        private const char delim = '\t';
        private const string InfoXPATHFileName = "infoxpath.txt";
        private Button button1;
        private TextBox textBox_URL;
        private OpenFileDialog openFileDialog1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem naviToolStripMenuItem;
        private ToolStripMenuItem マイページToolStripMenuItem;
        private ToolStripMenuItem ゲームTOPToolStripMenuItem;
        private ToolStripMenuItem MenuItem_changeID;
        private GeckoWebBrowser geckoWebBrowser1;
        private Button button2;
        private TextBox textBox3;
        private ToolStripMenuItem MenuItem_favorites;
        private ToolStripMenuItem MenuItem_AddThispage;
        private ToolStripMenuItem テストメニューToolStripMenuItem;
        private ToolStripMenuItem MenuItem_getElementByid;
        private ToolStripMenuItem MenuItem_getElements;
        private TabControl tabControl1;
        private TabPage tabPage_info;
        private TextBox textBox_info;
        private TabPage tabPage_memo;
        private TextBox textBox_memo;
        private TabPage tabPage_setting;
        private CheckBox checkBox_Skip_Flash_product;
        private CheckBox checkBox_Skip_Flash_battle;
        private CheckBox checkBox_login_Nobu;
        private ToolStripMenuItem お気に入り編集ToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem MenuItem_TestElement_click;
        private CheckBox checkBox_AutoClick_proceedButton;
        private ToolStripMenuItem MenuItem_ScrollIntoViewTestElement;
        private ToolStripMenuItem MenuItem_clickXpath;
        private ToolStripMenuItem MenuItem_reg_XPATH;
        private ToolStripMenuItem リンク全部出力ToolStripMenuItem;
        private CheckBox checkBox_PutProduct;
        private ToolStripMenuItem MenuItem_regInfoXpath;
        private ToolStripMenuItem MenuItem_Info;
        private ToolStripMenuItem MenuItem_battle;
        private CheckBox checkBox_putCurrentURL;
        private TabPage tabPage_record;
        private Button button_Recording_save;
        private Button button_Recording;
        private TextBox textBox_Record;
        private SaveFileDialog saveFileDialog1;
        private ToolStripMenuItem コマンドToolStripMenuItem;
        private ToolStripMenuItem MenuItem_get_battleInfo;
        private Button button_LoadRecFile;
        private Button button_playback;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripMenuItem 情報をストックするToolStripMenuItem;
        private ToolStripMenuItem 情報表示ダイアログToolStripMenuItem;
        private TextBox textBox_aliasInfoTextBox;
        private ToolStripMenuItem バッファクリアToolStripMenuItem;
        private ToolStripMenuItem MenuItem_SetAutoProceedON;
        private ToolStripMenuItem MenuItem_SetAutoProceedOFF;
        private ToolStripMenuItem MenuItem_historyBack;
        private ToolStripMenuItem MenuItem_setAttribute;
        private ToolStripMenuItem MenuItem_setTextContent;
        private ToolStripMenuItem MenuItem_getTextContent;
        private ToolStripMenuItem tempToolStripMenuItem;
        private ToolStripMenuItem 応援要請合戦ToolStripMenuItem;
        private ToolStripMenuItem 応援要請内政ToolStripMenuItem;
        private ToolStripMenuItem MenuItem_swicthHighlightByMouse;
        private ToolStripMenuItem 自兵力取得ToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem MenuItem_getAttribute;


        /// <summary>
        /// Elements tinted while the pointer moves inward, each kept with the style attribute it
        /// had before, so that mouse-out can restore them in reverse order.
        /// </summary>
        private Stack<mouseOverelement> mouseOverelementsStack = new Stack<mouseOverelement>();
        /// <summary>
        /// The last XPath typed into a test prompt, offered again as the default answer of later
        /// XPath prompts.
        /// </summary>
        private string XpathTestString = "";
        /// <summary>
        /// The first match of the last getElements test, clicked by the clickTestElement menu.
        /// </summary>
        private GeckoElement testElement = null;
        /// <summary>
        /// While true, menu clicks and DOM clicks are appended to textBox_Record as script lines.
        /// </summary>
        private bool b_NowRecording = false;
        private bool b_menuclick_busy = false;
        private BattleLogic btLogic;
        /// <summary>
        /// Maps a menu path such as "コマンド\種別確認" or "お気に入り\Folder\Page" to its item. MakeMenu and
        /// loadSettings fill it, and playback and findMenuItem use it. The keys have the same form
        /// that getMenuFullpath records.
        /// </summary>
        private Dictionary<string, ToolStripMenuItem> menuitemList;
        private browserLib weblib = null;
        /// <summary>
        /// The data folder, ending in a backslash, set in loadSettings from the executable's
        /// folder.
        /// </summary>
        private string settingpath = "";
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem ブクマ情報取得ToolStripMenuItem;
        private ToolStripMenuItem 合戦ToolStripMenuItem;
        private string editFavoritesData;
        private string exePath;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem アイテム画面進むONToolStripMenuItem;
        private ToolStripMenuItem アイテム画面進むOFFToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Form_EditFavorites sets this before closing with OK. It holds the complete favorites
        /// file text, which is then saved and reloaded.
        /// </summary>
        public string editFavorites_data { get => editFavoritesData; set => editFavoritesData = value; }
        public string EXEPath { get => exePath; set => exePath = value; }

        /// <summary>
        /// 使われている資源に後始末をする。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. The settings checkboxes are bound to application settings
        /// with OnPropertyChanged, so a change reaches the settings at once and is saved at
        /// closing. The navi items keep a URL in Tag for MenuItem_navi_Click. MenuItem_changeID and
        /// MenuItem_clickXpath have no handler of their own; their clickable children come only
        /// from the data files.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.textBox_URL = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.MenuItem_changeID = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_favorites = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_AddThispage = new System.Windows.Forms.ToolStripMenuItem();
            this.お気に入り編集ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.テストメニューToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_reg_XPATH = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_getElementByid = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_getElements = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_TestElement_click = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_ScrollIntoViewTestElement = new System.Windows.Forms.ToolStripMenuItem();
            this.リンク全部出力ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_regInfoXpath = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_battle = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItem_getAttribute = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_setAttribute = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItem_getTextContent = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_setTextContent = new System.Windows.Forms.ToolStripMenuItem();
            this.tempToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_swicthHighlightByMouse = new System.Windows.Forms.ToolStripMenuItem();
            this.naviToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.マイページToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ゲームTOPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_historyBack = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_clickXpath = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_Info = new System.Windows.Forms.ToolStripMenuItem();
            this.コマンドToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_get_battleInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.バッファクリアToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.情報をストックするToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.情報表示ダイアログToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItem_SetAutoProceedON = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_SetAutoProceedOFF = new System.Windows.Forms.ToolStripMenuItem();
            this.アイテム画面進むONToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.アイテム画面進むOFFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.応援要請合戦ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.応援要請内政ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.自兵力取得ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.ブクマ情報取得ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.合戦ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.geckoWebBrowser1 = new Gecko.GeckoWebBrowser();
            this.button2 = new System.Windows.Forms.Button();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage_setting = new System.Windows.Forms.TabPage();
            this.checkBox_putCurrentURL = new System.Windows.Forms.CheckBox();
            this.checkBox_PutProduct = new System.Windows.Forms.CheckBox();
            this.checkBox_AutoClick_proceedButton = new System.Windows.Forms.CheckBox();
            this.checkBox_Skip_Flash_product = new System.Windows.Forms.CheckBox();
            this.checkBox_Skip_Flash_battle = new System.Windows.Forms.CheckBox();
            this.checkBox_login_Nobu = new System.Windows.Forms.CheckBox();
            this.tabPage_info = new System.Windows.Forms.TabPage();
            this.textBox_info = new System.Windows.Forms.TextBox();
            this.tabPage_memo = new System.Windows.Forms.TabPage();
            this.textBox_memo = new System.Windows.Forms.TextBox();
            this.tabPage_record = new System.Windows.Forms.TabPage();
            this.textBox_aliasInfoTextBox = new System.Windows.Forms.TextBox();
            this.button_LoadRecFile = new System.Windows.Forms.Button();
            this.button_playback = new System.Windows.Forms.Button();
            this.button_Recording_save = new System.Windows.Forms.Button();
            this.button_Recording = new System.Windows.Forms.Button();
            this.textBox_Record = new System.Windows.Forms.TextBox();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage_setting.SuspendLayout();
            this.tabPage_info.SuspendLayout();
            this.tabPage_memo.SuspendLayout();
            this.tabPage_record.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(630, 29);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(125, 22);
            this.button1.TabIndex = 1;
            this.button1.Text = "移動";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox_URL
            // 
            this.textBox_URL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_URL.Location = new System.Drawing.Point(394, 29);
            this.textBox_URL.Name = "textBox_URL";
            this.textBox_URL.Size = new System.Drawing.Size(225, 19);
            this.textBox_URL.TabIndex = 2;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItem_changeID,
            this.MenuItem_favorites,
            this.テストメニューToolStripMenuItem,
            this.naviToolStripMenuItem,
            this.MenuItem_clickXpath,
            this.MenuItem_Info,
            this.コマンドToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(777, 26);
            this.menuStrip1.TabIndex = 4;
            this.menuStrip1.Text = "ParentmenuStrip";
            // 
            // MenuItem_changeID
            // 
            this.MenuItem_changeID.Name = "MenuItem_changeID";
            this.MenuItem_changeID.Size = new System.Drawing.Size(82, 22);
            this.MenuItem_changeID.Text = "ID切り替え";
            // 
            // MenuItem_favorites
            // 
            this.MenuItem_favorites.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItem_AddThispage,
            this.お気に入り編集ToolStripMenuItem,
            this.toolStripSeparator1});
            this.MenuItem_favorites.Name = "MenuItem_favorites";
            this.MenuItem_favorites.Size = new System.Drawing.Size(80, 22);
            this.MenuItem_favorites.Text = "お気に入り";
            // 
            // MenuItem_AddThispage
            // 
            this.MenuItem_AddThispage.Name = "MenuItem_AddThispage";
            this.MenuItem_AddThispage.Size = new System.Drawing.Size(172, 22);
            this.MenuItem_AddThispage.Text = "このページを追加";
            this.MenuItem_AddThispage.Click += new System.EventHandler(this.MenuItem_AddThispage_Click);
            // 
            // お気に入り編集ToolStripMenuItem
            // 
            this.お気に入り編集ToolStripMenuItem.Name = "お気に入り編集ToolStripMenuItem";
            this.お気に入り編集ToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.お気に入り編集ToolStripMenuItem.Text = "お気に入り編集";
            this.お気に入り編集ToolStripMenuItem.Click += new System.EventHandler(this.お気に入り編集ToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(169, 6);
            // 
            // テストメニューToolStripMenuItem
            // 
            this.テストメニューToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItem_reg_XPATH,
            this.MenuItem_getElementByid,
            this.MenuItem_getElements,
            this.MenuItem_TestElement_click,
            this.MenuItem_ScrollIntoViewTestElement,
            this.リンク全部出力ToolStripMenuItem,
            this.MenuItem_regInfoXpath,
            this.MenuItem_battle,
            this.toolStripSeparator2,
            this.MenuItem_getAttribute,
            this.MenuItem_setAttribute,
            this.toolStripSeparator3,
            this.MenuItem_getTextContent,
            this.MenuItem_setTextContent,
            this.tempToolStripMenuItem,
            this.MenuItem_swicthHighlightByMouse});
            this.テストメニューToolStripMenuItem.Name = "テストメニューToolStripMenuItem";
            this.テストメニューToolStripMenuItem.Size = new System.Drawing.Size(104, 22);
            this.テストメニューToolStripMenuItem.Text = "テストメニュー";
            // 
            // MenuItem_reg_XPATH
            // 
            this.MenuItem_reg_XPATH.Name = "MenuItem_reg_XPATH";
            this.MenuItem_reg_XPATH.Size = new System.Drawing.Size(218, 22);
            this.MenuItem_reg_XPATH.Text = "クリック登録（XPATH）";
            this.MenuItem_reg_XPATH.Click += new System.EventHandler(this.MenuItem_reg_XPATH_Click);
            // 
            // MenuItem_getElementByid
            // 
            this.MenuItem_getElementByid.Name = "MenuItem_getElementByid";
            this.MenuItem_getElementByid.Size = new System.Drawing.Size(218, 22);
            this.MenuItem_getElementByid.Text = "getElementByid";
            this.MenuItem_getElementByid.Click += new System.EventHandler(this.MenuItem_getElementByid_Click);
            // 
            // MenuItem_getElements
            // 
            this.MenuItem_getElements.Name = "MenuItem_getElements";
            this.MenuItem_getElements.Size = new System.Drawing.Size(218, 22);
            this.MenuItem_getElements.Text = "getElements(XPATH)";
            this.MenuItem_getElements.Click += new System.EventHandler(this.MenuItem_getElements_Click);
            // 
            // MenuItem_TestElement_click
            // 
            this.MenuItem_TestElement_click.Name = "MenuItem_TestElement_click";
            this.MenuItem_TestElement_click.Size = new System.Drawing.Size(218, 22);
            this.MenuItem_TestElement_click.Text = "clickTestElement";
            this.MenuItem_TestElement_click.Click += new System.EventHandler(this.MenuItem_TestElement_click_Click);
            // 
            // MenuItem_ScrollIntoViewTestElement
            // 
            this.MenuItem_ScrollIntoViewTestElement.Name = "MenuItem_ScrollIntoViewTestElement";
            this.MenuItem_ScrollIntoViewTestElement.Size = new System.Drawing.Size(218, 22);
            this.MenuItem_ScrollIntoViewTestElement.Text = "内政移動テスト";
            this.MenuItem_ScrollIntoViewTestElement.Click += new System.EventHandler(this.MenuItem_ScrollIntoViewTestElement_Click);
            // 
            // リンク全部出力ToolStripMenuItem
            // 
            this.リンク全部出力ToolStripMenuItem.Name = "リンク全部出力ToolStripMenuItem";
            this.リンク全部出力ToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.リンク全部出力ToolStripMenuItem.Text = "リンク全部出力";
            this.リンク全部出力ToolStripMenuItem.Click += new System.EventHandler(this.リンク全部出力ToolStripMenuItem_Click);
            // 
            // MenuItem_regInfoXpath
            // 
            this.MenuItem_regInfoXpath.Name = "MenuItem_regInfoXpath";
            this.MenuItem_regInfoXpath.Size = new System.Drawing.Size(218, 22);
            this.MenuItem_regInfoXpath.Text = "情報登録（XPATH)）";
            this.MenuItem_regInfoXpath.Click += new System.EventHandler(this.MenuItem_regInfoXpath_Click);
            // 
            // MenuItem_battle
            // 
            this.MenuItem_battle.Name = "MenuItem_battle";
            this.MenuItem_battle.Size = new System.Drawing.Size(218, 22);
            this.MenuItem_battle.Text = "合戦並び替え";
            this.MenuItem_battle.Click += new System.EventHandler(this.MenuItem_battle_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(215, 6);
            // 
            // MenuItem_getAttribute
            // 
            this.MenuItem_getAttribute.Name = "MenuItem_getAttribute";
            this.MenuItem_getAttribute.Size = new System.Drawing.Size(218, 22);
            this.MenuItem_getAttribute.Text = "getAttribute";
            this.MenuItem_getAttribute.Click += new System.EventHandler(this.MenuItem_getAttribute_Click);
            // 
            // MenuItem_setAttribute
            // 
            this.MenuItem_setAttribute.Name = "MenuItem_setAttribute";
            this.MenuItem_setAttribute.Size = new System.Drawing.Size(218, 22);
            this.MenuItem_setAttribute.Text = "setAttribute";
            this.MenuItem_setAttribute.Click += new System.EventHandler(this.MenuItem_setAttribute_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(215, 6);
            // 
            // MenuItem_getTextContent
            // 
            this.MenuItem_getTextContent.Name = "MenuItem_getTextContent";
            this.MenuItem_getTextContent.Size = new System.Drawing.Size(218, 22);
            this.MenuItem_getTextContent.Text = "getTextContent";
            this.MenuItem_getTextContent.Click += new System.EventHandler(this.MenuItem_getTextContent_Click);
            // 
            // MenuItem_setTextContent
            // 
            this.MenuItem_setTextContent.Name = "MenuItem_setTextContent";
            this.MenuItem_setTextContent.Size = new System.Drawing.Size(218, 22);
            this.MenuItem_setTextContent.Text = "setTextContent";
            this.MenuItem_setTextContent.Click += new System.EventHandler(this.MenuItem_setTextContent_Click);
            // 
            // tempToolStripMenuItem
            // 
            this.tempToolStripMenuItem.Name = "tempToolStripMenuItem";
            this.tempToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.tempToolStripMenuItem.Text = "temp";
            this.tempToolStripMenuItem.Click += new System.EventHandler(this.tempToolStripMenuItem_Click);
            // 
            // MenuItem_swicthHighlightByMouse
            // 
            this.MenuItem_swicthHighlightByMouse.Name = "MenuItem_swicthHighlightByMouse";
            this.MenuItem_swicthHighlightByMouse.Size = new System.Drawing.Size(218, 22);
            this.MenuItem_swicthHighlightByMouse.Text = "マウスポインターOFF/ON";
            this.MenuItem_swicthHighlightByMouse.Click += new System.EventHandler(this.MenuItem_swicthHighlightByMouse_Click);
            // 
            // naviToolStripMenuItem
            // 
            this.naviToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.マイページToolStripMenuItem,
            this.ゲームTOPToolStripMenuItem,
            this.MenuItem_historyBack});
            this.naviToolStripMenuItem.Name = "naviToolStripMenuItem";
            this.naviToolStripMenuItem.Size = new System.Drawing.Size(44, 22);
            this.naviToolStripMenuItem.Text = "navi";
            // 
            // マイページToolStripMenuItem
            // 
            this.マイページToolStripMenuItem.Name = "マイページToolStripMenuItem";
            this.マイページToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.マイページToolStripMenuItem.Tag = "http://sp.mbga.jp/_my0?_from=globalfooter";
            this.マイページToolStripMenuItem.Text = "マイページ";
            this.マイページToolStripMenuItem.Click += new System.EventHandler(this.MenuItem_navi_Click);
            // 
            // ゲームTOPToolStripMenuItem
            // 
            this.ゲームTOPToolStripMenuItem.Name = "ゲームTOPToolStripMenuItem";
            this.ゲームTOPToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.ゲームTOPToolStripMenuItem.Tag = "http://sp.pf.mbga.jp/12007002";
            this.ゲームTOPToolStripMenuItem.Text = "信長TOP";
            this.ゲームTOPToolStripMenuItem.Click += new System.EventHandler(this.MenuItem_navi_Click);
            // 
            // MenuItem_historyBack
            // 
            this.MenuItem_historyBack.Name = "MenuItem_historyBack";
            this.MenuItem_historyBack.Size = new System.Drawing.Size(136, 22);
            this.MenuItem_historyBack.Text = "戻る";
            this.MenuItem_historyBack.Click += new System.EventHandler(this.MenuItem_historyBack_Click);
            // 
            // MenuItem_clickXpath
            // 
            this.MenuItem_clickXpath.Name = "MenuItem_clickXpath";
            this.MenuItem_clickXpath.Size = new System.Drawing.Size(68, 22);
            this.MenuItem_clickXpath.Text = "クリック";
            // 
            // MenuItem_Info
            // 
            this.MenuItem_Info.Name = "MenuItem_Info";
            this.MenuItem_Info.Size = new System.Drawing.Size(44, 22);
            this.MenuItem_Info.Text = "情報";
            this.MenuItem_Info.Click += new System.EventHandler(this.MenuItem_Info_Click);
            // 
            // コマンドToolStripMenuItem
            // 
            this.コマンドToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItem_get_battleInfo,
            this.バッファクリアToolStripMenuItem,
            this.情報をストックするToolStripMenuItem,
            this.情報表示ダイアログToolStripMenuItem,
            this.toolStripSeparator5,
            this.MenuItem_SetAutoProceedON,
            this.MenuItem_SetAutoProceedOFF,
            this.アイテム画面進むONToolStripMenuItem,
            this.アイテム画面進むOFFToolStripMenuItem,
            this.toolStripSeparator6,
            this.応援要請合戦ToolStripMenuItem,
            this.応援要請内政ToolStripMenuItem,
            this.自兵力取得ToolStripMenuItem,
            this.toolStripSeparator4,
            this.ブクマ情報取得ToolStripMenuItem,
            this.合戦ToolStripMenuItem});
            this.コマンドToolStripMenuItem.Name = "コマンドToolStripMenuItem";
            this.コマンドToolStripMenuItem.Size = new System.Drawing.Size(68, 22);
            this.コマンドToolStripMenuItem.Text = "コマンド";
            // 
            // MenuItem_get_battleInfo
            // 
            this.MenuItem_get_battleInfo.Name = "MenuItem_get_battleInfo";
            this.MenuItem_get_battleInfo.Size = new System.Drawing.Size(208, 22);
            this.MenuItem_get_battleInfo.Text = "種別確認";
            this.MenuItem_get_battleInfo.Click += new System.EventHandler(this.MenuItem_get_battleInfo_Click);
            // 
            // バッファクリアToolStripMenuItem
            // 
            this.バッファクリアToolStripMenuItem.Name = "バッファクリアToolStripMenuItem";
            this.バッファクリアToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.バッファクリアToolStripMenuItem.Text = "バッファクリア";
            this.バッファクリアToolStripMenuItem.Click += new System.EventHandler(this.バッファクリアToolStripMenuItem_Click);
            // 
            // 情報をストックするToolStripMenuItem
            // 
            this.情報をストックするToolStripMenuItem.Name = "情報をストックするToolStripMenuItem";
            this.情報をストックするToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.情報をストックするToolStripMenuItem.Text = "テキスト保存";
            this.情報をストックするToolStripMenuItem.Click += new System.EventHandler(this.情報をストックするToolStripMenuItem_Click);
            // 
            // 情報表示ダイアログToolStripMenuItem
            // 
            this.情報表示ダイアログToolStripMenuItem.Name = "情報表示ダイアログToolStripMenuItem";
            this.情報表示ダイアログToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.情報表示ダイアログToolStripMenuItem.Text = "情報表示（ダイアログ）";
            this.情報表示ダイアログToolStripMenuItem.Click += new System.EventHandler(this.情報表示ダイアログToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(205, 6);
            // 
            // MenuItem_SetAutoProceedON
            // 
            this.MenuItem_SetAutoProceedON.Name = "MenuItem_SetAutoProceedON";
            this.MenuItem_SetAutoProceedON.Size = new System.Drawing.Size(208, 22);
            this.MenuItem_SetAutoProceedON.Text = "適当に先に進めるON";
            this.MenuItem_SetAutoProceedON.Click += new System.EventHandler(this.MenuItem_SetAutoProceedON_Click);
            // 
            // MenuItem_SetAutoProceedOFF
            // 
            this.MenuItem_SetAutoProceedOFF.Name = "MenuItem_SetAutoProceedOFF";
            this.MenuItem_SetAutoProceedOFF.Size = new System.Drawing.Size(208, 22);
            this.MenuItem_SetAutoProceedOFF.Text = "適当に先に進めるOFF";
            this.MenuItem_SetAutoProceedOFF.Click += new System.EventHandler(this.MenuItem_SetAutoProceedOFF_Click);
            // 
            // アイテム画面進むONToolStripMenuItem
            // 
            this.アイテム画面進むONToolStripMenuItem.Name = "アイテム画面進むONToolStripMenuItem";
            this.アイテム画面進むONToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.アイテム画面進むONToolStripMenuItem.Text = "アイテム画面進むON";
            this.アイテム画面進むONToolStripMenuItem.Click += new System.EventHandler(this.アイテム画面進むONToolStripMenuItem_Click);
            // 
            // アイテム画面進むOFFToolStripMenuItem
            // 
            this.アイテム画面進むOFFToolStripMenuItem.Name = "アイテム画面進むOFFToolStripMenuItem";
            this.アイテム画面進むOFFToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.アイテム画面進むOFFToolStripMenuItem.Text = "アイテム画面進むOFF";
            this.アイテム画面進むOFFToolStripMenuItem.Click += new System.EventHandler(this.アイテム画面進むOFFToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(205, 6);
            // 
            // 応援要請合戦ToolStripMenuItem
            // 
            this.応援要請合戦ToolStripMenuItem.Name = "応援要請合戦ToolStripMenuItem";
            this.応援要請合戦ToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.応援要請合戦ToolStripMenuItem.Text = "応援要請　合戦";
            this.応援要請合戦ToolStripMenuItem.Click += new System.EventHandler(this.応援要請合戦ToolStripMenuItem_Click);
            // 
            // 応援要請内政ToolStripMenuItem
            // 
            this.応援要請内政ToolStripMenuItem.Name = "応援要請内政ToolStripMenuItem";
            this.応援要請内政ToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.応援要請内政ToolStripMenuItem.Text = "応援要請　内政";
            this.応援要請内政ToolStripMenuItem.Click += new System.EventHandler(this.応援要請内政ToolStripMenuItem_Click);
            // 
            // 自兵力取得ToolStripMenuItem
            // 
            this.自兵力取得ToolStripMenuItem.Name = "自兵力取得ToolStripMenuItem";
            this.自兵力取得ToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.自兵力取得ToolStripMenuItem.Text = "自兵力取得";
            this.自兵力取得ToolStripMenuItem.Click += new System.EventHandler(this.自兵力取得ToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(205, 6);
            // 
            // ブクマ情報取得ToolStripMenuItem
            // 
            this.ブクマ情報取得ToolStripMenuItem.Name = "ブクマ情報取得ToolStripMenuItem";
            this.ブクマ情報取得ToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.ブクマ情報取得ToolStripMenuItem.Text = "ブクマ情報取得";
            this.ブクマ情報取得ToolStripMenuItem.Click += new System.EventHandler(this.ブクマ情報取得ToolStripMenuItem_Click);
            // 
            // 合戦ToolStripMenuItem
            // 
            this.合戦ToolStripMenuItem.Name = "合戦ToolStripMenuItem";
            this.合戦ToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
            this.合戦ToolStripMenuItem.Text = "合戦";
            this.合戦ToolStripMenuItem.Click += new System.EventHandler(this.合戦ToolStripMenuItem_Click);
            // 
            // geckoWebBrowser1
            // 
            this.geckoWebBrowser1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.geckoWebBrowser1.DisableWmImeSetContext = false;
            this.geckoWebBrowser1.Location = new System.Drawing.Point(12, 29);
            this.geckoWebBrowser1.Name = "geckoWebBrowser1";
            this.geckoWebBrowser1.NoDefaultContextMenu = true;
            this.geckoWebBrowser1.Size = new System.Drawing.Size(372, 553);
            this.geckoWebBrowser1.TabIndex = 5;
            this.geckoWebBrowser1.StatusTextChanged += new System.EventHandler(this.geckoWebBrowser1_StatusTextChanged);
            this.geckoWebBrowser1.Navigating += new Gecko.GeckoNavigatingEventHandler(this.geckoWebBrowser1_Navigating);
            this.geckoWebBrowser1.Navigated += new Gecko.GeckoNavigatedEventHandler(this.geckoWebBrowser1_Navigated);
            this.geckoWebBrowser1.DocumentCompleted += new System.EventHandler(this.geckoWebBrowser1_DocumentCompleted);
            this.geckoWebBrowser1.DomMouseOver += new Gecko.GeckoDomMouseEventHandler(this.geckoWebBrowser1_DomMouseOver);
            this.geckoWebBrowser1.DomMouseOut += new Gecko.GeckoDomMouseEventHandler(this.geckoWebBrowser1_DomMouseOut);
            this.geckoWebBrowser1.DomClick += new Gecko.GeckoDomEventHandler(this.geckoWebBrowser1_DomClick);
            this.geckoWebBrowser1.HistoryNewEntry += new Gecko.GeckoHistoryEventHandler(this.geckoWebBrowser1_HistoryNewEntry);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(630, 98);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(125, 23);
            this.button2.TabIndex = 10;
            this.button2.Text = "テスト用ボタン";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // textBox3
            // 
            this.textBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox3.Location = new System.Drawing.Point(394, 57);
            this.textBox3.Multiline = true;
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(225, 64);
            this.textBox3.TabIndex = 9;
            this.textBox3.Text = "cookie";
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage_setting);
            this.tabControl1.Controls.Add(this.tabPage_info);
            this.tabControl1.Controls.Add(this.tabPage_memo);
            this.tabControl1.Controls.Add(this.tabPage_record);
            this.tabControl1.Location = new System.Drawing.Point(394, 127);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(360, 455);
            this.tabControl1.TabIndex = 11;
            // 
            // tabPage_setting
            // 
            this.tabPage_setting.Controls.Add(this.checkBox_putCurrentURL);
            this.tabPage_setting.Controls.Add(this.checkBox_PutProduct);
            this.tabPage_setting.Controls.Add(this.checkBox_AutoClick_proceedButton);
            this.tabPage_setting.Controls.Add(this.checkBox_Skip_Flash_product);
            this.tabPage_setting.Controls.Add(this.checkBox_Skip_Flash_battle);
            this.tabPage_setting.Controls.Add(this.checkBox_login_Nobu);
            this.tabPage_setting.Location = new System.Drawing.Point(4, 22);
            this.tabPage_setting.Name = "tabPage_setting";
            this.tabPage_setting.Size = new System.Drawing.Size(352, 429);
            this.tabPage_setting.TabIndex = 2;
            this.tabPage_setting.Text = "設定";
            this.tabPage_setting.UseVisualStyleBackColor = true;
            // 
            // checkBox_putCurrentURL
            // 
            this.checkBox_putCurrentURL.AutoSize = true;
            this.checkBox_putCurrentURL.Checked = global::geckoFXbrowser.Properties.Settings.Default.putCurrentURL;
            this.checkBox_putCurrentURL.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_putCurrentURL.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::geckoFXbrowser.Properties.Settings.Default, "putCurrentURL", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox_putCurrentURL.Location = new System.Drawing.Point(138, 50);
            this.checkBox_putCurrentURL.Name = "checkBox_putCurrentURL";
            this.checkBox_putCurrentURL.Size = new System.Drawing.Size(70, 16);
            this.checkBox_putCurrentURL.TabIndex = 5;
            this.checkBox_putCurrentURL.Text = "URL更新";
            this.checkBox_putCurrentURL.UseVisualStyleBackColor = true;
            // 
            // checkBox_PutProduct
            // 
            this.checkBox_PutProduct.AutoSize = true;
            this.checkBox_PutProduct.Checked = global::geckoFXbrowser.Properties.Settings.Default.PutProduct;
            this.checkBox_PutProduct.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_PutProduct.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::geckoFXbrowser.Properties.Settings.Default, "PutProduct", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox_PutProduct.Location = new System.Drawing.Point(16, 147);
            this.checkBox_PutProduct.Name = "checkBox_PutProduct";
            this.checkBox_PutProduct.Size = new System.Drawing.Size(155, 16);
            this.checkBox_PutProduct.TabIndex = 4;
            this.checkBox_PutProduct.Text = "アイテム画面で出品～決定";
            this.checkBox_PutProduct.UseVisualStyleBackColor = true;
            // 
            // checkBox_AutoClick_proceedButton
            // 
            this.checkBox_AutoClick_proceedButton.AutoSize = true;
            this.checkBox_AutoClick_proceedButton.Checked = global::geckoFXbrowser.Properties.Settings.Default.AutoClick_proceedButton;
            this.checkBox_AutoClick_proceedButton.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::geckoFXbrowser.Properties.Settings.Default, "AutoClick_proceedButton", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox_AutoClick_proceedButton.Location = new System.Drawing.Point(16, 114);
            this.checkBox_AutoClick_proceedButton.Name = "checkBox_AutoClick_proceedButton";
            this.checkBox_AutoClick_proceedButton.Size = new System.Drawing.Size(117, 16);
            this.checkBox_AutoClick_proceedButton.TabIndex = 3;
            this.checkBox_AutoClick_proceedButton.Text = "適当に先にすすめる";
            this.checkBox_AutoClick_proceedButton.UseVisualStyleBackColor = true;
            // 
            // checkBox_Skip_Flash_product
            // 
            this.checkBox_Skip_Flash_product.AutoSize = true;
            this.checkBox_Skip_Flash_product.Checked = global::geckoFXbrowser.Properties.Settings.Default.Skip_Flash_product;
            this.checkBox_Skip_Flash_product.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_Skip_Flash_product.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::geckoFXbrowser.Properties.Settings.Default, "Skip_Flash_product", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox_Skip_Flash_product.Location = new System.Drawing.Point(16, 82);
            this.checkBox_Skip_Flash_product.Name = "checkBox_Skip_Flash_product";
            this.checkBox_Skip_Flash_product.Size = new System.Drawing.Size(111, 16);
            this.checkBox_Skip_Flash_product.TabIndex = 2;
            this.checkBox_Skip_Flash_product.Text = "生産Flashスキップ";
            this.checkBox_Skip_Flash_product.UseVisualStyleBackColor = true;
            // 
            // checkBox_Skip_Flash_battle
            // 
            this.checkBox_Skip_Flash_battle.AutoSize = true;
            this.checkBox_Skip_Flash_battle.Checked = global::geckoFXbrowser.Properties.Settings.Default.Skip_Flash_battle;
            this.checkBox_Skip_Flash_battle.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_Skip_Flash_battle.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::geckoFXbrowser.Properties.Settings.Default, "Skip_Flash_battle", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox_Skip_Flash_battle.Location = new System.Drawing.Point(16, 50);
            this.checkBox_Skip_Flash_battle.Name = "checkBox_Skip_Flash_battle";
            this.checkBox_Skip_Flash_battle.Size = new System.Drawing.Size(111, 16);
            this.checkBox_Skip_Flash_battle.TabIndex = 1;
            this.checkBox_Skip_Flash_battle.Text = "合戦Flashスキップ";
            this.checkBox_Skip_Flash_battle.UseVisualStyleBackColor = true;
            // 
            // checkBox_login_Nobu
            // 
            this.checkBox_login_Nobu.AutoSize = true;
            this.checkBox_login_Nobu.Checked = global::geckoFXbrowser.Properties.Settings.Default.NobuLogin;
            this.checkBox_login_Nobu.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_login_Nobu.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::geckoFXbrowser.Properties.Settings.Default, "NobuLogin", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkBox_login_Nobu.Location = new System.Drawing.Point(16, 18);
            this.checkBox_login_Nobu.Name = "checkBox_login_Nobu";
            this.checkBox_login_Nobu.Size = new System.Drawing.Size(192, 16);
            this.checkBox_login_Nobu.TabIndex = 0;
            this.checkBox_login_Nobu.Text = "ID切り替え後に、信長オートログイン";
            this.checkBox_login_Nobu.UseVisualStyleBackColor = true;
            // 
            // tabPage_info
            // 
            this.tabPage_info.Controls.Add(this.textBox_info);
            this.tabPage_info.Location = new System.Drawing.Point(4, 22);
            this.tabPage_info.Name = "tabPage_info";
            this.tabPage_info.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_info.Size = new System.Drawing.Size(352, 429);
            this.tabPage_info.TabIndex = 0;
            this.tabPage_info.Text = "情報";
            this.tabPage_info.UseVisualStyleBackColor = true;
            // 
            // textBox_info
            // 
            this.textBox_info.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_info.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBox_info.Location = new System.Drawing.Point(3, 3);
            this.textBox_info.Multiline = true;
            this.textBox_info.Name = "textBox_info";
            this.textBox_info.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox_info.Size = new System.Drawing.Size(346, 423);
            this.textBox_info.TabIndex = 9;
            this.textBox_info.TextChanged += new System.EventHandler(this.textBox_info_TextChanged);
            // 
            // tabPage_memo
            // 
            this.tabPage_memo.Controls.Add(this.textBox_memo);
            this.tabPage_memo.Location = new System.Drawing.Point(4, 22);
            this.tabPage_memo.Name = "tabPage_memo";
            this.tabPage_memo.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_memo.Size = new System.Drawing.Size(352, 429);
            this.tabPage_memo.TabIndex = 1;
            this.tabPage_memo.Text = "メモ";
            this.tabPage_memo.UseVisualStyleBackColor = true;
            // 
            // textBox_memo
            // 
            this.textBox_memo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_memo.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBox_memo.Location = new System.Drawing.Point(3, 3);
            this.textBox_memo.Multiline = true;
            this.textBox_memo.Name = "textBox_memo";
            this.textBox_memo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox_memo.Size = new System.Drawing.Size(346, 423);
            this.textBox_memo.TabIndex = 0;
            // 
            // tabPage_record
            // 
            this.tabPage_record.Controls.Add(this.textBox_aliasInfoTextBox);
            this.tabPage_record.Controls.Add(this.button_LoadRecFile);
            this.tabPage_record.Controls.Add(this.button_playback);
            this.tabPage_record.Controls.Add(this.button_Recording_save);
            this.tabPage_record.Controls.Add(this.button_Recording);
            this.tabPage_record.Controls.Add(this.textBox_Record);
            this.tabPage_record.Location = new System.Drawing.Point(4, 22);
            this.tabPage_record.Name = "tabPage_record";
            this.tabPage_record.Size = new System.Drawing.Size(352, 429);
            this.tabPage_record.TabIndex = 3;
            this.tabPage_record.Text = "記録";
            this.tabPage_record.UseVisualStyleBackColor = true;
            // 
            // textBox_aliasInfoTextBox
            // 
            this.textBox_aliasInfoTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_aliasInfoTextBox.Location = new System.Drawing.Point(3, 330);
            this.textBox_aliasInfoTextBox.Multiline = true;
            this.textBox_aliasInfoTextBox.Name = "textBox_aliasInfoTextBox";
            this.textBox_aliasInfoTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox_aliasInfoTextBox.Size = new System.Drawing.Size(346, 98);
            this.textBox_aliasInfoTextBox.TabIndex = 5;
            // 
            // button_LoadRecFile
            // 
            this.button_LoadRecFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_LoadRecFile.Location = new System.Drawing.Point(184, 3);
            this.button_LoadRecFile.Name = "button_LoadRecFile";
            this.button_LoadRecFile.Size = new System.Drawing.Size(60, 21);
            this.button_LoadRecFile.TabIndex = 4;
            this.button_LoadRecFile.Text = "読込";
            this.button_LoadRecFile.UseVisualStyleBackColor = true;
            this.button_LoadRecFile.Click += new System.EventHandler(this.button_LoadRecFile_Click);
            // 
            // button_playback
            // 
            this.button_playback.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_playback.Location = new System.Drawing.Point(250, 3);
            this.button_playback.Name = "button_playback";
            this.button_playback.Size = new System.Drawing.Size(88, 36);
            this.button_playback.TabIndex = 3;
            this.button_playback.Text = "再生";
            this.button_playback.UseVisualStyleBackColor = true;
            this.button_playback.Click += new System.EventHandler(this.button_playback_Click);
            // 
            // button_Recording_save
            // 
            this.button_Recording_save.Location = new System.Drawing.Point(102, 3);
            this.button_Recording_save.Name = "button_Recording_save";
            this.button_Recording_save.Size = new System.Drawing.Size(53, 21);
            this.button_Recording_save.TabIndex = 2;
            this.button_Recording_save.Text = "保存";
            this.button_Recording_save.UseVisualStyleBackColor = true;
            this.button_Recording_save.Click += new System.EventHandler(this.button_Recording_save_Click);
            // 
            // button_Recording
            // 
            this.button_Recording.Location = new System.Drawing.Point(3, 3);
            this.button_Recording.Name = "button_Recording";
            this.button_Recording.Size = new System.Drawing.Size(93, 36);
            this.button_Recording.TabIndex = 1;
            this.button_Recording.Text = "記録";
            this.button_Recording.UseVisualStyleBackColor = true;
            this.button_Recording.Click += new System.EventHandler(this.button_Recording_Click);
            // 
            // textBox_Record
            // 
            this.textBox_Record.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Record.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBox_Record.Location = new System.Drawing.Point(3, 45);
            this.textBox_Record.Multiline = true;
            this.textBox_Record.Name = "textBox_Record";
            this.textBox_Record.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_Record.Size = new System.Drawing.Size(346, 279);
            this.textBox_Record.TabIndex = 0;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 593);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(777, 22);
            this.statusStrip1.TabIndex = 12;
            this.statusStrip1.Text = "状態";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // Form_main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(777, 615);
            this.Controls.Add(this.geckoWebBrowser1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.textBox_URL);
            this.Controls.Add(this.button1);
            this.Name = "Form_main";
            this.Text = "GeckoFX10";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_main_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage_setting.ResumeLayout(false);
            this.tabPage_setting.PerformLayout();
            this.tabPage_info.ResumeLayout(false);
            this.tabPage_info.PerformLayout();
            this.tabPage_memo.ResumeLayout(false);
            this.tabPage_memo.PerformLayout();
            this.tabPage_record.ResumeLayout(false);
            this.tabPage_record.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void browserInitialize()
        {
            // Runs after every finished navigation. A skip navigates away, and an auto-click can
            // load a new page that fires this handler again. Enabled options therefore chain from
            // page to page until no rule matches.
            geckoWebBrowser1.NavigateFinishedNotifier.NavigateFinished += new System.EventHandler((sender, e) =>
              {
                  if (checkBox_Skip_Flash_product.Checked)
                      skip_product();
                  if (checkBox_Skip_Flash_battle.Checked)
                      skip_battle();
                  if (checkBox_AutoClick_proceedButton.Checked)
                      autoclick_Proceedbtn();
                  if (checkBox_PutProduct.Checked)
                      autoclick_PutProduct();
              }
            );

            // A mobile Android user agent, so the site serves the smartphone pages that the fixed
            // XPaths in this form expect.
            string user_agent = "Mozilla/5.0 (Linux; U; Android 2.3.5; ja-jp; T-01D Build/F0001) AppleWebKit/533.1 (KHTML, like Gecko) Version/4.0 Mobile Safari/533.1";

            GeckoPreferences.User["general.useragent.override"] = user_agent;
        }

        /// <summary>
        /// Shows the clicked element's XPath. While recording, it also writes that XPath as a
        /// clickXPATH line that playBack_codes can replay.
        /// </summary>
        private void geckoWebBrowser1_DomClick(object sender, GeckoDomEventArgs e)
        {
            var str = weblib.getXpathFromElement(e.Target);
            textBox_info.Text = str;
            if (this.b_NowRecording)
                Record_ElementClicking(str, e.Target.TextContent);
        }

        private void geckoWebBrowser1_HistoryNewEntry(object sender, GeckoHistoryEventArgs e)
        {
            Debug.WriteLine("newEntry " + geckoWebBrowser1.History.Count.ToString());
        }

        private void geckoWebBrowser1_StatusTextChanged(object sender, EventArgs e)
        {
            toolStripStatusLabel1.Text = geckoWebBrowser1.StatusText;
        }

        /// <summary>
        /// Nested elements receive mouse-over one after another as the pointer moves inward. When
        /// highlighting is on, each is pushed with its original style before being tinted.
        /// </summary>
        private void geckoWebBrowser1_DomMouseOver(object sender, GeckoDomMouseEventArgs e)
        {
            string str = "id      :" + e.Target.Id + System.Environment.NewLine +
                "ragname :" + e.Target.TagName + System.Environment.NewLine;
            if (!MenuItem_swicthHighlightByMouse.Checked)
                return;
            mouseOverelementsStack.Push(new mouseOverelement(e.Target, e.Target.GetAttribute("style")));
            e.Target.SetAttribute("style", "background-color: green;opacity: 0.5;");
        }

        /// <summary>
        /// Restores the element being left with the style saved at the top of the stack, then
        /// re-tints the new top, which is the enclosing element the pointer returns into. This
        /// pairing relies on mouse-out events arriving in the reverse order of mouse-over.
        /// </summary>
        private void geckoWebBrowser1_DomMouseOut(object sender, GeckoDomMouseEventArgs e)
        {
            if (!MenuItem_swicthHighlightByMouse.Checked)
                return;
            if (mouseOverelementsStack!=null && mouseOverelementsStack.Count != 0)
            {
                var moe=mouseOverelementsStack.Pop();
                e.Target.SetAttribute("style", moe.style);

                if (mouseOverelementsStack.Count != 0)
                {
                    moe = mouseOverelementsStack.Peek();
                    moe.element.SetAttribute("style", "background-color: green;opacity: 0.5");
                }
            }
        }

        /// <summary>
        /// Clears the highlight stack because its elements belong to the old document. It also
        /// marks a navigation as started and not yet complete, for browserLib's waits.
        /// </summary>
        private void geckoWebBrowser1_Navigating(object sender, GeckoNavigatingEventArgs e)
        {
            this.mouseOverelementsStack.Clear();

            weblib.b_navigatingFired = true;
            weblib.b_docCompleted = false;
        }

        private void geckoWebBrowser1_Navigated(object sender, GeckoNavigatedEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("navigating....");
            return;
        }

        /// <summary>
        /// Optionally logs the loaded URL and appends a marker when an anchor contains the
        /// territory-detail text. It then sets b_docCompleted, the other half of the flag pair that
        /// Navigating resets.
        /// </summary>
        private void geckoWebBrowser1_DocumentCompleted(object sender, EventArgs e)
        {
            if (checkBox_putCurrentURL.Checked)
            {
                textBox_info.Text += geckoWebBrowser1.Url.ToString() + System.Environment.NewLine;
            }

            var aTags = geckoWebBrowser1.Document.GetElementsByTagName("a");
            foreach (GeckoElement ele in aTags)
            {
                if (ele.TextContent.Contains("⇒領地の詳細"))
                    textBox_info.Text += "マイ領地";

            }
            weblib.b_docCompleted = true;
            System.Diagnostics.Debug.WriteLine("doccomp....");
            return;
        }

        /// <summary>
        /// Clicks inputs whose id contains "ubmit", which covers ids with either "Submit" or
        /// "submit". The second argument goes to browserLib as the position value.
        /// </summary>
        private void autoclick_Proceedbtn()
        {
            weblib.ClickXpath("//input[contains(@id,\"ubmit\")]",100);
        }
        
        /// <summary>
        /// Clicks the form_regist input and then the m_Form_exec input, each at position 0, in that
        /// order.
        /// </summary>
        private void autoclick_PutProduct()
        {
            weblib.ClickXpath("//input[@id=\"form_regist\"]",0);
            weblib.ClickXpath("//input[@id=\"m_Form_exec\"]",0);
        }

        /// <summary>
        /// On the production animation page, reads the numeric bid and jumps straight to the
        /// production report. For a URL ending "ProduceFlash&amp;bid=4521", p is "4521" and the new
        /// URL ends "bid=4521&amp;guid=ON".
        /// </summary>
        private void skip_product()
        {
            if (geckoWebBrowser1.Url.ToString().Contains("100Mnobu/flash-view.htm?name=ProduceFlash&bid="))
            {
                Regex regex = new Regex(@"ProduceFlash&bid=(\d+)");
                var match = regex.Match(geckoWebBrowser1.Url.ToString());
                string p = match.Groups[1].ToString();
                var url = "http://sp.pf.mbga.jp/12007002?url=http://mnb-game2.gamecity.ne.jp/100Mnobu/report/item-produce-report.htm?bid="
                                                                       + p + "&guid=ON";
                geckoWebBrowser1.Navigate(url);
            }
            return;
        }

        /// <summary>
        /// On the battle animation page, navigates to a fixed game URL instead, used exactly as
        /// stored.
        /// </summary>
        private void skip_battle()
        {
            if (geckoWebBrowser1.Url.ToString().Contains("100Mnobu/flash-view.htm?name=BattleFlash"))
            {
                string url = "http://sp.pf.mbga.jp/12007002?url=http://mnb-game2.gamecity.ne.jp/100Mnobu/00060AAAAAAAATxMRBxkJFkwWAR8NDRRZBgkVDRMAWgQRD14EBgk1AwYRPShYVA~~";
                geckoWebBrowser1.Navigate(url);
            }
            return;

        }

        /// <summary>
        /// Builds the form only when running as geckoFXbrowser.exe, compared case-insensitively.
        /// Otherwise it shows the path, InitializeComponent never runs, and the form stays empty.
        /// </summary>
        public Form_main()
        {
            if (Application.ExecutablePath.ToUpper().EndsWith("GECKOFXBROWSER.EXE"))
            {
                this.EXEPath = Application.ExecutablePath;
                init();
            }
            else {
                MessageBox.Show("別プロセス起動" + Application.ExecutablePath.ToUpper());
            }
        }

        /// <summary>
        /// The order of steps matters. XPCOM must be initialized before InitializeComponent creates
        /// the GeckoWebBrowser, and the controls must exist before loadSettings fills the menus.
        /// weblib is created last, so handlers that use it rely on no navigation firing before that
        /// point.
        /// </summary>
        public void init()
        {
            if (this.EXEPath == "")
            {
                MessageBox.Show("フォルダがみつかりません");

            }
            else
            {
                Gecko.Xpcom.Initialize(@"c:\xulrunner");
                InitializeComponent();
                browserInitialize();
                loadSettings(this.EXEPath);
                weblib = new browserLib(geckoWebBrowser1);
                btLogic = new BattleLogic(geckoWebBrowser1);
            }
        }

        /// <summary>
        /// Inserts an absolutely positioned textarea with id TEST2 into the body, before the
        /// element whose id is emu.
        /// </summary>
        private void test2()
        {
            GeckoElement newElement = geckoWebBrowser1.Document.CreateElement("textarea");
            newElement.Id = "TEST2";
            newElement.SetAttribute("style", "border: 2px black solid; position:absolute;"
                  + "width:320px;height:32pxz-index:1;");
            newElement.Id = "TEST2";
            var pdc = geckoWebBrowser1.Document.GetElementById("emu");
            geckoWebBrowser1.Document.Body.InsertBefore(newElement, pdc);
        }

        private void test()
        {
        }

        /// <summary>
        /// Navigates to the text in the URL box directly, without browserLib's waiting.
        /// </summary>
        public void button1_Click(object sender, EventArgs e)
        {

            geckoWebBrowser1.Navigate(textBox_URL.Text);
        }

        /// <summary>
        /// Shared by the navi items, favorites loaded from file and favorites added at runtime; Tag
        /// holds the URL. The menu path is recorded only after WaitAndNavigate returns.
        /// </summary>
        private void MenuItem_navi_Click(object sender, EventArgs e)
        {
            weblib.WaitAndNavigate((sender as ToolStripMenuItem).Tag.ToString());

            if(b_NowRecording)
                Record_MenuClicking(sender);
        }

        /// <summary>
        /// Here Tag is a plain XPath with no position field, and position 0 is always used.
        /// </summary>
        private void MenuItem_action_Click(object sender, EventArgs e)
        {
            weblib.ClickXpath((sender as ToolStripMenuItem).Tag.ToString(),0);

            if (b_NowRecording)
                Record_MenuClicking(sender);

        }

        /// <summary>
        /// Switches account. Tag is id&lt;TAB&gt;password from the ID file, so account[0] is the
        /// login id and account[1] the password. Cookies are deleted first to drop the previous
        /// session; a failure there is only logged, and the login continues.
        /// </summary>
        private void MenuItem_IDchange_Click(object sender, EventArgs e)
        {
            var account = ((string)((ToolStripItem)sender).Tag).Split(delim);
            try
            {
                Gecko.Xpcom.DeleteAllCookies();
            }
            catch (System.Exception)
            {
                Debug.WriteLine(" Xpcom.DeleteAllCookies(); エラー");
            }
            textBox_info.Text = "";

            if (b_NowRecording)
                Record_MenuClicking(sender);

            // The login page fields are filled and the login button is clicked, with waits between
            // steps. From here on, the window title shows the account id.
            weblib.WaitAndNavigate(@"http://sp.mbga.jp/_my0?_from=globalfooter");
            geckoWebBrowser1.Document.GetElementById("login_id").SetAttribute("value", account[0]);


            weblib.BrowserWait();
            geckoWebBrowser1.Document.GetElementById("login_pw").SetAttribute("value", account[1]);

            weblib.BrowserWait();

            this.Text = "信長ブラウザー - " + account[0];

            geckoWebBrowser1.Document.GetElementsByName("login")[0].Click();
            weblib.BrowserWait();


            // With auto-login on, opens the game top page and clicks the image link at the fixed
            // XPath.
            if (checkBox_login_Nobu.Checked)
            {
                weblib.WaitAndNavigate(@"http://sp.pf.mbga.jp/12007002");
                weblib.ClickXpath ("/html/body/div/center/div/a/img", 0);
            }
        }

        /// <summary>
        /// Dumps the body HTML into textBox3 for inspection.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            textBox3.Text = geckoWebBrowser1.Document.Body.InnerHtml;
        }

        private void MenuItem_getElementByid_Click(object sender, EventArgs e)
        {
            var inputString = Microsoft.VisualBasic.Interaction.InputBox("IDを入力してください。", "", "", -1, -1);
            var element = geckoWebBrowser1.Document.GetElementById(inputString);
            if (element != null)
                textBox_info.Text = element.InnerHtml;
        }

        /// <summary>
        /// Lists every match of the XPath with a running number and its text, or its outer HTML
        /// when the text is empty. With no match, elements[0] throws and the catch shows the
        /// message, so testElement keeps its previous value.
        /// </summary>
        private void MenuItem_getElements_Click(object sender, EventArgs e)
        {
            try
            {
                XpathTestString = Microsoft.VisualBasic.Interaction.InputBox("XPATHを入力してください。", "テスト", XpathTestString, -1, -1);
                var elements = geckoWebBrowser1.Document.GetElements(XpathTestString).ToArray();
                if (elements != null)
                {
                    this.textBox_info.Text += "========================" + System.Environment.NewLine +
                        "XPATH: " + XpathTestString+System.Environment.NewLine;
                    int cnt = 0;
                    foreach (GeckoElement item in elements)
                    {
                        cnt++;
                        this.textBox_info.Text += cnt.ToString() + "\t";

                        if (item.TextContent != "")
                        {
                            this.textBox_info.Text += item.TextContent + System.Environment.NewLine;    
                        }
                        else
                        {
                            this.textBox_info.Text += item.OuterHtml + System.Environment.NewLine;
                        }
                        
                        
                    }
                    testElement = elements[0];
                }
                else
                {
                    this.textBox_info.Text += "XPATH間違い: " + XpathTestString + System.Environment.NewLine;
                }
                
            }
            catch (Exception ex)
            {
                // XPATH間違い
                MessageBox.Show(ex.Message + " Xpathエラー？ " + XpathTestString);

            }
            finally
            {

            }
            
        }

        /// <summary>
        /// Keeps the record tab's info box a copy of textBox_info.
        /// </summary>
        private void textBox_info_TextChanged(object sender, EventArgs e)
        {
            textBox_aliasInfoTextBox.Text = textBox_info.Text;
        }

        /// <summary>
        /// Writes all data files, then the settings bound to the checkboxes.
        /// </summary>
        private void Form_main_FormClosing(object sender, FormClosingEventArgs e)
        {
            saveSettings();
            Properties.Settings.Default.Save();

            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Adds the current URL as a top-level favorite. The proposed title is the text of a font
        /// element at a fixed XPath, or empty when there is none. The new item is not put into
        /// menuitemList, so a script line recorded from it finds no key until favorites are next
        /// loaded from file.
        /// </summary>
        private void MenuItem_AddThispage_Click(object sender, EventArgs e)
        {
            // お気に入り名をフォーム名称から作っておく。
            var tempString = "";
            GeckoElement[] temp;
            GeckoElement[] temp2;
            try
            {
                //暫定的にテンプレートに応じてテストしてる
                temp = geckoWebBrowser1.Document.GetElements("/html/body/div/div/div[2]/font").ToArray();
                temp2 = geckoWebBrowser1.Document.GetElements("/html/body/div/div[2]/center/font").ToArray();
                if (temp2.Length > 0)
                {
                    tempString = temp2[0].TextContent;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("えらー");
            }

            var inputString = Microsoft.VisualBasic.Interaction.InputBox("タイトルを入力してください", "タイトル入力", tempString, -1, -1);
            var menu = new ToolStripMenuItem(inputString);
            menu.Tag = geckoWebBrowser1.Url.ToString();
            this.MenuItem_favorites.DropDownItems.Add(menu);
            menu.Click += MenuItem_navi_Click;
        }

        /// <summary>
        /// お気に入りメニューを再生成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void お気に入り編集ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog receives the favorites menu and the delimiter. On OK it has put the new
            // file text into editFavorites_data.
            Form_EditFavorites dialog = new Form_EditFavorites(this.MenuItem_favorites, delim);
            DialogResult res = dialog.ShowDialog(this);
            dialog.Dispose();
            if (res == DialogResult.OK)
            {
                // The file is written first and then read back, so the rebuilt menu matches what
                // is on disk. The two fixed items are looked up by Name and re-added ahead of the
                // separator, because Clear removes them too.
                saveFavorites(editFavorites_data);
                //menu再構成
                var edit = MenuItem_favorites.DropDownItems["お気に入り編集ToolStripMenuItem"];
                var addthis = MenuItem_favorites.DropDownItems["MenuItem_AddThispage"];
                MenuItem_favorites.DropDownItems.Clear();
                MenuItem_favorites.DropDownItems.Add(addthis);
                MenuItem_favorites.DropDownItems.Add(edit);
                MenuItem_favorites.DropDownItems.Add( new ToolStripSeparator());
                LoadFavorites();
            }
        }

        private void addeleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            test();
        }

        /// <summary>
        /// Needs an earlier getElements test; does nothing until one has found a match.
        /// </summary>
        private void MenuItem_TestElement_click_Click(object sender, EventArgs e)
        {
            if(testElement!=null)
                testElement.Click();
        }

        /// <summary>
        /// Sets window.move_x and window.move_y through javascript: URLs, then calls the page's own
        /// updatecur function. The inputs go into the script exactly as typed.
        /// </summary>
        private void MenuItem_ScrollIntoViewTestElement_Click(object sender, EventArgs e)
        {
            var x_move = Microsoft.VisualBasic.Interaction.InputBox("x_move", "X", "10", -1, -1);
            var y_move = Microsoft.VisualBasic.Interaction.InputBox("y_move", "Y", "10", -1, -1);

            geckoWebBrowser1.Navigate("javascript:void( window.move_x=" + x_move.ToString() + " ) ");
            geckoWebBrowser1.Navigate("javascript:void( window.move_y=" + y_move.ToString() + " ) ");
            geckoWebBrowser1.Navigate("javascript:void( updatecur() )");



        }

        /// <summary>
        /// Registers a click shortcut from a title, an XPath and a position; a negative position
        /// clicks every match. The position must parse as an integer, or nothing is added. Tag
        /// becomes xpath&lt;TAB&gt;position, the same form that saveClickXPATH writes and MakeMenu
        /// reads.
        /// </summary>
        private void MenuItem_reg_XPATH_Click(object sender, EventArgs e)
        {
            var inputString = Microsoft.VisualBasic.Interaction.InputBox("タイトルを入力してください", "タイトル入力", "", -1, -1);
            var inputXpath = Microsoft.VisualBasic.Interaction.InputBox("XPATHを入力してください。", "登録", XpathTestString, -1, -1);
            var inputPosition = Microsoft.VisualBasic.Interaction.InputBox(
                "位置指定を入力してください。マイナス指定時は、ヒット対象すべてクリック" + System.Environment.NewLine + "省略時は、0", "位置指定", "0", -1, -1);

            int skipnum = 0;
            if (!(int.TryParse(inputPosition, out skipnum)))
            {
                MessageBox.Show("スキップ指定が数字ではありません");
                return;
            }


            var menu = new ToolStripMenuItem(inputString);
            menu.Tag = inputXpath + delim + inputPosition;
            menu.Click += MenuItem_clickXpath_Click;
            this.MenuItem_clickXpath.DropDownItems.Add(menu);

        }

        /// <summary>
        /// Tag is split at the tab into an XPath and a position, and a position that does not parse
        /// becomes 0. For a Tag of "//a&lt;TAB&gt;-1", every match is clicked.
        /// </summary>
        private void MenuItem_clickXpath_Click(object sender, EventArgs e)
        {

            Debug.WriteLine(((ToolStripMenuItem)sender).Tag.ToString());
            var tempStrings = ((ToolStripMenuItem)sender).Tag.ToString().Split(delim);
            int skipnum = 0;
            if (!(int.TryParse(tempStrings[1], out skipnum)))
                skipnum = 0;

            weblib.ClickXpath(tempStrings[0], skipnum);// skipnumですべてという指定ができます。マイナスです。

            if (b_NowRecording)
                Record_MenuClicking(sender);

        }


        /// <summary>
        /// Appends the text of every anchor on the page, one per line.
        /// </summary>
        private void リンク全部出力ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var aTags = geckoWebBrowser1.Document.GetElementsByTagName("a");
            foreach (GeckoElement ele in aTags)
            {
                this.textBox_info.Text += ele.TextContent + System.Environment.NewLine;
            }

        }


        /// <summary>
        /// Registers an info shortcut whose Tag is just the XPath. saveInfoXPATH later writes it as
        /// title&lt;TAB&gt;xpath.
        /// </summary>
        private void MenuItem_regInfoXpath_Click(object sender, EventArgs e)
        {
            var inputString = Microsoft.VisualBasic.Interaction.InputBox("タイトルを入力してください", "タイトル入力", "", -1, -1);
            var inputXpath = Microsoft.VisualBasic.Interaction.InputBox("XPATHを入力してください。", "登録", XpathTestString, -1, -1);

            var menu = new ToolStripMenuItem(inputString);
            menu.Tag = inputXpath;
            this.MenuItem_Info.DropDownItems.Add(menu);
            menu.Click += MenuItem_Info_Click;

        }

        private void MenuItem_battle_Click(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Also wired to the top-level 情報 menu, whose Tag is null, so clicking the header does
        /// nothing. Otherwise, each text found at the XPath is shown on its own line.
        /// </summary>
        private void MenuItem_Info_Click(object sender, EventArgs e)
        {
            Debug.WriteLine(((ToolStripMenuItem)sender).Text + " Click");
            if (((ToolStripMenuItem)sender).Tag == null)
                return;



            var elements = weblib.GetInnerText( ((ToolStripMenuItem)sender).Tag.ToString());

            textBox_info.Text = String.Join(System.Environment.NewLine, elements);
            if (b_NowRecording)
                Record_MenuClicking(sender);
        }

        /// <summary>
        /// Walks OwnerItem up to the top-level item, whose owner is the MenuStrip and so reads as
        /// null here. Page under Folder under お気に入り gives "お気に入り\Folder\Page", the same key
        /// MakeMenu stores.
        /// </summary>
        private string getMenuFullpath(ToolStripMenuItem item)
        {
            var rtnString = item.Text;
            while (item.OwnerItem != null)
            {
                rtnString =  item.OwnerItem.Text + "\\" + rtnString;
                item = (ToolStripMenuItem)item.OwnerItem;
            }
            
            return rtnString;
        }

        private void Record_MenuClicking( object sender)
        {
            var path=getMenuFullpath((ToolStripMenuItem)sender);
            textBox_Record.Text += path + System.Environment.NewLine;
        }

        /// <summary>
        /// The element text becomes a # line, which playback skips, with line breaks turned into
        /// spaces and tabs removed. The clickXPATH line follows. Empty text produces only the
        /// clickXPATH line.
        /// </summary>
        private void Record_ElementClicking(string Xpath, string contents)
        {
            var addingString="";
            if (contents!=null && contents != "")
            {
                addingString = "#" + contents.Replace(System.Environment.NewLine, " ").Replace("\t", "")
                    + System.Environment.NewLine;
            }
            addingString += "clickXPATH(" + Xpath + ")"+System.Environment.NewLine;
            textBox_Record.Text += addingString;
        }

        /// <summary>
        /// Shows the battle kind reported by BattleLogic.
        /// </summary>
        private void MenuItem_get_battleInfo_Click(object sender, EventArgs e)
        {
            //戦闘種類
            var info = this.btLogic.getkind();

            textBox_info.Text = info;


            if (b_NowRecording)
                Record_MenuClicking(sender);
        }

        /// <summary>
        /// The stock buffer lives in btLogic.infos. This item and the next two append the info text
        /// to it, show it, and clear it.
        /// </summary>
        private void 情報をストックするToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Debug.WriteLine(((ToolStripMenuItem)sender).Text + " Click");
            btLogic.infos += this.textBox_info.Text;

            if (b_NowRecording)
                Record_MenuClicking(sender);
        }

        private void 情報表示ダイアログToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show(btLogic.infos);
            if (b_NowRecording)
                Record_MenuClicking(sender);

        }

        private void バッファクリアToolStripMenuItem_Click(object sender, EventArgs e)
        {
            btLogic.infos = "";
            if (b_NowRecording)
                Record_MenuClicking(sender);
        }

        /// <summary>
        /// These items set the bound checkbox, so the change reaches the saved settings and the
        /// next finished navigation.
        /// </summary>
        private void MenuItem_SetAutoProceedOFF_Click(object sender, EventArgs e)
        {
            checkBox_AutoClick_proceedButton.Checked = false;
            if (b_NowRecording)
                Record_MenuClicking(sender);

        }

        private void MenuItem_SetAutoProceedON_Click(object sender, EventArgs e)
        {
            checkBox_AutoClick_proceedButton.Checked = true;
            if (b_NowRecording)
                Record_MenuClicking(sender);
        }

        /// <summary>
        /// Logs every history entry, then goes back one page.
        /// </summary>
        private void MenuItem_historyBack_Click(object sender, EventArgs e)
        {
            // テストのため
            var count = geckoWebBrowser1.History.Count;
            foreach (var item in geckoWebBrowser1.History.ToArray())
            {
                Debug.WriteLine("URL:{0} TITLE:{1}",item.Url,item.Title);
            }

            geckoWebBrowser1.GoBack();
        }

        /// <summary>
        /// Prompts in turn for the XPath, the attribute name (default value) and the new value,
        /// then hands them to browserLib.
        /// </summary>
        private void MenuItem_setAttribute_Click(object sender, EventArgs e)
        {
            var textXpath = Microsoft.VisualBasic.Interaction.InputBox("XPATHを入力してください。", "対象指定", XpathTestString, -1, -1);
            var textattribute = Microsoft.VisualBasic.Interaction.InputBox("属性名を入力してください。"
                + Environment.NewLine + "省略時は、value", "attribute指定", "value", -1, -1);
            var inputVal = Microsoft.VisualBasic.Interaction.InputBox("セットする値を入力してください",
                "値指定", "", -1, -1);

            weblib.setAttribute(textXpath, textattribute, inputVal);
        }

        private void MenuItem_getAttribute_Click(object sender, EventArgs e)
        {
            var textXpath = Microsoft.VisualBasic.Interaction.InputBox("XPATHを入力してください。", "対象指定", XpathTestString, -1, -1);
            var textattribute = Microsoft.VisualBasic.Interaction.InputBox("属性名を入力してください。"
                + Environment.NewLine + "省略時は、value", "attribute指定", "value", -1, -1);

            textBox_info.Text = weblib.getAttribute(textXpath, textattribute);
        }

        private void MenuItem_setTextContent_Click(object sender, EventArgs e)
        {
            var textxpath = Microsoft.VisualBasic.Interaction.InputBox("XPATHを入力してください。", "対象指定", XpathTestString, -1, -1);
            var inputVal = Microsoft.VisualBasic.Interaction.InputBox("セットする値を入力してください",
                "値指定", "", -1, -1);
            weblib.setTextcontents(textxpath, inputVal);
        }

        private void MenuItem_getTextContent_Click(object sender, EventArgs e)
        {
            var textxpath = Microsoft.VisualBasic.Interaction.InputBox("XPATHを入力してください。", "対象指定", XpathTestString, -1, -1);
            textBox_info.Text = weblib.getTextcontents(textxpath);

        }

        private void tempToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Only this menu's own path is recorded. Recording is then paused so that the clicks
        /// browserLib makes are not added as extra clickXPATH lines, and on playback the whole
        /// sequence reruns from that one line. Needs a favorite whose path contains 応援要請新規投稿;
        /// otherwise favorite is null.
        /// </summary>
        private void 応援要請合戦ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //ブクマに　応援要請新規投稿　追加する
            var wasRecording = b_NowRecording;
            if (b_NowRecording)
            {
                this.Record_MenuClicking(sender);
                b_NowRecording = false;
            }

            var favorite = this.findFavorite("応援要請新規投稿");
            weblib.WaitAndNavigate(favorite.Tag.ToString());
            weblib.setTextcontents("/html/body/div[2]/div[3]/div/div[3]/form/dl/dd/textarea", "合戦応援お願いします。");
            weblib.ClickXpath("/html/body/div[2]/div[3]/div/div[3]/form/dl/input[6]", 0);

            b_NowRecording = wasRecording;
        }

        /// <summary>
        /// Same steps as the battle request, posting a different fixed message.
        /// </summary>
        private void 応援要請内政ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //ブクマに　応援要請新規投稿　追加する
            var wasRecording = b_NowRecording;
            if (b_NowRecording)
            {
                this.Record_MenuClicking(sender);
                b_NowRecording = false;
            }

            var favorite = this.findFavorite("応援要請新規投稿");
            weblib.WaitAndNavigate(favorite.Tag.ToString());
            weblib.setTextcontents("/html/body/div[2]/div[3]/div/div[3]/form/dl/dd/textarea", "内政応援お願いします。");
            weblib.ClickXpath("/html/body/div[2]/div[3]/div/div[3]/form/dl/input[6]", 0);

            b_NowRecording = wasRecording;
        }

        /// <summary>
        /// お気に入りのメニューから　MenuNameメニューを返す
        /// </summary>
        /// <param name="MenuName"></param>
        /// <returns></returns>
        private ToolStripMenuItem findFavorite(string MenuName)
        {
            return findMenuItem("お気に入り", MenuName);
        }

        /// <summary>
        /// Returns the first key that contains both strings as substrings (not an exact match), or
        /// null when none does. If several keys match, the first one met in enumeration wins.
        /// </summary>
        private ToolStripMenuItem findMenuItem(string rootmenu, string MenuName)
        {
            ToolStripMenuItem rtn = null;

            foreach (string item in menuitemList.Keys)
            {
                if (item.Contains(rootmenu) && item.Contains(MenuName))
                {
                    rtn = menuitemList[item];
                    break;
                }
            }

            return rtn;
        }

        /// <summary>
        /// Highlighting stays off until this is clicked. The mouse handlers check Checked on every
        /// event.
        /// </summary>
        private void MenuItem_swicthHighlightByMouse_Click(object sender, EventArgs e)
        {
            this.MenuItem_swicthHighlightByMouse.Checked = !this.MenuItem_swicthHighlightByMouse.Checked;
        }

        private void 自兵力取得ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textBox_info.Text = btLogic.getNumberOfMilitary();
        }

        /// <summary>
        /// Takes the eight characters following the fixed image prefix in the first matching img
        /// src, and shows two links built from them: one for feature phones, one for smartphones.
        /// Returns quietly when no image matches; fewer than eight remaining characters make
        /// Substring throw.
        /// </summary>
        private void ブクマ情報取得ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var imgsrc = weblib.getAttribute("//img[contains(@src,'http://ava-app-a.sp.mbga.jp/img_op/')]", "src");
            if (imgsrc == "")
                return;
            imgsrc = imgsrc.Substring(imgsrc.IndexOf("http://ava-app-a.sp.mbga.jp/img_op/") + ("http://ava-app-a.sp.mbga.jp/img_op/").Length, 8);

            var str2 = "mnb.game.mbga.jp/100Mnobu/entrance.htm?kind=visit&mbid=" + imgsrc;
            var str = "http://sp.pf.mbga.jp/12007002?url=http%3A%2F%2Fmnb-game2.gamecity.ne.jp%2F100Mnobu%2fentrance%2ehtm%3fkind%3dvisit%26mbid%3d" + imgsrc;
            this.textBox_info.Text ="ケータイ　"  + System.Environment.NewLine + str2 + System.Environment.NewLine + "スマホ　　" + System.Environment.NewLine + str;



        }

        private void 合戦ToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sets the bound item-screen checkbox, which autoclick_PutProduct checks after each
        /// navigation.
        /// </summary>
        private void アイテム画面進むONToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.checkBox_PutProduct.Checked = true;
            if (b_NowRecording)
                Record_MenuClicking(sender); 

        }

        private void アイテム画面進むOFFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.checkBox_PutProduct.Checked = false;
            if (b_NowRecording)
                Record_MenuClicking(sender); 
        }

        /// <summary>
        /// Toggles recording and the button caption. Lines are appended to textBox_Record only
        /// while recording is on.
        /// </summary>
        private void button_Recording_Click(object sender, EventArgs e)
        {
            if (b_NowRecording)
            {
                b_NowRecording = false;
                button_Recording.Text = "記録";
            }
            else {
                b_NowRecording = true;
                button_Recording.Text = "停止";
            }
        }

        /// <summary>
        /// Saves the script with StreamWriter's default UTF-8 encoding, unlike the data files,
        /// which use Encoding.Default.
        /// </summary>
        private void button_Recording_save_Click(object sender, EventArgs e)
        {

            saveFileDialog1.Filter = "txt|*.txt";
            var result = saveFileDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                using (var stri=new System.IO.StreamWriter(saveFileDialog1.FileName))    
                {
                    stri.Write(textBox_Record.Text);
                    stri.Close();
                }
            }
        }

        /// <summary>
        /// Replaces the script box with the chosen file's text.
        /// </summary>
        private void button_LoadRecFile_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "txt|*.txt";
            var result = openFileDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                using (var stri = new System.IO.StreamReader(openFileDialog1.FileName))
                {
                    textBox_Record.Text = stri.ReadToEnd();
                    
                }
            }
        }

        /// <summary>
        /// Stops a running recording first, so playback's own clicks are not appended. The record
        /// button stays disabled while the script runs synchronously on the UI thread.
        /// </summary>
        public void button_playback_Click(object sender, EventArgs e)
        {
            if (b_NowRecording)
                button_Recording.PerformClick();
            button_Recording.Enabled = false;
            this.playBack_codes(this.textBox_Record.Text);


            button_Recording.Enabled = true;
        }

        /// <summary>
        /// Lines are split on Environment.NewLine, so a file with bare LF line ends becomes a
        /// single line. Empty lines and lines starting with # or ; are skipped.
        /// </summary>
        public void playBack_codes(string codes)
        {
            string[] splitter = { Environment.NewLine };
            var lines = codes.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in lines)
            {
                if (item.StartsWith("#") || item.StartsWith(";"))
                {
                    continue;
                }

                string cmd = "";
                string subcmd = "";
                // cmd is the text before the first "(", and the argument lies between that and the
                // last ")". "clickXPATH(//div[2]/a)" gives cmd "clickXPATH" and subcmd
                // "//div[2]/a". A line that is a menu path, starts with "(" or lacks either
                // parenthesis is used whole as cmd.
                if (item.IndexOf("(") > 0 && item.IndexOf(")") > 0 && !menuitemList.ContainsKey(item))
                {
                    cmd = item.Substring(0, item.IndexOf("("));
                    subcmd = item.Substring(item.IndexOf("(")+1, item.LastIndexOf(")") - item.IndexOf("(") - 1);
                }
                else
                {
                    cmd = item;
                }

                // A menu path line fires that item's Click handler. An argument first replaces the
                // item's Tag, and the new Tag stays on the item afterwards.
                if (menuitemList.ContainsKey(cmd))
                {
                    //メニューのクリック処理を実行
                    Debug.WriteLine(item);
                    ToolStripMenuItem menuItem = menuitemList[cmd];
                    if (subcmd != "")
                    {
                        //xpath指定
                        menuItem.Tag = subcmd;
                    }
                    #region EventHandler
                    // The delegate from EventDatum is invoked directly, so it runs the same code
                    // as a user click. b_navigatingFired is cleared first so that a navigation
                    // started by the handler counts as new, and BrowserWait is called before the
                    // next line.
                    var eventdata = EventDatum.GetEventHandler(menuItem, "Click");
                    if (eventdata != null)
                    {
                        weblib.b_navigatingFired = false;
                        eventdata.DynamicInvoke(menuItem, new EventArgs());
                    }
                    #endregion
                    Debug.WriteLine("Click....finished");
                    weblib.BrowserWait();

                }
                else
                {
                    //  xpath指定のブラウザだけをコールする
                    switch (cmd.ToLower())
                    {
                        case "clickxpath":
                            //ブラウザー操作
                            weblib.ClickXpath(subcmd, 0); 
                            break;
                        case "exefile":
                            var code = System.IO.File.ReadAllText(this.settingpath + @"\スクリプト\" + subcmd);
                            playBack_codes(code);


                        break;

                        default:
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// 起動時指定フォルダから設定データを取得する
        /// </summary>
        /// <param name="EXEPath"></param>
        private void loadSettings(string EXEPath)
        {

            // Created before any MakeMenu call, because MakeMenu registers into it. The memo file
            // and the four data files must exist, or reading them throws.
            menuitemList = new Dictionary<string, ToolStripMenuItem>();


            //書き出し用フォルダ準備
            settingpath = System.IO.Path.GetDirectoryName(EXEPath) + @"\信長データ\";


            //memo
            textBox_memo.Text = System.IO.File.ReadAllText(settingpath + MemoFileName, Encoding.Default);

            //ID
            LoadIds();

            //お気に入り
            LoadFavorites();


            //クリック履歴
            LoadClickXPATH();
            LoadInfoXPATH();


            // コマンドメニュー登録
            // Command items are keyed as "コマンド\" plus their Text. This equals the path
            // getMenuFullpath records, because the command menu has a single level. Two items with
            // the same text would make Add throw.
            var dic = this.getMenuItems(this.コマンドToolStripMenuItem);
            foreach (var item in dic)
            {
                var menuitem = item.Value;
                this.menuitemList.Add("コマンド\\" + menuitem.Text, menuitem);
            }
            // The navi items are keyed the same way, as "navi\" plus their Text.
            foreach (var item in this.getMenuItems(this.naviToolStripMenuItem))
                this.menuitemList.Add("navi\\" + item.Value.Text, item.Value);
        }

        private void saveSettings()
        {
            // The ID file is only read, never written back here.
            saveMemo();
            saveFavorites();
            saveClickXPATH();
            saveInfoXPATH();
        }

        /// <summary>
        /// 指定されたファイルからMBGAoderID情報を取得する
        /// </summary>
        private void LoadIds()
        {
            // Each line is the menu text, a tab, the login id, a tab and the password; the last
            // two fields become the Tag.
            MakeMenu(settingpath + idFileName, MenuItem_changeID, MenuItem_IDchange_Click);
        }

        private void LoadClickXPATH()
        {
            // Each line is title<TAB>xpath<TAB>position.
            MakeMenu(settingpath + ClickXPATHFileName, MenuItem_clickXpath, MenuItem_loadedClickXpath_Click);
        }


        /// <summary>
        /// Parses the same way as MenuItem_clickXpath_Click; used for items loaded from file.
        /// </summary>
        private void MenuItem_loadedClickXpath_Click(object sender, EventArgs e)
        {

            var tempStrings = ((ToolStripMenuItem)sender).Tag.ToString().Split(delim);
            int skipnum = 0;
            if (!(int.TryParse(tempStrings[1], out skipnum)))
                skipnum = 0;

            weblib.ClickXpath(tempStrings[0], skipnum);// skipnumですべてという指定ができます。マイナスです。

            if (b_NowRecording)
                Record_MenuClicking(sender);
         }

        /// <summary>
        /// Writes one title&lt;TAB&gt;tag line for each direct child that has a Tag. The foreach
        /// cast expects only menu items in this dropdown.
        /// </summary>
        private void saveClickXPATH()
        {
            var text = "";
            foreach (ToolStripMenuItem temp in MenuItem_clickXpath.DropDownItems)
            {
                if (temp.Tag == null)
                    continue;
                text += temp.Text + delim + temp.Tag.ToString() + System.Environment.NewLine;
            }

            System.IO.File.WriteAllText(settingpath + ClickXPATHFileName, text, Encoding.Default);

        }

        private void LoadInfoXPATH()
        {
            MakeMenu(settingpath + InfoXPATHFileName, MenuItem_Info, MenuItem_Info_Click);
        }


        /// <summary>
        /// Same as saveClickXPATH for the info menu, giving title&lt;TAB&gt;xpath lines.
        /// </summary>
        private void saveInfoXPATH()
        {
            var text = "";
            foreach (ToolStripMenuItem temp in MenuItem_Info.DropDownItems)
            {
                if (temp.Tag == null)
                    continue;
                text += temp.Text + delim + temp.Tag.ToString() + System.Environment.NewLine;
            }

            System.IO.File.WriteAllText(settingpath + InfoXPATHFileName, text, Encoding.Default);
        }



        /// <summary>
        /// Each line is a backslash folder path, a tab and a URL; folder lines have an empty URL.
        /// </summary>
        private void LoadFavorites()
        {
            MakeMenu(settingpath + FavoritesFileName, MenuItem_favorites, MenuItem_navi_Click);
        }

        /// <summary>
        /// Encoding.Default is the system ANSI code page, the same encoding used for reading, so
        /// Japanese text round-trips on the same machine.
        /// </summary>
        private void saveMemo()
        {
            System.IO.File.WriteAllText(settingpath + MemoFileName, textBox_memo.Text, Encoding.Default);
        }


        //お気に入りをFile保存する。
        //tag情報フォルダも列挙させる。
        private void saveFavorites()
        {

            // Walks the whole favorites tree with full paths, skipping the two fixed items by
            // their text. Folders get an empty Tag, so they are written as "Folder<TAB>" and
            // MakeMenu reloads them as folders without a handler.
            var dic = this.getMenuItems(this.MenuItem_favorites);
            string rtn = "";
            foreach (var item in dic)
            {
                var menuitem = item.Value;
                var path = item.Key;
                if (path.Contains("このページを追加"))
                    continue;

                if (path.Contains("お気に入り編集"))
                    continue;


                if (menuitem.Tag == null)
                    menuitem.Tag = "";

                rtn = rtn + path + delim + menuitem.Tag.ToString() + System.Environment.NewLine;
            }

            using (var stri = new System.IO.StreamWriter(settingpath + FavoritesFileName, false, System.Text.Encoding.Default))
            {
                stri.Write(rtn);
                stri.Dispose();
            }
        }

        /// <summary>
        /// Writes the text produced by the edit dialog unchanged.
        /// </summary>
        private void saveFavorites(string src)
        {

            System.IO.File.WriteAllText(settingpath + FavoritesFileName, src, Encoding.Default);
        }


        /// <summary>
        /// Returns every menu item below top, keyed by its path relative to top; top itself is left
        /// out.
        /// </summary>
        private Dictionary<string, ToolStripMenuItem> getMenuItems(ToolStripMenuItem top)
        {
            var menus = new Dictionary<string, ToolStripMenuItem>();
            getChildMenuItem(top, "", menus);

            return menus;
        }

        /// <summary>
        /// ツールストリップメニューを再帰処理する時はこれを利用する。
        /// </summary>
        /// <param name="parentMenu"></param>
        /// <param name="itemPath"></param>
        /// <param name="menus"></param>
        /// <returns></returns>
        private Dictionary<string, ToolStripMenuItem> getChildMenuItem(
            ToolStripMenuItem parentMenu, string itemPath, Dictionary<string, ToolStripMenuItem> menus)
        {
            // Only calls below the root add their own item. For お気に入り > Folder > Page, the keys
            // are "Folder" and "Folder\Page". Separators are skipped, and two siblings with the
            // same text make Add throw.
            var tempstr = "";
            if (itemPath != "")
            {
                menus.Add(itemPath, parentMenu);
                tempstr = itemPath + "\\";
            }

            foreach (var item in parentMenu.DropDownItems)
            {
                if (item is ToolStripMenuItem)
                {
                    getChildMenuItem((ToolStripMenuItem)item, tempstr + ((ToolStripMenuItem)item).Text, menus);
                }
            }

            return menus;
        }

        /// <summary>
        /// Favorites等ファイルからメニュー作成。[\]:フォルダ[TAB]:URL
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="rootmenu"></param>
        /// <param name="eventhandler"></param>
        private void MakeMenu(string FileName, ToolStripMenuItem rootmenu, EventHandler eventhandler)
        {

            // Lines without a tab are skipped. The last path segment becomes the item text. A
            // non-empty payload, with any further fields rejoined by tabs, becomes the Tag and
            // gets the handler; an empty payload makes a plain folder. A path seen twice makes Add
            // throw.
            var menus = new Dictionary<string, ToolStripMenuItem>();
            using (var stri = new System.IO.StreamReader(FileName, System.Text.Encoding.Default))
            {

                string str = "";
                while ((str = stri.ReadLine()) != null)
                {
                    var elements = str.Split(delim);

                    ToolStripMenuItem menu = null;

                    if (elements.Length < 2)
                        continue;

                    var PathAry = elements[0].Split('\\');
                    menu = new ToolStripMenuItem(PathAry[PathAry.Length - 1]);
                    if (elements[1] != "")
                    {
                        menu.Tag = string.Join(delim.ToString(), elements, 1, elements.Length - 1);
                        menu.Click += eventhandler;
                    }

                    Debug.WriteLine(elements[0]);

                    menus.Add(elements[0], menu);
                }

            }
            // URL登録
            foreach (var urlelements in menus)
            {
                // This pass runs after all lines are read, so a parent folder may appear anywhere
                // in the file but must have its own line. Each item goes under the item keyed by
                // its path up to the last backslash, or under rootmenu when it has no backslash.
                if (urlelements.Key.Contains("\\"))
                {
                    string tempstr;

                    tempstr = urlelements.Key.Substring(0, urlelements.Key.LastIndexOf("\\"));
                    menus[tempstr].DropDownItems.Add(urlelements.Value);
                }
                else
                {
                    rootmenu.DropDownItems.Add(urlelements.Value);
                }
            }

            //ネストメニュー登録
            foreach (var menuitem in menus)
            {
                // Keys are the rootmenu text plus the path, matching getMenuFullpath. Keys already
                // present from an earlier load get the new item.
                menuitemList[rootmenu.Text + "\\" + menuitem.Key] = menuitem.Value;
            }
        }
    }
}
