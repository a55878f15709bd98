using System;
namespace MacroIt.Classes
{
	public class KeyCombo
	{
		public bool Key_Alt = false;
		public bool Key_Control = false;
		public bool Key_Shift = false;
		public int Key_Code = 0;
		
		private string sOriginal = "";
        public KeyCombo(string KeyString)
		{
            sOriginal = KeyString;
            Parse();
        }
		
		/// <summary>
		/// "Control+Shift(65)" sets Control and Shift, and Key_Code becomes 65, the digits between
		/// the first "(" and the first ")". Any failure, such as non-digits there or a null string,
		/// leaves the fields as set so far.
		/// </summary>
		private void Parse()
		{
			try
			{
				if (sOriginal == "")
				{
					return;
				}
				sOriginal = sOriginal.ToUpper();
				int iS, iE;			
				iS = sOriginal.IndexOf("(");
				iE = sOriginal.IndexOf(")");
				if (sOriginal.IndexOf("SHIFT") > -1)
				{
					Key_Shift = true;
				}
				if (sOriginal.IndexOf("CONTROL") > -1)
				{
					Key_Control = true;
				}
				// This is a substring match, so any text containing ALT sets Alt.
				if (sOriginal.IndexOf("ALT") > -1)
				{
					Key_Alt = true;
				}				
				if ((iS > -1) && (iE > -1))
				{
					iS++;
					string s = sOriginal.Substring(iS, iE - iS);				
					Key_Code = int.Parse(s);
				}
			}
			catch
			{
			}
		}
	}
}
