using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ConversionCollection;
using ConversionCollection.Exceptions;
using BcuInterfacing;
using VisualStateInterface;
using GUI;
using Configuration;
using System.Threading;
using DeviceSettings;
using FileHandling.Logging;

/// This is the description of the namespace, which will be found in the checkin report

/************************************************************************/
/*******************        Namespace BusinessLogic      ****************/
/************************************************************************/
namespace BusinessLogic
{
    /// <summary>
    /// The BusinessLogic which controls the system.
    /// </summary>
    public class BusinessLogic
    {
        /// <summary>Event handler which is throwed by any exception in the BusinessLogic Layer.</summary>
        /// <param name="clException">Exception</param>
        public delegate void ExceptionEventHandler(Exception clException);

        //All EIB objects from the application which are controlled from an external device (which is NOT the visu and NOT the state machine) are saved in this object.
        private Dictionary<int, object> m_clObjectByExternalEIBObject = new Dictionary<int, object>();

        //All EIB objects from the application which are controlled by the visu.
        private Dictionary<int, object> m_clObjectByInternalEIBObject = new Dictionary<int, object>();

        /** <summary>The states are identified by the StateMachineInstance. This object list maps state machine instance into objects of the class GUIButton.</summary>*/
        private Dictionary<int, object> m_clObjectByStateMachineInstance = new Dictionary<int, object>();

        //This event is fired by any exception in the BusinessLogic layer.
        private ExceptionEventHandler m_clExceptionEventHandler;

        /// <summary>
        /// Event handler for any exception in the BusinessLogic Layer.
        /// </summary>
        public event ExceptionEventHandler OnBusinessLogicException
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_clExceptionEventHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_clExceptionEventHandler -= value;
            }
        }

        private uint m_dwMasterClockSendIntervall; //The intervall in which the master clock sends the current time and date over the EIB Bus.
        private System.Threading.Timer m_clMasterClockSendTimer; //Timer for master clock sending.

        private bool m_boWakeUpLock;
        private bool m_boPresenceLock; 

        /************************************************************************/
        /*               BusinessLogic Klassen-Konstruktor                      */
        /************************************************************************/
        public BusinessLogic()
        {
            /********** Register callback methods for updates from the BCU and within the BusinessLogic *********/

            //When a Object was modified by the BCU this even will be fired.
            Program.clBcuInterface.OnObjectUpdated += new BcuInterface.ObjectUpdatedEventHandler(clMSPInterface_OnObjectUpdate); 
            Program.clStateMachine.OnLockingIndication += new StateMachine.LockingIndicationEventHandler(clStateMachine_OnLockingIndication);
            Program.clStateMachine.OnStoringSceneIndication += new StateMachine.StoringSceneIndicationEventHandler(clStateMachine_OnStoringSceneIndication);

            /*********** Register to all button callback methods for creating of state machine events ***********/
            GUIButton.PushedEvent += new GUIButton.PushedDelegate(GUIButton_PushedEvent);
            GUIButton.ReleasedEvent += new GUIButton.ReleasedDelegate(GUIButton_ReleasedEvent);

            /*********** Register to all callback methods for creating a state machine event instance ***********/
            GUIButton.AddStateMachineInstance += new GUIInteractionUnit.AddStateMachineInstanceDelegate(GUIInteractionUnit_AddStateMachineInstance);

            /*********** Register to all callback methods for external objects mappings ***********/
            GUIButton.AddExternalObjectEvent += new GUIInteractionUnit.AddExternalObjectDelegate(GUIInteractionUnit_AddExternalObjectEvent);
            GUIInteractionUnit.AddExternalObjectEvent += new GUIInteractionUnit.AddExternalObjectDelegate(GUIInteractionUnit_AddExternalObjectEvent);

            /*********** Create the buttons when they are generated ***********/
            GUIValueSetButton.CreateEvent += new GUIValueSetButton.CreateDelegate(GUIValueSetButton_CreateEvent);
            GUISwitchControlButton.CreateEvent += new GUISwitchControlButton.CreateDelegate(GUISwitchControlButton_CreateEvent);
            GUIThermostatControlButton.CreateEvent += new GUIThermostatControlButton.CreateDelegate(GUIThermostatControlButton_CreateEvent);

            /**************** Register to the callback method for the direct updating of value views or state objects ***************/
            GUIValueView.PushedEvent += new GUIValueView.PushedDelegate(GUIValueView_PushedEvent);
            GUIValueState.PushedEvent += new GUIValueState.PushedDelegate(GUIValueState_PushedEvent);
            GUIBoolState.PushedEvent += new GUIBoolState.PushedDelegate(GUIBoolState_PushedEvent);
            
            /*********** Register to all button callback methods for internal object mappings ***********/
            GUIThermostatControlButton.AddExternalObjectEvent += new GUIInteractionUnit.AddExternalObjectDelegate(GUIThermostatControlButton_AddExternalObjectEvent);

            //( The mapping for the normal buttons you will set in  BusinessLogic.GUIInteractionUnit_AddExternalObjectEvent as dynamic event-mapping. The 
            //  key for the Dictionary is the Interaction Unit Object-Nr and the value is the GUIButton which was transmitted with GUIButton.AddExternalObjectEvent.
            //  With this event you can IDENTIFY the GUIButton-Objects.

            GUIValueSetButton.AddInternalObjectEvent += new GUIInteractionUnit.AddInternalObjectDelegate(GUIButton_AddInternalObjectEvent);
            GUISwitchControlButton.AddInternalObjectEvent += new GUIInteractionUnit.AddInternalObjectDelegate(GUIButton_AddInternalObjectEvent);
            GUIThermostatControlButton.AddInternalObjectEvent += new GUIInteractionUnit.AddInternalObjectDelegate(GUIButton_AddInternalObjectEvent);

            //Fired when EIB Data which is stored in the TableManagement Layer was modified.
            Program.clTableManager.OnObjectUpdated += new TableManagement.TableManager.ObjectUpdateEventHandler(clTableManager_OnObjectUpdated);
        }

        /// <summary>
        /// <para>Callback method for the 3-Point controller</para>
        /// </summary>
        /// <param name="wObjectNr">Interaction Unit Object-Nr</param>
        /// <param name="clObject">GUIThermostatControl-Object</param>
        private void GUIThermostatControlButton_AddExternalObjectEvent(int wObjectNr, object clObject)
        {
            AddExternalObject(wObjectNr, clObject); //Add External Mapping (via TP Bus ...)
        }

        /// <summary>
        /// <para>Is invoked when a new 3-Point Controller is created by the GUI</para>
        /// </summary>
        /// <param name="clGUIThermostatControlButton">new 3-Point Controller</param>
        private void GUIThermostatControlButton_CreateEvent(GUIThermostatControlButton clGUIThermostatControlButton)
        {
            new ThermostatControl(clGUIThermostatControlButton); //Create the control mechanism
        }

        /// <summary>
        /// <para>Is invoked when a new switch controller is created by the GUI</para> 
        /// </summary>
        /// <param name="clGUISwitchControlButton">new switch controller</param>
        private void GUISwitchControlButton_CreateEvent(GUISwitchControlButton clGUISwitchControlButton)
        {
            new SwitchControl(clGUISwitchControlButton); //Create the control mechanism
        }

        /// <summary>
        /// <para>Sends periodically the current date and time. This method is the timer callback method.</para>
        /// </summary>
        /// <param name="clState">state object - unused</param>
        private void SendDateTime(object clState)
        {
            try
            {
                // Date and time are taken from a single DateTime.Now reading so the time and date
                // telegrams describe the same instant, even when the send falls on midnight.
                DateTime clActDate = DateTime.Now;
                byte[] abDPT10 = ConversionCollection.TypeConversion.abDateTimeToDPT10(clActDate);
                byte[] abDPT11 = ConversionCollection.TypeConversion.abDateTimeToDPT11(clActDate);
                byte[] abDPT10_reverse = new byte[3];

                //Reorder DPT10 (Time) for writing of object
                for (int i = 0; i < 3; i++)
                {
                    abDPT10_reverse[i] = abDPT10[2 - i];
                }

                //Send date and time to Group Address
                Program.clBcuInterface.WriteObjectValue((byte)GUI.GUI.clGeneralSettings.wObjectReferenceExternal, abDPT10_reverse);
                Program.clBcuInterface.WriteObjectValue((byte)(GUI.GUI.clGeneralSettings.wObjectReferenceExternal + 1), abDPT11);

                // The timer is created as one-shot (period Timeout.Infinite), so each callback re-arms
                // it. If anything above throws, this line is never reached and the master clock stops
                // sending until it is restarted.
                m_clMasterClockSendTimer.Change(m_dwMasterClockSendIntervall, -1);
            }
            catch (Exception clException)
            {
                Program.LogException(new BusinessLogicException("Exception in BusinessLogic.SendDateTime !", clException));
            }
        }


        /// <summary>
        /// Adds an Eventmapping to find all buttons and controls which are internally generated.
        /// </summary>
        /// <param name="wObjectNr">Interaction Unit Object NR (see A2.4.3 In: KNXnet/IP Device Family Volume 4/4/1 Chapter1 EN_TP Devices v2_0 RC AS - Document-No.: 3 SP EIBA 154-02-1432)</param>
        /// <param name="clObject">object to identify (GUIButton / GUISwitchControl / GUIThermostatControl)</param>
        private void GUIButton_AddInternalObjectEvent(int wObjectNr, object clObject)
        {
            // This runs from the GUI creation events. A duplicate object number is silently
            // ignored, so the first control registered for a number wins. The ArgumentException
            // branch only fires if Add still finds the key.
            try
            {
                object clObjectTemp;
                if (!m_clObjectByInternalEIBObject.TryGetValue(wObjectNr, out clObjectTemp)) //Look for Element in object map; if not found...
                {
                    m_clObjectByInternalEIBObject.Add(wObjectNr, clObject); //...add it to the maping
                }
            }
            catch (ArgumentException clArgumentException)
            {
                throw new BusinessLogicException("The key 0x" + wObjectNr.ToString("X4") + " does already " +
                    "exist in them internal object list", clArgumentException);
            }
            catch (Exception clException)
            {
                throw new BusinessLogicException("Exception in BusinessLogic.AddInternalObject !", clException);
            }
        }

        /// <summary>
        /// <para>Callback method for the bool state.</para>
        /// <para>The status of the object referenced binded on GUIBoolState will be polled by the BCU.</para>
        /// </summary>
        /// <param name="clGUIBoolState">GUIBoolState of which the status should be updated</param>
        /// <param name="clMouseEventArgs">dummy</param>
        private void GUIBoolState_PushedEvent(GUIBoolState clGUIBoolState, MouseEventArgs clMouseEventArgs)
        {
            // Tag must hold a BoolState. Any other type makes the cast throw inside the event
            // handler.
            BoolState clBoolState = (BoolState)clGUIBoolState.Tag;
            if (clBoolState.boTouchUpdate)
            {
                GUI.GUI.Beep();
                // The object reference is truncated to a byte. The read request only asks the BCU
                // for the value; the visible state changes later, when the answer arrives through
                // clMSPInterface_OnObjectUpdate.
                byte bObjectNr = (byte)clBoolState.wObjectReferenceExternal;
                Program.clBcuInterface.ReadObjectValue(bObjectNr);
            }
        }

        /// <summary>
        /// <para>Callback method for the settings of the state.</para>
        /// <para>If the value "Update on touch" is checked the status of the object is polled by the BCU.</para>
        /// </summary>
        /// <param name="clGUIValueState">GUIValueState of which the status should be polled by the BCU</param>
        /// <param name="clMouseEventArgs">dummy</param>
        private void GUIValueState_PushedEvent(GUIValueState clGUIValueState, MouseEventArgs clMouseEventArgs)
        {
            ValueState clValueState = (ValueState)clGUIValueState.Tag;
            if (clValueState.boTouchUpdate)
            {
                GUI.GUI.Beep();
                byte bObjectNr = (byte)clValueState.wObjectReferenceExternal;
                Program.clBcuInterface.ReadObjectValue(bObjectNr);
            }
        }

        /// <summary>
        /// Delegate for marshalling table-manager updates onto the UI thread through BeginInvoke.
        /// </summary>
        private delegate void OnInternalObjectUpdateInvokation(ushort wKNXObjectNr, byte[] abObjectValue);
        /// <summary>
        /// Runs on the UI thread. Mapped controls get their lock state from the first byte, where
        /// any non-zero value means locked. Unmapped numbers are checked against the wake-up and
        /// presence lock objects. An empty value array throws, and the exception is wrapped.
        /// </summary>
        private void OnInternalObjectUpdateInvoke(ushort wObjectNumber, byte[] abObjectValue)
        {
            try
            {
                // ushort.MaxValue marks that no internal object reference is configured, and the
                // lock objects are then skipped.
                int iWakeUpRef = GUI.GUI.clGeneralSettings.wObjectReferenceInternal;
                object clObjectTemp;
                bool boFound = m_clObjectByInternalEIBObject.TryGetValue(wObjectNumber, out clObjectTemp); //Look for Value in object map; if found...
                if (boFound)
                {
                    System.Type stType = clObjectTemp.GetType();

                    // Exact type comparison is used, so subclasses of these button types are not
                    // matched and are ignored.
                    if (stType == typeof(GUIValueSetButton))
                    {
                        GUIValueSetButton clGUIValueSetButton = (GUIValueSetButton)clObjectTemp;
                        bool boLockValue = (abObjectValue[0] > 0);
                        clGUIValueSetButton.SetLock(boLockValue);
                    }
                    else if (stType == typeof(GUISwitchControlButton))
                    {
                        GUISwitchControlButton clGUISwitchControlButton = (GUISwitchControlButton)clObjectTemp;
                        bool boLockValue = (abObjectValue[0] > 0);
                        clGUISwitchControlButton.SetLock(boLockValue);
                    }
                    else if (stType == typeof(GUIThermostatControlButton))
                    {
                        GUIThermostatControlButton clGUIThermostatControlButton = (GUIThermostatControlButton)clObjectTemp;
                        bool boLockValue = (abObjectValue[0] > 0);
                        clGUIThermostatControlButton.SetLock(boLockValue);
                    }
                }                
                else if (iWakeUpRef != ushort.MaxValue)
                {
                    //WakeUp on Touch
                    if (wObjectNumber == iWakeUpRef)
                    {                        
                        if (GUI.GUI.clGeneralSettings.boWakeUp && GUI.GUI.clGeneralSettings.boWakeUpLockable )
                        {                            
                            m_boWakeUpLock = (abObjectValue[0] == 1);
                        }
                        else if (GUI.GUI.clGeneralSettings.enPresence != Configuration.Presence.Inactive && GUI.GUI.clGeneralSettings.boPresenceLockable )
                        {
                            m_boPresenceLock = (abObjectValue[0] == 1);
                        } 
                    }
                    //Presence On Time
                    else if (wObjectNumber == iWakeUpRef + 1)
                    {
                        if (GUI.GUI.clGeneralSettings.boWakeUp && GUI.GUI.clGeneralSettings.boWakeUpLockable)
                        {
                            if (GUI.GUI.clGeneralSettings.enPresence != Configuration.Presence.Inactive && GUI.GUI.clGeneralSettings.boPresenceLockable)
                            {
                                m_boPresenceLock = (abObjectValue[0] == 1);
                            }
                        }
                    }
                }
            }
            catch (Exception clException)
            {
                throw new BusinessLogicException("Unexcpected Exception in OnInternalObjectUpdateInvoke!", clException);
            }
        }

        /// <summary>
        /// <para>Callback method for editing of the object on the Table-Management Layer (Configuration.bin / Configuration_Generated.bin)</para>
        /// <para>The generated GUI will be updated. The switch to the start window is done in an aysnc invokation.
        /// The following events are updated:</para>
        /// <para> - wakeup lock status</para>
        /// <para> - presence lock status</para>
        /// <para> - switch lock status</para>
        /// <para> - valueset lock status</para>
        /// <para> - thermostat control lock status</para>
        /// </summary>
        /// <param name="wObjectNumber">KNX-Object number which was modified on the TableManagement Layer (Actual range: 0xC000 - 0xD2FF)</param>
        /// <param name="abObjectValue">Actual Value from KNx Object</param>
        void clTableManager_OnObjectUpdated(ushort wObjectNumber, byte[] abObjectValue)
        {
            // Updates are dropped while the start page is still the start-up window, so nothing is
            // marshalled to a form that is not yet the running GUI. These updates are not replayed
            // later.
            if (Program.clStartPage != Program.clStartUpWindow)
            {
                // Asynchronous, so the table-manager thread never blocks on the UI. Any exception
                // surfaces on the UI thread, not here.
                Program.clStartPage.BeginInvoke(new OnInternalObjectUpdateInvokation(OnInternalObjectUpdateInvoke), wObjectNumber, abObjectValue);
            }
        }

        /// <summary>
        /// <para>Method for the initialisation of the BusinessLogic.</para>
        /// <para>All internal objects which are needed by the system will be added.</para> 
        /// </summary>
        public void Init()
        {
            // Objects 0 and 1 are always time and date. Optional objects take consecutive numbers
            // from 2 in a fixed order: display off, night, wake-up, presence, language. For
            // example, with only night reduction and presence enabled, night is 2 and presence is
            // 3. The bus configuration must use the same numbering.
            byte bReferenceOffset = 2;

            EIBObject clTimeObject = new EIBObject(EIBObject.ObjectType.Time);
            // Init must run only once, and before GUI objects register on 0 or 1. A second Add for
            // the same key throws ArgumentException.
            m_clObjectByExternalEIBObject.Add(0, clTimeObject); 

            EIBObject clDateObject = new EIBObject(EIBObject.ObjectType.Date);
            m_clObjectByExternalEIBObject.Add(1, clDateObject); 

            if (GUI.GUI.clGeneralSettings.enDisplayStandByOff != DisplayStandByOff.Inactive)
            {
                EIBObject clDisplayOffObject = new EIBObject(EIBObject.ObjectType.DisplayOff);
                m_clObjectByExternalEIBObject.Add(bReferenceOffset, clDisplayOffObject); 
                bReferenceOffset++;
            }

            if (GUI.GUI.clGeneralSettings.enNightReduction != NightReduction.Inactive)
            {
                EIBObject clNightObject = new EIBObject(EIBObject.ObjectType.Night);
                m_clObjectByExternalEIBObject.Add(bReferenceOffset, clNightObject);
                bReferenceOffset++;
            }

            if (GUI.GUI.clGeneralSettings.boWakeUp)
            {
                EIBObject clWakeUpObject = new EIBObject(EIBObject.ObjectType.WakeUp);
                m_clObjectByExternalEIBObject.Add(bReferenceOffset, clWakeUpObject); 
                bReferenceOffset++;
            }

            if (GUI.GUI.clGeneralSettings.enPresence != Presence.Inactive)
            {
                EIBObject clPresenceObject = new EIBObject(EIBObject.ObjectType.Presence);
                m_clObjectByExternalEIBObject.Add(bReferenceOffset, clPresenceObject);
                bReferenceOffset++;                
            }

            // Language is the last optional object, so the offset is not advanced after it.
            if (GUI.GUI.clGeneralSettings.boLanguageRuntimeChangeable)
            {
                EIBObject clLanguageObject = new EIBObject(EIBObject.ObjectType.Language);
                m_clObjectByExternalEIBObject.Add(bReferenceOffset, clLanguageObject); 
            }

            if (GUI.GUI.clGeneralSettings.boKNXTimeMaster )
            {
                // Intervals are in milliseconds: 60,000 is 1 minute, 3,600,000 is 1 hour,
                // 86,400,000 is 24 hours.
                switch (GUI.GUI.clGeneralSettings.enTimeDateAutoSend)
                {
                    case TimeDateAutoSend.OncePerMinute:
                        {
                            m_dwMasterClockSendIntervall = 60000;
                            break;
                        }
                    case TimeDateAutoSend.OncePerHour:
                        {
                            m_dwMasterClockSendIntervall = 3600000;
                            break;
                        }
                    case TimeDateAutoSend.OncePerDay:
                        {
                            m_dwMasterClockSendIntervall = 86400000;
                            break;
                        }
                    default:
                        {
                            throw new BusinessLogicException("Invalid KNX Master timer auto send intervall: " + GUI.GUI.clGeneralSettings.enTimeDateAutoSend.ToString());
                        }
                }
                // The first send happens 5 seconds after Init. Later sends are scheduled by
                // SendDateTime itself.
                m_clMasterClockSendTimer = new System.Threading.Timer(new TimerCallback(SendDateTime), null, 5000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Generates an "WakeUp" telegram
        /// </summary>
        public void WakeUp()
        {
            byte[] abWakeUpValue = new byte[1] {1};
            // The result is -1 when wake-up is not configured, and nothing is sent then. The lock
            // is set by the internal lock object.
            int iWakeUpRef = GetKnxObjectNr(EIBObject.ObjectType.WakeUp);

            if (iWakeUpRef > -1 && !m_boWakeUpLock)
            {
                Program.clBcuInterface.WriteObjectValue((byte)iWakeUpRef, abWakeUpValue);
            }
        }

        /// <summary>
        /// Delegate for marshalling BCU object updates onto the UI thread.
        /// </summary>
        private delegate void OnObjectUpdateInvokation(object clObject, byte bKNXObjectNr, byte[] abObjectValue);
        /// <summary>
        /// Called from the state machine. The button update is posted to its UI thread. An unknown
        /// instance is only logged, and other errors go to the exception event, not the caller.
        /// </summary>
        private void clStateMachine_OnStoringSceneIndication(byte bInstance, SceneInformation enSceneInformation)
        {
            try
            {
                object clObjectTemp;
                bool boFound = m_clObjectByStateMachineInstance.TryGetValue(bInstance, out clObjectTemp); //Look for Value in object map; if found...
                if (boFound)
                {
                    System.Type stType = clObjectTemp.GetType();

                    if (stType == typeof(GUIButton))
                    {
                        GUIButton clGUIButton = (GUIButton)clObjectTemp;
                        // BeginInvoke needs the button's window handle to exist, so this can only
                        // run once the control has been created.
                        clGUIButton.BeginInvoke(new SetSceneStateInvokation(clGUIButton.SetSceneState), enSceneInformation);
                    }
                    else
                    {
                        throw new BusinessLogicException("Unexpected Exception in clStateMachine_OnStoringSceneIndication: " +
                            "The object type " + clObjectTemp.GetType().ToString() + " is unknown in the business logic !");
                    }
                }
                else
                {
                    Program.clLogFile.WriteLine("BusinessLogic.clStateMachine_OnStoringSceneIndication: No Button found for the state machine instance nr. " +
                        bInstance.ToString(), LogCategory.Warning);
                }
            }
            catch (Exception clException)
            {
                if (m_clExceptionEventHandler != null)
                {
                    m_clExceptionEventHandler(clException);
                }
            }
        }

        /// <summary>
        /// <para>Callback method for the value view.</para>
        /// <para>The status of the object referenced binded on GUIValueView will be polled by the BCU.</para>
        /// </summary>
        /// <param name="clGUIValueView">GUIValueView of which the status should be updated</param>
        /// <param name="clMouseEventArgs">dummy</param>
        private void GUIValueView_PushedEvent(GUIValueView clGUIValueView, MouseEventArgs clMouseEventArgs)
        {
            // This type check guards the cast. A Tag of any other type is ignored without an
            // error.
            if (clGUIValueView.Tag.GetType() == typeof(ValueView))
            {
                ValueView clValueView = (ValueView)clGUIValueView.Tag;
                if (clValueView.boTouchUpdate)
                {
                    GUI.GUI.Beep();
                    byte bObjectNr = (byte)clValueView.wObjectReferenceExternal;
                    Program.clBcuInterface.ReadObjectValue(bObjectNr);
                }
            }
        }

        /// <summary>
        /// Instances that have no mapped button are ignored without logging, unlike the scene
        /// indication.
        /// </summary>
        private void clStateMachine_OnLockingIndication(byte bInstance, Locking.LockingState enLockingState)
        {
            try
            {
                object clObjectTemp;
                bool boFound = m_clObjectByStateMachineInstance.TryGetValue(bInstance, out clObjectTemp); //Look for Value in object map; if found...
                if (boFound)
                {
                    System.Type stType = clObjectTemp.GetType();

                    if (stType == typeof(GUIButton))
                    {
                        GUIButton clGUIButton = (GUIButton)clObjectTemp;
                        clGUIButton.BeginInvoke(new SetLockInvokation(clGUIButton.SetLock), enLockingState == Locking.LockingState.Locked);                        
                    }
                    else
                    {
                        throw new BusinessLogicException("The object type " + clObjectTemp.GetType().ToString() + " is unknown in the business logic !");
                    }
                }
            }
            catch (Exception clException)
            {
                if (m_clExceptionEventHandler != null)
                {
                    m_clExceptionEventHandler(clException);
                }
            }
        }

        /// <summary>
        /// <para>Is invoked when a new value set controller is created by the GUI</para> 
        /// </summary>
        /// <param name="clGUIValueSetButton">new value set controller</param>
        private void GUIValueSetButton_CreateEvent(GUIValueSetButton clGUIValueSetButton)
        {
            new ValueSet(clGUIValueSetButton); //Create the control mechanism
        }

        /// <summary>
        /// Add the object which is given by the GUI.GUIButton Object to the external event mapping. Which means, for every receipted event
        /// with the Interaction Unit Object-Nr wObjectNr, an Event for the GUIButton Object clGUIButton will be invoked.
        /// </summary>
        /// <param name="wObjectNr">Interaction Unit Object-Nr of the GUIButton Button Object</param>
        /// <param name="clObject">Object to map the wObjectNr</param>
        private void GUIInteractionUnit_AddExternalObjectEvent(int wObjectNr, object clObject)
        {
            AddExternalObject(wObjectNr, clObject);
        }

        /// <summary>
        /// Generate an release event for the state machine
        /// </summary>
        /// <param name="clGUIButton">Button which is released</param>
        private void GUIButton_ReleasedEvent(GUIButton clGUIButton, MouseEventArgs clMouseEventArgs)
        {
            // Tag must be a TButton. Value-set, switch-control and thermostat buttons handle their
            // own logic and send no state machine events.
            TButton clButtonTemp = (TButton)clGUIButton.Tag;
            //Ignore Buttons without a function id for the state machine
            if (clButtonTemp.enFunction != ButtonFunction.Generic 
                && clButtonTemp.enFunction != ButtonFunction.ValueSet 
                && clButtonTemp.enFunction != ButtonFunction.SwitchControl
                && clButtonTemp.enFunction != ButtonFunction.ThermostatControl) 
            {
                // The instance number is truncated to a byte, so instances above 255 wrap.
                StateMachineEventInteractionUnit clStateMachineEvent = new StateMachineEventInteractionUnit((byte)wGetStateMachineInstance(clGUIButton, clMouseEventArgs), VisualStateInterface.Definitions.InteractionUnit.Events.E_BUTTON_RELEASED);
                AddEvent(clStateMachineEvent); //Add event to state machine event list
            }
        }

        /// <summary>
        /// Add the object which is given by the GUI to the state machine instance mapping. 
        /// Which means, for every state machine indication with the instance number sdwStateMachineInstance, the object clObject will be updated.
        /// </summary>
        /// <param name="sdwStateMachineInstance">state machine instance number of the object</param>
        /// <param name="clObject">Object to map the sdwStateMachineInstance</param>
        private void GUIInteractionUnit_AddStateMachineInstance(int sdwStateMachineInstance, object clObject)
        {
            AddStateMachineInstance(sdwStateMachineInstance, clObject);
        }

        /// <summary>
        /// Generate an push event for the state machine
        /// </summary>
        /// <param name="clGUIButton">Button which is pushed</param>
        private void GUIButton_PushedEvent(GUIButton clGUIButton, MouseEventArgs clMouseEventArgs)
        {
            // Push must use the same filter and instance selection as release, so every push event
            // has a matching release on the same instance.
            TButton clButtonTemp = (TButton)clGUIButton.Tag;
            //Ignore Buttons without a function id for the state machine
            if (clButtonTemp.enFunction != ButtonFunction.Generic 
                && clButtonTemp.enFunction != ButtonFunction.ValueSet 
                && clButtonTemp.enFunction != ButtonFunction.SwitchControl
                && clButtonTemp.enFunction != ButtonFunction.ThermostatControl) //Ignore Buttons without a function id for the state machine
            {

                StateMachineEventInteractionUnit clStateMachineEvent = new StateMachineEventInteractionUnit((byte)wGetStateMachineInstance(clGUIButton, clMouseEventArgs), VisualStateInterface.Definitions.InteractionUnit.Events.E_BUTTON_PUSHED);
                AddEvent(clStateMachineEvent); //Add event to state machine event list
            }
        }

        /// <summary>
        /// <para>If the Interaction Unit is not of the type Configuration.Button, this method simply returns
        /// the state machine instance number as stored in the interaction units object.</para>
        /// <para>If the Interaction Unit is of the type Configuration.Button, this method checks if the touch
        /// was within the first or second half. This information is used to select the correct instance
        /// number (which is different in each Configuration_description.xml file).</para>
        /// </summary>
        /// <param name="clGUIInteractionUnit">the interaction unit for which the instance number is requested</param>
        /// <param name="e">caused by a mouse event, the event args contain the position of the cursor which can be used
        /// to determine the correct instance number in a button</param>
        /// <returns>the eventually corrected state machine instance number</returns>
        private int wGetStateMachineInstance(GUIInteractionUnit clGUIInteractionUnit, MouseEventArgs e)
        {
            int iStateMachineInstance;
            InteractionUnit clInteractionUnit = (InteractionUnit)clGUIInteractionUnit.Tag;
           
            // The exact type is compared, so TButton subclasses take the plain path.
            if (clInteractionUnit.GetType() == typeof(TButton))
            {                
                TButton clButtonTemp = (TButton)clInteractionUnit;
                GUIButton clGUIButtonTemp = (GUIButton)clGUIInteractionUnit;

                // Two-way specific buttons are split at half their width. A touch on the left half
                // uses the configured instance and a touch on the right half uses the next one.
                // For example, with instance 10 on a 100 px wide button, X=49 gives 10 and X=50
                // gives 11.
                if (clButtonTemp.enControlPhilosophy == ButtonControlPhilosophy.TwoButton)
                {
                    if (e.X < clGUIButtonTemp.Width / 2)
                    {
                        iStateMachineInstance = clButtonTemp.wStateMachineInstance;
                    }
                    else
                    {
                        iStateMachineInstance = clButtonTemp.wStateMachineInstance + 1;
                    }
                }
                else
                {
                    iStateMachineInstance = clButtonTemp.wStateMachineInstance;
                }
            }
            else
            {
                iStateMachineInstance = clInteractionUnit.wStateMachineInstance;
            }

            return iStateMachineInstance;            
        }

        /// <summary>
        /// <para>Passes an event from the GUI to the state machine.</para>
        /// <para>Normally the state machine event list is protected by a mutex to allow multi thread access. In order
        /// to avoid dead locks this protection is omitted here and has to be implemented in the GUI. Thus no mutex lock
        /// is required in order to enter the event.</para>
        /// <para>Unfortunately there are exceptions of this rule. At start up a visual state event may be transmitted to
        /// the state machine before the GUI is "ready"; in this case the mutex lock in the state machine is used.
        /// Which, in turn, should never be the case when the GUI is running to avoid a dead lock (the GUI homescreen should
        /// not be shown until the state machine has finished start up).</para>
        /// </summary>
        /// <param name="clEvent">the event which is entered</param>
        private void AddEvent(StateMachineEventInteractionUnit clEvent)
        {
            // This runs on the GUI thread without taking the state machine mutex, as described in
            // the summary above.
            Program.clStateMachine.AddEvent(clEvent);
        }

        /// <summary>
        /// Runs on the UI thread through BeginInvoke, and dispatches on the exact runtime type.
        /// Single-byte controls read only the first byte, so an empty array throws. Every failure
        /// is rethrown wrapped, on the UI thread.
        /// </summary>
        private void OnObjectUpdateInvoke(object clObject, byte bKNXObjectNr, byte[] abObjectValue)
        {
            try
            {
                System.Type stType = clObject.GetType();

                if (stType == typeof(GUIButton))
                {
                    GUIButton clGUIButton = (GUIButton)clObject;
                    clGUIButton.OnButtonObjectUpdate(bKNXObjectNr, abObjectValue);
                }
                else if (stType == typeof(GUIBoolState))
                {
                    GUIBoolState clGUIBoolState = (GUIBoolState)clObject;
                    clGUIBoolState.SetState(abObjectValue[0] == 1);                                   
                }
                else if (stType == typeof(GUIValueState))
                {
                    GUIValueState clGUIValueState = (GUIValueState)clObject;
                    clGUIValueState.SetValueKNX(abObjectValue[0]);                    
                }
                else if (stType == typeof(GUIValueView))
                {
                    GUIValueView clGUIValueView = (GUIValueView)clObject;
                    clGUIValueView.SetValue(abObjectValue);                    
                }                
                else if (stType == typeof(GUIValueSetButton))
                {
                    GUIValueSetButton clGUIValueSetButton = (GUIValueSetButton)clObject;
                    clGUIValueSetButton.clGUIValueView.SetValue(abObjectValue);
                }
                else if (stType == typeof(GUIMultiState))
                {
                   GUIMultiState clGUIMultiState = (GUIMultiState)clObject;
                   clGUIMultiState.SetState(bKNXObjectNr,abObjectValue);
                }

                else  if (clObject.GetType() == typeof(EIBObject))
                {
                    EIBObject clTimeObject = (EIBObject)clObject;
                    switch (clTimeObject.enObjectType)
                    {
                        // WakeUp is mapped only so that the panel can send on it. Incoming values
                        // on that object are ignored on purpose.
                        case EIBObject.ObjectType.WakeUp:
                            {
                                break;
                            }
                        case EIBObject.ObjectType.Time:
                            {
                                SetTime(abObjectValue);
                                break;
                            }
                        case EIBObject.ObjectType.Date:
                            {
                                SetDate(abObjectValue);
                                break;
                            }
                        case EIBObject.ObjectType.DisplayOff:
                            {
                                SetDisplayOff(abObjectValue);
                                break;
                            }
                        case EIBObject.ObjectType.Night:
                            {
                                SetDisplayBrightness(abObjectValue);
                                break;
                            }
                        case EIBObject.ObjectType.Presence:
                            {
                                SetPresence(abObjectValue);
                                break;
                            }
                        case EIBObject.ObjectType.Language:
                            {
                                SetLanguage(abObjectValue);
                                break;
                            }
                        default:
                            {
                                throw new BusinessLogicException("EIBObject type " + clTimeObject.enObjectType.ToString() + " is unknown in the business logic");
                            }
                    }

                }
                else
                {
                    throw new BusinessLogicException("The object type " + clObject.GetType().ToString() + " is unknown in the business logic !");
                }
            }
            catch (Exception clException)
            {
                throw new BusinessLogicException("Unexcpected Exception in OnObjectUpdateInvoke!", clException);
            }
        }

        /// <summary>
        /// A marker object in the external map for the panel's own fixed functions. GetKnxObjectNr
        /// finds it by its type.
        /// </summary>
        private class EIBObject
        {
            public enum ObjectType { Time, Date, DisplayOff, Night, WakeUp, Presence, Language }
            public EIBObject(ObjectType enObjectType)
            {
                this.enObjectType = enObjectType;
            }
            public ObjectType enObjectType;
        }

        private void SetDisplayBrightness(byte[] abObjectValue)
        {
            byte bBrightness;
            // Night mode is active when the value is 1 with inverse polarity or 0 with normal
            // polarity. Anything else selects the active brightness, including the mode being off.
            if ((GUI.GUI.clGeneralSettings.enNightReduction == NightReduction.LowActive && abObjectValue[0] == 1) ||
                (GUI.GUI.clGeneralSettings.enNightReduction == NightReduction.HighActive && abObjectValue[0] == 0))
            {
                bBrightness = GUI.GUI.clGeneralSettings.bBrightnessNightReduction;   
            }
            else
            {
                bBrightness = GUI.GUI.clGeneralSettings.bBrightnessActive;   
            }
            GUI.GUI.bDisplayBrightness = bBrightness;

            //Switch Backlight on Brightness Object Update only, if User has not set a backlight brightness
            if (GUI.Program.clFrmStandBy == null)
            {
                DisplayBrightness.SetBrightness(GUI.GUI.bDisplayBrightness);
            }
        }

        private void SetDisplayOff(byte[] abObjectValue)
        {
            bool boDisplayOff = abObjectValue[0] > 0;
            // The configured polarity decides which bus value allows switching the display off in
            // standby. Non-zero counts as 1.
            bool boSwitchDisplayOff = (boDisplayOff && GUI.GUI.clGeneralSettings.enDisplayStandByOff == DisplayStandByOff.HighActive) ||
                                       (!boDisplayOff && GUI.GUI.clGeneralSettings.enDisplayStandByOff == DisplayStandByOff.LowActive);
            Program.boSwitchDisplayOffInStandBy = boSwitchDisplayOff;
        }

        /// <summary>
        /// When a Object was modified by the BCU, the visu will be updated
        /// </summary>
        /// <param name="bObjectNumber">The modified Object</param>
        private void clMSPInterface_OnObjectUpdate(byte bObjectNumber, byte[] abObjectValue)
        {
            try
            {
                bool boFound;
                object clObjectTemp;
                boFound = m_clObjectByExternalEIBObject.TryGetValue(bObjectNumber, out clObjectTemp);
                if (boFound)
                { 
                    // Same start-up guard as for table-manager updates: these updates are dropped,
                    // not queued.
                    if (Program.clStartPage != Program.clStartUpWindow)//Avoid refreshing the screen on start up
                    {
                        Program.clStartPage.BeginInvoke(new OnObjectUpdateInvokation(OnObjectUpdateInvoke), clObjectTemp, bObjectNumber, abObjectValue);
                    }             
                }
            }
            catch (Exception clException)
            {
                if (m_clExceptionEventHandler != null)
                {
                    m_clExceptionEventHandler(clException); //BusinessLogic Exception event listeners are listeners from the GUI Layer
                }
            }
        }

        private void SetLanguage(byte[] abObjectValue)
        {
            byte abLanguageID = abObjectValue[0];
            // A byte is compared with the stored ID. Unknown IDs, for which the name lookup
            // returns null, only show a message and do not change the setting.
            if (abLanguageID != GUI.GUI.clGeneralSettings.wLanguageID)
            {
                string strNewLanguage = GUI.Program.clConfiguration.strGetLanguageName(abLanguageID);
                if(strNewLanguage != null)
                {
                    GUI.GUI.clGeneralSettings.wLanguageID = abLanguageID ;
                    // The new language is saved before the restart, which is why it survives.
                    GUI.Program.clConfiguration.Write();
                       GUI.Touch2MessageBox.Show(GUI.GUI.clGeneralSettings.strTextLanguageChanged + " " + strNewLanguage + ":", 
                                             MessageBoxButtons.OK, 10, DialogResult.OK);
                    // Forces a restart through the watchdog so the GUI reloads in the new
                    // language. The message box above times out, so the restart is not blocked.
                    Program.WatchdogForce(false);
                }
                else
                {
                    GUI.Touch2MessageBox.Show(GUI.GUI.clGeneralSettings.strTextLanguageNotChanged, MessageBoxButtons.OK);
                }
            }
        }

        private void SetPresence(byte[] abObjectValue)
        {
            // Presence only has an effect while the standby form is open, where it closes standby
            // unless the presence lock is set. Normal polarity reacts to 1 and inverse polarity to
            // 0.
            if (GUI.Program.clFrmStandBy != null)
            {
                switch (GUI.GUI.clGeneralSettings.enPresence)
                {
                    case Presence.Inactive:
                        {
                            break;
                        }
                    case Presence.WakeUpOff:
                        {
                            if (!m_boPresenceLock && abObjectValue[0] == 0)
                            {
                                GUI.Program.clFrmStandBy.BeginInvoke(new FrmStandBy.QuitDelegate(GUI.Program.clFrmStandBy.Quit));
                            }
                            break;
                        }
                    case Presence.WakeUpOn:
                        {
                            if (!m_boPresenceLock && abObjectValue[0] == 1)
                            {
                                GUI.Program.clFrmStandBy.BeginInvoke(new FrmStandBy.QuitDelegate(GUI.Program.clFrmStandBy.Quit));
                            }
                            break;
                        }
                    default:
                        {
                            throw new BusinessLogicException("Unknown value " + GUI.GUI.clGeneralSettings.enPresence.ToString() + " in SetPresence!");
                        }
                }
            }            
        }

        private void SetDate(byte[] abObjectValue)
        {
            try
            {
                DateTime clRequestedDate = ConversionCollection.TypeConversion.stDPT11ToDateTime(abObjectValue);                
                DateTime clActDate = DateTime.Now;
                // Only the date comes from the telegram. The current time of day is kept, so time
                // and date telegrams can arrive in any order.
                DateTime clActDesiredDate = new DateTime(clRequestedDate.Year, clRequestedDate.Month, clRequestedDate.Day, clActDate.Hour, clActDate.Minute, clActDate.Second);
                Program.SetSystemDateTime(clActDesiredDate);
            }
            catch (ConversionCollectionException clConversionCollectionException)
            {
                // The message shows three bytes, so a shorter array throws an index exception
                // here, outside this catch.
                BusinessLogicException clException = new BusinessLogicException(
                    "Failed to set the date! Desired value: 0x" +
                    abObjectValue[0].ToString("X2") + " 0x" +
                    abObjectValue[1].ToString("X2") + " 0x" +
                    abObjectValue[2].ToString("X2") + ".",
                    clConversionCollectionException);

                Touch2MessageBox.Show(clException.Message, MessageBoxButtons.OK);
                Program.LogException(clException);
            }
        }

        private void SetTime(byte[] abObjectValue)
        {
            try
            {
                // Incoming time bytes are reversed to match the converter's order, which mirrors
                // the handling in SendDateTime.
                byte[] abTimeDPT10Normal = new byte[3];
                for (int i = 0; i < 3; i++)
                {
                    abTimeDPT10Normal[i] = abObjectValue[2 - i];
                }

                DateTime clRequestedTime = ConversionCollection.TypeConversion.stDPT10ToDateTime(abTimeDPT10Normal);
                DateTime clActDate = DateTime.Now;
                // Only the time comes from the telegram, and today's date is kept. Values the
                // converter cannot interpret are reported to the user and logged, and are not
                // rethrown.
                DateTime clActDesiredDate = new DateTime(clActDate.Year, clActDate.Month, clActDate.Day,
                    clRequestedTime.Hour, clRequestedTime.Minute, clRequestedTime.Second);
                Program.SetSystemDateTime(clActDesiredDate);
            }
            catch (ConversionCollectionException clConversionCollectionException)
            {
                BusinessLogicException clException = new BusinessLogicException(
                    "Failed to set the time! Desired value: 0x" +
                    abObjectValue[0].ToString("X2") + " 0x" +
                    abObjectValue[1].ToString("X2") + " 0x" +
                    abObjectValue[2].ToString("X2") + ".",
                    clConversionCollectionException);

                Touch2MessageBox.Show(clException.Message, MessageBoxButtons.OK);
                Program.LogException(clException);
            }
        }
        
        /// <summary>
        /// Adds a mapping from the GUI Object to the button. This mapping is used to identify a GUI Object (IDENTIFIY !) when an EIB event telegram was received for the button Object.
        /// </summary>
        /// <param name="wObjectNr">Interaction Unit Object-Nr (ie. A2.4.3 In: KNXnet/IP Device Family Volume 4/4/1 Chapter1 EN_TP Devices v2_0 RC AS - Document-No.: 3 SP EIBA 154-02-1432)</param>
        /// <param name="clObject">Interaction Unit</param>
        public void AddExternalObject(int wObjectNr, object clObject)
        {
            try
            {
                object clObjectTemp;
                // The first mapping for a number wins, and later duplicates are dropped without an
                // error. This also covers the same control raising both the GUIButton and the
                // GUIInteractionUnit event.
                if (!m_clObjectByExternalEIBObject.TryGetValue(wObjectNr, out clObjectTemp)) //Look for Element in object map; if not found...
                {
                    m_clObjectByExternalEIBObject.Add(wObjectNr, clObject); //...add it to the maping
                }
            }
            catch (ArgumentException clArgumentException)
            {
                throw new BusinessLogicException("The key 0x" + wObjectNr.ToString("X4") + " does already " +
                    "exist in the external object list", clArgumentException);
            }
            catch (Exception clException)
            {
                throw new BusinessLogicException("Exception in BusinessLogic.AddExternalObject !", clException);
            }
        }

        /// <summary>
        /// Adds a mapping from the GUI Object to the button. This mapping is used to identify a GUI Object (IDENTIFIY !) when a state-machine event telegram was received for the button Object.
        /// </summary>
        /// <param name="sdwStateMachineInstance">Interaction Unit Object-Nr (ie. A2.4.3 In: KNXnet/IP Device Family Volume 4/4/1 Chapter1 EN_TP Devices v2_0 RC AS - Document-No.: 3 SP EIBA 154-02-1432)</param>
        /// <param name="clObject">Interaction Unit</param>
        public void AddStateMachineInstance(int sdwStateMachineInstance, object clObject)
        {
            try
            {
                object clObjectTemp;
                // The first object for an instance wins, so a second control on the same instance
                // never receives indications.
                if (!m_clObjectByStateMachineInstance.TryGetValue(sdwStateMachineInstance, out clObjectTemp)) //Look for Element in object map; if not found...
                {
                    m_clObjectByStateMachineInstance.Add(sdwStateMachineInstance, clObject); //...add it to the maping
                }
            }
            catch (ArgumentException clArgumentException)
            {
                throw new BusinessLogicException("The state machine instance 0x" + sdwStateMachineInstance.ToString("X4") + " does already " +
                    "exist in the state machine instances list", clArgumentException);
            }
            catch (Exception clException)
            {
                throw new BusinessLogicException("Exception in BusinessLogic.AddStateMachineInstance !", clException);
            }
        }

        /// <summary>
        /// Will be invoked by initial start and change of brightness or night-mode
        /// </summary>
        public void SetBrightness()
        {
            //Initialize with on state
            int iNightModeKNXObjectNr = GetKnxObjectNr(EIBObject.ObjectType.Night);
            // When night mode is configured, the current value of the night object is read from
            // the BCU. Without night mode the active brightness applies at once.
            if (iNightModeKNXObjectNr > -1)
            {
                byte[] abDPT1Value = Program.clBcuInterface.abGetObjectValue((byte)iNightModeKNXObjectNr);
                SetDisplayBrightness(abDPT1Value);
            }
            else
            {
                GUI.GUI.bDisplayBrightness = GUI.GUI.clGeneralSettings.bBrightnessActive;
                DisplayBrightness.SetBrightness(GUI.GUI.bDisplayBrightness);
            }
        }

        private int GetKnxObjectNr(EIBObject.ObjectType KnxObjectType)
        {
            // The number is found by a linear scan and -1 means not present. Each type is
            // registered at most once by Init, but if a type appears more than once the last match
            // wins.
            int iKNXObject = -1;

            foreach (KeyValuePair<int, object> clTemp in m_clObjectByExternalEIBObject)
            {
                if (clTemp.Value.GetType() == typeof(EIBObject))
                {
                    EIBObject clTimeObject = (EIBObject)clTemp.Value;
                    if (clTimeObject.enObjectType == KnxObjectType)
                    {
                        iKNXObject = clTemp.Key;
                    }
                }
            }

            return iKNXObject;
        }
    }
}
