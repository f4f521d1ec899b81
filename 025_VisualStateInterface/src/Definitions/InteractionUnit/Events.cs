/*
 * Byte-backed event identifiers for the interaction unit state machines, numbered without gaps
 * from 0 to 27, with four alias names added at the end.
 */
namespace VisualStateInterface.Definitions.InteractionUnit
{
    public enum Events : byte
    {
        SE_RESET = 0,
        E_ACTUATOR_LOCK_TIMEOUT = 1,
        E_ACTUATOR_TIMEOUT = 2,
        E_BUTTON_PUSHED = 3,
        E_BUTTON_PUSHED_LONG = 4,
        E_BUTTON_RELEASED = 5,
        E_BUTTON_TIMEOUT = 6,
        E_IR_DOWN = 7,
        E_IR_H3_WILDCARD = 8,
        E_IR_H5_DELETE_SCENE = 9,
        E_IR_H6_CALL_SCENE = 10,
        E_IR_H7_STORE_SCENE = 11,
        E_IR_HOLD = 12,
        E_IR_OFF = 13,
        E_IR_ON = 14,
        E_IR_TIMEOUT = 15,
        E_IR_TOGGLE = 16,
        E_IR_UP = 17,
        E_OBJECT_00_UNIVERSAL = 18,
        E_OBJECT_01_SHUTTER = 19,
        E_OBJECT_02_LED = 20,
        E_OBJECT_24_LOCK = 21,
        E_OBJECT_25_LED_BRIGHTNESS = 22,
        E_OBJECT_26_ACTUATOR = 23,
        E_OBJECT_27_ACTUATOR = 24,
        E_OBJECT_28_ACTUATOR = 25,
        E_SCENE_NEXT_VALUE = 26,
        E_SCENE_TERMINATED = 27,
        // The names the GUI and the timer handler use: a press (Push, MinValue) and its release (Release, Timer).
        Push = E_BUTTON_PUSHED, MinValue = E_BUTTON_PUSHED,
        Release = E_BUTTON_RELEASED, Timer = E_BUTTON_RELEASED
    };
}
