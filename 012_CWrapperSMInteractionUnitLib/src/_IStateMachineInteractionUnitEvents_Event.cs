/*
 * Exposes the component's outgoing COM event interface _IStateMachineInteractionUnitEvents as
 * ordinary .NET events. The ComEventInterface attribute names the provider class, which the
 * runtime uses to implement _IStateMachineInteractionUnitEvents_Event when a handler is added to
 * or removed from the COM object. The provider's explicit event accessors pass each subscription
 * to the add_ or remove_ method with that event's name. m_aEventSinkHelpers holds the sink
 * helpers, each with the cookie in m_dwCookie. ReleaseEventSinks unadvises each helper and
 * releases the connection point, and the finalizer calls it when the provider is collected.
 */
namespace CWrapperSMInteractionUnitLib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The .NET event view of the outgoing interface _IStateMachineInteractionUnitEvents: one event per
    /// method, each subscribed through _IStateMachineInteractionUnitEvents_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(_IStateMachineInteractionUnitEvents), typeof(_IStateMachineInteractionUnitEvents_EventProvider))]
    [TypeLibType(((short)(16)))]
    [ComVisible(false)]
    public interface _IStateMachineInteractionUnitEvents_Event {
        /// <summary>
        /// Each event has its own delegate type, named after the interface and the event. A handler
        /// attached with += on this interface reaches the provider through the ComEventInterface
        /// mapping above, not through a field of the COM object.
        /// </summary>
        event _IStateMachineInteractionUnitEvents_Vs_DeleteSceneValuesEventHandler Vs_DeleteSceneValues;
        event _IStateMachineInteractionUnitEvents_Vs_IrAdaptButtonFunctionEventHandler Vs_IrAdaptButtonFunction;
        event _IStateMachineInteractionUnitEvents_Vs_IrAdaptSceneFunctionEventHandler Vs_IrAdaptSceneFunction;
        event _IStateMachineInteractionUnitEvents_Vs_IrSetLockTimerEventHandler Vs_IrSetLockTimer;
        event _IStateMachineInteractionUnitEvents_Vs_LoadSceneValuesEventHandler Vs_LoadSceneValues;
        event _IStateMachineInteractionUnitEvents_Vs_ReadAllSceneObjectValuesEventHandler Vs_ReadAllSceneObjectValues;
        event _IStateMachineInteractionUnitEvents_Vs_ReadSelectiveSceneObjectValuesEventHandler Vs_ReadSelectiveSceneObjectValues;
        event _IStateMachineInteractionUnitEvents_Vs_ReloadSceneValuesEventHandler Vs_ReloadSceneValues;
        event _IStateMachineInteractionUnitEvents_Vs_ResetSceneUpdateFlagsEventHandler Vs_ResetSceneUpdateFlags;
        event _IStateMachineInteractionUnitEvents_Vs_SetActuatorStateEventHandler Vs_SetActuatorState;
        event _IStateMachineInteractionUnitEvents_Vs_SetLedBrightnessEventHandler Vs_SetLedBrightness;
        event _IStateMachineInteractionUnitEvents_Vs_SetLedOffEventHandler Vs_SetLedOff;
        event _IStateMachineInteractionUnitEvents_Vs_SetLedOnEventHandler Vs_SetLedOn;
        event _IStateMachineInteractionUnitEvents_Vs_StoreSceneValuesEventHandler Vs_StoreSceneValues;
        event _IStateMachineInteractionUnitEvents_Vs_WriteObjectValueEventHandler Vs_WriteObjectValue;
        event _IStateMachineInteractionUnitEvents_Vs_ActuatorActionTimerEventHandler Vs_ActuatorActionTimer;
        event _IStateMachineInteractionUnitEvents_Vs_ButtonActionTimerEventHandler Vs_ButtonActionTimer;
        event _IStateMachineInteractionUnitEvents_Vs_IrActionTimerEventHandler Vs_IrActionTimer;
        event _IStateMachineInteractionUnitEvents_Vs_bCheck2ndButtonEventHandler Vs_bCheck2ndButton;
        event _IStateMachineInteractionUnitEvents_Vs_bCheckLogicFunctionEventHandler Vs_bCheckLogicFunction;
        event _IStateMachineInteractionUnitEvents_Vs_bCheckRemoteActivityEventHandler Vs_bCheckRemoteActivity;
        event _IStateMachineInteractionUnitEvents_Vs_bGetActuatorStateEventHandler Vs_bGetActuatorState;
        event _IStateMachineInteractionUnitEvents_Vs_bGetButtonValueEventHandler Vs_bGetButtonValue;
        event _IStateMachineInteractionUnitEvents_Vs_bGetSceneNumberEventHandler Vs_bGetSceneNumber;
        event _IStateMachineInteractionUnitEvents_Vs_bIrGetButtonFunctionEventHandler Vs_bIrGetButtonFunction;
        event _IStateMachineInteractionUnitEvents_Vs_bReadObjectValueEventHandler Vs_bReadObjectValue;
        event _IStateMachineInteractionUnitEvents_Vs_bRequestNextSceneObjectValueEventHandler Vs_bRequestNextSceneObjectValue;
        event _IStateMachineInteractionUnitEvents_Vs_bWriteNextSceneObjectValueEventHandler Vs_bWriteNextSceneObjectValue;
        event _IStateMachineInteractionUnitEvents_Vs_wIrGetLockTimerEventHandler Vs_wIrGetLockTimer;
        /// <summary>
        /// GetStaticConfiguration and GetDynamicConfiguration lack the Vs_ prefix of the others,
        /// but the provider below joins them to their add_ and remove_ methods in the same way.
        /// </summary>
        event _IStateMachineInteractionUnitEvents_GetStaticConfigurationEventHandler GetStaticConfiguration;
        /// <summary>
        /// An event added here needs a matching explicit accessor in
        /// _IStateMachineInteractionUnitEvents_EventProvider. Without it, the provider no longer
        /// fully implements this interface and the code does not compile.
        /// </summary>
        event _IStateMachineInteractionUnitEvents_GetDynamicConfigurationEventHandler GetDynamicConfiguration;
    }
    
    /// <summary>
    /// Joins each event of _IStateMachineInteractionUnitEvents_Event to the provider's add_ and remove_ methods.
    /// </summary>
    internal sealed partial class _IStateMachineInteractionUnitEvents_EventProvider {
        
        /// <summary>
        /// These are explicit interface implementations, so the events can be reached only through
        /// an _IStateMachineInteractionUnitEvents_Event reference, never through the provider type
        /// itself. In each accessor, value is the delegate given to += or -=, and it is passed on
        /// unchanged.
        /// </summary>
        event _IStateMachineInteractionUnitEvents_Vs_DeleteSceneValuesEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_DeleteSceneValues { add { this.add_Vs_DeleteSceneValues(value); } remove { this.remove_Vs_DeleteSceneValues(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_IrAdaptButtonFunctionEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_IrAdaptButtonFunction { add { this.add_Vs_IrAdaptButtonFunction(value); } remove { this.remove_Vs_IrAdaptButtonFunction(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_IrAdaptSceneFunctionEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_IrAdaptSceneFunction { add { this.add_Vs_IrAdaptSceneFunction(value); } remove { this.remove_Vs_IrAdaptSceneFunction(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_IrSetLockTimerEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_IrSetLockTimer { add { this.add_Vs_IrSetLockTimer(value); } remove { this.remove_Vs_IrSetLockTimer(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_LoadSceneValuesEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_LoadSceneValues { add { this.add_Vs_LoadSceneValues(value); } remove { this.remove_Vs_LoadSceneValues(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_ReadAllSceneObjectValuesEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_ReadAllSceneObjectValues { add { this.add_Vs_ReadAllSceneObjectValues(value); } remove { this.remove_Vs_ReadAllSceneObjectValues(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_ReadSelectiveSceneObjectValuesEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_ReadSelectiveSceneObjectValues { add { this.add_Vs_ReadSelectiveSceneObjectValues(value); } remove { this.remove_Vs_ReadSelectiveSceneObjectValues(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_ReloadSceneValuesEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_ReloadSceneValues { add { this.add_Vs_ReloadSceneValues(value); } remove { this.remove_Vs_ReloadSceneValues(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_ResetSceneUpdateFlagsEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_ResetSceneUpdateFlags { add { this.add_Vs_ResetSceneUpdateFlags(value); } remove { this.remove_Vs_ResetSceneUpdateFlags(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_SetActuatorStateEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_SetActuatorState { add { this.add_Vs_SetActuatorState(value); } remove { this.remove_Vs_SetActuatorState(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_SetLedBrightnessEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_SetLedBrightness { add { this.add_Vs_SetLedBrightness(value); } remove { this.remove_Vs_SetLedBrightness(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_SetLedOffEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_SetLedOff { add { this.add_Vs_SetLedOff(value); } remove { this.remove_Vs_SetLedOff(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_SetLedOnEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_SetLedOn { add { this.add_Vs_SetLedOn(value); } remove { this.remove_Vs_SetLedOn(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_StoreSceneValuesEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_StoreSceneValues { add { this.add_Vs_StoreSceneValues(value); } remove { this.remove_Vs_StoreSceneValues(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_WriteObjectValueEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_WriteObjectValue { add { this.add_Vs_WriteObjectValue(value); } remove { this.remove_Vs_WriteObjectValue(value); } }
        /// <summary>
        /// The same pattern continues for every event that follows. Each accessor calls the
        /// add_/remove_ pair with its own event's name, so renaming an event means renaming both of
        /// the methods it calls.
        /// </summary>
        event _IStateMachineInteractionUnitEvents_Vs_ActuatorActionTimerEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_ActuatorActionTimer { add { this.add_Vs_ActuatorActionTimer(value); } remove { this.remove_Vs_ActuatorActionTimer(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_ButtonActionTimerEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_ButtonActionTimer { add { this.add_Vs_ButtonActionTimer(value); } remove { this.remove_Vs_ButtonActionTimer(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_IrActionTimerEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_IrActionTimer { add { this.add_Vs_IrActionTimer(value); } remove { this.remove_Vs_IrActionTimer(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_bCheck2ndButtonEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_bCheck2ndButton { add { this.add_Vs_bCheck2ndButton(value); } remove { this.remove_Vs_bCheck2ndButton(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_bCheckLogicFunctionEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_bCheckLogicFunction { add { this.add_Vs_bCheckLogicFunction(value); } remove { this.remove_Vs_bCheckLogicFunction(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_bCheckRemoteActivityEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_bCheckRemoteActivity { add { this.add_Vs_bCheckRemoteActivity(value); } remove { this.remove_Vs_bCheckRemoteActivity(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_bGetActuatorStateEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_bGetActuatorState { add { this.add_Vs_bGetActuatorState(value); } remove { this.remove_Vs_bGetActuatorState(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_bGetButtonValueEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_bGetButtonValue { add { this.add_Vs_bGetButtonValue(value); } remove { this.remove_Vs_bGetButtonValue(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_bGetSceneNumberEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_bGetSceneNumber { add { this.add_Vs_bGetSceneNumber(value); } remove { this.remove_Vs_bGetSceneNumber(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_bIrGetButtonFunctionEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_bIrGetButtonFunction { add { this.add_Vs_bIrGetButtonFunction(value); } remove { this.remove_Vs_bIrGetButtonFunction(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_bReadObjectValueEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_bReadObjectValue { add { this.add_Vs_bReadObjectValue(value); } remove { this.remove_Vs_bReadObjectValue(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_bRequestNextSceneObjectValueEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_bRequestNextSceneObjectValue { add { this.add_Vs_bRequestNextSceneObjectValue(value); } remove { this.remove_Vs_bRequestNextSceneObjectValue(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_bWriteNextSceneObjectValueEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_bWriteNextSceneObjectValue { add { this.add_Vs_bWriteNextSceneObjectValue(value); } remove { this.remove_Vs_bWriteNextSceneObjectValue(value); } }
        event _IStateMachineInteractionUnitEvents_Vs_wIrGetLockTimerEventHandler _IStateMachineInteractionUnitEvents_Event.Vs_wIrGetLockTimer { add { this.add_Vs_wIrGetLockTimer(value); } remove { this.remove_Vs_wIrGetLockTimer(value); } }
        /// <summary>
        /// The two configuration events are forwarded exactly like the Vs_ events above.
        /// </summary>
        event _IStateMachineInteractionUnitEvents_GetStaticConfigurationEventHandler _IStateMachineInteractionUnitEvents_Event.GetStaticConfiguration { add { this.add_GetStaticConfiguration(value); } remove { this.remove_GetStaticConfiguration(value); } }
        event _IStateMachineInteractionUnitEvents_GetDynamicConfigurationEventHandler _IStateMachineInteractionUnitEvents_Event.GetDynamicConfiguration { add { this.add_GetDynamicConfiguration(value); } remove { this.remove_GetDynamicConfiguration(value); } }
        
        /// <summary>
        /// Detaches every registered sink helper and releases the connection point, so that the
        /// component no longer calls into this provider.
        /// </summary>
        private void ReleaseEventSinks() {
            // Takes a lock on the provider instance, so this release cannot interleave with other
            // code that locks the same provider, such as a second call of this method from another
            // thread.
            lock (this) {
                // m_ConnectionPoint is set to null at the end of a release. This guard therefore
                // makes a repeated call do nothing the second time, for example when the finalizer
                // runs after an earlier release.
                if ((this.m_ConnectionPoint != null)) {
                    // Every helper is unadvised while the connection point is still held, because
                    // Unadvise is a call on that connection point object and must happen before it
                    // is released below.
                    foreach (_IStateMachineInteractionUnitEvents_SinkHelper helper in this.m_aEventSinkHelpers) {
                        // The cookie is the value the connection point returned when this helper
                        // was advised. Unadvise with it stops the component from calling that
                        // helper.
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    // Drops this wrapper's reference to the COM connection point at once, rather
                    // than leaving the release to the runtime's own cleanup of the wrapper.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    // Clearing the connection point is what marks the provider as released for the
                    // guard above.
                    m_ConnectionPoint = null;
                    // The helper list is dropped together with the connection point, so the
                    // provider keeps no reference to helpers that are no longer advised.
                    this.m_aEventSinkHelpers = null;
                }
            }
        }
        
        /// <summary>
        /// The finalizer runs on the runtime's finalizer thread once the provider is unreachable,
        /// and its timing is not predictable. The unadvise done in ReleaseEventSinks therefore
        /// happens at an unspecified point after the last reference is gone.
        /// </summary>
        ~_IStateMachineInteractionUnitEvents_EventProvider() {
            this.ReleaseEventSinks();
        }
    }
}
