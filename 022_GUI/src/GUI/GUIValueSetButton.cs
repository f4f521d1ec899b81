/*
 * Button that goes with a GUIValueView and its value-set configuration. The constructor copies the
 * factor and offset, links the view, registers lockable buttons under their internal object
 * reference and raises CreateEvent. When the button is unlocked it can write the view's current
 * raw bytes straight to the bus.
 */
using System.Windows.Forms;
namespace GUI {
	/// <summary>
	/// Summary description for GUIValueSetButton.
	/// </summary>
	public class GUIValueSetButton : GUIButton {
		public GUIValueView clGUIValueView;
		public Configuration.ValueSet clValueSet;
		public delegate void CreateDelegate ( GUIValueSetButton clGUIValueSetButton);
		public delegate void ValueChangedDelegate( double dValue );
		public static event CreateDelegate CreateEvent;
		public static event AddInternalObjectDelegate AddInternalObjectEvent;
		public event ValueChangedDelegate ValueChanged;

		float m_flFactor;
		float m_flOffset;

		public GUIValueSetButton( Configuration.ValueSet clConfigValueSet, GUIValueView clGUIValueView,
									bool boLargeControl, int wTopLeftX, int wTopLeftY )
									: base ( clConfigValueSet.clButton, boLargeControl, wTopLeftX, wTopLeftY ) {
			this.clValueSet = clConfigValueSet;
			m_flFactor = clConfigValueSet.flFactor;
			m_flOffset = clConfigValueSet.flOffset;
			this.boSuppressTitle = true;
			this.clGUIValueView = clGUIValueView;
			// The internal object is registered only when the button is lockable and a handler is
			// attached.
			if ( AddInternalObjectEvent != null && clConfigValueSet.clButton.boLockable )
				AddInternalObjectEvent ( clConfigValueSet.clButton.wObjectReferenceInternal, this );
			if ( CreateEvent != null )
				CreateEvent( this );
		}

		public void OnValueChanged ( double dValue ) {
			if ( ValueChanged != null ) {
				ValueChanged( dValue );
			}
		}

//1 <- 0 Unlock Event
		public override void SetLock( bool boLock ){
			// Writes the byte array the view holds to the external object; the reference is cast
			// to byte, so only its low 8 bits are used (300 becomes 44).
			if ( !this.Enabled && !boLock && this.clValueSet.clButton.boSendOnUnlock ) {
				Program.clBcuInterface.WriteObjectValue ( (byte)this.clValueSet.clButton.wObjectReferenceExternal, this.clGUIValueView.abGetValue() );
			}
			base.SetLock( boLock );
		}
	}
}
