/*
 * A user control with a bold title label across the top and a list view without column headers
 * that fills the rest and stretches with the control. InitializeComponent builds both and puts
 * three fixed items in the list. The list view is not kept in a field.
 */
using System.Drawing;
using System.Windows.Forms;
using ListView=System.Windows.Forms.ListView;

namespace DradeZa.Controls {
    public class Selector : UserControl {
        private System.ComponentModel.IContainer components;
        private Label labelTitle;

        public Selector() {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.labelTitle = new System.Windows.Forms.Label();
            ListView listView = new ListView();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem();
            this.SuspendLayout();
            // 
            // listView
            // 
            listView.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            listView.HeaderStyle = ColumnHeaderStyle.None;
            listViewItem1.BackColor = SystemColors.Menu;
            listViewItem1.ForeColor = Color.Maroon;
            listViewItem1.Text = "452";
            listViewItem1.SubItems.Add("4654");
            listViewItem2.Text = "452";
            listViewItem3.Text = "452";
            listView.Items.AddRange(new ListViewItem[] { listViewItem1, listViewItem2, listViewItem3 });
            listView.Location = new Point(3, 23);
            listView.Name = "listView";
            listView.Size = new Size(131, 106);
            listView.TabIndex=0;
            // 
            // labelTitle
            // 
            this.labelTitle.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.labelTitle.BackColor = SystemColors.Desktop;
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.labelTitle.ForeColor = SystemColors.Info;
            this.labelTitle.Location = new Point(3, 3);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(131, 17);
            this.labelTitle.Text = "Title";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // Selector
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.Desktop;
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(listView);
            this.Name = "Selector";
            this.Size = new Size(137, 132);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
