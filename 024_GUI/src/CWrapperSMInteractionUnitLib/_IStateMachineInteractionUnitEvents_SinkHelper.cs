/*
 * Routes the callbacks of _IStateMachineInteractionUnitEvents into .NET delegates. The sink helper
 * class implements the interface. Each interface method checks its matching public delegate field:
 * if a delegate is assigned, the method invokes it with the same arguments; otherwise it returns
 * doing nothing. The delegate types at the end of the namespace fix each handler's signature, and
 * they differ from the interface in one respect. For the Vs_b, Vs_w and Get...Configuration
 * callbacks, some parameters become out, so the handler must supply those values, which flow back
 * to the caller through the interface's ref parameters. The helper holds no state besides these
 * delegate fields and a cookie integer.
 */
namespace CWrapperSMInteractionUnitLib
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// ClassInterfaceType.None stops COM interop from generating a class interface, so COM clients
	/// see only the implemented event interface. FHidden marks the type as hidden in the type
	/// library.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _IStateMachineInteractionUnitEvents_SinkHelper : _IStateMachineInteractionUnitEvents
	{
		/// <summary>
		/// There is one plain delegate field per callback, not an event. Assigning with = replaces
		/// any handler already there, while += builds a multicast delegate whose handlers all run
		/// in order. A null field means the matching callback is silently ignored.
		/// </summary>
		public  _IStateMachineInteractionUnitEvents_Vs_DeleteSceneValuesEventHandler m_Vs_DeleteSceneValuesDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_IrAdaptButtonFunctionEventHandler m_Vs_IrAdaptButtonFunctionDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_IrAdaptSceneFunctionEventHandler m_Vs_IrAdaptSceneFunctionDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_IrSetLockTimerEventHandler m_Vs_IrSetLockTimerDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_LoadSceneValuesEventHandler m_Vs_LoadSceneValuesDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_ReadAllSceneObjectValuesEventHandler m_Vs_ReadAllSceneObjectValuesDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_ReadSelectiveSceneObjectValuesEventHandler m_Vs_ReadSelectiveSceneObjectValuesDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_ReloadSceneValuesEventHandler m_Vs_ReloadSceneValuesDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_ResetSceneUpdateFlagsEventHandler m_Vs_ResetSceneUpdateFlagsDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_SetActuatorStateEventHandler m_Vs_SetActuatorStateDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_SetLedBrightnessEventHandler m_Vs_SetLedBrightnessDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_SetLedOffEventHandler m_Vs_SetLedOffDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_SetLedOnEventHandler m_Vs_SetLedOnDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_StoreSceneValuesEventHandler m_Vs_StoreSceneValuesDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_WriteObjectValueEventHandler m_Vs_WriteObjectValueDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_ActuatorActionTimerEventHandler m_Vs_ActuatorActionTimerDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_ButtonActionTimerEventHandler m_Vs_ButtonActionTimerDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_IrActionTimerEventHandler m_Vs_IrActionTimerDelegate = null;
		/// <summary>
		/// The fields from here down to m_GetDynamicConfigurationDelegate hold handlers whose
		/// delegate types declare out parameters. Such a handler must assign those values before it
		/// returns.
		/// </summary>
		public  _IStateMachineInteractionUnitEvents_Vs_bCheck2ndButtonEventHandler m_Vs_bCheck2ndButtonDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_bCheckLogicFunctionEventHandler m_Vs_bCheckLogicFunctionDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_bCheckRemoteActivityEventHandler m_Vs_bCheckRemoteActivityDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_bGetActuatorStateEventHandler m_Vs_bGetActuatorStateDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_bGetButtonValueEventHandler m_Vs_bGetButtonValueDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_bGetSceneNumberEventHandler m_Vs_bGetSceneNumberDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_bIrGetButtonFunctionEventHandler m_Vs_bIrGetButtonFunctionDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_bReadObjectValueEventHandler m_Vs_bReadObjectValueDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_bRequestNextSceneObjectValueEventHandler m_Vs_bRequestNextSceneObjectValueDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_bWriteNextSceneObjectValueEventHandler m_Vs_bWriteNextSceneObjectValueDelegate = null;
		public  _IStateMachineInteractionUnitEvents_Vs_wIrGetLockTimerEventHandler m_Vs_wIrGetLockTimerDelegate = null;
		public  _IStateMachineInteractionUnitEvents_GetStaticConfigurationEventHandler m_GetStaticConfigurationDelegate = null;
		public  _IStateMachineInteractionUnitEvents_GetDynamicConfigurationEventHandler m_GetDynamicConfigurationDelegate = null;

		/// <summary>
		/// This field is public so code outside the class can keep a value with the helper. It
		/// starts at 0, and nothing in this class reads or changes it.
		/// </summary>
		public int m_dwCookie = 0;

		/// <summary>
		/// The constructor is internal, so only code in this assembly can create a sink helper.
		/// Handlers are attached afterwards by setting the public fields.
		/// </summary>
		internal _IStateMachineInteractionUnitEvents_SinkHelper()
		{
		}

		/// <summary>
		/// This method shows the pattern that every method below repeats. The null check is all
		/// that guards the call, so any exception the handler throws propagates out of this method
		/// to its caller.
		/// </summary>
		public void Vs_DeleteSceneValues()
		{
			if (m_Vs_DeleteSceneValuesDelegate != null) m_Vs_DeleteSceneValuesDelegate();
		}

		/// <summary>
		/// The ref byte is handed to the handler by reference. Whatever the handler stores in
		/// param0 is what the caller sees after the call. With no handler, the caller's value comes
		/// back unchanged.
		/// </summary>
		public void Vs_IrAdaptButtonFunction(ref byte param0)
		{
			if (m_Vs_IrAdaptButtonFunctionDelegate != null) m_Vs_IrAdaptButtonFunctionDelegate(ref param0);
		}

		public void Vs_IrAdaptSceneFunction(ref byte param0)
		{
			if (m_Vs_IrAdaptSceneFunctionDelegate != null) m_Vs_IrAdaptSceneFunctionDelegate(ref param0);
		}

		public void Vs_IrSetLockTimer(ref ushort param0)
		{
			if (m_Vs_IrSetLockTimerDelegate != null) m_Vs_IrSetLockTimerDelegate(ref param0);
		}

		public void Vs_LoadSceneValues()
		{
			if (m_Vs_LoadSceneValuesDelegate != null) m_Vs_LoadSceneValuesDelegate();
		}

		public void Vs_ReadAllSceneObjectValues()
		{
			if (m_Vs_ReadAllSceneObjectValuesDelegate != null) m_Vs_ReadAllSceneObjectValuesDelegate();
		}

		public void Vs_ReadSelectiveSceneObjectValues(ref byte param0)
		{
			if (m_Vs_ReadSelectiveSceneObjectValuesDelegate != null) m_Vs_ReadSelectiveSceneObjectValuesDelegate(ref param0);
		}

		public void Vs_ReloadSceneValues()
		{
			if (m_Vs_ReloadSceneValuesDelegate != null) m_Vs_ReloadSceneValuesDelegate();
		}

		public void Vs_ResetSceneUpdateFlags()
		{
			if (m_Vs_ResetSceneUpdateFlagsDelegate != null) m_Vs_ResetSceneUpdateFlagsDelegate();
		}

		public void Vs_SetActuatorState(ref byte param0)
		{
			if (m_Vs_SetActuatorStateDelegate != null) m_Vs_SetActuatorStateDelegate(ref param0);
		}

		public void Vs_SetLedBrightness(ref byte param0)
		{
			if (m_Vs_SetLedBrightnessDelegate != null) m_Vs_SetLedBrightnessDelegate(ref param0);
		}

		public void Vs_SetLedOff()
		{
			if (m_Vs_SetLedOffDelegate != null) m_Vs_SetLedOffDelegate();
		}

		/// <summary>
		/// Both bytes pass through in the order received. The helper never inspects, validates or
		/// range-checks any argument; that is left entirely to the handler.
		/// </summary>
		public void Vs_SetLedOn(ref byte param0, ref byte param1)
		{
			if (m_Vs_SetLedOnDelegate != null) m_Vs_SetLedOnDelegate(ref param0, ref param1);
		}

		public void Vs_StoreSceneValues()
		{
			if (m_Vs_StoreSceneValuesDelegate != null) m_Vs_StoreSceneValuesDelegate();
		}

		public void Vs_WriteObjectValue(ref byte param0, ref byte param1)
		{
			if (m_Vs_WriteObjectValueDelegate != null) m_Vs_WriteObjectValueDelegate(ref param0, ref param1);
		}

		/// <summary>
		/// The two arguments have different widths, a byte and a uint. The handler's delegate type
		/// must match exactly, because the parameters are passed by reference.
		/// </summary>
		public void Vs_ActuatorActionTimer(ref byte param0, ref uint param1)
		{
			if (m_Vs_ActuatorActionTimerDelegate != null) m_Vs_ActuatorActionTimerDelegate(ref param0, ref param1);
		}

		public void Vs_ButtonActionTimer(ref byte param0, ref ushort param1)
		{
			if (m_Vs_ButtonActionTimerDelegate != null) m_Vs_ButtonActionTimerDelegate(ref param0, ref param1);
		}

		public void Vs_IrActionTimer(ref byte param0, ref ushort param1)
		{
			if (m_Vs_IrActionTimerDelegate != null) m_Vs_IrActionTimerDelegate(ref param0, ref param1);
		}

		/// <summary>
		/// The interface parameter is ref, but the delegate takes it as out. The handler must
		/// assign param0, and that value overwrites what the caller passed. For example, if the
		/// caller passes 7 and the handler writes 1, the caller reads 1. With no handler, the
		/// caller still reads 7, so the caller's initial value is the default.
		/// </summary>
		public void Vs_bCheck2ndButton(ref byte param0)
		{
			if (m_Vs_bCheck2ndButtonDelegate != null)
				m_Vs_bCheck2ndButtonDelegate(out param0);
		}

		/// <summary>
		/// param0 and param1 go to the handler as inputs it may change, while param2 is out and
		/// must be set. If several handlers are combined with +=, each writes the same param2, so
		/// the last handler's value is the one returned.
		/// </summary>
		public void Vs_bCheckLogicFunction(ref byte param0, ref byte param1, ref byte param2)
		{
			if (m_Vs_bCheckLogicFunctionDelegate != null)
				m_Vs_bCheckLogicFunctionDelegate(ref param0, ref param1, out param2);
		}

		public void Vs_bCheckRemoteActivity(ref byte param0)
		{
			if (m_Vs_bCheckRemoteActivityDelegate != null)
				m_Vs_bCheckRemoteActivityDelegate(out param0);
		}

		public void Vs_bGetActuatorState(ref byte param0)
		{
			if (m_Vs_bGetActuatorStateDelegate != null)
				m_Vs_bGetActuatorStateDelegate(out param0);
		}

		public void Vs_bGetButtonValue(ref byte param0)
		{
			if (m_Vs_bGetButtonValueDelegate != null)
				m_Vs_bGetButtonValueDelegate(out param0);
		}

		public void Vs_bGetSceneNumber(ref byte param0)
		{
			if (m_Vs_bGetSceneNumberDelegate != null)
				m_Vs_bGetSceneNumberDelegate(out param0);
		}

		public void Vs_bIrGetButtonFunction(ref byte param0)
		{
			if (m_Vs_bIrGetButtonFunctionDelegate != null)
				m_Vs_bIrGetButtonFunctionDelegate(out param0);
		}

		/// <summary>
		/// param0 is passed in by reference, and the handler returns its answer through param1.
		/// Without a handler, param1 keeps whatever the caller supplied.
		/// </summary>
		public void Vs_bReadObjectValue(ref byte param0, ref byte param1)
		{
			if (m_Vs_bReadObjectValueDelegate != null)
				m_Vs_bReadObjectValueDelegate(ref param0, out param1);
		}

		public void Vs_bRequestNextSceneObjectValue(ref byte param0)
		{
			if (m_Vs_bRequestNextSceneObjectValueDelegate != null)
				m_Vs_bRequestNextSceneObjectValueDelegate(out param0);
		}

		public void Vs_bWriteNextSceneObjectValue(ref byte param0)
		{
			if (m_Vs_bWriteNextSceneObjectValueDelegate != null)
				m_Vs_bWriteNextSceneObjectValueDelegate(out param0);
		}

		/// <summary>
		/// This is the only single-argument ushort callback that returns a value. The handler
		/// writes a 16-bit value, 0 to 65535, into param0, replacing the caller's value.
		/// </summary>
		public void Vs_wIrGetLockTimer(ref ushort param0)
		{
			if (m_Vs_wIrGetLockTimerDelegate != null)
				m_Vs_wIrGetLockTimerDelegate(out param0);
		}

		/// <summary>
		/// All three parameters are out, so a handler must produce every value, two bytes and one
		/// ushort. If no handler is attached, the caller's three values are returned unchanged.
		/// </summary>
		public void GetStaticConfiguration(ref byte param0, ref byte param1, ref ushort param2)
		{
			if (m_GetStaticConfigurationDelegate != null)
				m_GetStaticConfigurationDelegate(out param0, out param1, out param2);
		}
		
		/// <summary>
		/// Only param0 is passed to the handler as an input. The other five parameters, four bytes
		/// and a trailing uint, are out, so the handler must fill them all before returning.
		/// </summary>
		public void GetDynamicConfiguration(ref byte param0, ref byte param1, ref byte param2, ref byte param3, ref byte param4, ref uint param5)
		{
			if (m_GetDynamicConfigurationDelegate != null)
				m_GetDynamicConfigurationDelegate(ref param0, out param1, out param2, out param3, out param4, out param5);
		}
	}

	#region _IStateMachineInteractionUnitEvents event handler

	/// <summary>
	/// These delegate types give each callback's handler signature. With ref, the handler sees the
	/// caller's value and may change it. With out, C# requires the handler to assign the parameter
	/// on every return path, and the compiler rejects a handler that does not.
	/// </summary>
	public delegate void _IStateMachineInteractionUnitEvents_Vs_DeleteSceneValuesEventHandler();

	public delegate void _IStateMachineInteractionUnitEvents_Vs_IrAdaptButtonFunctionEventHandler(ref byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_IrAdaptSceneFunctionEventHandler(ref byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_IrSetLockTimerEventHandler(ref ushort param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_LoadSceneValuesEventHandler();

	public delegate void _IStateMachineInteractionUnitEvents_Vs_ReadAllSceneObjectValuesEventHandler();

	public delegate void _IStateMachineInteractionUnitEvents_Vs_ReadSelectiveSceneObjectValuesEventHandler(ref byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_ReloadSceneValuesEventHandler();

	public delegate void _IStateMachineInteractionUnitEvents_Vs_ResetSceneUpdateFlagsEventHandler();

	public delegate void _IStateMachineInteractionUnitEvents_Vs_SetActuatorStateEventHandler(ref byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_SetLedBrightnessEventHandler(ref byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_SetLedOffEventHandler();

	public delegate void _IStateMachineInteractionUnitEvents_Vs_SetLedOnEventHandler(ref byte param0, ref byte param1);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_StoreSceneValuesEventHandler();

	public delegate void _IStateMachineInteractionUnitEvents_Vs_WriteObjectValueEventHandler(ref byte param0, ref byte param1);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_ActuatorActionTimerEventHandler(ref byte param0, ref uint param1);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_ButtonActionTimerEventHandler(ref byte param0, ref ushort param1);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_IrActionTimerEventHandler(ref byte param0, ref ushort param1);

	/// <summary>
	/// From this delegate onward, a handler can no longer read the value the caller passed for any
	/// out parameter. C# treats an out parameter as unassigned inside the method until the handler
	/// sets it.
	/// </summary>
	public delegate void _IStateMachineInteractionUnitEvents_Vs_bCheck2ndButtonEventHandler(out byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_bCheckLogicFunctionEventHandler(ref byte param0, ref byte param1, out byte param2);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_bCheckRemoteActivityEventHandler(out byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_bGetActuatorStateEventHandler(out byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_bGetButtonValueEventHandler(out byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_bGetSceneNumberEventHandler(out byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_bIrGetButtonFunctionEventHandler(out byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_bReadObjectValueEventHandler(ref byte param0, out byte param1);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_bRequestNextSceneObjectValueEventHandler(out byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_bWriteNextSceneObjectValueEventHandler(out byte param0);

	public delegate void _IStateMachineInteractionUnitEvents_Vs_wIrGetLockTimerEventHandler(out ushort param0);

	public delegate void _IStateMachineInteractionUnitEvents_GetStaticConfigurationEventHandler(out byte param0, out byte param1, out ushort param2);

	/// <summary>
	/// This is the widest callback, with six parameters. Argument order matters because the types
	/// repeat: param1 to param4 are all bytes, so swapping two of them in a handler compiles but
	/// changes the meaning.
	/// </summary>
	public delegate void _IStateMachineInteractionUnitEvents_GetDynamicConfigurationEventHandler(ref byte param0, out byte param1, out byte param2, out byte param3, out byte param4, out uint param5);

	#endregion
}
