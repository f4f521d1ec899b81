/*
 * Models a thermostat display element that can be configured as a symbol or text view, with
 * optional locking, and carries its own communication objects. Setters for properties that change
 * which communication objects are visible run inside an undo transaction. Before they change
 * anything, CheckOkToDeleteAssociations may veto the change by throwing OperationAbortedException.
 * IsPropertyVisible and IsCommunicationObjectVisible read the current field values, so the
 * visibility notifications are raised only after the fields are updated. CreateImage writes the
 * settings in a fixed sequence, and LoadFromImage reads them back in the same sequence.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// Thermostatregler: Anzeige, mit der die Raumtemperatur bzw. Zadkur oder Taupunktüberwachung angezeigt und bedient wird.
    /// </summary>
    [Serializable]
    [LocalizedText("ElementClass_ThermostatControl")]
    [UIImage(UIElementImageIndex.ThermostatControl)]
    public class ThermostatControl : VisualElement
    {
        /// <summary>
        /// Backs ThermostatOutputObjects and is typed as ThermostatInputObjects. It decides whether
        /// the single "Mode" object or the other Mode-prefixed objects are visible and written to
        /// the image.
        /// </summary>
        private ThermostatInputObjects m_enThermostatOutputObjects;
        /// <summary>
        /// Backs ActiveThermostatModes; it only ever reaches the image as a byte cast.
        /// </summary>
        private ActiveThermostatModes m_enActiveThermostatModes;
        /// <summary>
        /// The two symbol references are replaced lazily by default SymbolRef instances in their
        /// getters whenever they are null or empty.
        /// </summary>
        private SymbolRef m_clSymbolButtonOn;
        private SymbolRef m_clSymbolButtonOff;
        /// <summary>
        /// The two button texts get a localized default in their getters, but only while ViewMode
        /// is Text.
        /// </summary>
        private TextRef m_clMarkingButtonOn;
        private TextRef m_clMarkingButtonOff;
        /// <summary>
        /// Chooses which button group the inspector shows: SymbolButton* for Symbol, MarkingButton*
        /// for Text.
        /// </summary>
        private ViewMode m_enViewMode;
        /// <summary>
        /// Controls visibility of both the internal "Lock" object and the SendOnUnlock property.
        /// </summary>
        private bool m_boLockable;
        private bool m_boSendOnUnlock;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public ThermostatControl()
        {
            // These constructor values match the DefaultValue attributes on the corresponding
            // properties.
            m_enThermostatOutputObjects = ThermostatInputObjects.SingleObjects;
            m_enActiveThermostatModes   = ActiveThermostatModes.StandByComfortProtection;
            m_enViewMode                = ViewMode.Symbol;
            m_boLockable                = false;
            m_boSendOnUnlock            = false;

            // The internal "Lock" object exists on every instance but is reported visible only
            // while Lockable is true.
            this.m_aclInternalCommunicationObjects = new CommunicationObject[]
            {
                new CommunicationObject(this, "Lock", true, 1, 2, "W"),
            };

        }

        /// <summary>
        /// Konstruktor für die Deserialisierung.
        /// </summary>
        protected ThermostatControl(SerializationInfo clInfo, StreamingContext clContext)
            : base(clInfo, clContext)
        {
        }

        #region Functional Item Properties

        /// <summary>
        /// Art der Kommunikationsobjekte für die Regelgröße des Raumreglers:
        /// Einzelobjekte (Einstellung Bit) oder EIS5-Objekt.
        /// </summary>
        [LocalizedText("ElementThermostatControl_ThermostatOutputObjects", "2|PropCategory_Function")]
        [DefaultValue(ThermostatInputObjects.SingleObjects)]
        [AffectsCommunicationObjectVisibility]
        [DisplayOrder(200)]
        public ThermostatInputObjects ThermostatOutputObjects
        {
            get { return m_enThermostatOutputObjects; }
            set
            {
                // An equal value returns early, so no undo unit, association check or notification
                // happens.
                if (value != m_enThermostatOutputObjects)
                {
                    // Groups the value change and the visibility refresh into one undoable step.
                    // On any exception the transaction is ended with false and the exception is
                    // rethrown.
                    ParentUndoUnit clUndo = StartUndoTransaction();
                    try
                    {
                        // Runs before the field is written, so a refusal that throws
                        // OperationAbortedException leaves the old value in place.
                        CheckOkToDeleteAssociations("ThermostatOutputObjects", value);

                        ThermostatInputObjects enOldValue    = m_enThermostatOutputObjects;
                        m_enThermostatOutputObjects          = value;
                        PropertyChanged("ThermostatOutputObjects", enOldValue, m_enThermostatOutputObjects);

                        // Must follow the assignment because IsCommunicationObjectVisible reads
                        // ThermostatOutputObjects to decide which Mode objects to show.
                        CommunicationObjectVisibilityChanged();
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

        /// <summary>
        /// Einstellung des Betriebsmodus, der in der Darstellung des Raumreglersymbols angezeigt werden soll:
        /// Standby, Komfort oder Zadkur, Komfort, Standby, Nacht oder Schutz, oder Standby, Nacht || Schutz.
        /// </summary>
        [LocalizedText("ElementThermostatControl_ActiveThermostatModes", "2|PropCategory_Function")]
        [DefaultValue(ActiveThermostatModes.StandByComfortProtection)]
        [AffectsPropertyVisibility]
        [DisplayOrder(210)]
        public ActiveThermostatModes ActiveThermostatModes
        {
            get { return m_enActiveThermostatModes; }
            set
            {
                // Unlike the other setters here, this one only stores the value and raises
                // PropertyChanged, without an undo transaction.
                if (value != m_enActiveThermostatModes)
                {
                    ActiveThermostatModes enOldValue = m_enActiveThermostatModes;
                    m_enActiveThermostatModes = value;
                    PropertyChanged("ActiveThermostatModes", enOldValue, m_enActiveThermostatModes);
                }
            }
        }

        /// <summary>
        /// Anzeige des Raumreglers als Text oder Symbol mit verschiedenen Farben.
        /// </summary>
        [LocalizedText("ElementThermostatControl_ViewMode", "2|PropCategory_Function")]
        [DefaultValue(ViewMode.Symbol)]
        [AffectsPropertyVisibility]
        [DisplayOrder(400)]
        public ViewMode ViewMode
        {
            get { return m_enViewMode; }
            set
            {
                if (value != m_enViewMode)
                {
                    // Wrapped in an undo transaction so that the value change and the refresh of
                    // the inspector's button properties are undone together.
                    ParentUndoUnit clUndo = StartUndoTransaction();
                    try
                    {
                        ViewMode enOldValue = m_enViewMode;
                        m_enViewMode = value;
                        PropertyChanged("ViewMode", enOldValue, m_enViewMode);

                        // Needed because IsPropertyVisible switches the SymbolButton* and
                        // MarkingButton* groups on this value.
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

        /// <summary>
        /// Symbol auf Taster für 'Ein': Symbol für Display, mit der Aussage 'Ein'.
        /// </summary>
        [LocalizedText(">ElementThermostatControl_SymbolButtonOn", "2|PropCategory_Function")]
        [DisplayOrder(410)]
        public SymbolRef SymbolButtonOn
        {
            // The getter writes back a default when the field is null or empty, so callers such as
            // CreateImage never receive a null symbol.
            get
            {
                // ensure that a symbol reference pattern is available
                if (m_clSymbolButtonOn == null || m_clSymbolButtonOn.IsEmpty)
                    m_clSymbolButtonOn = new SymbolRef((ushort)3);

                return m_clSymbolButtonOn;
            }

            set
            {
                // A null may be stored here; the next read of the property replaces it with the
                // default.
                if (value != m_clSymbolButtonOn)
                {
                    SymbolRef clOld = m_clSymbolButtonOn;
                    m_clSymbolButtonOn = value;
                    PropertyChanged("SymbolButtonOn", clOld, m_clSymbolButtonOn);
                }
            }
        }

        /// <summary>
        /// Symbol auf Taster für 'Aus': Symbol für Display, mit der Aussage 'Aus'.
        /// </summary>
        [LocalizedText(">ElementThermostatControl_SymbolButtonOff", "2|PropCategory_Function")]
        [DisplayOrder(411)]
        public SymbolRef SymbolButtonOff
        {
            get
            {
                // ensure that a symbol reference pattern is available
                if (m_clSymbolButtonOff == null || m_clSymbolButtonOff.IsEmpty)
                    m_clSymbolButtonOff = new SymbolRef((ushort)4);

                return m_clSymbolButtonOff;
            }

            set
            {
                if (value != m_clSymbolButtonOff)
                {
                    SymbolRef clOld = m_clSymbolButtonOff;
                    m_clSymbolButtonOff = value;
                    PropertyChanged("SymbolButtonOff", clOld, m_clSymbolButtonOff);
                }
            }
        }

        /// <summary>
        /// Text auf Taster für 'Ein'.
        /// </summary>
        [LocalizedText(">ElementThermostatControl_MarkingButtonOn", "2|PropCategory_Function")]
        [DisplayOrder(420)]
        public TextRef MarkingButtonOn
        {
            // In Symbol view a null or empty text is returned unchanged. For example, with
            // ViewMode Symbol and a null field, null is what CreateImage writes.
            get
            {
                // ensure that a text reference pattern is available
                if (m_clMarkingButtonOn == null || m_clMarkingButtonOn.IsEmpty)
                {
                    if (ViewMode == ViewMode.Text)
                        m_clMarkingButtonOn = GetLocalizedDefaultText("Default_MarkingButtonOn");
                }

                // Returns the field after any default has been stored in it, so later reads skip
                // the lookup.
                return m_clMarkingButtonOn;
            }

            set
            {
                if (value != m_clMarkingButtonOn)
                {
                    TextRef clOld = m_clMarkingButtonOn;
                    m_clMarkingButtonOn = value;
                    PropertyChanged("MarkingButtonOn", clOld, m_clMarkingButtonOn);
                }
            }
        }

        /// <summary>
        /// Text auf Taster für 'Aus'.
        /// </summary>
        [LocalizedText(">ElementThermostatControl_MarkingButtonOff", "2|PropCategory_Function")]
        [DisplayOrder(421)]
        public TextRef MarkingButtonOff
        {
            // Same rule as MarkingButtonOn: the default text is only filled in while ViewMode is
            // Text.
            get
            {
                // ensure that a text reference pattern is available
                if (m_clMarkingButtonOff == null || m_clMarkingButtonOff.IsEmpty)
                {
                    if (ViewMode == ViewMode.Text)
                        m_clMarkingButtonOff = GetLocalizedDefaultText("Default_MarkingButtonOff");
                }

                return m_clMarkingButtonOff;
            }

            set
            {
                if (value != m_clMarkingButtonOff)
                {
                    TextRef clOld = m_clMarkingButtonOff;
                    m_clMarkingButtonOff = value;
                    PropertyChanged("MarkingButtonOff", clOld, m_clMarkingButtonOff);
                }
            }
        }

        /// <summary>
        /// ist Property 'true' kann der Raumregler für die Bedienung gesperrt werden
        /// </summary>
        [LocalizedText("ElementThermostatControl_Lockable", "2|PropCategory_Function")]
        [DefaultValue(false)]
        [AffectsPropertyVisibility]
        [AffectsCommunicationObjectVisibility]
        [DisplayOrder(500)]
        public bool Lockable
        {
            get { return m_boLockable; }
            set
            {
                // Equals boxes both booleans and compares their values.
                if (!Equals(value, m_boLockable))
                {
                    ParentUndoUnit clUndo = StartUndoTransaction();
                    try
                    {
                        // For "Lockable" the check collects the "Lock" object whenever it has
                        // group addresses, whatever the new value is.
                        CheckOkToDeleteAssociations("Lockable", value);

                        bool boOld = m_boLockable;
                        m_boLockable = value;
                        PropertyChanged("Lockable", boOld, m_boLockable);

                        // Both refreshes are needed: SendOnUnlock visibility depends on Lockable,
                        // and so does the "Lock" communication object.
                        PropertyVisibilityChanged();
                        CommunicationObjectVisibilityChanged();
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

        /// <summary>
        /// wenn Property 'true' wird beim Entsperren der aktuelle Wert an den KNX gesendet
        /// </summary>
        [LocalizedText(">ElementThermostatControl_SendOnUnlock", "2|PropCategory_Function")]
        [DefaultValue(false)]
        [DisplayOrder(530)]
        public bool SendOnUnlock
        {
            get { return m_boSendOnUnlock; }
            set
            {
                // The inspector shows this property only while Lockable is true, but the setter
                // itself accepts changes at any time.
                if (!Equals(value, m_boSendOnUnlock))
                {
                    bool boOld = m_boSendOnUnlock;
                    m_boSendOnUnlock = value;
                    PropertyChanged("SendOnUnlock", boOld, m_boSendOnUnlock);
                }
            }
        }

        #endregion

        #region Serialization / DefaultValue support

        /// <summary>
        /// System.ComponentModel finds these ShouldSerializeX/ResetX methods by name. A localized
        /// TextRef default cannot be written as a DefaultValue attribute constant.
        /// </summary>
        private bool ShouldSerializeMarkingButtonOn() { return ImplementShouldSerializeText(m_clMarkingButtonOn, "Default_MarkingButtonOn"); }
        private bool ShouldSerializeMarkingButtonOff() { return ImplementShouldSerializeText(m_clMarkingButtonOff, "Default_MarkingButtonOff"); }

        /// <summary>
        /// Resets go through the property setter, so PropertyChanged is raised as for a normal
        /// edit.
        /// </summary>
        private void ResetMarkingButtonOn() { MarkingButtonOn = GetLocalizedDefaultText("Default_MarkingButtonOn"); }
        private void ResetMarkingButtonOff() { MarkingButtonOff = GetLocalizedDefaultText("Default_MarkingButtonOff"); }

        #endregion

        /// <summary>
        /// Blendet alle abhängigen Eigenschaften im Objektinspektor aus und legt fest, ob die Eigenschaft SendOnUnlock im Objektinspektor angezeigt wird.
        /// </summary>
        protected override bool IsPropertyVisible(PropertyDescriptor prop)
        {
            // A property hidden by the base class stays hidden regardless of the rules below.
            if (!base.IsPropertyVisible(prop))
                return false;

            if (prop.Name == "SendOnUnlock")
                return Lockable;

            // Prefix matching covers both the On and Off members. For example, with ViewMode Text,
            // SymbolButtonOff returns false and MarkingButtonOff returns true.
            if (prop.Name.StartsWith("SymbolButton"))
                return ViewMode == ViewMode.Symbol;

            if (prop.Name.StartsWith("MarkingButton"))
                return ViewMode == ViewMode.Text;

            // Every property not named above is shown.
            return true;
        }

        /// <summary>
        /// Zeigt die abhängigen Kommunikationsobjekte in Abhängigkeit von den Eigenschaften ThermostatOutputObjects und Lockable im Objektinspektor an.
        /// </summary>
        protected override bool IsCommunicationObjectVisible(CommunicationObject co)
        {
            // "Mode" is visible only for Konnex. ModeComfort, ModeNight, ModeProtection and
            // ModeTaupunkt are visible only for SingleObjects, so the two groups are never shown
            // together.
            if (co.Name.StartsWith("Mode"))
            {
                if (co.Name == "Mode")
                    return ThermostatOutputObjects == ThermostatInputObjects.Konnex;

                return ThermostatOutputObjects == ThermostatInputObjects.SingleObjects;
            }
            // The internal "Lock" object follows Lockable.
            if (co.Name == "Lock")
                return Lockable;

            // Names not matched above defer to the base class.
            return base.IsCommunicationObjectVisible(co);
        }

        /// <summary>
        /// Erstellt das externe Kommunikationsobjekt.
        /// </summary>
        protected override void CreateExternalCommunicationObjects()
        {
            // These names must match the strings tested in IsCommunicationObjectVisible and
            // CheckOkToDeleteAssociations, otherwise visibility and the deletion check fall
            // through.
            this.m_aclExternalCommunicationObjects = new CommunicationObject[]
            {
                new CommunicationObject(this, "Mode",           false, 20, 102, "T"),
                new CommunicationObject(this, "ModeComfort",    false, 1, 1, "T"),
                new CommunicationObject(this, "ModeNight",      false, 1, 1, "T"),
                new CommunicationObject(this, "ModeProtection", false, 1, 1, "T"),
                new CommunicationObject(this, "ModeTaupunkt",   false, 1, 1, "T"),
            };
        }

        /// <summary>
        /// Prüfung, ob die Eigenschaft deaktiviert werden kann.
        /// </summary>
        private void CheckOkToDeleteAssociations(string strProperty, object value)
        {
            // Only objects that already have at least one group address are collected; objects
            // without addresses can disappear without asking.
            ArrayList arlAffected = new ArrayList();
            foreach (CommunicationObject co in this.CommunicationObjects)
            {
                if (co.GroupAddresses.Length > 0)
                {
                    // Any other property name collects nothing, so the check passes silently.
                    if (strProperty == "Lockable")
                    {
                        if (co.Name == "Lock")
                            arlAffected.Add(co);
                    }
                    else if (strProperty == "ThermostatOutputObjects")
                    {
                        // Collects the Mode objects that the new value hides: "Mode" itself when
                        // leaving Konnex, the other Mode-prefixed objects when leaving SingleObjects.
                        if (co.Name == "Mode")
                        {
                            // Assumes value is a ThermostatInputObjects; another type would throw
                            // InvalidCastException. Example: switching from Konnex to
                            // SingleObjects collects "Mode" if it has addresses.
                            if ((ThermostatInputObjects)value != ThermostatInputObjects.Konnex)
                                arlAffected.Add(co);
                        }
                        else if ((ThermostatInputObjects)value != ThermostatInputObjects.SingleObjects)
                        {
                            // Switching to Konnex collects the single-bit Mode* objects that carry
                            // addresses, because they are about to be hidden.
                            if (co.Name.StartsWith("Mode"))
                                arlAffected.Add(co);
                        }
                    }
                }
            }

            // The confirmation is requested only if something was collected. A refusal throws
            // OperationAbortedException, which the calling setter catches to end its undo
            // transaction with false before rethrowing.
            if (arlAffected.Count > 0)
                if (!OkToDeleteAssociations(this, strProperty, (CommunicationObject[])arlAffected.ToArray(typeof(CommunicationObject))))
                    throw new OperationAbortedException();
        }

        /// <summary>
        /// Erstellt das Bild des Raumreglers
        /// </summary>
        public override void CreateImage(CreateImageContext ctxt)
        {
            InvalidateCommunicationObjectIndexes();

            // The returned patch position is filled in by PatchElementSize at the end, once the
            // element's full size is known.
            ushort wElementPatch = ctxt.WriteElementHeader(0, ParamDesc.ThermostatControl);
            // Each write below must stay in the same order as the reads in LoadFromImage;
            // inserting or moving a field shifts everything after it.
            ctxt.WriteElementData(Caption); // Pattern: 0

            ctxt.WriteElementData(Visible); // Pattern: 2.1 WB045114
            ctxt.WriteElementData((byte)ThermostatOutputObjects);   // Pattern: 221.1
            ctxt.WriteElementData((byte)ActiveThermostatModes);     // Pattern:221.2
            // Written through the getters, so empty symbol references are replaced by their
            // defaults before being written.
            ctxt.WriteElementData(SymbolButtonOn);  // Pattern: 338.1
            ctxt.WriteElementData(SymbolButtonOff); // Pattern: 338.2
            // In Symbol view these texts may still be null or empty, because the getters supply
            // defaults only in Text view.
            ctxt.WriteElementData(MarkingButtonOn); // Pattern: 339.1
            ctxt.WriteElementData(MarkingButtonOff);// Pattern: 339.2

            ctxt.WriteElementData((byte)ViewMode);  // Pattern: 340.1
            ctxt.WriteElementData(Lockable);  // Pattern: 351.1
            // A reserved word that LoadFromImage reads and discards.
            ctxt.WriteElementData((ushort)0xffff);  // Pattern: 351.2, noch nicht belegt
            ctxt.WriteElementData(SendOnUnlock);  // Pattern: 368.1, SendOnUnlock

            ushort wCommStart, wCommEnd;

            // Only currently visible objects are written, so the range depends on
            // ThermostatOutputObjects and Lockable.
            ctxt.CreateCommunicationObjects(this.VisibleCommunicationObjects, out wCommStart, out wCommEnd);
            ctxt.WriteElementData(wCommStart);   // Pattern: 230 (thermostat)
            ctxt.WriteElementData(wCommEnd);     // Pattern: 231

            // Must come last, after every byte of this element including the communication object
            // range.
            ctxt.PatchElementSize(wElementPatch);
        }

        /// <summary>
        /// Liest die Daten aus einem Ladekontext des Raumreglers in einer definierten Reihenfolge ein und schreibt sie in die korrespondierenden Eigenschaften des Raumreglers.
        /// </summary>
        public override void LoadFromImage(LoadImageContext ctxt)
        {
            // The read order mirrors CreateImage field for field.
            Caption = ctxt.ReadElementDataTextRef();
            Visible = ctxt.ReadElementDataBool();   // Pattern: 2.1 WB045114

            // Values are assigned through the public setters, so changed ones go through
            // CheckOkToDeleteAssociations and undo transactions as in an edit.
            this.ThermostatOutputObjects = (ThermostatInputObjects)ctxt.ReadElementDataByte();
            this.ActiveThermostatModes = (ActiveThermostatModes)ctxt.ReadElementDataByte();
            this.SymbolButtonOn = ctxt.ReadElementDataSymbolRef();
            this.SymbolButtonOff = ctxt.ReadElementDataSymbolRef();

            this.MarkingButtonOn = ctxt.ReadElementDataTextRef();
            this.MarkingButtonOff = ctxt.ReadElementDataTextRef();
            // ViewMode is set after the marking texts, so those setters store the loaded values as
            // they are.
            this.ViewMode = (ViewMode)ctxt.ReadElementDataByte();   // Pattern: 340.1
            // Must be set before ReadCommunicationObjects, because it decides whether "Lock" is
            // among the visible objects.
            this.Lockable = ctxt.ReadElementDataBool();  // Pattern: 351.1

            // Consumes the reserved word to keep the following fields aligned.
            ctxt.ReadElementDataWord();
            SendOnUnlock = ctxt.ReadElementDataBool();    // Pattern: 368.1, SendOnUnlock

            ushort wThermostatCommStart = ctxt.ReadElementDataWord();
            ushort wThermostatCommEnd = ctxt.ReadElementDataWord();

            // This relies on ThermostatOutputObjects and Lockable already being loaded, so that
            // VisibleCommunicationObjects matches the set that CreateImage wrote.
            ctxt.ReadCommunicationObjects(this.VisibleCommunicationObjects, wThermostatCommStart, wThermostatCommEnd);
        }
    }
}
