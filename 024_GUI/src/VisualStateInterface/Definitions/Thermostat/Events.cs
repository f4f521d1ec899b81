namespace VisualStateInterface.Definitions.Thermostat
{
    /// <summary>
    /// Thermostat state machine events; like the panel enum, values come from declaration order
    /// starting at 0, so new members only keep existing values if appended at the end.
    /// </summary>
    public enum Events : byte
    {
        SE_RESET = 0,
        E_ACTUATOR_LOCK_TIMEOUT,  /* Actuator lock timed out */
        E_ACTUATOR_TIMEOUT,       /* Actuator timed out */
        E_AUTO_DEC,               /* Automatic Temperature decrement event */
        E_AUTO_INC,               /* Automatic Temperature increment event */
        E_BUTTON_PUSHED,          /* Button Pushed */
        E_BUTTON_PUSHED_LONG,
        E_BUTTON_RELEASED,        /* Button was released */
        E_BUTTON_TIMEOUT,         /* Button released timed out */
        E_CHANGE_VIEW,            /* temperature / time view change event. */
        E_COMFORT,                /*Comfort Message in standy-by Mode*/
        E_DISPLAY_START,          /*"Start" in Display during init procedure*/
        /// <summary>
        /// Shared names such as E_IR_DOWN have a different byte value here than in the
        /// InteractionUnit enum, for example 12 here against 7 there.
        /// </summary>
        E_IR_DOWN,
        E_IR_H3_WILDCARD,         /* Wildcard event */
        E_IR_H5_DELETE_SCENE,     /* Delete Scene event */
        E_IR_H6_CALL_SCENE,       /* Call Scene event */
        E_IR_H7_STORE_SCENE,      /* Store Scene event */
        E_IR_HOLD,
        E_IR_OFF,
        E_IR_ON,
        E_IR_TIMEOUT,
        E_IR_TOGGLE,
        E_IR_UP,
        E_MEASURE_T_REF_END,      /*"Temperature reference measure end event"*/
        E_MEASURE_T_REF_START,    /*"Temperature reference measure start event"*/
        E_MEASURE_T_SENS_END,     /*"Temperature sensor measure end event"*/
        E_MEASURE_T_SENS_START,   /*"Temperature sensor measure start event"*/
        E_MINUS_BTN_TIMEOUT,
        E_MODE_BTN_TIMEOUT,
        E_MODE_PUSHED_LONG,       /* Mode was pushed long */
        E_NIGHT,                  /*Night Mode*/
        /// <summary>
        /// E_OBJECT_00_UNIVERSAL is 31 here but 17 in the panel enum; casting one enum to the other
        /// maps to the wrong event.
        /// </summary>
        E_OBJECT_00_UNIVERSAL,
        E_OBJECT_01_SHUTTER,
        E_OBJECT_02_LED,
        E_OBJECT_24_LOCK,
        E_OBJECT_25_LED_BRIGHTNESS,
        E_OBJECT_26_ACTUATOR,
        E_OBJECT_27_ACTUATOR,
        E_OBJECT_28_ACTUATOR,
        E_OFF,                    /* Power OFF Event */
        E_OFF_PROT,               /* Termostat Off (Frost Protection) */
        E_ON,                     /* Power ON Event*/
        E_OUTSIDE_TEMP_UPDATE,    /*Update of the outside temperature*/
        E_PARTY,                  /*Party Mode*/
        E_PLUS_BTN_TIMEOUT,
        E_SCENE_NEXT_VALUE,
        E_SCENE_TERMINATED,
        E_SET_MINUS_LONG,          /* Set temperature events*/
        E_SET_PLUS_LONG,
        E_SET_TIMEOUT,
        E_STAND_BY,               /* Standby Mode */
        E_START_TEMP_MEASUREMENT,      /*"Measure temperature"*/
        E_TEMPERATURE_MEASURE_END,     /*"End of temperature measurement"*/
        E_UPDATE_DISPLAY          /* Display temperature cycling update event */
    }
}
