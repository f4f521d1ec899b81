namespace VisualStateInterface.Definitions.InteractionUnit
{
    /// <summary>
    /// Signal Definitions for the UI Layer called "InteractionUnit"
    /// </summary>
    public enum Events : byte
    {
        /// <summary>
        /// Values count up from 0 in declaration order, so inserting or reordering a member shifts
        /// the byte value of every later event.
        /// </summary>
        SE_RESET = 0,
        /// <summary>
        /// Actuator lock timed out
        /// </summary>
        E_ACTUATOR_LOCK_TIMEOUT,
        /// <summary>
        /// Actuator timed out
        /// </summary>
        E_ACTUATOR_TIMEOUT,
        /// <summary>
        /// Button was pushed
        /// </summary>
        E_BUTTON_PUSHED,
        E_BUTTON_PUSHED_LONG,
        /// <summary>
        /// Button was released
        /// </summary>
        E_BUTTON_RELEASED,
        /// <summary>
        /// Button released timed out
        /// </summary>
        E_BUTTON_TIMEOUT,

        E_IR_DOWN,
        /// <summary>
        /// Wildcard event
        /// </summary>
        E_IR_H3_WILDCARD,
        /// <summary>
        /// Delete Scene event
        /// </summary>
        E_IR_H5_DELETE_SCENE,
        /// <summary>
        /// Call Scene event
        /// </summary>
        E_IR_H6_CALL_SCENE,
        /// <summary>
        /// Store Scene event
        /// </summary>
        E_IR_H7_STORE_SCENE,
        E_IR_HOLD,
        E_IR_OFF,
        E_IR_ON,
        E_IR_TIMEOUT,
        E_IR_TOGGLE,
        E_IR_UP,

        /// <summary>
        /// The numbers in these names are part of the names; they are not the enum values, which
        /// follow only from declaration order.
        /// </summary>
        E_OBJECT_00_UNIVERSAL,
        E_OBJECT_01_SHUTTER,
        E_OBJECT_02_LED,
        E_OBJECT_24_LOCK,
        E_OBJECT_25_LED_BRIGHTNESS,
        E_OBJECT_26_ACTUATOR,
        E_OBJECT_27_ACTUATOR,
        E_OBJECT_28_ACTUATOR,

        /// <summary>
        /// These byte values differ from the members with the same name in the thermostat Events
        /// enum, so convert between the two enums by name, not by casting.
        /// </summary>
        E_SCENE_NEXT_VALUE,
        E_SCENE_TERMINATED

    }
}
