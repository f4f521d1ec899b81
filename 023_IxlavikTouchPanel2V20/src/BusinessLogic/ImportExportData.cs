/*
 * Packs an element subtree, the device's group address collections and only the resources the
 * subtree uses into one object that can be serialized and read back. The constructor copies the
 * device's languages and the used text, symbol and page image resources into new managers that
 * have no device. Slideshow images are chosen by the export options and the standby mode. On
 * write, only the texts, page images, slideshow images and root are stored, and symbols are
 * rebuilt from the standard set when reading. During reading, the deserialization context receives
 * this object before the root is read, and EnsureGroupAddressInTree places group addresses into
 * the external or internal group tree.
 */
using System;
using System.Runtime.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Container class that can be serialized.
	/// </summary>
	[Serializable]
	public class ImportExportData : ISerializable, IDeserializationCallback
	{
		/// <summary>
		/// Root of the exported subtree; it is written under the key "Root" and read last in the
		/// deserialization constructor.
		/// </summary>
		private Element m_clRoot;
		/// <summary>
		/// The constructor takes the device's own collection objects, not copies; GetObjectData
		/// writes neither of them, so after reading they start as null.
		/// </summary>
		private ExternalMainGroups m_clExternalMainGroups;
		private GroupAddresses m_clInternalGroupAddresses;
		/// <summary>
		/// Each manager holds only resources the root subtree refers to and is built with no
		/// device; it stays null when the device had no manager of that kind.
		/// </summary>
		private TextResourceManager m_clTextResourceManager;
		private SymbolResourceManager m_clSymbolResourceManager;
		private PageImgResourceManager m_clPageImgResourceManager;
		private SlideshowImgResourceManager m_clSlideshowImgResourceManager;

		[NonSerializedAttribute]
		private GroupAddress[] m_aclGroupAddressesToSerialize;


		/// <summary>
		/// Delegates with a default-constructed ExportOptions.
		/// </summary>
		public ImportExportData( Device clDevice, Element clRoot )
			: this( clDevice, clRoot, new Device.ExportOptions() )
		{
		}

		public ImportExportData( Device clDevice, Element clRoot, Device.ExportOptions stOptions )
		{
			m_clRoot = clRoot;
			m_clExternalMainGroups = clDevice.ExternalMainGroups;
			m_clInternalGroupAddresses = clDevice.InternalGroupAddresses;
			m_aclGroupAddressesToSerialize = clRoot.GetUsedGroupAddresses( true ); // dieser Aufruf bereitet auch die GA-Referenzen der Elemente vor
			// Language 0 is set in place and every further language is added after it, so the copy
			// takes the device's languages in the same order.
			if ( clDevice.TextResourceManager != null )
			{
				m_clTextResourceManager = new TextResourceManager( null );
				m_clTextResourceManager.SetLanguageCode( 0, clDevice.TextResourceManager.GetLanguageCode( 0 ) );
				m_clTextResourceManager.SetLanguageName( 0, clDevice.TextResourceManager.GetLanguageName( 0 ) );
				for ( ushort i = 1; i < clDevice.TextResourceManager.LanguageCount; i++ )
					m_clTextResourceManager.AddLanguage( clDevice.TextResourceManager.GetLanguageCode( i ), clDevice.TextResourceManager.GetLanguageName( i ) );
				// A null result from GetUsedResources copies nothing, leaving only the languages
				// in the text manager.
				ResourceRef[] aclResourceRefsToCopy = clRoot.GetUsedResources( typeof( TextRef ), true );
				if ( aclResourceRefsToCopy != null ) foreach ( ResourceRef i in aclResourceRefsToCopy ) m_clTextResourceManager.SetResource( i, clDevice.TextResourceManager.GetResource( i ) );
			}
			if ( clDevice.SymbolResourceManager != null )
			{
				m_clSymbolResourceManager = new SymbolResourceManager( null );
				ResourceRef[] aclResourceRefsToCopy = clRoot.GetUsedResources( typeof( SymbolRef ), true );
				if ( aclResourceRefsToCopy != null ) foreach ( ResourceRef i in aclResourceRefsToCopy ) m_clSymbolResourceManager.SetResource( i, clDevice.SymbolResourceManager.GetResource( i ) );
			}
			if ( clDevice.PageImgResourceManager != null )
			{
				m_clPageImgResourceManager = new PageImgResourceManager( null );
				ResourceRef[] aclResourceRefsToCopy = clRoot.GetUsedResources( typeof( PageImgRef ), true );
				if ( aclResourceRefsToCopy != null ) foreach ( ResourceRef i in aclResourceRefsToCopy ) m_clPageImgResourceManager.SetResource( i, clDevice.PageImgResourceManager.GetResource( i ) );
			}
			// Slideshow images are copied only when the exported element is a Root; for any other
			// element the manager stays empty.
			if ( clDevice.SlideshowImgResourceManager != null )
			{
				m_clSlideshowImgResourceManager = new SlideshowImgResourceManager( null );
				if ( clRoot is Root )
				{
					ResourceRef[] aclResourceRefsToCopy = null;
					// All slideshow images are copied when the options ask for them or the standby
					// mode is a slideshow; a static picture copies only that one picture, and only
					// if it is set and not empty; any other mode copies none.
					if ( stOptions.WithAllSlideshowImages || ((Root)clRoot).GeneralSettings.StandByMode == StandByMode.SlideShow )
					{
						aclResourceRefsToCopy = clDevice.SlideshowImgResourceManager.GetResources();
					}
					else if ( ((Root)clRoot).GeneralSettings.StandByMode == StandByMode.StaticPicture )
					{
						SlideshowImgRef clIconRef = ((Root)clRoot).GeneralSettings.StandByPicture;
						if ( clIconRef != null && !clIconRef.IsEmpty ) aclResourceRefsToCopy = new ResourceRef[] { clIconRef };
					}
					if ( aclResourceRefsToCopy != null ) foreach ( ResourceRef i in aclResourceRefsToCopy ) m_clSlideshowImgResourceManager.SetResource( i, clDevice.SlideshowImgResourceManager.GetResource( i ) );
				}
			}
		}


		/// <summary>
		/// The root element
		/// </summary>
		public Element Root
		{
			get { return m_clRoot; }
			set { m_clRoot = value; }
		}

		/// <summary>
		/// All external main groups
		/// </summary>
		public ExternalMainGroups ExternalMainGroups
		{
			// Creates an empty collection on first access, so this getter never returns null even
			// after reading, where the field is not restored.
			get 
			{ 
				if ( m_clExternalMainGroups == null ) m_clExternalMainGroups = new ExternalMainGroups( null );
				return m_clExternalMainGroups; 
			}
			set { m_clExternalMainGroups = value; }
		}

		/// <summary>
		/// All internal group addresses
		/// </summary>
		public GroupAddresses InternalGroupAddresses
		{
			get 
			{ 
				if ( m_clInternalGroupAddresses == null ) m_clInternalGroupAddresses = new GroupAddresses( (Device)null );
				return m_clInternalGroupAddresses; 
			}
			set { m_clInternalGroupAddresses = value; }
		}
		
		/// <summary>
		/// Contains all texts used by this project.
		/// </summary>
		public TextResourceManager TextResourceManager
		{
			get { return m_clTextResourceManager; }
			set { m_clTextResourceManager = value; }
		}
		
		/// <summary>
		/// Contains all icons used by this project.
		/// </summary>
		public SymbolResourceManager SymbolResourceManager
		{
			get { return m_clSymbolResourceManager; }
			set { m_clSymbolResourceManager = value; }
		}
		
		/// <summary>
		/// Contains all pictures used by this project.
		/// </summary>
		public PageImgResourceManager PageImgResourceManager
		{
			get { return m_clPageImgResourceManager; }
			set { m_clPageImgResourceManager = value; }
		}
		
		/// <summary>
		/// Contains all images used by this project.
		/// </summary>
		public SlideshowImgResourceManager SlideshowImgResourceManager
		{
			get { return m_clSlideshowImgResourceManager; }
			set { m_clSlideshowImgResourceManager = value; }
		}


		/// <summary>
		/// update m_clParent and m_wIndex
		/// </summary>
		private void UpdateAfterDeserialize()
		{
			// Each part that exists is updated with a null device, matching the device-less state
			// in which the constructor creates them.
			if ( m_clExternalMainGroups != null ) m_clExternalMainGroups.UpdateAfterDeserialize( (Device)null );
			if ( m_clInternalGroupAddresses != null ) m_clInternalGroupAddresses.UpdateAfterDeserialize( (Device)null );
			if ( m_clTextResourceManager != null ) m_clTextResourceManager.UpdateAfterDeserialize( (Device)null );
			if ( m_clSymbolResourceManager != null ) m_clSymbolResourceManager.UpdateAfterDeserialize( (Device)null );
			if ( m_clPageImgResourceManager != null ) m_clPageImgResourceManager.UpdateAfterDeserialize( (Device)null );
			if ( m_clSlideshowImgResourceManager != null ) m_clSlideshowImgResourceManager.UpdateAfterDeserialize( (Device)null );
		}

		/// <summary>
		/// Order matters here: the context receives this object first, the text and image managers
		/// are loaded next, then PrepareRefMaps runs for a merge into a device, and only then is
		/// Root read. This way, references read inside the root can be translated by the context.
		/// </summary>
		protected ImportExportData( SerializationInfo clInfo, StreamingContext clContext )
		{
			DeserializationContext clDeserializationContext = clContext.Context as DeserializationContext;
			if ( clDeserializationContext != null ) ((DeserializationContext)clContext.Context).ImportData = this;
			m_clSymbolResourceManager = new SymbolResourceManager( null ); // Symbole werden standardmaessig geladen, da sie leicht erkennbar fehlen, wenn die Datei gelesen wird.
			m_clSymbolResourceManager.LoadStandardResources();
			// A manager that was written as null comes back as null.
			m_clTextResourceManager = (TextResourceManager)clInfo.GetValue( "TextResourceManager", typeof( TextResourceManager ) );
			m_clPageImgResourceManager = (PageImgResourceManager)clInfo.GetValue( "PageImgResourceManager", typeof( PageImgResourceManager ) );
			m_clSlideshowImgResourceManager = (SlideshowImgResourceManager)clInfo.GetValue( "SlideshowImgResourceManager", typeof( SlideshowImgResourceManager ) );
			if ( clDeserializationContext != null && clDeserializationContext.Type == DeserializationType.Merge && clDeserializationContext.Device != null ) clDeserializationContext.PrepareRefMaps( this );
			m_clRoot = (Element)clInfo.GetValue( "Root", typeof( Element ) );
			UpdateAfterDeserialize();
		}

		#region ISerializable Members

		/// <summary>
		/// Writes four entries; symbols, external main groups and internal group addresses are not
		/// stored.
		/// </summary>
		void ISerializable.GetObjectData( SerializationInfo clInfo, StreamingContext clContext )
		{
			clInfo.AddValue( "TextResourceManager", m_clTextResourceManager );
			clInfo.AddValue( "PageImgResourceManager", m_clPageImgResourceManager );
			clInfo.AddValue( "SlideshowImgResourceManager", m_clSlideshowImgResourceManager );
			clInfo.AddValue( "Root", m_clRoot );
		}
		#endregion

		#region IDeserializationCallback Members

		public void OnDeserialization( object sender )
		{
		}

		#endregion

		/// <summary>
		/// go through the tree of groups to find a place for this groupaddress or create new nodes
		/// </summary>
		/// <param name="clGroupAddress"></param>
		public void EnsureGroupAddressInTree( GroupAddress clGroupAddress )
		{
			bool bInternal = clGroupAddress.Internal; // da GroupAddress.UpdateAfterDeserialize erst aufgerufen wird, wenn auch der uebergeordnete Baum vollstaendig deserialisiert wurde, waehlt es ggf. einen falschen ParentGroup. Dies muessen wir also hier korrigieren.
			// Creates missing containers first, so this also works on an object just read, whose
			// group collections are null.
			if ( m_clExternalMainGroups == null ) m_clExternalMainGroups = new ExternalMainGroups( null );
			if ( m_clInternalGroupAddresses == null ) m_clInternalGroupAddresses = new GroupAddresses( (Device)null );
			if ( bInternal ) // intern
			{
				// Internal addresses form a flat list keyed by CompleteAddress; an address already
				// present is not added again.
				if ( m_clInternalGroupAddresses.FindByAddress( clGroupAddress.CompleteAddress ) == null ) m_clInternalGroupAddresses.Add( clGroupAddress );
			}
			else // extern
			{
				// External addresses sit in a main group / middle group / address hierarchy, and
				// at each level an entry is added only if none with the same address is there yet.
				ExternalMiddleGroup clMiddleGroup = clGroupAddress.ParentMiddleGroup;
				ExternalMainGroup clMainGroup = clMiddleGroup.Parent;
				if ( m_clExternalMainGroups.FindByAddress( clMainGroup.Address ) == null ) m_clExternalMainGroups.Add( clMainGroup );
				if ( clMainGroup.MiddleGroups.FindByAddress( clMiddleGroup.Address ) == null )
				{
					if ( clMiddleGroup.Parent == clMainGroup ) // dann ist UpdateAfterDeserialize nichts zu tun (andernfalls hatten bereits vorher behoben)
						clMainGroup.MiddleGroups.AddAfterDeserialization( clMiddleGroup );
					else // falscher Obergruppe zugeordnet, aber schon in Baum eingefuegt
						clMainGroup.MiddleGroups.Add( clMiddleGroup );
				}
				if ( clMiddleGroup.GroupAddresses.FindByAddress( clGroupAddress.Address ) == null )
				{
					if ( clGroupAddress.ParentMiddleGroup == clMiddleGroup )
						clMiddleGroup.GroupAddresses.AddAfterDeserialization( clGroupAddress );
					else // falscher Obergruppe zugeordnet, aber schon in Baum eingefuegt
						clMiddleGroup.GroupAddresses.Add( clGroupAddress );
				}
			}
		}
	}
}
