/*
 * A fixed dialog that shows read-only usage text. Its one button returns DialogResult.OK and is
 * the accept button, so Enter or a click closes the dialog.
 */
using System.Windows.Forms;

namespace TagTool
{
    public class Help : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox helpText;
        private System.Windows.Forms.Button 确定;

        public Help()
        {
            InitializeComponent();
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
            this.helpText = new System.Windows.Forms.TextBox();
            this.确定 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // helpText
            // 
            this.helpText.Location = new System.Drawing.Point(12, 12);
            this.helpText.Multiline = true;
            this.helpText.Name = "helpText";
            this.helpText.ReadOnly = true;
            this.helpText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.helpText.Size = new System.Drawing.Size(460, 330);
            this.helpText.TabIndex = 1;
            this.helpText.Text = "使用说明\r\n\r\n"
                + "1. 文件→源文件：选择一张图像(.jpg/.png/.jpeg)，处理其所在文件夹的全部图像；选择视频(.mp4/.mkv/.avi)则逐帧处理该文件夹的视频，从所选视频开始。\r\n"
                + "2. 文件→目标文件：选择结果文件夹，标注保存在其下的label文件夹。\r\n"
                + "3. 开始标注：模式(两点)按下鼠标拖出矩形框；模式(四点)依次点击四个角点。Boxs显示框的坐标(原图像素)，Words显示每个框的label，可直接修改。\r\n"
                + "4. Label：输入文字后点击\"Label:\"(变绿)，新框使用该文字；修改文字后变灰，恢复为###。\r\n"
                + "5. 撤销(Ctrl+Z)：撤销上一个框，四点模式下撤销上一次点击。\r\n"
                + "6. 保存(Ctrl+S)：保存当前标注并转到下一张；同上：之后每次保存都沿用上一次的标注，取消则结束。\r\n"
                + "7. <- / ->(Up / Down键)：上一张/下一张；输入帧号后按Enter跳转。视频只向前解码，后退可回到最近50帧。\r\n"
                + "8. 存储模式(设置)：0 每张图像/每帧保存一个txt文件，每行为四个角点和label；1 数据库模式(视频)，Words每行为\"id,文字\"，框上显示id，保存时写入数据库并保存标注图像。\r\n"
                + "9. 数据库：导出到label\\dic_list.txt(可选清空)；导入dic_list.txt(先清空数据库)；清空数据库。\r\n"
                + "10. 搜索：按id或label查找已保存的标注并显示其图像。";
            // 
            // 确定
            // 
            this.确定.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.确定.Location = new System.Drawing.Point(397, 350);
            this.确定.Name = "确定";
            this.确定.Size = new System.Drawing.Size(75, 23);
            this.确定.TabIndex = 0;
            this.确定.Text = "确定";
            this.确定.UseVisualStyleBackColor = true;
            // 
            // Help
            // 
            this.AcceptButton = this.确定;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 385);
            this.Controls.Add(this.helpText);
            this.Controls.Add(this.确定);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Help";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "帮助";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
