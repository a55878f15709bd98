using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelneMex.Licensing
{
	/// <summary>
	/// frmVRNagScreen - Shows the trial days left and asks for the registration code.
	/// </summary>
	public class frmVRNagScreen : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label lblDaysLeft;
		public System.Windows.Forms.TextBox txtUserCode;
		public System.Windows.Forms.Button btnOK;
		public System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// frmVRNagScreen Class - Constructor
		/// </summary>
		/// <param name="mdaysleft">The number of days left in the trial period.</param>
		public frmVRNagScreen(Int32 mdaysleft)
		{
			InitializeComponent();
			lblDaysLeft.Text = "This trial has " + mdaysleft.ToString() + " days left. Enter your registration code:";
		}

		/// <summary>
		/// The registration code the user entered.
		/// </summary>
		public string UserCode{ get {return txtUserCode.Text;}}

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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblDaysLeft = new System.Windows.Forms.Label();
			this.txtUserCode = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblDaysLeft
			// 
			this.lblDaysLeft.Location = new System.Drawing.Point(8, 8);
			this.lblDaysLeft.Name = "lblDaysLeft";
			this.lblDaysLeft.Size = new System.Drawing.Size(280, 32);
			this.lblDaysLeft.TabIndex = 0;
			// 
			// txtUserCode
			// 
			this.txtUserCode.Location = new System.Drawing.Point(8, 44);
			this.txtUserCode.Name = "txtUserCode";
			this.txtUserCode.Size = new System.Drawing.Size(280, 20);
			this.txtUserCode.TabIndex = 1;
			this.txtUserCode.Text = "";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(132, 72);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(213, 72);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// frmVRNagScreen
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(296, 104);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtUserCode);
			this.Controls.Add(this.lblDaysLeft);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmVRNagScreen";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Register";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
