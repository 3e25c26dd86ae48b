/*
 * Gives tests a real TagTool form to drive without a screen. Test builds a Ui on an STA thread,
 * runs the body, then disposes the timer and form, restores the current directory and deletes
 * Root, and rethrows any failure on the caller's thread. The constructor changes the process-wide
 * current directory and sets a static field of TagTool, which is why the assembly turns off
 * parallel tests. Fields and methods of the form are reached by name through reflection. Input is
 * raised through the protected On* methods, and modal windows are answered by Answer on each timer
 * tick.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TagTool.Tests
{
    /// <summary>
    /// Runs a test against the real TagTool form on a UI thread of its own, in a fresh folder:
    /// the program's folder is Root/w/x/run, so ..\image_src and ..\result are Src and Result,
    /// and 目标文件's dialog starts at Root. A WinForms timer answers each modal window once it has
    /// settled: a message box is recorded in Messages and gets the next of Replies (OK when none
    /// is left); any other dialog goes to the next of Dialogs (cancelled when none is left).
    /// </summary>
    public class Ui
    {
        /// <summary>
        /// Covers private and static members, such as the static result_path and the form's private
        /// fields.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        public readonly string Root, Run, Src, Result;
        public readonly List<string> Messages = new List<string>();
        public readonly Queue<DialogResult> Replies = new Queue<DialogResult>();
        public readonly Queue<Action<Form, int>> Dialogs = new Queue<Action<Form, int>>();
        /// <summary>
        /// sightings counts the ticks on which each modal form was open. handlers keeps the action
        /// picked on a form's first sighting, so later ticks use that action even after Dialogs
        /// changes.
        /// </summary>
        readonly Dictionary<Form, int> sightings = new Dictionary<Form, int>();
        readonly Dictionary<Form, Action<Form, int>> handlers = new Dictionary<Form, Action<Form, int>>();
        /// <summary>
        /// Ticks every 50 ms, so a message box is skipped on its first tick and answered about 50
        /// ms later, on its second.
        /// </summary>
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        public TagTool Tool;

        public static void Test(Action<Ui> body)
        {
            // An exception on the worker thread would not fail the test by itself. It is kept here
            // and rethrown with its original stack.
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                // Saved because the constructor changes the current directory. It is restored
                // before Root is deleted, so the folder is no longer in use.
                string cwd = Directory.GetCurrentDirectory();
                Ui ui = new Ui();
                try { body(ui); }
                catch (Exception e) { error = e; }
                ui.timer.Dispose();
                if (ui.Tool != null) ui.Tool.Dispose();
                Directory.SetCurrentDirectory(cwd);
                // A folder that cannot be deleted is left in the temp directory and does not fail
                // the test.
                try { Directory.Delete(ui.Root, true); } catch (IOException) { }
            });
            // WinForms dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        Ui()
        {
            // The "N" format gives 32 hex digits with no dashes, so each test gets its own folder.
            Root = Path.Combine(Path.GetTempPath(), "tagtool-" + Guid.NewGuid().ToString("N"));
            Run = Path.Combine(Root, "w", "x", "run");
            Src = Path.Combine(Root, "w", "x", "image_src");
            Result = Path.Combine(Root, "w", "x", "result");
            Directory.CreateDirectory(Path.Combine(Run, "imglibs", "back"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "imglibs", "back", "blank.png"), Path.Combine(Run, "imglibs", "back", "blank.png"));
            Directory.SetCurrentDirectory(Run);
            // Because result_path is static, it is set on the type (null target) and holds for
            // every form started later. From Run, ..\result\ resolves to Result.
            typeof(TagTool).GetField("result_path", Any).SetValue(null, @"..\result\");
            timer.Tick += Answer;
            timer.Start();
        }

        void Answer(object sender, EventArgs e)
        {
            // Snapshot with ToList, because answering a modal form closes it and changes OpenForms
            // during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                int seen;
                // A form not seen before leaves seen at 0, so its first sighting counts as 1.
                sightings.TryGetValue(form, out seen);
                sightings[form] = ++seen;
                if (form.GetType().Name == "MessageBoxForm")
                {
                    // Answering only on the second sighting handles each message box once.
                    if (seen != 2) continue;
                    Messages.Add((string)form.GetType().GetField("msgbox_text", Any).GetValue(form));
                    // Setting DialogResult on a modal form closes it and returns that value from
                    // ShowDialog.
                    form.DialogResult = Replies.Count > 0 ? Replies.Dequeue() : DialogResult.OK;
                }
                else if (seen == 1)
                    handlers[form] = Dialogs.Count > 0 ? Dialogs.Dequeue() : (f, n) => f.DialogResult = DialogResult.Cancel;
                else
                    handlers[form](form, seen);
            }
        }

        public TagTool Start()
        {
            // Disposes the previous form so that each Start reads the config files again in a new
            // instance.
            if (Tool != null) Tool.Dispose();
            Tool = new TagTool();
            Tool.Show();
            return Tool;
        }

        public void Config(string label, string saveModelFlag)
        {
            Directory.CreateDirectory(Path.Combine(Run, "config"));
            // The same five lines, in the same order, as the config that a first start writes.
            File.WriteAllLines(Path.Combine(Run, "config", "config.txt"), new[] { "srcPath:" + Src + "/", "resPath:" + Result + "/", "Label:" + label, "SaveModelFlag:" + saveModelFlag, "UserName:" + Environment.UserName });
            Directory.CreateDirectory(Result);
        }

        public T Get<T>(string name) { return (T)typeof(TagTool).GetField(name, Any).GetValue(Tool); }
        public object Call(string name, params object[] args) { return typeof(TagTool).GetMethod(name, Any).Invoke(Tool, args); }
        public string Text(string name) { return Get<Control>(name).Text; }
        public void SetText(string name, string text) { Get<Control>(name).Text = text; }
        /// <summary>
        /// Test images are one solid colour, so any pixel of MainP shows which image or frame is
        /// loaded.
        /// </summary>
        public Color Pixel() { return Get<Bitmap>("MainP").GetPixel(5, 5); }

        public void Click(string name)
        {
            object item = Get<object>(name);
            // ToolStripItems and Buttons click through PerformClick. Any other control gets a
            // MouseClick at (1,1).
            if (item is ToolStripItem) ((ToolStripItem)item).PerformClick();
            else if (item is Button) ((Button)item).PerformClick();
            else Raise((Control)item, "MouseClick", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
        }

        /// <summary>Raises a control's own event, as Windows Forms does on real input.</summary>
        public static void Raise(Control control, string name, EventArgs args)
        {
            // Looks the method up by the exact argument type, so On<name> runs the handlers
            // attached to that event on the control.
            typeof(Control).GetMethod("On" + name, Any, null, new[] { args.GetType() }, null).Invoke(control, new object[] { args });
        }

        /// <summary>
        /// x and y are picture-box pixels, half of the source image's pixels.
        /// </summary>
        public void Mouse(string name, int x, int y) { Raise(Get<Control>("imgbox"), name, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
        /// <summary>
        /// Sends a single move, straight to the end point, between the press and the release.
        /// </summary>
        public void Drag(int x1, int y1, int x2, int y2) { Mouse("MouseDown", x1, y1); Mouse("MouseMove", x2, y2); Mouse("MouseUp", x2, y2); }
        public void Clicks(params int[] xy) { for (int i = 0; i < xy.Length; i += 2) Mouse("MouseClick", xy[i], xy[i + 1]); }
        /// <summary>
        /// The key goes to the form unless a control is named.
        /// </summary>
        public void Key(Keys keys, string control = null) { Raise(control == null ? Tool : Get<Control>(control), "KeyDown", new KeyEventArgs(keys)); }
        /// <summary>
        /// Pumps messages every 10 ms so that both timers run. Pump(300) loops 30 times.
        /// </summary>
        public void Pump(int ms) { for (int t = 0; t < ms; t += 10) { Application.DoEvents(); Thread.Sleep(10); } }

        /// <summary>Types a path into Mono's file dialog and opens it, after the tick so that a message
        /// box the dialog shows is answered too, and again until the dialog has closed.</summary>
        public void ChooseFile(string path)
        {
            Dialogs.Enqueue((form, seen) =>
            {
                // On ticks 2, 6, 10 and so on the path is typed. Only a plain ComboBox with
                // DropDown style matches.
                if (seen % 4 == 2) form.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                // On ticks 3, 7, 11 and so on Open is clicked.
                if (seen % 4 == 3) form.BeginInvoke((Action)form.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick);
            });
        }

        public string Image(string folder, string name, Color color)
        {
            Directory.CreateDirectory(folder);
            // 1440x960 is twice the 720x480 picture box, which is why the tests' coordinates
            // double.
            using (Bitmap bm = new Bitmap(1440, 960))
            {
                using (Graphics g = Graphics.FromImage(bm)) g.Clear(color);
                // Always PNG data, whatever extension the name has.
                bm.Save(Path.Combine(folder, name), ImageFormat.Png);
            }
            return Path.Combine(folder, name);
        }

        public string Video(string folder, string name, int frames, string color)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            // ffmpeg's lavfi colour source at 10 fps writes exactly the requested number of frames
            // at the test image size.
            Process.Start(new ProcessStartInfo("ffmpeg", "-v error -f lavfi -i color=c=" + color + ":size=1440x960:rate=10 -frames:v " + frames + " -pix_fmt yuv420p \"" + path + "\"") { UseShellExecute = false }).WaitForExit();
            return path;
        }
    }
}
