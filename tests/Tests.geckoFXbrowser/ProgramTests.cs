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
        [Fact]
        public void StartShowsMemoMenusAndSettings()
        {
            using (var form = Ui.Open(memo: "memo text", ids: "main\tuser\tpass\n",
                favorites: "folder\t\nfolder\\inner\t\nfolder\\inner\\page\thttp://x/\n",
                clicks: "click\t//a\t0\n", infos: "info\t//p\n"))
            {
                Assert.Equal("memo text", form.Get<TextBox>("textBox_memo").Text);
                Assert.Equal("user\tpass", form.Menu("ID切り替え", "main").Tag);
                Assert.Null(form.Menu("お気に入り", "folder").Tag);
                Assert.Equal("http://x/", form.Menu("お気に入り", "folder", "inner", "page").Tag);
                Assert.Equal("//a\t0", form.Menu("クリック", "click").Tag);
                Assert.Equal("//p", form.Menu("情報", "info").Tag);
                Assert.False(form.Get<CheckBox>("checkBox_AutoClick_proceedButton").Checked);
                Assert.True(form.Get<CheckBox>("checkBox_login_Nobu").Checked);
            }
        }
    }
}
