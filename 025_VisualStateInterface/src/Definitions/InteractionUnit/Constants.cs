using System;

namespace VisualStateInterface.Definitions.InteractionUnit
{
    public class Constants
    {
        /// <summary>
        /// Several constants below share a value in different contexts, for example cbCMD_LOCK,
        /// cbCMD_OFF, cbCMD_STOP and cbCMD_UP are all 0, so compare a value only against constants
        /// of its own group.
        /// </summary>
        public const byte cbCMD_LOCK = 0;

            // Push button state definitions used by source code
        public const byte cbBUTTON_2_NOT_PUSHED = 0;
        public const byte cbBUTTON_2_PUSHED = 1;

            // Call pending state definitions used by source code
        public const byte cbCMD_CALL_NOT_PENDING = 0;
        public const byte cbCMD_CALL_PENDING = 1;

            // Dimming command definitions used by source code
        public const byte cbCMD_BRIGHTER = 9;
        public const byte cbCMD_DARKER = 1;

            // Signal H2 command types for shutters
        public const byte cbCMD_DOWN = 1;

            // Signal H2 definitions used by state machine
        public const byte cbCMD_OFF = 0;
        public const byte cbCMD_ON = 1;

            // Command definitions used by source code
        public const byte cbCMD_REDUCTION = 0;
        public const byte cbCMD_STOP = 0;

        public const byte cbCMD_UP = 0;

            // Control definitions for dimming actuator
        public const byte cbDIMACT_ACTIVITY_TERMINATED = 0;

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
        /// A dimming control byte splits into bit 8 for direction (cbDIMACT_CONTROL_UP or
        /// cbDIMACT_CONTROL_DOWN) and the low three bits for step size; 9 gives up with step 1, and
        /// 1 gives down with step 1.
        /// </summary>
        public const byte cbDIMACT_CONTROL_DIRECTION_MASK = 8;
        public const byte cbDIMACT_CONTROL_DOWN = 0;
        public const byte cbDIMACT_CONTROL_STEP_MASK = 7;
        public const byte cbDIMACT_CONTROL_STOP = 0;
        public const byte cbDIMACT_CONTROL_UP = 8;
        public const byte cbDIMACT_FADING_OUT = 1;
        public const byte cbDIMACT_INSTANCE_MAX = 1;
        public const byte cbDIMACT_MAX_BRIGHTNESS = 255;
        public const byte cbDIMACT_MIN_BRIGHTNESS = 1;

            // Status code definitions for dimming actuator
        public const byte cbDIMACT_SEND_NO_OBJECT = 0;

        /// <summary>
        /// The value 48 equals the switch object flag 16 plus the status object flag 32, so one
        /// mask tests both 1 bit send options.
        /// </summary>
        public const byte cbDIMACT_SEND_STATUS_1BIT_MASK = 48;
        public const byte cbDIMACT_SEND_STATUS_8BIT = 64;
        public const byte cbDIMACT_SEND_STATUS_OBJECT = 32;
        public const byte cbDIMACT_SEND_SWITCH_OBJECT = 16;
        public const byte cbDIMACT_TAKE_OVER_ALWAYS = 0;
        /// <summary>
        /// The take over, turn on last value and jump or dim options share one byte with the send
        /// flags, using bits 4, 2 and 8 so they don't overlap.
        /// </summary>
        public const byte cbDIMACT_TAKE_OVER_MASK = 4;
        public const byte cbDIMACT_TURN_ON_LAST_VALUE = 2;
        public const byte cbDIMACT_VALUE_DIM = 8;
        public const byte cbDIMACT_VALUE_GOTO_MASK = 8;
        public const byte cbDIMACT_VALUE_JUMP = 0;

            // Device type definitions used by source code
        public const byte cbDIMMER_1BUTTON = 0x10;

        /// <summary>
        /// Masks the low nibble of a dimmer device type; for example 18 and 15 gives 2, which
        /// separates off from on (1).
        /// </summary>
        public const byte cbDIMMER_DIRECTION_MASK = 15;
        public const byte cbDIMMER_OFF = 18;
        public const byte cbDIMMER_ON = 17;

            // Function mode definitions used by source code
        public const byte cbFUNC_DIMMER = 16;

            /* Configuration actuators */
        public const byte cbFUNC_DIMMER_ACTUATOR = 16;

        /// <summary>
        /// The high nibble selects the button function (0, 16, 32, 48, 64, 80), and the low nibble
        /// is left for the variant, for example cbDIMMER_ON 17 is 16 plus 1.
        /// </summary>
        public const byte cbFUNC_MASK = 240;
        public const byte cbFUNC_SCENE = 48;
        public const byte cbFUNC_SCENE_ACT = 64;
        public const byte cbFUNC_SHUTTER = 32;

            /* Configuration actuators */
        public const byte cbFUNC_SHUTTER_ACTUATOR = 32;

        public const byte cbFUNC_SWITCH = 0;

            /* Configuration actuators */
        public const byte cbFUNC_SWITCH_ACTUATOR = 0;

        public const byte cbFUNC_VALUE = 80;

            // Device type definitions used by source code
        public const byte cbIR_1BUTTON = 1;

        public const byte cbIR_2BUTTON_DOWN = 2;
        public const byte cbIR_2BUTTON_UP = 3;

            // Locking identifier definitions used by state machine
        public const ushort cwIR_NOT_LOCKED = 0x0000;

            // Scene function codes used by source code
        public const byte cbIR_SCENE_FUNC_RESTORE = 2;

        public const byte cbIR_SCENE_FUNC_SET = 1;

            // LED state definitions used by source code
        public const byte cbLED_ALWAYS_OFF = 0;

        public const byte cbLED_ALWAYS_ON = 1;

            // LED actuator: LED brightness definitions
        public const byte cbLED_BRIGHTNESS_DISABLED = 0x00;

        public const byte cbLED_BRIGHTNESS_INSTANCE_MAX = 1;
        /// <summary>
        /// The brightness and lock mode use two masks, where MASK1 (3) selects the two bit field
        /// and MASK2 (1) selects its lowest bit.
        /// </summary>
        public const byte cbLED_BRIGHTNESS_MASK1 = 3;
        public const byte cbLED_BRIGHTNESS_MASK2 = 1;
        public const byte cbLED_BRIGHTNESS_NORMAL = 0;
        public const byte cbLED_BRIGHTNESS_REDUCED = 1;
        public const byte cbLED_COLOR_BLUE = 2;
        public const byte cbLED_COLOR_GREEN = 1;
        public const byte cbLED_COLOR_LOCKED = 2;
        public const byte cbLED_COLOR_NORMAL = 0x00;

            // LED actuator: LED color definitions
        public const byte cbLED_COLOR_OVERRIDDEN = 1;

        public const byte cbLED_COLOR_RED = 0;
        public const byte cbLED_FLASHING_DISABLED = 0;
        public const byte cbLED_FLASHING_FAST = 2;
        public const byte cbLED_FLASHING_SEQUENCE = 3;
        public const byte cbLED_FLASHING_SLOW = 1;

            // LED actuator: LED flashing definitions
        public const byte cbLED_FUNC_MASK = 7;

        public const byte cbLED_INDICATION_MASK = 16;
        public const byte cbLED_INDICATION_OVERRIDE_MASK = 64;

            // Switch state definitions used by source code
        public const byte cbLED_OFF = 0;

        public const byte cbLED_ON = 1;
        public const byte cbLED_ON_OFF = 4;
        public const byte cbLED_OVERRIDEABLE = 8;
        public const byte cbLED_OVERRIDE_MASK = 8;
        public const byte cbLED_STATE_EXTERNAL = 3;
        public const byte cbLED_STATE_INTERNAL = 2;

            // Lock state machine behavior definition used by state machine
        public const byte cbLOCK_DISABLED = 0x00;

        /// <summary>
        /// The freeze options use bits 4 and 8 (12), and LED indication uses bits 16 and 32 (48),
        /// so both fit in one lock configuration byte next to the mode bits 0 to 1.
        /// </summary>
        public const byte cbLOCK_FREEZE_MASK = 12;
        public const byte cbLOCK_HOLD_FREEZE = 0;

            // Lock LED indication definitions used by state machine
        public const byte cbLOCK_LED_INDICATION = 16;

        public const byte cbLOCK_LED_MASK = 48;
        public const byte cbLOCK_MODE_MASK1 = 3;
        public const byte cbLOCK_MODE_MASK2 = 1;
        public const byte cbLOCK_OFF_FREEZE = 8;
        public const byte cbLOCK_ON_FREEZE = 4;
        public const byte cbMEMORY_BANK_SIZE_F2 = 32;

            // IO channel number definition used by source code
        public const byte cbOBJECT_2BUTTONS = 3;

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

            // Actuator Communication Object Numbers used by source code
        public const byte cbOBJECT_SCENE = 0;

        public const byte cbOBJECT_SCENE_ACT = 0;

        /// <summary>
        /// This one constant is signed, so wherever it is mixed with the byte object numbers, a
        /// cast is needed.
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

            // Scene number definitions used by source code
        public const byte cbSCENE_1ST_ACCESS = 0;

        public const byte cbSCENE_2ND_ACCESS = 1;
        public const byte cbSCENE_ACT_CALL = 0;
        /// <summary>
        /// Actuator scene numbers run from 0 to 63; adding cbSCENE_ACT_STORE (0x80) marks a store
        /// request, for example scene 5 becomes 0x85.
        /// </summary>
        public const byte cbSCENE_ACT_MAX_NUMBER = 0x3f;
        public const byte cbSCENE_ACT_STORAGE_DISABLED = 64;
        public const byte cbSCENE_ACT_STORAGE_ENABLED = 65;
        public const byte cbSCENE_ACT_STORE = 0x80;
        /// <summary>
        /// The value 255 is outside every valid scene number, so it marks that no scene is active.
        /// </summary>
        public const byte cbSCENE_IDLE = 255;
        public const byte cbSCENE_LAST_VALUE = 14;
        public const byte cbSCENE_STORAGE_ACT = 12;

            // Scene storage definitions used by source code
        public const byte cbSCENE_STORAGE_DISABLED = 0x00;

        /// <summary>
        /// The storage mode uses bits 4 and 8, so disabled (0), take over (4) and selective (8) can
        /// be told apart with a mask of 12.
        /// </summary>
        public const byte cbSCENE_STORAGE_MASK = 12;
        public const byte cbSCENE_STORAGE_SELECTIVE = 8;
        public const byte cbSCENE_STORAGE_TAKEOVER = 4;
        public const byte cbSHUACT_CMD_LOCK = 1;
        public const byte cbSHUACT_CMD_MOVE = 0;

            // Control defintions for shutter actuators
        public const byte cbSHUACT_CMD_ON_ALERT_MASK = 16;

        public const byte cbSHUACT_CMD_STOP = 1;
        public const byte cbSHUACT_INSTANCE_MAX = 1;
        public const byte cbSHUACT_SECURITY_FUNC_CYCLIC = 2;
        public const byte cbSHUACT_SECURITY_FUNC_DISABLED = 0;
        public const byte cbSHUACT_SECURITY_FUNC_MASK = 3;
        public const byte cbSHUACT_SECURITY_FUNC_STATIC = 1;
        public const byte cbSHUACT_STEPPING_ENABLED = 8;

            // Shutter command byte coding in shutter movement function
        public const byte cbSHUTTER_DIRECTION_MASK = 1;

        public const byte cbSHUTTER_EIB_DOWN = 34;
        public const byte cbSHUTTER_EIB_IR_UP_DOWN = 37;
        public const byte cbSHUTTER_EIB_UP = 33;

            // External input configuration for shutters
        public const byte cbSHUTTER_EXT_2BUTTONS = 2;

        public const byte cbSHUTTER_EXT_DISABLED = 0;
        public const byte cbSHUTTER_EXT_DOUBLECLICK = 1;
        public const byte cbSHUTTER_FAIR_1BUTTON = 32;
        public const byte cbSHUTTER_FAIR_DOWN = 36;
        public const byte cbSHUTTER_FAIR_UP = 35;
        public const byte cbSWACT_CMD_OFF = 0;
        public const byte cbSWACT_CMD_ON = 1;
        public const byte cbSWACT_INSTANCE_MAX = 2;
        /// <summary>
        /// 192 covers the two top bits, which hold the logic function, while bits 1, 2, 4 and 8 are
        /// the switch and delay flags.
        /// </summary>
        public const byte cbSWACT_LOGIC_FUNC = 192;
        public const byte cbSWACT_SEND_STATUS = 8;
        public const byte cbSWACT_SWITCH_FUNC = 1;
        public const byte cbSWACT_TURN_OFF_DELAY = 4;
        public const byte cbSWACT_TURN_ON_DELAY = 2;

        /* Switch to switch-off definition */
        public const byte cbSWITCH_OFF = 2;
        public const byte cbSWITCH_OFF_ON = 4;

            /* Switch-on definition */
        public const byte cbSWITCH_ON = 1;

        public const byte cbSWITCH_ON_OFF = 3;
            // Switch mode definitions used by source code
        public const byte cbSWITCH_TOGGLE = 0;

            // Tick time definitions used by state machine
        public const ushort cwTIME_2BUTTONS_DELAY = 100; /* in [ms] */

        public const ushort cwTIME_BUTTON_LONG = 100; /* in [100 ms] */

        public const ushort cwTIME_DIMACT_CHECK_VALUE = 20; /* in [10 ms] */

        public const ushort cwTIME_DOUBLECLICK = 200; /* in [5 ms] */
        public const ushort cwTIME_IMMEDIATE = 1;
        public const ushort cwTIME_IR_HOLD_TIMEOUT = 200; /* in [100 ms] */

            /* Times for infrared remote state machine */
        public const ushort cwTIME_IR_RELEASE_DELAY = 12; /* in [10 ms] */

        public const ushort cwTIME_IR_SCENE_DELAY = 60; /* in [10 ms] */
        /// <summary>
        /// At 10 ms per count, 3000 counts give 30 s.
        /// </summary>
        public const ushort cwTIME_IR_SCENE_TIMEOUT = 3000; /* in [10 ms] */
        public const ushort cwTIME_IR_TOGGLE_LOCK = 20; /* in [10 ms] */
        public const ushort cwTIME_SCENE_ACT_PROGRAM = 600; /* in [100 ms] */
        public const ushort cwTIME_SCENE_DELAY_25MS = 5; /* in [5 ms] */
        public const ushort cwTIME_SCENE_DELAY_50MS = 10; /* in [5 ms] */
        public const ushort cwTIME_SCENE_DELAY_75MS = 15; /* in [5 ms] */
        public const ushort cwTIME_SCENE_DELAY_100MS = 20; /* in [5 ms] */
        public const ushort cwTIME_SCENE_DELETE = 1000; /* in [100 ms] */
        public const ushort cwTIME_SCENE_DELETE_SELECTIVE = 800; /* in [100 ms] */
        public const ushort cwTIME_SCENE_PROGRAM = 500; /* in [100 ms] */
        public const ushort cwTIME_SCENE_STORE_SELECTIVE = 600; /* in [100 ms] */
        public const ushort cwTIME_SCENE_STORE_TAKEOVER = 800; /* in [100 ms] */

            // Time definitions for timers of scene info actuator processes
        public const ushort cwTIME_SCENE_TIMEOUT = 48000;

        /// <summary>
        /// At 5 ms per count, the dead time in ms equals 5 times the value, so 40 counts give 200
        /// ms.
        /// </summary>
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_200MS = 40; /* in [5 ms] */
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_300MS = 60; /* in [5 ms] */
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_400MS = 80; /* in [5 ms] */
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_500MS = 100; /* in [5 ms] */
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_600MS = 120; /* in [5 ms] */
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_700MS = 140; /* in [5 ms] */
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_800MS = 160; /* in [5 ms] */
        public const ushort cwTIME_SHUACT_CHDIR_DEADTIME_900MS = 180; /* in [5 ms] */
        /// <summary>
        /// These values exceed the ushort range of 65535, so they are declared wider; 120000 times
        /// 5 ms gives 600 s, which is 10 min.
        /// </summary>
        public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_10MIN = 120000; /* in [5 ms] */
        /// <summary>
        /// This one is a signed int, unlike its uint neighbours, so take care with mixed
        /// comparisons.
        /// </summary>
        public const int csdwTIME_SHUACT_SECURITY_INTERVAL_15MIN = 180000; /* in [5 ms] */
        public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_1MIN = 12000; /* in [5 ms] */
        public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_2MIN = 24000; /* in [5 ms] */
        public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_3MIN = 36000; /* in [5 ms] */
        public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_5MIN = 60000; /* in [5 ms] */

        public const uint cdwTIME_SHUACT_SECURITY_INTERVAL_7MIN = 84000; /* in [5 ms] */

        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_10MIN = 120000; /* in [5 ms] */
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_1MIN = 12000; /* in [5 ms] */
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_20MIN = 240000; /* in [5 ms] */
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_2MIN = 24000; /* in [5 ms] */
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_30MIN = 360000; /* in [5 ms] */
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_3MIN = 36000; /* in [5 ms] */
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_5MIN = 60000; /* in [5 ms] */
        /// <summary>
        /// The value 720000 times 5 ms gives 3600 s, which is 60 min; it still fits in uint.
        /// </summary>
        public const uint cdwTIME_SHUACT_TURN_OFF_DELAY_60MIN = 720000; /* in [5 ms] */
        /// <summary>
        /// A time of 0 stops a timer, while cwTIME_IMMEDIATE (1) fires after one tick.
        /// </summary>
        public const ushort cwTIME_STOP_TIMER = 0;
    }
}
