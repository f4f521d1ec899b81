/*
 * Holds the byte, word and double-word values that the thermostat state machine code compares
 * against and writes. By name prefix they fall into command codes, object numbers, bit masks with
 * the field values that fit inside them, and timer counts. The class has no state and no methods,
 * and every member is a const. The C# compiler therefore copies each value into the code that
 * reads it, and a changed value only reaches other assemblies once they are rebuilt. Many names
 * share a value, for example several unrelated commands are 0x00, so two such names cannot both be
 * case labels in one switch.
 */
namespace VisualStateInterface.Definitions.Thermostat
{
  /// <summary>
  /// Specification of constants used in the VisualState project
  /// </summary>
  public class Constants
  {
	public const byte cbBUTTON_2_NOT_PUSHED = 0x00;
	public const byte cbBUTTON_2_PUSHED = 0x01;
	/// <summary>
	/// These two codes fit the dim control layout below: 0x09 has the 0x08 direction bit set with
	/// step 1, and 0x01 has it clear with step 1.
	/// </summary>
	public const byte cbCMD_BRIGHTER = 0x09;
	public const byte cbCMD_CALL_NOT_PENDING = 0x00;
	public const byte cbCMD_CALL_PENDING = 0x01;
	public const byte cbCMD_DARKER = 0x01;
	public const byte cbCMD_DOWN = 0x01;
	public const byte cbCMD_LOCK = 0x00;
	public const byte cbCMD_OFF = 0x00;
	public const byte cbCMD_ON = 0x01;
	public const byte cbCMD_REDUCTION = 0x00;
	public const byte cbCMD_STOP = 0x00;
	public const byte cbCMD_UP = 0x00;
	public const byte cbCOMFORT = 0x01;
	public const byte cbDIMACT_ACTIVITY_TERMINATED = 0x00;
	public const byte cbDIMACT_CMD_OFF = 0x00;
	public const byte cbDIMACT_CMD_ON = 0x01;
	public const byte cbDIMACT_CMD_START_DIMMING = 0x02;
	public const byte cbDIMACT_CMD_STOP_DIMMING = 0x03;
	public const byte cbDIMACT_CMD_TURN_OFF = 0x04;
	public const byte cbDIMACT_CMD_TURN_ON = 0x05;
	public const byte cbDIMACT_CMD_TURN_ON_MIN = 0x06;
	public const byte cbDIMACT_CMD_VALUE_DIMMING = 0x07;
	public const byte cbDIMACT_CMD_VALUE_JUMP = 0x08;
	/// <summary>
	/// The direction mask 0x08 and the step mask 0x07 split the low nibble without overlap. For
	/// 0x0B, 0x0B &amp; 0x08 = 0x08 equals cbDIMACT_CONTROL_UP and 0x0B &amp; 0x07 = 3 is the step.
	/// A step of 0 matches cbDIMACT_CONTROL_STOP.
	/// </summary>
	public const byte cbDIMACT_CONTROL_DIRECTION_MASK = 0x08;
	public const byte cbDIMACT_CONTROL_DOWN = 0x00;
	public const byte cbDIMACT_CONTROL_STEP_MASK = 0x07;
	public const byte cbDIMACT_CONTROL_STOP = 0x00;
	public const byte cbDIMACT_CONTROL_UP = 0x08;
	public const byte cbDIMACT_FADING_OUT = 0x01;
	public const byte cbDIMACT_INSTANCE_MAX = 0x01;
	/// <summary>
	/// Brightness runs from 1 to 255, so an 8-bit value of zero lies below the minimum.
	/// </summary>
	public const byte cbDIMACT_MAX_BRIGHTNESS = 0xFF;
	public const byte cbDIMACT_MIN_BRIGHTNESS = 0x01;
	public const byte cbDIMACT_SEND_NO_OBJECT = 0x00;
	/// <summary>
	/// The 1-bit mask 0x30 is the union of the switch object flag 0x10 and the status object flag
	/// 0x20. The 8-bit status flag 0x40 is a separate bit outside that mask.
	/// </summary>
	public const byte cbDIMACT_SEND_STATUS_1BIT_MASK = 0x30;
	public const byte cbDIMACT_SEND_STATUS_8BIT = 0x40;
	public const byte cbDIMACT_SEND_STATUS_OBJECT = 0x20;
	public const byte cbDIMACT_SEND_SWITCH_OBJECT = 0x10;
	public const byte cbDIMACT_TAKE_OVER_ALWAYS = 0x00;
	public const byte cbDIMACT_TAKE_OVER_MASK = 0x04;
	public const byte cbDIMACT_TURN_ON_LAST_VALUE = 0x02;
	public const byte cbDIMACT_VALUE_DIM = 0x08;
	/// <summary>
	/// The goto mask picks out one bit: with it set the value is cbDIMACT_VALUE_DIM (0x08), with it
	/// clear cbDIMACT_VALUE_JUMP (0x00).
	/// </summary>
	public const byte cbDIMACT_VALUE_GOTO_MASK = 0x08;
	public const byte cbDIMACT_VALUE_JUMP = 0x00;
	/// <summary>
	/// The dimmer codes carry cbFUNC_DIMMER in their high nibble and a variant in the low nibble.
	/// For 0x12, 0x12 &amp; 0xF0 = 0x10 and 0x12 &amp; cbDIMMER_DIRECTION_MASK = 0x02.
	/// </summary>
	public const byte cbDIMMER_1BUTTON = 0x10;
	public const byte cbDIMMER_DIRECTION_MASK = 0x0F;
	public const byte cbDIMMER_OFF = 0x12;
	public const byte cbDIMMER_ON = 0x11;
	public const byte cbEIGHT = 0x08;
	public const byte cbFOUR = 0x04;
	public const byte cbFUNC_DIMMER = 0x10;
	public const byte cbFUNC_DIMMER_ACTUATOR = 0x10;
	public const byte cbFUNC_DISPLAY_BUTTON = 0xF0;
	/// <summary>
	/// Each cbFUNC value is a multiple of 0x10, so masking with 0xF0 leaves it unchanged. Each
	/// actuator code shares its value with the matching sensor code, so the mask alone cannot tell
	/// them apart.
	/// </summary>
	public const byte cbFUNC_MASK = 0xF0;
	public const byte cbFUNC_SCENE = 0x30;
	public const byte cbFUNC_SCENE_ACT = 0x40;
	public const byte cbFUNC_SHUTTER = 0x20;
	public const byte cbFUNC_SHUTTER_ACTUATOR = 0x20;
	public const byte cbFUNC_SWITCH = 0x00;
	public const byte cbFUNC_SWITCH_ACTUATOR = 0x00;
	public const byte cbFUNC_VALUE = 0x50;
	public const byte cbHEAT_FREEZE_PROT = 0x04;
	public const byte cbIR_1BUTTON = 0x01;
	public const byte cbIR_2BUTTON_DOWN = 0x02;
	public const byte cbIR_2BUTTON_UP = 0x03;
	public const ushort cwIR_NOT_LOCKED = 0x0000;
	public const byte cbIR_SCENE_FUNC_RESTORE = 0x02;
	public const byte cbIR_SCENE_FUNC_SET = 0x01;
	public const byte cbLED_ALWAYS_OFF = 0x00;
	public const byte cbLED_ALWAYS_ON = 0x01;
	public const byte cbLED_BRIGHTNESS_DISABLED = 0x00;
	public const byte cbLED_BRIGHTNESS_INSTANCE_MAX = 0x01;
	public const byte cbLED_BRIGHTNESS_MASK1 = 0x03;
	public const byte cbLED_BRIGHTNESS_MASK2 = 0x01;
	public const byte cbLED_BRIGHTNESS_NORMAL = 0x00;
	public const byte cbLED_BRIGHTNESS_REDUCED = 0x01;
	public const byte cbLED_COLOR_BLUE = 0x02;
	public const byte cbLED_COLOR_GREEN = 0x01;
	public const byte cbLED_COLOR_LOCKED = 0x02;
	public const byte cbLED_COLOR_NORMAL = 0x00;
	public const byte cbLED_COLOR_OVERRIDDEN = 0x01;
	public const byte cbLED_COLOR_RED = 0x00;
	public const byte cbLED_FLASHING_DISABLED = 0x00;
	public const byte cbLED_FLASHING_FAST = 0x02;
	public const byte cbLED_FLASHING_SEQUENCE = 0x03;
	public const byte cbLED_FLASHING_SLOW = 0x01;
	/// <summary>
	/// The LED function occupies the low three bits, and the named functions 0x00 to 0x04 all fit
	/// within 0x07.
	/// </summary>
	public const byte cbLED_FUNC_MASK = 0x07;
	public const byte cbLED_INDICATION_MASK = 0x10;
	public const byte cbLED_INDICATION_OVERRIDE_MASK = 0x40;
	public const byte cbLED_OFF = 0x00;
	public const byte cbLED_ON = 0x01;
	public const byte cbLED_ON_OFF = 0x04;
	/// <summary>
	/// The overrideable flag equals its mask, so (x &amp; cbLED_OVERRIDE_MASK) ==
	/// cbLED_OVERRIDEABLE tests it.
	/// </summary>
	public const byte cbLED_OVERRIDEABLE = 0x08;
	public const byte cbLED_OVERRIDE_MASK = 0x08;
	public const byte cbLED_STATE_EXTERNAL = 0x03;
	public const byte cbLED_STATE_INTERNAL = 0x02;
	public const byte cbLOCK_DISABLED = 0x00;
	/// <summary>
	/// The freeze field uses bits 2 and 3: hold is 0x00, on is 0x04 and off is 0x08.
	/// </summary>
	public const byte cbLOCK_FREEZE_MASK = 0x0C;
	public const byte cbLOCK_HOLD_FREEZE = 0x00;
	public const byte cbLOCK_LED_INDICATION = 0x10;
	/// <summary>
	/// The LED part of the lock setting is bits 4 and 5, of which indication is the 0x10 bit.
	/// </summary>
	public const byte cbLOCK_LED_MASK = 0x30;
	public const byte cbLOCK_MODE_MASK1 = 0x03;
	public const byte cbLOCK_MODE_MASK2 = 0x01;
	public const byte cbLOCK_OFF_FREEZE = 0x08;
	public const byte cbLOCK_ON_FREEZE = 0x04;
	public const byte cbNIGHT = 0x02;
	public const byte cbOBJECT_2BUTTONS = 0x03;
	/// <summary>
	/// The numbers 0x1A to 0x1E recur in the switch actuator and shutter actuator groups. A number
	/// alone therefore does not tell which group it belongs to.
	/// </summary>
	public const byte cbOBJECT_DIMACT_1BIT = 0x1A;
	public const byte cbOBJECT_DIMACT_1BIT_STATUS = 0x1E;
	public const byte cbOBJECT_DIMACT_4BIT = 0x1B;
	public const byte cbOBJECT_DIMACT_8BIT = 0x1C;
	public const byte cbOBJECT_DIMACT_8BIT_STATUS = 0x1D;
	public const byte cbOBJECT_DIMMER_1BIT = 0x00;
	public const byte cbOBJECT_DIMMER_4BIT = 0x01;
	public const byte cbOBJECT_DOUBLECLICK = 0x04;
	public const byte cbOBJECT_LED = 0x02;
	public const byte cbOBJECT_LED_BRIGHTNESS = 0x19;
	public const byte cbOBJECT_LOCK = 0x18;
	public const byte cbOBJECT_SCENE = 0x00;
	public const byte cbOBJECT_SCENE_ACT = 0x00;
	public const sbyte csbOBJECT_SHUACT_MOVE = 0x1A;
	public const byte cbOBJECT_SHUACT_SECURITY = 0x1C;
	public const byte cbOBJECT_SHUACT_STEP = 0x1B;
	public const byte cbOBJECT_SHUTTER_MOVE = 0x00;
	public const byte cbOBJECT_SHUTTER_STEP = 0x01;
	public const byte cbOBJECT_SWACT_LOGIC = 0x1C;
	public const byte cbOBJECT_SWACT_STATUS = 0x1D;
	public const byte cbOBJECT_SWACT_SWITCH = 0x1A;
	public const byte cbOBJECT_SWITCH = 0x00;
	public const byte cbOBJECT_VALUE = 0x00;
	public const bool cboOFF = false;
	public const bool cboON = true;
	public const byte cbONE = 0x01;
	public const byte cbPARTY = 0x09;
	public const byte cbSCENE_1ST_ACCESS = 0x00;
	public const byte cbSCENE_2ND_ACCESS = 0x01;
	public const byte cbSCENE_ACT_CALL = 0x00;
	/// <summary>
	/// The scene number limit 0x3F fills the low six bits and the store flag 0x80 lies above them.
	/// So 0x80 | 0x3F = 0xBF, and masking with 0x3F gives the number back.
	/// </summary>
	public const byte cbSCENE_ACT_MAX_NUMBER = 0x3F;
	public const byte cbSCENE_ACT_STORAGE_DISABLED = 0x40;
	public const byte cbSCENE_ACT_STORAGE_ENABLED = 0x41;
	public const byte cbSCENE_ACT_STORE = 0x80;
	public const byte cbSCENE_IDLE = 0xFF;
	public const byte cbSCENE_LAST_VALUE = 0x0E;
	public const byte cbSCENE_STORAGE_ACT = 0x0C;
	public const byte cbSCENE_STORAGE_DISABLED = 0x00;
	/// <summary>
	/// The storage field is two bits. Disabled, takeover, selective and act (0x00, 0x04, 0x08,
	/// 0x0C) cover all four values under the mask.
	/// </summary>
	public const byte cbSCENE_STORAGE_MASK = 0x0C;
	public const byte cbSCENE_STORAGE_SELECTIVE = 0x08;
	public const byte cbSCENE_STORAGE_TAKEOVER = 0x04;
	public const byte cbSHUACT_CMD_LOCK = 0x01;
	public const byte cbSHUACT_CMD_MOVE = 0x00;
	public const byte cbSHUACT_CMD_ON_ALERT_MASK = 0x10;
	public const byte cbSHUACT_CMD_STOP = 0x01;
	public const byte cbSHUACT_INSTANCE_MAX = 0x01;
	public const byte cbSHUACT_SECURITY_FUNC_CYCLIC = 0x02;
	public const byte cbSHUACT_SECURITY_FUNC_DISABLED = 0x00;
	/// <summary>
	/// Disabled, static and cyclic are 0, 1 and 2 within the two-bit mask.
	/// </summary>
	public const byte cbSHUACT_SECURITY_FUNC_MASK = 0x03;
	public const byte cbSHUACT_SECURITY_FUNC_STATIC = 0x01;
	public const byte cbSHUACT_STEPPING_ENABLED = 0x08;
	public const byte cbSHUTTER_DIRECTION_MASK = 0x01;
	/// <summary>
	/// The shutter codes 0x20 to 0x25 carry cbFUNC_SHUTTER in their high nibble, so masking with
	/// cbFUNC_MASK gives 0x20 for each.
	/// </summary>
	public const byte cbSHUTTER_EIB_DOWN = 0x22;
	public const byte cbSHUTTER_EIB_IR_UP_DOWN = 0x25;
	public const byte cbSHUTTER_EIB_UP = 0x21;
	public const byte cbSHUTTER_EXT_2BUTTONS = 0x02;
	public const byte cbSHUTTER_EXT_DOUBLECLICK = 0x01;
	public const byte cbSHUTTER_FAIR_1BUTTON = 0x20;
	public const byte cbSHUTTER_FAIR_DOWN = 0x24;
	public const byte cbSHUTTER_FAIR_UP = 0x23;
	public const byte cbSTAND_BY = 0x00;
	public const byte cbSWACT_CMD_OFF = 0x00;
	public const byte cbSWACT_CMD_ON = 0x01;
	public const byte cbSWACT_INSTANCE_MAX = 0x02;
	public const byte cbSWACT_LOGIC_FUNC = 0xC0;
	public const byte cbSWACT_SEND_STATUS = 0x08;
	public const byte cbSWACT_SWITCH_FUNC = 0x01;
	public const byte cbSWACT_TURN_OFF_DELAY = 0x04;
	public const byte cbSWACT_TURN_ON_DELAY = 0x02;
	public const byte cbSWITCH_OFF = 0x02;
	public const byte cbSWITCH_OFF_ON = 0x04;
	public const byte cbSWITCH_ON = 0x01;
	public const byte cbSWITCH_ON_OFF = 0x03;
	public const byte cbSWITCH_TOGGLE = 0x00;
	public const ushort cwTIME_2BUTTONS_DELAY = 0x0064;
	public const ushort cwTIME_AUTO_STEP = 0x0032;
	public const ushort cwTIME_BUTTON_LONG = 0x0064;
	public const byte cbTIME_CAP_DISCHARGE = 0x04;
	public const byte cbTIME_CAP_LOAD = 0x28;
	public const ushort cwTIME_DIMACT_CHECK_VALUE = 0x0014;
	public const ushort cwTIME_DOUBLECLICK = 0x00C8;
	public const ushort cwTIME_IMMEDIATE = 0x0001;
	public const ushort cwTIME_IR_HOLD_TIMEOUT = 0x00C8;
	public const ushort cwTIME_IR_RELEASE_DELAY = 0x000C;
	public const ushort cwTIME_IR_SCENE_DELAY = 0x0028;
	public const ushort cwTIME_IR_SCENE_TIMEOUT = 0x0BB8;
	public const ushort cwTIME_IR_TOGGLE_LOCK = 0x0014;
	public const ushort cwTIME_KEY_TIMEOUT = 0x00C8;
	public const ushort cwTIME_NOM_TEMP_REFRESH = 0x0064;
	public const ushort cwTIME_NOM_TEMP_TIMEOUT = 0x0258;
	public const ushort cwTIME_SCENE_ACT_PROGRAM = 0x0258;
	/// <summary>
	/// The names that carry a unit put the scale at 5 ms per count: 0x0005 is 25 ms and 0x0014,
	/// which is 20 counts, is 100 ms.
	/// </summary>
	public const ushort cwTIME_SCENE_DELAY_100MS = 0x0014;
	public const ushort cwTIME_SCENE_DELAY_25MS = 0x0005;
	public const ushort cwTIME_SCENE_DELAY_50MS = 0x000A;
	public const ushort cwTIME_SCENE_DELAY_75MS = 0x000F;
	public const ushort cwTIME_SCENE_DELETE = 0x03E8;
	public const ushort cwTIME_SCENE_DELETE_SELECTIVE = 0x0320;
	public const ushort cwTIME_SCENE_PROGRAM = 0x01F4;
	public const ushort cwTIME_SCENE_STORE_SELECTIVE = 0x0258;
	public const ushort cwTIME_SCENE_STORE_TAKEOVER = 0x0320;
	public const ushort cwTIME_SCENE_TIMEOUT = 0xbb80;
	public const ushort cwTIME_SET_TIME = 0x03E8;
	public const ushort cwTIME_SET_TIMEOUT = 0x1770;
	/// <summary>
	/// 0x0028 is 40 counts, and 40 × 5 ms is 200 ms. Each further 100 ms adds 20 counts, up to
	/// 0x00B4 = 180 for 900 ms.
	/// </summary>
	public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_200MS = 0x0028;
	public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_300MS = 0x003C;
	public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_400MS = 0x0050;
	public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_500MS = 0x0064;
	public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_600MS = 0x0078;
	public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_700MS = 0x008C;
	public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_800MS = 0x00A0;
	public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_900MS = 0x00B4;
	/// <summary>
	/// These counts exceed the ushort maximum of 65535, so they are 32-bit. 1 minute is 0x2EE0 =
	/// 12000 counts × 5 ms, and 10 minutes is 120000 counts. The security and turn-off tables share
	/// equal values for equal minutes.
	/// </summary>
	public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_10MIN = 0x0001D4C0;
	public const int csdwTIME_SHUACT_SECURITY_INTERVAL_15MIN = 0x0002BF20;
	public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_1MIN = 0x00002EE0;
	public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_2MIN = 0x00005DC0;
	public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_3MIN = 0x00008CA0;
	public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_5MIN = 0x0000EA60;
	public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_7MIN = 0x00014820;
	public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_10MIN = 0x0001D4C0;
	public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_1MIN = 0x00002EE0;
	public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_20MIN = 0x0003A980;
	public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_2MIN = 0x00005DC0;
	public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_30MIN = 0x00057E40;
	public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_3MIN = 0x00008CA0;
	public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_5MIN = 0x0000EA60;
	public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_60MIN = 0x000AFC80;
	public const ushort cwTIME_STOP_TIMER = 0x0000;
	public const ushort cwTIME_TEMP_MEASURE_INTERVAL = 0x07D0;
	public const ushort cwTIME_TEMP_REFRESH = 0x00C8;
	public const ushort cwTIME_TIME_REFRESH = 0x00C8;
	public const byte cbTIME_TIME_SET_REFRESH = 0x64;
	public const ushort cwTIME_VIEW_SW_REV = 0x0190;
	public const byte cbTMODE_OFF = 0x10;
	public const byte cbTWO = 0x02;
  }
}
