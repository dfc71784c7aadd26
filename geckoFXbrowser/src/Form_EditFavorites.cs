/*
 * Dialog that shows the favorites menu as editable text, one line per item in the form that
 * saveFavorites writes (path, delimiter, URL; a folder's URL empty). OK hands the text to the
 * owner Form_main, which saves it and rebuilds the menu; Cancel changes nothing.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace geckoFXbrowser
{
    public class Form_EditFavorites : Form
    {
        private TextBox textBox_favorites;
        private Button button_OK;
        /// <summary>
        /// Cancel needs no click handler: its DialogResult and the form's CancelButton close the
        /// dialog, also on Escape, and the owner's data is left unchanged.
        /// </summary>
        private Button button_Cancel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The text box is filled once here by walking the menu recursively from an empty path, so
        /// later menu changes do not show in an open dialog. The dialog must be shown with a
        /// Form_main owner, because OK casts Owner to it.
        /// </summary>
        public Form_EditFavorites(ToolStripMenuItem favorites, char delim)
        {
            InitializeComponent();
            var sb = new StringBuilder();
            addLines(favorites, "", delim, sb);
            textBox_favorites.Text = sb.ToString();
        }

        /// <summary>
        /// Writes every item below parent with its backslash path, skipping separators and the
        /// two fixed items.
        /// </summary>
        private void addLines(ToolStripMenuItem parent, string path, char delim, StringBuilder sb)
        {
            foreach (ToolStripItem item in parent.DropDownItems)
            {
                var menuitem = item as ToolStripMenuItem;
                if (menuitem == null || menuitem.Name == "MenuItem_AddThispage" || menuitem.Name == "お気に入り編集ToolStripMenuItem")
                    continue;
                // For folder A holding item B with Tag u, this writes A, the delimiter and an
                // empty field; the recursion then writes A\B, the delimiter and u.
                sb.Append(path + menuitem.Text + delim + (menuitem.Tag ?? "") + Environment.NewLine);
                addLines(menuitem, path + menuitem.Text + "\\", delim, sb);
            }
        }

        /// <summary>
        /// 使われている資源に後始末をする。
        /// </summary>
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
            this.textBox_favorites = new System.Windows.Forms.TextBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox_favorites
            // 
            this.textBox_favorites.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_favorites.Location = new System.Drawing.Point(12, 12);
            this.textBox_favorites.Multiline = true;
            this.textBox_favorites.AcceptsTab = true;
            this.textBox_favorites.Name = "textBox_favorites";
            this.textBox_favorites.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox_favorites.Size = new System.Drawing.Size(560, 380);
            this.textBox_favorites.TabIndex = 0;
            this.textBox_favorites.WordWrap = false;
            // 
            // button_OK
            // 
            this.button_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_OK.Location = new System.Drawing.Point(416, 404);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 1;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(497, 404);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 2;
            this.button_Cancel.Text = "キャンセル";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // Form_EditFavorites
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(584, 439);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.textBox_favorites);
            this.Name = "Form_EditFavorites";
            this.Text = "お気に入り編集";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Hands the edited text to the owner and closes with OK.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            ((Form_main)this.Owner).editFavorites_data = textBox_favorites.Text;
            // Setting DialogResult closes the modal dialog; the text is stored first, so the owner
            // finds it when ShowDialog returns.
            this.DialogResult = DialogResult.OK;
        }
    }
}
