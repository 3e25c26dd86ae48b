/*
 * Drives the TagTool form through Ui with videos made by ffmpeg. It checks which video and frame
 * are shown after choosing a file, that frames already read come back as the same Bitmap objects,
 * that saves write one label file per frame, and how reading past the last frame differs between
 * the .mkv and .mp4 files made here. Colours are checked with thresholds, because encoding does
 * not keep them exactly pure.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TagTool.Tests
{
    public class VideoJobTests
    {
        [Fact]
        public void SourceFileWithAVideoShowsTheChosenVideosFirstFrame()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                string red = ui.Video(ui.Src, "a.mp4", 3, "red");
                string blue = ui.Video(ui.Src, "b.mkv", 3, "blue");
                ui.ChooseFile(red);
                ui.Click("源文件ToolStripMenuItem");
                Assert.Equal("你选择了处理视频!", ui.Messages.Last());
                Assert.True(ui.Pixel().R > 200 && ui.Pixel().B < 50);

                ui.ChooseFile(blue);
                ui.Click("源文件ToolStripMenuItem");
                // Unlike the image folder, the chosen video comes first, shown at frame 0 in full
                // 1440 width.
                Assert.Equal(blue, ui.Get<string[]>("videoFile")[0]);
                Assert.Equal("0", ui.Text("frameIndex"));
                Assert.Equal(1440, ui.Get<Bitmap>("MainP").Width);
                Assert.True(ui.Pixel().B > 200 && ui.Pixel().R < 50);
            });
        }

        [Fact]
        public void FramesAreReadForwardAndServedBackFromTheCache()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                ui.Call("chose_file", ui.Video(ui.Src, "a.mp4", 10, "gray"));
                // References are kept so that later frames can be compared by identity.
                Bitmap[] frames = new Bitmap[4];
                frames[0] = ui.Get<Bitmap>("MainP");
                ui.Click("next1");
                frames[1] = ui.Get<Bitmap>("MainP");
                ui.Key(Keys.Down);
                frames[2] = ui.Get<Bitmap>("MainP");
                ui.Key(Keys.Down);
                frames[3] = ui.Get<Bitmap>("MainP");
                // Bitmap uses reference equality, so four distinct objects mean four separate
                // reads.
                Assert.Equal(4, frames.Distinct().Count());

                ui.Click("lastBtn");
                // Going back returns the very same object, so the frame is not read again.
                Assert.Same(frames[2], ui.Get<Bitmap>("MainP"));
                ui.Key(Keys.Up);
                Assert.Same(frames[1], ui.Get<Bitmap>("MainP"));
                Assert.Equal("1", ui.Text("frameIndex"));
                ui.SetText("frameIndex", "3");
                ui.Key(Keys.Return, "frameIndex");
                Assert.Same(frames[3], ui.Get<Bitmap>("MainP"));
                // Frame 4 had not been read yet, so Down gives a new Bitmap.
                ui.Key(Keys.Down);
                Assert.Equal("4", ui.Text("frameIndex"));
                Bitmap fourth = ui.Get<Bitmap>("MainP");
                Assert.DoesNotContain(fourth, frames);
                // After jumping ahead to 8, returning to 4 still gives the cached object.
                ui.SetText("frameIndex", "8");
                ui.Key(Keys.Return, "frameIndex");
                ui.SetText("frameIndex", "4");
                ui.Key(Keys.Return, "frameIndex");
                Assert.Same(fourth, ui.Get<Bitmap>("MainP"));
            });
        }

        [Fact]
        public void SaveWritesAFilePerFrameAndSameAsBeforeRepeatsIt()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                // Labels are named after the video without its extension plus _<frame>, for
                // example clip_0.txt and clip_1.txt.
                ui.Call("chose_file", ui.Video(ui.Src, "clip.mp4", 3, "gray"));
                ui.Click("标注");
                ui.Drag(100, 100, 300, 250);
                ui.Click("保存");
                Assert.Equal("1", ui.Text("frameIndex"));
                // With 同上 set, the next save writes the remembered box to frame 1 and moves on to
                // 2.
                ui.Click("NextBtnFlag");
                ui.Click("保存");
                foreach (string name in new[] { "clip_0.txt", "clip_1.txt" })
                    Assert.Equal(new[] { "200,200,600,200,600,500,200,500,###" }, File.ReadAllLines(Path.Combine(ui.Result, "label", name)));
                Assert.Equal("2", ui.Text("frameIndex"));
            });
        }

        [Fact]
        public void AnMkvReadsOnToItsEndAndTheNextVideoWhileAnMp4StopsAtItsLastFrame()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                string first = ui.Video(ui.Src, "a.mkv", 2, "red");
                ui.Video(ui.Src, "b.mkv", 2, "blue");
                ui.Call("chose_file", first);
                // The .mkv made here reports a FrameCount of 0, while the 3-frame .mp4 below
                // reports 3.
                Assert.Equal(0L, ui.Get<video>("video").FrameCount);
                ui.Click("next1");
                Assert.Equal("0", ui.Text("frameIndex"));
                // The second next1 ends the 2-frame a.mkv. The message names it, video_index
                // becomes 1, and the blue of b.mkv is shown.
                ui.Click("next1");
                Assert.Equal("第0视频已处理完\r\n" + first, ui.Messages.Last());
                Assert.Equal(1, ui.Get<int>("video_index"));
                Assert.True(ui.Pixel().B > 200 && ui.Pixel().R < 50);

                // Kept in a folder of its own, so no other video follows it.
                ui.Call("chose_file", ui.Video(Path.Combine(ui.Root, "mp4"), "c.mp4", 3, "gray"));
                Assert.Equal(3L, ui.Get<video>("video").FrameCount);
                // Four steps from frame 0 stop at frame 2, the last of 3, and no message mentions
                // c.mp4.
                for (int i = 0; i < 4; i++) ui.Click("next1");
                Assert.Equal("2", ui.Text("frameIndex"));
                Assert.DoesNotContain(ui.Messages, m => m.Contains("c.mp4"));
            });
        }
    }
}
