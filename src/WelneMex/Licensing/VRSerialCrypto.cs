using System;
using System.Security.Cryptography;
using System.Text;

namespace WelneMex.Licensing
{
	/// <summary>
	/// VRSerialCrypto - Encrypts and Decrypts license strings
	/// </summary>
	public class VRSerialCrypto
	{
		//Crypto Values
		byte[] mKey = {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08};
		/// <summary>
		/// Encrypt and decrypt must use the same key and IV pair, or stored values cannot be read
		/// back.
		/// </summary>
		byte[] mIV = {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08};
        
		public VRSerialCrypto()
		{
		}

		/// <summary>
		/// EncryptString - Encrypts a string into a Base64 string
		/// </summary>
		public string EncryptString(string Data)
		{
			// ASCII turns non-ASCII characters into '?', so they do not round-trip.
			byte[] bytIn = Encoding.ASCII.GetBytes(Data); 
			byte[] bytOut = EncryptBytes(bytIn);
			return Convert.ToBase64String(bytOut);
		}
        
		/// <summary>
		/// EncryptBytes - Encrypts a byte Array
		/// </summary>
		public byte[] EncryptBytes(byte[] Data)
		{
			byte[] bytOut;
			DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
			ICryptoTransform desencrypt = DES.CreateEncryptor(mKey, mIV);
			// The output is padded to whole 8-byte blocks. For example, 10 input bytes become 16
			// bytes, or 24 Base64 characters.
			bytOut = desencrypt.TransformFinalBlock(Data, 0, Data.Length);
			desencrypt.Dispose();
			DES.Clear();
			return bytOut;
		}

		/// <summary>
		/// DecryptString - Decrypts a Base64 string
		/// </summary>
		public string DecryptString(string Data)
		{
			// Bad Base64 throws here. Data that fails to decrypt throws in DecryptBytes.
			byte[] bytIn = Convert.FromBase64String(Data);
			byte[] bytOut = DecryptBytes(bytIn);
			return Encoding.ASCII.GetString(bytOut);
		}
        
		/// <summary>
		/// DecryptBytes - Decrypts a byte array
		/// </summary>
		public byte[] DecryptBytes(byte[] Data)
		{
			byte[] bytOut;
			DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
			ICryptoTransform desdecrypt = DES.CreateDecryptor(mKey, mIV);
			bytOut = desdecrypt.TransformFinalBlock(Data, 0, Data.Length);
			desdecrypt.Dispose();
			DES.Clear();
			return bytOut;
		}
        
		/// <summary>
		/// VerifySerial - Determiens if a user name and serial number are valid
		/// </summary>
		public bool VerifySerial(string sUser, string sSerial)
		{
			//Get the serial number and convert to uppercase
			string sNewUser = DecryptString(sSerial).ToUpper();
        
			//Convert user name to uppercase
			sUser = sUser.ToUpper();
            
			// The comparison is ordinal, made after culture-sensitive uppercasing.
			if(sUser.Equals(sNewUser)) return (true);
			return( false);
		}    
	}
}
