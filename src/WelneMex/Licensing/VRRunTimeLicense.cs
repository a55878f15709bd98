using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WelneMex.Licensing
{
	/// <summary>
	/// VRRunTimeLicense Class - Determines the registration state during runtime and displays the NagScreen if necessary.
	/// </summary>
	public class VRRunTimeLicense : License
	{
		public System.Type type;

		public bool registered = false;
		public Int32 daysleft = 0;
		string sSerial = "";
		string sRegKey = "";
		/// <summary>
		/// VRRunTimeLicense Class - Constructor
		/// </summary>
		/// <param name="mtype">The control to licence.</param>
		/// <param name="mserial">The serial key to verify the registration state agianst.</param>
		/// <param name="mregistered">Is indication if this control is registered.</param>
		/// <param name="mdayleft">The number of days left in the trial period.</param>
		/// <param name="mregKey">The root registry key to use to store user registration.</param>
		public VRRunTimeLicense(Type mtype, string mserial, 
			bool mregistered, Int32 mdayleft, string mregKey)
		{
			type = mtype;
			registered = mregistered;
			daysleft = mdayleft;
			sSerial = mserial;
			sRegKey = mregKey;
			if(mtype == null){
				throw new System.NullReferenceException("The licensed type reference may not be null."); 
			}
		}

		/// <summary>
		/// Releases the license.
		/// </summary>
		public override void Dispose()
		{
		}

		/// <summary>
		/// The license key; always null.
		/// </summary>
		public override string LicenseKey{ get {return null;}}

		/// <summary>
		/// Displays the user input prompt for registration.
		/// </summary>
		public void ShowNagScreen(IWin32Window owner)
		{
			// The form is given the remaining trial days.
			frmVRNagScreen frmNag = new frmVRNagScreen(daysleft);
			// register the control
			if(frmNag.ShowDialog(owner) == DialogResult.OK)
			{
				VRSerialCrypto crypt = new VRSerialCrypto();
				// The entered code is compared with the decrypted serial after both are
				// uppercased.
				registered = crypt.VerifySerial(frmNag.UserCode, sSerial);
				
				// if the serial key checks out save it in the registry for later use
				if (registered){
					// The key is expected to exist, because GetLicense creates it at runtime.
					RegistryKey key = Registry.CurrentUser.OpenSubKey(sRegKey, true);
					// This is the same value name that GetLicense reads on the next start, so
					// registration persists per user and per control type.
					key.SetValue(type.GUID.ToString(), frmNag.UserCode);
					key.Close();
				    
					// This matches what GetLicense reports for a registered control.
					daysleft = 0;
					MessageBox.Show(owner, "Thank you for registering this program.", "Thank You", MessageBoxButtons.OK, MessageBoxIcon.Information);
				} else {
					MessageBox.Show(owner, "Invalid Serial Number!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
                frmNag.Dispose();
			}
		}
	}
}
