using System;
using System.ComponentModel;
using Microsoft.Win32;
using WelneMex.Licensing;

namespace WelneMex.Licensing
{
	/// <summary>
	/// VRLicenseProvider - Custom .Net Licensing Provider
	/// </summary>
	public class VRLicenseProvider : LicenseProvider
	{
		private DateTime dInstall;
		private string sSerial = "Wn8zlIzDNromyHZCYxYma7oJMtaicic+";
		private string sRegKey = "Software\\ExampleVendor\\Keys";
		private string sRegValue = "";
		private string sRegDate = "";
		private bool registered = false;
		private int daysleft = 0;
		private DateTime dNow = DateTime.Now;
		private VRSerialCrypto crypt = new VRSerialCrypto();
		
		public VRLicenseProvider()
		{
		}

		/// <summary>
		/// See License Provider for details.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			// are we running in design mode or not?
			if (context.UsageMode == LicenseUsageMode.Runtime) {
				// see if we can find a registry key for this control
				RegistryKey key = Registry.CurrentUser.OpenSubKey(sRegKey);
                
				if (key != null) {
					// The serial is stored under a value named by the type's GUID, so each
					// licensed control type is registered separately.
					sRegValue = (string)key.GetValue(type.GUID.ToString());
                    
					if (sRegValue != null) {
						registered = crypt.VerifySerial(sRegValue, sSerial);
                        
						if (registered) {
							// the serial key has been accepted
							daysleft = 0;
						} else {
							// if we aren't registered check the trail date                            
							GetDaysLeft("d" + type.GUID.ToString());
						}
					} else {
						// a valid registry key doesn't exist 
						registered = false;
						GetDaysLeft("d" + type.GUID.ToString());
					}
				} else {
					// a valid registry key doesn't exist 
					registered = false;

					// create a new registry key
					key = Registry.CurrentUser.CreateSubKey(sRegKey);
					// GetDaysLeft reopens this key itself for writing, so the key must be created
					// before that call.
					GetDaysLeft("d" + type.GUID.ToString());
				}
				// The key is non-null on every path here, because the else branch creates it.
				key.Close();
				return new VRRunTimeLicense(type, sSerial, registered, daysleft, sRegKey);
			}
			// Design mode never reads or writes the registry.
			return new VRDesignTimeLicense(type, false, 0);
		}

		private void GetDaysLeft(string sKeyName)
		{
			RegistryKey key = Registry.CurrentUser.OpenSubKey(sRegKey, true);
		    
			// Get the user regirstry key
			sRegDate = (string)key.GetValue(sKeyName);
		    
			// if date value exists atempt to descrypt and determine days used
			if (sRegDate != null) {
				// This reads back the encrypted short-date string written below. The string is
				// parsed with the current culture, so the culture must match the one that wrote
				// it.
				dInstall = DateTime.Parse(crypt.DecryptString(
					sRegDate));
			} else {
				// if date value does not exist create it and store it in the registry
				string spass = crypt.EncryptString(DateTime.Now.ToShortDateString());
				// dNow is taken when the provider is constructed, not on each call. The stored
				// string holds the date only, so later runs measure from midnight of that day.
				dInstall = dNow;
				key.SetValue(sKeyName, spass);
			}
		    
			//Determine days used and days left in trial
			TimeSpan ts = new TimeSpan(dNow.Ticks - dInstall.Ticks);
			// Installed 10 days ago gives 30 - 10 = 20. A stored date more than 30 days old, or
			// one in the future (more than 30 left), is clamped to 0.
			daysleft = 30 - ts.Days;
			if (daysleft < 0 | daysleft > 30) {
				daysleft = 0;
			}
			key.Close();
		}
	}
}
