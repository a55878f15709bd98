using System;
using System.Collections;
namespace MacroIt.Classes
{
	/// <summary>
	/// A collection that stores <see cref='MacroItem'/> objects.
	/// </summary>
    [Serializable]
	public class MacroItemCollection : CollectionBase 
	{

		/// <summary>
		/// Adds a <see cref='MacroItem'/> with the specified value to the 
		/// <see cref='MacroItemCollection'/> .
		/// </summary>
		/// <param name="mItem">The <see cref='MacroItem'/> to add.</param>
		/// <seealso cref='System.Collections.ArrayList.Add'/>
		public void Add(MacroItem mItem)
		{
			// CollectionBase rejects null, so Add(null) throws ArgumentNullException.
			List.Add(mItem);
		}

		/// <summary>
		/// Inserts a <see cref='MacroItem'/> into the <see cref='MacroItemCollection'/> at the specified index.
		/// </summary>
		/// <param name="index"> The zero-based index at which <paramref name="mItem"/> should be inserted.</param>
		/// <param name="mItem">The <see cref='MacroItem'/> to insert.</param>
		/// <seealso cref='System.Collections.ArrayList.Insert'/>
		public void Insert(int index, MacroItem mItem)
		{
			List.Insert(index, mItem);
		}
       
		/// <summary>
		/// Gets the <see cref='MacroItem'/> at the given index in the 
		///    <see cref='MacroItemCollection'/> .
		/// </summary>
		public MacroItem Item(int index) 
		{
			// Throws ArgumentOutOfRangeException when index is outside 0 to Count - 1.
			return ((MacroItem) List[index]);
		}      

		/// <summary>
		/// Removes a specific <see cref='MacroItem'/> from the 
		///    <see cref='MacroItemCollection'/> .
		/// </summary>
		/// <param name="mItem">The <see cref='MacroItem'/> to remove from the <see cref='MacroItemCollection'/> .</param>
		/// <exception cref="ArgumentException"><paramref name="mItem"/> is not found in the Collection. </exception>
		public void Remove(MacroItem mItem) 
		{
			List.Remove(mItem);
		}

		/// <summary>
		/// Checks to see if a <see cref='MacroItem'/> is in the 
		///    <see cref='MacroItemCollection'/> .
		/// </summary>
		/// <param name="mItem">The <see cref='MacroItem'/> to locate in the <see cref='MacroItemCollection'/> .</param>
		/// <returns> <see langword='true'/> if the <paramref name="mItem"/> is found in the 
		/// <see cref='MacroItemCollection'/>; otherwise, <see langword='false'/>.
		/// </returns>
		/// <seealso cref='System.Collections.ArrayList.Contains'/>
		public bool Contains(MacroItem mItem)
		{
			return List.Contains(mItem);
		}
		/// <summary>
		/// Obtains an <see cref='System.Collections.IList'/> filled with the 
		///    <see cref='MacroItem'/> objects 
		///    in this <see cref='MacroItemCollection'/>
		/// </summary>
		/// <returns>
		/// An <see cref='System.Collections.IList'/> that can be used to enumerate the 
		///    <see cref='MacroItem'/> objects in this <see cref='MacroItemCollection'/>
		///
		/// </returns>
		public IList ClientList() 
		{
			// This is the live list, not a copy. Objects added through it are not type-checked,
			// and a non-MacroItem stored there makes Item throw InvalidCastException.
			return List;
		}
        /// <summary>
        /// Returns a new item that is not added to any collection. Its string fields refer to the
        /// same immutable strings as the source.
        /// </summary>
        public MacroItem CloneItem(MacroItem nMacroItem)
        {
            MacroItem nItem = new MacroItem(nMacroItem.MacroType);
            nItem.CodeToRun = nMacroItem.CodeToRun;
            nItem.CodeType = nMacroItem.CodeType;
            nItem.DisplayText = nMacroItem.DisplayText;
            nItem.Filename = nMacroItem.Filename;
            nItem.KeyData = nMacroItem.KeyData;
            nItem.MacroCommand = nMacroItem.MacroCommand;
            nItem.MacroType = nMacroItem.MacroType;
            nItem.RemoteIP = nMacroItem.RemoteIP;
            nItem.RemotePort = nMacroItem.RemotePort;
            nItem.SecondsToPause = nMacroItem.SecondsToPause;
            nItem.StringToSend = nMacroItem.StringToSend;
            nItem.XPos = nMacroItem.XPos;
            nItem.YPos = nMacroItem.YPos;
            return nItem;
        }
	}
}
