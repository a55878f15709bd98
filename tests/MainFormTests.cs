using System;
using System.Drawing;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MacroIt;
using MacroIt.Classes;
using MacroIt.Controls;
using Xunit;

/// <summary>
/// These create frmMain directly, and so begin behind the licence check in Main.
/// </summary>
public class MainFormTests
{
	static void Press(Control control, Keys keys)
	{
		typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(control, new object[] { new KeyEventArgs(keys) });
	}

	[Fact]
	public void HotkeysAddStepsAfterTheSelectedRowAndDeleteRemovesIt()
	{
		using (frmMain form = new frmMain())
		{
			form.txtValue.Text = "hello";
			Press(form, Keys.Control | Keys.Shift | Keys.T);
			Press(form, Keys.Control | Keys.Shift | Keys.B);
			MacroItem itm = form.Macro.Items.Item(0);
			Assert.Equal(MacroItem.ItemMacroType.SendString, itm.MacroType);
			Assert.Equal("hello", itm.StringToSend);
			Assert.Same(itm, ((VRCoolListItem)form.List.Items[0]).ReferenceLink);

			form.List.SelectedIndex = 0;
			form.Number.Value = 3;
			Press(form, Keys.Control | Keys.Shift | Keys.P);
			Assert.Equal(MacroItem.ItemMacroType.Pause, form.Macro.Items.Item(1).MacroType);
			Assert.Equal(3, form.Macro.Items.Item(1).SecondsToPause);
			Assert.Equal(3, form.List.Items.Count);

			Press(form.List, Keys.Delete);
			Assert.Equal(MacroItem.ItemMacroType.None, form.Macro.Items.Item(1).MacroType);
			Assert.Equal(2, form.List.Items.Count);
		}
	}

	[Fact]
	public void RemoteStartPlaysTheMacro()
	{
		frmMain form = new frmMain();
		bool played = false;
		form.Macro.Items.Add(new MacroItem(MacroItem.ItemMacroType.None));
		form.RefreshList();
		form.Macro.OnMacroItemRun += delegate { played = true; };
		form.Show();
		try
		{
			WaitFor(delegate { return form.Server.Running; });
			int port = int.Parse((string)form.Settings.ProSettings["RemoteControlPort"]);
			// A client that resets its connection leaves the server listening.
			TcpClient dropped = new TcpClient("127.0.0.1", port);
			dropped.LingerState = new LingerOption(true, 0);
			dropped.Client.Close();
			new RemoteControlClient("127.0.0.1", port, "start").StartClient();
			WaitFor(delegate { return played; });
		}
		finally
		{
			form.Close();
		}
	}

	[Fact]
	public void ListDrawsARowWhoseImageIndexIsPastTheLastImage()
	{
		using (VRCoolList list = new VRCoolList())
		using (Bitmap bmp = new Bitmap(200, 25))
		using (Graphics g = Graphics.FromImage(bmp))
		{
			list.ImageList = new ImageList();
			list.ImageList.Images.Add(new Bitmap(16, 16));
			list.Items.Add(new VRCoolListItem("Beep", 1, null));
			typeof(VRCoolList).GetMethod("OnDrawItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list,
				new object[] { new DrawItemEventArgs(g, list.Font, new Rectangle(0, 0, 200, 25), 0, DrawItemState.None) });
		}
	}

	static void WaitFor(Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!done() && DateTime.Now < end)
		{
			Application.DoEvents();
			Thread.Sleep(10);
		}
		Assert.True(done());
	}
}
