/*
 * Holds the program's settings in a string-keyed Hashtable, filled first with default hotkey
 * entries and a remote control port. The table is then replaced by the contents of settings.dat in
 * the startup folder when that file exists. LoadSettings reads the file through a BinaryFormatter
 * whose binder accepts only Hashtable, and rebuilds the defaults on any failure. SaveSettings
 * writes the whole table back.
 */
namespace MacroIt.Classes
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Windows.Forms;

	[Serializable]
	public class ProgramSettings
	{
		public Hashtable ProSettings = new Hashtable();
		public string DataFilename = "";

		public ProgramSettings()
		{
			// A trailing backslash is added only when missing, so "C:\Tools" and "C:\Tools\" both
			// give "C:\Tools\settings.dat".
			DataFilename = Application.StartupPath;
			if(!DataFilename.EndsWith("\\"))
				DataFilename += "\\";
			DataFilename += "settings.dat";

			ProSettings = new Hashtable();
			HotKeysSetup();
			LoadSettings(DataFilename);
		}

		/// <summary>
		/// Add throws on a duplicate key, so this must only run on an empty table; the constructor
		/// and the catch in LoadSettings both create a new table first.
		/// </summary>
		public void HotKeysSetup()
		{
			ProSettings.Add("Start Macro", "R, Shift, Control (82)");
			ProSettings.Add("Loop Macro", "L, Shift, Control (76)");
			ProSettings.Add("Stop Macro", "S, Shift, Control (83)");
			ProSettings.Add("Blank Line", "B, Shift, Control (66)");
			ProSettings.Add("Pause", "P, Shift, Control (80)");
			ProSettings.Add("Run File", "F, Shift, Control (70)");
			ProSettings.Add("Play Sound File", "D, Shift, Control (68)");
			ProSettings.Add("Beep", "I, Shift, Control (73)");
			ProSettings.Add("Left Click", "F1, Shift, Control (112)");
			ProSettings.Add("Left Double Click", "F2, Shift, Control (113)");
			ProSettings.Add("Right Click", "F3, Shift, Control (114)");
			ProSettings.Add("Right Double Click", "F4, Shift, Control (115)");
			ProSettings.Add("Move Mouse", "F5, Shift, Control (116)");
			ProSettings.Add("Press Key", "K, Shift, Control (75)");
			ProSettings.Add("Type Text", "T, Shift, Control (84)");
			ProSettings.Add("Run Custom Code", "C, Shift, Control (67)");
			ProSettings.Add("Trigger Remote Macro", "M, Shift, Control (77)");

			ProSettings.Add("RemoteControlPort", "1000");
		}

		public void LoadSettings(String Filename)
		{
			try
			{
				// With no file the defaults built by the constructor stay as they are.
				if(!File.Exists(Filename))
					return;

				ProSettings.Clear();
				IFormatter formatter = new BinaryFormatter();
				// Only a Hashtable may be read back; any other type throws, and the catch below
				// puts the defaults back.
				formatter.Binder = new SettingsBinder();
				using(Stream stream = new FileStream(Filename, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// The loaded table replaces the defaults outright, so a key missing from the
					// file is not restored from HotKeysSetup.
					ProSettings = (Hashtable)formatter.Deserialize(stream);
				}
			}
			catch (Exception)
			{
				ProSettings = new Hashtable();
				HotKeysSetup();
			}
		}
		
		/// <summary>
		/// FileMode.Create truncates an existing file, and every exception is swallowed, so the
		/// caller gets no sign of whether the write happened.
		/// </summary>
		public void SaveSettings(String Filename)
		{
			try
			{
				IFormatter formatter = new BinaryFormatter();
				using(Stream stream = new FileStream(Filename, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					formatter.Serialize(stream, ProSettings);
				}
			}
			catch (Exception)
			{
			}
		}

		private sealed class SettingsBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// The assembly name is ignored; only the full type name is compared.
				if(typeName == typeof(Hashtable).FullName)
					return typeof(Hashtable);

				throw new SerializationException("Unexpected type in settings file.");
			}
		}
	}
}
