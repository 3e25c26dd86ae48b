/*
 * A dialog that reads config\config.txt from the current directory, shows the first four values
 * without their prefixes, and on 确定 rewrites the file with the edited values. The fifth line is
 * copied back unchanged. 取消 is the cancel button and writes nothing, so cancelling leaves the file
 * as it was.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace TagTool
{
    public class 设置Form : Form
    {
        private string path = @".\config\config.txt";
        private string[] config_lines;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label srcPathLabel;
        private System.Windows.Forms.TextBox srcPathBox;
        private System.Windows.Forms.Label resPathLabel;
        private System.Windows.Forms.TextBox resPathBox;
        private System.Windows.Forms.Label labelWordLabel;
        private System.Windows.Forms.TextBox labelWordBox;
        private System.Windows.Forms.Label saveModelLabel;
        private System.Windows.Forms.TextBox saveModelBox;
        private System.Windows.Forms.Button 确定;
        private System.Windows.Forms.Button 取消;

        public 设置Form()
        {
            InitializeComponent();
            // 与load_defaultconfig相同的五行格式：srcPath, resPath, Label, SaveModelFlag, UserName
            config_lines = File.ReadAllLines(path, Encoding.UTF8);
            // Remove drops the first len("srcPath:") characters without checking what they are.
            // For example, "srcPath:D:\img" becomes "D:\img". A line shorter than its prefix
            // throws.
            srcPathBox.Text = config_lines[0].Remove(0, "srcPath:".Length);
            resPathBox.Text = config_lines[1].Remove(0, "resPath:".Length);
            labelWordBox.Text = config_lines[2].Remove(0, "Label:".Length);
            saveModelBox.Text = config_lines[3].Remove(0, "SaveModelFlag:".Length);
        }

        private void 确定_Click(object sender, EventArgs e)
        {
            // false overwrites the whole file, so the line order written below is the entire
            // format.
            StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8);
            sw.WriteLine("srcPath:" + srcPathBox.Text);
            sw.WriteLine("resPath:" + resPathBox.Text);
            sw.WriteLine("Label:" + labelWordBox.Text);
            sw.WriteLine("SaveModelFlag:" + saveModelBox.Text);
            // The fifth line, such as "UserName:...", is kept exactly as it was read.
            sw.WriteLine(config_lines[4]);
            sw.Flush();
            sw.Close();
            // The writer is flushed and closed before the form closes, so the file is complete by
            // the time the caller reads it again.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.srcPathLabel = new System.Windows.Forms.Label();
            this.srcPathBox = new System.Windows.Forms.TextBox();
            this.resPathLabel = new System.Windows.Forms.Label();
            this.resPathBox = new System.Windows.Forms.TextBox();
            this.labelWordLabel = new System.Windows.Forms.Label();
            this.labelWordBox = new System.Windows.Forms.TextBox();
            this.saveModelLabel = new System.Windows.Forms.Label();
            this.saveModelBox = new System.Windows.Forms.TextBox();
            this.确定 = new System.Windows.Forms.Button();
            this.取消 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // srcPathLabel
            // 
            this.srcPathLabel.AutoSize = true;
            this.srcPathLabel.Location = new System.Drawing.Point(12, 15);
            this.srcPathLabel.Name = "srcPathLabel";
            this.srcPathLabel.Size = new System.Drawing.Size(71, 12);
            this.srcPathLabel.TabIndex = 0;
            this.srcPathLabel.Text = "源文件路径:";
            // 
            // srcPathBox
            // 
            this.srcPathBox.Location = new System.Drawing.Point(110, 12);
            this.srcPathBox.Name = "srcPathBox";
            this.srcPathBox.Size = new System.Drawing.Size(320, 21);
            this.srcPathBox.TabIndex = 1;
            // 
            // resPathLabel
            // 
            this.resPathLabel.AutoSize = true;
            this.resPathLabel.Location = new System.Drawing.Point(12, 45);
            this.resPathLabel.Name = "resPathLabel";
            this.resPathLabel.Size = new System.Drawing.Size(83, 12);
            this.resPathLabel.TabIndex = 2;
            this.resPathLabel.Text = "目标文件路径:";
            // 
            // resPathBox
            // 
            this.resPathBox.Location = new System.Drawing.Point(110, 42);
            this.resPathBox.Name = "resPathBox";
            this.resPathBox.Size = new System.Drawing.Size(320, 21);
            this.resPathBox.TabIndex = 3;
            // 
            // labelWordLabel
            // 
            this.labelWordLabel.AutoSize = true;
            this.labelWordLabel.Location = new System.Drawing.Point(12, 75);
            this.labelWordLabel.Name = "labelWordLabel";
            this.labelWordLabel.Size = new System.Drawing.Size(59, 12);
            this.labelWordLabel.TabIndex = 4;
            this.labelWordLabel.Text = "默认Label:";
            // 
            // labelWordBox
            // 
            this.labelWordBox.Location = new System.Drawing.Point(110, 72);
            this.labelWordBox.Name = "labelWordBox";
            this.labelWordBox.Size = new System.Drawing.Size(320, 21);
            this.labelWordBox.TabIndex = 5;
            // 
            // saveModelLabel
            // 
            this.saveModelLabel.AutoSize = true;
            this.saveModelLabel.Location = new System.Drawing.Point(12, 105);
            this.saveModelLabel.Name = "saveModelLabel";
            this.saveModelLabel.Size = new System.Drawing.Size(149, 12);
            this.saveModelLabel.TabIndex = 6;
            this.saveModelLabel.Text = "存储模式(0:文本 1:数据库):";
            // 
            // saveModelBox
            // 
            this.saveModelBox.Location = new System.Drawing.Point(170, 102);
            this.saveModelBox.Name = "saveModelBox";
            this.saveModelBox.Size = new System.Drawing.Size(40, 21);
            this.saveModelBox.TabIndex = 7;
            // 
            // 确定
            // 
            this.确定.Location = new System.Drawing.Point(274, 140);
            this.确定.Name = "确定";
            this.确定.Size = new System.Drawing.Size(75, 23);
            this.确定.TabIndex = 8;
            this.确定.Text = "确定";
            this.确定.UseVisualStyleBackColor = true;
            this.确定.Click += new System.EventHandler(this.确定_Click);
            // 
            // 取消
            // 
            this.取消.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.取消.Location = new System.Drawing.Point(355, 140);
            this.取消.Name = "取消";
            this.取消.Size = new System.Drawing.Size(75, 23);
            this.取消.TabIndex = 9;
            this.取消.Text = "取消";
            this.取消.UseVisualStyleBackColor = true;
            // 
            // 设置Form
            // 
            this.AcceptButton = this.确定;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.取消;
            this.ClientSize = new System.Drawing.Size(444, 177);
            this.Controls.Add(this.srcPathLabel);
            this.Controls.Add(this.srcPathBox);
            this.Controls.Add(this.resPathLabel);
            this.Controls.Add(this.resPathBox);
            this.Controls.Add(this.labelWordLabel);
            this.Controls.Add(this.labelWordBox);
            this.Controls.Add(this.saveModelLabel);
            this.Controls.Add(this.saveModelBox);
            this.Controls.Add(this.确定);
            this.Controls.Add(this.取消);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "设置Form";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "设置";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
