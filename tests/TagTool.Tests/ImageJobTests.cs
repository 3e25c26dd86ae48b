/*
 * Drives the TagTool form through Ui for still images. Each test starts a form in a fresh folder,
 * feeds it clicks, drags, keys and dialog answers, then checks the form's fields, the message
 * boxes it showed and the files it wrote. Source images are 1440x960 and the picture box is
 * 720x480, so every point entered in box pixels comes back doubled: a drag from (100,100) to
 * (300,250) becomes the box (200,200)(600,500). Label files land in result/label, one line per
 * box, named after the image.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TagTool.Tests
{
    public class ImageJobTests
    {
        /// <summary>
        /// Pure green (0,255,0), which is not Color.Green (0,128,0). Drawn outlines are compared
        /// with it through ToArgb.
        /// </summary>
        static readonly Color Green = Color.FromArgb(0, 255, 0);

        [Fact]
        public void FirstStartWritesTheConfigAndLaterStartsReadItBack()
        {
            // With no config present, the first Start shows three messages and writes five
            // key:value lines. Both paths end in "/" and the label defaults to ###.
            Ui.Test(ui =>
            {
                ui.Start();
                Assert.Equal(new[] { "初始化config文件", "初始化完成!", "欢迎用户！" }, ui.Messages);
                Assert.Equal(new[] { "srcPath:" + ui.Src + "/", "resPath:" + ui.Result + "/", "Label:###", "SaveModelFlag:0", "UserName:" + Environment.UserName },
                             File.ReadAllLines(Path.Combine(ui.Run, "config", "config.txt")));
                Assert.True(Directory.Exists(ui.Src));
                // The blank image that Ui copies into imglibs/back is what the picture box shows
                // before any file is chosen.
                Assert.Equal(new Size(720, 480), ui.Get<PictureBox>("imgbox").Image.Size);

                // Writes a complete config for this user with label cat. The next Start greets the
                // user by name and fills LabelBox, saveModelLabel and InferTextBox from it.
                ui.Config("cat", "0");
                ui.Messages.Clear();
                ui.Start();
                Assert.Equal(new[] { "欢迎" + Environment.UserName + "用户！" }, ui.Messages);
                Assert.Equal("cat", ui.Text("LabelBox"));
                Assert.Equal("存储模式0", ui.Text("saveModelLabel"));
                Assert.Contains(ui.Src, ui.Text("InferTextBox"));
            });
        }

        [Fact]
        public void AConfigWithMissingLinesOrAnotherUserIsWrittenAgain()
        {
            Ui.Test(ui =>
            {
                string config = Path.Combine(ui.Run, "config", "config.txt");
                Directory.CreateDirectory(Path.GetDirectoryName(config));
                // Only the two path lines are written, so the config is incomplete.
                File.WriteAllLines(config, new[] { "srcPath:" + ui.Src + "/", "resPath:" + ui.Result + "/" });
                ui.Start();
                // The texts must match exactly, including the \r\n and the leading spaces.
                Assert.Equal(new[] { "读取配置文件失败！\r\n将重新初始化配置文件！", "      初始化完成!", "欢迎" + Environment.UserName + "用户！" }, ui.Messages);
                Assert.Equal(5, File.ReadAllLines(config).Length);

                // All five lines are present but the user name differs, so the file is still
                // written again and the user name is replaced.
                File.WriteAllLines(config, new[] { "srcPath:" + ui.Src + "/", "resPath:" + ui.Result + "/", "Label:cat", "SaveModelFlag:0", "UserName:someone" });
                ui.Messages.Clear();
                ui.Start();
                Assert.Equal("      初始化完成!", ui.Messages[0]);
                // Index 4 is the fifth line, UserName.
                Assert.Equal("UserName:" + Environment.UserName, File.ReadAllLines(config)[4]);
            });
        }

        [Fact]
        public void SourceFileLoadsTheImageFolderWhateverTheExtension()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                // b.jpg holds PNG data under a jpg extension, since Ui.Image always saves PNG.
                // Both files are still picked up.
                ui.Image(ui.Src, "a.png", Color.Red);
                ui.ChooseFile(ui.Image(ui.Src, "b.jpg", Color.Red));
                // The menu opens the file dialog, and the handler that ChooseFile queued answers
                // it. Frame 0 is shown, and it is red whichever file comes first.
                ui.Click("源文件ToolStripMenuItem");
                Assert.Equal(2, ui.Get<string[]>("imageFile").Length);
                Assert.Equal("0", ui.Text("frameIndex"));
                Assert.Equal(Color.Red.ToArgb(), ui.Pixel().ToArgb());

                // A folder outside Src. The count of 2 shows that its files replace Src's rather
                // than adding to them. The upper-case .JPG still counts.
                string other = Path.Combine(ui.Root, "other");
                ui.Image(other, "c.png", Color.Blue);
                ui.ChooseFile(ui.Image(other, "d.JPG", Color.Blue));
                ui.Click("源文件ToolStripMenuItem");
                Assert.Equal("默认处理图片!", ui.Messages.Last());
                Assert.Equal(2, ui.Get<string[]>("imageFile").Length);
                Assert.Equal(Color.Blue.ToArgb(), ui.Pixel().ToArgb());
            });
        }

        [Fact]
        public void BoxesAreDrawnAndKeptInSourceImagePixels()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                // chose_file is called directly, so no dialog opens.
                ui.Call("chose_file", ui.Image(ui.Src, "a.png", Color.Gray));
                Assert.Equal(new Size(720, 480), ui.Get<PictureBox>("imgbox").Size);
                ui.Click("标注");
                ui.Drag(100, 100, 300, 250);
                // 模式选择 switches from dragged rectangles to four-click quadrilaterals.
                // (400,100)(600,120)(580,250)(410,240) doubles to the second boxbox line.
                ui.Click("模式选择");
                ui.Clicks(400, 100, 600, 120, 580, 250, 410, 240);
                Assert.Equal("(200,200)(600,500)\r\n(800,200)(1200,240)(1160,500)(820,480)\r\n", ui.Text("boxbox"));
                Assert.Equal("###\r\n###\r\n", ui.Text("wordbox"));
                // The last box pixel (719,479) maps to (1438,958).
                ui.Mouse("MouseMove", 719, 479);
                Assert.Equal("(1438,958)", ui.Text("poslabel"));

                // Pumping lets the form's timers redraw. (100,175) lies on the rectangle's left
                // edge, (500,110) lies on the quadrilateral's top edge halfway from (400,100) to
                // (600,120), and (200,175) lies inside and stays gray, so only outlines are drawn.
                ui.Pump(300);
                Bitmap shown = (Bitmap)ui.Get<PictureBox>("imgbox").Image;
                Assert.Equal(Green.ToArgb(), shown.GetPixel(100, 175).ToArgb());
                Assert.Equal(Green.ToArgb(), shown.GetPixel(500, 110).ToArgb());
                Assert.Equal(Color.Gray.ToArgb(), shown.GetPixel(200, 175).ToArgb());
                ui.Pump(100);
                // After more pumping the bitmap grabbed above must be disposed, because reading
                // Width of a disposed Bitmap throws ArgumentException. The form has replaced the
                // image it showed.
                Assert.Throws<ArgumentException>(() => shown.Width);

                // Adds 28 more small quadrilaterals after the first two boxes, so 30 are attempted
                // in all.
                for (int i = 2; i < 30; i++) ui.Clicks(10, 10, 20, 10, 20, 20, 10, 20);
                ui.Call("timer1_Tick", null, EventArgs.Empty);
                ui.Click("模式选择");
                ui.Call("timer1_Tick", null, EventArgs.Empty);
                ui.Click("模式选择");
                ui.Clicks(30, 30);
                // The count stays at 29 after the timer ticks and two mode switches, and one more
                // click reports the limit.
                Assert.Equal("boxNum is larger than MaxLimit", ui.Messages.Last());
                Assert.Equal(29, ui.Get<int>("boxNum"));
            });
        }

        [Fact]
        public void UndoTakesBackTheLastBoxOrTheLastClick()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                ui.Call("chose_file", ui.Image(ui.Src, "a.png", Color.Gray));
                ui.Click("标注");
                // The two drags become (20,20)(100,100) and (120,120)(180,180). 撤销 removes the
                // second, and Ctrl+Z removes the first.
                ui.Drag(10, 10, 50, 50);
                ui.Drag(60, 60, 90, 90);
                ui.Click("撤销");
                Assert.Equal("(20,20)(100,100)\r\n", ui.Text("boxbox"));
                ui.Key(Keys.Control | Keys.Z);
                Assert.Equal("", ui.Text("boxbox"));
                Assert.Equal(0, ui.Get<int>("boxNum"));

                ui.Click("模式选择");
                // Two clicks of an unfinished quadrilateral. Ctrl+Z takes back only the last click
                // and leaves p2 with X 1000.
                ui.Clicks(10, 10, 100, 10);
                ui.Key(Keys.Control | Keys.Z);
                Assert.Equal(1, ui.Get<int>("clickNum"));
                Assert.Equal(1000, ui.Get<Point[]>("p2")[0].X);
                // The one remaining click plus these three complete a quadrilateral.
                ui.Clicks(100, 10, 100, 100, 10, 100);
                Assert.Equal(1, ui.Get<int>("boxNum"));
                // Undoing a finished quadrilateral removes its box and its label line and leaves
                // three clicks open, with p3 still set and p4 back to X 1000.
                ui.Click("撤销");
                Assert.Equal(0, ui.Get<int>("boxNum"));
                Assert.Equal(3, ui.Get<int>("clickNum"));
                Assert.Equal(1000, ui.Get<Point[]>("p4")[0].X);
                Assert.Equal(100, ui.Get<Point[]>("p3")[0].X);
                Assert.Equal("", ui.Text("wordbox"));
            });
        }

        [Fact]
        public void TheLabelGoesToNewBoxesOnlyWhileConfirmed()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                ui.Call("chose_file", ui.Image(ui.Src, "a.png", Color.Gray));
                ui.Click("标注");
                // Typing a label does not confirm it, and labeltxt stays gray.
                ui.SetText("LabelBox", "cat");
                Assert.Equal(Color.Gray, ui.Get<Label>("labeltxt").BackColor);
                // One click confirms it (green), so the first drag is labelled cat.
                ui.Click("labeltxt");
                Assert.Equal(Color.Green, ui.Get<Label>("labeltxt").BackColor);
                ui.Drag(10, 10, 50, 50);
                // After the text changes to dog, the next box gets ### rather than dog.
                ui.SetText("LabelBox", "dog");
                ui.Drag(60, 60, 90, 90);
                // Two more clicks leave labeltxt orange rather than green, and the third box still
                // gets ###.
                ui.Click("labeltxt");
                ui.Click("labeltxt");
                Assert.Equal(Color.Orange, ui.Get<Label>("labeltxt").BackColor);
                ui.Drag(100, 100, 150, 150);
                Assert.Equal("cat\r\n###\r\n###\r\n", ui.Text("wordbox"));
            });
        }

        [Fact]
        public void SaveWritesALinePerBoxAndMovesOn()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                // b.png is the one chosen, but the first save labels files[0], the image at frame
                // 0.
                ui.Image(ui.Src, "a.png", Color.Red);
                ui.Call("chose_file", ui.Image(ui.Src, "b.png", Color.Blue));
                string[] files = ui.Get<string[]>("imageFile");
                ui.Click("标注");
                ui.Drag(100, 100, 300, 250);
                ui.Key(Keys.Control | Keys.S);
                // Each line lists the four corners clockwise from the top-left in source pixels,
                // then the label.
                Assert.Equal(new[] { "200,200,600,200,600,500,200,500,###" }, File.ReadAllLines(Label(ui, files[0])));
                // Saving moves on to frame 1 and clears the box list.
                Assert.Equal("1", ui.Text("frameIndex"));
                Assert.Equal("", ui.Text("boxbox"));

                // (10,10)-(20,30) doubles to the corners 20,20 40,20 40,60 20,60.
                ui.Drag(10, 10, 20, 30);
                ui.Click("保存");
                Assert.Equal(new[] { "20,20,40,20,40,60,20,60,###" }, File.ReadAllLines(Label(ui, files[1])));
                // No label folder existed before, so no 已经存在 message appears.
                Assert.DoesNotContain(ui.Messages, m => m.StartsWith("已经存在"));
            });
        }

        [Fact]
        public void TheFirstSaveRenamesAnExistingLabelFolderOnlyWhenAsked()
        {
            Ui.Test(ui =>
            {
                // A label folder with a file in it already exists before the form starts.
                string old = Path.Combine(ui.Result, "label", "old.txt");
                Directory.CreateDirectory(Path.GetDirectoryName(old));
                File.WriteAllText(old, "");
                ui.Start();
                ui.Call("chose_file", ui.Image(ui.Src, "a.png", Color.Red));
                // Cancel answers the message box shown on save, and old.txt stays where it is.
                ui.Replies.Enqueue(DialogResult.Cancel);
                ui.Click("保存");
                Assert.True(File.Exists(old));

                // A new form with the default OK reply moves the old folder aside.
                ui.Start();
                ui.Call("chose_file", Path.Combine(ui.Src, "a.png"));
                ui.Click("保存");
                Assert.StartsWith("已经存在", ui.Messages.Last());
                Assert.False(File.Exists(old));
                // The old folder is now a sibling whose name starts with label2, and a fresh label
                // folder holds a.txt.
                string moved = Directory.GetDirectories(ui.Result).Single(d => Path.GetFileName(d).StartsWith("label2"));
                Assert.True(File.Exists(Path.Combine(moved, "old.txt")));
                Assert.True(File.Exists(Path.Combine(ui.Result, "label", "a.txt")));
            });
        }

        [Fact]
        public void SameAsBeforeWritesTheRememberedBoxesUntilCancelled()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                foreach (string name in new[] { "a.png", "b.png", "c.png" }) ui.Image(ui.Src, name, Color.Gray);
                ui.Call("chose_file", Path.Combine(ui.Src, "a.png"));
                string[] files = ui.Get<string[]>("imageFile");
                ui.Click("标注");
                ui.Drag(100, 100, 300, 250);
                // The first save labels frame 0 and moves to frame 1. NextBtnFlag then shows 取消.
                ui.Click("保存");
                ui.Click("NextBtnFlag");
                Assert.Equal("取消", ui.Text("NextBtnFlag"));
                // These three saves write the remembered box to frames 1 and 2. Saving on the last
                // image leaves the index at 2.
                ui.Click("保存");
                ui.Click("保存");
                ui.Click("保存");
                foreach (string file in files)
                    Assert.Equal(new[] { "200,200,600,200,600,500,200,500,###" }, File.ReadAllLines(Label(ui, file)));
                Assert.Equal("2", ui.Text("frameIndex"));
                // A second click restores 同上 and clears last_flag.
                ui.Click("NextBtnFlag");
                Assert.Equal("同上", ui.Text("NextBtnFlag"));
                Assert.Equal(0, ui.Get<int>("last_flag"));
            });
        }

        [Fact]
        public void ButtonsKeysAndTheFrameNumberMoveBetweenImages()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                Color[] colors = { Color.Red, Color.Lime, Color.Blue };
                for (int i = 0; i < 3; i++) ui.Image(ui.Src, i + ".png", colors[i]);
                // With nothing chosen, next1 loads the configured Src folder at frame 0.
                ui.Click("next1");
                string[] files = ui.Get<string[]>("imageFile");
                // Checks the index and the pixel colour by file name, so the order of imageFile
                // does not matter.
                Action<int> at = n =>
                {
                    Assert.Equal(n.ToString(), ui.Text("frameIndex"));
                    Assert.Equal(colors[int.Parse(Path.GetFileNameWithoutExtension(files[n]))].ToArgb(), ui.Pixel().ToArgb());
                };
                at(0);
                ui.Click("next1");
                at(1);
                ui.Key(Keys.Down);
                // A second Down on the last image stays at 2.
                ui.Key(Keys.Down);
                at(2);
                ui.Click("lastBtn");
                at(1);
                ui.Key(Keys.Up);
                // A second Up on frame 0 stays at 0.
                ui.Key(Keys.Up);
                at(0);
                ui.SetText("frameIndex", "2");
                // Return is raised on the frameIndex box itself, not on the form.
                ui.Key(Keys.Return, "frameIndex");
                at(2);
            });
        }

        [Fact]
        public void TheChosenResultFolderGetsTheLabelFolderAndTheSaves()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                // The folder dialog starts at Root, so OK picks Root, and a label folder is
                // created there.
                ui.Dialogs.Enqueue((form, seen) => form.DialogResult = DialogResult.OK);
                ui.Click("目标文件ToolStripMenuItem");
                Assert.True(Directory.Exists(Path.Combine(ui.Root, "label")));

                ui.Call("chose_file", ui.Image(ui.Src, "a.png", Color.Gray));
                // Even with Cancel as the reply, the save goes into Root/label.
                ui.Replies.Enqueue(DialogResult.Cancel);
                ui.Click("保存");
                Assert.True(File.Exists(Path.Combine(ui.Root, "label", "a.txt")));
            });
        }

        /// <summary>
        /// Maps an image path to its label file: result/label/&lt;name without extension&gt;.txt.
        /// </summary>
        static string Label(Ui ui, string image)
        {
            return Path.Combine(ui.Result, "label", Path.GetFileNameWithoutExtension(image) + ".txt");
        }
    }
}
