/*
 * Byte-backed event identifiers for the thermostat state machines, numbered without gaps from 0 to
 * 53 and with no aliases.
 */
namespace VisualStateInterface.Definitions.Thermostat
{
    /// <summary>
    /// Names shared with the interaction unit enum have different numbers here: E_BUTTON_PUSHED is
    /// 5 instead of 3, and E_IR_DOWN is 12 instead of 7. Converting an event from one enum to the
    /// other through its byte value therefore yields a different event.
    /// </summary>
    public enum Events : byte
    {
        /// <summary>
        /// SE_RESET is 0, which is the enum's default value, so a zero-initialised field of this
        /// type already holds reset.
        /// </summary>
        SE_RESET = 0,
        E_ACTUATOR_LOCK_TIMEOUT = 1,
        E_ACTUATOR_TIMEOUT = 2,
        E_AUTO_DEC = 3,
        E_AUTO_INC = 4,
        E_BUTTON_PUSHED = 5,
        E_BUTTON_PUSHED_LONG = 6,
        E_BUTTON_RELEASED = 7,
        E_BUTTON_TIMEOUT = 8,
        E_CHANGE_VIEW = 9,
        E_COMFORT = 10,
        E_DISPLAY_START = 11,
        E_IR_DOWN = 12,
        E_IR_H3_WILDCARD = 13,
        E_IR_H5_DELETE_SCENE = 14,
        E_IR_H6_CALL_SCENE = 15,
        E_IR_H7_STORE_SCENE = 16,
        E_IR_HOLD = 17,
        E_IR_OFF = 18,
        E_IR_ON = 19,
        E_IR_TIMEOUT = 20,
        E_IR_TOGGLE = 21,
        E_IR_UP = 22,
        E_MEASURE_T_REF_END = 23,
        E_MEASURE_T_REF_START = 24,
        E_MEASURE_T_SENS_END = 25,
        E_MEASURE_T_SENS_START = 26,
        E_MINUS_BTN_TIMEOUT = 27,
        E_MODE_BTN_TIMEOUT = 28,
        E_MODE_PUSHED_LONG = 29,
        E_NIGHT = 30,
        E_OBJECT_00_UNIVERSAL = 31,
        E_OBJECT_01_SHUTTER = 32,
        E_OBJECT_02_LED = 33,
        E_OBJECT_24_LOCK = 34,
        E_OBJECT_25_LED_BRIGHTNESS = 35,
        E_OBJECT_26_ACTUATOR = 36,
        E_OBJECT_27_ACTUATOR = 37,
        E_OBJECT_28_ACTUATOR = 38,
        E_OFF = 39,
        E_OFF_PROT = 40,
        E_ON = 41,
        E_OUTSIDE_TEMP_UPDATE = 42,
        E_PARTY = 43,
        E_PLUS_BTN_TIMEOUT = 44,
        E_SCENE_NEXT_VALUE = 45,
        E_SCENE_TERMINATED = 46,
        E_SET_MINUS_LONG = 47,
        E_SET_PLUS_LONG = 48,
        E_SET_TIMEOUT = 49,
        E_STAND_BY = 50,
        E_START_TEMP_MEASUREMENT = 51,
        E_TEMPERATURE_MEASURE_END = 52,
        E_UPDATE_DISPLAY = 53
    };
}
