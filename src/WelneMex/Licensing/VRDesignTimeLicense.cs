using System;
using System.ComponentModel;

namespace WelneMex.Licensing
{
	/// <summary>
	/// VRDesignTimeLicense Class - Avoids registry key creation and trial period inforcment during design mode.
	/// </summary> 
	public class VRDesignTimeLicense : License
	{
		/// <summary>
		/// Public fields. The provider always builds this license as unregistered with 0 days, so
		/// design mode never counts as registered or as a running trial.
		/// </summary>
		public System.Type type;

		public bool registered = false;
		public Int32 daysleft = 0;
		
		/// <summary>
		/// VRDesignTimeLicense Class - Constructor
		/// </summary>
		/// <param name="mtype">The control to licence.</param>
		/// <param name="mregistered">Is the estimated registration state of this control.</param>
		/// <param name="mdayleft">The estimated number of days left in the trial period.</param>
		public VRDesignTimeLicense(Type mtype, bool mregistered, Int32 mdayleft)
		{
			// A null type is rejected before any field is assigned.
			if(mtype == null){
				throw new System.NullReferenceException("The licensed type reference may not be null."); 
			}
			type = mtype;
			registered = mregistered;
			daysleft = mdayleft;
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
	}
}
