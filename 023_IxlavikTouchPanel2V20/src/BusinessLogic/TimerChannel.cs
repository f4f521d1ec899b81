/*
 * Models one channel on a timer page as a set of settings: function, scene, value type and
 * subtype, thermostat input strategy and lock options. These settings decide which properties and
 * which of a fixed list of communication objects are shown. Setters that can hide communication
 * objects first call CheckOkToDeleteAssociations, which gathers objects still bound to group
 * addresses and throws OperationAbortedException if the user refuses, so the stored value stays
 * unchanged. IsPropertyVisible and IsCommunicationObjectVisible work out visibility from the
 * current settings, and the setters report visibility changes after updating state. CreateImage
 * writes the settings, the visible communication objects and the TimerSwitchTime children into a
 * binary image, and LoadFromImage reads them back in the same order through the property setters.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using Ixlavik.TouchPanel2V20.ResourceFactory;
using EIBA.Interop.EtecFwk;
using EIBA.Interop.EtecDOM;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// FunctionElement class that represents a channel on a timer (level 2) page.
    /// </summary>
    [Serializable, LocalizedText("ElementClass_TimerChannel"), UIImage(UIElementImageIndex.TimerChannel)]
    public class TimerChannel : FunctionElement
    {
        #region private members

        /// <summary>
        /// Backing fields for the public properties; inside this class, writes after construction
        /// go through the property setters, which raise PropertyChanged.
        /// </summary>
        private TimeChannelFunc m_enFunction;
        private ButtonFunction m_enSceneFunction;
        private DataPointTypeValueView m_enValueType;
        private ViewFormat m_enValueSubType;
        private ThermostatInputObjects m_enThermostatInputObjects;
        private bool m_boLockable;
        private LockBehavior m_enLockBehavior;
        private bool m_boSendOnUnlock;

        #endregion // private members
        #region construction & serialization

        /// <summary>
        /// Sets each setting to the value its DefaultValue attribute names, so a new channel starts
        /// at the defaults the property grid shows, and creates the one internal communication
        /// object, Lock, which IsCommunicationObjectVisible shows only while Lockable is true.
        /// </summary>
        public TimerChannel()
        {
            m_enFunction = TimeChannelFunc.Switch;
            m_enSceneFunction = ButtonFunction.Scene1;
            m_enValueType = DataPointTypeValueView.DPT_5_00x;
            m_enValueSubType = ViewFormat.Percent;
            m_enThermostatInputObjects = ThermostatInputObjects.SingleObjects;
            m_boLockable = false;
            m_enLockBehavior = LockBehavior.KeepStateAndLock;
            m_boSendOnUnlock = false;
            m_aclInternalCommunicationObjects = new CommunicationObject[] { new CommunicationObject(this, "Lock", true, 1, 1, "W") };
        }
       
        /// <summary>
        /// Leaves restoring state to the base constructor; unlike the public constructor it sets no
        /// fields and creates no internal communication objects.
        /// </summary>
        protected TimerChannel(System.Runtime.Serialization.SerializationInfo clInfo, System.Runtime.Serialization.StreamingContext clContext) : base(clInfo, clContext)
        {
        }
        
        #endregion // construction & serialization
        #region public properties

        /// <summary>
        /// The function of the timer channel.
        /// </summary>
        [DefaultValue(TimeChannelFunc.Switch), DisplayOrder(110), LocalizedText("ElementTimerChannel_Function", "2|PropCategory_Function"), AffectsPropertyVisibility, AffectsCommunicationObjectVisibility]
        public TimeChannelFunc Function
        {
            get
            {
                return m_enFunction;
            }
            set
            {
                // The equality test makes re-assigning the current function a no-op, so no undo
                // unit, prompt or notification is produced.
                if (!object.Equals(value, m_enFunction))
                {
                    // undo stuff
                    ParentUndoUnit clUndoUnit = StartUndoTransaction(false, null);
                    try
                    {
                        // The check runs before any field changes; if the user refuses to drop the
                        // group-address links of objects the new function hides, it throws
                        // OperationAbortedException, the catch closes the undo transaction as
                        // failed and rethrows, and m_enFunction keeps its old value.
                        CheckOkToDeleteAssociations("Function", value);
                        // Only four functions are expected here; Debug.Assert runs in Debug builds
                        // only and does not stop other values in release builds.
                        System.Diagnostics.Debug.Assert(value == TimeChannelFunc.Switch || value == TimeChannelFunc.Value || value == TimeChannelFunc.Scene || value == TimeChannelFunc.ThermostatMode);
                        TimeChannelFunc enOldValue = m_enFunction;
                        m_enFunction = value;
                        
                        PropertyChanged("Function", enOldValue, m_enFunction);
                        // Any function other than Switch forces LockBehavior back to
                        // KeepStateAndLock through its setter, inside the same undo transaction as
                        // the function change; InitElementPropertyDescriptor also makes
                        // LockBehavior read-only in that case.
                        if (Function != TimeChannelFunc.Switch)
                            LockBehavior = LockBehavior.KeepStateAndLock;
                        // Visibility is refreshed after the new function is stored, because
                        // IsPropertyVisible and IsCommunicationObjectVisible read Function.
                        PropertyVisibilityChanged();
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
        /// If the Function property is Scene, the scene that this timer channel
        /// should recall.
        /// </summary>
        [DefaultValue(ButtonFunction.Scene1), DisplayOrder(111), LocalizedText(">ElementTimerChannel_SceneFunction", "2|PropCategory_Function")]
        public ButtonFunction SceneFunction
        {
            get
            {
                return m_enSceneFunction;
            }
            set
            {
                // Only changes the stored scene; whether it is shown depends on Function and the
                // scene philosophy in IsPropertyVisible, and the values offered come from
                // FilterEnumValues.
                if (!object.Equals(value, m_enSceneFunction))
                {
                    ButtonFunction enOldValue = m_enSceneFunction;
                    m_enSceneFunction = value;
                    PropertyChanged("SceneFunction", enOldValue, m_enSceneFunction);
                }
            }
        }

        /// <summary>
        /// If the Function property is Value, the value type of the channel.
        /// </summary>
        [DefaultValue(DataPointTypeValueView.DPT_5_00x), DisplayOrder(112), LocalizedText(">ElementTimerChannel_ValueType", "2|PropCategory_Function"), AffectsPropertyVisibility, AffectsCommunicationObjectVisibility]
        public DataPointTypeValueView ValueType
        {
            get
            {
                return m_enValueType;
            }
            set
            {
                // No undo transaction wraps this setter: if CheckOkToDeleteAssociations throws,
                // the exception reaches the caller before m_enValueType changes.
                if (!object.Equals(value, m_enValueType))
                {
                    CheckOkToDeleteAssociations("ValueType", value);
                    DataPointTypeValueView enOldValue = m_enValueType;
                    m_enValueType = value;
                    // Changing the value type switches which ValueN object is visible, e.g. going
                    // from DPT_7_001 to DPT_9_xxx hides Value7 and shows Value9, and it toggles
                    // ValueSubType, which is visible only for DPT_5_00x.
                    PropertyVisibilityChanged();
                    CommunicationObjectVisibilityChanged();
                    PropertyChanged("ValueType", enOldValue, m_enValueType);
                }
            }
        }

        /// <summary>
        /// The sub type of the value type, for types 5.00x and 6.001.
        /// </summary>
        [DefaultValue(ViewFormat.Percent), DisplayOrder(120), LocalizedText(">ElementTimerChannel_ValueSubType", "2|PropCategory_Function")] public ViewFormat ValueSubType
        {
            get
            {
                return m_enValueSubType;
            }
            set
            {
                // No association check or visibility effect: the subtype only travels into the
                // image as one byte.
                if (!object.Equals(value, m_enValueSubType))
                {
                    ViewFormat enOldValue = m_enValueSubType;
                    m_enValueSubType = value;
                    PropertyChanged("ValueSubType", enOldValue, m_enValueSubType);
                }
            }
        }

        /// <summary>
        /// If the Function property is ThermostatMode, defines the thermostat
        /// input objects strategy.
        /// </summary>
        [DefaultValue(ThermostatInputObjects.SingleObjects), DisplayOrder(120), LocalizedText(">ElementTimerChannel_ThermostatInputObjects", "2|PropCategory_Function"), AffectsCommunicationObjectVisibility]
        public ThermostatInputObjects ThermostatInputObjects
        {
            get
            {
                return m_enThermostatInputObjects;
            }
            set
            {
                if (!object.Equals(value, m_enThermostatInputObjects))
                {
                    // Prompts for every linked Thermostat object that the new value hides.
                    CheckOkToDeleteAssociations("ThermostatInputObjects", value);
                    ThermostatInputObjects enOldValue = m_enThermostatInputObjects;
                    m_enThermostatInputObjects = value;
                    // Only communication-object visibility changes here; no property's visibility
                    // depends on this value, so PropertyVisibilityChanged is not called.
                    CommunicationObjectVisibilityChanged();
                    PropertyChanged("ThermostatInputObjects", enOldValue, m_enThermostatInputObjects);
                }
            }
        }

        /// <summary>
        /// If the timer channel should be feature a lock communication object.
        /// </summary>
        [DefaultValue(false), DisplayOrder(200), LocalizedText("ElementTimerChannel_Lockable", "2|PropCategory_Function"), AffectsPropertyVisibility, AffectsCommunicationObjectVisibility]
        public bool Lockable
        {
            get
            {
                return m_boLockable;
            }
            set
            {
                if (!object.Equals(value, m_boLockable))
                {
                    // undo stuff
                    ParentUndoUnit clUndoUnit = StartUndoTransaction(false, null);
                    try
                    {
                        // For Lockable the check lists the Lock object whenever it has group
                        // addresses, whichever way the flag is changed.
                        CheckOkToDeleteAssociations("Lockable", value);
                        bool boOldValue = m_boLockable;
                        m_boLockable = value;
                        // Here PropertyChanged comes before the visibility calls; LockBehavior,
                        // SendOnUnlock and the Lock object all depend on this flag.
                        PropertyChanged("Lockable", boOldValue, m_boLockable);
                        PropertyVisibilityChanged();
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
        /// If the Lockable property is true, the behavior of the timer channel on object lock.
        /// </summary>
        [DefaultValue(LockBehavior.KeepStateAndLock), DisplayOrder(220), LocalizedText(">ElementTimerChannel_LockBehavior", "2|PropCategory_Function")]
        public LockBehavior LockBehavior
        {
            get
            {
                return m_enLockBehavior;
            }
            set
            {
                // Stored without an undo transaction or association check; the Function setter
                // calls this setter to reset the value when the function leaves Switch.
                if (!object.Equals(value, m_enLockBehavior))
                {
                    LockBehavior enOldValue = m_enLockBehavior;
                    m_enLockBehavior = value;
                    PropertyChanged("LockBehavior", enOldValue, m_enLockBehavior);
                }
            }
        }

        /// <summary>
        /// Specifies wether the timer channel is sent when unlocked.
        /// </summary>
        [DefaultValue(false), LocalizedText(">ElementTimerChannel_SendOnUnlock", "2|PropCategory_Function")]
        public bool SendOnUnlock
        {
            get
            {
                return m_boSendOnUnlock;
            }
            set
            {
                // Visible only while Lockable is true, but the stored value is kept and written to
                // the image regardless of visibility.
                if (!object.Equals(value, m_boSendOnUnlock))
                {
                    bool boOldValue = m_boSendOnUnlock;
                    m_boSendOnUnlock = value;
                    PropertyChanged("SendOnUnlock", boOldValue, m_boSendOnUnlock);
                }
            }
        }
        #endregion
        #region public functions

        /// <summary>
        /// Initializes the caption of the timer channel.
        /// </summary>
        public override void InitializeCaption()
        {
            // Each link from Root to Device to its TextResourceManager may be null; any missing
            // link leaves Caption unchanged.
            Root clRoot = Root;
            if (clRoot == null)
            {
                return;
            }
            Device clDevice = clRoot.Device;
            if (clDevice == null)
            {
                return;
            }
            TextResourceManager clTextResourceManager = clDevice.TextResourceManager;
            if (clTextResourceManager == null)
            {
                return;
            }
            // GetStdCaption builds a standard caption under the global uniqueness rule, and
            // FindOrAddTextResource returns the existing resource for that text or adds a new one.
            string strCaptionTextResource = GetStdCaption(clTextResourceManager, UniquenessRule.Global);
            Caption = clTextResourceManager.FindOrAddTextResource(strCaptionTextResource);
        }

        protected override void CreateExternalCommunicationObjects()
        {
            // Sixteen external objects; their names are the keys IsCommunicationObjectVisible and
            // CheckOkToDeleteAssociations compare against, and the prefixes Value and Thermostat
            // are matched with StartsWith, so any new object whose name starts with either prefix
            // would fall under those rules.
            m_aclExternalCommunicationObjects = new CommunicationObject[] {
				new CommunicationObject(this, "OnOffSwitch", false, 1, 1, "T"),
				new CommunicationObject(this, "Value6",      false, 6, 1, "T"),
				new CommunicationObject(this, "Value7",      false, 7, 1, "T"),
				new CommunicationObject(this, "Value8",      false, 8, 1, "T"),
				new CommunicationObject(this, "Value12",     false, 12, 1, "T"),
				new CommunicationObject(this, "Value13",     false, 13, 1, "T"),
				new CommunicationObject(this, "Value9",      false, 9, -1, "T"),
				new CommunicationObject(this, "Value14",     false, 14, -1, "T"),
				new CommunicationObject(this, "Value5",      false, 5, -1, "T"),
				new CommunicationObject(this, "RecallOld",   false, 1, 1, "WT"),
				new CommunicationObject(this, "RecallNew",   false, 18, 1, "T"),
				new CommunicationObject(this, "ThermostatMode", false, 20, 102, "T"),
				new CommunicationObject(this, "ThermostatComfort", false, 1, 1, "T"),
				new CommunicationObject(this, "ThermostatNight", false, 1, 1, "T"),
				new CommunicationObject(this, "ThermostatProtection", false, 1, 1, "T"),
				new CommunicationObject(this, "ThermostatTaupunkt", false, 1, 1, "T"),
                    };
        }

        /// <summary>
        /// Gets the support child types. Either none or one <see cref="TimerSwitchTime" />.
        /// </summary>
        public override System.Type[] PossibleChildTypes
        {
            get
            {
                // Returns a fresh array holding one type; TimerSwitchTime is also the only child
                // kind LoadFromImage adds.
                return new System.Type[] {typeof(TimerSwitchTime)};
            }
        }

        #endregion

        #region protected functions
        /// <summary>
        /// Determines whether the specified property is enabled.
        /// </summary>
        /// <param name="prop">The prop.</param>
        /// <returns>
        /// 	<c>true</c> if the specified property is enabled; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsPropertyVisible(PropertyDescriptor prop)
        {
            // The base class can hide a property first; the rules below can only hide more.
            if (!base.IsPropertyVisible(prop))
                return false;
            if (prop.Name == "ValueType")
                return Function == TimeChannelFunc.Value;
            // Example: Function Value with ValueType DPT_5_010 shows ValueType but hides
            // ValueSubType, which applies only to DPT_5_00x.
            if (prop.Name == "ValueSubType")
                return (Function == TimeChannelFunc.Value) && (ValueType == DataPointTypeValueView.DPT_5_00x);
            if (prop.Name == "ThermostatInputObjects")
                return Function == TimeChannelFunc.ThermostatMode;
            if (prop.Name == "SceneFunction")
            {
                if (Function != TimeChannelFunc.Scene)
                    return false;
                // Without a Root or GeneralSettings the philosophy defaults to NewConcept, which
                // hides SceneFunction; the scene is picked on the channel only under OldConcept.
                ScenePhilosophy enValue = ScenePhilosophy.NewConcept;
                if (Root != null && Root.GeneralSettings != null)
                    enValue = Root.GeneralSettings.ScenePhilosophy;
                return enValue == ScenePhilosophy.OldConcept;
            }
            // Both lock options follow Lockable alone, independent of Function.
            if ((prop.Name == "LockBehavior") || (prop.Name == "SendOnUnlock"))
                return this.Lockable;
            return true;
        }

        /// <summary>
        /// Determines whether the specified communication object is enabled.
        /// </summary>
        /// <param name="co">the communication object</param>
        /// <returns>
        /// 	<c>true</c> if the specified communication object is visible; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsCommunicationObjectVisible(CommunicationObject co)
        {
            // Each ValueN object belongs to one value type, so for example Function Value with
            // DPT_12_001 shows Value12 and no other value object.
            if (co.Name == "OnOffSwitch")
                return Function == TimeChannelFunc.Switch;
            if (co.Name == "Value6")
                return (Function == TimeChannelFunc.Value) && (ValueType == DataPointTypeValueView.DPT_6_010);
            if (co.Name == "Value7")
                return (Function == TimeChannelFunc.Value) && (ValueType == DataPointTypeValueView.DPT_7_001);
            if (co.Name == "Value8")
                return (Function == TimeChannelFunc.Value) && (ValueType == DataPointTypeValueView.DPT_8_001);
            if (co.Name == "Value12")
                return (Function == TimeChannelFunc.Value) && (ValueType == DataPointTypeValueView.DPT_12_001);
            if (co.Name == "Value13")
                return (Function == TimeChannelFunc.Value) && (ValueType == DataPointTypeValueView.DPT_13_001);
            if (co.Name == "Value9")
                return (Function == TimeChannelFunc.Value) && (ValueType == DataPointTypeValueView.DPT_9_xxx);
            if (co.Name == "Value14")
                return (Function == TimeChannelFunc.Value) && (ValueType == DataPointTypeValueView.DPT_14_xxx);
            // Value5 is the one value object shared by two types, DPT_5_00x and DPT_5_010.
            if (co.Name == "Value5")
                return (Function == TimeChannelFunc.Value) && ((ValueType == DataPointTypeValueView.DPT_5_00x) || (ValueType == DataPointTypeValueView.DPT_5_010));
            // Scene objects need both Function Scene and the matching philosophy: RecallOld under
            // OldConcept, RecallNew under NewConcept.
            if ((co.Name == "RecallOld") || (co.Name == "RecallNew"))
            {
                if (Function != TimeChannelFunc.Scene)
                    return false;
                Root clRoot = Root;
                if (clRoot != null)
                {
                    GeneralSettings clSettings = clRoot.GeneralSettings;
                    if (co.Name == "RecallOld")
                        return clSettings.ScenePhilosophy == ScenePhilosophy.OldConcept;
                    return clSettings.ScenePhilosophy == ScenePhilosophy.NewConcept;
                }
            }
            // The prefix covers all five thermostat objects: ThermostatMode alone is used with
            // Konnex input objects, the other four with SingleObjects.
            if (co.Name.StartsWith("Thermostat"))
            {
                if (Function != TimeChannelFunc.ThermostatMode)
                    return false;
                if (co.Name == "ThermostatMode")
                    return ThermostatInputObjects == ThermostatInputObjects.Konnex;
                return ThermostatInputObjects == ThermostatInputObjects.SingleObjects;
            }
            if (co.Name == "Lock")
                return this.Lockable;
            // Any other name stays visible.
            return true;
        }

        /// <summary>
        /// Runs before a setter stores its new value and compares the proposed value, not the
        /// current one, against each communication object that has at least one group address;
        /// objects the new value would hide are gathered and passed to OkToDeleteAssociations in
        /// one call, and a refusal aborts the setter with OperationAbortedException; with no linked
        /// object affected, no prompt appears.
        /// </summary>
        private void CheckOkToDeleteAssociations(string strProperty, object value)
        {
            System.Collections.ArrayList col = new System.Collections.ArrayList();
            foreach (CommunicationObject clCO in CommunicationObjects)
            {
                if (clCO.GroupAddresses.Length > 0)
                {
                    // Example: switching Function from Value to Scene while Value9 has a group
                    // address lists Value9 through the Value prefix rule; an unlinked Value9 is
                    // skipped by the group-address test above.
                    if (strProperty == "Function")
                    {
                        if (((TimeChannelFunc)value != TimeChannelFunc.Switch) && (clCO.Name == "OnOffSwitch"))
                            col.Add(clCO);
                        if (((TimeChannelFunc)value != TimeChannelFunc.Value) && (clCO.Name.StartsWith("Value")))
                            col.Add(clCO);
                        if ((TimeChannelFunc)value != TimeChannelFunc.Scene)
                            if (clCO.Name == "RecallOld" || clCO.Name == "RecallNew")
                                col.Add(clCO);
                        if (((TimeChannelFunc)value != TimeChannelFunc.ThermostatMode) && (clCO.Name.StartsWith("Thermostat")))
                            col.Add(clCO);
                    }
                    else if (strProperty == "ThermostatInputObjects")
                    {
                        // SingleObjects keeps the four individual thermostat objects and Konnex
                        // keeps only ThermostatMode, so each choice lists the linked objects of
                        // the other.
                        if (((ThermostatInputObjects)value != ThermostatInputObjects.SingleObjects) && (clCO.Name.StartsWith("Thermostat")) && (clCO.Name != "ThermostatMode"))
                            col.Add(clCO);
                        if (((ThermostatInputObjects)value != ThermostatInputObjects.Konnex) && (clCO.Name == "ThermostatMode"))
                            col.Add(clCO);
                    }
                    else if (strProperty == "ValueType")
                    {
                        // Value5 survives either 5.x type, so switching between DPT_5_00x and
                        // DPT_5_010 never prompts for it.
                        if (((DataPointTypeValueView)value != DataPointTypeValueView.DPT_5_010) && ((DataPointTypeValueView)value != DataPointTypeValueView.DPT_5_00x) && (clCO.Name == "Value5"))
                            col.Add(clCO);
                        if (((DataPointTypeValueView)value != DataPointTypeValueView.DPT_6_010) && (clCO.Name == "Value6"))
                            col.Add(clCO);
                        if (((DataPointTypeValueView)value != DataPointTypeValueView.DPT_7_001) && (clCO.Name == "Value7"))
                            col.Add(clCO);
                        if (((DataPointTypeValueView)value != DataPointTypeValueView.DPT_8_001) && (clCO.Name == "Value8"))
                            col.Add(clCO);
                        if (((DataPointTypeValueView)value != DataPointTypeValueView.DPT_12_001) && (clCO.Name == "Value12"))
                            col.Add(clCO);
                        if (((DataPointTypeValueView)value != DataPointTypeValueView.DPT_13_001) && (clCO.Name == "Value13"))
                            col.Add(clCO);
                        if (((DataPointTypeValueView)value != DataPointTypeValueView.DPT_9_xxx) && (clCO.Name == "Value9"))
                            col.Add(clCO);
                        if (((DataPointTypeValueView)value != DataPointTypeValueView.DPT_14_xxx) && (clCO.Name == "Value14"))
                            col.Add(clCO);
                    }
                    else if (strProperty == "Lockable")
                    {
                        if (clCO.Name == "Lock")
                            col.Add(clCO);
                    }
                }
            }
            if (col.Count > 0)
            {
                // The ArrayList holds plain objects, so it is converted to a typed array for the
                // callback.
                if (!OkToDeleteAssociations(this, strProperty, (CommunicationObject[])col.ToArray(typeof(CommunicationObject))))
                    throw new OperationAbortedException();
            }
        }

        public override System.ComponentModel.TypeConverter.StandardValuesCollection FilterEnumValues(Type clEnumType, System.ComponentModel.TypeConverter.StandardValuesCollection clValues)
        {
            // Enum types other than the two handled below pass through unchanged.
            System.ComponentModel.TypeConverter.StandardValuesCollection clReturn = clValues;
            if (clEnumType == typeof(ButtonFunction))
            {
                System.Collections.ArrayList col = new System.Collections.ArrayList();
                // The scene count is found the same way as in InitElementPropertyDescriptor; both
                // lookups must stay in step so the offered values match the read-only decision.
                int nSceneCount = 0;
                Root clRoot = Root;
                if (clRoot != null)
                {
                    SceneModule clSceneModule = clRoot.NonVisualFunctionsPage != null ? (SceneModule)clRoot.NonVisualFunctionsPage.Children[typeof(SceneModule)] : null;
                    if (clSceneModule != null)
                        nSceneCount = clSceneModule.Children.GetCountOfType(typeof(Scene));
                }
                // Each existing Scene yields one enum value counted up from 48: with three scenes
                // the list holds the ButtonFunction values 48, 49 and 50; with no Root, no
                // functions page, no SceneModule or zero scenes it is empty.
                for (int i = 0; i < nSceneCount; i++)
                {
                    col.Add((ButtonFunction)(48 + i));
                }
                clReturn = new System.ComponentModel.TypeConverter.StandardValuesCollection(col);
            }
            else if (clEnumType == typeof(DataPointTypeValueView))
            {
                // DPT_5_00x default value is at the front so that the TC default value is not null
                // (PropertyGridDropDown in this DLL doesn't handle null values correctly)
                System.Collections.ArrayList col = new System.Collections.ArrayList(clValues);
                // ArrayList.Remove drops only the first match and does nothing if the value is
                // absent; Insert then always places DPT_5_00x at index 0.
                col.Remove(DataPointTypeValueView.DPT_5_00x);
                col.Insert(0, DataPointTypeValueView.DPT_5_00x);
                clReturn = new System.ComponentModel.TypeConverter.StandardValuesCollection(col);
            }
            return clReturn;
        }

        protected override void InitElementPropertyDescriptor(ElementPropertyDescriptor clDescr)
        {
            // When no Scene exists, SceneFunction becomes read-only and its converter shows the
            // localized SceneNotDefined text.
            if (clDescr.Name == "SceneFunction")
            {
                int nSceneCount = 0;
                Root clRoot = Root;
                if (clRoot != null)
                {
                    SceneModule clSceneModule = clRoot.NonVisualFunctionsPage != null ? (SceneModule)clRoot.NonVisualFunctionsPage.Children[typeof(SceneModule)] : null;
                    if (clSceneModule != null)
                        nSceneCount = clSceneModule.Children.GetCountOfType(typeof(Scene));
                }
                if (nSceneCount == 0)
                {
                    clDescr.SetReadOnly();
                    clDescr.OverrideConverter(new ConstantTextTypeConverter(ResourceFactory.ResFactory.ResourceManager.GetString("SceneNotDefined")));
                }
            }
            else if (clDescr.Name == "LockBehavior")
            {
                // Matches the Function setter, which resets LockBehavior whenever the function is
                // not Switch.
                if (Function != TimeChannelFunc.Switch)
                    clDescr.SetReadOnly();
            }
            // The base call comes after these adjustments to the descriptor.
            base.InitElementPropertyDescriptor(clDescr);
        }
        #endregion

        #region public element image functions

        public override void CreateImage(CreateImageContext ctxt)
        {
            // Called before anything is written for this element.
            InvalidateCommunicationObjectIndexes();
            // The returned value is handed to PatchElementSize at the end, after the settings, the
            // object range and all children have been written.
            ushort uParamSize = ctxt.WriteElementHeader(0, ParamDesc.TimerChannel);

            // the channel's caption
            ctxt.WriteElementData(Caption);                         // ANSITextRef
            // Field order and widths here must match LoadFromImage read for read: caption
            // reference, five enum bytes, a bool, a padding word, the lock-behaviour byte and a
            // bool; each enum is narrowed to a byte.
            ctxt.WriteElementData((byte)Function);                              // byte
            ctxt.WriteElementData((byte)SceneFunction);                         // byte
            ctxt.WriteElementData((byte)ValueType);                             // UITimerChValueType
            ctxt.WriteElementData((byte)ValueSubType);                          // UIChValue5SubType
            ctxt.WriteElementData((byte)ThermostatInputObjects);                // UIThermostatInputObjects
            ctxt.WriteElementData(Lockable);                                    // bool
            // The padding word is always written as ushort.MaxValue and is read and discarded on
            // load.
            ctxt.WriteElementData(ushort.MaxValue);                             // Word (padding)
            ctxt.WriteElementData((byte)LockBehavior);                          // UILockBehavior
            ctxt.WriteElementData(SendOnUnlock);                                // bool

            ushort wCOMdStart, wNumberOfCOMds;
            // Only visible objects go into the image, so Function, ValueType,
            // ThermostatInputObjects and Lockable decide which objects are written; the returned
            // start and count are stored so LoadFromImage can find them.
            ctxt.CreateCommunicationObjects(VisibleCommunicationObjects, out wCOMdStart, out wNumberOfCOMds);
            ctxt.WriteElementData(wCOMdStart);
            ctxt.WriteElementData(wNumberOfCOMds);

            // Children are written after the object range and before the size patch, which is
            // where LoadFromImage looks for them.
            foreach (Element child in Children)
                child.CreateImage(ctxt);

            // ok, bus image is up-to-date
            ctxt.PatchElementSize(uParamSize);
        }

        public override void LoadFromImage(LoadImageContext ctxt)
        {
            // Values are assigned through the public setters, so each one runs its association
            // check, notifications and, for Function and Lockable, undo handling as during
            // editing.
            Caption = ctxt.ReadElementDataTextRef();        // ANSITextRef
            // Function is set before LockBehavior is read, so the reset the Function setter
            // applies to LockBehavior is overwritten by the stored value a few reads later.
            Function = (TimeChannelFunc)ctxt.ReadElementDataByte();                   // byte
            SceneFunction = (ButtonFunction)ctxt.ReadElementDataByte();                               // byte
            ValueType = (DataPointTypeValueView)ctxt.ReadElementDataByte();                                   // UIChValueType
            ValueSubType = (ViewFormat)ctxt.ReadElementDataByte();                                 // UIChValue5SubType
            ThermostatInputObjects = (ThermostatInputObjects)ctxt.ReadElementDataByte();
            Lockable = ctxt.ReadElementDataBool();                          // bool
            ctxt.ReadElementDataWord();                                     // Word (padding)
            LockBehavior = (LockBehavior)ctxt.ReadElementDataByte();        // UILockBehavior
            SendOnUnlock = ctxt.ReadElementDataBool();

            ushort wCOMdStart, wNumberOfCOMds;
            wCOMdStart = ctxt.ReadElementDataWord();
            wNumberOfCOMds = ctxt.ReadElementDataWord();
            // VisibleCommunicationObjects is evaluated after all settings are restored, so it is
            // built from the same settings CreateImage used when writing.
            ctxt.ReadCommunicationObjects(VisibleCommunicationObjects, wCOMdStart, wNumberOfCOMds);

            // check whether there are any associated switchtimes

            LoadImageContext child;

            // ReadElementHeader returns null when no further child element follows; each non-null
            // context covers one child.
            while ((child = ctxt.ReadElementHeader()) != null)
            {
                Element clElem = null;
                if (child.CurrentParamDesc == ParamDesc.TimerSwitchTime)
                {
                    clElem = new TimerSwitchTime();
                }
                else
                {
                    // Unknown children are traced as a warning and not added.
                    System.Diagnostics.Trace.WriteLine(string.Format("W#TimerChannel.LoadFromImage: ignoring unexpected child {0}", child.CurrentParamDesc));
                }

                if (clElem != null)
                {
                    // The child is attached before it loads, so during its own LoadFromImage it
                    // already sits under this channel.
                    AddChild(clElem);
                    clElem.LoadFromImage(child);
                }
            }
        }

        #endregion
    }
}
