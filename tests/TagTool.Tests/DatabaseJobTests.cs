/*
 * Tests for database storage mode: opening TagTool.db at start-up, id-prefixed words, saving rows
 * and view images, exporting and importing dic_list.txt, and clearing the table. Rows reads the
 * table directly and formats each row as "id,index_img,word" in id order, so assertions compare
 * plain strings. The helpers build on each other: DrawTwoBoxes draws on a video's first frame in
 * mode 1, and SaveCatAndDog names those boxes and saves them; DialogJobTests reuses SaveCatAndDog.
 */
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TagTool.Tests
{
    public class DatabaseJobTests
    {
        static string[] Rows()
        {
            // The url column is left out so the expected strings do not depend on folder paths.
            DataTable table = DB.DataBase.GetDataTable(CommandType.Text, "SELECT id,index_img,word FROM kc_inform ORDER BY id");
            return table.Rows.Cast<DataRow>().Select(r => r["id"] + "," + r["index_img"] + "," + r["word"]).ToArray();
        }

        /// <summary>Runs 导入 on a file of these lines. The folder its dialog starts in is made first:
        /// Mono's dialog stalls over a missing one.</summary>
        static void Import(Ui ui, string lines)
        {
            Directory.CreateDirectory(Path.Combine(ui.Result, "label"));
            string file = Path.Combine(ui.Root, "in.txt");
            File.WriteAllText(file, lines);
            ui.ChooseFile(file);
            ui.Click("导入ToolStripMenuItem");
        }

        /// <summary>Starts in database mode on a video and draws two boxes on its first frame.</summary>
        static void DrawTwoBoxes(Ui ui)
        {
            ui.Config("###", "1");
            ui.Start();
            ui.Call("chose_file", ui.Video(ui.Src, "clip.mp4", 3, "gray"));
            ui.Click("标注");
            ui.Drag(100, 100, 300, 250);
            ui.Drag(400, 100, 500, 200);
        }

        /// <summary>Saves the first frame of a video in database mode with the boxes 0,cat and 1,dog.</summary>
        internal static void SaveCatAndDog(Ui ui)
        {
            DrawTwoBoxes(ui);
            // One "id,text" line per box, in the order the boxes were drawn.
            ui.SetText("wordbox", "0,cat\r\n1,dog\r\n");
            ui.Pump(200);
            ui.Click("保存");
        }

        [Fact]
        public void DatabaseModeOpensTheDatabaseAtStartOrGoesOnWithoutIt()
        {
            // The first run starts normally in mode 1 and expects the database file to exist with
            // an empty table.
            Ui.Test(ui =>
            {
                ui.Config("###", "1");
                ui.Start();
                Assert.Equal("存储模式1", ui.Text("saveModelLabel"));
                Assert.True(File.Exists(Path.Combine(ui.Run, "TagTool.db")));
                Assert.Empty(Rows());
            });
            Ui.Test(ui =>
            {
                ui.Config("###", "1");
                // A directory named TagTool.db makes every open fail.
                Directory.CreateDirectory(Path.Combine(ui.Run, "TagTool.db"));
                // Replies are used in order. OK after the first failure asks for a retry; Cancel
                // after the second gives up.
                ui.Replies.Enqueue(DialogResult.OK);
                ui.Replies.Enqueue(DialogResult.Cancel);
                ui.Start();
                Assert.Equal(new[] { "数据库连接失败，请重试！", "数据库连接失败，请重试！" }, ui.Messages.Take(2));
                // The welcome message comes last, which shows start-up carried on without the
                // database.
                Assert.StartsWith("欢迎", ui.Messages.Last());
            });
        }

        [Fact]
        public void WordsCarryTheBoxIdAndEditingItChangesTheDrawnId()
        {
            Ui.Test(ui =>
            {
                DrawTwoBoxes(ui);
                // New boxes get ids 0 and 1 with the default label ###.
                Assert.Equal("0,###\r\n1,###\r\n", ui.Text("wordbox"));
                ui.SetText("wordbox", "0,###\r\n7,cat\r\n");
                // Changing the second line's id to 7 changes the second stored id to 7.
                Assert.Equal(new[] { 0, 7 }, ui.Get<int[]>("id_pool").Take(2));
            });
        }

        [Fact]
        public void SaveWritesRowsForNewIdsTheViewImageAndTheLabelFile()
        {
            Ui.Test(ui =>
            {
                SaveCatAndDog(ui);
                string label = Path.Combine(ui.Result, "label");
                // Screen points are doubled into source pixels: the drag from (100,100) to
                // (300,250) becomes corners 200,200 600,200 600,500 200,500. Each line lists four
                // corners clockwise from the top-left, then the box id.
                Assert.Equal(new[] { "200,200,600,200,600,500,200,500,0", "800,200,1000,200,1000,400,800,400,1" },
                             File.ReadAllLines(Path.Combine(label, "label", "clip_0.txt")));
                // Each row is the id, frame 0 and the word from its Words line.
                Assert.Equal(new[] { "0,0,cat", "1,0,dog" }, Rows());
                string url = (string)DB.DataBase.GetDataTable(CommandType.Text, "SELECT url FROM kc_inform WHERE id = 0").Rows[0][0];
                // The stored url is compared after GetFullPath, because it can be a relative path.
                Assert.Equal(Path.Combine(label, "img_view", "clip_0.jpg"), Path.GetFullPath(url));
                Assert.True(File.Exists(Path.GetFullPath(url)));

                ui.Drag(100, 100, 300, 250);
                ui.SetText("wordbox", "1,bird\r\n");
                ui.Click("保存");
                // Saving id 1 on frame 1 replaces the earlier id-1 row (0,dog becomes 1,bird)
                // instead of adding a third row.
                Assert.Equal(new[] { "0,0,cat", "1,1,bird" }, Rows());
                Assert.True(File.Exists(Path.Combine(label, "img_view", "clip_1.jpg")));

                ui.Drag(100, 100, 300, 250);
                ui.SetText("wordbox", "fish\r\n");
                ui.Click("保存");
                Assert.Equal("第0行label数据格式有问题：fish\r\n请修改正确再次保存！", ui.Messages.Last());
                Assert.Equal(new[] { "0,0,cat", "1,1,bird" }, Rows());

                ui.Call("chose_file", ui.Image(Path.Combine(ui.Root, "img"), "a.png", Color.Gray));
                ui.Click("保存");
                // After switching to a still image, saving in database mode is refused.
                Assert.Equal("该模式待开发，请转到设置，选择合适模式！", ui.Messages.Last());
            });
        }

        [Fact]
        public void ExportWritesTheRowsByIdAndImportLoadsSuchAFile()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                // Import lines are "id,word,url,index_img". The table comes out in id order
                // whatever order the file uses.
                Import(ui, "2,dog,u2,5\r\n1,cat,u1,3\r\n");
                Assert.Equal(new[] { "这将清空先清空数据库，可能造成数据丢失！", "数据导入成功！" }, ui.Messages.Skip(ui.Messages.Count - 2));
                Assert.Equal(new[] { "1,3,cat", "2,5,dog" }, Rows());

                // Cancel answers the export's clear prompt, so the rows stay.
                ui.Replies.Enqueue(DialogResult.Cancel);
                ui.Click("导出ToolStripMenuItem1");
                string export = Path.Combine(ui.Result, "label", "dic_list.txt");
                // The export uses the import's line format, sorted by id, so the file can be read
                // back in.
                Assert.Equal(new[] { "1,cat,u1,3", "2,dog,u2,5" }, File.ReadAllLines(export));
                Assert.Equal(2, Rows().Length);

                // With no Cancel queued, the export also clears the table.
                ui.Click("导出ToolStripMenuItem1");
                Assert.Equal("数据库清空完毕", ui.Messages.Last());
                Assert.Empty(Rows());
                // Importing the exported file restores the same two rows.
                Import(ui, File.ReadAllText(export));
                Assert.Equal(new[] { "1,3,cat", "2,5,dog" }, Rows());
            });
        }

        [Fact]
        public void AnImportWithABadLineLeavesTheTableEmpty()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                // The second line's id "x" is not a number. The table is empty afterwards, so the
                // first line's row is not kept either.
                Import(ui, "1,cat,u1,3\r\nx,dog,u2,5\r\n");
                Assert.Equal("数据导入失败！", ui.Messages.Last());
                Assert.Empty(Rows());
            });
        }

        [Fact]
        public void CleanEmptiesTheTableAfterTheWarning()
        {
            Ui.Test(ui =>
            {
                ui.Start();
                Import(ui, "1,cat,u1,3\r\n");
                // Cancelling the warning keeps the row; the second click goes through and empties
                // the table.
                ui.Replies.Enqueue(DialogResult.Cancel);
                ui.Click("清空数据库CleanToolStripMenuItem");
                Assert.Single(Rows());
                ui.Click("清空数据库CleanToolStripMenuItem");
                Assert.Equal(new[] { "危险操作，这将清空所有数据！", "数据库清空完毕" }, ui.Messages.Skip(ui.Messages.Count - 2));
                Assert.Empty(Rows());
            });
        }
    }
}
