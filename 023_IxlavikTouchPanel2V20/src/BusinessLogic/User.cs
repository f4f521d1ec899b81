using System;
using System.ComponentModel;
using System.Runtime.Serialization;

// Global using directives
using u32 = System.UInt32;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    ///   This class represents a user definition.
    /// </summary>
    [Serializable, UIImage( UIElementImageIndex.User ), LocalizedText( "ElementClass_User" )]
    public class User : FunctionElement
    {
        #region Fields

        /// <summary>
        ///   Encapsulates the private member variable <b>m_clUserID</b>.
        /// </summary>
        private UserRef m_clUserID;

        /// <summary>
        ///   Encapsulates the private member variable <b>m_dwUserPassword</b>.
        /// </summary>
        private uint m_dwUserPassword;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        public User()
        {
            m_clUserID = null;
            m_dwUserPassword = 0;
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        /// <param name="clUserID">The user ID.</param>
        public User( UserRef clUserID )
        {
            m_clUserID = clUserID;
            m_dwUserPassword = 0;
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="User"/> class from serialized data.
        /// </summary>
        /// <param name="clInfo">The serialization info.</param>
        /// <param name="clContext">The streaming context.</param>
        protected User( SerializationInfo clInfo, StreamingContext clContext )
            : base( clInfo, clContext )
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///   Gets the user identifier.
        /// </summary>
        /// <value>The user ID.</value>
        [Browsable( false )]
        public UserRef UserID
        {
            get { return m_clUserID; }
        }

        /// <summary>
        ///   Gets or sets the user password.
        /// </summary>
        /// <value>The user password.</value>
        [Range( 0, 999999 ), LocalizedText( "ElementUser_UserPassword", "1|PropCategory_Appearance" )]
        public uint UserPassword
        {
            get { return m_dwUserPassword; }
            set
            {
                // Object.Equals boxes both values and compares them, so assigning the current
                // password raises no change notification.
                if ( !Object.Equals( value, m_dwUserPassword ) )
                {
                    // Passwords are limited to six decimal digits, as the Range attribute also
                    // states; a larger value is passed to ReportPropertyOutOfRange before anything
                    // is stored.
                    if ( value > 999999 )
                        ReportPropertyOutOfRange( "UserPassword", value );

                    u32 dwOldValue = m_dwUserPassword;
                    m_dwUserPassword = value;
                    PropertyChanged( "UserPassword", dwOldValue, m_dwUserPassword );
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Called after this element has been added to <see cref="Element.Parent">Parent</see>
        /// or its children.
        /// </summary>
        public override void PostElementAdded()
        {
            // A non-empty ID is kept only if no sibling User already holds it. On a clash it is
            // cleared, so the search below picks a free one instead.
            if ( m_clUserID != null && !m_clUserID.IsEmpty )
            {
                // Check whether our user ID is already in use.
                // If yes, then change our user ID to an empty user ID.
                foreach ( Element clElement in Parent.Children )
                {
                    if ( clElement is User && clElement != this )
                    {
                        User clUser = (User)clElement;
                        if ( m_clUserID.Equals( clUser.UserID ) )
                        {
                            m_clUserID = null;
                            break;
                        }
                    }
                }
            }

            // This picks the smallest ID from 1 upward that no sibling User uses. With siblings
            // holding 1, 2 and 4, the result is 3. Zero is never picked here, and ImageIndex shows
            // ID 0 as the super user.
            if ( m_clUserID == null || m_clUserID.IsEmpty )
            {
                // Find a user ID that is not yet in use.
                for ( ushort wID = 1; ; wID++ )
                {
                    // Iterate over all children and check whether an equal user ID exists.
                    bool boExists = false;
                    foreach ( Element clElement in Parent.Children )
                    {
                        if ( clElement is User && clElement != this )
                        {
                            User clUser = (User)clElement;
                            if ( clUser.UserID.ToUInt16() == wID )
                            {
                                boExists = true;
                                break;
                            }
                        }
                    }

                    if ( !boExists )
                    {
                        m_clUserID = new UserRef( wID );
                        break;
                    }
                }
            }

            base.PostElementAdded();
        }

        /// <summary>
        ///   Initializes caption of this element.
        ///   If <see cref="Element.AutomaticIdentifier"/> is set to true but no caption (TextRef) is initialized,
        ///   a caption shall be created.
        /// </summary>
        public override void InitializeCaption()
        {
            // Each missing link returns early and leaves Caption unchanged, so an element not yet
            // attached to a root, device or text manager gets no caption.
            Root clRoot = Root;
            if ( clRoot == null )
                return;

            Device clDevice = clRoot.Device;
            if ( clDevice == null )
                return;

            TextResourceManager clTextMgr = clDevice.TextResourceManager;
            if ( clTextMgr == null )
                return;

            // The standard caption is built under the global uniqueness rule and stored as a text
            // resource of the device's text manager.
            string strStdCaption = GetStdCaption( clTextMgr, UniquenessRule.Global );
            Caption = clTextMgr.FindOrAddTextResource( strStdCaption );
        }

        /// <summary>
        /// Creates the image.
        /// </summary>
        /// <param name="ctxt">Encapsulates information required for creating the image.</param>
        public override void CreateImage( CreateImageContext ctxt )
        {
            InvalidateCommunicationObjectIndexes();

            // The returned position is needed by PatchElementSize, which fills in the size once
            // all element data has been written. All writes must therefore come between these two
            // calls.
            ushort wLengthsPos = ctxt.WriteElementHeader( 0, ParamDesc.PasswordUser );

            // Write the caption of the element.
            ctxt.WriteElementData( Caption );

            // Write the id of the user
            ctxt.WriteElementData( UserID );

            // Write the password of the user
            ctxt.WriteElementData( UserPassword );

            // Patch the sizes
            ctxt.PatchElementSize( wLengthsPos );
        }

        /// <summary>
        ///   Loads this element from the image.
        /// </summary>
        /// <param name="ctxt">Encapsulates information necessary to de-serialize this object.</param>
        public override void LoadFromImage( LoadImageContext ctxt )
        {
            // The read order must match CreateImage: caption, user ID, password.
            Caption = ctxt.ReadElementDataTextRef();

            // The ID goes straight into the field, skipping the sibling check of PostElementAdded
            // and any change notification. The password that follows goes through the setter, so
            // the range check and notification apply to it.
            m_clUserID = ctxt.ReadElementDataUserRef();

            // Read the user password
            UserPassword = ctxt.ReadElementDataDWord();
        }

        /// <summary>
        /// Extended implementation of <see cref="Element.ImageIndex"/>.
        /// </summary>
        /// <value></value>
        [Browsable( false )]
        public override int ImageIndex
        {
            get
            {
                // ID 0 is the one shown with the super-user image.
                if ( m_clUserID.ToUInt16() == 0 )
                    return (int)UIElementImageIndex.SuperUser;

                return (int)UIElementImageIndex.User;
            }
        }

        #endregion Methods
    }
}
