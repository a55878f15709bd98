/*
 * Pairs a text box with a browse button. Clicking the button opens FileDialog and copies the
 * chosen path into Filename. Both are public, so callers can set the filter or read and write the
 * path directly.
 */
namespace MacroIt.Controls
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class fileselector : System.Windows.Forms.UserControl
	{
		public System.Windows.Forms.OpenFileDialog FileDialog;
		public System.Windows.Forms.TextBox Filename;
		private System.Windows.Forms.Button button1;
		private System.ComponentModel.Container components = null;

		public fileselector()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(fileselector));
			this.FileDialog = new System.Windows.Forms.OpenFileDialog();
			this.Filename = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// FileDialog
			// 
			this.FileDialog.Filter = "All Files (*.*)|*.*";
			this.FileDialog.Title = "Select a file";
			// 
			// Filename
			// 
			this.Filename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.Filename.Location = new System.Drawing.Point(0, 0);
			this.Filename.Name = "Filename";
			this.Filename.Size = new System.Drawing.Size(184, 20);
			this.Filename.TabIndex = 0;
			this.Filename.Text = "";
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
			this.button1.Location = new System.Drawing.Point(184, 0);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(24, 23);
			this.button1.TabIndex = 1;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// fileselector
			// 
			this.Controls.Add(this.button1);
			this.Controls.Add(this.Filename);
			this.Name = "fileselector";
			this.Size = new System.Drawing.Size(208, 24);
			this.ResumeLayout(false);

		}
		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Cancelling the dialog leaves the current text unchanged.
			if(FileDialog.ShowDialog(this) == DialogResult.OK)
			{
				Filename.Text = FileDialog.FileName;
			}
		}
	}
}
