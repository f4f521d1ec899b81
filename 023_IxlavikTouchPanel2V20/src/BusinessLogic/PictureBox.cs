/*
 * Models a picture element on a function page. Its width and height, counted in grid cells, are
 * limited by how many cells remain to the right of and below its slot. GetMaxWidthHeight derives
 * those limits from the page orientation, the button order, whether the shortcut bar is visible,
 * and the element's position among its visible siblings. MaxWidth and MaxHeight pass these limits
 * to the setters, to Check and to FilterEnumValues. CreateImage and LoadFromImage write and read
 * the same field sequence in the binary image, so their orders must stay in step.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Picture box.
	/// </summary>
	[LocalizedText("ElementClass_PictureBox")]
	[Serializable()]
	[UIImage(UIElementImageIndex.PictureBox)]
	public class PictureBox : VisualElement
	{
		#region Attributes
		
		private PageImgRef m_clPicture;
		
		private PictureWidth m_enWidth;
		private PictureHeight m_enHeight;
		
		#endregion
		
		#region Construction
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public PictureBox()
		{
			// New boxes start at Size1 in both directions, the smallest value the range checks
			// accept.
			m_enWidth = PictureWidth.Size1;
			m_enHeight = PictureHeight.Size1;
		}
		
		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		protected PictureBox(SerializationInfo clInfo, StreamingContext clContext)
			: base(clInfo, clContext)
		{
		}
		
		#endregion
		
		#region Internal element access
		
		[LocalizedText("ElementPictureBox_Picture", "1|PropCategory_Appearance")]
		[DisplayOrder(300)]
		public PageImgRef Picture
		{
			get { return m_clPicture; }
			set {
				// Both sides are cast to ResourceRef, so that type's inequality decides whether
				// anything changed; an unchanged reference raises no PropertyChanged.
				if((ResourceRef) value != (ResourceRef) m_clPicture)
				{
					PageImgRef clOldValue = m_clPicture;
					m_clPicture = value;
					PropertyChanged("Picture", clOldValue, m_clPicture);
				}
			}
		}
		
		[LocalizedText("ElementPictureBox_Width", "1|PropCategory_Appearance")]
		[DefaultValue(PictureWidth.Size1)]
		[DisplayOrder(200)]
		public PictureWidth Width
		{
			get { return m_enWidth; }
			set {
				if(value != m_enWidth)
				{
					// The valid range is 1 up to MaxWidth, which depends on the current slot; for
					// example, the last slot of a three-column row allows only 1, so any larger
					// value is passed to ReportPropertyOutOfRange.
					if((byte) value < 1 || (byte) value > MaxWidth)
					{
						ReportPropertyOutOfRange("Width", value);
					}
					PictureWidth enOldValue = m_enWidth;
					m_enWidth = value;
					PropertyChanged("Width", enOldValue, m_enWidth);
				}
			}
		}
		
		[Browsable(false)]
		public byte MaxWidth
		{
			get
			{
				byte bMaxWidth, bMaxHeight;
				// Both limits are recomputed on every read, and only the width is kept.
				GetMaxWidthHeight(out bMaxWidth, out bMaxHeight);
				return bMaxWidth;
			}
		}
		
		[LocalizedText("ElementPictureBox_Height", "1|PropCategory_Appearance")]
		[DefaultValue(PictureHeight.Size1)]
		[DisplayOrder(210)]
		public PictureHeight Height
		{
			get { return m_enHeight; }
			set {
				if(value != m_enHeight)
				{
					// Same rule as Width: valid heights run from 1 to MaxHeight, the number of
					// rows from this slot to the bottom of the grid.
					if((byte) value < 1 || (byte) value > MaxHeight)
					{
						ReportPropertyOutOfRange("Height", value);
					}
					PictureHeight enOldValue = m_enHeight;
					m_enHeight = value;
					PropertyChanged("Height", enOldValue, m_enHeight);
				}
			}
		}
		
		[Browsable(false)]
		public byte MaxHeight
		{
			get
			{
				byte bMaxWidth, bMaxHeight;
				GetMaxWidthHeight(out bMaxWidth, out bMaxHeight);
				return bMaxHeight;
			}
		}

		#endregion
		
		#region Validation
		
		public override void Check(ICheckResult clResult, Device.CheckOptions enOptions)
		{
			base.Check(clResult, enOptions);
			
			byte bMaxWidth, bMaxHeight;
			GetMaxWidthHeight(out bMaxWidth, out bMaxHeight);

			// Sizes are checked again here because a box that was in range when set can exceed its
			// limit once siblings, orientation or button order move its slot.
			if((byte) Width > bMaxWidth || (byte) Height > bMaxHeight)
			{
				clResult.ReportError(
					CheckSeverity.Error,
					this,
					string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Check_PictureBoxTooBig"),
								  Root.Device.TextResourceManager.GetText(Page.Caption, 0),
								  Root.Device.TextResourceManager.GetText(Caption, 0),
								  (byte) Width,
								  (byte) Height,
								  bMaxWidth,
								  bMaxHeight
								 )
				);
			}
		}
		
		#endregion
		
		#region .cct File Support
		
		public override void CreateImage(CreateImageContext ctxt)
		{
			InvalidateCommunicationObjectIndexes();
			
			// WriteElementHeader returns the position of the size field, which PatchElementSize
			// fills in after all data is written.
			ushort iElementSizePosition = ctxt.WriteElementHeader(0, ParamDesc.PictureBox);

			ctxt.WriteElementData(Caption);
			ctxt.WriteElementData(Visible);
			ctxt.WriteElementData((ushort) m_enWidth);
			ctxt.WriteElementData((ushort) m_enHeight);
			// Two fixed 65535 words sit between the sizes and the picture; LoadFromImage skips
			// them with two 2-byte skips, so both sides must keep them.
			ctxt.WriteElementData((ushort) 65535);
			ctxt.WriteElementData((ushort) 65535);
			ctxt.WriteElementData(Picture);

			ctxt.PatchElementSize(iElementSizePosition);
		}
		
		public override void LoadFromImage(LoadImageContext ctxt)
		{
			Caption = ctxt.ReadElementDataTextRef();
			Visible = (bool) ctxt.ReadElementDataBool();
			// Width and Height are assigned to the fields directly, so neither the range check nor
			// change notification runs during loading.
			m_enWidth  = (PictureWidth)  ctxt.ReadElementDataWord();
			m_enHeight = (PictureHeight) ctxt.ReadElementDataWord();
			ctxt.Skip(2);
			ctxt.Skip(2);
			Picture = ctxt.ReadElementDataPageImgRef();
		}
		
		#endregion

		#region Other GUI

		public override TypeConverter.StandardValuesCollection
				FilterEnumValues(System.Type clEnumType, TypeConverter.StandardValuesCollection clValues)
		{
			TypeConverter.StandardValuesCollection clNewValues = clValues;
			
			// change ranges for Width and Height according to MaxWidth and MaxHeight
			
			if(clEnumType == typeof(PictureWidth))
			{
				// Only the first MaxWidth standard values are kept, so the property grid offers
				// only sizes that fit. This relies on clValues being ordered from Size1 upward;
				// for example, MaxWidth 2 keeps entries 0 and 1.
				ArrayList clAL = new ArrayList(MaxWidth);
				
				for(byte b = 0; b < MaxWidth; b++)
				{
					clAL.Add(clValues[b]);
				}
				clNewValues = new TypeConverter.StandardValuesCollection(clAL);
			}
			else if(clEnumType == typeof(PictureHeight))
			{
				ArrayList clAL = new ArrayList(MaxHeight);
				
				for(byte b = 0; b < MaxHeight; b++)
				{
					clAL.Add(clValues[b]);
				}
				clNewValues = new TypeConverter.StandardValuesCollection(clAL);
			}
			
			return clNewValues;
		}
		
		#endregion
		#region Flim Flam Stuff
		
		private void GetMaxWidthHeight(out byte bMaxWidth, out byte bMaxHeight)
		{
			// These 3 by 4 defaults are returned when there is no parent or root, or when the
			// element is not found among the page's visible children.
			bMaxWidth = 3;
			bMaxHeight = 4;
			if(null == Parent) { return; }
			Root clRoot = Parent.Root;
			if(null == clRoot) { return; }
			
			ButtonOrder enOrder = clRoot.GeneralSettings.ButtonOrder;
			bool bLandscape = clRoot.GeneralSettings.OrientationIsLandscape;

			Element clCurrEle = this;
			// Inside a container, the container's slot on the page is what counts, so the
			// container's parent is taken as the FunctionPage.
			if(Parent is Container) { clCurrEle = Parent; }
			FunctionPage clFP = (FunctionPage) clCurrEle.Parent;
			
			int iIndex = 0;
			bool bFound = false;
			// iIndex counts the visible siblings before this element, excluding the shortcut bar;
			// hidden elements do not take a slot.
			foreach(VisualElement clChild in clFP.Children)
			{
				if(clChild is ShortcutBar) { continue; }
				if(!clChild.Visible) { continue; }
				
				if(clChild == clCurrEle)
				{
					bFound = true;
					break;
				}
				iIndex++;
			}
			if(! bFound) { return; }
			
			// Each branch treats the page as a grid of columns by rows: landscape is 3x3 with the
			// shortcut bar and 3x4 without; portrait is 2x5 and 2x6. The result is the number of
			// columns and rows from the slot to the grid's right and bottom edges, including the
			// slot itself.
			if(bLandscape)
			{
				if(clFP.ShortcutBarVisible)
				{
					if(enOrder == ButtonOrder.RightThenDown)
					{
						// RightThenDown fills rows left to right, so the column is index % columns
						// and the row is (index / columns) % rows.
						bMaxWidth  = (byte) (3 - (iIndex % 3));
						bMaxHeight = (byte) (3 - ((iIndex / 3) % 3));
					}
					else
					{
						// Any other order fills columns top to bottom, so the row is index % rows
						// and the column is (index / rows) % columns.
						bMaxWidth  = (byte) (3 - ((iIndex / 3) % 3));
						bMaxHeight = (byte) (3 - (iIndex % 3));
					}
				}
				else
				{
					if(enOrder == ButtonOrder.RightThenDown)
					{
						// Example, landscape without the bar and index 4: column 4 % 3 = 1 gives
						// width 2, and row (4 / 3) % 4 = 1 gives height 3.
						bMaxWidth  = (byte) (3 - (iIndex % 3));
						bMaxHeight = (byte) (4 - ((iIndex / 3) % 4));
					}
					else
					{
						// Example, index 5: row 5 % 4 = 1 gives height 3, and column (5 / 4) % 3 =
						// 1 gives width 2.
						bMaxWidth  = (byte) (3 - ((iIndex / 4) % 3));
						bMaxHeight = (byte) (4 - (iIndex % 4));
					}
				}
			}
			else // portrait
			{
				if(clFP.ShortcutBarVisible)
				{
					if(enOrder == ButtonOrder.RightThenDown)
					{
						bMaxWidth  = (byte) (2 - (iIndex % 2));
						bMaxHeight = (byte) (5 - ((iIndex / 2) % 5));
					}
					else
					{
						bMaxWidth  = (byte) (2 - ((iIndex / 5) % 2));
						bMaxHeight = (byte) (5 - (iIndex % 5));
					}
				}
				else
				{
					if(enOrder == ButtonOrder.RightThenDown)
					{
						bMaxWidth  = (byte) (2 - (iIndex % 2));
						bMaxHeight = (byte) (6 - ((iIndex / 2) % 6));
					}
					else
					{
						bMaxWidth  = (byte) (2 - ((iIndex / 6) % 2));
						bMaxHeight = (byte) (6 - (iIndex % 6));
					}
				}
			}
		}
		
		#endregion
	}
}
