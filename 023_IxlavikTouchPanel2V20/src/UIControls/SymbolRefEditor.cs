/*
 * A drop-down property-grid editor for symbol references. EditValue builds an owner-drawn ListBox
 * holding each symbol the element's device reports, paired with its bitmap, and preselects the
 * entry equal to the current value. It hands the list to the editor service, which returns once
 * the drop-down closes. ListMeasureItem, ListDrawItem and ListClick work through the instance
 * fields m_clList, m_sdwMaxImageWidth and m_clEdSvc, which EditValue sets up before the list is
 * shown and clears afterwards. PaintValue separately draws the current symbol as a thumbnail
 * fitted into the property cell.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing;

using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.UIControls {

	public class SymbolRefEditor : System.Drawing.Design.UITypeEditor {
		/// <summary>
		/// Used both as the height of every list row and as the minimum width of the icon column.
		/// </summary>
		private const int cnDefaultImageWidth = 58;
		private ListBox m_clList;
		private IWindowsFormsEditorService m_clEdSvc;
		/// <summary>
		/// Widest symbol image seen while filling the list, never below cnDefaultImageWidth;
		/// ListDrawItem starts every name to the right of it so the names line up.
		/// </summary>
		private int m_sdwMaxImageWidth;
		public SymbolRefEditor() {
			m_clList = null;
			m_clEdSvc = null;
		}

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(
			System.ComponentModel.ITypeDescriptorContext ctxt
			) {
			return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
		}

		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context) {
			return true;
		}

		public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e) {
			SymbolRef symRef = (SymbolRef)e.Value;
			if( symRef != null && !symRef.IsEmpty ) {
				//	since value is a reference to a sym resource, we need to get the reference document
				//	in order to retrieve the sym data
				Element elem = e.Context.Instance as Element;
				if( elem != null ) {
					Root r = elem.Root;
					if( r != null && r.Device != null && r.Device.SymbolResourceManager != null ) {
						Bitmap bmp = r.Device.SymbolResourceManager.GetImageAsBitmap( symRef );
						if( bmp != null ) {
							//	adjust size to be maximum size based on the bounds rectangle while ensuring the size ratio of the bitmap
							GraphicsUnit gu = GraphicsUnit.Pixel;

							RectangleF bmpBounds = bmp.GetBounds( ref gu );

							Rectangle rcTarget = e.Bounds;

							// Fits the bitmap into the cell without distortion: for a 20x16 cell
							// (ratio 1.25) and a 32x32 bitmap (ratio 1), the cell is relatively
							// wider, so the width shrinks to 16*32/32 = 16 and a 16x16 image is
							// drawn; otherwise the height is shrunk instead.
							if( rcTarget.Width / (double)rcTarget.Height > bmpBounds.Width / bmpBounds.Height ) {
								rcTarget.Width = (int)( rcTarget.Height * bmpBounds.Width / bmpBounds.Height );
							} else {
								rcTarget.Height = (int)( rcTarget.Width * bmpBounds.Height / bmpBounds.Width );
							}

							e.Graphics.DrawImage( bmp, rcTarget, bmpBounds, gu );
						}
					}
				}
			}
		}

		public override object EditValue(
			System.ComponentModel.ITypeDescriptorContext ctxt,
			System.IServiceProvider provider,
			object value
			) {
			// Reset first so that ListClick never acts on a service left over from an earlier
			// call.
			m_clEdSvc = null;
			//	the Provider passed here offers a IWindowsFormsEditorService interface for
			//	sophisticated editor support :)
			if( provider != null ) {
				m_clEdSvc = (IWindowsFormsEditorService)provider.GetService( typeof( IWindowsFormsEditorService ) );
			}

			if( m_clEdSvc != null ) {
				//	create a dialog containing the list of available symbols
				m_clList = new ListBox();
				m_clList.Name = "SymbolList";
				m_clList.BorderStyle = BorderStyle.None;
				m_clList.DrawMode = DrawMode.OwnerDrawVariable;
				m_clList.Height = 13 * 36;

				// Reset on every call so that a wide image from an earlier edit doesn't widen the
				// icon column now.
				m_sdwMaxImageWidth = SymbolRefEditor.cnDefaultImageWidth;
				m_clList.MeasureItem += new MeasureItemEventHandler( this.ListMeasureItem );
				m_clList.DrawItem += new DrawItemEventHandler( this.ListDrawItem );

				//	fill dialog with symbols
				Element elem = ctxt.Instance as Element;
				if( elem != null ) {
					//	get Symbol Resource Manager through Root/Device
					Root r = elem.Root;
					if( r != null && r.Device != null && r.Device.SymbolResourceManager != null ) {
						ResourceRef[] resources = r.Device.SymbolResourceManager.GetResources();
						SymbolRef symRef;
						Image      img;
						int        index;
						int        imageWidth;
						foreach( ResourceRef rr in resources ) {
							// The cast requires every resource from the symbol manager to be a
							// SymbolRef; any other type throws InvalidCastException.
							symRef = (SymbolRef)rr;
							img    = r.Device.SymbolResourceManager.GetImageAsBitmap( symRef );

							index = m_clList.Items.Add( new SymbolItem( symRef, img ) );
							// The entry equal to the current value is selected, so the list opens
							// on the current symbol.
							if( object.Equals( symRef, value ) ) {
								m_clList.SelectedIndex = index;
							}
							if( img != null ) {
								imageWidth = img.Width;
								if( imageWidth > m_sdwMaxImageWidth ) {
									m_sdwMaxImageWidth = imageWidth;
								}
							}
						}
					}
				}

				m_clList.Click += new System.EventHandler( this.ListClick );
				
				// This call returns only after the drop-down closes, either through ListClick or
				// when the user dismisses it.
				m_clEdSvc.DropDownControl( m_clList );
				
				// With no selection, for example an empty list or an element without a Root or
				// Device, the original value is returned unchanged.
				if( m_clList.SelectedItem != null ) {
					Trace.WriteLine( String.Format( "SymbolRefEditor: new value {0}={1}", ((SymbolItem)m_clList.SelectedItem).SymbolRef, m_clList.SelectedItem.ToString() ) );
					value = ((SymbolItem)m_clList.SelectedItem).SymbolRef;
				} else {
					Trace.WriteLine( "SymbolRefEditor: SelectedItem == null" );
				}
				// Cleared so that the handlers, which still hang on the discarded list, find
				// nothing to act on.
				m_clEdSvc = null;
				m_clList = null;
			}

			return value;
		}

		//	listview handlers and class implementation following
		private void ListClick( object sender, System.EventArgs e ) {
			if( m_clEdSvc != null ) {
				m_clEdSvc.CloseDropDown();
			}
		}
		private void ListMeasureItem( object sender, System.Windows.Forms.MeasureItemEventArgs e ) {
			// Every row gets the same fixed height; ListDrawItem scales each icon to fit that
			// height.
			e.ItemHeight = SymbolRefEditor.cnDefaultImageWidth;
		}
		private void ListDrawItem( object sender, System.Windows.Forms.DrawItemEventArgs e ) {
			if( e.Index >= 0 ) {
				Rectangle recIcon = e.Bounds;
				SymbolItem itemSym = (SymbolItem)m_clList.Items[e.Index];
				GraphicsUnit gu;
				RectangleF bmpBounds;
				if( itemSym.Image != null ) {
					gu = GraphicsUnit.Pixel;
					bmpBounds = itemSym.Image.GetBounds( ref gu );
					if( recIcon.Height < bmpBounds.Height ) {
						//	icon a bit smaller
						recIcon.Y += (int)(recIcon.Height - bmpBounds.Height) / 2;
						recIcon.Height = (int)bmpBounds.Height;
					}
					// The icon width follows the image's aspect ratio: a 32x16 image in a 58-pixel
					// row becomes 58*32/16 = 116 wide.
					recIcon.Width = (int)( recIcon.Height * bmpBounds.Width / bmpBounds.Height );
					//	draw bitmap scaled on rectangle
					e.Graphics.DrawImage( itemSym.Image, recIcon, bmpBounds, gu );
				}
				else {
					// Without an image the full icon column is reserved, so the name still starts
					// at the same x position.
					recIcon.Width = m_sdwMaxImageWidth;
				}

				//	draw resource name right to the icon
				SizeF itemSize  = e.Graphics.MeasureString( itemSym.ToString(), m_clList.Font );
				Rectangle rectText = e.Bounds;
				// Text starts at the further of two points, 4 pixels past the widest icon or the
				// right edge of this icon: with a widest icon of 58 and an icon ending at 116, it
				// starts at 116.
				rectText.X = Math.Max( m_sdwMaxImageWidth + 4, recIcon.Right );
				// Centers the text vertically in the row.
				rectText.Y += ( rectText.Height - (int)itemSize.Height ) / 2;

				e.Graphics.DrawString( itemSym.ToString(), m_clList.Font, Brushes.Black, rectText.X, rectText.Y );
			}

			if ((e.State & DrawItemState.Focus) != 0) {
				e.DrawFocusRectangle();
			}
		}

		private class SymbolItem {
			private SymbolRef  m_clSymbolRef;
			private Image m_clImage;
			public SymbolItem( SymbolRef clSymbolRef, Image clImage ) {
				m_clSymbolRef  = clSymbolRef;
				m_clImage = clImage;
			}
			public SymbolRef SymbolRef { 
				get {
					return m_clSymbolRef;
				}
			}
			public Image Image  {
				get {
					return m_clImage;
				}
			}
			/// <summary>
			/// Null or empty references show a localized placeholder; any other reference shows its
			/// 16-bit value as four uppercase hex digits, so 0x1A becomes "X001A.ico".
			/// </summary>
			public override string ToString() {
				if( m_clSymbolRef == null || m_clSymbolRef.IsEmpty ) {
					return ResFactory.ResourceManager.GetString( "ResourceRef_Empty" );
				} else {
					return String.Format( "X{0:X4}.ico", m_clSymbolRef.ToUInt16() );
				}
			}
		}
	}
}
