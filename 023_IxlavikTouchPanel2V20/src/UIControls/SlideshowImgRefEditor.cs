using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing;

using Ixlavik.TouchPanel2V20.BusinessLogic;



namespace Ixlavik.TouchPanel2V20.UIControls {
	/// <summary>
	/// Modal editor for SlideshowImgRef values that also paints a thumbnail of the chosen image in
	/// the grid cell.
	/// </summary>
	public class SlideshowImgRefEditor : System.Drawing.Design.UITypeEditor {

		public SlideshowImgRefEditor() {}

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(
			System.ComponentModel.ITypeDescriptorContext ctxt
			) {
			return System.Drawing.Design.UITypeEditorEditStyle.Modal;
		}

		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context) {
			return true;
		}

		public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e) {
			SlideshowImgRef symRef = (SlideshowImgRef)e.Value;
			if( symRef != null && !symRef.IsEmpty ) {
				//	since value is a reference to an image resource, we need to get the reference document
				//	in order to retrieve the image data
				Element elem = e.Context.Instance as Element;
				if( elem != null ) {
					Root r = elem.Root;
					if( r != null && r.Device != null && r.Device.SlideshowImgResourceManager != null ) {
						Bitmap bmp = r.Device.SlideshowImgResourceManager.GetImageAsBitmap( symRef );
						if( bmp != null ) {
							//	adjust size to be maximum size based on the bounds rectangle while ensuring the size ratio of the bitmap
							GraphicsUnit gu = GraphicsUnit.Pixel;

							RectangleF bmpBounds = bmp.GetBounds( ref gu );

							Rectangle rcTarget = e.Bounds;

							// Fits the bitmap into the cell at its own aspect ratio by shrinking
							// only the dimension in excess; for a 20x16 cell and a 100x50 image
							// the ratio 1.25 is below 2, so the height becomes 20*50/100 = 10.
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
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService( typeof( IWindowsFormsEditorService ) );	

			if( edSvc == null ) {
				return null;
			}

			Element elem = ctxt.Instance as Element;
			// As in PaintValue, an element without Root or Device keeps its value.
			if( elem != null && elem.Root != null && elem.Root.Device != null ) {
				Device device = elem.Root.Device;
				// The final false is passed to ImageResourceEditor as it stands; the editor is
				// disposed when the dialog closes.
				using( ImageResourceEditor editor = new ImageResourceEditor( device, device.SlideshowImgResourceManager, false ) ) {
					editor.CloseOnDoubleClick = true;
					if( value is SlideshowImgRef ) {
						editor.SelectedImage = (SlideshowImgRef)value;
					}
					if( edSvc.ShowDialog( editor ) == DialogResult.OK ) {
						// Only OK takes the dialog's selection; otherwise the original value
						// stays.
						value = editor.SelectedImage;
					}
				}
			}

			return value;
		}

	}
}
