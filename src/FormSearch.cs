/*
 * A window that looks up saved rows of kc_inform by one key, lists them, and shows the image
 * stored for the selected row. The search button fills the list through DB.DataBase.GetDataTable.
 * Selecting a row loads the image whose path is in the row's fourth column.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Data.Sqlite;

namespace TagTool
{
    public class FormSearch : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox keyBox;
        private System.Windows.Forms.Button 搜索;
        private System.Windows.Forms.ListView resultList;
        private System.Windows.Forms.ColumnHeader idHeader;
        private System.Windows.Forms.ColumnHeader indexHeader;
        private System.Windows.Forms.ColumnHeader wordHeader;
        private System.Windows.Forms.ColumnHeader urlHeader;
        private System.Windows.Forms.PictureBox viewBox;

        public FormSearch()
        {
            InitializeComponent();
        }

        private void 搜索_Click(object sender, EventArgs e)
        {
            //按id或label查找已保存的标注
            resultList.Items.Clear();
            // An empty key clears the list and runs no query.
            if (keyBox.Text == "")
            {
                return;
            }
            // The same @key is compared with both id and word. Key "0" finds the row with id 0,
            // and key "dog" finds the row whose word is dog.
            DataTable dataTable = DB.DataBase.GetDataTable(CommandType.Text, "SELECT id,index_img,word,url FROM kc_inform WHERE id = @key OR word = @key ORDER BY id", new SqliteParameter("@key", keyBox.Text));
            foreach (DataRow dr in dataTable.Rows)
            {
                // Subitems follow the header order id, index_img, word, url. The selection handler
                // reads url at index 3.
                resultList.Items.Add(new ListViewItem(new string[] { dr["id"].ToString(), dr["index_img"].ToString(), dr["word"].ToString(), dr["url"].ToString() }));
            }
        }

        /// <summary>
        /// MultiSelect is false, so at most one item is selected. The handler also fires when the
        /// selection is cleared, and the count check skips that case.
        /// </summary>
        private void resultList_SelectedIndexChanged(object sender, EventArgs e)
        {
            //显示保存的标注图像
            if (resultList.SelectedItems.Count > 0)
            {
                // A relative url is resolved against the current directory before the bitmap is
                // loaded.
                viewBox.Image = new Bitmap(Path.GetFullPath(resultList.SelectedItems[0].SubItems[3].Text));
            }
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
            this.keyBox = new System.Windows.Forms.TextBox();
            this.搜索 = new System.Windows.Forms.Button();
            this.resultList = new System.Windows.Forms.ListView();
            this.idHeader = new System.Windows.Forms.ColumnHeader();
            this.indexHeader = new System.Windows.Forms.ColumnHeader();
            this.wordHeader = new System.Windows.Forms.ColumnHeader();
            this.urlHeader = new System.Windows.Forms.ColumnHeader();
            this.viewBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.viewBox)).BeginInit();
            this.SuspendLayout();
            // 
            // keyBox
            // 
            this.keyBox.Location = new System.Drawing.Point(12, 12);
            this.keyBox.Name = "keyBox";
            this.keyBox.Size = new System.Drawing.Size(240, 21);
            this.keyBox.TabIndex = 0;
            // 
            // 搜索
            // 
            this.搜索.Location = new System.Drawing.Point(258, 11);
            this.搜索.Name = "搜索";
            this.搜索.Size = new System.Drawing.Size(58, 23);
            this.搜索.TabIndex = 1;
            this.搜索.Text = "搜索";
            this.搜索.UseVisualStyleBackColor = true;
            this.搜索.Click += new System.EventHandler(this.搜索_Click);
            // 
            // resultList
            // 
            this.resultList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.idHeader,
            this.indexHeader,
            this.wordHeader,
            this.urlHeader});
            this.resultList.FullRowSelect = true;
            this.resultList.HideSelection = false;
            this.resultList.Location = new System.Drawing.Point(12, 40);
            this.resultList.MultiSelect = false;
            this.resultList.Name = "resultList";
            this.resultList.Size = new System.Drawing.Size(304, 320);
            this.resultList.TabIndex = 2;
            this.resultList.UseCompatibleStateImageBehavior = false;
            this.resultList.View = System.Windows.Forms.View.Details;
            this.resultList.SelectedIndexChanged += new System.EventHandler(this.resultList_SelectedIndexChanged);
            // 
            // idHeader
            // 
            this.idHeader.Text = "id";
            this.idHeader.Width = 40;
            // 
            // indexHeader
            // 
            this.indexHeader.Text = "帧号";
            this.indexHeader.Width = 50;
            // 
            // wordHeader
            // 
            this.wordHeader.Text = "Label";
            this.wordHeader.Width = 80;
            // 
            // urlHeader
            // 
            this.urlHeader.Text = "图像";
            this.urlHeader.Width = 300;
            // 
            // viewBox
            // 
            this.viewBox.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.viewBox.Location = new System.Drawing.Point(322, 40);
            this.viewBox.Name = "viewBox";
            this.viewBox.Size = new System.Drawing.Size(480, 320);
            this.viewBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.viewBox.TabIndex = 3;
            this.viewBox.TabStop = false;
            // 
            // FormSearch
            // 
            this.AcceptButton = this.搜索;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(814, 372);
            this.Controls.Add(this.keyBox);
            this.Controls.Add(this.搜索);
            this.Controls.Add(this.resultList);
            this.Controls.Add(this.viewBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormSearch";
            this.Text = "搜索";
            ((System.ComponentModel.ISupportInitialize)(this.viewBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
