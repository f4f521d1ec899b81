/*
 * Holds compile-time constants for the thermostat definitions: bit masks with the field values
 * they select, command and object codes, and durations. Many unrelated names share a value, so a
 * raw number only has meaning within its own group. Because these are const, their values are
 * copied into calling code at compile time, so changing one means rebuilding every caller.
 */
namespace VisualStateInterface.Definitions.Thermostat
{
    /// <remarks>
    /// This class has been automatically generated. Do not manually change.
    /// </remarks>
    public class Constants
    {

        public const byte cbBUTTON_2_NOT_PUSHED = 0;
        public const byte cbBUTTON_2_PUSHED = 1;
        /// <summary>
        /// Command values overlap. 0 is shared by UP, STOP, LOCK, OFF and REDUCTION, and 1 by
        /// DARKER, DOWN and ON, so a received command byte can only be read in the context of the
        /// command group it belongs to.
        /// </summary>
        public const byte cbCMD_BRIGHTER = 9;
        public const byte cbCMD_CALL_NOT_PENDING = 0;
        public const byte cbCMD_CALL_PENDING = 1;
        public const byte cbCMD_DARKER = 1;
        public const byte cbCMD_DOWN = 1;
        public const byte cbCMD_LOCK = 0;
        public const byte cbCMD_OFF = 0;
        public const byte cbCMD_ON = 1;
        public const byte cbCMD_REDUCTION = 0;
        public const byte cbCMD_STOP = 0;
        public const byte cbCMD_UP = 0;
        public const byte cbCOMFORT = 1;
        public const byte cbDIMACT_ACTIVITY_TERMINATED = 0;
        /// <summary>
        /// The dimming actuator command codes run from 0 to 8 with no gaps, one value per command.
        /// </summary>
        public const byte cbDIMACT_CMD_OFF = 0;
        public const byte cbDIMACT_CMD_ON = 1;
        public const byte cbDIMACT_CMD_START_DIMMING = 2;
        public const byte cbDIMACT_CMD_STOP_DIMMING = 3;
        public const byte cbDIMACT_CMD_TURN_OFF = 4;
        public const byte cbDIMACT_CMD_TURN_ON = 5;
        public const byte cbDIMACT_CMD_TURN_ON_MIN = 6;
        public const byte cbDIMACT_CMD_VALUE_DIMMING = 7;
        public const byte cbDIMACT_CMD_VALUE_JUMP = 8;
        /// <summary>
        /// The direction mask (8) and the step mask (7) split the low nibble of a control byte. For
        /// example, 11 &amp; 8 = 8, which equals CONTROL_UP, and 11 &amp; 7 = 3 gives the step. A
        /// byte of 0 reads as CONTROL_DOWN and CONTROL_STOP at once, since both are 0.
        /// </summary>
        public const byte cbDIMACT_CONTROL_DIRECTION_MASK = 8;
        public const byte cbDIMACT_CONTROL_DOWN = 0;
        public const byte cbDIMACT_CONTROL_STEP_MASK = 7;
        public const byte cbDIMACT_CONTROL_STOP = 0;
        public const byte cbDIMACT_CONTROL_UP = 8;
        public const byte cbDIMACT_FADING_OUT = 1;
        public const byte cbDIMACT_INSTANCE_MAX = 1;
        /// <summary>
        /// Brightness runs from 1 to 255, so 0 is outside this range.
        /// </summary>
        public const byte cbDIMACT_MAX_BRIGHTNESS = 255;
        public const byte cbDIMACT_MIN_BRIGHTNESS = 1;
        public const byte cbDIMACT_SEND_NO_OBJECT = 0;
        /// <summary>
        /// The 1-bit status mask 48 is SEND_SWITCH_OBJECT (16) | SEND_STATUS_OBJECT (32).
        /// SEND_STATUS_8BIT (64) is a separate bit.
        /// </summary>
        public const byte cbDIMACT_SEND_STATUS_1BIT_MASK = 48;
        public const byte cbDIMACT_SEND_STATUS_8BIT = 64;
        public const byte cbDIMACT_SEND_STATUS_OBJECT = 32;
        public const byte cbDIMACT_SEND_SWITCH_OBJECT = 16;
        public const byte cbDIMACT_TAKE_OVER_ALWAYS = 0;
        /// <summary>
        /// The mask 4 tests one bit. When that bit is clear, the value equals TAKE_OVER_ALWAYS (0).
        /// </summary>
        public const byte cbDIMACT_TAKE_OVER_MASK = 4;
        public const byte cbDIMACT_TURN_ON_LAST_VALUE = 2;
        public const byte cbDIMACT_VALUE_DIM = 8;
        /// <summary>
        /// The goto mask 8 selects VALUE_DIM (8) or VALUE_JUMP (0).
        /// </summary>
        public const byte cbDIMACT_VALUE_GOTO_MASK = 8;
        public const byte cbDIMACT_VALUE_JUMP = 0;
        /// <summary>
        /// The dimmer codes 16, 17 and 18 all have the upper nibble 16, which equals cbFUNC_DIMMER.
        /// The mask 15 yields 0, 1 and 2 for them.
        /// </summary>
        public const byte cbDIMMER_1BUTTON = 16;
        public const byte cbDIMMER_DIRECTION_MASK = 15;
        public const byte cbDIMMER_OFF = 18;
        public const byte cbDIMMER_ON = 17;
        public const byte cbEIGHT = 8;
        public const byte cbFOUR = 4;
        public const byte cbFUNC_DIMMER = 16;
        public const byte cbFUNC_DIMMER_ACTUATOR = 16;
        public const byte cbFUNC_DISPLAY_BUTTON = 240;
        /// <summary>
        /// Every FUNC value is a multiple of 16, so code &amp; 240 recovers it. For example, 35
        /// &amp; 240 = 32, which is cbFUNC_SHUTTER.
        /// </summary>
        public const byte cbFUNC_MASK = 240;
        public const byte cbFUNC_SCENE = 48;
        public const byte cbFUNC_SCENE_ACT = 64;
        public const byte cbFUNC_SHUTTER = 32;
        public const byte cbFUNC_SHUTTER_ACTUATOR = 32;
        public const byte cbFUNC_SWITCH = 0;
        public const byte cbFUNC_SWITCH_ACTUATOR = 0;
        public const byte cbFUNC_VALUE = 80;
        public const byte cbHEAT_FREEZE_PROT = 4;
        public const byte cbIR_1BUTTON = 1;
        public const byte cbIR_2BUTTON_DOWN = 2;
        public const byte cbIR_2BUTTON_UP = 3;
        public const ushort cwIR_NOT_LOCKED = 0;
        public const byte cbIR_SCENE_FUNC_RESTORE = 2;
        public const byte cbIR_SCENE_FUNC_SET = 1;
        public const byte cbLED_ALWAYS_OFF = 0;
        public const byte cbLED_ALWAYS_ON = 1;
        public const byte cbLED_BRIGHTNESS_DISABLED = 0;
        public const byte cbLED_BRIGHTNESS_INSTANCE_MAX = 1;
        /// <summary>
        /// MASK1 (3) covers two low bits, and MASK2 (1) only the lowest one.
        /// </summary>
        public const byte cbLED_BRIGHTNESS_MASK1 = 3;
        public const byte cbLED_BRIGHTNESS_MASK2 = 1;
        public const byte cbLED_BRIGHTNESS_NORMAL = 0;
        public const byte cbLED_BRIGHTNESS_REDUCED = 1;
        public const byte cbLED_COLOR_BLUE = 2;
        public const byte cbLED_COLOR_GREEN = 1;
        public const byte cbLED_COLOR_LOCKED = 2;
        public const byte cbLED_COLOR_NORMAL = 0;
        public const byte cbLED_COLOR_OVERRIDDEN = 1;
        public const byte cbLED_COLOR_RED = 0;
        public const byte cbLED_FLASHING_DISABLED = 0;
        public const byte cbLED_FLASHING_FAST = 2;
        public const byte cbLED_FLASHING_SEQUENCE = 3;
        public const byte cbLED_FLASHING_SLOW = 1;
        /// <summary>
        /// The mask 7 covers the LED function values 0 through 4, from LED_OFF to LED_ON_OFF.
        /// </summary>
        public const byte cbLED_FUNC_MASK = 7;
        public const byte cbLED_INDICATION_MASK = 16;
        public const byte cbLED_INDICATION_OVERRIDE_MASK = 64;
        public const byte cbLED_OFF = 0;
        public const byte cbLED_ON = 1;
        public const byte cbLED_ON_OFF = 4;
        /// <summary>
        /// OVERRIDEABLE and OVERRIDE_MASK are both 8, so the same bit is used for testing and
        /// setting.
        /// </summary>
        public const byte cbLED_OVERRIDEABLE = 8;
        public const byte cbLED_OVERRIDE_MASK = 8;
        public const byte cbLED_STATE_EXTERNAL = 3;
        public const byte cbLED_STATE_INTERNAL = 2;
        public const byte cbLOCK_DISABLED = 0;
        /// <summary>
        /// The freeze mask 12 selects HOLD (0), ON (4) or OFF (8).
        /// </summary>
        public const byte cbLOCK_FREEZE_MASK = 12;
        public const byte cbLOCK_HOLD_FREEZE = 0;
        public const byte cbLOCK_LED_INDICATION = 16;
        /// <summary>
        /// The LED mask 48 contains LOCK_LED_INDICATION (16) as one of its two bits.
        /// </summary>
        public const byte cbLOCK_LED_MASK = 48;
        public const byte cbLOCK_MODE_MASK1 = 3;
        public const byte cbLOCK_MODE_MASK2 = 1;
        public const byte cbLOCK_OFF_FREEZE = 8;
        public const byte cbLOCK_ON_FREEZE = 4;
        public const byte cbNIGHT = 2;
        public const byte cbOBJECT_2BUTTONS = 3;
        /// <summary>
        /// The object numbers 26 to 30 are reused across the dimming, switching and shutter
        /// actuators. For example, 28 is DIMACT_8BIT, SHUACT_SECURITY and SWACT_LOGIC.
        /// </summary>
        public const byte cbOBJECT_DIMACT_1BIT = 26;
        public const byte cbOBJECT_DIMACT_1BIT_STATUS = 30;
        public const byte cbOBJECT_DIMACT_4BIT = 27;
        public const byte cbOBJECT_DIMACT_8BIT = 28;
        public const byte cbOBJECT_DIMACT_8BIT_STATUS = 29;
        public const byte cbOBJECT_DIMMER_1BIT = 0;
        public const byte cbOBJECT_DIMMER_4BIT = 1;
        public const byte cbOBJECT_DOUBLECLICK = 4;
        public const byte cbOBJECT_LED = 2;
        public const byte cbOBJECT_LED_BRIGHTNESS = 25;
        public const byte cbOBJECT_LOCK = 24;
        public const byte cbOBJECT_SCENE = 0;
        public const byte cbOBJECT_SCENE_ACT = 0;
        /// <summary>
        /// This constant is an sbyte, not a byte. Comparing it with a byte promotes both to int, so
        /// 26 still matches.
        /// </summary>
        public const sbyte csbOBJECT_SHUACT_MOVE = 26;
        public const byte cbOBJECT_SHUACT_SECURITY = 28;
        public const byte cbOBJECT_SHUACT_STEP = 27;
        public const byte cbOBJECT_SHUTTER_MOVE = 0;
        public const byte cbOBJECT_SHUTTER_STEP = 1;
        public const byte cbOBJECT_SWACT_LOGIC = 28;
        public const byte cbOBJECT_SWACT_STATUS = 29;
        public const byte cbOBJECT_SWACT_SWITCH = 26;
        public const byte cbOBJECT_SWITCH = 0;
        public const byte cbOBJECT_VALUE = 0;
        /// <summary>
        /// Off is false and on is true, so these constants tell on from off.
        /// </summary>
        public const bool cboOFF = false;
        public const bool cboON = true;
        public const byte cbONE = 1;
        public const byte cbPARTY = 9;
        public const byte cbSCENE_1ST_ACCESS = 0;
        public const byte cbSCENE_2ND_ACCESS = 1;
        public const byte cbSCENE_ACT_CALL = 0;
        /// <summary>
        /// A scene number fits in the low six bits (at most 63), and STORE (128) is a separate bit.
        /// For example, 128 | 5 = 133, and 133 &amp; 63 gives back 5. STORAGE_ENABLED is 64 + 1.
        /// </summary>
        public const byte cbSCENE_ACT_MAX_NUMBER = 63;
        public const byte cbSCENE_ACT_STORAGE_DISABLED = 64;
        public const byte cbSCENE_ACT_STORAGE_ENABLED = 65;
        public const byte cbSCENE_ACT_STORE = 128;
        /// <summary>
        /// The value 255 has all bits set.
        /// </summary>
        public const byte cbSCENE_IDLE = 255;
        public const byte cbSCENE_LAST_VALUE = 14;
        public const byte cbSCENE_STORAGE_ACT = 12;
        public const byte cbSCENE_STORAGE_DISABLED = 0;
        /// <summary>
        /// The storage mask 12 selects DISABLED (0), TAKEOVER (4), SELECTIVE (8) or ACT (12).
        /// </summary>
        public const byte cbSCENE_STORAGE_MASK = 12;
        public const byte cbSCENE_STORAGE_SELECTIVE = 8;
        public const byte cbSCENE_STORAGE_TAKEOVER = 4;
        public const byte cbSHUACT_CMD_LOCK = 1;
        public const byte cbSHUACT_CMD_MOVE = 0;
        public const byte cbSHUACT_CMD_ON_ALERT_MASK = 16;
        public const byte cbSHUACT_CMD_STOP = 1;
        public const byte cbSHUACT_INSTANCE_MAX = 1;
        public const byte cbSHUACT_SECURITY_FUNC_CYCLIC = 2;
        public const byte cbSHUACT_SECURITY_FUNC_DISABLED = 0;
        /// <summary>
        /// The mask 3 selects DISABLED (0), STATIC (1) or CYCLIC (2).
        /// </summary>
        public const byte cbSHUACT_SECURITY_FUNC_MASK = 3;
        public const byte cbSHUACT_SECURITY_FUNC_STATIC = 1;
        public const byte cbSHUACT_STEPPING_ENABLED = 8;
        /// <summary>
        /// For the shutter codes, bit 0 separates the two directions: 33 &amp; 1 = 1 and 34 &amp; 1
        /// = 0, and likewise 35 &amp; 1 = 1 and 36 &amp; 1 = 0.
        /// </summary>
        public const byte cbSHUTTER_DIRECTION_MASK = 1;
        public const byte cbSHUTTER_EIB_DOWN = 34;
        public const byte cbSHUTTER_EIB_IR_UP_DOWN = 37;
        public const byte cbSHUTTER_EIB_UP = 33;
        public const byte cbSHUTTER_EXT_2BUTTONS = 2;
        public const byte cbSHUTTER_EXT_DOUBLECLICK = 1;
        /// <summary>
        /// The shutter codes 32 to 37 all lie under cbFUNC_SHUTTER (32) in the upper nibble.
        /// </summary>
        public const byte cbSHUTTER_FAIR_1BUTTON = 32;
        public const byte cbSHUTTER_FAIR_DOWN = 36;
        public const byte cbSHUTTER_FAIR_UP = 35;
        public const byte cbSTAND_BY = 0;
        public const byte cbSWACT_CMD_OFF = 0;
        public const byte cbSWACT_CMD_ON = 1;
        public const byte cbSWACT_INSTANCE_MAX = 2;
        /// <summary>
        /// SWITCH_FUNC (1), TURN_ON_DELAY (2), TURN_OFF_DELAY (4) and SEND_STATUS (8) are distinct
        /// bits and can be combined, for example 1 | 2 | 8 = 11. LOGIC_FUNC (192) occupies the top
        /// two bits.
        /// </summary>
        public const byte cbSWACT_LOGIC_FUNC = 192;
        public const byte cbSWACT_SEND_STATUS = 8;
        public const byte cbSWACT_SWITCH_FUNC = 1;
        public const byte cbSWACT_TURN_OFF_DELAY = 4;
        public const byte cbSWACT_TURN_ON_DELAY = 2;
        /// <summary>
        /// The switch modes run from 0 to 4 with no gaps.
        /// </summary>
        public const byte cbSWITCH_OFF = 2;
        public const byte cbSWITCH_OFF_ON = 4;
        public const byte cbSWITCH_ON = 1;
        public const byte cbSWITCH_ON_OFF = 3;
        public const byte cbSWITCH_TOGGLE = 0;
        public const ushort cwTIME_2BUTTONS_DELAY = 100;
        public const ushort cwTIME_AUTO_STEP = 50;
        public const ushort cwTIME_BUTTON_LONG = 100;
        public const byte cbTIME_CAP_DISCHARGE = 4;
        public const byte cbTIME_CAP_LOAD = 40;
        public const ushort cwTIME_DIMACT_CHECK_VALUE = 20;
        public const ushort cwTIME_DOUBLECLICK = 200;
        public const ushort cwTIME_IMMEDIATE = 1;
        public const ushort cwTIME_IR_HOLD_TIMEOUT = 200;
        public const ushort cwTIME_IR_RELEASE_DELAY = 12;
        public const ushort cwTIME_IR_SCENE_DELAY = 40;
        public const ushort cwTIME_IR_SCENE_TIMEOUT = 3000;
        public const ushort cwTIME_IR_TOGGLE_LOCK = 20;
        public const ushort cwTIME_KEY_TIMEOUT = 200;
        public const ushort cwTIME_NOM_TEMP_REFRESH = 100;
        public const ushort cwTIME_NOM_TEMP_TIMEOUT = 600;
        public const ushort cwTIME_SCENE_ACT_PROGRAM = 600;
        /// <summary>
        /// Each value here is one fifth of the milliseconds in its name: 25 ms is 5, 50 ms is 10,
        /// 75 ms is 15 and 100 ms is 20.
        /// </summary>
        public const ushort cwTIME_SCENE_DELAY_100MS = 20;
        public const ushort cwTIME_SCENE_DELAY_25MS = 5;
        public const ushort cwTIME_SCENE_DELAY_50MS = 10;
        public const ushort cwTIME_SCENE_DELAY_75MS = 15;
        public const ushort cwTIME_SCENE_DELETE = 1000;
        public const ushort cwTIME_SCENE_DELETE_SELECTIVE = 800;
        public const ushort cwTIME_SCENE_PROGRAM = 500;
        public const ushort cwTIME_SCENE_STORE_SELECTIVE = 600;
        public const ushort cwTIME_SCENE_STORE_TAKEOVER = 800;
        /// <summary>
        /// The value 48000 still fits a ushort, whose maximum is 65535. The larger durations below
        /// are declared as uint or int.
        /// </summary>
        public const ushort cwTIME_SCENE_TIMEOUT = 48000;
        public const ushort cwTIME_SET_TIME = 1000;
        public const ushort cwTIME_SET_TIMEOUT = 6000;
        /// <summary>
        /// The dead-time values follow the same one-fifth ratio, for example 200 ms is 40 and 900
        /// ms is 180.
        /// </summary>
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_200MS = 40;
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_300MS = 60;
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_400MS = 80;
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_500MS = 100;
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_600MS = 120;
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_700MS = 140;
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_800MS = 160;
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_900MS = 180;
        /// <summary>
        /// The same ratio holds here: 10 minutes is 600000 ms, which gives 120000. The 15-minute
        /// value is declared as int rather than uint.
        /// </summary>
        public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_10MIN = 120000;
        public const int csdwTIME_SHUACT_SECURITY_INTERVAL_15MIN = 180000;
        public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_1MIN = 12000;
        public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_2MIN = 24000;
        public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_3MIN = 36000;
        public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_5MIN = 60000;
        public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_7MIN = 84000;
        /// <summary>
        /// For example, 60 minutes is 3600000 ms, and one fifth of that gives 720000.
        /// </summary>
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_10MIN = 120000;
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_1MIN = 12000;
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_20MIN = 240000;
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_2MIN = 24000;
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_30MIN = 360000;
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_3MIN = 36000;
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_5MIN = 60000;
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_60MIN = 720000;
        /// <summary>
        /// Zero is the value that stops a timer.
        /// </summary>
        public const ushort cwTIME_STOP_TIMER = 0;
        public const ushort cwTIME_TEMP_MEASURE_INTERVAL = 2000;
        public const ushort cwTIME_TEMP_REFRESH = 200;
        public const ushort cwTIME_TIME_REFRESH = 200;
        public const byte cbTIME_TIME_SET_REFRESH = 100;
        public const ushort cwTIME_VIEW_SW_REV = 400;
        public const byte cbTMODE_OFF = 16;
        public const byte cbTWO = 2;

    }
}
