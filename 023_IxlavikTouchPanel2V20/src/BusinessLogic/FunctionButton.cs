/*
 * Models a touch panel button whose behaviour comes from three linked settings: the control
 * philosophy (one or two buttons), a main function, and a sub function whose masked bits are read
 * as a main function. Each setter acts only on a real change. It validates the value and calls
 * CheckOkToDeleteAssociations, then changes its fields and raises notifications inside one undo
 * transaction. On any exception that transaction is ended with false and the exception is
 * rethrown. Changes flow downward: ControlPhilosophy and MainFunction each pick a default
 * SubFunction, and SubFunction writes the MainFunction field back when its masked bits disagree.
 * The symbol and marking defaults and the state object's visibility are then recomputed from the
 * resulting combination.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;


namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    [Serializable]
    [LocalizedText("ElementClass_FunctionButton")]
    [UIImage(UIElementImageIndex.FunctionButton)]
    public class FunctionButton : Button
    {
        #region Constructor

        /// <summary>
        /// The fields are written directly rather than through their setters, so no undo
        /// transaction, association check or change notification runs while the object is built.
        /// The symbol and marking defaults and the state object's visibility are then derived from
        /// these starting values; Switch makes the state object visible.
        /// </summary>
        public FunctionButton() : base()
        {
            m_enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
            m_enMainFunction      = ButtonMainFunction.Switch;
            m_enSubFunction       = ButtonFunction.SwitchTwoButton;
            SetSymbolTextDefaultValues();
            ResetStateComObjectVisible();
		}

        /// <summary>
        /// Adds nothing to the base deserialization; unlike the default constructor it applies no
        /// defaults, so symbols, markings and state visibility are not recomputed.
        /// </summary>
        protected FunctionButton(SerializationInfo clInfo, StreamingContext clContext) : base(clInfo, clContext)
        {
        }

        #endregion


        #region Public properties - ControlPhilosophy

        /// <summary>
        /// number of buttons
        /// </summary>
        [LocalizedText("ElementButton_ControlPhilosophy", "2|PropCategory_Function")]
		[DisplayOrder(200)]
		[DefaultValue(ButtonControlPhilosophy.TwoButton)]
        [AffectsPropertyVisibility]
        [AffectsCommunicationObjectVisibility]
        public override ButtonControlPhilosophy ControlPhilosophy
        {
            get
            {
                return m_enControlPhilosophy;
            }

            set
            {
                if (value != m_enControlPhilosophy)
                {
                    // set default value, and change implicitly also variables used inside CheckOkToDelete
                    ButtonFunction enSubFunction = (value == ButtonControlPhilosophy.TwoButton) ? ButtonFunction.SwitchTwoButton: ButtonFunction.SwitchToggle;
                    // This check runs before the undo transaction is opened, so if it throws there
                    // is no transaction to close. It is given the main function implied by the
                    // masked bits of the Switch sub function for the new philosophy.
                    CheckOkToDeleteAssociations("MainFunction", (ButtonMainFunction)(enSubFunction & ButtonFunction.Mask));

                    ParentUndoUnit clParentUndoUnit = StartUndoTransaction(false);
                    try
                    {
                        ButtonControlPhilosophy enOldValue = m_enControlPhilosophy;

                        m_enControlPhilosophy = value;
                        PropertyChanged("ControlPhilosophy", enOldValue, m_enControlPhilosophy);

                        // This goes through the SubFunction setter rather than the field, so that
                        // setter also rewrites MainFunction when the new sub function's masked
                        // bits differ from it. If SubFunction already holds this value, the setter
                        // does nothing.
                        this.SubFunction = (value == ButtonControlPhilosophy.TwoButton) ? ButtonFunction.SwitchTwoButton: ButtonFunction.SwitchToggle;
                        // Symbol and marking defaults are refreshed only once the button has a
                        // parent. The SubFunction setter above makes the same check, so with a
                        // parent they can be set twice in one change.
                        if (Parent != null)
                        {
                            SetSymbolTextDefaultValues();
                        }
                        // -----------------------
                        // notify client of changes
                        // -----------------------

                        PropertyVisibilityChanged();
                        // ----------------------------------
                        // mark current transaction as closed
                        // ----------------------------------
                        EndUndoTransaction(clParentUndoUnit, true);
                    }
                    catch (Exception)
                    {
                        // A failed step ends the transaction with false and rethrows, so the
                        // caller still sees the original exception.
                        EndUndoTransaction(clParentUndoUnit, false);
                        throw;
                    }
                }
            }
        }

        #endregion


        #region MainFunction
        /// <summary>
        /// Main func
        /// </summary>
        [LocalizedText(">ElementButton_MainFunction", "2|PropCategory_Function")]
		[DisplayOrder(210)]
		[DefaultValue(ButtonMainFunction.Switch)]
        [AffectsPropertyVisibility]
        [AffectsCommunicationObjectVisibility]
        public override ButtonMainFunction MainFunction
        {
            get
            {
                return m_enMainFunction;
            }

            set
            {
                if (value != m_enMainFunction)
                {
                    // Navigation and Browser are passed to ReportPropertyOutOfRange. This method
                    // itself does not return afterwards; it goes on to the compatibility check
                    // below.
                    if ((value == ButtonMainFunction.Navigation) || (value == ButtonMainFunction.Browser))
                    {
                        ReportPropertyOutOfRange("MainFunction", value);
                    }

                    // The allowed main functions depend on the philosophy. TwoButton accepts
                    // Switch, Dim and Blinds; OneButton accepts Switch, SceneOld, SceneNew and
                    // Value. Any other value is traced and rejected with ArgumentException before
                    // any state changes, and a philosophy other than these two skips the check
                    // entirely.
                    switch (ControlPhilosophy)
                    {
                        case ButtonControlPhilosophy.TwoButton:
                            {
                                switch (value)
                                {
                                    case ButtonMainFunction.Switch:
                                    case ButtonMainFunction.Dim:
                                    case ButtonMainFunction.Blinds:
                                        {
                                            break;
                                        }
                                    default:
                                        {
                                            System.Diagnostics.Trace.WriteLine("W#MainFunction " + value + " not compatible with ControlPhilosophy " + ControlPhilosophy);
                                            throw new System.ArgumentException();
                                        }
                                }
                                break;
                            }
            
                        case ButtonControlPhilosophy.OneButton:
                            {
                                switch (value)
                                {
                                    case ButtonMainFunction.Switch:
                                    case ButtonMainFunction.SceneOld:
                                    case ButtonMainFunction.SceneNew:
                                    case ButtonMainFunction.Value:
                                        {
                                            break;
                                        }
                                    default:
                                        {
                                            System.Diagnostics.Trace.WriteLine("W#MainFunction " + value + " not compatible with ControlPhilosophy " + ControlPhilosophy);
                                            throw new System.ArgumentException();
                                        }
                                }
                                break;
                            }
                    }

                    // Like ControlPhilosophy, this runs the association check before the
                    // transaction is opened.
                    CheckOkToDeleteAssociations("MainFunction", value);

                    ParentUndoUnit clParentUndoUnit = StartUndoTransaction(false);
                    try
                    {
                        ButtonMainFunction enOldValue = m_enMainFunction;

                        // The field is written before a sub function is chosen. When the
                        // SubFunction setter below compares its masked bits with MainFunction, it
                        // therefore already sees the new value.
                        m_enMainFunction = value;
                        PropertyChanged("MainFunction", enOldValue, m_enMainFunction);

                        // Each main function picks a default sub function, using the philosophy
                        // where the two cases differ. For example, Blinds gives BlindsTwoButton
                        // under TwoButton and BlindsUpEIB otherwise, while SceneOld always gives
                        // Scene1.
                        switch (m_enMainFunction)
                        {
                            case ButtonMainFunction.Switch:
                            {
                                if (ControlPhilosophy  == ButtonControlPhilosophy.TwoButton)
                                {
                                    SubFunction = ButtonFunction.SwitchTwoButton;
                                }
                                else
                                {
                                    SubFunction = ButtonFunction.SwitchToggle;
                                }
                                break;
                            }

                            case ButtonMainFunction.Dim:
                            {
                                if (ControlPhilosophy  == ButtonControlPhilosophy.TwoButton)
                                {
                                    SubFunction = ButtonFunction.DimTwoButton;
                                }
                                else
                                {
                                    SubFunction = ButtonFunction.DimOnBrighter;
                                }
                                break;
                            }

                            case ButtonMainFunction.Blinds:
                            {
                                if (ControlPhilosophy == ButtonControlPhilosophy.TwoButton)
                                {
                                    SubFunction = ButtonFunction.BlindsTwoButton;
                                }
                                else
                                {
                                    SubFunction = ButtonFunction.BlindsUpEIB;
                                }
                                break;
                            }

                            case ButtonMainFunction.SceneOld:
                            {
                                SubFunction = ButtonFunction.Scene1;
                                break;
                            }

                            case ButtonMainFunction.SceneNew:
                            {
                                // SceneNew follows the scene philosophy in Root.GeneralSettings:
                                // Normal gives SceneRecall and any other setting gives
                                // SceneRecallSave. A button with no Root falls back to
                                // SceneRecall.
                                if (Root != null)
                                {
                                    GeneralSettings clGeneralSettings = Root.GeneralSettings;

                                    if (clGeneralSettings.ScenePhilosophy == ScenePhilosophy.Normal)
                                    {
                                        SubFunction = ButtonFunction.SceneRecall;
                                    }
                                    else
                                    {
                                        SubFunction = ButtonFunction.SceneRecallSave;
                                    }
                                }
                                else
                                {
                                    SubFunction = ButtonFunction.SceneRecall;
                                }
                                break;
                            }

                            case ButtonMainFunction.Value:
                            {
                                SubFunction = ButtonFunction.Value;
                                break;
                            }
                        }

                        if (Parent != null)
                        {
                            SetSymbolTextDefaultValues();
                        }

                        // Vereinfachte Bedienung: Verknuepfung unsichtbar und Wertgeber Bedienung 1-taster taster sperren
                        switch (MainFunction)
                        {
                            case ButtonMainFunction.Switch:
                            case ButtonMainFunction.Dim:
                            case ButtonMainFunction.Blinds:
                                {
                                    break;
                                }
                            default:
                                {
                                    // For every main function except Switch, Dim and Blinds, the
                                    // lock behaviour is forced to KeepStateAndLock through its
                                    // property.
                                    this.LockBehavior = LockBehavior.KeepStateAndLock;
                                    break;
                                }
                        }

                        // -----------------------
                        // notify client of changes
                        // -----------------------

						ResetStateComObjectVisible();

						// The state object's visibility has just been reset from the new main
						// function, visible only for Switch and Dim. Both property visibility and
						// communication-object visibility are then refreshed for clients.
						PropertyVisibilityChanged();

                        CommunicationObjectVisibilityChanged();

                        // ----------------------------------
                        // mark current transaction as closed
                        // ----------------------------------
                        EndUndoTransaction(clParentUndoUnit, true);
                    }
                    catch (Exception)
                    {
                        EndUndoTransaction(clParentUndoUnit, false);
                        throw;
                    }
                }
            }
        }

        #endregion


        #region Public properties - Subfunction

        [LocalizedText(">>ElementButton_SubFunctionSwitch", "2|PropCategory_Function")]
		[DisplayOrder(220)]
		[DefaultValue(ButtonFunction.SwitchTwoButton)]
        [AffectsPropertyVisibility]
        [AffectsCommunicationObjectVisibility]
		public override ButtonFunction SubFunction
        {
            get
            {
                return m_enSubFunction;
            }

            set
            {

                if (value != m_enSubFunction)
                {
                    // Only the masked bits are compared, so any sub function in the Navigation or
                    // Browser group is reported, not just those exact values.
                    if (((value & ButtonFunction.Mask) == ButtonFunction.Navigation) ||
                        ((value & ButtonFunction.Mask) == ButtonFunction.Browser))
                    {
                        ReportPropertyOutOfRange("SubFunction", value);
                    }

                    // Unlike the ControlPhilosophy and MainFunction setters, this one opens the
                    // transaction before the association checks. A failing check therefore ends it
                    // through the catch below.
                    ParentUndoUnit clParentUndoUnit = StartUndoTransaction(false);
                    try
                    {
                        CheckOkToDeleteAssociations("SubFunction", value);

                        // Both sides are reduced to a byte before the mask is applied. When the
                        // main function encoded in the new sub function differs from the current
                        // MainFunction, the main function is changed to follow it.
                        if (((byte) value & (byte) ButtonFunction.Mask) != (byte) MainFunction)
                        {
                            CheckOkToDeleteAssociations("MainFunction", (ButtonMainFunction) ((byte) value & (byte) ButtonFunction.Mask));
                            
                            // assert: internal functions don't don't cause additional Undo actions, so we can
                            // depend that the changes get undone collectively in the parent transaction

                            ButtonMainFunction enOldValue0 = MainFunction;
                            ButtonMainFunction enNewValue0 = (ButtonMainFunction) ((byte) value & (byte) ButtonFunction.Mask);

                            // The field is written directly, bypassing the MainFunction setter. On
                            // this path there is no philosophy compatibility check, no default sub
                            // function, no LockBehavior change and no reset of
                            // StateComObjectVisible.
                            m_enMainFunction = enNewValue0;
                            PropertyChanged("MainFunction", enOldValue0, enNewValue0);
                        }

                        ButtonFunction enOldValue = m_enSubFunction;

                        m_enSubFunction = value;
                        PropertyChanged("SubFunction", enOldValue, m_enSubFunction);

                        if (Parent != null)
                        {
                            SetSymbolTextDefaultValues();
                        }

                        // -----------------------
                        // notify client of changes
                        // -----------------------
						PropertyVisibilityChanged();

                        CommunicationObjectVisibilityChanged();

                        // ----------------------------------
                        // mark current transaction as closed
                        // ----------------------------------
                        EndUndoTransaction(clParentUndoUnit, true);
                    }
                    catch (Exception)
                    {
                        EndUndoTransaction(clParentUndoUnit, false);
                        throw;
                    }
                }
            }
        }


        #endregion Public properties - Subfunction


        #region StateComObjectVisible
        /// <summary>
        /// Indicator that state object is visible
        /// </summary>
        [LocalizedText("ElementButton_StateComObjectVisible", "2|PropCategory_Function")]
        [DisplayOrder(500)]
        [AffectsCommunicationObjectVisibility]
        public bool StateComObjectVisible
        {
            get
            {
                return m_boStateComObjectVisible;
        }

            set
            {
                if (value != m_boStateComObjectVisible)
                {
                    ParentUndoUnit clParentUndoUnit = StartUndoTransaction(false);
                    try
                    {
                        // The association check receives the requested value inside the
                        // transaction, so if it throws, the catch ends the transaction with false.
                        CheckOkToDeleteAssociations("StateComObjectVisible", value);

                        bool boOldValue = m_boStateComObjectVisible;
                        m_boStateComObjectVisible = value;
                        PropertyChanged("StateComObjectVisible", boOldValue, m_boStateComObjectVisible);

                        // -----------------------
                        // notify client of changes
                        // -----------------------
                        CommunicationObjectVisibilityChanged();

                        // ----------------------------------
                        // mark current transaction as closed
                        // ----------------------------------
                        EndUndoTransaction(clParentUndoUnit, true);
                    }
                    catch (Exception)
                    {
                        EndUndoTransaction(clParentUndoUnit, false);
                        throw;
                    }
                }
            }
        }


        #endregion


        #region public methods - SetSymbolTextDefaultValues

        /// <summary>
        /// Reset the symbol and text properties to default values
        /// </summary>
        protected override void SetSymbolTextDefaultValues()
        {
            // When this flag is false, the current symbols and markings are kept unchanged.
            if (! m_boEnableSetSymbolTextDefaultValues)
                return;

            // All four defaults come from a single call and are applied through their properties,
            // left pair first, then right pair.
            GetDefaultSymbolMarking(out SymbolRef rclSymbolLeft, out TextRef rclTextLeft, out SymbolRef rclSymbolRight, out TextRef rclTextRight);

            SymbolLeft    = rclSymbolLeft;
            MarkingLeft  = rclTextLeft;
            SymbolRight   = rclSymbolRight;
            MarkingRight = rclTextRight;
        }

        #endregion


        #region Serialisation

        /// <summary>
        /// ShouldSerialize and Reset follow the System.ComponentModel naming pattern used by
        /// designers and property grids. They stand in for a DefaultValue attribute because the
        /// default depends on MainFunction. The value is serialized only when it differs from that
        /// default.
        /// </summary>
        private bool ShouldSerializeStateComObjectVisible()
        {
            return !(m_boStateComObjectVisible == GetDefaultStateComObjectVisible());
        }

        /// <summary>
        /// This goes through the setter, so an actual change opens an undo transaction, runs the
        /// association check and notifies clients; an unchanged value does nothing.
        /// </summary>
        private void ResetStateComObjectVisible()
        {
            StateComObjectVisible = GetDefaultStateComObjectVisible();
        }

        /// <summary>
        /// Returns true only for Switch and Dim; Blinds and every other main function give false.
        /// </summary>
        private bool GetDefaultStateComObjectVisible()
        {
            switch (this.MainFunction)
            {
                case ButtonMainFunction.Switch:
                case ButtonMainFunction.Dim:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

#endregion
	}
}
