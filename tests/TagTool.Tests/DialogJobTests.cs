/*
 * Tests for the settings, search and help windows. Settings queues a handler that fills in the
 * 设置Form and confirms it. The tests check the written config.txt and the reloaded values, that a
 * cancelled dialog leaves the file byte for byte the same, search by word or by id over rows saved
 * by DatabaseJobTests.SaveCatAndDog, and that help shows the usage text and closes.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TagTool.Tests
{
    public class DialogJobTests
    {
        static void Settings(Ui ui, string src, string res, string label, string flag)
        {
            ui.Dialogs.Enqueue((form, seen) =>
            {
                // The handler does nothing unless its second argument is 2.
                if (seen != 2) return;
                form.Controls["srcPathBox"].Text = src;
                form.Controls["resPathBox"].Text = res;
                form.Controls["labelWordBox"].Text = label;
                form.Controls["saveModelBox"].Text = flag;
                ((Button)form.Controls["确定"]).PerformClick();
            });
            ui.Click("设置SToolStripMenuItem");
        }

        [Fact]
        public void SettingsAreWrittenToTheConfigAndReloaded()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                string src = Path.Combine(ui.Root, "src2"), res = Path.Combine(ui.Root, "res2") + "/";
                ui.Image(src, "a.png", Color.Red);
                Directory.CreateDirectory(res);
                Settings(ui, src, res, "dog", "0");
                string config = Path.Combine(ui.Run, "config", "config.txt");
                // Five lines are written: the four edited values in order, then the UserName line
                // carried over unchanged.
                Assert.Equal(new[] { "srcPath:" + src, "resPath:" + res, "Label:dog", "SaveModelFlag:0", "UserName:" + System.Environment.UserName }, File.ReadAllLines(config));
                // The new default label appears in the main window as soon as the dialog closes.
                Assert.Equal("dog", ui.Text("LabelBox"));
                Assert.Contains(src, ui.Text("InferTextBox"));
                ui.Click("next1");
                Assert.Equal(Color.Red.ToArgb(), ui.Pixel().ToArgb());
                ui.Click("保存");
                // With flag 0, saving writes one txt file per image under res\label.
                Assert.True(File.Exists(Path.Combine(res, "label", "a.txt")));

                Settings(ui, src, res, "dog", "1");
                Assert.Equal("存储模式1", ui.Text("saveModelLabel"));
                // Switching to flag 1 opens the database and creates TagTool.db.
                Assert.True(File.Exists(Path.Combine(ui.Run, "TagTool.db")));
            });
        }

        [Fact]
        public void CancelledSettingsLeaveTheConfigAsItWas()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                string config = Path.Combine(ui.Run, "config", "config.txt");
                byte[] before = File.ReadAllBytes(config);
                ui.Dialogs.Enqueue((form, seen) =>
                {
                    if (seen != 2) return;
                    form.Controls["labelWordBox"].Text = "dog";
                    ((Button)form.Controls["取消"]).PerformClick();
                });
                ui.Click("设置SToolStripMenuItem");
                // The bytes are compared, so even a rewrite with the same text would fail the
                // test.
                Assert.Equal(before, File.ReadAllBytes(config));
            });
        }

        [Fact]
        public void SearchListsSavedLabelsByWordOrIdAndShowsTheViewImage()
        {
            Ui.Test(ui =>
            {
                DatabaseJobTests.SaveCatAndDog(ui);
                ui.Click("搜索ToolStripMenuItem");
                // The search window stays open after the click returns, so the test finds it among
                // the open forms.
                FormSearch search = Application.OpenForms.OfType<FormSearch>().Single();
                ListView list = (ListView)search.Controls["resultList"];
                search.Controls["keyBox"].Text = "dog";
                ((Button)search.Controls["搜索"]).PerformClick();
                // The dog row shows id 1 and frame 0.
                Assert.Equal(new[] { "1", "0", "dog" }, list.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(s => s.Text));
                list.Items[0].Selected = true;
                // Selecting the row loads the saved view image, which has the frame's 720x480
                // size.
                Assert.Equal(new Size(720, 480), ((PictureBox)search.Controls["viewBox"]).Image.Size);

                // Key "0" matches only id 0 (cat). index_img is not searched, or dog on frame 0
                // would match too.
                search.Controls["keyBox"].Text = "0";
                ((Button)search.Controls["搜索"]).PerformClick();
                Assert.Equal("cat", list.Items.Cast<ListViewItem>().Single().SubItems[2].Text);
                // A word with no row and an empty key both leave the list empty.
                foreach (string nothing in new[] { "bird", "" })
                {
                    search.Controls["keyBox"].Text = nothing;
                    ((Button)search.Controls["搜索"]).PerformClick();
                    Assert.Empty(list.Items);
                }
                // The window was opened without being closed, so the test disposes it itself.
                search.Dispose();
            });
        }

        [Fact]
        public void HelpOpensOverTheWindowWithTheUsageAndCloses()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                string text = null;
                ui.Dialogs.Enqueue((form, seen) =>
                {
                    if (seen != 2) return;
                    text = form.Controls["helpText"].Text;
                    ((Button)form.Controls["确定"]).PerformClick();
                });
                ui.Click("帮助HToolStripMenuItem");
                Assert.Contains("同上", text);
                Assert.Contains("Ctrl+S", text);
                Assert.Contains("id,文字", text);
                // No Help form is left open after its OK button is clicked.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is Help);
            });
        }
    }
}
