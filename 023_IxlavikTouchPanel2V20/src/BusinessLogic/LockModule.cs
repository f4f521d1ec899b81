using System;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Forms;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using DomainInt = EIBA.Interop.EtecDOM;
using System.ComponentModel;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// Functional module for lock objects
    /// </summary>
    [Serializable()]
    [LocalizedText("ElementClass_LockModule")]
    [UIImage(UIElementImageIndex.LockModule)]
    public class LockModule : FunctionElement
    {
   

        /// <summary>
        /// Constructor
        /// </summary>

        public LockModule()
            : base()
        {
            // Initialization of value properties of the object - do not serialize them!

            m_enLockTrigger = LockTrigger.LockOperation;

            // Initialization of "iternal comm. objects"

            //
            // 0|Forward
            //
            m_aclInternalCommunicationObjects = new BusinessLogic.CommunicationObject[1]
				{
					new CommunicationObject(this,"Forward", /*cFlags=*/true,/*cLength=*/1,/*wEtsType=*/1,/*strEtsType=*/"T"),
                };
        }

        /// <summary>
        /// Serialization constructor
        /// </summary>
        /// <param name="clInfo">serialization info</param>
        /// <param name="clContext">streaming context</param>

        protected LockModule(System.Runtime.Serialization.SerializationInfo clInfo, System.Runtime.Serialization.StreamingContext clContext)
            : base(clInfo, clContext)
        {
        }

   
        LockTrigger m_enLockTrigger;

        /// <summary>
        /// Gets or sets the lock trigger
        /// </summary>

        [LocalizedText("ElementLockModule_LockTrigger", "2|PropCategory_Function")]
        [DisplayOrder(200)]
        [DefaultValue(LockTrigger.LockOperation)]
        public LockTrigger LockTrigger
        {
            get
            {
                return m_enLockTrigger;
            }
            set
            {
                // The change is reported only when the value actually differs, so assigning the
                // same value raises no notification.
                if (!object.Equals(value, m_enLockTrigger))
                {
                    LockTrigger enOldValue = m_enLockTrigger;

                    m_enLockTrigger = value;

                    PropertyChanged("LockTrigger", enOldValue, m_enLockTrigger);
                }
            }
        }

        /// <summary>
        /// Create collection of esternal comm. objects
        /// </summary>

        protected override void CreateExternalCommunicationObjects()
        {
            //
            // 0|Lock
            //
            m_aclExternalCommunicationObjects = new BusinessLogic.CommunicationObject[1]
                {
                    new CommunicationObject(this,"Lock", false,                      1, /*DPT1.002*/1, "W"),
                };
        }

 
        /// <summary>
        /// Set caption if no caption set
        /// </summary>

        public override void InitializeCaption()
        {
            Root root = Root;
            // A missing root, device or text manager leaves the caption unchanged instead of
            // throwing.
            if (root == null) return;

            if (root.Device == null) return;

            TextResourceManager textmgr = root.Device.TextResourceManager;
            if (textmgr == null) return;

            string strCaptionBase = GetStdCaption(textmgr, Element.UniquenessRule.Global);

            // An existing text resource with the same text is reused instead of adding a
            // duplicate.
            Caption = textmgr.FindOrAddTextResource(strCaptionBase);
        }

        /// <summary>
        /// Create image of the object (including child elements,...)
        /// </summary>
        /// <param name="ctxt">context of image creation</param>

        public override void CreateImage(CreateImageContext ctxt)
        {
            // Invalidate(!) all real comm. object indexes in this object
            InvalidateCommunicationObjectIndexes();

            //
            // Header
            //
            ushort wElementStateContentOffset = ctxt.WriteElementHeader(0, ParamDesc.Locking);

            //
            // Content
            //
            ctxt.WriteElementData(Caption);                     // Caption (long/2)
            ctxt.WriteElementData((ushort)0xFFFF);              // IconType; not used yet (ushort)
            // The trigger is stored as a single byte.
            ctxt.WriteElementData((byte)LockTrigger);           // Object type (byte)

            //--- Communication objects ETS-Descriptions, Flags and Main-Group Addresses (optimized) ---

            ushort wOffsStart = 0xFFFF;
            ushort wOffsEnd = 0xFFFF;

            // When a fix-up table is present, the communication objects are not created yet. Only
            // the current image offset is recorded, which is where the two offset words below will
            // land. The 0xFFFF placeholders are written now and patched later by
            // FixUpCommunicationObjects.
            if (ctxt.m_astRegisterFixUpCommunicationObjectsData != null)
            {
                // For later FixUp (ETS description and group address - objects are not yet created (Delegates...)
                ctxt.RegisterFixUpCommunicationObjects(this, ctxt.GetCurrentSize());
            }
            else
            {
                ctxt.CreateCommunicationObjects(VisibleCommunicationObjects, out wOffsStart, out wOffsEnd);
            }

            // Field order here (caption, icon word, trigger byte, start, end) must match the read
            // order in LoadFromImage.
            ctxt.WriteElementData(wOffsStart);
            ctxt.WriteElementData(wOffsEnd);

            // Must come after the last content write, or the stored element size will be short.
            ctxt.PatchElementSize(wElementStateContentOffset);
        }

        /// <summary>
        /// FixUp the communication objects
        /// </summary>
        /// <param name="ctxt">Image creation context</param>
        /// <param name="wOffsObjIndex">offset in image of the comm. object indexes data</param>

        public override void FixUpCommunicationObjects(CreateImageContext ctxt, ushort wOffsObjIndex)
        {
            ushort wOffsStart;
            ushort wOffsEnd;

            ctxt.CreateCommunicationObjects(VisibleCommunicationObjects, out wOffsStart, out wOffsEnd);

            // Overwrites the two placeholder words at the offset recorded during CreateImage, so
            // both must stay written as consecutive ushorts in that order.
            ctxt.PatchObjectIndexes(wOffsObjIndex, wOffsStart, wOffsEnd);
        }

        /// <summary>
        /// Load the element
        /// </summary>
        /// <param name="ctxt">LoadImageContext (for reference loading)</param>

        public override void LoadFromImage(LoadImageContext ctxt)
        {
            Caption = ctxt.ReadElementDataTextRef();
            // The value is read and discarded so the read position stays aligned with the 0xFFFF
            // word written in CreateImage.
            ctxt.ReadElementDataWord();                         // IconType; not used yet (ushort)
            // Goes through the property setter, so a change notification is raised when the loaded
            // value differs. The byte is not checked against the defined LockTrigger values.
            LockTrigger = (LockTrigger)ctxt.ReadElementDataByte();                     // Object type (byte)

            // Comm. object indexes
            ushort wOffsStart = ctxt.ReadElementDataWord();     // Offset of start of comm. obj. indexes data (ushort)
            ushort wOffsEnd = ctxt.ReadElementDataWord();       // Offset of end   of comm. obj. indexes data (ushort)

            //--- Communication objects ETS-Descriptions, Flags and Main-Group Addresses (optimized) ---

            ctxt.ReadCommunicationObjects(VisibleCommunicationObjects, wOffsStart, wOffsEnd);
        }

    } // class LockModule

} // namespace
