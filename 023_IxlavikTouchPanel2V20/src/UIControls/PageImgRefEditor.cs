/*
 * Design-time editor for a page image reference property: it draws a thumbnail of the referenced
 * bitmap in the property grid and opens a modal image picker to change the reference. Both paths
 * reach the image store through the edited Element's Root and Device. PaintValue looks up the
 * bitmap through the device's PageImgResourceManager and fits it into the given bounds. EditValue
 * passes the current reference to an ImageResourceEditor, which closes on double-click.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Ixlavik.TouchPanel2V20.BusinessLogic;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// Zusammenfassung für PageImgRefEditor.
	/// </summary>
	public class PageImgRefEditor : UITypeEditor
	{
		////////////////////////////////////////////
		#region constructor

		public PageImgRefEditor()
		{
		}

		#endregion
		////////////////////////////////////////////
		#region publics

		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext ctxt )
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override bool GetPaintValueSupported( System.ComponentModel.ITypeDescriptorContext context )
		{
			return true;
		}

		
		public override void PaintValue(PaintValueEventArgs e)
		{
			
			PageImgRef _clValue=(PageImgRef) e.Value;

			if (_clValue!=null && !_clValue.IsEmpty)
			{
				Element _clElement=e.Context.Instance as Element;
				if (_clElement!=null)
				{
					Root _clRoot=_clElement.Root;
					if (_clRoot!=null && _clRoot.Device!=null && _clRoot.Device.PageImgResourceManager!=null)
					{
						Bitmap _clImage=_clRoot.Device.PageImgResourceManager.GetImageAsBitmap(_clValue);
						if (_clImage!=null)
						{
							GraphicsUnit _eUnit=GraphicsUnit.Pixel;
							RectangleF _stSrcRect=_clImage.GetBounds(ref _eUnit);
							Rectangle _stDstRect=e.Bounds;

							// Keeps the aspect ratio: for 40x20 bounds and a 100x100 image, 2.0 >
							// 1.0, so the width shrinks to 20*100/100 = 20, giving a 20x20
							// rectangle at the bounds' top-left.
							if ((double)_stDstRect.Width/(double)_stDstRect.Height > (double)_stSrcRect.Width/(double)_stSrcRect.Height)
							{
								_stDstRect.Width=(int)((double)_stDstRect.Height*(double)_stSrcRect.Width/_stSrcRect.Height);
							}
							else
							{
								_stDstRect.Height=(int)((double)_stDstRect.Width*(double)_stSrcRect.Height/_stSrcRect.Width);
							}

							e.Graphics.DrawImage(_clImage, _stDstRect, _stSrcRect, _eUnit);
						}
					}
				}
			}
		}


		public override object EditValue( System.ComponentModel.ITypeDescriptorContext ctxt,System.IServiceProvider provider, object value )
		{
			IWindowsFormsEditorService _clEdSvc=(IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
			
			if (_clEdSvc==null)
			{
				// Without the editor service no dialog can be shown, and null is returned rather
				// than the incoming value.
				return null;
			}

			Element _clElement=ctxt.Instance as Element;
			// As in PaintValue, an element without Root or Device keeps its value.
			if (_clElement!=null && _clElement.Root!=null && _clElement.Root.Device!=null)
			{
				Device					clDevice=_clElement.Root.Device;

				using (ImageResourceEditor _clEditor=new ImageResourceEditor(clDevice, clDevice.PageImgResourceManager, true))
				{
					_clEditor.CloseOnDoubleClick=true;
					if (value is PageImgRef)
					{
						_clEditor.SelectedImage=(PageImgRef) value;
					}

					// Only an OK result replaces the value; cancelling returns the incoming
					// reference unchanged.
					if (_clEdSvc.ShowDialog(_clEditor)==DialogResult.OK)
					{
						value=_clEditor.SelectedImage;
					}
				}
			}

			return value;
		}
 
		#endregion
	}
}
