using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// Seite vom Typ Zeitschaltuhr.
    /// </summary>
    [Serializable]
    [LocalizedText("ElementClass_Timer")]
    [UIImage(UIElementImageIndex.Timer)]
    public class Timer : PredefinedFunctionPage
    {
        private bool m_boEnableUserEdit;
        private bool m_boLockable;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public Timer()
        {
            // Must match DefaultValue(true) on EnableUserEdit, or the property grid shows a fresh
            // timer as changed.
            m_boEnableUserEdit = true;
            m_boLockable = false;

            this.m_aclInternalCommunicationObjects = new CommunicationObject[]
            {
                new CommunicationObject(this, "Lock", true, 1, 1, "W"),
            };

        }

        /// <summary>
        /// Konstruktor für die Deserialisierung.
        /// </summary>
        protected Timer(SerializationInfo clInfo, StreamingContext clContext)
            : base(clInfo, clContext)
        {
        }

        #region Functional Items Properties

        /// <summary>
        /// Ist Property 'true' kann der Benutzer die Zeitschaltuhr bearbeiten
        /// </summary>
        [LocalizedText("ElementTimer_EnableUserEdit", "2|PropCategory_Function")]
        [DefaultValue(true)]
        [DisplayOrder(110)]
        public bool EnableUserEdit
        {
            get { return m_boEnableUserEdit; }
            set
            {
                if (!Equals(value, m_boEnableUserEdit))
                {
                    bool boOld = m_boEnableUserEdit;
                    m_boEnableUserEdit = value;
                    PropertyChanged("EnableUserEdit", boOld, m_boEnableUserEdit);
                }
            }
        }

        /// <summary>
        /// Ist Property 'true' kann die Zeitschaltuhr für die Bedienung gesperrt werden
        /// </summary>
        [LocalizedText("ElementTimer_Lockable", "2|PropCategory_Function")]
        [DefaultValue(false)]
        [AffectsPropertyVisibility]
        [AffectsCommunicationObjectVisibility]
        [DisplayOrder(111)]
        public bool Lockable
        {
            get { return m_boLockable; }
            set
            {
                if (!Equals(value, m_boLockable))
                {
                    ParentUndoUnit clUndo = StartUndoTransaction();
                    try
                    {
                        // Runs before the field changes. A refusal throws
                        // OperationAbortedException, the catch rolls back the undo transaction,
                        // and Lockable keeps its old value.
                        CheckOkToDeleteAssociations("Lockable", value);

                        bool boOld = m_boLockable;
                        m_boLockable = value;
                        PropertyChanged("Lockable", boOld, m_boLockable);

                        PropertyVisibilityChanged();
                        // Must follow the assignment, since IsCommunicationObjectVisible reads
                        // Lockable.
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
        /// Gibt die Typen der untergeordneten Funktionsbausteine an.
        /// </summary>
        public override Type[] PossibleChildTypes
        {
            get
            {
                // Only TimerChannel is allowed here, and LoadFromImage likewise accepts only
                // TimerChannel elements as children.
                return new Type[]
                {
                    typeof(TimerChannel),
                };
            }
        }

        #endregion

        /// <summary>
        /// In der Zeitschaltuhr wird der Standardname der Eigenschaft Beschriftung generiert.
        /// </summary>
        public override void InitializeCaption()
        {
            // Returns without changing Caption while the timer is not attached to a root, device
            // or text resource manager.
            Root clRoot = Root;
            if (clRoot == null)
                return;

            Device clDevice = clRoot.Device;
            if (clDevice == null)
                return;

            TextResourceManager clMgr = clDevice.TextResourceManager;
            if (clMgr == null)
                return;

            string strStdCaption = GetStdCaption(clMgr, UniquenessRule.None);
            Caption = clMgr.FindOrAddTextResource(strStdCaption);       // Pattern: 363.0
        }

        /// <summary>
        /// Übernimmt die Sichtbarkeit der Eigenschaften aus der Basisklasse.
        /// </summary>
        protected override bool IsPropertyVisible(PropertyDescriptor prop)
        {
            if (!base.IsPropertyVisible(prop))
                return false;

            return true;
        }

        /// <summary>
        /// Zeigt das Kommunikationsobjekt für das Objekt "Sperren" im Objektinspektor nur dann an, wenn die Eigenschaft Sperrbar den Wert "true" enthält.
        /// </summary>
        protected override bool IsCommunicationObjectVisible(CommunicationObject co)
        {
            if (co.Name == "Lock")
                return Lockable;

            // Every object other than Lock is shown, and the base class rule is not consulted.
            return true;
        }

        /// <summary>
        /// Prüfung, ob die Eigenschaften deaktiviert werden kann.
        /// </summary>
        private void CheckOkToDeleteAssociations(string strProperty, object value)
        {
            System.Collections.ArrayList arlAffected = new System.Collections.ArrayList();
            foreach (CommunicationObject co in this.CommunicationObjects)
            {
                if (co.GroupAddresses.Length > 0)
                {
                    if (strProperty == "Lockable")
                    {
                        // Only turning Lockable off can cost the Lock object its addresses, so
                        // turning it on never asks.
                        if (!(bool)value)
                        {
                            if (co.Name == "Lock")
                                arlAffected.Add(co);
                        }
                    }
                }
            }

            if (arlAffected.Count > 0)
                if (!OkToDeleteAssociations(this, strProperty, (CommunicationObject[])arlAffected.ToArray(typeof(CommunicationObject))))
                    throw new OperationAbortedException();
        }

        /// <summary>
        /// Erstellt das Apparatebild der Zeitschaltuhr.
        /// </summary>
        public override void CreateImage(CreateImageContext ctxt)
        {
            InvalidateCommunicationObjectIndexes();

            // Two nested elements are written: this page header, and inside it the TimerGeneral
            // header with the timer data and channels. The inner size is patched first, then the
            // outer, since the outer size includes the inner element.
            ushort wPageElementPatch = ctxt.WriteElementHeader(0, ParamDesc.PageFunctionPredefined);

            // Pattern: 363.0
            ctxt.WriteElementData(Caption);

            // Pattern: 2.1
            ctxt.WriteElementData(Visible);

            // Pattern: 362
            ctxt.WriteElementData(PageID);

            // Pattern: 363.1,363.2,363.3
            ctxt.WriteElementData((ushort)0xffff);
            // Fixed false in the image. LoadFromImage reads this bool and discards it.
            ctxt.WriteElementData(false);
            ctxt.WriteElementData(PasswordProtection);

            // Pattern: 364
            ctxt.WriteElementData(PasswordUser);

            // Caption is written again inside TimerGeneral. On load this inner copy is read last
            // and overwrites the first.
            ushort wTimerPageElementPatch = ctxt.WriteElementHeader(0, ParamDesc.TimerGeneral);

            // Pattern: 809.0
            ctxt.WriteElementData(Caption);

            // Patterns: 811.1, 811.2
            ctxt.WriteElementData(EnableUserEdit);
            ctxt.WriteElementData(Lockable);

            // Pattern: 811.3, not supported
            ctxt.WriteElementData((ushort)0xffff);

            ushort wCommStart, wCommEnd;

            // Pattern: 230 (timer)
            ctxt.CreateCommunicationObjects(this.VisibleCommunicationObjects, out wCommStart, out wCommEnd);
            ctxt.WriteElementData(wCommStart);

            // Pattern: 231
            ctxt.WriteElementData(wCommEnd);

            // create all sub elements (timer channels)
            foreach (Element elem in this.Children)
            {
                // Each channel writes its own element inside TimerGeneral. LoadFromImage reads
                // them back in this order until no header is left.
                elem.CreateImage(ctxt);
            }

            ctxt.PatchElementSize(wTimerPageElementPatch);
            ctxt.PatchElementSize(wPageElementPatch);
        }

        /// <summary>
        ///  Liest die Daten aus einem Ladekontext der Zeitschaltuhr in einer definierten Reihenfolge ein und schreibt sie in die korrespondierenden Eigenschaften der Zeitschaltuhr.
        ///  Anschließend werden alle untergeordneten Kanäle geladen, die im Ladekontext gefunden werden.
        /// </summary>
        /// <param name="ctxt">Ladekontext mit den Daten.</param>
        public override void LoadFromImage(LoadImageContext ctxt)
        {
            // within the page context -------------------------------

            // Pattern: 363.0
            Caption = ctxt.ReadElementDataTextRef();

            // Pattern: 2.1 WB045114
            Visible = ctxt.ReadElementDataBool();

            // Pattern: 362
            m_clPageID = ctxt.ReadElementDataPageRef();

            // Pattern: 363.1,363.2,363.3
            ctxt.ReadElementDataPageRef();
            // Discards the bool written as a fixed false. The page reference just before it is
            // discarded likewise.
            ctxt.ReadElementDataBool();
            PasswordProtection = ctxt.ReadElementDataBool();

            // Pattern: 364
            PasswordUser = ctxt.ReadElementDataUserRef();

            // within the TimerGeneral context ------------------------
            LoadImageContext ctxtTimerPage = ctxt.ReadElementHeader();

            // Pattern: 809.0
            Caption = ctxtTimerPage.ReadElementDataTextRef();

            // Patterns: 811.1, 811.2
            EnableUserEdit = ctxtTimerPage.ReadElementDataBool();
            // Must be read before ReadCommunicationObjects below, because Lockable decides whether
            // the Lock object is in the visible set that the stored range maps onto.
            Lockable = ctxtTimerPage.ReadElementDataBool();

            // Pattern: 811.3, not supported
            ctxtTimerPage.ReadElementDataWord();

            // Pattern: 230 (timer)
            ushort wCommStart = ctxtTimerPage.ReadElementDataWord();
            ushort wCommEnd = ctxtTimerPage.ReadElementDataWord();
            // fill communication object addresses
            ctxtTimerPage.ReadCommunicationObjects(this.VisibleCommunicationObjects, wCommStart, wCommEnd);

            // create all sub elements (timer channels) ------------
            LoadImageContext ctxtChild;
            // Children are read from the TimerGeneral context, not the page context, because
            // CreateImage writes them inside it. A null header ends the loop.
            while ((ctxtChild = ctxtTimerPage.ReadElementHeader()) != null)
            {
                Element clChild = null;

                ParamDesc enParamDesc = ctxtChild.CurrentParamDesc;
                if (enParamDesc == ParamDesc.TimerChannel)
                {
                    clChild = new TimerChannel();
                }
                else
                {
                    // Any other element kind is neither loaded nor added.
                    Trace.WriteLine(string.Format("W#Timer.LoadFromImage: ignoring unexpected child {0}", ctxtChild.CurrentParamDesc));
                }

                if (clChild != null)
                {
                    // Loaded before AddChild, so the child joins the tree with its data already
                    // set.
                    clChild.LoadFromImage(ctxtChild);

                    AddChild(clChild);
                }
            }
        }
    }
}
