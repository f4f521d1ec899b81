using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.BusinessLogic 
{
	/// <summary>Represents an alarm message in the design.</summary>
	[Serializable]
	[LocalizedText("ElementClass_AlarmMessage")]
	[UIImage(UIElementImageIndex.AlarmMessage)]
	public class AlarmMessage : FunctionElement
	{
		/// <summary>
		/// Initializes a new <see cref="AlarmMessage"/> instance.
		/// </summary>
		public AlarmMessage() 
		{
			// These defaults must agree with the DefaultValue attributes on the properties.
			// ConfirmationString is left null, and Check allows for that.
			m_boGeneratePopUp = true;
			m_enAlertDataPointType = DataPointTypeAlert.DPT_1;
			m_enAlertTrigger = OnOffTelegram.On;
			m_boBuzzer = true;
			m_enBuzzerTimeout = BuzzerTimeout.Max5Minutes;
			m_boSendOnConfirmation = true;
			m_enConfirmationValue = OnOffTelegram.Off;
			m_boExternalConfirmation = false;
			m_enExternalConfirmationTrigger = OnOffTelegram.Off;
			m_clPageID = new PageRef();
			m_boHistoryEntry = true;
			m_bMaxEntryCount = 20;
			m_boAppearEntry = true;
			m_boDisAppearEntry = true;
			m_boConfirmationEntry = true;
		}

		#region Properties

		/// <summary>
		/// True if the alarm message should generate a pop-up window.
		/// </summary>
		[ DisplayOrder(110) ]
		[ LocalizedText("ElementAlarmMessage_GeneratePopUp", "1|PropCategory_Appearance") ]
		[ DefaultValue(true) ]
		[ AffectsPropertyVisibility ]
		public bool GeneratePopUp
		{
			get { return m_boGeneratePopUp; }
			set
			{
				// An equal value returns before any undo transaction is opened, so reassigning the
				// current value records nothing.
				if ( !Object.Equals(value,m_boGeneratePopUp) )
				{
					// Every setter that changes visibility runs inside an undo transaction. Any
					// exception ends it with false and is rethrown, so the field change and the
					// notifications are discarded together.
					ParentUndoUnit clUndoUnit = StartUndoTransaction();
					try
					{
						bool boOldValue = m_boGeneratePopUp;
						m_boGeneratePopUp = value;
						PropertyChanged("GeneratePopUp",boOldValue,m_boGeneratePopUp);
						PropertyVisibilityChanged();
						EndUndoTransaction(clUndoUnit,true);
					}
					catch (Exception)
					{
						EndUndoTransaction(clUndoUnit,false);
						throw;
					}
				}
			}
		}
		
		/// <summary>
		/// Data point type of the 'Alert' communication object.
		/// </summary>
		[ DisplayOrder(200) ]
		[ LocalizedText("ElementAlarmMessage_AlertDataPointType", "2|PropCategory_Function") ]
		[ DefaultValue(DataPointTypeAlert.DPT_1) ]
		[ AffectsCommunicationObjectVisibility ]
		[ AffectsPropertyVisibility ]
		public DataPointTypeAlert AlertDataPointType
		{
			get { return m_enAlertDataPointType; }
			set
			{
				if ( !Object.Equals(value,m_enAlertDataPointType) )
				{
					ParentUndoUnit clUndoUnit = StartUndoTransaction();
					try
					{
						// This runs before the field is assigned. If the user declines,
						// OperationAbortedException leaves the old type in place, and the
						// transaction is ended unsuccessfully.
						CheckOkToDeleteAssociations("AlertDataPointType",value);
						DataPointTypeAlert enOldValue = m_enAlertDataPointType;	
						m_enAlertDataPointType = value;
						PropertyChanged("AlertDataPointType",enOldValue,m_enAlertDataPointType);
						PropertyVisibilityChanged();
						// Switching between DPT_1 and DPT_16 swaps which of the Switch and Text
						// communication objects are visible.
						CommunicationObjectVisibilityChanged();
						EndUndoTransaction(clUndoUnit,true);
					}
					catch (Exception)
					{
						EndUndoTransaction(clUndoUnit,false);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// DPT 1 telegram value to send if entering the AlarmMessage state.
		/// </summary>
		[ DisplayOrder(210) ]
		[ LocalizedText(">ElementAlarmMessage_AlertTrigger", "2|PropCategory_Function") ]
		[ DefaultValue(OnOffTelegram.On) ]
		public OnOffTelegram AlertTrigger
		{
			get { return m_enAlertTrigger; }
			set
			{
				// This setter and the other setters without an undo transaction affect no
				// visibility, so they only raise PropertyChanged.
				if ( !Object.Equals(value,m_enAlertTrigger) )
				{
					OnOffTelegram enOldValue = m_enAlertTrigger;
					m_enAlertTrigger = value;
					PropertyChanged("AlertTrigger",enOldValue,m_enAlertTrigger);
				}
			}
		}

		/// <summary>
		/// True if the alarm message should activate a buzzer signal while it is displayed.
		/// </summary>
		[ DisplayOrder(300) ]
		[ LocalizedText("ElementAlarmMessage_Buzzer", "2|PropCategory_Function") ]
		[ DefaultValue(true) ]
		[ AffectsPropertyVisibility ]
		public bool Buzzer
		{
			get { return m_boBuzzer; }
			set
			{
				if ( !Object.Equals(value,m_boBuzzer) )
				{
					ParentUndoUnit clUndoUnit = StartUndoTransaction();
					try
					{
						bool boOldValue = m_boBuzzer;
						m_boBuzzer = value;
						PropertyChanged("Buzzer",boOldValue,m_boBuzzer);
						PropertyVisibilityChanged();
						EndUndoTransaction(clUndoUnit,true);
					}
					catch (Exception)
					{
						EndUndoTransaction(clUndoUnit,false);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Specifies how long the buzzer should sound (5 minutes, until confirmation).
		/// </summary>
		[ DisplayOrder(310) ]
		[ LocalizedText(">ElementAlarmMessage_BuzzerTimeout", "2|PropCategory_Function") ]
		[ DefaultValue(BuzzerTimeout.Max5Minutes) ]
		public BuzzerTimeout BuzzerTimeout
		{
			get { return m_enBuzzerTimeout; }
			set
			{
				if ( !Object.Equals(value,m_enBuzzerTimeout) )
				{
					BuzzerTimeout enOldValue = m_enBuzzerTimeout;
					m_enBuzzerTimeout = value;
					PropertyChanged("BuzzerTimeout",enOldValue,m_enBuzzerTimeout);
				}
			}
		}

		/// <summary>
		/// True if the alarm message should activate the 'AlertSwitch' communication object while it
		/// is displayed, then send the value specified in the 'ConfirmationValue' property on
		/// confirmation.
		/// </summary>
		[ DisplayOrder(400) ]
		[ LocalizedText("ElementAlarmMessage_SendOnConfirmation", "2|PropCategory_Function") ]
		[ DefaultValue(true) ]
		[ AffectsCommunicationObjectVisibility ]
		[ AffectsPropertyVisibility ]
		public bool SendOnConfirmation
		{
			get { return m_boSendOnConfirmation; }
			set
			{
				if ( !Object.Equals(value,m_boSendOnConfirmation) )
				{
					ParentUndoUnit clUndoUnit = StartUndoTransaction();
					try
					{
						// The value is passed boxed. CheckOkToDeleteAssociations unboxes it as
						// Boolean for this property name.
						CheckOkToDeleteAssociations("SendOnConfirmation",value);
						bool boOldValue = m_boSendOnConfirmation;
						m_boSendOnConfirmation = value;
						PropertyChanged("SendOnConfirmation",boOldValue,m_boSendOnConfirmation);
						PropertyVisibilityChanged();
						CommunicationObjectVisibilityChanged();
						EndUndoTransaction(clUndoUnit,true);
					}
					catch (Exception)
					{
						EndUndoTransaction(clUndoUnit,false);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// DPT 1 telegram value to send on confirmation if enabled via the 'SendOnConfirmation'
		/// property.
		/// </summary>
		[ DisplayOrder(410) ]
		[ LocalizedText(">ElementAlarmMessage_ConfirmationValue", "2|PropCategory_Function") ]
		[ DefaultValue(OnOffTelegram.Off) ]
		public OnOffTelegram ConfirmationValue
		{
			get { return m_enConfirmationValue; }
			set
			{
				if ( !Object.Equals(value,m_enConfirmationValue) )
				{
					OnOffTelegram enOldValue = m_enConfirmationValue;
					m_enConfirmationValue = value;
					PropertyChanged("ConfirmationValue",enOldValue,m_enConfirmationValue);
				}
			}
		}

		/// <summary>
		/// Confirmation text to be sent on confirmation. Only used when 'AlertDataPointType'
		/// property is 'DPT16_ASCII'.
		/// </summary>
		[ DisplayOrder(420) ]
		[ LocalizedText(">ElementAlarmMessage_ConfirmationString", "2|PropCategory_Function") ]
		public TextRef ConfirmationString
		{
			get { return m_clConfirmationString; }
			set
			{
				if ( !Object.Equals(value,m_clConfirmationString) )
				{
					TextRef clOldValue = m_clConfirmationString;
					m_clConfirmationString = value;
					PropertyChanged("ConfirmationString",clOldValue,m_clConfirmationString);
				}
			}
		}

		/// <summary>
		/// True if an external confirmation is possible. Triggering the associated
		/// communication object will confirm the alarm message.
		/// </summary>
		[ DisplayOrder(450) ]
		[ LocalizedText("ElementAlarmMessage_ExternalConfirmation", "2|PropCategory_Function") ]
		[ DefaultValue(false) ]
		[ AffectsCommunicationObjectVisibility ]
		[ AffectsPropertyVisibility ]
		public bool ExternalConfirmation
		{
			get { return m_boExternalConfirmation; }
			set
			{
				if ( !Object.Equals(value,m_boExternalConfirmation) )
				{
					ParentUndoUnit clUndoUnit = StartUndoTransaction();
					try
					{
						CheckOkToDeleteAssociations("ExternalConfirmation",value);
						bool boOldValue = m_boExternalConfirmation;
						m_boExternalConfirmation = value;
						PropertyChanged("ExternalConfirmation",boOldValue,m_boExternalConfirmation);
						PropertyVisibilityChanged();
						CommunicationObjectVisibilityChanged();
						EndUndoTransaction(clUndoUnit,true);
					}
					catch (Exception)
					{
						EndUndoTransaction(clUndoUnit,false);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Trigger value that is required for external confirmation. Default is 0.
		/// </summary>
		[ DisplayOrder(460) ]
		[ LocalizedText(">ElementAlarmMessage_ExternalConfirmationTrigger", "2|PropCategory_Function") ]
		[ DefaultValue(OnOffTelegram.Off) ]
		public OnOffTelegram ExternalConfirmationTrigger
		{
			get { return m_enExternalConfirmationTrigger; }
			set
			{
				if ( !Object.Equals(value,m_enExternalConfirmationTrigger) )
				{
					OnOffTelegram enOldValue = m_enExternalConfirmationTrigger;
					m_enExternalConfirmationTrigger = value;
					PropertyChanged("ExternalConfirmationTrigger",enOldValue,
						m_enExternalConfirmationTrigger);
				}
			}
		}

		/// <summary>
		/// Page to go to if the alarm message should appear when this page is loaded. Only used
		/// if 'GeneratePopUp' is true.
		/// </summary>
		[ EditorIncludeNullRef ]
		[ DisplayOrder(470) ]
		[ LocalizedText("ElementAlarmMessage_PageID", "2|PropCategory_Function") ]
		public PageRef PageID
		{
			get { return m_clPageID; }
			set
			{
				if ( !Object.Equals(value,m_clPageID) )
				{
					PageRef clOldValue = m_clPageID;
					m_clPageID = value;
					PropertyChanged("PageID",clOldValue,m_clPageID);
				}
			}
		}

		/// <summary>
		/// True if alarm history is to be recorded.
		/// </summary>
		[ DisplayOrder(500) ]
		[ LocalizedText("ElementAlarmMessage_HistoryEntry", "3|PropCategory_History") ]
		[ DefaultValue(true) ]
		[ AffectsPropertyVisibility ]
		public bool HistoryEntry
		{
			get { return m_boHistoryEntry; }
			set
			{
				if ( !Object.Equals(value,m_boHistoryEntry) )
				{
					ParentUndoUnit clUndoUnit = StartUndoTransaction();
					try
					{
						bool boOldValue = m_boHistoryEntry;
						m_boHistoryEntry = value;
						PropertyChanged("HistoryEntry",boOldValue,m_boHistoryEntry);
						PropertyVisibilityChanged();
						EndUndoTransaction(clUndoUnit,true);
					}
					catch (Exception)
					{
						EndUndoTransaction(clUndoUnit,false);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Maximum number of entries to show on the "Log the cause" page.
		/// </summary>
		[ DisplayOrder(510) ]
		[ LocalizedText(">ElementAlarmMessage_MaxEntryCount", "3|PropCategory_History") ]
		[ DefaultValue((byte) 20) ]
		[ Range((byte) 1,(byte) 100) ]
		public byte MaxEntryCount
		{
			get { return m_bMaxEntryCount; }
			set
			{
				// Values outside 1..100 are passed to ReportPropertyOutOfRange before the equality
				// test. Any handling beyond that is left to that method.
				if ( value < 1 || value > 100 )
					ReportPropertyOutOfRange("MaxEntryCount",value);

				if ( !Object.Equals(value,m_bMaxEntryCount) )
				{
					byte bOldValue = m_bMaxEntryCount;
					m_bMaxEntryCount = value;
					PropertyChanged("MaxEntryCount",bOldValue,m_bMaxEntryCount);
				}
			}
		}

		/// <summary>
		/// True if "Message appeared" entries are to be recorded in the history.
		/// </summary>
		[ DisplayOrder(520) ]
		[ LocalizedText(">ElementAlarmMessage_AppearEntry", "3|PropCategory_History") ]
		[ DefaultValue(true) ]
		public bool AppearEntry
		{
			get { return m_boAppearEntry; }
			set
			{
				if ( !Object.Equals(value,m_boAppearEntry) )
				{
					bool boOldValue = m_boAppearEntry;
					m_boAppearEntry = value;
					PropertyChanged("AppearEntry",boOldValue,m_boAppearEntry);
				}
			}
		}

		/// <summary>
		/// True if "Message disappear" entries are to be recorded in the history.
		/// Not applicable for text based alerts.
		/// </summary>
		[ DisplayOrder(530) ]
		[ LocalizedText(">ElementAlarmMessage_DisAppearEntry", "3|PropCategory_History") ]
		[ DefaultValue(true) ]
		public bool DisAppearEntry
		{
			get { return m_boDisAppearEntry; }
			set
			{
				if ( !Object.Equals(value,m_boDisAppearEntry) )
				{
					bool boOldValue = m_boDisAppearEntry;
					m_boDisAppearEntry = value;
					PropertyChanged("DisAppearEntry",boOldValue,m_boDisAppearEntry);
				}
			}
		}

		/// <summary>
		/// True if "Message confirmed" entries are to be recorded in the history.
		/// </summary>
		[ DisplayOrder(540) ]
		[ LocalizedText(">ElementAlarmMessage_ConfirmationEntry", "3|PropCategory_History") ]
		[ DefaultValue(true) ]
		public bool ConfirmationEntry
		{
			get { return m_boConfirmationEntry; }
			set
			{
				if ( !Object.Equals(value,m_boConfirmationEntry) )
				{
					bool boOldValue = m_boConfirmationEntry;
					m_boConfirmationEntry = value;
					PropertyChanged("ConfirmationEntry",boOldValue,m_boConfirmationEntry);
				}
			}
		}
		#endregion

		#region Overridables
		/// <summary>
		/// Initializes the <see cref="Caption"/> property to the default value.
		/// </summary>
		public override void InitializeCaption() 
		{
			// An element not yet attached to a root, a device or a text manager keeps its current
			// caption without error.
			Root clRoot = this.Root;
			if ( clRoot == null )
				return;

			Device clDevice = clRoot.Device;
			if ( clDevice == null )
				return;

			TextResourceManager clTextMgr = clDevice.TextResourceManager;
			if ( clTextMgr == null )
				return;

			// The standard caption is made unique across the whole design, and is then found or
			// added as a text resource.
			String sCaption = GetStdCaption(clTextMgr,UniquenessRule.Global);
			Caption = clTextMgr.FindOrAddTextResource(sCaption);
		}

		/// <summary>
		/// Creates the list of external communication objects.
		/// </summary>
		protected override void CreateExternalCommunicationObjects() 
		{
			// These names are matched as literal strings in IsCommunicationObjectVisible and
			// CheckOkToDeleteAssociations. Renaming one here requires renaming it there too.
			m_aclExternalCommunicationObjects = new CommunicationObject[]
			{
				new CommunicationObject(this,"AlertSwitch",false,1,1,"WU"),
				new CommunicationObject(this,"AlertText",false,16,1,"WU"),
				new CommunicationObject(this,"AckSwitch",false,1,1,"T"),
				new CommunicationObject(this,"AckText",false,16,1,"T"),
				new CommunicationObject(this,"AckExt",false,1,1,"WU")
			};
		}

		/// <summary>
		/// Returns a boolean value indicating whether the given property is currently visible.
		/// </summary>
		/// <param name="prop">The property to test.</param>
		/// <returns>A boolean value indicating whether the given property is currently visible.</returns>
		protected override bool IsPropertyVisible(PropertyDescriptor prop)
		{
			// The base class can hide a property outright, and nothing below can make it visible
			// again.
			if ( !base.IsPropertyVisible(prop) )
				return false;
				
			if ( prop.Name == "AlertTrigger" )
				return AlertDataPointType == DataPointTypeAlert.DPT_1;
			
			if ( prop.Name == "BuzzerTimeout" )
				return Buzzer;	
			
			if ( prop.Name == "ConfirmationValue" )
				return SendOnConfirmation && AlertDataPointType == DataPointTypeAlert.DPT_1;
			
			if ( prop.Name == "ConfirmationString" )
				return SendOnConfirmation && AlertDataPointType == DataPointTypeAlert.DPT_16;
			
			if ( prop.Name == "ExternalConfirmationTrigger" )
				return ExternalConfirmation;

			if ( prop.Name == "MaxEntryCount" || prop.Name == "AppearEntry" ||
				prop.Name == "ConfirmationEntry" )
				return HistoryEntry;
					
			// Disappear entries are offered only for DPT_1 alerts.
			if ( prop.Name == "DisAppearEntry" )
				return HistoryEntry && AlertDataPointType == DataPointTypeAlert.DPT_1;
			
			if ( prop.Name == "PageID" )
				return GeneratePopUp;
			
			return true;
		}

		/// <summary>
		/// Returns a boolean value indicating whether the given communication object is currently
		/// visible.
		/// </summary>
		/// <param name="co">The communication object to test.</param>
		/// <returns>A boolean value indicating whether the given communication object is currently
		/// visible.</returns>
		protected override bool IsCommunicationObjectVisible(CommunicationObject co)
		{
			// Names not listed here are reported visible.
			if ( co.Name == "AlertSwitch" )
				return AlertDataPointType == DataPointTypeAlert.DPT_1;

			if ( co.Name == "AlertText" )
				return AlertDataPointType == DataPointTypeAlert.DPT_16;
					
			if ( co.Name == "AckSwitch" )
				return SendOnConfirmation && AlertDataPointType == DataPointTypeAlert.DPT_1;
					
			if ( co.Name == "AckText" )
				return SendOnConfirmation && AlertDataPointType == DataPointTypeAlert.DPT_16;
					
			if ( co.Name == "AckExt" )
				return ExternalConfirmation;
			
			return true;
		}
		#endregion

		/// <summary>
		/// Asks whether the group address associations of communication objects that become
		/// hidden by the new property value may be deleted; aborts the operation if not.
		/// </summary>
		private void CheckOkToDeleteAssociations(String strProperty, object value) 
		{
			System.Collections.ArrayList clGroupAddrList = new System.Collections.ArrayList();
			foreach (CommunicationObject co in CommunicationObjects)
			{
				// Only objects that already carry group addresses are collected, so hiding unbound
				// objects never prompts the user.
				if (co.GroupAddresses.Length > 0)
				{
					// For a new type other than DPT_1 and DPT_16, both the Switch and the Text
					// objects are collected. No object can be added twice, because each name falls
					// into one branch only.
					if (strProperty == "AlertDataPointType") 
					{
						if ((DataPointTypeAlert) value != DataPointTypeAlert.DPT_1)
							if ((co.Name == "AlertSwitch") || (co.Name == "AckSwitch"))
								clGroupAddrList.Add(co);

						if ((DataPointTypeAlert) value != DataPointTypeAlert.DPT_16)
							if ((co.Name == "AlertText") || (co.Name == "AckText"))
								clGroupAddrList.Add(co);
					}
					else if (strProperty == "SendOnConfirmation") 
					{
						// Only turning the option off can hide objects. Turning it on never
						// prompts.
						if (!(Boolean) value)
							if ((co.Name == "AckSwitch") || (co.Name == "AckText"))
								clGroupAddrList.Add(co);
					}
					else if (strProperty == "ExternalConfirmation") 
					{
						if (!(Boolean) value)
							if ((co.Name == "AckExt"))
								clGroupAddrList.Add(co);
					}
				}
			}
			
			// The user is asked only when something would be lost. A refusal throws, which aborts
			// the calling setter's transaction.
			if (clGroupAddrList.Count > 0)
				if (!OkToDeleteAssociations(this, strProperty, (CommunicationObject[]) clGroupAddrList.ToArray(typeof(CommunicationObject))))
					throw new OperationAbortedException();			
		}

		/// <summary>
		/// Creates the binary image of the design object.
		/// </summary>
		/// <param name="ctxt">The create-image context.</param>
		public override void CreateImage(CreateImageContext ctxt) 
		{
			// Patch in the indexes of the communication objects.
			InvalidateCommunicationObjectIndexes();

			// Write the element's header.
			UInt16 wSeekPatchSize = ctxt.WriteElementHeader(0,ParamDesc.AlarmMessage);

			// Write the element's data.
			ctxt.WriteElementData(Caption);
			// The field order written here is the image layout. LoadFromImage reads the same
			// order, so both methods must change together.
			ctxt.WriteElementData(m_boGeneratePopUp);
			// A fixed 0xFFFF word reserves this slot. LoadFromImage reads it and discards it.
			ctxt.WriteElementData((UInt16) 0xFFFF);
			ctxt.WriteElementData((Byte) m_enAlertDataPointType);
			ctxt.WriteElementData((Byte) m_enAlertTrigger);
			ctxt.WriteElementData(m_boBuzzer);
			ctxt.WriteElementData((Byte) m_enBuzzerTimeout);
			ctxt.WriteElementData(m_boSendOnConfirmation);
			ctxt.WriteElementData((Byte) m_enConfirmationValue);
			ctxt.WriteElementData(m_clConfirmationString);
			ctxt.WriteElementData(m_boExternalConfirmation);
			ctxt.WriteElementData((Byte) m_enExternalConfirmationTrigger);
			ctxt.WriteElementData(m_clPageID);
			ctxt.WriteElementData(m_boHistoryEntry);
			// The count is stored as a 16-bit word even though the property is a byte. For
			// example, 20 is written as 0x0014.
			ctxt.WriteElementData((UInt16)m_bMaxEntryCount);
			ctxt.WriteElementData(m_boAppearEntry);
			ctxt.WriteElementData(m_boDisAppearEntry);
			ctxt.WriteElementData(m_boConfirmationEntry);

			// Write the communication object table.
			UInt16 wFirstCommObjIdx;
			// Only visible communication objects go into the table. Hidden ones, and any
			// associations they hold, are not part of the image.
			UInt16 wCommObjCount;
			ctxt.CreateCommunicationObjects(VisibleCommunicationObjects,
				out wFirstCommObjIdx,out wCommObjCount);
			ctxt.WriteElementData(wFirstCommObjIdx);
			ctxt.WriteElementData(wCommObjCount);

			// Patch in the size of the element.
			ctxt.PatchElementSize(wSeekPatchSize);
		}

		/// <summary>
		/// Loads the design object from its binary image.
		/// </summary>
		/// <param name="ctxt">The load-image context.</param>
		public override void LoadFromImage(LoadImageContext ctxt) 
		{
			// Loading goes through the property setters, so change notifications and undo
			// transactions run for each field. Association prompts can also appear if objects
			// already have group addresses.
			this.Caption = ctxt.ReadElementDataTextRef();
			this.GeneratePopUp = ctxt.ReadElementDataBool();
			// This reads and discards the reserved 0xFFFF word written by CreateImage.
			ctxt.ReadElementDataWord(); // Placeholder.
			this.AlertDataPointType = (DataPointTypeAlert) ctxt.ReadElementDataByte();
			this.AlertTrigger = (OnOffTelegram) ctxt.ReadElementDataByte();
			this.Buzzer = ctxt.ReadElementDataBool();
			this.BuzzerTimeout = (BuzzerTimeout) ctxt.ReadElementDataByte();
			this.SendOnConfirmation = ctxt.ReadElementDataBool();
			this.ConfirmationValue = (OnOffTelegram) ctxt.ReadElementDataByte();
			this.ConfirmationString = ctxt.ReadElementDataTextRef();
			this.ExternalConfirmation = ctxt.ReadElementDataBool();
			this.ExternalConfirmationTrigger = (OnOffTelegram) ctxt.ReadElementDataByte();
			this.PageID = ctxt.ReadElementDataPageRef();
			this.HistoryEntry = ctxt.ReadElementDataBool();
			// The word is truncated to a byte. Any value above 255 would wrap before the range
			// check sees it.
			this.MaxEntryCount = (byte)ctxt.ReadElementDataWord();
			this.AppearEntry = ctxt.ReadElementDataBool();
			this.DisAppearEntry = ctxt.ReadElementDataBool();
			this.ConfirmationEntry = ctxt.ReadElementDataBool();
			// The communication object table is read last, because VisibleCommunicationObjects
			// depends on the type and flags set above.
			UInt16 wFirstCommObjIdx = ctxt.ReadElementDataWord();
			UInt16 wCommObjCount = ctxt.ReadElementDataWord();
			ctxt.ReadCommunicationObjects(VisibleCommunicationObjects,wFirstCommObjIdx,
				wCommObjCount);
		}

		/// <summary>
		/// Called after the design has been fully loaded to check for errors.
		/// </summary>
		/// <param name="clResult">The results of the check will be added to this.</param>
		/// <param name="enOptions">Options that control the checking operation.</param>
		public override void Check(ICheckResult clResult, Device.CheckOptions enOptions)
		{
			base.Check(clResult, enOptions);
			
			// The text is checked whenever it is non-empty, whatever AlertDataPointType is set to.
			if ((ConfirmationString != null) && !ConfirmationString.IsEmpty)
			{
				Root clRoot = this.Root;
				if ( clRoot != null )
				{
					Device clDevice = clRoot.Device;
					if ( clDevice != null )
					{
						TextResourceManager clTextMgr = clDevice.TextResourceManager;
						if ( clTextMgr != null )
						{
							// Every language is checked separately, so one language can produce
							// errors while another does not. A language with no text returns null
							// and is skipped.
							for (UInt16 i = 0; i < clTextMgr.LanguageCount; i++)
							{
								String strText = clTextMgr.GetText(this.ConfirmationString, i);
								if (strText != null)
								{
									// At most 14 characters are allowed. A 15-character text
									// reports one error for that language.
									if (strText.Length > 14)
									{
										// The error message names the element by its caption in
										// language 0, whatever language failed.
										clResult.ReportError(CheckSeverity.Error, this, String.Format(
											Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Check_AlarmMessageConfirmationStringLength"),
											clTextMgr.GetText(this.Caption,0),strText));
									}

									int iInvalid = 0;
									for (int j = 0; j < strText.Length; j++)
									{
										char c = strText[j];
										// Characters at or above 128 lie outside 7-bit ASCII. For
										// example, "Bestätigt" counts 1.
										if (c >= 128)
											iInvalid++;
									}
									// One error is reported per language, with the count of
									// offending characters, not one per character.
									if (iInvalid > 0)
									{
										clResult.ReportError(CheckSeverity.Error, this, String.Format(
											Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Check_AlarmMessageConfirmationStringInvalidChars"),
											clTextMgr.GetText(this.Caption,0),strText,iInvalid));
									}
								}
							}
						}
					}
				}
			}
		}

		#region Data
	
		private bool m_boGeneratePopUp;
		private DataPointTypeAlert m_enAlertDataPointType;
		private OnOffTelegram m_enAlertTrigger;
		private bool m_boBuzzer;
		private BuzzerTimeout m_enBuzzerTimeout;
		private bool m_boSendOnConfirmation;
		private OnOffTelegram m_enConfirmationValue;
		private TextRef m_clConfirmationString;
		private bool m_boExternalConfirmation;
		private OnOffTelegram m_enExternalConfirmationTrigger;
		private PageRef m_clPageID;
		private bool m_boHistoryEntry;
		private byte m_bMaxEntryCount;
		private bool m_boAppearEntry;
		private bool m_boDisAppearEntry;
		private bool m_boConfirmationEntry;
		#endregion

		/// <summary>
		/// The designer finds this method and ResetPageID by name through reflection. PageID is
		/// persisted only when it refers to a page.
		/// </summary>
		private bool ShouldSerializePageID()
		{
			return PageID != null && !PageID.IsEmpty;
		}

		private void ResetPageID()
		{
			// Resetting restores the empty reference set by the constructor, not null.
			PageID = new PageRef();
		}

		#region Serialization support

		/// <summary>
		/// Initializes a new <see cref="AlarmMessage"/> instance by loading it from a serialized stream.
		/// </summary>
		/// <param name="clInfo">The serialization info holding the data from which to initialize the
		/// instance.</param>
		/// <param name="clContext">The streaming context.</param>
		protected AlarmMessage(SerializationInfo clInfo,StreamingContext clContext) : base(clInfo,clContext)
		{
		}
		#endregion
	}
}
