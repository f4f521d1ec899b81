/*
 * Button that goes with a GUIMultiState thermostat tile. When the thermostat uses single-bit
 * objects, it registers the tile for the three objects that follow the external reference, so
 * SingleBitObjectsToState runs whenever any of them changes. It also registers itself for locking,
 * announces its creation, and raises ValueSend when it is unlocked.
 */
using System;
namespace GUI {
	/// <summary>
	/// Summary description for GUIThermostatControlButton.
	/// </summary>
	public class GUIThermostatControlButton : GUIButton {

		public GUIMultiState clGUIMultiState;
		public Configuration.ThermostatControl clThermostatControl;
		public delegate void CreateDelegate ( GUIThermostatControlButton clGUIThermostatControlButton);
		public delegate void ValueChangedDelegate( double dValue );
		public delegate void SendValueDelegate(  );
		public static event CreateDelegate CreateEvent;
		public static event AddInternalObjectDelegate AddInternalObjectEvent;
		public static event AddExternalObjectDelegate AddExternalObjectEvent;
		public event SendValueDelegate ValueSend;

		public GUIThermostatControlButton( Configuration.ThermostatControl clConfigThermostatControl, GUIMultiState clGUIMultiState,
					bool boLargeControl, int wTopLeftX, int wTopLeftY ) : base ( clConfigThermostatControl.clButton, boLargeControl, wTopLeftX, wTopLeftY ) {
			this.clThermostatControl = clConfigThermostatControl;
			this.boSuppressTitle = true;
			this.clGUIMultiState = clGUIMultiState;
			// The offsets +1 to +3 match slots 1 to 3 read in
			// GUIMultiState.SingleBitObjectsToState; the base object itself is not registered
			// here.
			if (clConfigThermostatControl.enThermostatOutputObjects == Configuration.ThermostatInputObjects.SingleObjects)
			{
				if ( AddExternalObjectEvent != null){
					AddExternalObjectEvent ( (UInt16)(clConfigThermostatControl.wObjectReferenceExternal+1), clGUIMultiState );
					AddExternalObjectEvent ( (UInt16)(clConfigThermostatControl.wObjectReferenceExternal+2), clGUIMultiState );
					AddExternalObjectEvent ( (UInt16)(clConfigThermostatControl.wObjectReferenceExternal+3), clGUIMultiState );
				}
			}
			// As with the other buttons, the internal object is registered only when the button is
			// lockable and a handler is attached.
			if ( AddInternalObjectEvent != null && clConfigThermostatControl.clButton.boLockable )
				AddInternalObjectEvent ( clConfigThermostatControl.wObjectReferenceInternal, this );
			if ( CreateEvent != null )
				CreateEvent ( this );
		}

		public override void SetLock( bool boLock ){
			// The condition uses Enabled as it was before base.SetLock, so ValueSend fires only on
			// a transition from locked to unlocked with send-on-unlock configured.
			if ( !this.Enabled && !boLock && this.clThermostatControl.clButton.boSendOnUnlock && ValueSend != null )
				ValueSend();
			base.SetLock( boLock );
		}

	}
}
