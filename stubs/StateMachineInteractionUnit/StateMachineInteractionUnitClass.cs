// Stands in for the native state-machine engine (the COM class StateMachineInteractionUnitClass of the
// CWrapper DLL, not available here). It takes the two calls the host makes, Init and Process, and raises
// the callbacks of _IStateMachineInteractionUnitEvents synchronously inside them. Its rules are read from
// the function codes and constants the host and the configuration share (VisualStateInterface
// Definitions.InteractionUnit.Constants); a function it has no rule for does nothing and reports no error.
using System;

namespace CWrapperSMInteractionUnitLib
{
	public class StateMachineInteractionUnitClass : _IStateMachineInteractionUnitEvents_Event
	{
		#region Constants (values of Definitions.InteractionUnit)

		private const byte cbINSTANCES = 254;
		private const byte cbSES_OKAY = 0;
		private const byte cbSES_RANGE_ERR = 4;

		private const byte SE_RESET = 0;
		private const byte E_BUTTON_PUSHED = 3;
		private const byte E_BUTTON_RELEASED = 5;
		private const byte E_BUTTON_TIMEOUT = 6;
		private const byte E_OBJECT_24_LOCK = 21;
		private const byte E_SCENE_TERMINATED = 27;

		private const byte cbSWITCH_TOGGLE = 0;
		private const byte cbSWITCH_ON = 1;
		private const byte cbSWITCH_OFF = 2;
		private const byte cbSWITCH_ON_OFF = 3;
		private const byte cbSWITCH_OFF_ON = 4;
		private const byte cbFUNC_MASK = 240;
		private const byte cbFUNC_SCENE = 48;
		private const byte cbSCENE_ACT_STORAGE_DISABLED = 64;
		private const byte cbSCENE_ACT_STORAGE_ENABLED = 65;
		private const byte cbSCENE_ACT_STORE = 0x80;
		private const byte cbFUNC_VALUE = 80;

		private const byte cbSCENE_STORAGE_MASK = 12;
		private const byte cbSCENE_STORAGE_TAKEOVER = 4;
		private const byte cbSCENE_STORAGE_SELECTIVE = 8;
		private const byte cbSCENE_IDLE = 255;
		private const byte cbMAX_SCENE_VALUES = 15;

		private const byte cbLOCK_FREEZE_MASK = 12;
		private const byte cbLOCK_ON_FREEZE = 4;
		private const byte cbLOCK_OFF_FREEZE = 8;

		private const byte cbOBJECT_SWITCH = 0;
		private const byte cbOBJECT_LOCK = 24;
		private const byte cbLED_FLASHING_DISABLED = 0;
		private const byte cbLED_FLASHING_FAST = 2;
		private const byte cbLED_FLASHING_SEQUENCE = 3;
		private const byte cbLED_COLOR_NORMAL = 0;
		private const byte cbLED_COLOR_LOCKED = 2;

		/// <summary>
		/// A push held this long (in 5 ms ticks, cwTIME_BUTTON_LONG) is a long push.
		/// </summary>
		private const ushort cwTIME_BUTTON_LONG = 100;

		#endregion
		#region Variables

		private byte m_bSceneFunc;
		private byte[] m_abButtonFunc = new byte[256];
		private byte[] m_abButtonLockMode = new byte[256];
		private bool[] m_aboLockable = new bool[256];
		private bool[] m_aboLocked = new bool[256];
		private bool[] m_aboPushed = new bool[256];
		private bool[] m_aboLongPush = new bool[256];

		#endregion
		#region Events

		public event _IStateMachineInteractionUnitEvents_Vs_DeleteSceneValuesEventHandler Vs_DeleteSceneValues;
		public event _IStateMachineInteractionUnitEvents_Vs_IrAdaptButtonFunctionEventHandler Vs_IrAdaptButtonFunction;
		public event _IStateMachineInteractionUnitEvents_Vs_IrAdaptSceneFunctionEventHandler Vs_IrAdaptSceneFunction;
		public event _IStateMachineInteractionUnitEvents_Vs_IrSetLockTimerEventHandler Vs_IrSetLockTimer;
		public event _IStateMachineInteractionUnitEvents_Vs_LoadSceneValuesEventHandler Vs_LoadSceneValues;
		public event _IStateMachineInteractionUnitEvents_Vs_ReadAllSceneObjectValuesEventHandler Vs_ReadAllSceneObjectValues;
		public event _IStateMachineInteractionUnitEvents_Vs_ReadSelectiveSceneObjectValuesEventHandler Vs_ReadSelectiveSceneObjectValues;
		public event _IStateMachineInteractionUnitEvents_Vs_ReloadSceneValuesEventHandler Vs_ReloadSceneValues;
		public event _IStateMachineInteractionUnitEvents_Vs_ResetSceneUpdateFlagsEventHandler Vs_ResetSceneUpdateFlags;
		public event _IStateMachineInteractionUnitEvents_Vs_SetActuatorStateEventHandler Vs_SetActuatorState;
		public event _IStateMachineInteractionUnitEvents_Vs_SetLedBrightnessEventHandler Vs_SetLedBrightness;
		public event _IStateMachineInteractionUnitEvents_Vs_SetLedOffEventHandler Vs_SetLedOff;
		public event _IStateMachineInteractionUnitEvents_Vs_SetLedOnEventHandler Vs_SetLedOn;
		public event _IStateMachineInteractionUnitEvents_Vs_StoreSceneValuesEventHandler Vs_StoreSceneValues;
		public event _IStateMachineInteractionUnitEvents_Vs_WriteObjectValueEventHandler Vs_WriteObjectValue;
		public event _IStateMachineInteractionUnitEvents_Vs_ActuatorActionTimerEventHandler Vs_ActuatorActionTimer;
		public event _IStateMachineInteractionUnitEvents_Vs_ButtonActionTimerEventHandler Vs_ButtonActionTimer;
		public event _IStateMachineInteractionUnitEvents_Vs_IrActionTimerEventHandler Vs_IrActionTimer;
		public event _IStateMachineInteractionUnitEvents_Vs_bCheck2ndButtonEventHandler Vs_bCheck2ndButton;
		public event _IStateMachineInteractionUnitEvents_Vs_bCheckLogicFunctionEventHandler Vs_bCheckLogicFunction;
		public event _IStateMachineInteractionUnitEvents_Vs_bCheckRemoteActivityEventHandler Vs_bCheckRemoteActivity;
		public event _IStateMachineInteractionUnitEvents_Vs_bGetActuatorStateEventHandler Vs_bGetActuatorState;
		public event _IStateMachineInteractionUnitEvents_Vs_bGetButtonValueEventHandler Vs_bGetButtonValue;
		public event _IStateMachineInteractionUnitEvents_Vs_bGetSceneNumberEventHandler Vs_bGetSceneNumber;
		public event _IStateMachineInteractionUnitEvents_Vs_bIrGetButtonFunctionEventHandler Vs_bIrGetButtonFunction;
		public event _IStateMachineInteractionUnitEvents_Vs_bReadObjectValueEventHandler Vs_bReadObjectValue;
		public event _IStateMachineInteractionUnitEvents_Vs_bRequestNextSceneObjectValueEventHandler Vs_bRequestNextSceneObjectValue;
		public event _IStateMachineInteractionUnitEvents_Vs_bWriteNextSceneObjectValueEventHandler Vs_bWriteNextSceneObjectValue;
		public event _IStateMachineInteractionUnitEvents_Vs_wIrGetLockTimerEventHandler Vs_wIrGetLockTimer;
		public event _IStateMachineInteractionUnitEvents_GetStaticConfigurationEventHandler GetStaticConfiguration;
		public event _IStateMachineInteractionUnitEvents_GetDynamicConfigurationEventHandler GetDynamicConfiguration;

		#endregion
		#region Calls

		public void Init(out byte bErrorCode)
		{
			byte bLedBrightnessReduction;
			ushort wSceneDelay;

			this.m_bSceneFunc = 0;
			if (this.GetStaticConfiguration != null) this.GetStaticConfiguration(out bLedBrightnessReduction, out this.m_bSceneFunc, out wSceneDelay);

			Array.Clear(this.m_abButtonFunc, 0, 256);
			Array.Clear(this.m_abButtonLockMode, 0, 256);
			Array.Clear(this.m_aboLockable, 0, 256);
			Array.Clear(this.m_aboLocked, 0, 256);
			Array.Clear(this.m_aboPushed, 0, 256);
			Array.Clear(this.m_aboLongPush, 0, 256);

			bErrorCode = cbSES_OKAY;
		}

		/// <summary>
		/// Runs one event for one instance. An instance or event out of the model's range gives SES_RANGE_ERR.
		/// </summary>
		public void Process(ref byte bInstance, ref byte bEvent, out byte bErrorCode)
		{
			byte bInst, bFunc, bButtonFuncExt, bLedMode;
			uint dwButtonLockEnable;

			if (bInstance >= cbINSTANCES || bEvent > E_SCENE_TERMINATED)
			{
				bErrorCode = cbSES_RANGE_ERR;
				return;
			}
			bErrorCode = cbSES_OKAY;
			bInst = bInstance;
			bFunc = this.m_abButtonFunc[bInst];

			switch (bEvent)
			{
				case SE_RESET:

					// fetch the instance's configuration
					if (this.GetDynamicConfiguration != null)
					{
						this.GetDynamicConfiguration(ref bInst, out this.m_abButtonFunc[bInst], out bButtonFuncExt, out bLedMode, out this.m_abButtonLockMode[bInst], out dwButtonLockEnable);
						this.m_aboLockable[bInst] = (dwButtonLockEnable & (uint)(1 << (bInst % 32))) != 0;
					}
					this.m_aboLocked[bInst] = false;
					this.m_aboPushed[bInst] = false;
					this.m_aboLongPush[bInst] = false;
					break;

				case E_BUTTON_PUSHED:

					if (this.m_aboLocked[bInst] == true) break;
					this.m_aboPushed[bInst] = true;
					this.m_aboLongPush[bInst] = false;

					if (bFunc == cbSWITCH_TOGGLE) WriteObject(cbOBJECT_SWITCH, (byte)(ReadObject(cbOBJECT_SWITCH) == 0 ? 1 : 0));
					else if (bFunc == cbSWITCH_ON || bFunc == cbSWITCH_ON_OFF) WriteObject(cbOBJECT_SWITCH, 1);
					else if (bFunc == cbSWITCH_OFF || bFunc == cbSWITCH_OFF_ON) WriteObject(cbOBJECT_SWITCH, 0);
					else if (bFunc == cbFUNC_VALUE) WriteObject(cbOBJECT_SWITCH, GetByte(this.Vs_bGetButtonValue));
					else if ((bFunc & cbFUNC_MASK) == cbFUNC_SCENE || bFunc == cbSCENE_ACT_STORAGE_DISABLED || bFunc == cbSCENE_ACT_STORAGE_ENABLED) StartTimer(E_BUTTON_TIMEOUT, cwTIME_BUTTON_LONG);
					break;

				case E_BUTTON_RELEASED:

					if (this.m_aboLocked[bInst] == true || this.m_aboPushed[bInst] == false) break;
					this.m_aboPushed[bInst] = false;

					if (bFunc == cbSWITCH_ON_OFF) WriteObject(cbOBJECT_SWITCH, 0);
					else if (bFunc == cbSWITCH_OFF_ON) WriteObject(cbOBJECT_SWITCH, 1);
					else if (this.m_aboLongPush[bInst] == false)
					{
						// a short push recalls
						if ((bFunc & cbFUNC_MASK) == cbFUNC_SCENE) RecallScene();
						else if (bFunc == cbSCENE_ACT_STORAGE_DISABLED || bFunc == cbSCENE_ACT_STORAGE_ENABLED) WriteObject(cbOBJECT_SWITCH, GetByte(this.Vs_bGetSceneNumber));
					}
					break;

				case E_BUTTON_TIMEOUT:

					// the push is still held: a long push stores
					if (this.m_aboPushed[bInst] == false || this.m_aboLocked[bInst] == true) break;
					this.m_aboLongPush[bInst] = true;

					if ((bFunc & cbFUNC_MASK) == cbFUNC_SCENE && (this.m_bSceneFunc & cbSCENE_STORAGE_MASK) != 0) StoreScene();
					else if (bFunc == cbSCENE_ACT_STORAGE_ENABLED) WriteObject(cbOBJECT_SWITCH, (byte)(GetByte(this.Vs_bGetSceneNumber) | cbSCENE_ACT_STORE));
					break;

				case E_OBJECT_24_LOCK:

					if (this.m_aboLockable[bInst] == false) break;

					if (ReadObject(cbOBJECT_LOCK) != 0)
					{
						if (this.m_aboLocked[bInst] == true) break;
						this.m_aboLocked[bInst] = true;
						this.m_aboPushed[bInst] = false;
						SetLedOn(cbLED_FLASHING_SEQUENCE, cbLED_COLOR_LOCKED);

						// freeze the output as the lock mode says
						if ((this.m_abButtonLockMode[bInst] & cbLOCK_FREEZE_MASK) == cbLOCK_ON_FREEZE) WriteObject(cbOBJECT_SWITCH, 1);
						else if ((this.m_abButtonLockMode[bInst] & cbLOCK_FREEZE_MASK) == cbLOCK_OFF_FREEZE) WriteObject(cbOBJECT_SWITCH, 0);
					}
					else if (this.m_aboLocked[bInst] == true)
					{
						this.m_aboLocked[bInst] = false;
						if (this.Vs_SetLedOff != null) this.Vs_SetLedOff();
					}
					break;

				default:

					// no rule in this stand-in
					break;
			}
		}

		#endregion
		#region Actions

		private void RecallScene()
		{
			byte bI, bIndex;

			if (this.Vs_LoadSceneValues != null) this.Vs_LoadSceneValues();
			for (bI = 0; bI < cbMAX_SCENE_VALUES; bI++)
			{
				bIndex = cbSCENE_IDLE;
				if (this.Vs_bWriteNextSceneObjectValue != null) this.Vs_bWriteNextSceneObjectValue(out bIndex);
				if (bIndex == cbSCENE_IDLE) break;
			}
		}

		private void StoreScene()
		{
			byte bAccessNumber;

			SetLedOn(cbLED_FLASHING_FAST, cbLED_COLOR_NORMAL);
			if (this.Vs_LoadSceneValues != null) this.Vs_LoadSceneValues();
			if ((this.m_bSceneFunc & cbSCENE_STORAGE_MASK) == cbSCENE_STORAGE_SELECTIVE)
			{
				bAccessNumber = 0;
				if (this.Vs_ReadSelectiveSceneObjectValues != null) this.Vs_ReadSelectiveSceneObjectValues(ref bAccessNumber);
			}
			else if (this.Vs_ReadAllSceneObjectValues != null) this.Vs_ReadAllSceneObjectValues();
			if (this.Vs_StoreSceneValues != null) this.Vs_StoreSceneValues();
			SetLedOn(cbLED_FLASHING_DISABLED, cbLED_COLOR_NORMAL);
			if (this.Vs_SetLedOff != null) this.Vs_SetLedOff();
		}

		private byte ReadObject(byte bObjectNumber)
		{
			byte bValue = 0;

			if (this.Vs_bReadObjectValue != null) this.Vs_bReadObjectValue(ref bObjectNumber, out bValue);
			return bValue;
		}

		private void WriteObject(byte bObjectNumber, byte bValue)
		{
			if (this.Vs_WriteObjectValue != null) this.Vs_WriteObjectValue(ref bObjectNumber, ref bValue);
		}

		private byte GetByte(_IStateMachineInteractionUnitEvents_Vs_bGetButtonValueEventHandler clHandler)
		{
			byte bValue = 0;

			if (clHandler != null) clHandler(out bValue);
			return bValue;
		}

		private byte GetByte(_IStateMachineInteractionUnitEvents_Vs_bGetSceneNumberEventHandler clHandler)
		{
			byte bValue = 0;

			if (clHandler != null) clHandler(out bValue);
			return bValue;
		}

		private void StartTimer(byte bEvent, ushort wTicks)
		{
			if (this.Vs_ButtonActionTimer != null) this.Vs_ButtonActionTimer(ref bEvent, ref wTicks);
		}

		private void SetLedOn(byte bFlashingMode, byte bColor)
		{
			if (this.Vs_SetLedOn != null) this.Vs_SetLedOn(ref bFlashingMode, ref bColor);
		}

		#endregion
	}
}
