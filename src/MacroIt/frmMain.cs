namespace MacroIt
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using MacroIt.Classes;
	using MacroIt.Controls;
	using WelneMex.Licensing;

	/// <summary>
	/// The main window: the macro's steps in a list, hotkeys and a menu that add steps or play
	/// the macro, file commands, a status bar and the remote-control server.
	/// </summary>
	[LicenseProvider(typeof(VRLicenseProvider))]
	public class frmMain : System.Windows.Forms.Form
	{
		public MacroIt.Controls.VRCoolList List;
		public System.Windows.Forms.Panel pnlInput;
		public System.Windows.Forms.NumericUpDown Number;
		public System.Windows.Forms.TextBox txtValue;
		public System.Windows.Forms.ComboBox cboCommand;
		public MacroIt.Controls.fileselector FileSelector;
		public System.Windows.Forms.StatusBar Status;
		public System.Windows.Forms.MainMenu mnuMain;
		public System.Windows.Forms.MenuItem mnuFile;
		public System.Windows.Forms.MenuItem mnuNew;
		public System.Windows.Forms.MenuItem mnuOpen;
		public System.Windows.Forms.MenuItem mnuSave;
		public System.Windows.Forms.MenuItem mnuExit;
		public System.Windows.Forms.MenuItem mnuActions;
		public System.Windows.Forms.OpenFileDialog dlgOpen;
		public System.Windows.Forms.SaveFileDialog dlgSave;
		private System.ComponentModel.Container components = null;

		public Macro Macro = new Macro();
		public ProgramSettings Settings;
		public RemoteControlServer Server = new RemoteControlServer();

		[STAThread]
		static void Main()
		{
			// Validated with the instance: for a null instance LicenseManager disposes the licence
			// and returns that of the base type, which has none.
			frmMain frm = new frmMain();
			VRRunTimeLicense license = null;
			try
			{
				license = (VRRunTimeLicense)LicenseManager.Validate(typeof(frmMain), frm);
				if(!license.registered)
					license.ShowNagScreen(null);
			}
			catch(Exception)
			{
				if(license != null)
					license.registered = false;
			}
			if(license == null || (!license.registered && license.daysleft <= 0))
				return;

			Application.Run(frm);
		}

		public frmMain()
		{
			InitializeComponent();
			cboCommand.SelectedIndex = 0;
			Settings = new ProgramSettings();

			// Every setting but the port is an action bound to the hotkey in its value.
			ArrayList actions = new ArrayList(Settings.ProSettings.Keys);
			actions.Sort();
			foreach(string sAction in actions)
			{
				if(sAction != "RemoteControlPort")
					mnuActions.MenuItems.Add(sAction + "\t" + Settings.ProSettings[sAction], new EventHandler(mnuAction_Click));
			}

			Macro.OnMacroStart += new Macro.MacroEventDelegate(Macro_OnMacroStart);
			Macro.OnMacroStop += new Macro.MacroEventDelegate(Macro_OnMacroStop);
			Macro.OnMacroLoop += new Macro.MacroEventDelegate(Macro_OnMacroLoop);
			Macro.OnMacroError += new Macro.MacroErrorDelegate(Macro_OnMacroError);
			Macro.OnMacroItemRun += new Macro.MacroItemDelegate(Macro_OnMacroItemRun);
			Server.OnCommand += new RemoteControlServer.RemoteControlServerDelegate(Server_OnCommand);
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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.List = new MacroIt.Controls.VRCoolList();
			this.pnlInput = new System.Windows.Forms.Panel();
			this.Number = new System.Windows.Forms.NumericUpDown();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.cboCommand = new System.Windows.Forms.ComboBox();
			this.FileSelector = new MacroIt.Controls.fileselector();
			this.Status = new System.Windows.Forms.StatusBar();
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuNew = new System.Windows.Forms.MenuItem();
			this.mnuOpen = new System.Windows.Forms.MenuItem();
			this.mnuSave = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuActions = new System.Windows.Forms.MenuItem();
			this.dlgOpen = new System.Windows.Forms.OpenFileDialog();
			this.dlgSave = new System.Windows.Forms.SaveFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.Number)).BeginInit();
			this.pnlInput.SuspendLayout();
			this.SuspendLayout();
			// 
			// List
			// 
			this.List.Dock = System.Windows.Forms.DockStyle.Fill;
			this.List.Name = "List";
			this.List.TabIndex = 1;
			this.List.KeyDown += new System.Windows.Forms.KeyEventHandler(this.List_KeyDown);
			// 
			// pnlInput
			// 
			this.pnlInput.Controls.Add(this.Number);
			this.pnlInput.Controls.Add(this.txtValue);
			this.pnlInput.Controls.Add(this.cboCommand);
			this.pnlInput.Controls.Add(this.FileSelector);
			this.pnlInput.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlInput.Name = "pnlInput";
			this.pnlInput.Size = new System.Drawing.Size(464, 56);
			this.pnlInput.TabIndex = 0;
			// 
			// Number
			// 
			this.Number.Location = new System.Drawing.Point(4, 4);
			this.Number.Maximum = new System.Decimal(65535);
			this.Number.Name = "Number";
			this.Number.Size = new System.Drawing.Size(64, 20);
			this.Number.TabIndex = 0;
			this.Number.Value = new System.Decimal(1);
			// 
			// txtValue
			// 
			this.txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtValue.Location = new System.Drawing.Point(72, 4);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(308, 20);
			this.txtValue.TabIndex = 1;
			this.txtValue.Text = "";
			// 
			// cboCommand
			// 
			this.cboCommand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cboCommand.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCommand.Items.AddRange(new object[] {"START", "LOOP", "STOP"});
			this.cboCommand.Location = new System.Drawing.Point(384, 4);
			this.cboCommand.Name = "cboCommand";
			this.cboCommand.Size = new System.Drawing.Size(76, 21);
			this.cboCommand.TabIndex = 2;
			// 
			// FileSelector
			// 
			this.FileSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.FileSelector.Location = new System.Drawing.Point(4, 28);
			this.FileSelector.Name = "FileSelector";
			this.FileSelector.Size = new System.Drawing.Size(456, 24);
			this.FileSelector.TabIndex = 3;
			// 
			// Status
			// 
			this.Status.Name = "Status";
			this.Status.TabIndex = 2;
			this.Status.Text = "Ready";
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {this.mnuFile, this.mnuActions});
			// 
			// mnuFile
			// 
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {this.mnuNew, this.mnuOpen, this.mnuSave, this.mnuExit});
			this.mnuFile.Text = "&File";
			this.mnuNew.Text = "&New";
			this.mnuNew.Click += new System.EventHandler(this.mnuNew_Click);
			this.mnuOpen.Text = "&Open...";
			this.mnuOpen.Click += new System.EventHandler(this.mnuOpen_Click);
			this.mnuSave.Text = "&Save...";
			this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
			this.mnuExit.Text = "E&xit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuActions
			// 
			this.mnuActions.Text = "&Actions";
			// 
			// dlgOpen, dlgSave
			// 
			this.dlgOpen.Filter = "All Files (*.*)|*.*";
			this.dlgSave.Filter = "All Files (*.*)|*.*";
			// 
			// frmMain
			// 
			this.ClientSize = new System.Drawing.Size(464, 373);
			this.Controls.Add(this.List);
			this.Controls.Add(this.pnlInput);
			this.Controls.Add(this.Status);
			this.KeyPreview = true;
			this.Menu = this.mnuMain;
			this.Name = "frmMain";
			this.Text = "MacroIt";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
			this.Load += new System.EventHandler(this.frmMain_Load);
			((System.ComponentModel.ISupportInitialize)(this.Number)).EndInit();
			this.pnlInput.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Plays, loops or stops the macro, or adds a step of the action's type after the selected
		/// row (at the end when none is selected), filled from the input boxes.
		/// </summary>
		private void DoAction(string sAction)
		{
			try
			{
				MacroItem itm = new MacroItem(MacroItem.ItemMacroType.None);
				string sValue = "";
				switch(sAction)
				{
					case "Start Macro":
						Macro.StartMacro(false);
						return;
					case "Loop Macro":
						Macro.StartMacro(true);
						return;
					case "Stop Macro":
						Macro.StopMacro();
						return;
					case "Blank Line":
						break;
					case "Pause":
					case "Beep":
						itm.MacroType = (sAction == "Pause") ? MacroItem.ItemMacroType.Pause : MacroItem.ItemMacroType.Beep;
						itm.SecondsToPause = (int)Number.Value;
						sValue = itm.SecondsToPause.ToString() + " s";
						break;
					case "Run File":
					case "Play Sound File":
						itm.MacroType = (sAction == "Run File") ? MacroItem.ItemMacroType.RunFile : MacroItem.ItemMacroType.PlaySound;
						itm.Filename = FileSelector.Filename.Text;
						sValue = itm.Filename;
						break;
					case "Left Click":
						itm.MacroType = MacroItem.ItemMacroType.LeftSingleClick;
						break;
					case "Left Double Click":
						itm.MacroType = MacroItem.ItemMacroType.LeftDoubleClick;
						break;
					case "Right Click":
						itm.MacroType = MacroItem.ItemMacroType.RightSingleClick;
						break;
					case "Right Double Click":
						itm.MacroType = MacroItem.ItemMacroType.RightDoubleClick;
						break;
					case "Move Mouse":
						itm.MacroType = MacroItem.ItemMacroType.MoveMouse;
						break;
					case "Press Key":
						itm.MacroType = MacroItem.ItemMacroType.PressKey;
						itm.KeyData = txtValue.Text;
						sValue = itm.KeyData;
						break;
					case "Type Text":
						itm.MacroType = MacroItem.ItemMacroType.SendString;
						itm.StringToSend = txtValue.Text;
						sValue = itm.StringToSend;
						break;
					case "Run Custom Code":
						itm.MacroType = MacroItem.ItemMacroType.RunCode;
						itm.CodeToRun = txtValue.Text;
						sValue = itm.CodeToRun;
						break;
					case "Trigger Remote Macro":
						itm.MacroType = MacroItem.ItemMacroType.RunRemote;
						itm.RemoteIP = txtValue.Text;
						itm.RemotePort = (int)Number.Value;
						itm.MacroCommand = cboCommand.SelectedIndex;
						sValue = cboCommand.Text + " " + itm.RemoteIP + ":" + itm.RemotePort.ToString();
						break;
					default:
						return;
				}
				if(sAction.IndexOf("Click") > -1 || sAction == "Move Mouse")
				{
					MouseAndKeyBoard.POINTAPI pnt = new MouseAndKeyBoard().GetMousePosition();
					itm.XPos = pnt.x;
					itm.YPos = pnt.y;
					sValue = pnt.x.ToString() + ", " + pnt.y.ToString();
				}
				itm.DisplayText = (sAction + " " + sValue).Trim();

				int iIndex = List.SelectedIndex + 1;
				if(iIndex > 0)
				{
					Macro.Items.Insert(iIndex, itm);
				}
				else
				{
					Macro.Items.Add(itm);
					iIndex = Macro.Items.Count - 1;
				}
				RefreshList();
				List.SelectedIndex = iIndex;
			}
			catch(Exception err)
			{
				Status.Text = err.Message;
			}
		}

		/// <summary>
		/// Fills the list again, one row for each item of the macro.
		/// </summary>
		public void RefreshList()
		{
			List.Items.Clear();
			foreach(MacroItem itm in Macro.Items)
			{
				List.Items.Add(new VRCoolListItem(itm.DisplayText, (int)itm.MacroType, itm));
			}
		}

		private void frmMain_KeyDown(object sender, KeyEventArgs e)
		{
			foreach(DictionaryEntry de in Settings.ProSettings)
			{
				if((string)de.Key == "RemoteControlPort")
					continue;

				KeyCombo k = new KeyCombo((string)de.Value);
				if((int)e.KeyCode == k.Key_Code && e.Shift == k.Key_Shift && e.Control == k.Key_Control && e.Alt == k.Key_Alt)
				{
					e.Handled = true;
					DoAction((string)de.Key);
					return;
				}
			}
		}

		private void List_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete && List.SelectedIndex > -1)
			{
				Macro.Items.Remove((MacroItem)((VRCoolListItem)List.SelectedItem).ReferenceLink);
				RefreshList();
			}
		}

		private void mnuAction_Click(object sender, System.EventArgs e)
		{
			DoAction(((MenuItem)sender).Text.Split('\t')[0]);
		}

		private void mnuNew_Click(object sender, System.EventArgs e)
		{
			Macro.CloseMacro();
			RefreshList();
		}

		private void mnuOpen_Click(object sender, System.EventArgs e)
		{
			if(dlgOpen.ShowDialog(this) == DialogResult.OK)
			{
				Macro.LoadMacro(dlgOpen.FileName);
				RefreshList();
			}
		}

		private void mnuSave_Click(object sender, System.EventArgs e)
		{
			if(dlgSave.ShowDialog(this) == DialogResult.OK)
			{
				Macro.SaveMacro(dlgSave.FileName);
			}
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void Macro_OnMacroStart(object sender, Macro.MacroEventArgs e)
		{
			Status.Text = "Macro started";
		}

		private void Macro_OnMacroStop(object sender, Macro.MacroEventArgs e)
		{
			Status.Text = "Macro stopped";
		}

		private void Macro_OnMacroLoop(object sender, Macro.MacroEventArgs e)
		{
			Status.Text = "Macro looped";
		}

		private void Macro_OnMacroError(object sender, Macro.MacroErrorArgs e)
		{
			Status.Text = e.err.Message;
		}

		private void Macro_OnMacroItemRun(object sender, Macro.MacroItemEventArgs e)
		{
			List.SelectedIndex = e.Index;
		}

		/// <summary>
		/// Raised on the listener thread, so the command is handed to the form's thread.
		/// </summary>
		private void Server_OnCommand(object sender, RemoteControlServer.RemoteControlServerEventArgs e)
		{
			this.BeginInvoke(new RemoteControlServer.RemoteControlServerDelegate(DoRemoteCommand), new object[] {sender, e});
		}

		private void DoRemoteCommand(object sender, RemoteControlServer.RemoteControlServerEventArgs e)
		{
			switch(e.Command.Trim())
			{
				case "START":
					DoAction("Start Macro");
					break;
				case "LOOP":
					DoAction("Loop Macro");
					break;
				case "STOP":
					DoAction("Stop Macro");
					break;
			}
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			try
			{
				Server.StartServer(int.Parse((string)Settings.ProSettings["RemoteControlPort"]));
			}
			catch(Exception err)
			{
				Status.Text = err.Message;
			}
		}

		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Macro.StopMacro();
			Server.StopServer();
			Settings.SaveSettings(Settings.DataFilename);
		}
	}
}
