/*
 * A predefined function page that holds presence simulation settings (recording span, recording
 * mode and start delay) together with two communication objects and a list of
 * PresenceSimulationChannel children. The page cannot be copied or cut, and only channels may be
 * placed beneath it. CreateImage writes a generic page record and nests a general record inside
 * it, which in turn holds every channel's record. LoadFromImage reads these back in the same
 * order, discards the fixed page fields, and rebuilds the channels from the nested records.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// PresenceSimulation
	/// </summary>
	[LocalizedText("ElementClass_PresenceSimulation")]
	[UIImage(UIElementImageIndex.PresenceSimulation)]
	[Serializable()]
	public class PresenceSimulation : PredefinedFunctionPage
	{
		#region Attributes

		private RecordingSpan m_enRecordingSpan;
		private RecordingMode m_enRecordingMode;
		private StartDelay m_enStartDelay;

		#endregion
		
		#region Construction
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public PresenceSimulation()
		{
			// These defaults must match the DefaultValue attributes on the properties, which the
			// property grid uses to decide whether a value is shown as changed.
			m_enRecordingSpan = RecordingSpan.Week;
			m_enRecordingMode = RecordingMode.Stop;
			m_enStartDelay = StartDelay.Delay30Seconds;
		}

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		protected PresenceSimulation(SerializationInfo clInfo, StreamingContext clContext)
			: base(clInfo, clContext)
		{
		}

		#endregion
		
		#region Properties

		[LocalizedText("ElementPresenceSimulation_RecordingSpan", "2|PropCategory_Function")]
		[DisplayOrder(200)]
		[DefaultValue(RecordingSpan.Week)]
		public RecordingSpan RecordingSpan
		{
			get
			{
				return m_enRecordingSpan;
			}
			set
			{
				// Equals compares the boxed enum values, so assigning the current value raises no
				// PropertyChanged.
				if(! Equals(value, m_enRecordingSpan))
				{
					RecordingSpan enOldValue = m_enRecordingSpan;
					m_enRecordingSpan = value;
					PropertyChanged("RecordingSpan", enOldValue, m_enRecordingSpan);
				}
			}
		}

		[LocalizedText("ElementPresenceSimulation_RecordingMode", "2|PropCategory_Function")]
		[DisplayOrder(205)]
		[DefaultValue(RecordingMode.Stop)]
		public RecordingMode RecordingMode
		{
			get
			{
				return m_enRecordingMode;
			}
			set
			{
				if(! Equals(value, m_enRecordingMode))
				{
					RecordingMode enOldValue = m_enRecordingMode;
					m_enRecordingMode = value;
					PropertyChanged("RecordingMode", enOldValue, m_enRecordingMode);
				}
			}
		}

		[LocalizedText("ElementPresenceSimulation_StartDelay", "2|PropCategory_Function")]
		[DisplayOrder(210)]
		[DefaultValue(StartDelay.Delay30Seconds)]
		public StartDelay StartDelay
		{
			get
			{
				return m_enStartDelay;
			}
			set
			{
				if(! Equals(value, m_enStartDelay))
				{
					StartDelay enOldValue = m_enStartDelay;
					m_enStartDelay = value;
					PropertyChanged("StartDelay", enOldValue, m_enStartDelay);
				}
			}
		}
		#endregion
		
		#region Internal element access

		protected override void CreateExternalCommunicationObjects()
		{
			m_aclExternalCommunicationObjects = new CommunicationObject[]
				{
					new CommunicationObject(this, "Function", false,
						(short) 1, (short) 1, "WTU"),
					new CommunicationObject(this, "Stop", false,
						(short) 1, (short) 1, "WTU"),
				};
		}
		
		#endregion
		
		#region Initialization

		public override void InitializeCaption()
		{
			// The caption stays unset until the page is attached to a root that has a device with
			// a text resource manager.
			if(null == Root) { return; }
			if(null == Root.Device) { return; }
			TextResourceManager clTRM = Root.Device.TextResourceManager;
			if(null == clTRM) { return; }
			
			// Uses UniquenessRule.None, whereas channels use Global; the resulting text is looked
			// up or added as a resource, and Caption stores that reference.
			string strCaption = GetStdCaption(clTRM, UniquenessRule.None);
			Caption = clTRM.FindOrAddTextResource(strCaption);
		}

		#endregion
		#region Visualization
		
		/// <summary>
		/// Defines which children this element may have.
		/// </summary>
		public override Type[] PossibleChildTypes
		{
			get
			{
				return new Type[]
				{
					typeof(PresenceSimulationChannel),
				};
			}
		}
		
		/// <summary>
		/// Returns whether the element may be copied.
		/// </summary>
		[Browsable(false)]
		public override bool CanCopy
		{
			get { return false; }
		}
		
		/// <summary>
		/// Returns whether the element may be deleted.
		/// </summary>
		[Browsable(false)]
		public override bool CanCut
		{
			get { return false; }
		}

		/// <summary>
		/// Returns whether the property is shown in the Properties window.
		/// </summary>
		protected override bool IsPropertyVisible(PropertyDescriptor prop)
		{
			// No extra filtering is applied: every property the base shows stays visible.
			if(! base.IsPropertyVisible(prop))
			{
				return false;
			}
			
			return true;
		}
		
		#endregion
		#region .cct File Support
		
		public override void CreateImage(CreateImageContext ctxt)
		{
			InvalidateCommunicationObjectIndexes();
			
			// The outer record uses the generic predefined function page layout; its size position
			// is kept so it can be patched after all nested data.
			ushort iElementSizePosition = ctxt.WriteElementHeader(0, ParamDesc.PageFunctionPredefined);
			
			ctxt.WriteElementData(Caption);
			ctxt.WriteElementData(Visible);
			ctxt.WriteElementData(PageID);
			// This 65535 word is read back as a page reference and discarded in LoadFromImage, as
			// is the false that follows.
			ctxt.WriteElementData((ushort) 65535);
			ctxt.WriteElementData(false);
			ctxt.WriteElementData(PasswordProtection);
			ctxt.WriteElementData(PasswordUser);
			
			// The general record starts inside the page record and carries the presence simulation
			// settings.
			ushort iPresenceSimulationPosition = ctxt.WriteElementHeader(0, ParamDesc.PresenceSimulationGeneral);
			
			ctxt.WriteElementData(Caption);
			ctxt.WriteElementData((byte) RecordingSpan);
			ctxt.WriteElementData((byte) RecordingMode);
			ctxt.WriteElementData((byte) StartDelay);
			ushort wComIndex, wComCount;
			// Writes the visible communication objects and returns their first index and count,
			// which are stored so LoadFromImage can read the same objects back.
			ctxt.CreateCommunicationObjects(VisibleCommunicationObjects, out wComIndex, out wComCount);
			ctxt.WriteElementData(wComIndex);
			ctxt.WriteElementData(wComCount);

			// Channels are written inside the general record, so both patched sizes include their
			// bytes.
			foreach(Element clChild in Children)
			{
				clChild.CreateImage(ctxt);
			}
			// The inner size is patched before the outer one, each from its own saved position.
			ctxt.PatchElementSize(iPresenceSimulationPosition);
			ctxt.PatchElementSize(iElementSizePosition);
		}
		
		public override void LoadFromImage(LoadImageContext ctxt)
		{
			Caption = ctxt.ReadElementDataTextRef();
			Visible = (bool) ctxt.ReadElementDataBool();
			// The page ID goes straight into the field instead of through a property.
			m_clPageID = ctxt.ReadElementDataPageRef();
			ctxt.ReadElementDataPageRef();
			ctxt.ReadElementDataBool();
			PasswordProtection = (bool) ctxt.ReadElementDataBool();
			PasswordUser = ctxt.ReadElementDataUserRef();

			LoadImageContext clNoDeviceCtxt = ctxt.ReadElementHeader();
			// This second caption overwrites the first one read above; CreateImage writes the same
			// Caption in both places.
			Caption = clNoDeviceCtxt.ReadElementDataTextRef();
			// These assignments go through the setters, so each loaded value that differs from the
			// default raises PropertyChanged.
			RecordingSpan = (RecordingSpan) clNoDeviceCtxt.ReadElementDataByte();
			RecordingMode = (RecordingMode) clNoDeviceCtxt.ReadElementDataByte();
			StartDelay = (StartDelay) clNoDeviceCtxt.ReadElementDataByte();
			ushort wComIndex = clNoDeviceCtxt.ReadElementDataWord();
			ushort wComCount = clNoDeviceCtxt.ReadElementDataWord();
			clNoDeviceCtxt.ReadCommunicationObjects(VisibleCommunicationObjects, wComIndex, wComCount);
			LoadImageContext clElementCtxt;
			// ReadElementHeader returns null when the general record has no further nested
			// records, which ends the loop.
			while((clElementCtxt = clNoDeviceCtxt.ReadElementHeader()) != null)
			{
				Element clChild = null;
				ParamDesc enParamDesc = clElementCtxt.CurrentParamDesc;
				if(enParamDesc == ParamDesc.PresenceSimulationChannel)
				{
					clChild = new PresenceSimulationChannel();
				}
				else
				{
					// Records of any other type are traced and not added, and loading continues
					// with the next record.
					System.Diagnostics.Trace.WriteLine(string.Format("W#PresenceSimulation.LoadFromImage: " +
						"ignoring unexpected child {0}", clElementCtxt.CurrentParamDesc));
				}
				if(clChild != null)
				{
					// Each channel reads its own data from its record context before it is
					// attached to this page.
					clChild.LoadFromImage(clElementCtxt);
					AddChild(clChild);
				}
			}
			
		}
		
		#endregion
	}
}
