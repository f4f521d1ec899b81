/*
 * SwitchControl is a visual element with three status indicators (On, Off, Auto) and an on/off
 * pushbutton, and each of these four groups shows either a symbol or a text depending on its own
 * ViewMode. Each property setter reports a change through PropertyChanged. The view-mode and
 * Lockable setters also wrap that change in an undo transaction and ask for property visibility to
 * be recomputed, and IsPropertyVisible and IsCommunicationObjectVisible then answer from the
 * current modes and Lockable. The getters fill empty references with defaults when read.
 * CreateImage writes every setting to a device image in a fixed order, and LoadFromImage must read
 * them back in exactly that order.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// Represents an application control in a VisualizationApplication.
    /// </summary>
    [Serializable()]
    [UIImage(UIElementImageIndex.SwitchControl), LocalizedText("ElementClass_SwitchControl")]
    public class SwitchControl : VisualElement
    {

        /// <summary>
        /// A single view mode governs both button states, so SymbolButtonOn/Off and
        /// MarkingButtonOn/Off are shown or hidden together; the Symbol default matches the
        /// DefaultValue attribute on ViewModeButtons.
        /// </summary>
        ViewMode m_enViewModeButtons = ViewMode.Symbol;
        /// <summary>
        /// Symbol references start out null and are replaced by a fixed default SymbolRef the first
        /// time their getter reads them as null or empty.
        /// </summary>
        SymbolRef   m_clSymbolButtonOn;
        SymbolRef   m_clSymbolButtonOff;
        /// <summary>
        /// Text references also start null, but their getters fill them with a localized default
        /// only while the owning group is in Text mode.
        /// </summary>
        TextRef     m_clMarkingButtonOn;
        TextRef     m_clMarkingButtonOff;

        ViewMode    m_enViewModeStatusOn = ViewMode.Symbol;
        SymbolRef   m_clSymbolStatusOn;
        TextRef     m_clMarkingStatusOn;

        ViewMode    m_enViewModeStatusOff = ViewMode.Symbol;
        SymbolRef   m_clSymbolStatusOff;
        TextRef     m_clMarkingStatusOff;

        ViewMode    m_enViewModeStatusAuto = ViewMode.Symbol;
        SymbolRef   m_clSymbolStatusAuto;
        TextRef     m_clMarkingStatusAuto;

        /// <summary>
        /// Lockable decides whether the internal "Lock" communication object and the SendOnUnlock
        /// property are shown; both default to false, matching their DefaultValue attributes.
        /// </summary>
        bool       m_boLockable = false;
        bool       m_boSendOnUnlock = false;

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public SwitchControl()
          : base()
        {
            // The "Lock" object is created for every instance, even when Lockable is false;
            // whether it is shown or exported is decided later by IsCommunicationObjectVisible.
            // The numeric arguments and "W" are passed through as given.
            m_aclInternalCommunicationObjects = new CommunicationObject[]
            {
                new CommunicationObject(this, "Lock",
                                true,
                                (short)1,
                                (short)2,
                                "W"),
            };
        }

//////////////////////////////////////////////
#region STATUS
//////////////////////////////////////////////

        #region StatusOn
        /// <summary>
        /// Gets or sets whether the status element 'On' shows a symbol or some text.
        /// </summary>
        [LocalizedText("ElementSwitchControl_ViewModeStatusOn", "2|PropCategory_Function"), DisplayOrder(400)]
        [DefaultValue(ViewMode.Symbol)]
        [AffectsPropertyVisibility]
        public ViewMode ViewModeStatusOn
        {
            get
            {
                return m_enViewModeStatusOn;
            }
            set
            {
                // Assigning the current value does nothing, so no empty undo unit is opened and no
                // notification is raised.
                if (value != m_enViewModeStatusOn)
                {
                    // The transaction is opened before the field changes, so the assignment,
                    // PropertyChanged and the visibility refresh below belong to one undo step.
                    ParentUndoUnit undoGrp = StartUndoTransaction(false, null);
                    try
                    {
                        ViewMode orgValue = m_enViewModeStatusOn;
                        m_enViewModeStatusOn = value;
                        PropertyChanged("ViewModeStatusOn", orgValue, m_enViewModeStatusOn);

                        // The refresh is needed because IsPropertyVisible shows SymbolStatusOn or
                        // MarkingStatusOn according to this mode; without it, the property list
                        // would keep showing the pair that matched the old mode.
                        PropertyVisibilityChanged();
                        EndUndoTransaction(undoGrp, true);
                    }
                    catch (Exception)
                    {
                        // On any exception the transaction is closed with false before rethrowing,
                        // so it is not left open; the caller still receives the original
                        // exception.
                        EndUndoTransaction(undoGrp, false);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the symbol to display in when the status element shows 'On'.
        /// </summary>
        [LocalizedText(">ElementSwitchControl_SymbolStatusOn", "2|PropCategory_Function"), DisplayOrder(410)]
        public SymbolRef SymbolStatusOn
        {
            get
            {
                // The getter never returns null: a null or empty reference is replaced by
                // SymbolRef(1) directly in the field, without PropertyChanged. For example, a
                // freshly constructed control reads a non-empty SymbolStatusOn here.
                if (m_clSymbolStatusOn == null || m_clSymbolStatusOn.IsEmpty)
                {
                    m_clSymbolStatusOn = new SymbolRef(1);
                }

                return m_clSymbolStatusOn;
            }
            set
            {
                // Unlike the view-mode setter, this setter opens no undo transaction and triggers
                // no visibility refresh, because no other property's visibility depends on the
                // symbol.
                if (value != m_clSymbolStatusOn)
                {
                    SymbolRef orgValue = m_clSymbolStatusOn;
                    m_clSymbolStatusOn = value;
                    PropertyChanged("SymbolStatusOn", orgValue, m_clSymbolStatusOn);
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display when the status element shows 'On'.
        /// </summary>
        [LocalizedText(">ElementSwitchControl_MarkingStatusOn", "2|PropCategory_Function"), DisplayOrder(420)]
        public TextRef MarkingStatusOn
        {
            get {
                // The default text is filled in only in Text mode. In Symbol mode a null field
                // stays null and is returned as null. Once ViewModeStatusOn becomes Text, the next
                // read stores the localized "Default_MarkingStatusOn" text in the field.
                if (m_clMarkingStatusOn == null || m_clMarkingStatusOn.IsEmpty)
                {
                    if (this.ViewModeStatusOn == ViewMode.Text)
                        m_clMarkingStatusOn = GetLocalizedDefaultText("Default_MarkingStatusOn");
                }
                return m_clMarkingStatusOn;
            }
            set
            {
                if (value != m_clMarkingStatusOn)
                {
                    TextRef orgValue = m_clMarkingStatusOn;
                    m_clMarkingStatusOn = value;
                    PropertyChanged("MarkingStatusOn", orgValue, m_clMarkingStatusOn);
                }
            }
        }

        #endregion StatusOn

        #region StatusOff

        /// <summary>
        /// Gets or sets whether the status element 'Off' shows a symbol or some text.
        /// </summary>
        [LocalizedText("ElementSwitchControl_ViewModeStatusOff", "2|PropCategory_Function"), DisplayOrder(500)]
        [DefaultValue(ViewMode.Symbol)]
        [AffectsPropertyVisibility]
        public ViewMode ViewModeStatusOff
        {
            get
            {
                return m_enViewModeStatusOff;
            }
            set
            {
                // Same pattern as ViewModeStatusOn: no-op on an equal value, one undo step, and a
                // visibility refresh for SymbolStatusOff and MarkingStatusOff.
                if (value != m_enViewModeStatusOff)
                {
                    ParentUndoUnit undoGrp = StartUndoTransaction(false, null);
                    try
                    {
                        ViewMode orgValue = m_enViewModeStatusOff;
                        m_enViewModeStatusOff = value;
                        PropertyChanged("ViewModeStatusOff", orgValue, m_enViewModeStatusOff);

                        PropertyVisibilityChanged();
                        EndUndoTransaction(undoGrp, true);
                    }
                    catch (Exception)
                    {
                        EndUndoTransaction(undoGrp, false);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the symbol to display in when the status element shows 'Off'.
        /// </summary>
        [LocalizedText(">ElementSwitchControl_SymbolStatusOff", "2|PropCategory_Function"), DisplayOrder(510)]
        public SymbolRef SymbolStatusOff
        {
            get
            {
                if (m_clSymbolStatusOff == null || m_clSymbolStatusOff.IsEmpty)
                {
                    // The Off state has its own fixed default symbol, distinct from the one used
                    // for On.
                    m_clSymbolStatusOff = new SymbolRef(2);
                }
                return m_clSymbolStatusOff;
            }
            set
            {
                if (value != m_clSymbolStatusOff)
                {
                    SymbolRef orgValue = m_clSymbolStatusOff;
                    m_clSymbolStatusOff = value;
                    PropertyChanged("SymbolStatusOff", orgValue, m_clSymbolStatusOff);
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display when the status element shows 'Off'.
        /// </summary>
        [LocalizedText(">ElementSwitchControl_MarkingStatusOff", "2|PropCategory_Function"), DisplayOrder(520)]
        public TextRef MarkingStatusOff
        {
            get
            {
                if (m_clMarkingStatusOff == null || m_clMarkingStatusOff.IsEmpty)
                {
                    // The Off text default depends only on ViewModeStatusOff, not on the other
                    // groups' modes.
                    if (this.ViewModeStatusOff == ViewMode.Text)
                        m_clMarkingStatusOff = GetLocalizedDefaultText("Default_MarkingStatusOff");
                }
                return m_clMarkingStatusOff;
            }
            set
            {
                if (value != m_clMarkingStatusOff)
                {
                    TextRef orgValue = m_clMarkingStatusOff;
                    m_clMarkingStatusOff = value;
                    PropertyChanged("MarkingStatusOff", orgValue, m_clMarkingStatusOff);
                }
            }
        }

        #endregion StatusOff

        #region StatusAuto

        /// <summary>
        /// Gets or sets whether the status element 'auto' shows a symbol or some text.
        /// </summary>
        [LocalizedText("ElementSwitchControl_ViewModeStatusAuto", "2|PropCategory_Function"), DisplayOrder(600)]
        [DefaultValue(ViewMode.Symbol)]
        [AffectsPropertyVisibility]
        public ViewMode ViewModeStatusAuto
        {
            get
            {
                return m_enViewModeStatusAuto;
            }
            set
            {
                // Same undo-wrapped pattern, deciding visibility of SymbolStatusAuto and
                // MarkingStatusAuto.
                if (value != m_enViewModeStatusAuto)
                {
                    ParentUndoUnit undoGrp = StartUndoTransaction(false, null);
                    try
                    {
                        ViewMode orgValue = m_enViewModeStatusAuto;
                        m_enViewModeStatusAuto = value;
                        PropertyChanged("ViewModeStatusAuto", orgValue, m_enViewModeStatusAuto);

                        PropertyVisibilityChanged();
                        EndUndoTransaction(undoGrp, true);
                    }
                    catch (Exception)
                    {
                        EndUndoTransaction(undoGrp, false);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the symbol to display in when the status element shows 'Auto'.
        /// </summary>
        [LocalizedText(">ElementSwitchControl_SymbolStatusAuto", "2|PropCategory_Function"), DisplayOrder(610)]
        public SymbolRef SymbolStatusAuto
        {
            get
            {
                if (m_clSymbolStatusAuto == null || m_clSymbolStatusAuto.IsEmpty)
                {
                    // The Auto state likewise gets its own fixed default symbol when empty.
                    m_clSymbolStatusAuto = new SymbolRef(19);
                }
                return m_clSymbolStatusAuto;
            }
            set
            {
                if (value != m_clSymbolStatusAuto)
                {
                    SymbolRef orgValue = m_clSymbolStatusAuto;
                    m_clSymbolStatusAuto = value;
                    PropertyChanged("SymbolStatusAuto", orgValue, m_clSymbolStatusAuto);
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display when the status element shows 'Auto'.
        /// </summary>
        [LocalizedText(">ElementSwitchControl_MarkingStatusAuto", "2|PropCategory_Function"), DisplayOrder(620)]
        public TextRef MarkingStatusAuto
        {
            get
            {
                if (m_clMarkingStatusAuto == null || m_clMarkingStatusAuto.IsEmpty)
                {
                    // As with On and Off, an empty Auto text is returned unchanged unless
                    // ViewModeStatusAuto is Text.
                    if (this.ViewModeStatusAuto == ViewMode.Text)
                        m_clMarkingStatusAuto = GetLocalizedDefaultText("Default_MarkingStatusAuto");
                }
                return m_clMarkingStatusAuto;
            }
            set
            {
                if (value != m_clMarkingStatusAuto)
                {
                    TextRef orgValue = m_clMarkingStatusAuto;
                    m_clMarkingStatusAuto = value;
                    PropertyChanged("MarkingStatusAuto", orgValue, m_clMarkingStatusAuto);
                }
            }
        }

        #endregion StatusAuto
#endregion STATUS

//////////////////////////////////////////////
#region BUTTON
//////////////////////////////////////////////

        /// <summary>
        /// Gets or sets whether the pushbutton element shows a symbol or some text.
        /// </summary>
        [LocalizedText("ElementSwitchControl_ViewModeButtons", "2|PropCategory_Function"), DisplayOrder(700)]
        [DefaultValue(ViewMode.Symbol)]
        [AffectsPropertyVisibility]
        public ViewMode ViewModeButtons
        {
            get
            {
                return m_enViewModeButtons;
            }
            set
            {
                // This one mode switches four properties at once: both button symbols and both
                // button markings, matched by name prefix in IsPropertyVisible.
                if (value != m_enViewModeButtons)
                {
                    ParentUndoUnit undoGrp = StartUndoTransaction(false, null);
                    try
                    {
                        ViewMode orgValue = m_enViewModeButtons;
                        m_enViewModeButtons = value;
                        PropertyChanged("ViewModeButtons", orgValue, m_enViewModeButtons);
                        PropertyVisibilityChanged();
                        EndUndoTransaction(undoGrp, true);
                    }
                    catch (Exception)
                    {
                        EndUndoTransaction(undoGrp, false);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the symbol to display in the pushbutton when it is 'On'.
        /// </summary>
        [LocalizedText(">ElementSwitchControl_SymbolButtonOn", "2|PropCategory_Function"), DisplayOrder(710)]
        public SymbolRef SymbolButtonOn
        {
            get
            {
                // Button symbols follow the same lazy-default rule as the status symbols, each
                // with its own fixed default.
                if (m_clSymbolButtonOn == null || m_clSymbolButtonOn.IsEmpty)
                {
                    m_clSymbolButtonOn = new SymbolRef(3);
                }
                return m_clSymbolButtonOn;
            }
            set
            {
                if (value != m_clSymbolButtonOn)
                {
                    SymbolRef orgValue = m_clSymbolButtonOn;
                    m_clSymbolButtonOn = value;
                    PropertyChanged("SymbolButtonOn", orgValue, m_clSymbolButtonOn);
                }
            }
        }

        /// <summary>
        /// Gets or sets the symbol to display in the pushbutton when it is 'Off'.
        /// </summary>
        [LocalizedText(">ElementSwitchControl_SymbolButtonOff", "2|PropCategory_Function"), DisplayOrder(711)]
        public SymbolRef SymbolButtonOff
        {
            get
            {
                if (m_clSymbolButtonOff == null || m_clSymbolButtonOff.IsEmpty)
                {
                    m_clSymbolButtonOff = new SymbolRef(4);
                }
                return m_clSymbolButtonOff;
            }
            set
            {
                if (value != m_clSymbolButtonOff)
                {
                    SymbolRef orgValue = m_clSymbolButtonOff;
                    m_clSymbolButtonOff = value;
                    PropertyChanged("SymbolButtonOff", orgValue, m_clSymbolButtonOff);
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display in the pushbutton when it is 'On'.
        /// </summary>
        [LocalizedText(">ElementSwitchControl_MarkingButtonOn", "2|PropCategory_Function"), DisplayOrder(720)]
        public TextRef MarkingButtonOn
        {
            get
            {
                if (m_clMarkingButtonOn == null || m_clMarkingButtonOn.IsEmpty)
                {
                    // Both button markings read the shared ViewModeButtons, so switching it to
                    // Text lets both texts take their localized defaults on their next read.
                    if (this.ViewModeButtons == ViewMode.Text)
                        m_clMarkingButtonOn = GetLocalizedDefaultText("Default_MarkingButtonOn");
                }
                return m_clMarkingButtonOn;
            }
            set
            {
                if (value != m_clMarkingButtonOn)
                {
                    TextRef orgValue = m_clMarkingButtonOn;
                    m_clMarkingButtonOn = value;
                    PropertyChanged("MarkingButtonOn", orgValue, m_clMarkingButtonOn);
                }
            }
        }

        /// <summary>
        /// Gets or sets the text to display in the pushbutton when it is 'Off'.
        /// </summary>
        [LocalizedText(">ElementSwitchControl_MarkingButtonOff", "2|PropCategory_Function"), DisplayOrder(721)]
        public TextRef MarkingButtonOff
        {
            get
            {
                if (m_clMarkingButtonOff == null || m_clMarkingButtonOff.IsEmpty)
                {
                    if (this.ViewModeButtons == ViewMode.Text)
                        m_clMarkingButtonOff = GetLocalizedDefaultText("Default_MarkingButtonOff");
                }
                return m_clMarkingButtonOff;
            }
            set
            {
                if (value != m_clMarkingButtonOff)
                {
                    TextRef orgValue = m_clMarkingButtonOff;
                    m_clMarkingButtonOff = value;
                    PropertyChanged("MarkingButtonOff", orgValue, m_clMarkingButtonOff);
                }
            }
        }

#endregion BUTTON



        /// <summary>
        /// Gets or sets whether the lockable on/off feature should be available.
        /// </summary>
        [LocalizedText("ElementSwitchControl_Lockable", "2|PropCategory_Function"), DisplayOrder(900)]
        [DefaultValue(false)]
        [AffectsCommunicationObjectVisibility]
        [AffectsPropertyVisibility]
        public bool Lockable
        {
            get
            {
                return m_boLockable;
            }
            set
            {
                // Comparing the boxed bools with object.Equals gives the same result as a plain
                // inequality test here.
                if (!object.Equals(value, m_boLockable))
                {
                    ParentUndoUnit undoGrp = StartUndoTransaction(false, null);
                    try 
                    {
                        // The association check runs before the field is assigned. If the user
                        // refuses, it throws OperationAbortedException, the catch block closes the
                        // transaction with false and rethrows, and m_boLockable keeps its old
                        // value.
                        CheckOkToDeleteAssociations("Lockable", value);
                        bool orgValue = m_boLockable;
                        m_boLockable = value;
                        PropertyChanged("Lockable", orgValue, m_boLockable);
                        // Both refreshes are required: SendOnUnlock's visibility and the "Lock"
                        // object's visibility each depend on Lockable.
                        PropertyVisibilityChanged();
                        CommunicationObjectVisibilityChanged();
                        EndUndoTransaction(undoGrp, true);
                    }
                    catch (Exception)
                    {
                        EndUndoTransaction(undoGrp, false);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Whether the status should be sent each time the lock is unlocked.
        /// </summary>
        [LocalizedText(">ElementSwitchControl_SendOnUnlock", "2|PropCategory_Function"), DisplayOrder(930)]
        [DefaultValue(false)]
        public bool SendOnUnlock
        {
            get
            {
                return m_boSendOnUnlock;
            }
            set
            {
                // No undo transaction or visibility refresh is needed, because nothing else
                // depends on SendOnUnlock.
                if (!object.Equals(value, m_boSendOnUnlock))
                {
                    bool orgValue = m_boSendOnUnlock;
                    m_boSendOnUnlock = value;
                    PropertyChanged("SendOnUnlock", orgValue, m_boSendOnUnlock);
                }
            }
        }



        ////////////////////////////////////////////////
        // per PropertyDefaults feature implementation
        ////////////////////////////////////////////////
        private bool ShouldSerializeMarkingButtonOn()
        {
            // ShouldSerializeX and ResetX are the System.ComponentModel naming conventions that
            // property descriptors find by reflection. Here the raw field, not the getter's lazily
            // filled value, is passed together with the resource key of its default, so checking
            // whether to serialize never triggers the lazy default.
            return ImplementShouldSerializeText(m_clMarkingButtonOn, "Default_MarkingButtonOn");
        }
        private bool ShouldSerializeMarkingButtonOff()
        {
            return ImplementShouldSerializeText(m_clMarkingButtonOff, "Default_MarkingButtonOff");
        }
        /// <summary>
        /// Reset goes through the property setter, so restoring the default raises PropertyChanged
        /// like any other edit.
        /// </summary>
        private void ResetMarkingButtonOn()
        {
            this.MarkingButtonOn = GetLocalizedDefaultText("Default_MarkingButtonOn");
        }
        private void ResetMarkingButtonOff()
        {
            this.MarkingButtonOff = GetLocalizedDefaultText("Default_MarkingButtonOff");
        }
        /// <summary>
        /// The three status markings follow the same serialize and reset pair as the button
        /// markings, each keyed to its own default resource.
        /// </summary>
        private bool ShouldSerializeMarkingStatusOn()
        {
            return ImplementShouldSerializeText(m_clMarkingStatusOn, "Default_MarkingStatusOn");
        }
        private bool ShouldSerializeMarkingStatusOff()
        {
            return ImplementShouldSerializeText(m_clMarkingStatusOff, "Default_MarkingStatusOff");
        }
        private bool ShouldSerializeMarkingStatusAuto()
        {
            return ImplementShouldSerializeText(m_clMarkingStatusAuto, "Default_MarkingStatusAuto");
        }
        private void ResetMarkingStatusOn()
        {
            this.MarkingStatusOn = GetLocalizedDefaultText("Default_MarkingStatusOn");
        }
        private void ResetMarkingStatusOff()
        {
            this.MarkingStatusOff = GetLocalizedDefaultText("Default_MarkingStatusOff");
        }
        private void ResetMarkingStatusAuto()
        {
            this.MarkingStatusAuto = GetLocalizedDefaultText("Default_MarkingStatusAuto");
        }

        /// <summary>
        /// Implements only-show-symbol-or-text-as-selected semantic.
        /// </summary>
        /// <param name="prop">The property descriptor.</param>
        /// <returns>True if property is visible with the current settings.</returns>
        protected override bool IsPropertyVisible(PropertyDescriptor prop)
        {
            // The base class can hide a property outright; only properties it leaves visible are
            // filtered by this element's modes.
            if (!base.IsPropertyVisible(prop))
            {
                return false;
            }
            switch (prop.Name)
            {
                // SendOnUnlock only makes sense with the lock feature, so it appears only while
                // Lockable is true.
                case "SendOnUnlock":
                    return this.Lockable;
                // Each status symbol/marking pair is mutually exclusive. For example, with
                // ViewModeStatusOn = Text, SymbolStatusOn returns false and MarkingStatusOn
                // returns true.
                case "SymbolStatusOn":
                    return (this.ViewModeStatusOn == ViewMode.Symbol);
                case "MarkingStatusOn":
                    return (this.ViewModeStatusOn == ViewMode.Text);
                case "SymbolStatusOff":
                    return (this.ViewModeStatusOff == ViewMode.Symbol);
                case "MarkingStatusOff":
                    return (this.ViewModeStatusOff == ViewMode.Text);
                case "SymbolStatusAuto":
                    return (this.ViewModeStatusAuto == ViewMode.Symbol);
                case "MarkingStatusAuto":
                    return (this.ViewModeStatusAuto == ViewMode.Text);
                default:
                    {
                        // Prefix matching covers SymbolButtonOn/Off and MarkingButtonOn/Off
                        // together. The status names matched above do not start with these
                        // prefixes, and any other name not handled above stays visible.
                        if   (prop.Name.StartsWith("SymbolButton"))
                            return (this.ViewModeButtons == ViewMode.Symbol);
                        else if (prop.Name.StartsWith("MarkingButton"))
                            return (this.ViewModeButtons == ViewMode.Text);
                        else
                            return true;
                    }
            }
        }

        /// <summary>
        /// Implements supports-optional-lock-communication-object semantic.
        /// </summary>
        /// <param name="co">The communication object to query.</param>
        /// <returns>True if communication object is visible with the current setting.</returns>
        protected override bool IsCommunicationObjectVisible(CommunicationObject co)
        {
            // The "Lock" object is shown only while Lockable is true; every other object is left
            // to the base rule.
            if (co.Name == "Lock")
            {
                return this.Lockable;
            }
            else
            {
                return base.IsCommunicationObjectVisible(co);
            }
        }

        /// <summary>
        /// Implements output communication object creation.
        /// </summary>
        protected override void CreateExternalCommunicationObjects()
        {
            // The one external object, "Control", is created here with fixed arguments, as given.
            m_aclExternalCommunicationObjects = new CommunicationObject[]
            {
                new CommunicationObject(this, "Control",
                        false,
                        (short)2, (short)1, "T"),
            };
        }

        /// <summary>
        /// Prepares the element to support deletion of an input communication object.
        /// </summary>
        /// <param name="strProperty">The name of the property that changed.</param>
        /// <param name="value">The new value of the property (not parsed by this method).</param>
        private void CheckOkToDeleteAssociations(string strProperty, object value)
        {
            // Affected objects are gathered first so that the user can be asked once for all of
            // them.
            ArrayList alAffectedCO = new ArrayList();
            foreach (CommunicationObject co in CommunicationObjects)
            {
                if (co.GroupAddresses.Length > 0) // as opposed to being a latent connection
                {
                    // Implement supports-optional-lock-communication-object semantic.
                    if ((strProperty == "Lockable") && (co.Name == "Lock")) alAffectedCO.Add(co);
                }
            }
            // With nothing affected, no question is asked. Otherwise a refusal from
            // OkToDeleteAssociations aborts the change by throwing, which the Lockable setter
            // turns into a rolled-back transaction. The check runs whether Lockable is being
            // turned on or off.
            if ((alAffectedCO.Count > 0) && !OkToDeleteAssociations(this, strProperty, (CommunicationObject[])alAffectedCO.ToArray(typeof(CommunicationObject))))
            {
                throw new OperationAbortedException();
            }
        }


        ///////////////////////////////////////////////////////////////////////
        // Below here, element data types and image generation (project export)
        ///////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Overriden to save the image of the library element
        /// to a device image stream.
        /// </summary>
        /// <param name="ctxt">The context.</param>
        public override void CreateImage(CreateImageContext ctxt)
        {
            // Note: indexes must be invalidated BEFORE the loops in this procedure!
            InvalidateCommunicationObjectIndexes();

            // The header is written first, and the returned position is kept so that
            // PatchElementSize can record the element's final size once all data has been written.
            ushort posPatchMe = ctxt.WriteElementHeader(0, ParamDesc.SwitchControl);

            // Every write from here on has a counterpart in LoadFromImage at the same position;
            // changing, adding or removing one without the other shifts every later field.
            ctxt.WriteElementData((ResourceRef)this.Caption);
            ctxt.WriteElementData(this.Visible);

            ctxt.WriteElementData((byte)ViewModeStatusOn);
            ctxt.WriteElementData((byte)ViewModeStatusOff);
            ctxt.WriteElementData((byte)ViewModeStatusAuto);
            // Reading through the getters means empty symbols are exported as their defaults,
            // while an empty marking gets its localized default only if its group is in Text mode.
            ctxt.WriteElementData((ResourceRef)SymbolStatusOn);
            ctxt.WriteElementData((ResourceRef)SymbolStatusOff);
            ctxt.WriteElementData((ResourceRef)SymbolStatusAuto);
            ctxt.WriteElementData((ResourceRef)MarkingStatusOn);
            ctxt.WriteElementData((ResourceRef)MarkingStatusOff);
            ctxt.WriteElementData((ResourceRef)MarkingStatusAuto);
            ctxt.WriteElementData((ResourceRef)SymbolButtonOn);
            ctxt.WriteElementData((ResourceRef)SymbolButtonOff);
            ctxt.WriteElementData((ResourceRef)MarkingButtonOn);
            ctxt.WriteElementData((ResourceRef)MarkingButtonOff);
            // The button view mode comes after the button references, unlike the status modes,
            // which precede their references; the loader reads them in this same order.
            ctxt.WriteElementData((byte)ViewModeButtons);

            ctxt.WriteElementData(this.Lockable);
            // A fixed word is written after Lockable, and the loader reads and discards exactly
            // one word at the same position.
            ctxt.WriteElementData((ushort)65535);

            ctxt.WriteElementData(this.SendOnUnlock);

            ushort index;
            ushort count;

            // Only the currently visible communication objects are exported, so whether "Lock" is
            // included depends on Lockable. The context returns the index and count of the written
            // block.
            ctxt.CreateCommunicationObjects(this.VisibleCommunicationObjects, out index, out count);

            // Index and count are stored after the element's own settings so that the loader can
            // locate the communication-object block.
            ctxt.WriteElementData(index);
            ctxt.WriteElementData(count);

            // All data is written, so the size reserved in the header can now be filled in.
            ctxt.PatchElementSize(posPatchMe);
        }

        /// <summary>
        /// Overriden to restore information from the project file.
        /// </summary>
        /// <param name="ctxt">The context</param>
        public override void LoadFromImage(LoadImageContext ctxt)
        {
            // Values are restored through the property setters, so each change raises
            // PropertyChanged, and the view-mode and Lockable setters also open undo transactions
            // and refresh visibility.
            this.Caption = ctxt.ReadElementDataTextRef();
            this.Visible = ctxt.ReadElementDataBool();

            // The three status modes are read before any reference, in the same order CreateImage
            // wrote them.
            this.ViewModeStatusOn = (ViewMode)ctxt.ReadElementDataByte();
            this.ViewModeStatusOff = (ViewMode)ctxt.ReadElementDataByte();
            this.ViewModeStatusAuto = (ViewMode)ctxt.ReadElementDataByte();
            this.SymbolStatusOn = ctxt.ReadElementDataSymbolRef();
            this.SymbolStatusOff = ctxt.ReadElementDataSymbolRef();
            this.SymbolStatusAuto = ctxt.ReadElementDataSymbolRef();
            this.MarkingStatusOn = ctxt.ReadElementDataTextRef();
            this.MarkingStatusOff = ctxt.ReadElementDataTextRef();
            this.MarkingStatusAuto = ctxt.ReadElementDataTextRef();
            this.SymbolButtonOn = ctxt.ReadElementDataSymbolRef();
            this.SymbolButtonOff = ctxt.ReadElementDataSymbolRef();
            this.MarkingButtonOn = ctxt.ReadElementDataTextRef();
            this.MarkingButtonOff = ctxt.ReadElementDataTextRef();
            this.ViewModeButtons = (ViewMode)ctxt.ReadElementDataByte();

            // Restoring Lockable runs its association check and may ask the user. Lockable is
            // restored before the communication objects are read at the end, where "Lock" is
            // included in the visible set only when Lockable is true.
            this.Lockable = ctxt.ReadElementDataBool();
            // This word is read only to stay in step with the constant written by CreateImage; its
            // value is ignored.
            ctxt.ReadElementDataWord();

            this.SendOnUnlock = ctxt.ReadElementDataBool();

            // Index and count locate this element's communication objects in the image, as
            // recorded by CreateCommunicationObjects during export.
            ushort wCOindex = ctxt.ReadElementDataWord();
            ushort cCO      = ctxt.ReadElementDataWord();

            // The objects are read into the visible set, which should match the set exported by
            // CreateImage for the same Lockable value.
            ctxt.ReadCommunicationObjects(this.VisibleCommunicationObjects, wCOindex, cCO);
        }

        /// <summary>
        /// Implements the deserialization constructor that is required
        /// in order for a ISerializable class to work properly with
        /// .NET serialization.
        /// </summary>
        /// <param name="clInfo">The SerializationInfo object that
        /// contains the serialized data to be deserialized.</param>
        /// <param name="clContext">The StreamingContext object that
        /// provides the context for the deserialization operation.</param>
        protected SwitchControl(SerializationInfo clInfo, StreamingContext clContext)
            : base(clInfo, clContext)
        {
        }
    }
}
