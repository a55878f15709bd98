using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization.Formatters.Binary;
using MacroIt.Classes;
using Xunit;

public class MacroTests
{
	[Fact]
	public void MoveMouseStepMovesThePointer()
	{
		Macro macro = new Macro();
		MacroItem itm = new MacroItem(MacroItem.ItemMacroType.MoveMouse);
		itm.XPos = 123;
		itm.YPos = 45;
		macro.Items.Add(itm);
		macro.StartMacro(false);

		MouseAndKeyBoard.POINTAPI pnt = new MouseAndKeyBoard().GetMousePosition();
		Assert.Equal(123, pnt.x);
		Assert.Equal(45, pnt.y);
	}

	[Fact]
	public void LoopPlaysAgainUntilStopped()
	{
		Macro macro = new Macro();
		int runs = 0;
		List<int> depths = new List<int>();
		macro.Items.Add(new MacroItem(MacroItem.ItemMacroType.None));
		macro.OnMacroItemRun += delegate { runs++; depths.Add(new StackTrace().FrameCount); };
		macro.OnMacroLoop += delegate { if (runs == 3) macro.StopMacro(); };
		macro.StartMacro(true);
		Assert.Equal(3, runs);
		Assert.False(macro.Running);
		// Every pass runs at the same depth, so a long loop cannot overflow the stack.
		Assert.Equal(depths[0], depths[2]);
	}

	[Fact]
	public void SavedMacroOpensAgainAndOtherFilesAreRefused()
	{
		string file = Path.GetTempFileName();
		try
		{
			Macro macro = new Macro();
			MacroItem itm = new MacroItem(MacroItem.ItemMacroType.PressKey);
			itm.KeyData = "Control+Shift(65)";
			macro.Items.Add(itm);
			macro.SaveMacro(file);

			Macro opened = new Macro();
			opened.LoadMacro(file);
			Assert.Equal(MacroItem.ItemMacroType.PressKey, opened.Items.Item(0).MacroType);
			Assert.Equal("Control+Shift(65)", opened.Items.Item(0).KeyData);

			using (Stream stream = File.Create(file))
				new BinaryFormatter().Serialize(stream, new Hashtable());
			Exception err = null;
			opened.OnMacroError += delegate(object sender, Macro.MacroErrorArgs e) { err = e.err; };
			opened.LoadMacro(file);
			Assert.NotNull(err);
			Assert.Equal(0, opened.Items.Count);
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void CloneKeepsTheRemoteCommand()
	{
		MacroItem itm = new MacroItem(MacroItem.ItemMacroType.RunRemote);
		itm.MacroCommand = 2;
		Assert.Equal(2, new MacroItemCollection().CloneItem(itm).MacroCommand);
	}

	[Fact]
	public void CustomCodeRunsAndItsErrorsReachOnMacroError()
	{
		string file = Path.GetTempFileName();
		try
		{
			Macro macro = new Macro();
			List<Macro.MacroErrorArgs> errors = new List<Macro.MacroErrorArgs>();
			macro.OnMacroError += delegate(object sender, Macro.MacroErrorArgs e) { errors.Add(e); };
			string[] scripts = {
				"class CScript { public void Main() { Undefined(); } }",
				"class CScript { public void Main() { throw new System.InvalidOperationException(); } }",
				"class CScript { public void Main() { System.IO.File.WriteAllText(@\"" + file + "\", new System.Data.DataTable(\"ran\").TableName); } }" };
			foreach (string script in scripts)
			{
				MacroItem itm = new MacroItem(MacroItem.ItemMacroType.RunCode);
				itm.CodeToRun = script;
				macro.Items.Add(itm);
			}
			// A dynamic assembly has no file to reference; the assemblies loaded after it are
			// still referenced.
			AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Dynamic"), AssemblyBuilderAccess.Run);
			Assembly.Load("System.Data, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
			macro.StartMacro(false);

			Assert.Equal(2, errors.Count);
			Assert.Contains("CS0103", errors[0].Text);
			Assert.IsType<InvalidOperationException>(Assert.IsType<TargetInvocationException>(errors[1].err).InnerException);
			Assert.Equal("ran", File.ReadAllText(file));
		}
		finally
		{
			File.Delete(file);
		}
	}
}
