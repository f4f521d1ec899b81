/*
 * Declares the COM event interface through which a state-machine interaction unit calls back into
 * .NET code, plus one delegate per event with a matching signature. The COM source fires each
 * method by its dispatch ID, passing small integer arguments by reference. Methods with out
 * parameters let the sink hand a value back to the caller, so a handler must assign every out
 * argument before returning. The interface and the delegate set must stay in step: adding,
 * removing or retyping a method means changing both, and keeping the dispatch IDs intact.
 */
namespace CWrapperSMInteractionUnitLib {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport with this GUID binds the interface to an existing COM type, so the GUID must not
    /// change. The interface type value 2 is ComInterfaceType.InterfaceIsIDispatch, meaning calls
    /// arrive through IDispatch by dispatch ID rather than through a vtable. That is why member
    /// order here does not matter but each DispId does.
    /// </summary>
    [TypeLibType(((short)(4096)))]
    [GuidAttribute("C0813213-CF1B-4BD4-A305-E11EB20AD1F1")]
    [ComImport()]
    [InterfaceTypeAttribute(((short)(2)))]
    public interface _IStateMachineInteractionUnitEvents {
        
        /// <summary>
        /// TypeLibFunc 2 is TypeLibFuncFlags.FSource, marking each member as an outgoing event.
        /// InternalCall tells the runtime to route the call to the COM object instead of looking
        /// for a managed body. DispId 1 through 31 must match the numbers the COM side uses when it
        /// fires events; renumbering or reusing an ID would deliver calls to the wrong handler.
        /// </summary>
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void Vs_DeleteSceneValues();
        
        /// <summary>
        /// Arguments are passed by reference but marked [In], so the marshaler copies the value
        /// only toward the handler. A handler that writes to bCommand will not change the caller's
        /// value.
        /// </summary>
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void Vs_IrAdaptButtonFunction(
                    [In()] ref byte bCommand);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void Vs_IrAdaptSceneFunction(
                    [In()] ref byte bCommand);
        
        /// <summary>
        /// The lock time travels as an unsigned 16-bit value, so it ranges from 0 to 65535 in
        /// whatever unit the COM side uses.
        /// </summary>
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void Vs_IrSetLockTimer(
                    [In()] ref ushort wLockTime);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void Vs_LoadSceneValues();
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void Vs_ReadAllSceneObjectValues();
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void Vs_ReadSelectiveSceneObjectValues(
                    [In()] ref byte bAccessNumber);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(8)]
        void Vs_ReloadSceneValues();
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(9)]
        void Vs_ResetSceneUpdateFlags();
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void Vs_SetActuatorState(
                    [In()] ref byte bCommand);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void Vs_SetLedBrightness(
                    [In()] ref byte bBrightness);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(12)]
        void Vs_SetLedOff();
        
        /// <summary>
        /// The two bytes are positional, so swapping bFlashingMode and bColor in a handler would
        /// silently mix up the meanings; both range from 0 to 255.
        /// </summary>
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(13)]
        void Vs_SetLedOn(
                    [In()] ref byte bFlashingMode, 
                    [In()] ref byte bColor);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(14)]
        void Vs_StoreSceneValues();
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(15)]
        void Vs_WriteObjectValue(
                    [In()] ref byte bObjectNumber, 
                    [In()] ref byte bValue);
        
        /// <summary>
        /// The actuator timer carries its tick count as a 32-bit uint. The button and IR timers
        /// below use a 16-bit ushort instead, so a handler shared across them cannot assume one
        /// width. For example, 70000 ticks fits here but exceeds the 65535 ceiling of wTicks.
        /// </summary>
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(16)]
        void Vs_ActuatorActionTimer(
                    [In()] ref byte bEvent, 
                    [In()] ref uint dwTicks);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(17)]
        void Vs_ButtonActionTimer(
                    [In()] ref byte bEvent, 
                    [In()] ref ushort wTicks);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(18)]
        void Vs_IrActionTimer(
                    [In()] ref byte bEvent, 
                    [In()] ref ushort wTicks);
        
        /// <summary>
        /// From here on, each Vs_b method returns its answer through a single out byte rather than
        /// a return value. The sink computes the answer and the COM caller reads it after the call.
        /// </summary>
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(19)]
        void Vs_bCheck2ndButton(
                    out byte bReturnValue);
        
        /// <summary>
        /// Two input bytes choose which switch object and which logic object to evaluate. The
        /// single out byte carries the result back.
        /// </summary>
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(20)]
        void Vs_bCheckLogicFunction(
                    [In()] ref byte bSwitchObject, 
                    [In()] ref byte bLogicObject, 
                    out byte bReturnValue);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(21)]
        void Vs_bCheckRemoteActivity(
                    out byte bReturnValue);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(22)]
        void Vs_bGetActuatorState(
                    out byte bReturnValue);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(23)]
        void Vs_bGetButtonValue(
                    out byte bReturnValue);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(24)]
        void Vs_bGetSceneNumber(
                    out byte bReturnValue);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(25)]
        void Vs_bIrGetButtonFunction(
                    out byte bReturnValue);
        
        /// <summary>
        /// The object number goes in by value-only reference, and the handler must supply that
        /// object's current value through bReturnValue.
        /// </summary>
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(26)]
        void Vs_bReadObjectValue(
                    [In()] ref byte bObjectNumber, 
                    out byte bReturnValue);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(27)]
        void Vs_bRequestNextSceneObjectValue(
                    out byte bReturnValue);
        
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(28)]
        void Vs_bWriteNextSceneObjectValue(
                    out byte bReturnValue);
        
        /// <summary>
        /// This is the only getter with a 16-bit result, matching the ushort width used by
        /// Vs_IrSetLockTimer for the same lock time.
        /// </summary>
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(29)]
        void Vs_wIrGetLockTimer(
                    out ushort wReturnValue);
        
        /// <summary>
        /// The sink fills three configuration values that take no input: two bytes and a 16-bit
        /// scene delay. Because all three are out parameters, a handler must assign each one.
        /// </summary>
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(30)]
        void GetStaticConfiguration(
                    out byte bLedBrightnessReduction, 
                    out byte bSceneFunc, 
                    out ushort wSceneDelay);
        
        /// <summary>
        /// Unlike the static configuration, these settings are requested per instance. The caller
        /// passes bInstance in, and the handler fills four byte settings and a 32-bit
        /// dwButtonLockEnable for that instance. A uint field leaves room for 32 separate flags.
        /// </summary>
        [TypeLibFunc(((short)(2)))]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [DispId(31)]
        void GetDynamicConfiguration(
                    [In()] ref byte bInstance, 
                    out byte bButtonFunc, 
                    out byte bButtonFuncExt, 
                    out byte bLedMode, 
                    out byte bButtonLockMode, 
                    out uint dwButtonLockEnable);
    }
    
    /// <summary>
    /// Each delegate repeats, in name and parameters, one interface method, so a handler of that
    /// type matches the call shape the COM source uses. ComVisible(false) keeps these managed-only
    /// types out of COM exposure. Their ref, [In] and out modifiers must stay identical to the
    /// interface method, or a handler will not match.
    /// </summary>
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_GetDynamicConfigurationEventHandler([In()] ref byte bInstance, out byte bButtonFunc, out byte bButtonFuncExt, out byte bLedMode, out byte bButtonLockMode, out uint dwButtonLockEnable);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_GetStaticConfigurationEventHandler(out byte bLedBrightnessReduction, out byte bSceneFunc, out ushort wSceneDelay);
    
    /// <summary>
    /// As in the interface, the actuator timer delegate takes a uint tick count while the button
    /// timer delegate takes a ushort. These two handler types therefore cannot be used
    /// interchangeably.
    /// </summary>
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_ActuatorActionTimerEventHandler([In()] ref byte bEvent, [In()] ref uint dwTicks);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_ButtonActionTimerEventHandler([In()] ref byte bEvent, [In()] ref ushort wTicks);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_DeleteSceneValuesEventHandler();
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_IrActionTimerEventHandler([In()] ref byte bEvent, [In()] ref ushort wTicks);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_IrAdaptButtonFunctionEventHandler([In()] ref byte bCommand);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_IrAdaptSceneFunctionEventHandler([In()] ref byte bCommand);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_IrSetLockTimerEventHandler([In()] ref ushort wLockTime);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_LoadSceneValuesEventHandler();
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_ReadAllSceneObjectValuesEventHandler();
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_ReadSelectiveSceneObjectValuesEventHandler([In()] ref byte bAccessNumber);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_ReloadSceneValuesEventHandler();
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_ResetSceneUpdateFlagsEventHandler();
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_SetActuatorStateEventHandler([In()] ref byte bCommand);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_SetLedBrightnessEventHandler([In()] ref byte bBrightness);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_SetLedOffEventHandler();
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_SetLedOnEventHandler([In()] ref byte bFlashingMode, [In()] ref byte bColor);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_StoreSceneValuesEventHandler();
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_WriteObjectValueEventHandler([In()] ref byte bObjectNumber, [In()] ref byte bValue);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_bCheck2ndButtonEventHandler(out byte bReturnValue);
    
    /// <summary>
    /// The parameter order follows the interface exactly: two input bytes, then the out result.
    /// </summary>
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_bCheckLogicFunctionEventHandler([In()] ref byte bSwitchObject, [In()] ref byte bLogicObject, out byte bReturnValue);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_bCheckRemoteActivityEventHandler(out byte bReturnValue);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_bGetActuatorStateEventHandler(out byte bReturnValue);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_bGetButtonValueEventHandler(out byte bReturnValue);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_bGetSceneNumberEventHandler(out byte bReturnValue);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_bIrGetButtonFunctionEventHandler(out byte bReturnValue);
    
    /// <summary>
    /// The object number comes in first, and the out byte the handler assigns is returned to the
    /// COM caller.
    /// </summary>
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_bReadObjectValueEventHandler([In()] ref byte bObjectNumber, out byte bReturnValue);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_bRequestNextSceneObjectValueEventHandler(out byte bReturnValue);
    
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_bWriteNextSceneObjectValueEventHandler(out byte bReturnValue);
    
    /// <summary>
    /// This is the only out-only delegate with a ushort result; every other Vs_b delegate returns a
    /// byte.
    /// </summary>
    [ComVisibleAttribute(false)]
    public delegate void _IStateMachineInteractionUnitEvents_Vs_wIrGetLockTimerEventHandler(out ushort wReturnValue);
}
