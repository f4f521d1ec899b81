namespace CWrapperSMInteractionUnitLib {
    using System.Runtime.InteropServices;


    /// <summary>
    /// Sink helper that forwards the events of _IStateMachineInteractionUnitEvents to delegates.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IStateMachineInteractionUnitEvents_SinkHelper : _IStateMachineInteractionUnitEvents {
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_DeleteSceneValues
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_DeleteSceneValuesEventHandler m_Vs_DeleteSceneValuesDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_IrAdaptButtonFunction
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_IrAdaptButtonFunctionEventHandler m_Vs_IrAdaptButtonFunctionDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_IrAdaptSceneFunction
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_IrAdaptSceneFunctionEventHandler m_Vs_IrAdaptSceneFunctionDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_IrSetLockTimer
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_IrSetLockTimerEventHandler m_Vs_IrSetLockTimerDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_LoadSceneValues
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_LoadSceneValuesEventHandler m_Vs_LoadSceneValuesDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_ReadAllSceneObjectValues
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_ReadAllSceneObjectValuesEventHandler m_Vs_ReadAllSceneObjectValuesDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_ReadSelectiveSceneObjectValues
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_ReadSelectiveSceneObjectValuesEventHandler m_Vs_ReadSelectiveSceneObjectValuesDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_ReloadSceneValues
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_ReloadSceneValuesEventHandler m_Vs_ReloadSceneValuesDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_ResetSceneUpdateFlags
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_ResetSceneUpdateFlagsEventHandler m_Vs_ResetSceneUpdateFlagsDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_SetActuatorState
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_SetActuatorStateEventHandler m_Vs_SetActuatorStateDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_SetLedBrightness
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_SetLedBrightnessEventHandler m_Vs_SetLedBrightnessDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_SetLedOff
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_SetLedOffEventHandler m_Vs_SetLedOffDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_SetLedOn
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_SetLedOnEventHandler m_Vs_SetLedOnDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_StoreSceneValues
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_StoreSceneValuesEventHandler m_Vs_StoreSceneValuesDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_WriteObjectValue
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_WriteObjectValueEventHandler m_Vs_WriteObjectValueDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_ActuatorActionTimer
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_ActuatorActionTimerEventHandler m_Vs_ActuatorActionTimerDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_ButtonActionTimer
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_ButtonActionTimerEventHandler m_Vs_ButtonActionTimerDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_IrActionTimer
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_IrActionTimerEventHandler m_Vs_IrActionTimerDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_bCheck2ndButton
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_bCheck2ndButtonEventHandler m_Vs_bCheck2ndButtonDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_bCheckLogicFunction
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_bCheckLogicFunctionEventHandler m_Vs_bCheckLogicFunctionDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_bCheckRemoteActivity
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_bCheckRemoteActivityEventHandler m_Vs_bCheckRemoteActivityDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_bGetActuatorState
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_bGetActuatorStateEventHandler m_Vs_bGetActuatorStateDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_bGetButtonValue
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_bGetButtonValueEventHandler m_Vs_bGetButtonValueDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_bGetSceneNumber
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_bGetSceneNumberEventHandler m_Vs_bGetSceneNumberDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_bIrGetButtonFunction
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_bIrGetButtonFunctionEventHandler m_Vs_bIrGetButtonFunctionDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_bReadObjectValue
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_bReadObjectValueEventHandler m_Vs_bReadObjectValueDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_bRequestNextSceneObjectValue
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_bRequestNextSceneObjectValueEventHandler m_Vs_bRequestNextSceneObjectValueDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_bWriteNextSceneObjectValue
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_bWriteNextSceneObjectValueEventHandler m_Vs_bWriteNextSceneObjectValueDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// Vs_wIrGetLockTimer
        /// </summary>
        public _IStateMachineInteractionUnitEvents_Vs_wIrGetLockTimerEventHandler m_Vs_wIrGetLockTimerDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// GetStaticConfiguration
        /// </summary>
        public _IStateMachineInteractionUnitEvents_GetStaticConfigurationEventHandler m_GetStaticConfigurationDelegate;
        
        /// <summary>
        /// Delegate to wrap the event: 
        /// GetDynamicConfiguration
        /// </summary>
        public _IStateMachineInteractionUnitEvents_GetDynamicConfigurationEventHandler m_GetDynamicConfigurationDelegate;
        
        /// <summary>
        /// Cookie value for the sink helper
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Creates a sink helper with no delegates attached.
        /// </summary>
        internal _IStateMachineInteractionUnitEvents_SinkHelper() {
            // Zero until the code that connects this sink to the event source stores its
            // connection cookie in this public field.
            this.m_dwCookie = 0;
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_DeleteSceneValues.
        /// </summary>
        public void Vs_DeleteSceneValues() {
            // With no handler attached, the event is silently ignored rather than raising an error
            // back into the COM caller. Every wrapper below follows the same rule.
            if ((this.m_Vs_DeleteSceneValuesDelegate != null)) {
                // Any exception thrown by the handler is not caught here and propagates back to
                // the COM caller.
                this.m_Vs_DeleteSceneValuesDelegate();
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_IrAdaptButtonFunction.
        /// </summary>
        public void Vs_IrAdaptButtonFunction(ref byte a) {
            if ((this.m_Vs_IrAdaptButtonFunctionDelegate != null)) {
                // Passed by ref, so the handler both reads the caller's byte and may change what
                // the caller gets back.
                this.m_Vs_IrAdaptButtonFunctionDelegate(ref a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_IrAdaptSceneFunction.
        /// </summary>
        public void Vs_IrAdaptSceneFunction(ref byte a) {
            if ((this.m_Vs_IrAdaptSceneFunctionDelegate != null)) {
                // Passed by ref, so the handler can read the byte and also replace it.
                this.m_Vs_IrAdaptSceneFunctionDelegate(ref a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_IrSetLockTimer.
        /// </summary>
        public void Vs_IrSetLockTimer(ref ushort a) {
            if ((this.m_Vs_IrSetLockTimerDelegate != null)) {
                // By ref: the handler sees the caller's ushort and any value it writes is returned
                // to the caller.
                this.m_Vs_IrSetLockTimerDelegate(ref a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_LoadSceneValues.
        /// </summary>
        public void Vs_LoadSceneValues() {
            if ((this.m_Vs_LoadSceneValuesDelegate != null)) {
                // This event carries no arguments, so a missing handler leaves the caller with
                // nothing changed.
                this.m_Vs_LoadSceneValuesDelegate();
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_ReadAllSceneObjectValues.
        /// </summary>
        public void Vs_ReadAllSceneObjectValues() {
            if ((this.m_Vs_ReadAllSceneObjectValuesDelegate != null)) {
                // This event carries no arguments, so there is nothing to return when no handler
                // is attached.
                this.m_Vs_ReadAllSceneObjectValuesDelegate();
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_ReadSelectiveSceneObjectValues.
        /// </summary>
        public void Vs_ReadSelectiveSceneObjectValues(ref byte a) {
            if ((this.m_Vs_ReadSelectiveSceneObjectValuesDelegate != null)) {
                // By ref: the handler reads the byte and may change it before it returns to the
                // caller.
                this.m_Vs_ReadSelectiveSceneObjectValuesDelegate(ref a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_ReloadSceneValues.
        /// </summary>
        public void Vs_ReloadSceneValues() {
            if ((this.m_Vs_ReloadSceneValuesDelegate != null)) {
                // This event carries no arguments, so there is nothing to return when no handler
                // is attached.
                this.m_Vs_ReloadSceneValuesDelegate();
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_ResetSceneUpdateFlags.
        /// </summary>
        public void Vs_ResetSceneUpdateFlags() {
            if ((this.m_Vs_ResetSceneUpdateFlagsDelegate != null)) {
                // This event carries no arguments, so there is nothing to return when no handler
                // is attached.
                this.m_Vs_ResetSceneUpdateFlagsDelegate();
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_SetActuatorState.
        /// </summary>
        public void Vs_SetActuatorState(ref byte a) {
            if ((this.m_Vs_SetActuatorStateDelegate != null)) {
                // By ref: the handler reads the byte and may change it before it returns to the
                // caller.
                this.m_Vs_SetActuatorStateDelegate(ref a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_SetLedBrightness.
        /// </summary>
        public void Vs_SetLedBrightness(ref byte a) {
            if ((this.m_Vs_SetLedBrightnessDelegate != null)) {
                // By ref: the handler reads the byte and may change it before it returns to the
                // caller.
                this.m_Vs_SetLedBrightnessDelegate(ref a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_SetLedOff.
        /// </summary>
        public void Vs_SetLedOff() {
            if ((this.m_Vs_SetLedOffDelegate != null)) {
                // This event carries no arguments, so there is nothing to return when no handler
                // is attached.
                this.m_Vs_SetLedOffDelegate();
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_SetLedOn.
        /// </summary>
        public void Vs_SetLedOn(ref byte a, ref byte b) {
            if ((this.m_Vs_SetLedOnDelegate != null)) {
                // Both bytes are passed by ref, so each is readable by the handler and may be
                // overwritten before returning.
                this.m_Vs_SetLedOnDelegate(ref a, ref b);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_StoreSceneValues.
        /// </summary>
        public void Vs_StoreSceneValues() {
            if ((this.m_Vs_StoreSceneValuesDelegate != null)) {
                // This event carries no arguments, so there is nothing to return when no handler
                // is attached.
                this.m_Vs_StoreSceneValuesDelegate();
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_WriteObjectValue.
        /// </summary>
        public void Vs_WriteObjectValue(ref byte a, ref byte b) {
            if ((this.m_Vs_WriteObjectValueDelegate != null)) {
                // Both bytes are passed by ref, so each is readable by the handler and may be
                // overwritten before returning.
                this.m_Vs_WriteObjectValueDelegate(ref a, ref b);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_ActuatorActionTimer.
        /// </summary>
        public void Vs_ActuatorActionTimer(ref byte a, ref uint b) {
            if ((this.m_Vs_ActuatorActionTimerDelegate != null)) {
                // b is a full 32-bit uint, unlike the ushort used by the other action timers. Both
                // values are passed by ref.
                this.m_Vs_ActuatorActionTimerDelegate(ref a, ref b);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_ButtonActionTimer.
        /// </summary>
        public void Vs_ButtonActionTimer(ref byte a, ref ushort b) {
            if ((this.m_Vs_ButtonActionTimerDelegate != null)) {
                // b is a ushort, so the handler works within 0 to 65535. Both values are passed by
                // ref.
                this.m_Vs_ButtonActionTimerDelegate(ref a, ref b);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_IrActionTimer.
        /// </summary>
        public void Vs_IrActionTimer(ref byte a, ref ushort b) {
            if ((this.m_Vs_IrActionTimerDelegate != null)) {
                // b is a ushort, so the handler works within 0 to 65535. Both values are passed by
                // ref.
                this.m_Vs_IrActionTimerDelegate(ref a, ref b);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_bCheck2ndButton.
        /// </summary>
        public void Vs_bCheck2ndButton(out byte a) {
            a = 0;
            if ((this.m_Vs_bCheck2ndButtonDelegate != null)) {
                // The handler gets a as out: it must assign a value, and it cannot read the value
                // the caller passed in. With no handler, a returns 0.
                this.m_Vs_bCheck2ndButtonDelegate(out a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_bCheckLogicFunction.
        /// </summary>
        public void Vs_bCheckLogicFunction(ref byte a, ref byte b, out byte c) {
            c = 0;
            if ((this.m_Vs_bCheckLogicFunctionDelegate != null)) {
                // a and b are passed in for the handler to read, while c is out only: the handler
                // must assign it, and the old value of c is not visible to the handler.
                this.m_Vs_bCheckLogicFunctionDelegate(ref a, ref b, out c);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_bCheckRemoteActivity.
        /// </summary>
        public void Vs_bCheckRemoteActivity(out byte a) {
            a = 0;
            if ((this.m_Vs_bCheckRemoteActivityDelegate != null)) {
                // Out forwarding: the handler must assign a value and cannot see the caller's
                // value. With no handler attached, a goes back as 0.
                this.m_Vs_bCheckRemoteActivityDelegate(out a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_bGetActuatorState.
        /// </summary>
        public void Vs_bGetActuatorState(out byte a) {
            a = 0;
            if ((this.m_Vs_bGetActuatorStateDelegate != null)) {
                // Out forwarding: the handler must assign a value and cannot see the caller's
                // value. With no handler attached, a goes back as 0.
                this.m_Vs_bGetActuatorStateDelegate(out a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_bGetButtonValue.
        /// </summary>
        public void Vs_bGetButtonValue(out byte a) {
            a = 0;
            if ((this.m_Vs_bGetButtonValueDelegate != null)) {
                // Out forwarding: the handler must assign a value and cannot see the caller's
                // value. With no handler attached, a goes back as 0.
                this.m_Vs_bGetButtonValueDelegate(out a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_bGetSceneNumber.
        /// </summary>
        public void Vs_bGetSceneNumber(out byte a) {
            a = 0;
            if ((this.m_Vs_bGetSceneNumberDelegate != null)) {
                // Out forwarding: the handler must assign a value and cannot see the caller's
                // value. With no handler attached, a goes back as 0.
                this.m_Vs_bGetSceneNumberDelegate(out a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_bIrGetButtonFunction.
        /// </summary>
        public void Vs_bIrGetButtonFunction(out byte a) {
            a = 0;
            if ((this.m_Vs_bIrGetButtonFunctionDelegate != null)) {
                // Out forwarding: the handler must assign a value and cannot see the caller's
                // value. With no handler attached, a goes back as 0.
                this.m_Vs_bIrGetButtonFunctionDelegate(out a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_bReadObjectValue.
        /// </summary>
        public void Vs_bReadObjectValue(ref byte a, out byte b) {
            b = 0;
            if ((this.m_Vs_bReadObjectValueDelegate != null)) {
                // a carries the input to the handler and b is out only. After a handler runs, the
                // caller always receives the handler's value in b.
                this.m_Vs_bReadObjectValueDelegate(ref a, out b);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_bRequestNextSceneObjectValue.
        /// </summary>
        public void Vs_bRequestNextSceneObjectValue(out byte a) {
            a = 0;
            if ((this.m_Vs_bRequestNextSceneObjectValueDelegate != null)) {
                // Out forwarding: the handler must assign a value and cannot see the caller's
                // value. With no handler attached, a goes back as 0.
                this.m_Vs_bRequestNextSceneObjectValueDelegate(out a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_bWriteNextSceneObjectValue.
        /// </summary>
        public void Vs_bWriteNextSceneObjectValue(out byte a) {
            a = 0;
            if ((this.m_Vs_bWriteNextSceneObjectValueDelegate != null)) {
                // Out forwarding: the handler must assign a value and cannot see the caller's
                // value. With no handler attached, a goes back as 0.
                this.m_Vs_bWriteNextSceneObjectValueDelegate(out a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: Vs_wIrGetLockTimer.
        /// </summary>
        public void Vs_wIrGetLockTimer(out ushort a) {
            a = 0;
            if ((this.m_Vs_wIrGetLockTimerDelegate != null)) {
                // The ushort is forwarded as out, so the handler must supply the full 16-bit
                // value. With no handler attached, 0 is returned.
                this.m_Vs_wIrGetLockTimerDelegate(out a);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: GetStaticConfiguration.
        /// </summary>
        public void GetStaticConfiguration(out byte a, out byte b, out ushort c) {
            a = 0;
            b = 0;
            c = 0;
            if ((this.m_GetStaticConfigurationDelegate != null)) {
                // All three values are out parameters, so a handler must fill every one of them.
                // With no handler attached, a, b and c come back as 0.
                this.m_GetStaticConfigurationDelegate(out a, out b, out c);
            }
        }
        
        /// <summary>
        /// Wrap to call the Automation delegate: GetDynamicConfiguration.
        /// </summary>
        public void GetDynamicConfiguration(ref byte a, out byte b, out byte c, out byte d, out byte e, out uint f) {
            b = 0;
            c = 0;
            d = 0;
            e = 0;
            f = 0;
            if ((this.m_GetDynamicConfigurationDelegate != null)) {
                // Only a goes to the handler as input. b through f are out parameters, so the
                // handler cannot see what the caller put there and must assign all five before it
                // returns.
                this.m_GetDynamicConfigurationDelegate(ref a, out b, out c, out d, out e, out f);
            }
        }
    }
}
