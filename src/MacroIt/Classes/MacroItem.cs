using System;

namespace MacroIt.Classes
{
    /// <summary>
    /// Saved with BinaryFormatter by field name, so renaming or removing a field breaks loading
    /// files saved earlier.
    /// </summary>
    [Serializable]
	public class MacroItem
	{	
        // * Type of Macro
        public ItemMacroType MacroType = ItemMacroType.None;
        // * Display Text
        public string DisplayText = "";
        // * String To Send - KeyBoard commands
        public string StringToSend = "";
        // * X Position For Mouse Movement/Click
        public int XPos = 0;
        // * Y Position For Mouse Movement/Click
        public int YPos = 0;
        // * Seconds To Pause
        public int SecondsToPause = 1;
        // * Code To Run
        public string CodeToRun = "";
        // * Code Type
        public string CodeType = "";
        // * Remote IP
        public string RemoteIP = "";
        // * Remote Port
        public int RemotePort = 1000;
        // * Run File
        public string Filename = "";
        // * Key Data
        public string KeyData = "";

        
        /// <summary>
        /// Remote command: 0 is START, 1 is LOOP, 2 is STOP.
        /// </summary>
        public int MacroCommand = 0;
        
        public MacroItem(ItemMacroType mType)
		{
			MacroType = mType;
		}
        /// <summary>
        /// Saved files store these by numeric value. Add new members at the end so existing files
        /// keep their meaning.
        /// </summary>
        public enum ItemMacroType
        {
            None,
            Pause,
            LeftSingleClick,
            LeftDoubleClick,
            RightSingleClick,
            RightDoubleClick,            
            PressKey,
            SendString,
            RunCode,
            RunRemote,
            RunFile,
            PlaySound,
            Beep,
            MoveMouse
        }        
	}
}
