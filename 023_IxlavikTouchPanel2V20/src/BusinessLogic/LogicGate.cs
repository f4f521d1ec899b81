using System;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Gate.
	/// </summary>
	[LocalizedText("ElementClass_LogicGate"), UIImage(UIElementImageIndex.LogicGate), Serializable]
	public class LogicGate : FunctionElement
	{
		#region Data members

		/// <summary>
		/// The defaults set in the constructor must match the DefaultValue attributes and
		/// ShouldSerializeOutputDelay, or the property grid shows them as changed values.
		/// </summary>
		GateType m_enGateType;
		OutputTrigger m_enOutputTrigger;
		bool m_boDelayEnable;
		OutputDelay m_wOutputDelay;
		bool m_boFilterEnable;
		FilterType m_enFilterType;
		bool m_boLockable;
		LockBehavior m_enLockBehavior;
		bool m_boSendOnUnlock;

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public LogicGate() 
		{
			m_enGateType = GateType.AND;
			m_enOutputTrigger = OutputTrigger.OnChange;
			m_boDelayEnable = false;
			// A delay of 10 is also the default tested by ShouldSerializeOutputDelay and restored
			// by ResetOutputDelay; keep the three in step.
			m_wOutputDelay.Value = 10;
			m_boFilterEnable = false;
			m_enFilterType = FilterType.OnlyOn;
			m_boLockable = false;
			m_enLockBehavior = LockBehavior.KeepStateAndLock;
			m_boSendOnUnlock = false;

			// The Lock object always exists. IsCommunicationObjectVisible hides it while Lockable
			// is false, which also keeps it out of the image.
			m_aclInternalCommunicationObjects = new CommunicationObject[] 
				{	new CommunicationObject(this, "Lock", true, 
						1, 2, "W")};
		}



		#region Element member functions

		/// <summary>
		/// Get/set the gate type.
		/// </summary>
		[LocalizedText("ElementLogicGate_GateType", "2|PropCategory_Function")]
		[DefaultValue(GateType.AND)]
		[DisplayOrder(200)]
		public GateType GateType 
		{
			get { return m_enGateType; }
			set 
			{
				// Assigning the current value again returns here, so no PropertyChanged is raised
				// for it.
				if (! object.Equals(value, m_enGateType))
				{
					GateType enOldGateType = m_enGateType; 
					m_enGateType = value;
					PropertyChanged("GateType", enOldGateType, m_enGateType);
				}
			}
		}

		/// <summary>
		/// Get/set the output trigger type.
		/// </summary>
		[LocalizedText("ElementLogicGate_OutputTrigger", "2|PropCategory_Function")]
		[DefaultValue(OutputTrigger.OnChange)]
		[DisplayOrder(210)]
		public OutputTrigger OutputTrigger 
		{
			get { return m_enOutputTrigger; }
			set 
			{
				if (! object.Equals(value, m_enOutputTrigger))
				{
					OutputTrigger enOldOutputTrigger = m_enOutputTrigger; 
					m_enOutputTrigger = value;
					PropertyChanged("OutputTrigger", enOldOutputTrigger, m_enOutputTrigger);
				}
			}
		}

		/// <summary>
		/// Get/set the "delay enable" flag.
		/// </summary>
		[LocalizedText("ElementLogicGate_DelayEnable", "2|PropCategory_Function")]
		[DefaultValue(false)]
		[DisplayOrder(220)]
		[AffectsPropertyVisibility]
		public bool DelayEnable 
		{
			get { return m_boDelayEnable; }
			set 
			{
				if (! object.Equals(value, m_boDelayEnable))
				{
					// The change and the visibility refresh form one undo step. On any exception
					// the transaction is ended as failed and the exception is rethrown.
					ParentUndoUnit clUndoUnit = this.StartUndoTransaction();
					try
					{
						bool	boOldDelayEnable = m_boDelayEnable; 
						m_boDelayEnable = value;
						PropertyChanged("DelayEnable", boOldDelayEnable, m_boDelayEnable);
						PropertyVisibilityChanged();
						this.EndUndoTransaction(clUndoUnit, true);
					}
					catch (Exception)
					{
						this.EndUndoTransaction(clUndoUnit, false);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Get/set the value of the "output delay" property.
		/// </summary>
		[LocalizedText(">ElementLogicGate_OutputDelay", "2|PropCategory_Function")]
		[Range((ushort)1, (ushort)35999)]
		[DisplayOrder(230)]
		public OutputDelay OutputDelay 
		{
			get { return m_wOutputDelay; }
			set 
			{ 
				const ushort wMin = 1;
				const ushort wMax = 35999;
				// The bounds 1 to 35999 repeat the Range attribute above; change both together.
				if (value.Value < wMin || value.Value > wMax)
					ReportPropertyOutOfRange("OutputDelay", value);

				if (! object.Equals(value, m_wOutputDelay))
				{
					OutputDelay wOldOutputDelay = m_wOutputDelay; 
					m_wOutputDelay = value;
					PropertyChanged("OutputDelay", wOldOutputDelay, m_wOutputDelay);
				}
			}
		}



		/// <summary>
		/// Get/set the "signal filter enable" flag.
		/// </summary>
		[LocalizedText("ElementLogicGate_FilterEnable", "2|PropCategory_Function")]
		[DefaultValue(false)]
		[DisplayOrder(240)]
		[AffectsPropertyVisibility]
		public bool FilterEnable 
		{
			get { return m_boFilterEnable; }
			set 
			{
				if (! object.Equals(value, m_boFilterEnable))
				{
					ParentUndoUnit clUndoUnit = this.StartUndoTransaction();
					try
					{
						bool	boOldFilterEnable = m_boFilterEnable; 
						m_boFilterEnable = value;
						PropertyChanged("FilterEnable", boOldFilterEnable, m_boFilterEnable);
						PropertyVisibilityChanged();
						this.EndUndoTransaction(clUndoUnit, true);
					}
					catch (Exception)
					{
						this.EndUndoTransaction(clUndoUnit, false);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Get/set the type of the signal filter.
		/// </summary>
		[LocalizedText(">ElementLogicGate_FilterType", "2|PropCategory_Function")]
		[DefaultValue(FilterType.OnlyOn)]
		[DisplayOrder(250)]
		public FilterType FilterType 
		{
			get { return m_enFilterType; }
			set 
			{
				if (! object.Equals(value, m_enFilterType))
				{
					FilterType enOldFilterType = m_enFilterType; 
					m_enFilterType = value;
					PropertyChanged("FilterType", enOldFilterType, m_enFilterType);
				}
			}
		}
		
		


		/// <summary>
		/// Get/set the lock capability. True if Gate is lockable.
		/// </summary>
		[LocalizedText("ElementLogicGate_Lockable", "2|PropCategory_Function")]
		[DefaultValue(false)]
		[DisplayOrder(300)]
		[AffectsPropertyVisibility]
		[AffectsCommunicationObjectVisibility]
		public bool Lockable 
		{
			get { return m_boLockable; }
			set 
			{
				if (! object.Equals(value, m_boLockable))
				{
					ParentUndoUnit clUndoUnit = this.StartUndoTransaction();
					try
					{
						// This runs before the field changes. When Lockable is switched off while
						// Lock has group addresses, a declined prompt throws
						// OperationAbortedException. The catch then ends the undo transaction as
						// failed and the flag stays true.
						CheckOkToDeleteAssociations("Lockable", value);

						bool	boOldLockable = m_boLockable; 
						m_boLockable = value;
						PropertyChanged("Lockable", boOldLockable, m_boLockable);
						PropertyVisibilityChanged();
						// Needed because the visibility of the Lock object follows Lockable.
						CommunicationObjectVisibilityChanged();
					
						EndUndoTransaction(clUndoUnit, true);
					}
					catch (Exception)
					{
						EndUndoTransaction(clUndoUnit, false);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Get/set the type of the lock behavior.
		/// </summary>
		[LocalizedText(">ElementLogicGate_LockBehavior", "2|PropCategory_Function")]
		[DefaultValue(LockBehavior.KeepStateAndLock)]
		[DisplayOrder(320)]
		public LockBehavior LockBehavior 
		{
			get { return m_enLockBehavior; }
			set 
			{
				if (! object.Equals(value, m_enLockBehavior))
				{
					LockBehavior enOldLockBehavior = m_enLockBehavior; 
					m_enLockBehavior = value;
					PropertyChanged("LockBehavior", enOldLockBehavior, m_enLockBehavior);
				}
			}
		}

		/// <summary>
		/// Get/set the type of the output behavior after unlocking.
		/// </summary>
		[LocalizedText(">ElementLogicGate_SendOnUnlock", "2|PropCategory_Function")]
		[DefaultValue(false)]
		[DisplayOrder(330)]
		public bool SendOnUnlock 
		{
			get { return m_boSendOnUnlock; }
			set 
			{
				if (! object.Equals(value, m_boSendOnUnlock))
				{
					bool boOldSendOnUnlock = m_boSendOnUnlock; 
					m_boSendOnUnlock = value;
					PropertyChanged("SendOnUnlock", boOldSendOnUnlock, m_boSendOnUnlock);
				}
			}
		}

		/// <summary>
		/// Initialize the default caption.
		/// </summary>
		public override void InitializeCaption()
		{
			Root clRoot = Root;
			if (null == clRoot)
				return;
			if (null == clRoot.Device)
				return;
			TextResourceManager	clRes = clRoot.Device.TextResourceManager;
			if (null == clRes)
				return;

			string	strCaption = GetStdCaption(clRes, UniquenessRule.Global);
			Caption = clRes.FindOrAddTextResource(strCaption);
		}

		/// <summary>
		/// Get/set the list of possible child (element) types.
		/// </summary>
		public override Type[] PossibleChildTypes
		{
			get {return new Type[]{typeof(LogicInput), typeof(LogicOutput)};}
		}

		/// <summary>
		/// Returns the position where a new child added to this element is inserted by default. 
		/// </summary>
		/// <param name="clChild"></param>
		/// <returns></returns>
		protected override int GetChildDefaultPosition(Element clChild)
		{
			// Inputs are placed before the output, so the output stays the last child.
			if (clChild is LogicInput)
			{	
				// new input is inserted before the first output
				int iPos = Children.IndexOf(typeof(LogicOutput));
				return iPos;
			}
			return base.GetChildDefaultPosition (clChild);
		} 

		/// <summary>
		/// Returns the number of children of a type that can be added to this element.
		/// </summary>
		/// <param name="clType"></param>
		public override int CanAddChildren(Type clType)
		{
			int iCanAddChildren = base.CanAddChildren(clType);
			// Only one LogicOutput is allowed: the result is 1 while none exists and 0 once one
			// does. A base result of 0 is kept.
			if (0 != iCanAddChildren && clType == typeof(LogicOutput))
			{
				if(null != Children[clType])
					iCanAddChildren = 0;
				else
					iCanAddChildren = 1;
			}
			return iCanAddChildren;
		} 

		/// <summary>
		/// Returns true if the given child can be deleted.
		/// </summary>
		/// <param name="child"></param>
		public override bool CanDeleteChild(Element child)
		{
			if(! base.CanDeleteChild(child))
				return false;
			return true;
		}

		///<summary>
		///<para>Called on new elements after insertion into the tree.</para>
		///<para>Required to attach linked elements to nodes that are inserted later than
		///this node.</para>
		///</summary>
		public override void PostElementAdded()
		{
			base.PostElementAdded ();
		}

		/// <summary>
		/// Determine if a property is visible or not.
		/// </summary>
		protected override bool IsPropertyVisible(PropertyDescriptor prop)
		{
			if (! base.IsPropertyVisible (prop))
				return false;

			// Dependent settings are shown only while their enable flag is on. The flags carry
			// AffectsPropertyVisibility and call PropertyVisibilityChanged so this is
			// re-evaluated.
			if (prop.Name == "OutputDelay")
				return DelayEnable;

			if (prop.Name == "FilterType")
				return FilterEnable;

			if (	prop.Name == "LockBehavior" 
				||	prop.Name == "SendOnUnlock")
				return Lockable;

			return true;
		}


		/// <summary>
		/// Determine if a communication object is visible or not.
		/// </summary>
		protected override bool IsCommunicationObjectVisible(CommunicationObject co)
		{
			if (co.Name == "Lock")
				return Lockable;

			return true;
		}


		/// <summary>
		/// Check the given property and show no-delete warning if there are communication object associations.
		/// </summary>
		private void CheckOkToDeleteAssociations(string strProperty, object value)
		{
			// collect all communication objects with group addresses
			ArrayList	clWithGrpAddrs = new ArrayList();
			foreach(CommunicationObject co in CommunicationObjects)
			{
				// Only the Lock object can be collected, and only while Lockable is being turned
				// off.
				if(	(co.GroupAddresses.Length > 0) && 
					(strProperty == "Lockable") && 
					(!(bool) value) &&
					(co.Name == "Lock"))
					clWithGrpAddrs.Add(co);
			}	// end foreach

			// if there are any, make sure it is OK to delete them
			if (	(0 < clWithGrpAddrs.Count) 
				&&	! OkToDeleteAssociations(this, strProperty, 
							(CommunicationObject[]) clWithGrpAddrs.ToArray(typeof(CommunicationObject))))
				throw new OperationAbortedException();
		}


		/// <summary>
		/// Properties of this item are initialized here.
		/// </summary>
		protected override void InitElementPropertyDescriptor(ElementPropertyDescriptor clDescr)
		{
			if (clDescr.Name == "OutputDelay")
			{
				// Attribute arguments must be constants, so the range is declared as ushort. It is
				// converted here so both bounds have the property's own type.
				RangeAttribute clRangeAttr = (RangeAttribute) clDescr.Attributes[typeof(RangeAttribute)];

				if (null != clRangeAttr)
				{
					if (clRangeAttr.MinValue is ushort)
						clRangeAttr.MinValue = new OutputDelay((ushort) clRangeAttr.MinValue);
					if (clRangeAttr.MaxValue is ushort)
						clRangeAttr.MaxValue = new OutputDelay((ushort) clRangeAttr.MaxValue);
				}
			}
			base.InitElementPropertyDescriptor (clDescr);
		}

		/// <summary>
		/// The component model finds this method and ResetOutputDelay by name in place of a
		/// DefaultValue attribute. The value 10 is the constructor default.
		/// </summary>
		private bool ShouldSerializeOutputDelay()
		{
			return OutputDelay.Value != 10;
		}

		private void ResetOutputDelay()
		{
			OutputDelay = 10;
		}
		#region Export related members

		/// <summary>
		/// Create an image of the element.
		/// </summary>
		/// <param name="ctxt"></param>
		public override void CreateImage(CreateImageContext ctxt)
		{
			// The field order written here is the layout LoadFromImage reads; both must change
			// together.
			InvalidateCommunicationObjectIndexes();
			// The returned index is patched at the end with the final size, which then includes
			// the children written below.
			ushort ushSizeIndex = ctxt.WriteElementHeader(0, ParamDesc.LogicGate);
			ctxt.WriteElementData((ResourceRef)Caption);
			ctxt.WriteElementData((byte)GateType);
			ctxt.WriteElementData((byte)OutputTrigger);
			ctxt.WriteElementData(DelayEnable);
			ctxt.WriteElementData(OutputDelay.Value);
			ctxt.WriteElementData(FilterEnable);
			ctxt.WriteElementData((byte)FilterType);
			ctxt.WriteElementData(Lockable);
			// This is a fixed placeholder word. LoadFromImage reads and discards it at the same
			// position.
			ctxt.WriteElementData((ushort)65535);
			ctxt.WriteElementData((byte)LockBehavior);
			ctxt.WriteElementData(SendOnUnlock);

			ushort wCommObjectIndexOffset = 65535; // FFFF for undefined since block is 0 in "InformationObject" block
			ushort wCommObjectValueOffset = 65535;
			// When fix-ups are being collected, the position of the two offset words is registered
			// before they are written, and their 65535 values are replaced later by
			// FixUpCommunicationObjects. Otherwise the objects are created now and the real
			// offsets are written.
			if (ctxt.m_astRegisterFixUpCommunicationObjectsData != null)
				ctxt.RegisterFixUpCommunicationObjects(this, ctxt.GetCurrentSize());
			else
				ctxt.CreateCommunicationObjects(VisibleCommunicationObjects, out wCommObjectIndexOffset, 
						out wCommObjectValueOffset);

			ctxt.WriteElementData(wCommObjectIndexOffset);
			ctxt.WriteElementData(wCommObjectValueOffset);

			foreach (Element elm in this.Children)
				elm.CreateImage(ctxt);

			ctxt.PatchElementSize(ushSizeIndex);
		}

		/// <summary>
		/// Correct the communication object offsets for a given element.
		/// </summary>
		/// <param name="ctxt"></param>
		/// <param name="wOffsObjIndex"></param>
		public override void FixUpCommunicationObjects(CreateImageContext ctxt,
			ushort wOffsObjIndex)
		{
			// This is called with the position registered in CreateImage. As in the direct path,
			// only visible objects are created.
			ushort wCommObjectIndexOffset;
			ushort wCommObjectValueOffset;
			ctxt.CreateCommunicationObjects(VisibleCommunicationObjects, out wCommObjectIndexOffset, 
					out wCommObjectValueOffset);
			ctxt.PatchObjectIndexes(wOffsObjIndex, wCommObjectIndexOffset, wCommObjectValueOffset);
		}


		/// <summary>
		/// Loads the parameters of the business logic element from an image produced by the device editor.
		/// </summary>
		public override void LoadFromImage (LoadImageContext ctxt)
		{
			Caption = ctxt.ReadElementDataTextRef();
			GateType = (GateType)ctxt.ReadElementDataByte();
			OutputTrigger = (OutputTrigger)ctxt.ReadElementDataByte();
			DelayEnable = ctxt.ReadElementDataBool();
			// The value is written to the field directly, so neither the range check nor
			// PropertyChanged runs for the loaded delay.
			m_wOutputDelay.Value = ctxt.ReadElementDataWord();
			FilterEnable = ctxt.ReadElementDataBool();
			FilterType = (FilterType)ctxt.ReadElementDataByte();
			// Lockable must be set before ReadCommunicationObjects, because it decides which
			// objects VisibleCommunicationObjects holds. Those must match the objects that were
			// written.
			Lockable = ctxt.ReadElementDataBool();
			ctxt.ReadElementDataWord(); /* Object Lock Address not used */
			LockBehavior = (LockBehavior)ctxt.ReadElementDataByte();
			SendOnUnlock = ctxt.ReadElementDataBool();

			ushort wCommObjectIndexOffset = ctxt.ReadElementDataWord();
			ushort wCommObjectValueOffset = ctxt.ReadElementDataWord();
			ctxt.ReadCommunicationObjects(VisibleCommunicationObjects, wCommObjectIndexOffset, 
					wCommObjectValueOffset);

			// read the children (LogicInput and LogicOutput)
			LoadImageContext clChildCtxt;
			// The loop ends when ReadElementHeader returns null.
			while ((clChildCtxt = ctxt.ReadElementHeader()) != null)
			{
				Element elm = null;
				switch (clChildCtxt.CurrentParamDesc)
				{
					case ParamDesc.LogicInput:
						elm = new LogicInput(); break;
					case ParamDesc.LogicOutput:
						//there may be loose linked elements
						if(Children[typeof(LogicOutput)] != null)
						{
							// An existing output is loaded in place rather than a second one being
							// added, which keeps the one-output rule of CanAddChildren.
							Children[typeof(LogicOutput)].LoadFromImage (clChildCtxt);
						}
						else					
							elm = new LogicOutput(); 
						break;

					default:
						// Unknown child types are skipped with a trace warning.
						Trace.WriteLine(String.Format("W#LogicGate.LoadFromImage: ignoring unexpected child {0}", 
							clChildCtxt.CurrentParamDesc));
						break;
				}
				if (elm != null)
				{
					// The child is loaded before AddChild, so it enters the tree with its settings
					// already applied.
					elm.LoadFromImage (clChildCtxt);
					AddChild (elm);
				}
			} // while
		}

		#endregion	// IXS image



		/// <summary>
		/// Deserialization ctor.
		/// </summary>
		protected LogicGate(SerializationInfo clInfo, StreamingContext clContext) : base(clInfo, clContext)
		{
		}


		#endregion
	}
}
