/*
 * Button that goes with a GUIMultiState switch tile. On creation it registers itself under its
 * internal object reference when lockable, then announces itself through the static CreateEvent so
 * that subscribers can wire it up. It forwards value changes to its subscribers, and it can
 * request a send when it is unlocked.
 */
namespace GUI {
	/// <summary>
	/// Summary description for GUISwitchControlButton.
	/// </summary>
	public class GUISwitchControlButton : GUIButton {

		public GUIMultiState clGUIMultiState;
		public Configuration.SwitchControl clSwitchControl;
		public delegate void CreateDelegate ( GUISwitchControlButton clGUISwitchControlButton);
		public delegate void ValueChangedDelegate( double dValue );
		public delegate void SendValueDelegate(  );
		public static event CreateDelegate CreateEvent;
		public static event AddInternalObjectDelegate AddInternalObjectEvent;
		public event ValueChangedDelegate ValueChanged;
		public event SendValueDelegate SendValue;

		public GUISwitchControlButton( Configuration.SwitchControl clConfigSwitchControl, GUIMultiState clGUIMultiState,
					bool boLargeControl, int wTopLeftX, int wTopLeftY ) : base ( clConfigSwitchControl.clButton, boLargeControl, wTopLeftX, wTopLeftY ) {
			this.clSwitchControl = clConfigSwitchControl;
			this.boSuppressTitle = true;
			this.clGUIMultiState = clGUIMultiState;
			// Registration happens only for lockable buttons and only if a static handler is
			// attached when the constructor runs.
			if ( AddInternalObjectEvent != null && clConfigSwitchControl.clButton.boLockable )
				AddInternalObjectEvent ( clConfigSwitchControl.wObjectReferenceInternal, this );
			if ( CreateEvent != null )
				CreateEvent ( this );
		}

		public void OnValueChanged ( double dValue ) {
			if ( ValueChanged != null ) {
				ValueChanged ( dValue );
			}
		}

//1 <- 0 Unlock Event
		public override void SetLock( bool boLock ){
			// Enabled is read before base.SetLock runs, so SendValue fires only when a disabled
			// button is being unlocked and sending on unlock is configured.
			if ( !this.Enabled && !boLock && this.clSwitchControl.clButton.boSendOnUnlock && SendValue != null )
				SendValue();
			base.SetLock( boLock );
		}

	}
}
