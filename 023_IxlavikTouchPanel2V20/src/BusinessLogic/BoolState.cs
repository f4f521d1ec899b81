/*
 * Defines a visual element that shows a boolean status as either a symbol pair or a text pair,
 * depending on its view mode. Changing the view mode happens inside one undo transaction, which
 * reapplies the defaults for the new mode and refreshes which properties the designer shows.
 * CreateImage writes the properties to a binary image in a fixed order, and LoadFromImage reads
 * them back in that same order, so the two methods must change together. A flag turns off the
 * default-value logic during loading, so restoring the view mode does not overwrite the loaded
 * symbols and captions.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using CabLib;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// Zustandsanzeige
    /// </summary>
    [Serializable]
    [LocalizedText("ElementClass_BoolState")]
	[UIImage(UIElementImageIndex.BoolState)]
    public class BoolState : VisualElement
	{
        SymbolRef m_clOnSymbol = null;
        SymbolRef m_clOffSymbol = null;
        TextRef m_clOnCaption = null;
        TextRef m_clOffCaption = null;
		ViewMode m_enViewMode;
		bool m_boTouchUpdate;
		/// <summary>
		/// While false, SetSymbolTextDefaultValues does nothing. LoadFromImage clears it while
		/// reading, and the deserialization constructor leaves it at the bool default of false.
		/// </summary>
		bool m_boEnableSetSymbolTextDefaultValues;

		/// <summary>
		/// The flag is set before the call, so the call applies the Symbol-mode defaults: on symbol
		/// 1 and off symbol 2.
		/// </summary>
		public BoolState() : base()
        {
			m_enViewMode = ViewMode.Symbol;
			m_boTouchUpdate = true;
			m_boEnableSetSymbolTextDefaultValues = true;
			SetSymbolTextDefaultValues();
		}

        /// <summary>
        /// Only the base constructor restores state here, so this class's fields keep their
        /// language defaults.
        /// </summary>
        protected BoolState(SerializationInfo clInfo, StreamingContext clContext) : base(clInfo, clContext)
        {
        }

        [LocalizedText("ElementBoolState_ViewMode", "1|PropCategory_Appearance")]
		[DefaultValue(ViewMode.Symbol)]
		[AffectsPropertyVisibility]
        [DisplayOrder(200)]
        public ViewMode ViewMode
        {
			get
            {
				return m_enViewMode;
			}
			set
            {
				if (value != m_enViewMode)
                {
					// The mode change and the default assignments that follow form one undo unit.
					// On any exception the unit is ended with false and the exception is rethrown.
					ParentUndoUnit clUndo = StartUndoTransaction(false, null);
					try
                    {
						ViewMode oldViewMode = m_enViewMode;
						m_enViewMode = value;
                        PropertyChanged("ViewMode", oldViewMode, m_enViewMode);
						// This runs after m_enViewMode is updated, so the defaults match the new
						// mode. Switching to Text, for example, replaces both captions and leaves
						// the symbols as they were.
						SetSymbolTextDefaultValues();
						PropertyVisibilityChanged();
						EndUndoTransaction(clUndo, true);
					}
                    catch (Exception)
                    {
						EndUndoTransaction(clUndo, false);
						throw;
					}
				}
			}
		}
        [LocalizedText(">ElementBoolState_OnSymbol", "1|PropCategory_Appearance")]
        [DisplayOrder(210)]
        public SymbolRef OnSymbol
        {
            get { return m_clOnSymbol; }
            set { 
                // PropertyChanged is raised only when the new value compares unequal. The other
                // setters follow the same pattern.
                if (value != m_clOnSymbol) 
                {
                        SymbolRef OldValue = m_clOnSymbol;
                        m_clOnSymbol = value; 
                        PropertyChanged("OnSymbol", OldValue, m_clOnSymbol);
                }
            }
        }
        [LocalizedText(">ElementBoolState_OffSymbol", "1|PropCategory_Appearance")]
        [DisplayOrder(220)]
        public SymbolRef OffSymbol
        {
            get { return m_clOffSymbol; }
            set 
            {
                if (value != m_clOffSymbol) 
                {
                    SymbolRef OldValue = m_clOffSymbol;
                    m_clOffSymbol = value; 
                    PropertyChanged("OffSymbol", OldValue, m_clOffSymbol);
                }
            }
        }
        [LocalizedText(">ElementBoolState_OnCaption", "1|PropCategory_Appearance")]
        [DisplayOrder(230)]
        public TextRef OnCaption
        {
            get
            {
                // A missing caption is filled from the "Default_OnCaption" text when ViewMode has
                // the value 0. The field is assigned directly, so no PropertyChanged is raised.
                if (m_clOnCaption == null && ViewMode == 0)
                    m_clOnCaption = GetLocalizedDefaultText("Default_OnCaption");

                return m_clOnCaption;
            }
            set 
            { 
                if (value != m_clOnCaption)
                {
                    TextRef OldValue = m_clOnCaption;
                    m_clOnCaption = value; 
                    PropertyChanged("OnCaption", OldValue, m_clOnCaption);
                }
            }
        }
        [LocalizedText(">ElementBoolState_OffCaption", "1|PropCategory_Appearance")]
        [DisplayOrder(240)]
        public TextRef OffCaption
        {
            get
            {
                // Same lazy fill as OnCaption, using the "Default_OffCaption" text.
                if (m_clOffCaption == null && ViewMode == 0)
                    m_clOffCaption = GetLocalizedDefaultText("Default_OffCaption");

                return m_clOffCaption;}
            set 
            {
                if (value != m_clOffCaption) 
                {
                    TextRef OldValue = m_clOffCaption;
                    m_clOffCaption = value; 
                    PropertyChanged("OffCaption", OldValue, m_clOffCaption);
                }
            }
        }
        [LocalizedText(">ElementBoolState_TouchUpdate", "1|PropCategory_Appearance")]
		[DefaultValue(true)]
        [DisplayOrder(300)]
        public bool TouchUpdate
        {
			get
            {
                return m_boTouchUpdate;
            }
			set
            {
				if (value != m_boTouchUpdate)
                {
                    bool OldValue = m_boTouchUpdate;
					m_boTouchUpdate = value;
                    PropertyChanged("TouchUpdate", OldValue, m_boTouchUpdate);
				}
			}
		}

        protected override void CreateExternalCommunicationObjects()
		{
			m_aclExternalCommunicationObjects = new CommunicationObject[]
                {
                    // Statefeedback - Rückmeldung als lokale Variable
					new CommunicationObject(this, "Status", false, 1, 1, "WTU")
                };
		}
        /// <summary>
        /// Anything the base hides stays hidden. Otherwise the symbol pair is shown only in Symbol
        /// mode and the caption pair only in Text mode.
        /// </summary>
        protected override bool IsPropertyVisible(PropertyDescriptor prop)
        {
            if (!base.IsPropertyVisible(prop))
                return false;

            if (prop.Name == "OnSymbol" || prop.Name == "OffSymbol")
                return ViewMode == ViewMode.Symbol;
            else if (prop.Name == "OnCaption" || prop.Name == "OffCaption")
                return ViewMode == ViewMode.Text;
            return true;
        }

        public override void CreateImage(CreateImageContext ctxt)
		{
			InvalidateCommunicationObjectIndexes();
			// alle Properties hier gespeichert ... gleiche Reihenfolge wie im BIN-File
            ushort paramHeaderOffset = ctxt.WriteElementHeader(0, ParamDesc.BoolState);
            ctxt.WriteElementData(Caption);		    // Name des Elements, als Referenz auf ein Ressourcenobjekt
            ctxt.WriteElementData(Visible);         // Boolean: Visible - required	
            // These four 0xFFFF words fill the position and size slots. LoadFromImage reads and
            // discards them.
            ctxt.WriteElementData((ushort)0xFFFF);	// ReadWord: LocationX - hier nicht verwendet
            ctxt.WriteElementData((ushort)0xFFFF);	// ReadWord: LocationY - hier nicht verwendet
            ctxt.WriteElementData((ushort)0xFFFF);  // ReadWord: Width - hier nicht verwendet
            ctxt.WriteElementData((ushort)0xFFFF);  // ReadWord: Height - hier nicht verwendet
			ctxt.WriteElementData(OnSymbol);		// SymbolID
			ctxt.WriteElementData(OffSymbol);		// SymbolID
			ctxt.WriteElementData(OnCaption);	    // Text
            ctxt.WriteElementData(OffCaption);      // Text
            // ViewMode is stored as one byte, so its numeric value must stay within 0 to 255.
            ctxt.WriteElementData((byte)ViewMode);	// ViewMode
            ctxt.WriteElementData(TouchUpdate);	    // Boolean: Touch
            ushort CommunicationObjectNum;
            ushort CommunicationObjectOffset;
            // The visible communication objects are written here, and their count and offset
            // become the last two words of the element data.
            ctxt.CreateCommunicationObjects(this.VisibleCommunicationObjects, out CommunicationObjectNum, out CommunicationObjectOffset);
            ctxt.WriteElementData(CommunicationObjectNum);		// number of communication objects
            ctxt.WriteElementData(CommunicationObjectOffset);	    // ComObject-Offset
            // The size is patched into the header at paramHeaderOffset only after all element data
            // is written.
            ctxt.PatchElementSize(paramHeaderOffset);
		}

        public override void LoadFromImage(LoadImageContext ctxt)
        {
			// ViewMode is read after the symbols and captions. Without this step, the ViewMode
			// setter would replace the just-loaded pair with defaults.
			m_boEnableSetSymbolTextDefaultValues = false;
			// alle Properties hier gespeichert ... gleiche Reihenfolge wie im BIN-File
            Caption = ctxt.ReadElementDataTextRef();
            Visible = ctxt.ReadElementDataBool();
            // This consumes the geometry slots without storing them.
            ctxt.ReadElementDataSize();
            ctxt.ReadElementDataPoint();
			OnSymbol = ctxt.ReadElementDataSymbolRef();
			OffSymbol = ctxt.ReadElementDataSymbolRef();
			OnCaption = ctxt.ReadElementDataTextRef();
			OffCaption = ctxt.ReadElementDataTextRef();
			ViewMode = (ViewMode)ctxt.ReadElementDataByte();
			TouchUpdate = ctxt.ReadElementDataBool();
            ushort ComObjNum = ctxt.ReadElementDataWord();
            ushort ComObjOffs = ctxt.ReadElementDataWord();
            ctxt.ReadCommunicationObjects(this.VisibleCommunicationObjects, ComObjNum, ComObjOffs);
			// Re-enables the defaults, so later ViewMode changes apply them again.
			m_boEnableSetSymbolTextDefaultValues = true;
		}

		/// <summary>
		/// Under the component-model convention, ShouldSerializeX reports whether X differs from
		/// its default. A symbol counts as changed when it is null or its number is not 1 (on) or 2
		/// (off).
		/// </summary>
		bool ShouldSerializeOnSymbol()
		{
			return m_clOnSymbol == null || m_clOnSymbol.ToUInt16() != 1;
		}
        bool ShouldSerializeOffSymbol()
		{
			return m_clOffSymbol == null || m_clOffSymbol.ToUInt16() != 2;
		}
		/// <summary>
		/// Captions are compared against the "Default_MarkingOn" and "Default_MarkingOff" texts,
		/// the same ones the Reset methods and SetSymbolTextDefaultValues assign.
		/// </summary>
		bool ShouldSerializeOnCaption()
		{
			return ImplementShouldSerializeText(m_clOnCaption, "Default_MarkingOn");
		}
		bool ShouldSerializeOffCaption()
		{
			return ImplementShouldSerializeText(m_clOffCaption, "Default_MarkingOff");
		}
		/// <summary>
		/// These ResetX methods go through the setters, so each reset raises PropertyChanged.
		/// </summary>
		void ResetOnSymbol()
		{
			OnSymbol = new SymbolRef((ushort)1);
		}
        void ResetOffSymbol()
        {
            OffSymbol = new SymbolRef((ushort)2);
        }
		void ResetOnCaption()
		{
			OnCaption = GetLocalizedDefaultText("Default_MarkingOn");
		}
		void ResetOffCaption()
		{
			OffCaption = GetLocalizedDefaultText("Default_MarkingOff");
		}
		/// <summary>
		/// Only the pair for the current mode is set: Symbol mode sets symbols 1 and 2, and any
		/// other mode sets the two marking texts. The other pair is left untouched.
		/// </summary>
		void SetSymbolTextDefaultValues()
		{
			if (!m_boEnableSetSymbolTextDefaultValues)
				return;
			if (ViewMode == BusinessLogic.ViewMode.Symbol)
			{
				OnSymbol = new SymbolRef((ushort)1);
                OffSymbol = new SymbolRef((ushort)2);

			}
			else
			{
				OnCaption = GetLocalizedDefaultText("Default_MarkingOn");
				OffCaption = GetLocalizedDefaultText("Default_MarkingOff");
			}
		}
    }
}
