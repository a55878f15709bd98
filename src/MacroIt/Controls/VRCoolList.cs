/*
 * Draws a ListBox itself with fixed 25-pixel rows. Each row gets a vertical gradient from
 * NormalColor, or SelectedColor when selected, down to FadeColor, plus a one-pixel separator line
 * at the bottom. After that the row shows, from left to right, its index, an icon from ImageList
 * and the item's text, each optional. fontSpacer carries the x position from one part to the next.
 * The color and Show properties only store values and trigger no repaint, so a change appears the
 * next time rows are drawn.
 */
namespace MacroIt.Controls
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;
	using System.Windows.Forms;


	public class VRCoolListItem
	{
		public Int32 ImageIndex = 0;
		public String DisplayText = "";
		/// <summary>
		/// Carried for the caller's use; the list never draws or reads it.
		/// </summary>
		public object ReferenceLink = null;

		public VRCoolListItem(String mDisplayText, Int32 mImageIndex, object mReferenceLink)
		{
			DisplayText = mDisplayText;
			ImageIndex = mImageIndex;
			ReferenceLink = mReferenceLink;
		}

		/// <summary>
		/// The ListBox and OnDrawItem both take the row text from here.
		/// </summary>
		public override string ToString()
		{
			 return DisplayText;
		}		
	}

	public class VRCoolList : System.Windows.Forms.ListBox
	{
		/// <summary>
		/// May stay null; then no icons are drawn.
		/// </summary>
		ImageList mImageList;

		private Color mNormalColor = Color.Gainsboro;
		private Color mSelectedColor = Color.DarkSalmon;
		private Color mFadeColor = Color.White;
		private Color mSeperator = Color.DarkGray;
		private Color mTextColor = Color.Black;
		private bool mShowItemNumbers = true;
		private bool mShowIcons = true;
		private bool mShowText = true;


		private System.ComponentModel.Container components = null;

		public VRCoolList()
		{
			InitializeComponent();
		}


		/// <summary>
		/// OwnerDrawFixed makes the ListBox call OnDrawItem for every row, all at ItemHeight.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "VRCoolList";
			this.DrawMode = DrawMode.OwnerDrawFixed;
			this.ItemHeight = 25;
		}


		public ImageList ImageList
		{
			get
			{
				return mImageList;
			}

			set
			{
				mImageList = value;
			}
		}

		public bool ShowText
		{
			get
			{
				return mShowText;
			}

			set
			{
				mShowText = value;
			}
		}

		public bool ShowIcons
		{
			get
			{
				return mShowIcons;
			}

			set
			{
				mShowIcons = value;
			}
		}

		public Color TextColor
		{
			get
			{
				return mTextColor;
			}
			set
			{
				mTextColor = value;
			}
		}

		public bool ShowItemNumbers
		{
			get
			{
				return mShowItemNumbers;
			}

			set
			{
				mShowItemNumbers = value;
			}
		}

		public Color Seperator
		{
			get
			{
				return mSeperator;
			}

			set
			{
				mSeperator = value;
			}
		}

		public Color NormalColor
		{
			get
			{
				return mNormalColor;
			}
			set
			{
				mNormalColor = value;
			}
		}

		public Color SelectedColor
		{
			get
			{
				return mSelectedColor;
			}
			set
			{
				mSelectedColor = value;
			}
		}

		public Color FadeColor
		{
			get
			{
				return mFadeColor;
			}
			set
			{
				mFadeColor = value;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}		

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			try
			{
				if(this.Items.Count == 0)
					return;

				if(e.Index < 0 || e.Index > Items.Count)
					return;
			
				Rectangle bounds = e.Bounds;
				PointF center = FindCenter(bounds);
				Font numFont = new Font("Arial", 8);
				Font normFont = new Font("Arial", 8, FontStyle.Bold, GraphicsUnit.Point);
				// Running x coordinate. It starts 6 pixels in, and each drawn part adds its width
				// plus the margin: index width w, then a 16-pixel icon, puts the text at 6 + w + 6
				// + 16 + 6.
				int fontSpacer = 6;
				Int32 margin = 6;
				SizeF measured = new SizeF(0,0);
				
				#region background
				// Selection is found in the flags' text, for example "SELECTED, FOCUS".
				string state = e.State.ToString().ToUpper();
				Boolean isSelected = false;
				if(state.IndexOf("SELECTED") > -1)
					isSelected = true;

				if(isSelected)
					e.Graphics.FillRectangle(new LinearGradientBrush(bounds, mSelectedColor, mFadeColor, LinearGradientMode.Vertical), bounds);
				else
					e.Graphics.FillRectangle(new LinearGradientBrush(bounds, mNormalColor, mFadeColor, LinearGradientMode.Vertical), bounds);

				// Drawn on the row's last pixel line, so it stays inside the row's bounds.
				e.Graphics.DrawLine(new Pen(mSeperator, 1), bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
				#endregion						
			
				#region Item Number
				if(mShowItemNumbers)
				{
					// The index is zero-based, so the first row shows 0; subtracting half the font
					// height centers the text on the row.
					e.Graphics.DrawString(e.Index.ToString(), numFont, new SolidBrush(mTextColor), fontSpacer, center.Y - numFont.Height / 2);
					measured += e.Graphics.MeasureString(e.Index.ToString(), numFont);

					fontSpacer += (int)measured.Width;
					fontSpacer += margin;
				}
				#endregion

				#region Item - Icon
				if(mShowIcons && (mImageList != null && mImageList.Images.Count > 0))
				{
					// The cast needs VRCoolListItem items; any other item type throws, and the
					// throw surfaces as the ArgumentException below.
					VRCoolListItem itemEx = (VRCoolListItem)this.Items[e.Index];
					// An index at or beyond the image count draws no icon and leaves no gap.
					if(itemEx.ImageIndex < mImageList.Images.Count)
					{
						mImageList.Draw(e.Graphics, fontSpacer, (int)center.Y - mImageList.ImageSize.Height / 2, itemEx.ImageIndex);
						fontSpacer += mImageList.ImageSize.Width;
						fontSpacer += margin;
					}
				}
				#endregion

				#region Item - Text
				if(mShowText)
				{
					// The text is bold but is placed using the regular font's height.
					e.Graphics.DrawString(this.Items[e.Index].ToString(), normFont, new SolidBrush(mTextColor), fontSpacer, center.Y - numFont.Height / 2);
					measured += e.Graphics.MeasureString(this.Items[e.Index].ToString(), numFont);
					fontSpacer += (int)measured.Width;
					fontSpacer += margin;

				}
				#endregion

				numFont.Dispose();
				normFont.Dispose();
			}
			catch(Exception ex)
			{
				// Any drawing error is rethrown as an ArgumentException that carries the original
				// exception's full text.
				throw new ArgumentException(ex.ToString());
			}

			base.OnDrawItem (e);
		}
			
		private PointF FindCenter(Rectangle rect)
		{				
			// Integer halving, so a row at Top 0 with Height 25 gives Bottom 25 minus 12, a center
			// y of 13.
			return new PointF(rect.Right - rect.Width / 2, rect.Bottom - rect.Height / 2);
		}

	}
}
