/*
 * A Windows Forms labeling tool: the user picks an image or video file, marks boxes on the shown
 * frame by dragging two corners or clicking four, and saves each box's corners, scaled from the
 * 720x480 view to source pixels, with one label line per box. chose_file fills imageFile or
 * videoFile and sets VP_flag; file2img returns the frame for img_cnt, decoding video forward and
 * keeping the last 50 decoded frames for stepping back. The mouse handlers fill p1 to p4, boxbox
 * and wordbox, and timer1_Tick redraws the boxes on a fresh copy of MainP. save dispatches on
 * SaveModelFlag and VP_flag to a text-file writer or, for video in mode "1", also to kc_inform
 * rows and a jpg of the view, then next_frame advances img_cnt and init clears the box state. With
 * last_flag set, a save writes the previously saved frame's lines again instead of the current
 * boxes, and the value 1000 in a point's X marks an empty slot throughout.
 */
using AForge.Video;
using AForge.Video.FFMPEG;
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace TagTool
{
    /// <summary>
    /// Holds the whole session in fields: the file list and index, the current frame and its scale,
    /// up to MAX_BOX_NUM boxes for the frame, and a snapshot of the last saved frame for the copy
    /// mode. The constructor reads .\config\config.txt, so the paths, default label and save mode
    /// come from there.
    /// </summary>
    public class TagTool : Form
    {
        //标注文本坐标点
        //imgbox 图像显示控件
        private static int MAX_FREAME_STATE = 50;
        /// <summary>
        /// Capacity of every per-box array (sp, ep, p1 to p4, lable, id_pool and the last_ copies).
        /// MouseDown and MouseClick pull boxNum back to MAX_BOX_NUM - 1, so a 31st box overwrites
        /// slot 29 instead of running past the arrays.
        /// </summary>
        private static int MAX_BOX_NUM = 30;
        /// <summary>
        /// Sliding window of the most recently decoded video frames, oldest at index 0 and newest
        /// at index MAX_FREAME_STATE - 1, that is 49. Slots stay null until that many frames have
        /// been read; file2img picks a slot from how far img_cnt lies behind last_frame_index.
        /// </summary>
        private Bitmap[] videoFrame = new Bitmap[MAX_FREAME_STATE];

        /// <summary>
        /// Instance field initializers cannot read instance fields, so this is static for mid_img,
        /// label_path, dic_path and gt_path below to build on; they take the value it has at
        /// construction, while load_defaultconfig and the target folder menu replace it later.
        /// </summary>
        private static string result_path = @"..\result\"; //默认生成文件夹
        /// <summary>
        /// Size of the view in pixels, matching the 720x480 imgbox. file2img divides the source
        /// size by it: a 1920x1080 frame gives scale_w 2.666... and scale_h 2.25, so a point at
        /// (360, 240) on screen is saved as (960, 540).
        /// </summary>
        private int IMH = 480;
        private int IMW = 720;
        /// <summary>
        /// Reader for videoFile[video_index]. file2img creates it while video_flag is false and
        /// treats a null from readVideo as the end of the video; its FrameCount caps img_cnt in
        /// next_frame and in the video save methods.
        /// </summary>
        private video video;
        /// <summary>
        /// Position in videoFile; file2img moves it on when a video runs out, and once it reaches
        /// videoFile.Length file2img returns a blank frame.
        /// </summary>
        private int video_index = 0;
        private int VP_flag = 0;//0--image , 1--video
        /// <summary>
        /// True once the current reader has returned a frame. While it is false, the next forward
        /// file2img call constructs a new video object for videoFile[video_index].
        /// </summary>
        private bool video_flag = false;
        /// <summary>
        /// Makes the first save build gt_path from result_path and call create_newFloder once;
        /// choosing a new target folder sets it again.
        /// </summary>
        bool First_Save_Flag = true;
        /// <summary>
        /// Every file in the chosen video's folder, with the chosen file swapped to index 0 by
        /// chose_file.
        /// </summary>
        private string[] videoFile;
        /// <summary>
        /// Frame number of the newest frame in videoFrame. Compared with img_cnt, it tells file2img
        /// whether to decode forward or read back from the cache.
        /// </summary>
        private int last_frame_index = 0;

        /// <summary>
        /// Every file in the chosen image's folder, in Directory.GetFiles order; img_cnt indexes it
        /// and save_image_data names its output after imageFile[img_cnt].
        /// </summary>
        private string[] imageFile;
        /// <summary>
        /// Current image index or video frame number. It is shown in frameIndex and is part of the
        /// video output file names, so the save methods read it before next_frame moves it.
        /// </summary>
        private int img_cnt = 0;
        /// <summary>
        /// Default source folder, created by the constructor if missing; the config file and
        /// chose_file replace it with the folder of the chosen file.
        /// </summary>
        private string imagepath = @"..\image_src\";
        /// <summary>
        /// save_frame_seq rebuilds these three from gt_path before use, and the export menu
        /// rebuilds dic_path.
        /// </summary>
        private string mid_img = result_path + @"label\img_view\";
        private string label_path = result_path + @"label\label\";
        private string dic_path = result_path + @"label\dic_list.txt";
        /// <summary>
        /// Folder for the label text files. save, the target folder menu and the export menu set it
        /// to result_path + "label\".
        /// </summary>
        private string gt_path = result_path + @"label\";
        
        /// <summary>
        /// Drawing surface over imgbox.Image. timer1_Tick disposes it and makes a new one for each
        /// fresh copy, so a reference kept elsewhere would point at a disposed object.
        /// </summary>
        Graphics graphic;
        /// <summary>
        /// Unmarked current frame at source size. timer1_Tick draws boxes only on scaled copies of
        /// it, so each tick starts again from the bare frame.
        /// </summary>
        private Bitmap MainP;

        /// <summary>
        /// Start and end corners of each two-point box in view coordinates. The value 1000 in X
        /// marks an unset slot; mouse positions inside the 720x480 view stay below it, and
        /// timer1_Tick tests for it.
        /// </summary>
        private Point[] sp = new Point[MAX_BOX_NUM];
        private Point[] ep = new Point[MAX_BOX_NUM];
        /// <summary>
        /// Latest pointer position while tagging; timer1_Tick draws the open box or the open edge
        /// up to it.
        /// </summary>
        private Point se = new Point() { X = 0, Y = 0 };

        /// <summary>
        /// Default label given to new boxes until another label is confirmed through labeltxt.
        /// </summary>
        private static string LABEL = "###";

        /// <summary>
        /// 1 while the 标注 button shows "标注中"; MouseDown, MouseUp and MouseClick record points only
        /// then.
        /// </summary>
        private short TagFlag = 0;
        /// <summary>
        /// 0 for two-point drag boxes, 1 for four-point click boxes; it decides which mouse
        /// handlers record points, how undo steps back and how the timer draws.
        /// </summary>
        private short ModeFlag = 0;
        /// <summary>
        /// 1 between MouseDown and MouseUp of a two-point drag, while sp[boxNum] is set and
        /// ep[boxNum] is not yet.
        /// </summary>
        private short StartFlag = 0;
        /// <summary>
        /// Text appended for each new box in wordbox; it equals LabelBox.Text only after labeltxt
        /// is clicked to green.
        /// </summary>
        private string default_labelword = LABEL;

        /// <summary>
        /// Also the slot the next box goes into: finished boxes fill slots 0 to boxNum - 1.
        /// </summary>
        private int boxNum = 0;//标注总框数

        //模式（四点）变量
        private Point[] p1 = new Point[MAX_BOX_NUM];
        /// <summary>
        /// p1 to p4 hold the four corners of each box in view coordinates, in the order they are
        /// saved. A drag gives start, (end X, start Y), end, (start X, end Y); a four-point box
        /// takes its clicks in order.
        /// </summary>
        private Point[] p2 = new Point[MAX_BOX_NUM];
        private Point[] p3 = new Point[MAX_BOX_NUM];
        private Point[] p4 = new Point[MAX_BOX_NUM];
        private string[] lable = new string[MAX_BOX_NUM];
        /// <summary>
        /// Box IDs parsed from wordbox in save mode "1" by wordbox_TextChanged; timer1_Tick draws
        /// each at its box's p1 corner.
        /// </summary>
        private int[] id_pool = new int[MAX_BOX_NUM];
        /// <summary>
        /// Corners placed so far in the current four-point box, 0 to 4; it returns to 0 when a box
        /// is finished.
        /// </summary>
        private int clickNum = 0;
        /// <summary>
        /// Read from the config as a string: "1" prefixes each new label with its box index, draws
        /// the IDs and sends video saves to save_frame_seq.
        /// </summary>
        private string SaveModelFlag = "0";
        //同上功能变量
        private int last_flag = 0;
        /// <summary>
        /// last_flag above is 1 while copy mode ("同上") is on, and each save then writes
        /// last_frame_data again; last_boxNum and the fields below snapshot the last frame saved
        /// with it at 0.
        /// </summary>
        private int last_boxNum = 0;
        /// <summary>
        /// Exact text lines written for that frame, rewritten verbatim in copy mode; the
        /// coordinates keep the scale of the frame they were first saved from.
        /// </summary>
        private string last_frame_data = "";
        /// <summary>
        /// boxbox and wordbox text of that frame, put back by load_last_data.
        /// </summary>
        private string last_frame_box = "";
        private string last_frame_word = "";
        /// <summary>
        /// View-coordinate corners of that frame's boxes, copied into p1 to p4 by load_last_data so
        /// the timer shows them.
        /// </summary>
        private Point[] last_p1 = new Point[MAX_BOX_NUM];
        private Point[] last_p2 = new Point[MAX_BOX_NUM];
        private Point[] last_p3 = new Point[MAX_BOX_NUM];
        private Point[] last_p4 = new Point[MAX_BOX_NUM];
        /// <summary>
        /// Highest ID written to kc_inform in this session. save_frame_seq writes a box's row only
        /// when its ID is not below this value, then raises it to that ID.
        /// </summary>
        private int ID = 0;
        /// <summary>
        /// Source pixels per view pixel, set by file2img from each loaded frame; they stay 1 until
        /// a frame is loaded and keep their old values when a file fails to load.
        /// </summary>
        private double scale_w = 1;
        private double scale_h = 1;
        //显示颜色
        Pen whitePen = new Pen(Color.FromArgb(255, 255, 255), 3);//标注框标显示颜色
        Pen lEdgePen = new Pen(Color.FromArgb(255, 0, 0), 2);
        Pen rEdgePen = new Pen(Color.FromArgb(0, 0, 255), 2);
        Pen pathPen = new Pen(Color.FromArgb(0, 255, 0), 1);
        Pen ArrowPen = new Pen(Color.FromArgb(255, 255, 0), 2);
        Pen ctlPen = new Pen(Color.FromArgb(255, 0, 255), 1);
        Pen cursorPen = new Pen(Color.DarkOrchid, 2);
        /// <summary>
        /// The pen timer1_Tick uses for every box outline and in-progress edge.
        /// </summary>
        Pen BoxPen = new Pen(Color.FromArgb(0, 255, 0), 1);

        //背景颜色
        SolidBrush blackBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
        SolidBrush lightWrite = new System.Drawing.SolidBrush(System.Drawing.Color.White);
        SolidBrush lightRed = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
        SolidBrush lightgreen = new System.Drawing.SolidBrush(System.Drawing.Color.Yellow);
        SolidBrush pathYellow = new System.Drawing.SolidBrush(System.Drawing.Color.Yellow);//背景
        SolidBrush pathK = new System.Drawing.SolidBrush(System.Drawing.Color.LightSteelBlue);//背景框
        SolidBrush G_Color = new System.Drawing.SolidBrush(System.Drawing.Color.Goldenrod);
        SolidBrush SrcGreen = new System.Drawing.SolidBrush(System.Drawing.Color.GreenYellow);
        SolidBrush YuanDian = new System.Drawing.SolidBrush(System.Drawing.Color.LightSteelBlue);

        /// <summary>
        /// myFont and bush draw the box IDs in save mode "1".
        /// </summary>
        Font myFont = new Font("宋体", 15, FontStyle.Bold);
        Brush bush = new SolidBrush(Color.Red);
        /// <summary>
        /// Filled from the config; load_defaultconfig replaces it with Environment.UserName when
        /// they differ and rewrites the config.
        /// </summary>
        string UserName = "";

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox imgbox;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 源文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 目标文件ToolStripMenuItem;
        private System.Windows.Forms.Label boxlabel;
        private System.Windows.Forms.TextBox boxbox;
        private System.Windows.Forms.Label wordlabel;
        private System.Windows.Forms.TextBox wordbox;
        private System.Windows.Forms.Button 模式选择;
        private System.Windows.Forms.Button 标注;
        private System.Windows.Forms.Button 保存;
        private System.Windows.Forms.RichTextBox InferTextBox;
        private System.Windows.Forms.Button 撤销;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label poslabel;
        private System.Windows.Forms.ToolStripMenuItem 帮助HToolStripMenuItem;
        private System.Windows.Forms.Button NextBtnFlag;
        private System.Windows.Forms.TextBox LabelBox;
        private System.Windows.Forms.Label labeltxt;
        private System.Windows.Forms.TextBox frameIndex;
        private System.Windows.Forms.Button lastBtn;
        private System.Windows.Forms.Button next1;
        private System.Windows.Forms.ToolStripMenuItem 设置SToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 搜索ToolStripMenuItem;
        private System.Windows.Forms.Label saveModelLabel;
        private System.Windows.Forms.ToolStripMenuItem 数据库DToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 导出ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 导入ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 清空数据库CleanToolStripMenuItem;

        /// <summary>
        /// Order matters: InitializeComponent creates the controls the rest uses, the first picture
        /// gives imgbox an image and graphic a surface before the timer can dispose it, and
        /// load_defaultconfig fills UserName before the welcome message.
        /// </summary>
        public TagTool()
        {
            InitializeComponent();

            // Creates the default folders before the config is read, so they exist even when the
            // config later points elsewhere.
            if (!Directory.Exists(imagepath))
            {
                Directory.CreateDirectory(imagepath);//建立新文件夹
            }

            if (!Directory.Exists(result_path))
            {
                Directory.CreateDirectory(result_path);//建立新文件夹
            }

            // Picks a random file from .\imglibs\back\ as the first picture; that folder must
            // exist and hold at least one image file, or the constructor throws.
            string notFoundpath = @".\imglibs\back\";
            string[] notfoundpng = Directory.GetFiles(notFoundpath);
            Random r = new Random();
            int j = r.Next(0, notfoundpng.Length);
            MainP = new Bitmap(Path.GetFullPath(notfoundpng[j]));
            imgbox.Image = MainP;
            graphic = Graphics.FromImage(imgbox.Image);
            load_defaultconfig();
            // init runs after the config, so the text boxes start empty and all box slots hold the
            // 1000 marker.
            init();
            // Orange marks that no label is confirmed; loading the config may have turned labeltxt
            // gray through LabelBox_TextChanged.
            labeltxt.BackColor = Color.Orange;
            MessageBox.Show("欢迎" + UserName + "用户！");
        }

        /// <summary>
        /// 新建路径
        /// </summary>
        /// <param name="gt_path"></param>
        private void create_newFloder(string gt_path)
        {
            // Creates gt_path if missing. If it exists and the user presses OK, the old folder is
            // renamed to result_path + "label" plus a yyyyMMddHHmmss stamp and an empty one is
            // made; Cancel keeps it, and later saves overwrite files of the same name. The rename
            // target is built from result_path, which is gt_path's parent for every caller here.
            // Any exception only shows a message.
            try
            {
                if (!Directory.Exists(gt_path))
                {
                    Directory.CreateDirectory(gt_path);//建立新文件夹
                }
                else
                {
                    DialogResult dr = MessageBox.Show("已经存在" + gt_path + "文件夹" + "\r\n" + "是否重建数据保存文件夹？", "对话框标题", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (dr == DialogResult.OK)
                    {
                        String yyyyMMddHHmmss = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                        Directory.Move(gt_path, result_path + "label" + yyyyMMddHHmmss + @"\");
                        Directory.CreateDirectory(gt_path);
                    }
                    else
                    {
                    }
                }
            }
            catch
            {
                MessageBox.Show("请选择或修改目标默认路径以及源文件路径！");
            }
        }

        /// <summary>
        /// 导入默认配置文件
        /// </summary>
        public void load_defaultconfig()
        {
            
            // Reads five lines in fixed order, srcPath, resPath, Label, SaveModelFlag and
            // UserName, cutting each prefix by its length without checking it: "srcPath:..\img\"
            // gives "..\img\". A missing line (null) or a line shorter than its prefix throws into
            // the catch, which rewrites the file from the current values; fields read before the
            // failure keep their new values.
            string path = @".\config\config.txt";
            if (File.Exists(path))
            {
                StreamReader sr = new StreamReader(path, Encoding.UTF8);
                try
                {
                    imagepath = sr.ReadLine().Remove(0, "srcPath:".Length);
                    result_path = sr.ReadLine().Remove(0, "resPath:".Length);
                    default_labelword = sr.ReadLine().Remove(0, "Label:".Length);
                    SaveModelFlag = sr.ReadLine().Remove(0, "SaveModelFlag:".Length);
                    UserName = sr.ReadLine().Remove(0, "UserName:".Length);
                    this.InferTextBox.Text = "源文件路径:" + imagepath + "\r\n\r\n目标文件路径：" + result_path;
                    // Setting LabelBox.Text raises LabelBox_TextChanged when the text changes,
                    // which sets default_labelword back to LABEL; the configured label reaches new
                    // boxes only after labeltxt is clicked.
                    this.LabelBox.Text = default_labelword;
                    this.saveModelLabel.Text = "存储模式" + this.SaveModelFlag;
                    sr.Close();
                    // The file is rewritten with full paths when it was written under another user
                    // name or names a result folder that does not exist; the values just read stay
                    // in use, and the folder is not created here.
                    if (UserName != Environment.UserName || !Directory.Exists(result_path))
                    {
                        UserName = Environment.UserName;//重置用户名
                        StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8);
                        sw.WriteLine("srcPath:" + Path.GetFullPath(imagepath));
                        sw.WriteLine("resPath:" + Path.GetFullPath(result_path));
                        sw.WriteLine("Label:" + default_labelword);
                        sw.WriteLine("SaveModelFlag:" + this.SaveModelFlag);
                        sw.WriteLine("UserName:" + Environment.UserName);
                        sw.Flush();
                        sw.Close();
                        MessageBox.Show("      初始化完成!");
                    }

                }
                catch
                {
                    // The reader is closed before the same path is opened for writing.
                    sr.Close();
                    MessageBox.Show("读取配置文件失败！" + "\r\n" + "将重新初始化配置文件！");
                    StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8);
                    sw.WriteLine("srcPath:" + Path.GetFullPath(imagepath));
                    sw.WriteLine("resPath:" + Path.GetFullPath(result_path));
                    sw.WriteLine("Label:" + default_labelword);
                    sw.WriteLine("SaveModelFlag:" + this.SaveModelFlag);
                    sw.WriteLine("UserName:" + Environment.UserName);
                    sw.Flush();
                    sw.Close();
                    MessageBox.Show("      初始化完成!");
                    UserName = Environment.UserName;
                }
            }
            else
            {
                // File.Exists returns false for a folder path, so this branch runs whenever
                // config.txt is missing; CreateDirectory does nothing if .\config\ already exists.
                if (!File.Exists(@".\config\"))
                {
                    MessageBox.Show("初始化config文件");
                    Directory.CreateDirectory(@".\config\");
                    StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8);
                    sw.WriteLine("srcPath:" + Path.GetFullPath(imagepath));
                    sw.WriteLine("resPath:" + Path.GetFullPath(result_path));
                    sw.WriteLine("Label:" + default_labelword);
                    sw.WriteLine("SaveModelFlag:" + this.SaveModelFlag);
                    sw.WriteLine("UserName:" + Environment.UserName);
                    sw.Flush();
                    sw.Close();
                    MessageBox.Show("初始化完成!");
                }
            }
            // Because this runs at the end of every config load, switching to mode "1" in the
            // settings dialog also triggers the connection check.
            if (this.SaveModelFlag == "1")
            {
                check_DataBase();
            }
        }

        private void check_DataBase() 
        {
            // Calls itself again each time the user presses OK after a failure; Cancel returns
            // with the failure shown only in the dialog.
            try 
            {
                DB.DataBase.openDateBase();
            }
            catch
            {
                DialogResult dr = MessageBox.Show("数据库连接失败，请重试！", "对话框标题", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (dr == DialogResult.OK)
                {
                    check_DataBase();
                }
            }
        
        }

        /// <summary>
        /// 初始化标注信息
        /// </summary>
        public void init()
        {
            // Clears the boxes of the current frame; navigation and the normal saves call it after
            // moving, so boxes not saved are dropped. The last_ snapshot is left alone so copy
            // mode carries over, and clearing wordbox raises wordbox_TextChanged.
            boxNum = 0;
            clickNum = 0;
            wordbox.Text = "";
            boxbox.Text = "";
            for (int i = 0; i < MAX_BOX_NUM; i++)
            {
                sp[i] = new Point() { X = 1000, Y = 1000 };
                ep[i] = new Point() { X = 1000, Y = 1000 };
                p1[i] = new Point() { X = 1000, Y = 1000 };//左上
                p2[i] = new Point() { X = 1000, Y = 1000 };//右上
                p3[i] = new Point() { X = 1000, Y = 1000 };//右下
                p4[i] = new Point() { X = 1000, Y = 1000 };//左下
                id_pool[boxNum] = 0;
            }
        }

        public void init_last()
        {
            // Empties the copy-mode snapshot right before a normal save refills it.
            last_boxNum = 0;
            last_frame_data = "";
            last_frame_box = "";
            last_frame_word = "";
            for (int i = 0; i < MAX_BOX_NUM; i++)
            {
                last_p1[i] = new Point() { X = 1000, Y = 1000 };//左上
                last_p2[i] = new Point() { X = 1000, Y = 1000 };//右上
                last_p3[i] = new Point() { X = 1000, Y = 1000 };//右下
                last_p4[i] = new Point() { X = 1000, Y = 1000 };//左下
            }
        }

        public void load_last_data()
        {
            // Copies the snapshot into the working arrays; sp and ep come from p1 and p3 so the
            // two-point timer and undo see complete boxes. Setting wordbox raises
            // wordbox_TextChanged, which refills id_pool in mode "1". Slots from last_boxNum on
            // keep their current values.
            boxNum = last_boxNum;
            wordbox.Text = last_frame_word;
            boxbox.Text = last_frame_box;
            for (int i = 0; i < boxNum; i++)
            {
                sp[i] = new Point() { X = last_p1[i].X, Y = last_p1[i].Y };
                ep[i] = new Point() { X = last_p3[i].X, Y = last_p3[i].Y };
                p1[i] = new Point() { X = last_p1[i].X, Y = last_p1[i].Y };//左上
                p2[i] = new Point() { X = last_p2[i].X, Y = last_p2[i].Y };//右上
                p3[i] = new Point() { X = last_p3[i].X, Y = last_p3[i].Y };//右下
                p4[i] = new Point() { X = last_p4[i].X, Y = last_p4[i].Y };//左下
            }
        }

        /// <summary>
        /// 返回前几级目录
        /// </summary>
        /// <param name="n"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private string BackFile(int n, String path)
        {
            // Callers use n=1 for a file's folder or the working directory's parent, and n=3 to
            // start the target folder dialog three levels above the working directory.
            String tmpPath = path;
            for (int i = 0; i < n; i++)
            {
                // Removes the last n segments, cut at '\\' or '/'. For example, n=1 on
                // C:\a\b\c.jpg gives C:\a\b. A path with fewer separators than n throws, because
                // LastIndexOfAny returns -1.
                int j = tmpPath.LastIndexOfAny(new char[] { '\\', '/' });
                tmpPath = tmpPath.Substring(0, j);
            }
            return tmpPath;
        }

        /// <summary>
        /// 裁剪后几行
        /// </summary>
        /// <param name="n"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private string CutLastFilter(int n, String path, String filter)
        {
            // Cuts at the last filter n times; a filter not found, or found only at index 0,
            // leaves the text as it is. cancelLastStep relies on texts ending in "\r\n": one cut
            // drops that trailing break and a second drops the last line, so "a\r\nb\r\n" becomes
            // "a\r\nb" and then "a".
            String tmpPath = path;
            for (int i = 0; i < n; i++)
            {
                int j = tmpPath.LastIndexOf(filter);
                if (j > 0)
                    tmpPath = tmpPath.Substring(0, j);
                else continue;
            }
            return tmpPath;
        }

        /// <summary>
        /// 绘画矩形
        /// </summary>
        /// <param name="g"></param>
        /// <param name="c"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void drawRectangle(Graphics g, Pen c, Point start, Point end)
        {
            // Draws the axis-aligned box spanned by two opposite corners; they may come in any
            // order, since the four edges join all four corners.
            Point lt = start;
            Point rt = new Point(end.X, start.Y);
            Point rb = end;
            Point lb = new Point(start.X, end.Y);
            g.DrawLine(c, lt, rt);
            g.DrawLine(c, rt, rb);
            g.DrawLine(c, rb, lb);
            g.DrawLine(c, lb, lt);
        }


        public void addImageToVideoFrameQueue(Bitmap bm)
        {
            // Shifts every slot one place toward index 0, dropping the oldest frame, and puts bm
            // in the last slot; with 50 slots that is 49 reference moves per decoded frame.
            for (int i = 0; i < videoFrame.Length - 1; i++)
            {
                videoFrame[i] = videoFrame[i + 1];
            }
            videoFrame[videoFrame.Length - 1] = bm;
        }
        /// <summary>
        /// 由文件读取单帧图像
        /// </summary>
        /// <param name="next_flag"></param>
        /// <returns></returns>
        public Bitmap file2img(int next_flag)
        {
            Bitmap bm;
            // next_flag 1 asks for a forward move and may decode; 0 only reads the cache. In image
            // mode the file at img_cnt is loaded afresh on each call, and the scale follows that
            // file's size.
            if (VP_flag == 0 && img_cnt < imageFile.Length)
            {
                try
                {
                    string path = imageFile[img_cnt];
                    // Drawn from a 32-bit copy: Mono does not draw a 24-bit image shown at its own size.
                    bm = new Bitmap(new Bitmap(Path.GetFullPath(path)));
                    scale_w = (double)bm.Width/IMW;
                    scale_h = (double)bm.Height/IMH;
                }
                catch
                {
                    // A file that cannot be loaded, such as any non-image in the folder, is
                    // replaced by a random picture from .\imglibs\back\; scale_w and scale_h keep
                    // the previous file's values.
                    string notFoundpath = @".\imglibs\back\";
                    string[] notfoundpng = Directory.GetFiles(notFoundpath);
                    Random r = new Random();
                    int j = r.Next(0, notfoundpng.Length);
                    bm = new Bitmap(Path.GetFullPath(notfoundpng[j]));
                    MessageBox.Show("打开文件失败");
                }
            }
            else if (VP_flag == 1 && video_index < videoFile.Length)
            {
                if (next_flag == 1)
                {
                    if (!video_flag)
                    {
                        this.video = new video(videoFile[video_index]);
                    }
                    // Decodes when img_cnt lies past the newest decoded frame, or when img_cnt is
                    // 0, where chose_file and the end-of-video step start a video. Example:
                    // last_frame_index 10 and img_cnt 15 decode frames 11 to 14 into the cache,
                    // then frame 15.
                    if (last_frame_index < img_cnt || img_cnt == 0)
                    {
                        // Frames skipped by a typed frame number are decoded into the cache too,
                        // so the frame read last is frame img_cnt.
                        while (last_frame_index < img_cnt - 1 && (bm = this.video.readVideo()) != null)
                        {
                            addImageToVideoFrameQueue(bm);
                            last_frame_index++;
                        }
                        last_frame_index = img_cnt;
                        bm = this.video.readVideo();
                        if (bm != null)
                        {
                            // Keeps the same reader for later forward calls.
                            video_flag = true;
                            scale_w = (double)bm.Width / IMW;
                            scale_h = (double)bm.Height / IMH;
                            addImageToVideoFrameQueue(bm);                            
                        }
                        else
                        {
                            // End of this video: move to the next file in videoFile from frame 0
                            // and try again; past the last file the final else returns a blank
                            // 720x480 bitmap.
                            video_flag = false;
                            MessageBox.Show("第" + video_index + "视频已处理完" + "\r\n" + videoFile[video_index]);
                            video_index = video_index + 1;
                            img_cnt = 0;
                            last_frame_index = 0;
                            bm = file2img(1);
                        }
                    }
                    else
                    {
                        // Reads back from the cache: the newest frame sits in slot 49, so frame
                        // img_cnt is in slot 49 - (last_frame_index - img_cnt); last_frame_index
                        // 120 and img_cnt 118 give slot 47. A frame further back than the cache
                        // reaches gives slot 0, and img_cnt is reset from last_frame_index.
                        int i = MAX_FREAME_STATE - (last_frame_index - img_cnt) - 1;
                        if (i < 0)
                        {
                            i = 0;
                            img_cnt = last_frame_index - MAX_FREAME_STATE; 
                        }
                        bm = videoFrame[i];
                    }
                }
                else
                {
                    // Backward moves do not decode; they use the same slot arithmetic as the
                    // forward case above.
                    int i = MAX_FREAME_STATE - (last_frame_index - img_cnt) - 1;
                    if (i < 0)
                    {
                        i = 0;
                        img_cnt = last_frame_index - MAX_FREAME_STATE;
                    }
                    bm = videoFrame[i];
                }
            }
            else
            {
                // img_cnt or video_index past the end of its list gives a blank frame at view
                // size.
                bm = new Bitmap(IMW, IMH);
            }
            return bm;
        }


        /// <summary>
        /// 设置鼠标选中图像
        /// </summary>
        /// <param name="diameter"></param>
        /// <param name="flag"></param>
        public void SetCursor(int diameter, int flag)
        {
            // Flag 1 builds a transparent bitmap of diameter + 1 pixels with a green cross 13
            // pixels wide centred in it and makes a cursor from its icon handle; any other flag
            // sets the form's Cursor to null.
            if (flag == 1)
                using (Bitmap map = new Bitmap(diameter + 1, diameter + 1))
                using (Graphics g = Graphics.FromImage(map))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.Clear(Color.FromArgb(0, 0, 0, 0));
                    g.TranslateTransform(diameter / 2, diameter / 2);
                    g.DrawLine(Pens.Green, -6, 0, 6, 0);
                    g.DrawLine(Pens.Green, 0, -6, 0, 6);
                    this.Cursor = new Cursor(map.GetHicon());
                }
            else
                this.Cursor = null;
        }

        /// <summary>
        /// 存储数据,根据不同类型的数据存储方式不同
        /// </summary>
        public void save_image_data()
        {
            //保存标注到txt文件
            string fileFullName = gt_path + Path.GetFileNameWithoutExtension(imageFile[img_cnt]) + ".txt";
            // Writes gt_path + image base name + ".txt", replacing an earlier file; the name is
            // taken before img_cnt moves, so it names the frame being saved.
            StreamWriter cc = new StreamWriter(fileFullName,false,System.Text.Encoding.UTF8);
            // Normal save: one line per box of eight scaled integers and the label on the same
            // line of wordbox. Example: p1 (100,50) with scale 2 starts the line "200,100";
            // wordbox "a\r\nb\r\n" splits to "a", "b" and an empty tail, and box i takes line i.
            if(last_flag == 0)
            {
                string[] label_word = Regex.Split(wordbox.Text, "\r\n");
                // The snapshot is rebuilt from this frame before next_frame and init clear the
                // working state, so copy mode can repeat it on the following frame.
                init_last();
                last_frame_box = boxbox.Text;
                last_frame_word = wordbox.Text;
                last_boxNum = boxNum;
                String rectData;
                for (int i = 0; i < boxNum; i++)
                {
                    rectData = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}", (int)(p1[i].X*scale_w), (int)(p1[i].Y * scale_h),
                                                                        (int)(p2[i].X * scale_w), (int)(p2[i].Y * scale_h),
                                                                        (int)(p3[i].X * scale_w), (int)(p3[i].Y * scale_h),
                                                                        (int)(p4[i].X * scale_w), (int)(p4[i].Y * scale_h),
                                                                        label_word[i]);
                    last_frame_data = last_frame_data + rectData + "\r\n";
                    last_p1[i] = new Point() { X = p1[i].X, Y = p1[i].Y };
                    last_p2[i] = new Point() { X = p2[i].X, Y = p2[i].Y };
                    last_p3[i] = new Point() { X = p3[i].X, Y = p3[i].Y };
                    last_p4[i] = new Point() { X = p4[i].X, Y = p4[i].Y };
                    cc.WriteLine(rectData);
                }
                next_frame();
            }
            else
            {
                // Copy mode: writes the snapshot lines under this frame's name, then advances
                // without init, so the copied boxes stay on screen and in the arrays for the next
                // save. At the last image img_cnt stays put and the same frame is shown again.
                load_last_data();
                cc.Write(last_frame_data);
                if (img_cnt < imageFile.Length - 1)
                {
                    img_cnt = img_cnt + 1;
                }
                else
                {
                    img_cnt = imageFile.Length - 1;
                }
                frameIndex.Text = img_cnt.ToString();
                MainP = file2img(1);
                imgbox.Image = MainP;
            }
            cc.Flush();
            cc.Close();
        }


        public void save_frame_data()
        {
            // Same as save_image_data for a video frame: the file is named after the video and the
            // frame number, so clip.mp4 at frame 42 gives clip_42.txt in gt_path.
            string fileFullName = gt_path + Path.GetFileNameWithoutExtension(videoFile[video_index]) + "_" + img_cnt + ".txt";
            StreamWriter cc = new StreamWriter(fileFullName, false, System.Text.Encoding.UTF8);
            if (last_flag == 0)
            {
                string[] label_word = Regex.Split(wordbox.Text, "\r\n");
                init_last();
                last_frame_box = boxbox.Text;
                last_frame_word = wordbox.Text;
                last_boxNum = boxNum;
                String rectData;

                for (int i = 0; i < boxNum; i++)
                {
                    rectData = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}", (int)(p1[i].X * scale_w), (int)(p1[i].Y * scale_h),
                                                                       (int)(p2[i].X * scale_w), (int)(p2[i].Y * scale_h),
                                                                       (int)(p3[i].X * scale_w), (int)(p3[i].Y * scale_h),
                                                                       (int)(p4[i].X * scale_w), (int)(p4[i].Y * scale_h),
                                                                       label_word[i]);
                    last_frame_data = last_frame_data + rectData + "\r\n";
                    last_p1[i] = new Point() { X = p1[i].X, Y = p1[i].Y };
                    last_p2[i] = new Point() { X = p2[i].X, Y = p2[i].Y };
                    last_p3[i] = new Point() { X = p3[i].X, Y = p3[i].Y };
                    last_p4[i] = new Point() { X = p4[i].X, Y = p4[i].Y };
                    cc.WriteLine(rectData);
                }
                next_frame();
            }
            else
            {
                load_last_data();
                cc.Write(last_frame_data);
                // FrameCount - 1 caps the step; a FrameCount of 0 gives -1, which the next check
                // raises to 0.
                if (img_cnt < this.video.FrameCount-1)
                {
                    img_cnt = img_cnt + 1;
                }
                else
                {
                    img_cnt = (int)this.video.FrameCount - 1;
                }
                if (img_cnt < 0)
                    img_cnt = 0;
                frameIndex.Text = img_cnt.ToString();
                MainP = file2img(1);
                imgbox.Image = MainP;
            }
            cc.Flush();
            cc.Close();
        }


        public void save_frame_seq()
        {
            // Mode "1" video save: label files go to gt_path + "label\", the view jpg to
            // "img_view\", and each box's wordbox line must read "ID,text".
            mid_img = gt_path + @"img_view\";
            label_path = gt_path + @"label\";
            dic_path = gt_path + @"dic_list.txt";

            if (!Directory.Exists(mid_img))
            {
                Directory.CreateDirectory(mid_img);//建立新文件夹
            }
            if (!Directory.Exists(label_path))
            {
                Directory.CreateDirectory(label_path);//建立新文件夹
            }
            string fileFullName = label_path + Path.GetFileNameWithoutExtension(videoFile[video_index]) + "_" + img_cnt + ".txt";
            StreamWriter cc = new StreamWriter(fileFullName, false, System.Text.Encoding.UTF8);
            if (last_flag == 0)
            {
                string[] label_word = Regex.Split(wordbox.Text, "\r\n");
                init_last();
                last_frame_box = boxbox.Text;
                last_frame_word = wordbox.Text;
                last_boxNum = boxNum;

                string img_fileFullName = mid_img + Path.GetFileNameWithoutExtension(videoFile[video_index]) + "_" + img_cnt + ".jpg";
                String rectData;
                // cache_ID restores ID if a line fails to parse, so the next save compares against
                // the value from before this save.
                int cache_ID =ID;
                bool row_saved = false;
                for (int i = 0; i < boxNum; i++)
                {
                    try
                    {
                        String[] label_info = Regex.Split(label_word[i], ",");
                        String ID_flag = label_info[0];
                        String label_txt = label_info[1];

                        // A row is written only for IDs not below ID, so IDs must rise or repeat
                        // across boxes and frames. Example: with ID 3, "5,cat" deletes row 5,
                        // inserts id 5 with this frame number, "cat" and the jpg path, and sets ID
                        // to 5; a later "4,dog" still gets its text line but no row.
                        if (ID <= Convert.ToInt32(ID_flag))
                        {
                            ID = Convert.ToInt32(ID_flag);
                            String Query = "DELETE FROM kc_inform WHERE id =" + ID;
                            DB.DataBase.ExecuteSqlite(Query);
                            // Single quotes are doubled so the label and the path stay inside
                            // their SQL string literals.
                            Query = string.Format("INSERT INTO kc_inform(id,index_img,word,url) VALUES ({0},{1},'{2}','{3}')", ID, img_cnt, label_txt.Replace("'", "''"), img_fileFullName.Replace("'", "''"));
                            DB.DataBase.ExecuteSqlite(Query);
                            row_saved = true;
                        }

                        // The ninth field here is the ID, not the label text; the text is stored
                        // only in kc_inform.
                        rectData = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}", (int)(p1[i].X * scale_w), (int)(p1[i].Y * scale_h),
                                                                           (int)(p2[i].X * scale_w), (int)(p2[i].Y * scale_h),
                                                                           (int)(p3[i].X * scale_w), (int)(p3[i].Y * scale_h),
                                                                           (int)(p4[i].X * scale_w), (int)(p4[i].Y * scale_h),
                                                                           ID_flag);
                        last_frame_data = last_frame_data + rectData + "\r\n";
                        last_p1[i] = new Point() { X = p1[i].X, Y = p1[i].Y };
                        last_p2[i] = new Point() { X = p2[i].X, Y = p2[i].Y };
                        last_p3[i] = new Point() { X = p3[i].X, Y = p3[i].Y };
                        last_p4[i] = new Point() { X = p4[i].X, Y = p4[i].Y };
                        cc.WriteLine(rectData);
                    }
                    catch 
                    {
                        // A line without a comma, or with a non-numeric ID, stops the loop: later
                        // boxes are not written, but rows and lines already written for earlier
                        // boxes stay, and next_frame still runs.
                        ID = cache_ID;
                        MessageBox.Show("第" + i + "行label数据格式有问题：" + label_word[i] + "\r\n" + "请修改正确再次保存！");
                        break;
                    }
                }
                // The view image is written whenever a kc_inform row was written, so the url
                // stored in kc_inform points to an existing jpg.
                if (row_saved)
                {
                    // Saves what imgbox shows: while tagging it is the timer's 720x480 copy with
                    // the boxes drawn on it, otherwise MainP at source size.
                    imgbox.Image.Save(Path.GetFullPath(img_fileFullName), ImageFormat.Jpeg);
                }
                next_frame();
            }
            else
            {
                // Copy mode as in save_frame_data; it writes no jpg and no rows.
                load_last_data();
                cc.Write(last_frame_data);
                if (img_cnt < this.video.FrameCount-1)
                {
                    img_cnt = img_cnt + 1;
                }
                else
                {
                    img_cnt = (int)this.video.FrameCount - 1;
                }
                if (img_cnt < 0)
                    img_cnt = 0;
                frameIndex.Text = img_cnt.ToString();
                MainP = file2img(1);
                imgbox.Image = MainP;
            }
            cc.Flush();
            cc.Close();
        }

        public void save()
        {
            // The first save of a session, or the first after a new target folder, creates or
            // renews gt_path through create_newFloder.
            if (First_Save_Flag)
            {
                gt_path = result_path + @"label\";
                create_newFloder(gt_path);
                First_Save_Flag = false;
            }
            // SaveModelFlag comes from the config file as a string. "0" writes text files only,
            // "1" also writes video frames to the database, and images in that mode, or any other
            // value, save nothing.
            if (SaveModelFlag == "0")
            {
                if (VP_flag == 0)
                {
                     save_image_data();
                }
                else
                {
                    save_frame_data();
                }
            }
            else if(SaveModelFlag == "1" && VP_flag == 1)
            {
                save_frame_seq();
            }
            else
            {
                MessageBox.Show("该模式待开发，请转到设置，选择合适模式！");
            }

        }

        private void 模式选择_Click(object sender, EventArgs e)
        {
            // Toggles ModeFlag by the button's own text, which starts as "模式(两点)".
            if (模式选择.Text == "模式(两点)")
            {
                this.模式选择.Text = "模式(四点)";
                ModeFlag = 1;
            }
            else
            {
                this.模式选择.Text = "模式(两点)";
                ModeFlag = 0;
            }
        }

        /// <summary>
        /// 处理上一张
        /// </summary>
        public void last_frame()
        {
            // Steps back one frame or image, stopping at 0, and reads with next_flag 0 so a video
            // frame comes from the cache. Errors while loading are ignored, and init drops the
            // unsaved boxes.
            if (img_cnt > 0)
            {
                img_cnt = img_cnt - 1;
            }
            else
            {
                img_cnt = 0;
            }
            try
            {
                frameIndex.Text = img_cnt.ToString();
                MainP = file2img(0);
                imgbox.Image = MainP;
            }
            catch
            {
            }
            init();
        }
        //私有函数  
        private bool find_source_file()
        {
            // Only when nothing has been chosen in image mode: opens the first file of imagepath
            // through chose_file and returns true, so next_frame shows that file without stepping
            // past it. An empty imagepath folder makes files[0] throw.
            if (imageFile == null && VP_flag == 0)
            {
                string[] files = Directory.GetFiles(imagepath);
                chose_file(files[0]);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 处理下一张
        /// </summary>
        public void next_frame()
        {
            // Steps forward, capped at the last image or at FrameCount - 1: with 10 images and
            // img_cnt 9 it stays 9 and reloads that image. It always ends in init, so boxes not
            // saved are dropped.
            if(!find_source_file())
            {
                if (VP_flag == 0)
                {
                    if (img_cnt < imageFile.Length - 1)
                    {
                        img_cnt = img_cnt + 1;
                    }
                    else
                    {
                        img_cnt = imageFile.Length - 1;
                    }
                    if (img_cnt < 0)
                        img_cnt = 0;
                }
                else
                {
                    if (img_cnt < this.video.FrameCount-1)
                    {
                        img_cnt = img_cnt + 1;
                    }
                    else
                    {
                        img_cnt = (int)this.video.FrameCount - 1;
                    }
                    if (img_cnt < 0)
                        img_cnt = 0;
                }
                frameIndex.Text = img_cnt.ToString();
                MainP = file2img(1);
                imgbox.Image = MainP;
            }
            init();
        }

        /// <summary>
        /// 快捷键设置
        /// </summary>
        private void TagTool_KeyDown(object sender, KeyEventArgs e)
        {
            
            // KeyPreview is set, so these keys reach the form even when a text box has focus; Up
            // and Down move between frames, Ctrl+S saves and Ctrl+Z undoes the last step.
            if (e.KeyCode == Keys.Up)
            {
                //上一张
                last_frame();
            }
            else if (e.KeyCode == Keys.Down)
            {
                //下去一张
                next_frame();
            }
            else if (e.Control && e.KeyCode == Keys.S)
            {
                //保存文件
                save();
            }
            else if (e.Control && e.KeyCode == Keys.Z)
            {
                cancelLastStep();
            }
        }

        private void 撤销_Click(object sender, EventArgs e)
        {
            cancelLastStep(); 
        }
        
        private void cancelLastStep() 
        {
            // Undoes one step of box work; the two caches hold the texts without their trailing
            // "\r\n", ready for a second cut that removes the last line.
            bool init_flag = false;
            string wordbox_cache = CutLastFilter(1, wordbox.Text, "\r\n");
            string boxbox_cache = CutLastFilter(1, boxbox.Text, "\r\n");
            if (ModeFlag == 0)
            {
                // Two-point mode with no drag open: the last finished box leaves the count, both
                // texts and its slot. Example: boxNum 2 and wordbox "a\r\nb\r\n" give boxNum 1 and
                // "a\r\n". Undo at boxNum 0 goes to -1 and ends in a full init.
                switch (StartFlag) 
                {
                    case 0:
                        {
                            boxNum = boxNum - 1;
                            if (boxNum <= 0)
                            {
                                if (boxNum < 0)
                                {
                                    init_flag = true;
                                }
                                boxNum = 0;
                                wordbox.Text = "";
                                boxbox.Text = "";
                            }
                            else
                            {
                                wordbox.Text = CutLastFilter(1, wordbox_cache, "\r\n") + "\r\n";
                                boxbox.Text = CutLastFilter(1, boxbox_cache, "\r\n") + "\r\n";
                            }
                            sp[boxNum] = new Point() { X = 1000, Y = 1000 };
                            ep[boxNum] = new Point() { X = 1000, Y = 1000 };
                            p1[boxNum] = new Point() { X = 1000, Y = 1000 };
                            p2[boxNum] = new Point() { X = 1000, Y = 1000 };
                            p3[boxNum] = new Point() { X = 1000, Y = 1000 };
                            p4[boxNum] = new Point() { X = 1000, Y = 1000 };
                            id_pool[boxNum] = 0;
                        }
                        break;
                    // During a drag only the start corner is cleared.
                    case 1:
                        {
                            sp[boxNum] = new Point() { X = 1000, Y = 1000 };
                        }
                        break;

                    default:
                        break;
                }
            }
            else
            {
                // Four-point mode: clickNum 0 means the last box is finished; it goes back to
                // three corners by clearing p4, and clickNum ends at 3 after the decrement below,
                // so the next click places its fourth corner again and re-adds its text lines.
                // Cases 1 to 4 clear the corner just placed; from clickNum 1 the count drops to 0,
                // so a further undo reaches the previous box.
                switch (clickNum) 
                {
                    case 0:
                        boxNum = boxNum - 1;
                        clickNum = 4;
                        if (boxNum <= 0)
                        {
                            if (boxNum < 0)
                            {
                                init_flag = true;
                            }
                            boxNum = 0;
                            wordbox.Text = "";
                            boxbox.Text = "";
                        }
                        else 
                        {
                            wordbox.Text = CutLastFilter(1, wordbox_cache, "\r\n") + "\r\n";
                            boxbox.Text = CutLastFilter(1, boxbox_cache, "\r\n") + "\r\n";
                        }
                        p4[boxNum] = new Point() { X = 1000, Y = 1000 };
                        id_pool[boxNum] = 0;
                        break;
                    case 1:
                        p1[boxNum] = new Point() { X = 1000, Y = 1000 };
                        break;
                    case 2:
                        p2[boxNum] = new Point() { X = 1000, Y = 1000 };
                        break;
                    case 3:
                        p3[boxNum] = new Point() { X = 1000, Y = 1000 };
                        break;
                    case 4:
                        p4[boxNum] = new Point() { X = 1000, Y = 1000 };
                        break;

                    default:
                        break;
                }
                clickNum = clickNum - 1;
            }
            if (init_flag)
            {
                init();
            }   
        }


        private void frameIndex_KeyDown(object sender, KeyEventArgs e)
        {

            // Enter jumps to the typed number: img_cnt is set one below it and next_frame steps
            // up, so typing 15 shows frame 15, capped as in next_frame. Text that is not a number
            // makes Convert.ToInt32 throw.
            if (e.KeyCode == Keys.Return)
            {
                img_cnt = Convert.ToInt32(frameIndex.Text)-1;
                next_frame();
            }
        }

        private void lastBtn_Click(object sender, EventArgs e)
        {

            //上一张
            last_frame();
        }

        private void next1_Click(object sender, EventArgs e)
        {
            //下一张
            next_frame();
        }

        private void NextBtnFlag_Click(object sender, EventArgs e)
        {
            // Turning copy mode on shows the snapshot on the current frame at once; turning it off
            // leaves the boxes in place.
            if (NextBtnFlag.Text == "同上")
            {
                last_flag = 1;
                NextBtnFlag.Text = "取消";
                NextBtnFlag.BackColor = Color.Red;
                load_last_data();
            }
            else
            {
                last_flag = 0;
                NextBtnFlag.Text = "同上";
                NextBtnFlag.BackColor = Color.Transparent;
            }
        }

        private void chose_file(string FileName) 
        {
            // Resets the position, then sets the mode by extension. The list is every file in the
            // chosen file's folder, so in image mode work starts at the folder's first file, not
            // necessarily the one chosen.
            img_cnt = 0;
            video_index = 0;
            // A newly chosen video is opened afresh instead of reading on from the one open before.
            video_flag = false;
            String exten = Path.GetExtension(FileName);
            // The extension test is case-sensitive: ".JPG" or ".PNG" falls to the last branch,
            // which also uses image mode but shows a message.
            if (exten == ".jpg" || exten == ".png" || exten == ".jpeg" || exten == ".JPEG")
            {
                VP_flag = 0;
                imagepath = BackFile(1, FileName);//获得上一级目录路径
                imageFile = Directory.GetFiles(imagepath);
            }
            else if (exten == ".mp4" || exten == ".mkv" || exten == ".avi")
            {
                VP_flag = 1;
                imagepath = BackFile(1, FileName);//获得上一级目录路径
                videoFile = Directory.GetFiles(imagepath);
                // Swaps the chosen video into index 0 so it is processed first; index 0 itself
                // needs no swap, so the loop starts at 1.
                for (int i = 1; i < videoFile.Length; i++)
                {
                    if (videoFile[i] == FileName)
                    {
                        videoFile[i] = videoFile[0];
                        videoFile[0] = FileName;
                    }
                }
                MessageBox.Show("你选择了处理视频!");
            }
            else
            {
                VP_flag = 0;
                imagepath = BackFile(1, FileName);//获得上一级目录路径
                imageFile = Directory.GetFiles(imagepath);
                MessageBox.Show("默认处理图片!");
            }

            this.InferTextBox.Text = "源文件路径:" + imagepath + "\r\n" + "目标文件路径：" + result_path;

            frameIndex.Text = img_cnt.ToString();
            // Loads the first frame; for a video this constructs the reader, since video_flag was
            // cleared above.
            MainP = file2img(1);
            imgbox.Image = MainP;
        }

        private void 源文件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String fullpath;
            OpenFileDialog ofd = new OpenFileDialog();
            // The dialog opens in the parent of the working directory.
            fullpath = Directory.GetCurrentDirectory();
            fullpath = BackFile(1, fullpath);//获得上一级目录路径
            ofd.InitialDirectory = fullpath;//视频所在目录
            ofd.Filter = "图像文件(*.JPG)|*.JPG;*.JPEG;*.PNG|" + "视频(*.mp4)|*.mp4;*.mkv;*.avi" + "|所有文件(*.*)|*.*";
            if (ofd.ShowDialog(this) == DialogResult.OK)
            {
                img_cnt = 0;
                video_index = 0;
                string str = ofd.FileName;
                chose_file(str);
            }
        }

        private void 目标文件ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String fullpath;
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();//选择文件夹
            folderBrowserDialog.Description = "请选择文件路径";
            fullpath = Directory.GetCurrentDirectory();
            fullpath = BackFile(3, fullpath);//获得上一级目录路径
            folderBrowserDialog.SelectedPath = fullpath;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                String folderPath = folderBrowserDialog.SelectedPath;
                // The result path from the folder dialog has no trailing backslash, so one is
                // added here: the default result_path ends in one, and save and export append
                // "label\" to it.
                result_path = folderPath + @"\";
                this.InferTextBox.Text = "源文件路径:" + imagepath + "\r\n" + "\r\n" + "目标文件路径：" + result_path;
                gt_path = result_path + @"label\";
                // create_newFloder runs now, and First_Save_Flag makes the next save run it again
                // for the same folder.
                First_Save_Flag = true;
                create_newFloder(gt_path);
            }
        }

        private void TagTool_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Marks the arrow keys as input keys so they reach TagTool_KeyDown instead of moving
            // focus between controls.
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                e.IsInputKey = true;
        }

        private void 保存_Click(object sender, EventArgs e)
        {
            save();
        }

        private void 标注_Click(object sender, EventArgs e)
        {
            //是否启动标注
            if (标注.Text == "开始标注")
            {
                // Tagging on starts timer1, which redraws the boxes every 50 ms; tagging off stops
                // it, so the view keeps the last copy drawn.
                this.标注.Text = "标注中";
                TagFlag = 1;
                timer1.Enabled = true;
            }
            else
            {
                this.标注.Text = "开始标注";
                TagFlag = 0;
                timer1.Enabled = false;
            }
        }

        private void imgbox_MouseEnter(object sender, EventArgs e)
        {
            if (TagFlag == 1)
            {
                // The cross cursor appears only when tagging was on as the pointer entered.
                SetCursor(20, 1);
            }
            poslabel.Visible = true;
        }

        private void imgbox_MouseLeave(object sender, EventArgs e)
        {
            SetCursor(20, 0);
            poslabel.Visible = false;
        }

        private void imgbox_MouseDown(object sender, MouseEventArgs e)
        {
            // Starts a two-point box at the pointer. With MAX_BOX_NUM boxes done, boxNum is pulled
            // back to 29 so the new box overwrites the last slot.
            if (TagFlag == 1 && StartFlag == 0 && ModeFlag == 0)
            {
                StartFlag = 1;
                if (boxNum >= MAX_BOX_NUM)
                {
                    boxNum = MAX_BOX_NUM - 1;
                }
                sp[boxNum] = new Point() { X = e.X, Y = e.Y };
                se = new Point() { X = e.X, Y = e.Y };
            }
        }

        private void imgbox_MouseUp(object sender, MouseEventArgs e)
        {
            if (TagFlag == 1 && StartFlag == 1 && ModeFlag == 0)
            {
                // Finishes the drag: the corners are built from the start and end points, and
                // boxbox gets both points in source pixels. In mode "1" the label line starts with
                // the box index as its ID, so the third box reads "2," followed by the default
                // label.
                ep[boxNum] = new Point() { X = e.X, Y = e.Y };
                p1[boxNum] = new Point() { X = sp[boxNum].X, Y = sp[boxNum].Y };
                p2[boxNum] = new Point() { X = ep[boxNum].X, Y = sp[boxNum].Y };
                p3[boxNum] = new Point() { X = ep[boxNum].X, Y = ep[boxNum].Y };
                p4[boxNum] = new Point() { X = sp[boxNum].X, Y = ep[boxNum].Y };
                this.boxbox.Text = this.boxbox.Text + "(" + (int)(sp[boxNum].X * scale_w) + "," + (int)(sp[boxNum].Y * scale_h) + ")" + "(" + (int)(ep[boxNum].X * scale_w) + "," + (int)(ep[boxNum].Y * scale_h) + ")" + "\r\n";
                if (SaveModelFlag == "1")
                {
                    wordbox.Text = wordbox.Text + boxNum + "," + default_labelword + "\r\n";
                }
                else {
                    wordbox.Text = wordbox.Text + default_labelword + "\r\n";
                }
                StartFlag = 0;
                boxNum++;
            }
        }

        private void imgbox_MouseClick(object sender, MouseEventArgs e)
        {
            // Four-point mode: each click places the next corner; MouseDown and MouseUp record
            // nothing in this mode.
            if (TagFlag == 1 && ModeFlag == 1)
            {
                if (clickNum < 4)
                    clickNum++;
                // Once MAX_BOX_NUM is reached, the last slot is reused from the first click on.
                if (boxNum >= MAX_BOX_NUM)
                {
                    MessageBox.Show("boxNum is larger than MaxLimit");
                    boxNum = MAX_BOX_NUM - 1;
                }
                switch (clickNum)
                {
                    case 1:
                        p1[boxNum] = new Point() { X = e.X, Y = e.Y };
                        break;
                    case 2:
                        p2[boxNum] = new Point() { X = e.X, Y = e.Y };
                        break;
                    case 3:
                        p3[boxNum] = new Point() { X = e.X, Y = e.Y };
                        break;
                    case 4:
                        p4[boxNum] = new Point() { X = e.X, Y = e.Y };
                        break;
                    default:
                        break;
                }
                if (clickNum == 4)
                {
                    // The fourth click finishes the box: sp and ep take p1 and p3 so undo and copy
                    // mode treat it like a drag box, and boxbox gets all four corners in source
                    // pixels.
                    clickNum = 0;

                    sp[boxNum] = new Point() { X = p1[boxNum].X, Y = p1[boxNum].Y };
                    ep[boxNum] = new Point() { X = p3[boxNum].X, Y = p3[boxNum].Y };
                    this.boxbox.Text = this.boxbox.Text
                                    + "(" + (int)(p1[boxNum].X * scale_w) + "," + (int)(p1[boxNum].Y * scale_h) + ")"
                                    + "(" + (int)(p2[boxNum].X * scale_w) + "," + (int)(p2[boxNum].Y * scale_h) + ")"
                                    + "(" + (int)(p3[boxNum].X * scale_w) + "," + (int)(p3[boxNum].Y * scale_h) + ")"
                                    + "(" + (int)(p4[boxNum].X * scale_w) + "," + (int)(p4[boxNum].Y * scale_h) + ")\r\n";
                    if (SaveModelFlag == "1")
                    {
                        wordbox.Text = wordbox.Text + boxNum + "," + default_labelword + "\r\n";
                    }
                    else {
                        wordbox.Text = wordbox.Text + default_labelword + "\r\n";
                    }
                    boxNum++;
                }
            }
        }

        private void imgbox_MouseMove(object sender, MouseEventArgs e)
        {
            // se follows the pointer only while tagging; poslabel shows the pointer in source
            // pixels, so (100, 50) with scale 2 reads "(200,100)".
            if (TagFlag == 1)
            {
                poslabel.Visible = true;
                se = new Point() { X = e.X, Y = e.Y };
            }
            this.poslabel.Text = "(" + (int)(e.X * scale_w) + "," + (int)(e.Y * scale_h) + ")";
            poslabel.Location = new Point(e.X + 25, e.Y + 20);
        }

        private void labeltxt_MouseClick(object sender, MouseEventArgs e)
        {
            // Green confirms LabelBox.Text as the label for new boxes; clicking again returns to
            // LABEL and orange. Boxes already made keep their text.
            if (labeltxt.BackColor != Color.Green)
            {
                labeltxt.BackColor = Color.Green;
                default_labelword = LabelBox.Text;
            }
            else
            {
                labeltxt.BackColor = Color.Orange;
                default_labelword = LABEL;
            }
        }

        private void LabelBox_TextChanged(object sender, EventArgs e)
        {
            ///未确认
            labeltxt.BackColor = Color.Gray;
            // Any edit unconfirms the label: gray, and new boxes get LABEL until labeltxt is
            // clicked.
            default_labelword = LABEL;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Each tick starts from a fresh 720x480 copy of the frame, so boxes from earlier ticks
            // do not stay on the image. The copy and graphics of the tick before are released.
            Image last_image = imgbox.Image;
            Bitmap bitmap = new Bitmap(MainP, IMW,IMH);
            this.imgbox.Image = bitmap;
            graphic.Dispose();
            graphic = Graphics.FromImage(imgbox.Image);
            // On the first tick imgbox still holds MainP itself, which must stay alive as the
            // source of every later copy.
            if (last_image != MainP)
                last_image.Dispose();
            if (ModeFlag == 0)
            {
                // Runs one past boxNum so the box being dragged, which is not yet counted, can be
                // drawn live up to the pointer, but not past the arrays once MAX_BOX_NUM are drawn.
                for (int box_n = 0; box_n < boxNum + 1 && box_n < MAX_BOX_NUM; box_n++)
                {
                    // Finished boxes are drawn from p1 to p4, with their ID in mode "1".
                    if (box_n < boxNum)
                    {
                        graphic.DrawLine(BoxPen, p1[box_n], p2[box_n]);
                        graphic.DrawLine(BoxPen, p2[box_n], p3[box_n]);
                        graphic.DrawLine(BoxPen, p3[box_n], p4[box_n]);
                        graphic.DrawLine(BoxPen, p4[box_n], p1[box_n]);
                        if (SaveModelFlag == "1")
                        {
                            graphic.DrawString(id_pool[box_n].ToString(), myFont, bush, p1[box_n].X, p1[box_n].Y);
                        }
                    }
                    else
                    {
                        // At slot boxNum there is nothing to draw unless a drag is open, in which
                        // case the box runs from the start corner to the pointer.
                        if (StartFlag == 0 && (sp[box_n].X == 1000 || ep[box_n].X == 1000))
                        {
                            break;
                        }
                        else if (StartFlag == 1 && ep[box_n].X == 1000)
                        {
                            drawRectangle(graphic, BoxPen, sp[box_n], se);
                            break;
                        }
                    }
                }
            }
            else
            {
                // Four-point mode walks the slots in order and stops at the first unset corner,
                // drawing the placed edges and one edge to the pointer. Example: with p1 and p2 of
                // a box set, it draws p1 to p2 and p2 to the pointer.
                for (int box_n = 0; box_n < boxNum + 1 && box_n < MAX_BOX_NUM; box_n++)
                {
                    if (p1[box_n].X == 1000)
                    {
                        break;
                    }
                    else if (p2[box_n].X == 1000)
                    {
                        graphic.DrawLine(BoxPen, p1[box_n], se);
                        break;
                    }
                    else if (p3[box_n].X == 1000)
                    {
                        graphic.DrawLine(BoxPen, p1[box_n], p2[box_n]);
                        graphic.DrawLine(BoxPen, p2[box_n], se);
                        break;
                    }
                    else if (p4[box_n].X == 1000)
                    {
                        graphic.DrawLine(BoxPen, p1[box_n], p2[box_n]);
                        graphic.DrawLine(BoxPen, p2[box_n], p3[box_n]);
                        graphic.DrawLine(BoxPen, p3[box_n], se);
                        break;
                    }
                    else
                    {
                        graphic.DrawLine(BoxPen, p1[box_n], p2[box_n]);
                        graphic.DrawLine(BoxPen, p2[box_n], p3[box_n]);
                        graphic.DrawLine(BoxPen, p3[box_n], p4[box_n]);
                        graphic.DrawLine(BoxPen, p4[box_n], p1[box_n]);
                        if (SaveModelFlag == "1")
                        {
                            graphic.DrawString(id_pool[box_n].ToString(), myFont, bush, p1[box_n].X, p1[box_n].Y);
                        }
                    }
                }
            }
            // Paints at once, after the boxes are drawn onto the new image.
            imgbox.Refresh();//刷新画板
        }

        private void 设置SToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // After the settings dialog closes the config file is read again, so new paths, label
            // and save mode take effect.
            设置Form ss = new 设置Form();
            ss.ShowDialog();
            load_defaultconfig();
        }

        private void 搜索ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens FormSearch without blocking this form.
            FormSearch ss = new FormSearch();
            ss.Show();
        }

        private void wordbox_TextChanged(object sender, EventArgs e)
        {
            // Mode "1": parses each "ID,text" line into id_pool, so edited IDs show on the boxes.
            // The text after the final "\r\n" is skipped; a malformed line stops the parse,
            // leaving earlier entries updated and later ones as they were. Example:
            // "0,###\r\n7,cat\r\n" sets id_pool[0] to 0 and id_pool[1] to 7.
            if (SaveModelFlag == "1")
            {
                try 
                {
                    string[] label_word = Regex.Split(this.wordbox.Text, "\r\n");
                    for (int i = 0; i < label_word.Length - 1; i++)
                    {
                        String[] label_info = Regex.Split(label_word[i], ",");
                        int ID_flag = Convert.ToInt32(label_info[0]);
                        String label_txt = label_info[1];

                        id_pool[i] = ID_flag;
                    }
                }
                catch { 
                
                }
            }
        }

        private void 导出ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            //查询数据库
            string Query = string.Format(@"SELECT * from {0} order by id", "kc_inform");
            // Exports every kc_inform row, ordered by id, as "id,word,url,index_img" lines to
            // dic_list.txt under gt_path, replacing that file. The import reads the same four
            // fields, so a word or url containing a comma gives more than four fields and that
            // line is skipped on import.
            DataTable dataTable = DB.DataBase.GetDataTable(System.Data.CommandType.Text, Query);
            gt_path = result_path + @"label\";
            if (!Directory.Exists(gt_path))
            {
                create_newFloder(gt_path);
            }
            dic_path = gt_path + @"dic_list.txt";
            using (StreamWriter cc = new StreamWriter(dic_path, false, System.Text.Encoding.UTF8))
            {
                // Lines end in "\r\n" on every system, since the import splits at "\r\n".
                cc.NewLine = "\r\n";
                foreach (DataRow dr in dataTable.Rows)
                {
                    cc.WriteLine(dr["id"].ToString() + "," + dr["word"].ToString() + "," + dr["url"].ToString() + "," + dr["index_img"].ToString());
                }
                cc.Flush();
                cc.Close();
            }
            // Emptying the table is offered only after the file is written.
            DialogResult dr2 = MessageBox.Show("数据引导出，是否清空数据库？", "对话框标题", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (dr2 == DialogResult.OK)
            {
                Query = "delete from kc_inform";
                DB.DataBase.ExecuteSqlite(Query);
                MessageBox.Show("数据库清空完毕");
            }
            else {
            
            }
        
        }

        private void 导入ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String fullpath;
            String path_file = "";
            OpenFileDialog ofd = new OpenFileDialog();
            // Cancelling the file dialog leaves path_file empty; if the user still confirms, the
            // table is emptied and opening "" fails into the catch.
            fullpath = System.IO.Path.GetFullPath(gt_path);
            ofd.InitialDirectory = fullpath;//视频所在目录
            ofd.Filter = "数据文件(*.txt)|*.txt" + "|所有文件(*.*)|*.*";
            if (ofd.ShowDialog(this) == DialogResult.OK)
            {
                path_file = ofd.FileName;
            }
            DialogResult dr3 = MessageBox.Show("这将清空先清空数据库，可能造成数据丢失！", "对话框标题", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (dr3 == DialogResult.OK)
            {   
                // The table is emptied before reading, so the import replaces its contents.
                String Query = "delete from kc_inform";
                DB.DataBase.ExecuteSqlite(Query);

                try
                {
                    //导入数据
                    StreamReader sr = new StreamReader(path_file, Encoding.UTF8);
                    String stringContent = sr.ReadToEnd();//读取全部内容
                    sr.Close();
                    String[] rects = Regex.Split(stringContent, "\r\n");
                    // Lines are split at "\r\n" and the text after the last break is skipped,
                    // matching the export's trailing break; lines without exactly four fields are
                    // skipped.
                    for (int i = 0; i < rects.Length - 1; i++)
                    {
                        String[] label_info = Regex.Split(rects[i], ",");
                        if (label_info.Length == 4)
                        {
                            Query = string.Format("INSERT INTO kc_inform(id,index_img,word,url) VALUES ({0},{1},'{2}','{3}')", Convert.ToInt32(label_info[0]), Convert.ToInt32(label_info[3]), label_info[1].Replace("'", "''"), label_info[2].Replace("'", "''"));
                            DB.DataBase.ExecuteSqlite(Query);
                        }
                    }
                    MessageBox.Show("数据导入成功！");
                }
                catch 
                {
                    // Any failure, such as a non-numeric id or frame number, empties the table
                    // again, so rows inserted before the failure are removed too.
                    Query = "delete from kc_inform";
                    DB.DataBase.ExecuteSqlite(Query);
                    MessageBox.Show("数据导入失败！");
                }
                
            }
            else {
            
            }
        }

        private void 帮助HToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
                Help help = new Help();
                help.ShowDialog();
        }

        private void 清空数据库CleanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Deletes every row of kc_inform after confirmation, with no export beforehand.
            DialogResult dr = MessageBox.Show("危险操作，这将清空所有数据！", "对话框标题", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (dr == DialogResult.OK)
            {
                string Query = "delete from kc_inform";
                DB.DataBase.ExecuteSqlite(Query);
                MessageBox.Show("数据库清空完毕");
            }
            else
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which holds timer1.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: imgbox is 720x480 in StretchImage mode, matching IMW and IMH, so mouse
        /// positions in it are view coordinates whatever the frame size. timer1 ticks every 50 ms,
        /// and KeyPreview lets TagTool_KeyDown see keys first.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagTool));
            this.imgbox = new System.Windows.Forms.PictureBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.源文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.目标文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.设置SToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.搜索ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.数据库DToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.导出ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.导入ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.清空数据库CleanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.帮助HToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.boxlabel = new System.Windows.Forms.Label();
            this.boxbox = new System.Windows.Forms.TextBox();
            this.wordlabel = new System.Windows.Forms.Label();
            this.wordbox = new System.Windows.Forms.TextBox();
            this.模式选择 = new System.Windows.Forms.Button();
            this.标注 = new System.Windows.Forms.Button();
            this.保存 = new System.Windows.Forms.Button();
            this.InferTextBox = new System.Windows.Forms.RichTextBox();
            this.撤销 = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.poslabel = new System.Windows.Forms.Label();
            this.NextBtnFlag = new System.Windows.Forms.Button();
            this.LabelBox = new System.Windows.Forms.TextBox();
            this.labeltxt = new System.Windows.Forms.Label();
            this.frameIndex = new System.Windows.Forms.TextBox();
            this.lastBtn = new System.Windows.Forms.Button();
            this.next1 = new System.Windows.Forms.Button();
            this.saveModelLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.imgbox)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imgbox
            // 
            this.imgbox.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.imgbox.Location = new System.Drawing.Point(12, 29);
            this.imgbox.Name = "imgbox";
            this.imgbox.Size = new System.Drawing.Size(720, 480);
            this.imgbox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgbox.TabIndex = 0;
            this.imgbox.TabStop = false;
            this.imgbox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.imgbox_MouseClick);
            this.imgbox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.imgbox_MouseDown);
            this.imgbox.MouseEnter += new System.EventHandler(this.imgbox_MouseEnter);
            this.imgbox.MouseLeave += new System.EventHandler(this.imgbox_MouseLeave);
            this.imgbox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.imgbox_MouseMove);
            this.imgbox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.imgbox_MouseUp);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.设置SToolStripMenuItem,
            this.搜索ToolStripMenuItem,
            this.数据库DToolStripMenuItem,
            this.帮助HToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1007, 25);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.源文件ToolStripMenuItem,
            this.目标文件ToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(58, 21);
            this.fileToolStripMenuItem.Text = "文件(F)";
            // 
            // 源文件ToolStripMenuItem
            // 
            this.源文件ToolStripMenuItem.Name = "源文件ToolStripMenuItem";
            this.源文件ToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.源文件ToolStripMenuItem.Text = "源文件（S）";
            this.源文件ToolStripMenuItem.Click += new System.EventHandler(this.源文件ToolStripMenuItem_Click);
            // 
            // 目标文件ToolStripMenuItem
            // 
            this.目标文件ToolStripMenuItem.Name = "目标文件ToolStripMenuItem";
            this.目标文件ToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.目标文件ToolStripMenuItem.Text = "目标文件（R）";
            this.目标文件ToolStripMenuItem.Click += new System.EventHandler(this.目标文件ToolStripMenuItem_Click);
            // 
            // 设置SToolStripMenuItem
            // 
            this.设置SToolStripMenuItem.Name = "设置SToolStripMenuItem";
            this.设置SToolStripMenuItem.Size = new System.Drawing.Size(67, 21);
            this.设置SToolStripMenuItem.Text = "设置（S)";
            this.设置SToolStripMenuItem.Click += new System.EventHandler(this.设置SToolStripMenuItem_Click);
            // 
            // 搜索ToolStripMenuItem
            // 
            this.搜索ToolStripMenuItem.Name = "搜索ToolStripMenuItem";
            this.搜索ToolStripMenuItem.Size = new System.Drawing.Size(59, 21);
            this.搜索ToolStripMenuItem.Text = "搜索(S)";
            this.搜索ToolStripMenuItem.Click += new System.EventHandler(this.搜索ToolStripMenuItem_Click);
            // 
            // 数据库DToolStripMenuItem
            // 
            this.数据库DToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.导出ToolStripMenuItem1,
            this.导入ToolStripMenuItem,
            this.清空数据库CleanToolStripMenuItem});
            this.数据库DToolStripMenuItem.Name = "数据库DToolStripMenuItem";
            this.数据库DToolStripMenuItem.Size = new System.Drawing.Size(89, 21);
            this.数据库DToolStripMenuItem.Text = "数据库（D）";
            // 
            // 导出ToolStripMenuItem1
            // 
            this.导出ToolStripMenuItem1.Name = "导出ToolStripMenuItem1";
            this.导出ToolStripMenuItem1.Size = new System.Drawing.Size(192, 22);
            this.导出ToolStripMenuItem1.Text = "导出（Export）";
            this.导出ToolStripMenuItem1.Click += new System.EventHandler(this.导出ToolStripMenuItem1_Click);
            // 
            // 导入ToolStripMenuItem
            // 
            this.导入ToolStripMenuItem.Name = "导入ToolStripMenuItem";
            this.导入ToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.导入ToolStripMenuItem.Text = "导入（Import）";
            this.导入ToolStripMenuItem.Click += new System.EventHandler(this.导入ToolStripMenuItem_Click);
            // 
            // 清空数据库CleanToolStripMenuItem
            // 
            this.清空数据库CleanToolStripMenuItem.Name = "清空数据库CleanToolStripMenuItem";
            this.清空数据库CleanToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.清空数据库CleanToolStripMenuItem.Text = "清空数据库（Clean）";
            this.清空数据库CleanToolStripMenuItem.Click += new System.EventHandler(this.清空数据库CleanToolStripMenuItem_Click);
            // 
            // 帮助HToolStripMenuItem
            // 
            this.帮助HToolStripMenuItem.Name = "帮助HToolStripMenuItem";
            this.帮助HToolStripMenuItem.Size = new System.Drawing.Size(61, 21);
            this.帮助HToolStripMenuItem.Text = "帮助(H)";
            this.帮助HToolStripMenuItem.Click += new System.EventHandler(this.帮助HToolStripMenuItem_Click);
            // 
            // boxlabel
            // 
            this.boxlabel.AutoSize = true;
            this.boxlabel.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.boxlabel.Location = new System.Drawing.Point(746, 25);
            this.boxlabel.Name = "boxlabel";
            this.boxlabel.Size = new System.Drawing.Size(48, 16);
            this.boxlabel.TabIndex = 2;
            this.boxlabel.Text = "Boxs:";
            // 
            // boxbox
            // 
            this.boxbox.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.boxbox.Location = new System.Drawing.Point(744, 44);
            this.boxbox.Multiline = true;
            this.boxbox.Name = "boxbox";
            this.boxbox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.boxbox.Size = new System.Drawing.Size(256, 108);
            this.boxbox.TabIndex = 3;
            this.boxbox.WordWrap = false;
            // 
            // wordlabel
            // 
            this.wordlabel.AutoSize = true;
            this.wordlabel.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.wordlabel.Location = new System.Drawing.Point(746, 160);
            this.wordlabel.Name = "wordlabel";
            this.wordlabel.Size = new System.Drawing.Size(64, 16);
            this.wordlabel.TabIndex = 4;
            this.wordlabel.Text = "Words :";
            // 
            // wordbox
            // 
            this.wordbox.Location = new System.Drawing.Point(744, 179);
            this.wordbox.Multiline = true;
            this.wordbox.Name = "wordbox";
            this.wordbox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.wordbox.Size = new System.Drawing.Size(256, 105);
            this.wordbox.TabIndex = 5;
            this.wordbox.WordWrap = false;
            this.wordbox.TextChanged += new System.EventHandler(this.wordbox_TextChanged);
            // 
            // 模式选择
            // 
            this.模式选择.Location = new System.Drawing.Point(819, 301);
            this.模式选择.Name = "模式选择";
            this.模式选择.Size = new System.Drawing.Size(89, 23);
            this.模式选择.TabIndex = 6;
            this.模式选择.Text = "模式(两点)";
            this.模式选择.UseVisualStyleBackColor = true;
            this.模式选择.Click += new System.EventHandler(this.模式选择_Click);
            // 
            // 标注
            // 
            this.标注.Location = new System.Drawing.Point(749, 301);
            this.标注.Name = "标注";
            this.标注.Size = new System.Drawing.Size(61, 23);
            this.标注.TabIndex = 7;
            this.标注.Text = "开始标注";
            this.标注.UseVisualStyleBackColor = true;
            this.标注.Click += new System.EventHandler(this.标注_Click);
            // 
            // 保存
            // 
            this.保存.Location = new System.Drawing.Point(914, 301);
            this.保存.Name = "保存";
            this.保存.Size = new System.Drawing.Size(58, 23);
            this.保存.TabIndex = 8;
            this.保存.Text = "保存";
            this.保存.UseVisualStyleBackColor = true;
            this.保存.Click += new System.EventHandler(this.保存_Click);
            // 
            // InferTextBox
            // 
            this.InferTextBox.BackColor = System.Drawing.Color.Gainsboro;
            this.InferTextBox.ForeColor = System.Drawing.Color.OrangeRed;
            this.InferTextBox.Location = new System.Drawing.Point(744, 410);
            this.InferTextBox.Name = "InferTextBox";
            this.InferTextBox.Size = new System.Drawing.Size(256, 96);
            this.InferTextBox.TabIndex = 11;
            this.InferTextBox.Text = "";
            // 
            // 撤销
            // 
            this.撤销.Location = new System.Drawing.Point(749, 334);
            this.撤销.Name = "撤销";
            this.撤销.Size = new System.Drawing.Size(61, 23);
            this.撤销.TabIndex = 12;
            this.撤销.Text = "撤销";
            this.撤销.UseVisualStyleBackColor = true;
            this.撤销.Click += new System.EventHandler(this.撤销_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // poslabel
            // 
            this.poslabel.AutoSize = true;
            this.poslabel.BackColor = System.Drawing.Color.Transparent;
            this.poslabel.ForeColor = System.Drawing.Color.Red;
            this.poslabel.Location = new System.Drawing.Point(225, 413);
            this.poslabel.Name = "poslabel";
            this.poslabel.Size = new System.Drawing.Size(35, 12);
            this.poslabel.TabIndex = 14;
            this.poslabel.Text = "(0,0)";
            // 
            // NextBtnFlag
            // 
            this.NextBtnFlag.BackColor = System.Drawing.Color.Transparent;
            this.NextBtnFlag.Location = new System.Drawing.Point(914, 334);
            this.NextBtnFlag.Name = "NextBtnFlag";
            this.NextBtnFlag.Size = new System.Drawing.Size(58, 23);
            this.NextBtnFlag.TabIndex = 15;
            this.NextBtnFlag.Text = "同上";
            this.NextBtnFlag.UseVisualStyleBackColor = false;
            this.NextBtnFlag.Click += new System.EventHandler(this.NextBtnFlag_Click);
            // 
            // LabelBox
            // 
            this.LabelBox.Location = new System.Drawing.Point(803, 369);
            this.LabelBox.Name = "LabelBox";
            this.LabelBox.Size = new System.Drawing.Size(194, 21);
            this.LabelBox.TabIndex = 16;
            this.LabelBox.TextChanged += new System.EventHandler(this.LabelBox_TextChanged);
            // 
            // labeltxt
            // 
            this.labeltxt.AutoSize = true;
            this.labeltxt.BackColor = System.Drawing.Color.Orange;
            this.labeltxt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labeltxt.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labeltxt.Location = new System.Drawing.Point(750, 372);
            this.labeltxt.Name = "labeltxt";
            this.labeltxt.Size = new System.Drawing.Size(51, 16);
            this.labeltxt.TabIndex = 18;
            this.labeltxt.Text = "Label:";
            this.labeltxt.MouseClick += new System.Windows.Forms.MouseEventHandler(this.labeltxt_MouseClick);
            // 
            // frameIndex
            // 
            this.frameIndex.Location = new System.Drawing.Point(845, 335);
            this.frameIndex.Name = "frameIndex";
            this.frameIndex.Size = new System.Drawing.Size(36, 21);
            this.frameIndex.TabIndex = 19;
            this.frameIndex.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frameIndex_KeyDown);
            // 
            // lastBtn
            // 
            this.lastBtn.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lastBtn.Location = new System.Drawing.Point(819, 334);
            this.lastBtn.Name = "lastBtn";
            this.lastBtn.Size = new System.Drawing.Size(25, 23);
            this.lastBtn.TabIndex = 20;
            this.lastBtn.Text = "<-";
            this.lastBtn.UseVisualStyleBackColor = true;
            this.lastBtn.Click += new System.EventHandler(this.lastBtn_Click);
            // 
            // next1
            // 
            this.next1.Location = new System.Drawing.Point(883, 334);
            this.next1.Name = "next1";
            this.next1.Size = new System.Drawing.Size(25, 23);
            this.next1.TabIndex = 21;
            this.next1.Text = "->";
            this.next1.UseVisualStyleBackColor = true;
            this.next1.Click += new System.EventHandler(this.next1_Click);
            // 
            // saveModelLabel
            // 
            this.saveModelLabel.AutoSize = true;
            this.saveModelLabel.ForeColor = System.Drawing.Color.Red;
            this.saveModelLabel.Location = new System.Drawing.Point(840, 9);
            this.saveModelLabel.Name = "saveModelLabel";
            this.saveModelLabel.Size = new System.Drawing.Size(53, 12);
            this.saveModelLabel.TabIndex = 23;
            this.saveModelLabel.Text = "存储模式";
            // 
            // TagTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1007, 527);
            this.Controls.Add(this.saveModelLabel);
            this.Controls.Add(this.next1);
            this.Controls.Add(this.lastBtn);
            this.Controls.Add(this.frameIndex);
            this.Controls.Add(this.labeltxt);
            this.Controls.Add(this.LabelBox);
            this.Controls.Add(this.NextBtnFlag);
            this.Controls.Add(this.poslabel);
            this.Controls.Add(this.撤销);
            this.Controls.Add(this.InferTextBox);
            this.Controls.Add(this.保存);
            this.Controls.Add(this.标注);
            this.Controls.Add(this.模式选择);
            this.Controls.Add(this.wordbox);
            this.Controls.Add(this.wordlabel);
            this.Controls.Add(this.boxbox);
            this.Controls.Add(this.boxlabel);
            this.Controls.Add(this.imgbox);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "TagTool";
            this.Text = "TagTool(2.0)";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TagTool_KeyDown);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.TagTool_PreviewKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.imgbox)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
