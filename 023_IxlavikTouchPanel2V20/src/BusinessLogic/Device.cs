/*
 * Holds one touch-panel configuration: the Root element tree, the text, symbol, page and slideshow
 * resource managers, the external and internal group address collections and an undo manager.
 * Edits reported by these objects come back through the notification methods, which mark the
 * device modified, bump ImageVersion, invalidate the cached memory usage, record undo units and
 * raise events. The configuration is saved with BinaryFormatter behind a one-byte format version.
 * Parts of it are exported as ImportExportData; Analyze turns such a stream into an ImportInfo,
 * and Import either replaces the whole Root or merges an element under a parent. CreateImage
 * writes the device image directory (Intel HEX tables, resource folders, firmware from CAB files
 * next to the assembly and an MD5 hashtable.xml). LoadImage reads such a directory back and
 * returns it through an Export/Analyze round trip, so it is imported like a file.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using CabLib;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// The class implements ISerializable, so only GetObjectData and the protected deserialization
	/// constructor decide what goes into a stream. The NonSerialized attributes on the fields below
	/// do not change that; they mark state that is rebuilt at runtime.
	/// </summary>
	[Serializable]
	public class Device : ISerializable
	{
		#region Fields

		/// <summary>
		/// XML names used for the hashtable.xml written by CreateHashTable and for the hashcode
		/// node that IsEqualFirmwareVersion compares.
		/// </summary>
		private const string m_cstrXmlFormatVersionAttributeName = "version";
		private const string m_cstrXmlFormatVersionPersistence = "1.0";
		private const string m_cstrXmlFormatVersionHashTable = "1.0";
		private const string m_cstrXmlFormatVersionInfo = "1.0";
		private const string m_cstrXmlElementNameHashTable = "hashtable";
		private const string m_cstrXmlElementNameInfo = "info";
		private const string m_cstrXmlElementNameModule = "module";
		private const string m_cstrXmlElementNameVersion = "version";
		private const string m_cstrXmlElementNameDate = "date";
		private const string m_cstrXmlElementNameHashCode = "hashcode";
		private const string m_cstrXmlElementNameHw = "hw";
		private const string m_cstrXmlElementNameSw = "sw";

		/// <summary>
		/// Optional persistence back end. It is null for devices made by the parameterless
		/// constructor, by CreateUnloadedDevice, by deserialization and by LoadImage, until the
		/// Persistence setter assigns one.
		/// </summary>
		[NonSerialized]
		private IDevicePersistence m_clPersistence;
		[NonSerialized]
		private ushort m_wIndividualAddress;
		[NonSerialized]
		private byte m_bManufacturerID;
		[NonSerialized]
		private ushort m_wApplicationProgramNumber;
		[NonSerialized]
		private byte m_bApplicationProgramVersion;
		[NonSerialized]
		private string m_strStdText;
		/// <summary>
		/// True only for devices built by the IDevicePersistence constructor, which
		/// CreateUnloadedDevice also uses; the parameterless and deserialization constructors leave
		/// it false.
		/// </summary>
		[NonSerialized]
		private bool m_boInitFirstTime;
		private Root m_clRoot;
		/// <summary>
		/// Created lazily by the ExternalMainGroups property. Save's context carries no
		/// ExportOptions, so GetObjectData does not write this collection there, and the
		/// deserialization constructor reads it only for an import whose options ask for external
		/// addresses.
		/// </summary>
		[NonSerialized]
		private ExternalMainGroups m_clExternalMainGroups;
		private GroupAddresses m_clInternalGroupAddresses;
		private TextResourceManager m_clTextResourceManager;
		[NonSerialized]
		private SymbolResourceManager m_clSymbolResourceManager;
		private PageImgResourceManager m_clPageImgResourceManager;
		private SlideshowImgResourceManager m_clSlideshowImgResourceManager;
		/// <summary>
		/// Created disabled by every constructor. Save, Load and ImportRoot clear its history, and
		/// the notification methods add units only while it is enabled.
		/// </summary>
		[NonSerialized]
		private UndoManager m_clUndoManager;
		/// <summary>
		/// Change counter raised by BumpImageVersion on every content notification; CreateImage
		/// returns it, so a caller can compare the written image against later edits.
		/// </summary>
		[NonSerialized]
		private uint m_dwImageVersion;
		/// <summary>
		/// When set and CreateImage is allowed to include firmware, the msp and xs CABs are
		/// extracted into the image. CreateImage then clears it, so the firmware goes into one
		/// image only.
		/// </summary>
		[NonSerialized]
		private bool m_boIncludeFirmwareUpdate;
		/// <summary>
		/// Cache flag for m_stMemoryUsage. Notifications that can change the image size and both
		/// system status methods clear it; GetMemoryUsage sets it again after recomputing.
		/// </summary>
		[NonSerialized]
		private bool m_boMemoryUsageValid;
		[NonSerialized]
		private MemoryUsage m_stMemoryUsage;
		[NonSerialized]
		private bool m_boModified;
		/// <summary>
		/// Free space and cluster sizes that GetMemoryUsage uses only while m_boSystemStatusValid
		/// is true; ClearSystemStatus or ReadSystemStatus make it valid.
		/// </summary>
		[NonSerialized]
		private DeviceSystemStatus m_stSystemStatus;
		[NonSerialized]
		private bool m_boSystemStatusValid;
		#endregion

		#region Constructor, initializer, dock methods

		/// <summary>
		/// Builds an empty device without loading the standard text, symbol, page and slideshow
		/// resources, with InitFirstTime false and no persistence. LoadImage uses it, so every
		/// resource comes from the image directory.
		/// </summary>
		public Device()
		{
			m_clPersistence = null;
			m_clUndoManager = new UndoManager();
			m_clUndoManager.Enabled = false;
			m_clTextResourceManager = new TextResourceManager(this);
			m_clSymbolResourceManager = new SymbolResourceManager(this);
			m_clPageImgResourceManager = new PageImgResourceManager(this);
			m_clSlideshowImgResourceManager = new SlideshowImgResourceManager(this);
			m_clRoot = new Root(this);
			m_wIndividualAddress = 0;
			m_bManufacturerID = 0;
			m_wApplicationProgramNumber = 0;
			m_bApplicationProgramVersion = 0;
			m_boMemoryUsageValid = false;
			m_boModified = false;
			m_boSystemStatusValid = false;
			m_dwImageVersion = 0;
			m_boIncludeFirmwareUpdate = false;
			m_boInitFirstTime = false;
		}

		/// <summary>
		/// Builds a new device whose four resource managers start with their standard resources and
		/// marks InitFirstTime. The managers are created before the Root, and all of them receive
		/// this device.
		/// </summary>
		public Device(IDevicePersistence clPersistence)
		{
			m_clPersistence = clPersistence;
			m_clUndoManager = new UndoManager();
			m_clUndoManager.Enabled = false;
			m_clTextResourceManager = new TextResourceManager(this);
			m_clTextResourceManager.LoadStandardResources();
			m_clSymbolResourceManager = new SymbolResourceManager(this);
			m_clSymbolResourceManager.LoadStandardResources();
			m_clPageImgResourceManager = new PageImgResourceManager(this);
			m_clPageImgResourceManager.LoadStandardResources();
			m_clSlideshowImgResourceManager = new SlideshowImgResourceManager(this);
			m_clSlideshowImgResourceManager.LoadStandardResources();
			m_clRoot = new Root(this);
			m_wIndividualAddress = 0;
			m_bManufacturerID = 0;
			m_wApplicationProgramNumber = 0;
			m_bApplicationProgramVersion = 0;
			m_boMemoryUsageValid = false;
			m_boModified = false;
			m_boSystemStatusValid = false;
			m_dwImageVersion = 0;
			m_boIncludeFirmwareUpdate = false;
			m_boInitFirstTime = true;
		}

		/// <summary>
		/// Same as the persistence constructor with a null persistence, except that the Root is
		/// replaced by Root.CreateUnloadedRoot and the Root built by the constructor is discarded.
		/// No notification is raised, so Modified stays false.
		/// </summary>
		public static Device CreateUnloadedDevice()
		{
			Device clDevice = new Device((IDevicePersistence)null);
			clDevice.m_clRoot = Root.CreateUnloadedRoot(clDevice);
			return clDevice;
		}
		#endregion

		#region Saving/loading from/to stream
		#region ISerializable members

		/// <summary>
		/// Restores a device from the entries written by GetObjectData. Symbol resources are never
		/// stored, so they are reloaded from the standard set, and the undo manager starts empty
		/// and disabled. The objects read here still need UpdateAfterDeserialize, which Load calls.
		/// </summary>
		protected Device(SerializationInfo clInfo, StreamingContext clContext)
		{
			if (clInfo == null)
			{
				throw new ArgumentNullException();
			}

			m_clPersistence = null;
			m_clUndoManager = new UndoManager();
			m_clUndoManager.Enabled = false;
			// The device is stored in the DeserializationContext before any member is read, so
			// objects that consult the context while they are deserialized already find it.
			// Without such a context this step is skipped.
			DeserializationContext clDeserializationContext = clContext.Context as DeserializationContext;
			if (clDeserializationContext != null)
			{
				clDeserializationContext.Device = this;
			}
			m_clSymbolResourceManager = new SymbolResourceManager(this);
			m_clSymbolResourceManager.LoadStandardResources();
			m_clTextResourceManager = (TextResourceManager)clInfo.GetValue("TextResourceManager", typeof(TextResourceManager));
			m_clPageImgResourceManager = (PageImgResourceManager)clInfo.GetValue("PageImgResourceManager", typeof(PageImgResourceManager));
			m_clSlideshowImgResourceManager = (SlideshowImgResourceManager)clInfo.GetValue("SlideshowImgResourceManager", typeof(SlideshowImgResourceManager));
			m_clRoot = (Root)clInfo.GetValue("Root", typeof(Root));
			// External group addresses are read only for imports that ask for them. If the stream
			// has no such entry, GetValue throws SerializationException; it is ignored and the
			// field stays null.
			if (clDeserializationContext != null
				&& clDeserializationContext.Type == DeserializationType.Import
				&& clDeserializationContext.ImportOptions.WithExternalGroupAddresses)
			{
				try
				{
					m_clExternalMainGroups = (ExternalMainGroups)clInfo.GetValue("ExternalMainGroups", typeof(ExternalMainGroups));
				}
				catch (SerializationException)
				{
					// no external groups addresses stored; ignore
				}
			}
			// The entry always exists but may hold null when the exporter left internal addresses
			// out; the InternalGroupAddresses property then creates an empty collection on first
			// use.
			m_clInternalGroupAddresses = (GroupAddresses)clInfo.GetValue("InternalGroupAddresses", typeof(GroupAddresses));
		}

		/// <summary>
		/// Writes the text, page and slideshow managers and the Root; symbol resources are left
		/// out. With ExportOptions as the streaming context, external groups are written, or null
		/// when WithExternalGroupAddresses is false, and internal addresses become null when
		/// WithInternalGroupAddresses is false. With any other context, such as Save's, no external
		/// entry is written and internal addresses are kept.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
			clInfo.AddValue("TextResourceManager", m_clTextResourceManager);
			clInfo.AddValue("PageImgResourceManager", m_clPageImgResourceManager);
			clInfo.AddValue("SlideshowImgResourceManager", m_clSlideshowImgResourceManager);
			clInfo.AddValue("Root", m_clRoot);
			if (clContext.Context is ExportOptions)
			{
				ExportOptions stExportOptions = ((ExportOptions)clContext.Context);
				clInfo.AddValue("ExternalMainGroups", stExportOptions.WithExternalGroupAddresses ? m_clExternalMainGroups : null);
			}
			clInfo.AddValue(
				"InternalGroupAddresses",
				(clContext.Context is ExportOptions && !((ExportOptions)clContext.Context).WithInternalGroupAddresses)
					? null
					: m_clInternalGroupAddresses);
		}

		/// <summary>
		/// Reconnects the deserialized graph to this device: the Root gets its device back, and
		/// each group address collection and resource manager that is not null is updated. The null
		/// checks cover collections absent from the stream; the symbol manager is skipped because
		/// the constructor built it for this device.
		/// </summary>
		internal void UpdateAfterDeserialize()
		{
			m_clRoot.InternalSetDevice(this);
			if (m_clExternalMainGroups != null)
			{
				m_clExternalMainGroups.UpdateAfterDeserialize(this);
			}
			if (m_clInternalGroupAddresses != null)
			{
				m_clInternalGroupAddresses.UpdateAfterDeserialize(this);
			}
			if (m_clTextResourceManager != null)
			{
				m_clTextResourceManager.UpdateAfterDeserialize(this);
			}
			if (m_clPageImgResourceManager != null)
			{
				m_clPageImgResourceManager.UpdateAfterDeserialize(this);
			}
			if (m_clSlideshowImgResourceManager != null)
			{
				m_clSlideshowImgResourceManager.UpdateAfterDeserialize(this);
			}
		}
		#endregion

		#region Binary format

		/// <summary>
		/// Format version written as the first byte of every Save and Export stream. Load and
		/// Analyze accept any byte from 0 up to this value and reject higher values and end of
		/// stream.
		/// </summary>
		[NonSerialized]
		public const byte m_bCurrentSerializeVersion = 5;

		/// <summary>
		/// Writes the version byte, then the BinaryFormatter graph of this device. The Persistence
		/// context carries no ExportOptions, so internal group addresses are stored and external
		/// ones are not. Simple assembly style leaves version details out of the stored assembly
		/// names. The undo history is cleared afterwards, but Modified is left unchanged.
		/// </summary>
		public void Save(Stream clStream)
		{
			StreamingContext clStreamingContext = new StreamingContext(StreamingContextStates.Persistence);
			BinaryFormatter clBinaryFormatter = new BinaryFormatter(null, clStreamingContext);
			clBinaryFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
			clStream.WriteByte(m_bCurrentSerializeVersion);
			clBinaryFormatter.Serialize(clStream, this);
			this.UndoManager.Clear();
		}

		public static Device Load(Stream clStream)
		{
			// ReadByte returns -1 at end of stream, and the same range check rejects that along
			// with versions newer than m_bCurrentSerializeVersion.
			int iVersion = clStream.ReadByte();
			if (iVersion < 0 || iVersion > m_bCurrentSerializeVersion)
			{
				Trace.WriteLine(string.Format("E#Cannot load serialized data with version {0} (expected {1})", iVersion, m_bCurrentSerializeVersion));
				string strMessage = ResourceFactory.ResFactory.ResourceManager.GetString(@"Message_SerializeVersionTooHigh");
				throw new SerializationException(strMessage);
			}
			// The version byte travels in the DeserializationContext, where the objects being
			// deserialized can read it; DeviceSerializationBinder resolves the stored type names.
			DeserializationContext clDeserializationContext = new DeserializationContext((byte)iVersion);
			StreamingContext clStreamingContext = new StreamingContext(StreamingContextStates.Persistence, clDeserializationContext);
			BinaryFormatter clBinaryFormatter = new BinaryFormatter(null, clStreamingContext);
			clBinaryFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
			clBinaryFormatter.Binder = new DeviceSerializationBinder();
			Device clDevice = (Device)clBinaryFormatter.Deserialize(clStream);
			// UpdateAfterDeserialize has to run before the device is used. Undo and Modified are
			// reset afterwards, so the loaded device starts unchanged with no history.
			clDevice.UpdateAfterDeserialize();
			clDevice.UndoManager.Clear();
			clDevice.Modified = false;
			return clDevice;
		}
		#endregion

		#region Export format

		/// <summary>
		/// Options for Export, handed to serialization as the streaming context; a default value
		/// has every flag false and no language list.
		/// </summary>
		public struct ExportOptions
		{
			#region Export options

			private bool m_boWithExternalGroupAddresses;
			public bool WithExternalGroupAddresses
			{
				get { return m_boWithExternalGroupAddresses; }
				set { m_boWithExternalGroupAddresses = value; }
			}
			private bool m_boWithInternalGroupAddresses;
			public bool WithInternalGroupAddresses
			{
				get { return m_boWithInternalGroupAddresses; }
				set { m_boWithInternalGroupAddresses = value; }
			}
			private bool m_boWithAllSlideshowImages;
			public bool WithAllSlideshowImages
			{
				get { return m_boWithAllSlideshowImages; }
				set { m_boWithAllSlideshowImages = value; }
			}
			private ushort[] m_awExportLanguages;
			public ushort[] ExportLanguages
			{
				get { return m_awExportLanguages; }
				set { m_awExportLanguages = value; }
			}
			#endregion
		}

		/// <summary>
		/// Serializes an ImportExportData built from this device and the given element, behind the
		/// same version byte as Save. The options become the streaming context that GetObjectData
		/// checks for group addresses. A null element throws ArgumentException before anything is
		/// written.
		/// </summary>
		public void Export(Element clElement, Stream clStream, ExportOptions stOptions)
		{
			if (clElement == null)
			{
				throw new ArgumentException();
			}

			ImportExportData clData = new ImportExportData(this, clElement, stOptions);
			BinaryFormatter clBinaryFormatter = new BinaryFormatter();
			StreamingContextStates enStreamingContextStates = 0;
			clBinaryFormatter.Context = new StreamingContext(enStreamingContextStates, stOptions);
			clBinaryFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
			clStream.WriteByte(m_bCurrentSerializeVersion);
			clBinaryFormatter.Serialize(clStream, clData);
		}

		/// <summary>
		/// FileMode.Create truncates an existing file, and the using block closes it even when
		/// serialization throws.
		/// </summary>
		public void Export(Element clElement, String strFileName, ExportOptions stOptions)
		{
			using (FileStream clStream = new FileStream(strFileName, FileMode.Create))
			{
				Export(clElement, clStream, stOptions);
			}
		}
		#endregion

		#region Import format

		/// <summary>
		/// Options for Analyze, where they travel inside the DeserializationContext, and for
		/// Import. In a root import, ImportLanguages lists the language indices to keep; index 0 is
		/// always kept.
		/// </summary>
		public struct ImportOptions
		{
			#region Import options

			private bool m_boWithExternalGroupAddresses;
			public bool WithExternalGroupAddresses
			{
				get { return m_boWithExternalGroupAddresses; }
				set { m_boWithExternalGroupAddresses = value; }
			}
			private bool m_boWithInternalGroupAddresses;
			public bool WithInternalGroupAddresses
			{
				get { return m_boWithInternalGroupAddresses; }
				set { m_boWithInternalGroupAddresses = value; }
			}
			private bool m_boWithSlideshowImages;
			public bool WithSlideshowImages
			{
				get { return m_boWithSlideshowImages; }
				set { m_boWithSlideshowImages = value; }
			}
			private ushort[] m_awImportLanguages;
			public ushort[] ImportLanguages
			{
				get { return m_awImportLanguages; }
				set { m_awImportLanguages = value; }
			}
			#endregion
		}

		/// <summary>
		/// Result of Analyze or LoadImage: the deserialized ImportExportData plus how its versions
		/// compare with this build. A root import takes over the data's objects and sets the data's
		/// references to null.
		/// </summary>
		public struct ImportInfo
		{
			internal ImportExportData m_clData;
			internal RelativeVersion m_enRelativeFirmwareVersion;
			internal RelativeVersion m_enRelativeConfigVersion;

			/// <summary>
			/// The firmware comparison starts as Unavailable; only LoadImage replaces it with a
			/// value taken from the image directory.
			/// </summary>
			internal ImportInfo(ImportExportData clData, RelativeVersion enRelativeConfigVersion)
			{
				m_clData = clData;
				m_enRelativeFirmwareVersion = RelativeVersion.Unavailable;
				m_enRelativeConfigVersion = enRelativeConfigVersion;
			}

			public Element ImportedRoot
			{
				get
				{
					return m_clData.Root;
				}
			}

			public string[] ImportLanguageCodes
			{
				get
				{
					return m_clData.TextResourceManager.GetLanguageCodes();
				}
			}

			/// <summary>
			/// Looks each code up again in the same text resource manager to get its display name,
			/// keeping the order of ImportLanguageCodes.
			/// </summary>
			public string[] ImportLanguageNames
			{
				get
				{
					ArrayList clLanguageNames = new ArrayList();
					foreach (string strCode in ImportLanguageCodes)
					{
						int iLanguage = m_clData.TextResourceManager.FindLanguage(strCode);
						clLanguageNames.Add(m_clData.TextResourceManager.GetLanguageName((ushort)iLanguage));
					}
					return (string[])clLanguageNames.ToArray(typeof(String));
				}
			}

			public TextResourceManager TextResourceManager
			{
				get
				{
					return m_clData.TextResourceManager;
				}
			}

			public SlideshowImgResourceManager SlideshowImgResourceManager
			{
				get
				{
					return m_clData.SlideshowImgResourceManager;
				}
			}

			/// <summary>
			/// On first access, creates an empty collection without a device inside the import
			/// data, so callers never get null. m_clData is a reference, so every copy of this
			/// struct sees the new collection.
			/// </summary>
			public ExternalMainGroups ExternalMainGroups
			{
				get
				{
					if (m_clData.ExternalMainGroups == null)
					{
						m_clData.ExternalMainGroups = new ExternalMainGroups(null);
					}
					return m_clData.ExternalMainGroups;
				}
			}

			/// <summary>
			/// Same lazy creation as ExternalMainGroups, with a collection that has no device,
			/// stored in the shared import data.
			/// </summary>
			public GroupAddresses InternalGroupAddresses
			{
				get
				{
					if (m_clData.InternalGroupAddresses == null)
					{
						m_clData.InternalGroupAddresses = new GroupAddresses((Device)null);
					}
					return m_clData.InternalGroupAddresses;
				}
			}

			public RelativeVersion RelativeFirmwareVersion
			{
				get
				{
					return m_enRelativeFirmwareVersion;
				}
			}

			public RelativeVersion RelativeConfigVersion
			{
				get
				{
					return m_enRelativeConfigVersion;
				}
			}
		}

		/// <summary>
		/// Outcome of Import: the element that was inserted and the problems that did not stop the
		/// import, such as group address length conflicts.
		/// </summary>
		public struct ImportResult
		{
			private ArrayList m_aclErrors;
			private Element m_clImportedElement;

			public Element ImportedElement
			{
				get { return m_clImportedElement; }
				set { m_clImportedElement = value; }
			}

			/// <summary>
			/// Returns a new array on each call; it is empty, not null, when nothing was recorded.
			/// </summary>
			public Exception[] Errors
			{
				get
				{
					if (m_aclErrors == null)
					{
						m_aclErrors = new ArrayList();
					}
					return (Exception[])m_aclErrors.ToArray(typeof(Exception));
				}
			}

			internal void AddException(Exception clException)
			{
				if (m_aclErrors == null)
				{
					m_aclErrors = new ArrayList();
				}
				m_aclErrors.Add(clException);
			}

			internal void AddExceptions(Exception[] aclExceptions)
			{
				if (m_aclErrors == null)
				{
					m_aclErrors = new ArrayList();
				}
				m_aclErrors.AddRange(aclExceptions);
			}
		}

		/// <summary>
		/// Reads the version byte and deserializes an ImportExportData without changing any device.
		/// The ImportOptions travel in the DeserializationContext, where the Device deserialization
		/// constructor checks them before it reads external group addresses. Only version 5 counts
		/// as Current; every older accepted version is reported as Older.
		/// </summary>
		public static ImportInfo Analyze(Stream clStream, ImportOptions stImportOptions)
		{
			int iVersion = clStream.ReadByte();
			if (iVersion < 0 || iVersion > m_bCurrentSerializeVersion)
			{
				Trace.WriteLine(string.Format("E#Cannot load serialized data with version {0} (expected {1})", iVersion, m_bCurrentSerializeVersion));
				string strMessage = ResourceFactory.ResFactory.ResourceManager.GetString(@"Message_SerializeVersionTooHigh");
				throw new SerializationException(strMessage);
			}
			BinaryFormatter clBinaryFormatter = new BinaryFormatter();
			StreamingContextStates enStreamingContextStates = 0;
			DeserializationContext clDeserializationContext = new DeserializationContext(stImportOptions, (byte)iVersion);
			clBinaryFormatter.Context = new StreamingContext(enStreamingContextStates, clDeserializationContext);
			clBinaryFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
			clBinaryFormatter.Binder = new DeviceSerializationBinder();
			try
			{
				ImportExportData clData = (ImportExportData)clBinaryFormatter.Deserialize(clStream);
				RelativeVersion enRelativeVersion = (iVersion == 5) ? RelativeVersion.Current : RelativeVersion.Older;
				ImportInfo stImportInfo = new ImportInfo(clData, enRelativeVersion);
				return stImportInfo;
			}
			catch (InvalidCastException clException)
			{
				// A stream that holds something other than ImportExportData, such as a file
				// written by Save, fails the cast; the message is traced and the same exception is
				// rethrown.
				Trace.WriteLine(string.Format("E#Cannot load serialized data: {0}", clException.Message));
				throw;
			}
		}

		/// <summary>
		/// Opens the file read-only and closes it before returning; the ImportInfo holds fully
		/// deserialized objects and no reference to the stream.
		/// </summary>
		public static ImportInfo Analyze(String strFileName, ImportOptions stImportOptions)
		{
			using (FileStream clStream = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
			{
				return Analyze(clStream, stImportOptions);
			}
		}

		/// <summary>
		/// Chooses the path by the imported root: a Root replaces this device's tree and needs a
		/// null parent, and any other element is merged under clParent. Both paths end by
		/// invalidating memory usage, setting Modified and bumping the image version; an exception
		/// from either path skips these steps.
		/// </summary>
		public ImportResult Import(Element clParent, ImportInfo stImportInfo, ImportOptions stImportOptions)
		{
			ImportResult stResult;
			if (stImportInfo.ImportedRoot is Root)
			{
				if (clParent != null)
				{
					Trace.WriteLine(string.Format("W#Root element cannot be imported into {0}", clParent));
					throw new ArgumentException();
				}
				stResult = ImportRoot(stImportInfo, stImportOptions);
			}
			else
			{
				stResult = Merge(clParent, stImportInfo.m_clData, stImportOptions);
			}
			m_boMemoryUsageValid = false;
			Modified = true;
			BumpImageVersion();
			return stResult;
		}

		/// <summary>
		/// Checks that clParent accepts the element and that this device's language 0 also exists
		/// in the import data, then lets the parent element do the merge. Either failed check
		/// throws ArgumentException before anything changes.
		/// </summary>
		private ImportResult Merge(Element clParent, ImportExportData clData, ImportOptions stImportOptions)
		{
			if (!clParent.CanAddChild(clData.Root))
			{
				Trace.WriteLine(string.Format("W#Element {0} cannot be imported into {1}", clData.Root, clParent));
				throw new ArgumentException();
			}
			string strPrimaryLangEnvir = TextResourceManager.GetLanguageCode(0);
			int iPrimaryLangFile = clData.TextResourceManager.FindLanguage(strPrimaryLangEnvir);
			if (iPrimaryLangFile < 0)
			{
				Trace.WriteLine(string.Format("W#Primary language {0} is not in import data", strPrimaryLangEnvir));
				throw new ArgumentException();
			}
			ImportResult stResult = clParent.Merge(clData, stImportOptions);
			return stResult;
		}

		/// <summary>
		/// Replaces this device's content with the imported data. Undo is off for the whole step,
		/// so the removals and additions do not become undo units, and the history is cleared at
		/// the end. External addresses with persistence data stay but lose their associations;
		/// those without it and all internal addresses are removed first. The imported managers,
		/// internal addresses and Root are then taken over and compacted, and OnRootReplaced is
		/// raised.
		/// </summary>
		private ImportResult ImportRoot(ImportInfo stImportInfo, ImportOptions stImportOptions)
		{
			ImportResult stResult = new ImportResult();
			bool boUndoEnableState = this.UndoManager.Enabled;
			this.UndoManager.Enabled = false;
			RemoveAllNewExternalGroupAddresses();
			RemoveAllExternalAssociations();
			InternalGroupAddresses.RemoveAll();
			// Kept external groups are merged with the imported ones. When external addresses are
			// not wanted, the imported set is emptied instead.
			if (stImportOptions.WithExternalGroupAddresses)
			{
				if (stImportInfo.ExternalMainGroups != null && stImportInfo.ExternalMainGroups.Count > 0)
				{
					MergeExternalGroupAddresses(stImportInfo.ExternalMainGroups, ref stResult);
				}
			}
			else
			{
				if (stImportInfo.ExternalMainGroups != null)
				{
					stImportInfo.ExternalMainGroups.RemoveAll();
				}
			}
			if (!stImportOptions.WithInternalGroupAddresses
				&& stImportInfo.InternalGroupAddresses != null)
			{
				stImportInfo.InternalGroupAddresses.RemoveAll();
			}
			// Unwanted slideshow images are deleted from the imported manager before that manager
			// becomes this device's own a few steps later.
			if (!stImportOptions.WithSlideshowImages
				&& stImportInfo.SlideshowImgResourceManager != null)
			{
				stImportInfo.SlideshowImgResourceManager.DeleteAllResources();
			}
			SetRoot((Root)stImportInfo.m_clData.Root);
			m_clTextResourceManager = stImportInfo.m_clData.TextResourceManager;
			m_clTextResourceManager.UpdateAfterDeserialize(this);
			// Deletes every imported language whose index is not listed, except index 0.
			// wLanguagesToModify is the current position of the next surviving language, because
			// each deletion moves later languages down. With four languages and ImportLanguages
			// {2}: index 1 is deleted at position 1; original 2 now sits at position 1, is kept,
			// and the position moves to 2; original 3 is then deleted at position 2, leaving
			// languages 0 and 2.
			if (stImportOptions.ImportLanguages != null)
			{
				ushort wLanguagesToImport = (ushort)stImportInfo.ImportLanguageCodes.Length;
				ushort wLanguagesToModify = 1;
				for (ushort wLanguageModify = 1; wLanguageModify < wLanguagesToImport; wLanguageModify++)
				{
					if (Array.IndexOf(stImportOptions.ImportLanguages, wLanguageModify) < 0)
					{
						m_clTextResourceManager.DeleteLanguage(wLanguagesToModify);
					}
					else
					{
						wLanguagesToModify++;
					}
				}
			}
			// The imported symbol manager replaces the standard set this device loaded in its
			// constructor.
			m_clSymbolResourceManager = stImportInfo.m_clData.SymbolResourceManager;
			m_clSymbolResourceManager.UpdateAfterDeserialize(this);
			m_clSlideshowImgResourceManager = stImportInfo.m_clData.SlideshowImgResourceManager;
			m_clSlideshowImgResourceManager.UpdateAfterDeserialize(this);
			m_clPageImgResourceManager = stImportInfo.m_clData.PageImgResourceManager;
			m_clPageImgResourceManager.UpdateAfterDeserialize(this);
			// The imported internal collection is taken over and bound to this device.
			// UpdateAfterMerge then lets the new tree resolve references against the import data
			// while that data still holds them.
			m_clInternalGroupAddresses = stImportInfo.m_clData.InternalGroupAddresses;
			m_clInternalGroupAddresses.SetDeviceParent(this);
			stImportInfo.m_clData.Root.UpdateAfterMerge(stImportInfo.m_clData);
			stResult.ImportedElement = stImportInfo.m_clData.Root;
			// Setting the import data's references to null leaves the objects that were taken over
			// owned only by this device.
			stImportInfo.m_clData.Root = null;
			stImportInfo.m_clData.TextResourceManager = null;
			stImportInfo.m_clData.SymbolResourceManager = null;
			stImportInfo.m_clData.SlideshowImgResourceManager = null;
			stImportInfo.m_clData.PageImgResourceManager = null;
			stImportInfo.m_clData.InternalGroupAddresses = null;
			stImportInfo.m_clData.ExternalMainGroups = null;
			// Compacting runs only after the new Root is bound and updated, on the managers it now
			// uses.
			m_clTextResourceManager.Compact();
			m_clPageImgResourceManager.Compact();
			m_clSlideshowImgResourceManager.Compact();
			this.UndoManager.Clear();
			this.UndoManager.Enabled = boUndoEnableState;
			RootReplaced();
			return stResult;
		}

		/// <summary>
		/// Removes every main group, middle group and group address whose PersistenceData is null,
		/// level by level. After a Remove the index is not advanced, because the next item has
		/// moved into the current slot. A removed main or middle group takes its children with it
		/// without visiting them.
		/// </summary>
		private void RemoveAllNewExternalGroupAddresses()
		{
			int iMain = 0;
			while (iMain < ExternalMainGroups.Count)
			{
				ExternalMainGroup clMain = ExternalMainGroups[iMain];
				if (clMain.PersistenceData == null)
				{
					ExternalMainGroups.Remove(clMain);
					continue;
				}
				ExternalMiddleGroups clMiddles = clMain.MiddleGroups;
				int iMiddle = 0;
				while (iMiddle < clMiddles.Count)
				{
					ExternalMiddleGroup clMiddle = clMiddles[iMiddle];
					if (clMiddle.PersistenceData == null)
					{
						clMiddles.Remove(clMiddle);
						continue;
					}
					GroupAddresses clGAs = clMiddle.GroupAddresses;
					int iGA = 0;
					while (iGA < clGAs.Count)
					{
						GroupAddress clGA = clGAs[iGA];
						if (clGA.PersistenceData == null)
						{
							clGAs.Remove(clGA);
							continue;
						}
						iGA++;
					}
					iMiddle++;
				}
				iMain++;
			}
		}

		/// <summary>
		/// Clears the associations of every external group address that is left; ImportRoot calls
		/// it before the old Root is replaced.
		/// </summary>
		private void RemoveAllExternalAssociations()
		{
			foreach (ExternalMainGroup clMain in ExternalMainGroups)
			{
				foreach (ExternalMiddleGroup clMiddle in clMain.MiddleGroups)
				{
					foreach (GroupAddress clGA in clMiddle.GroupAddresses)
					{
						clGA.RemoveAllAssociations();
					}
				}
			}
		}

		/// <summary>
		/// Adds imported main and middle groups that do not exist locally as whole subtrees,
		/// detaching each from its imported parent first. For an address present on both sides the
		/// local one is kept. When the local length is known and differs from the imported one, a
		/// localized conflict message is added to the result as an ArgumentException and the merge
		/// continues.
		/// </summary>
		private void MergeExternalGroupAddresses(ExternalMainGroups clImportExternalMainGroups, ref ImportResult stImportResult)
		{
			foreach (ExternalMainGroup clImportMain in clImportExternalMainGroups)
			{
				ExternalMainGroup clMain = ExternalMainGroups.FindByAddress(clImportMain.Address);
				if (clMain == null)
				{
					Trace.WriteLine(string.Format("1#MergeExternalGroupAddresses: New main group {0}", clImportMain.AddressAsText));
					clImportMain.Parent = null;
					ExternalMainGroups.Add(clImportMain);
				}
				else
				{
					foreach (ExternalMiddleGroup clImportMiddle in clImportMain.MiddleGroups)
					{
						ExternalMiddleGroup clMiddle = clMain.MiddleGroups.FindByAddress(clImportMiddle.Address);
						if (clMiddle == null)
						{
							Trace.WriteLine(string.Format("1#MergeExternalGroupAddresses: New middle group {0}", clImportMiddle.AddressAsText));
							clImportMiddle.Parent = null;
							clMain.MiddleGroups.Add(clImportMiddle);
						}
						else
						{
							foreach (GroupAddress clImportGA in clImportMiddle.GroupAddresses)
							{
								GroupAddress clGA = clMiddle.GroupAddresses.FindByAddress(clImportGA.Address);
								if (clGA == null)
								{
									Trace.WriteLine(string.Format("1#MergeExternalGroupAddresses: New group address", clImportGA.AddressAsText));
									clImportGA.ParentMiddleGroup = null;
									clMiddle.GroupAddresses.Add(clImportGA);
								}
								else if (clGA.Length == CommunicationObjectLength.SizeUnknown
									|| clGA.Length == clImportGA.Length)
								{
									Trace.WriteLine(string.Format("1#MergeExternalGroupAddresses: group address {0} exists", clGA.AddressAsText));
								}
								else
								{
									Trace.WriteLine(string.Format("1#MergeExternalGroupAddresses: group address {0} exists with different length: {1} instead of {2}", clGA.AddressAsText, clGA.Length, clImportGA.Length));
									// The length names come from resources keyed by the enum name,
									// for example Enum_CommunicationObjectLength_ followed by the
									// Length value's ToString text.
									string strLocalLength = ResourceFactory.ResFactory.ResourceManager.GetString("Enum_CommunicationObjectLength_" + clGA.Length.ToString());
									string strImportLength = ResourceFactory.ResFactory.ResourceManager.GetString("Enum_CommunicationObjectLength_" + clImportGA.Length.ToString());
									string strMessage = string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Message_ImportGroupAddressConflict"), clGA.AddressAsText, strLocalLength, strImportLength);
									stImportResult.AddException(new ArgumentException(strMessage));
								}
							}
						}
					}
				}
			}
		}

		#endregion
		#endregion

		#region Properties
		public bool InitFirstTime
		{
			get
			{
				return m_boInitFirstTime;
			}
		}

		public ushort IndividualAddress
		{
			get
			{
				return m_wIndividualAddress;
			}
			set
			{
				m_wIndividualAddress = value;
			}
		}

		public string StdText
		{
			get
			{
				return m_strStdText;
			}
			set
			{
				m_strStdText = value;
			}
		}

		public byte ManufacturerID
		{
			get
			{
				return m_bManufacturerID;
			}
			set
			{
				m_bManufacturerID = value;
			}
		}

		public ushort ApplicationProgramNumber
		{
			get
			{
				return m_wApplicationProgramNumber;
			}
			set
			{
				m_wApplicationProgramNumber = value;
			}
		}

		public byte ApplicationProgramVersion
		{
			get
			{
				return m_bApplicationProgramVersion;
			}
			set
			{
				m_bApplicationProgramVersion = value;
			}
		}

		/// <summary>
		/// Static, so every Device in the process shares it. SetExternalGroupAddresses uses it to
		/// choose the generated address number: the low 11 bits when true, the low 8 bits
		/// otherwise.
		/// </summary>
		[NonSerialized]
		private static bool m_boTwoLevelGroupAddresses = false;
		public static bool TwoLevelGroupAddresses
		{
			get
			{
				return m_boTwoLevelGroupAddresses;
			}
			set
			{
				m_boTwoLevelGroupAddresses = value;
			}
		}

		/// <summary>
		/// Static and shared by all devices; it is not written to any saved stream.
		/// </summary>
		[NonSerialized]
		private static ushort m_wMaxMainGroupAddress = 15;
		public static ushort MaxMainGroupAddress
		{
			get
			{
				return m_wMaxMainGroupAddress;
			}
			set
			{
				m_wMaxMainGroupAddress = value;
			}
		}

		public Root Root
		{
			get
			{
				return m_clRoot;
			}
		}

		public IDevicePersistence Persistence
		{
			get
			{
				return m_clPersistence;
			}
			set
			{
				m_clPersistence = value;
			}
		}

		public UndoManager UndoManager
		{
			get
			{
				return m_clUndoManager;
			}
		}

		/// <summary>
		/// Never returns null: when the collection is missing, for example after Load, it is
		/// created bound to this device on first access.
		/// </summary>
		public ExternalMainGroups ExternalMainGroups
		{
			get
			{
				if (m_clExternalMainGroups == null)
				{
					m_clExternalMainGroups = new ExternalMainGroups(this);
				}
				return m_clExternalMainGroups;
			}
		}

		/// <summary>
		/// Never returns null; a null entry from deserialization or export is replaced by an empty
		/// collection bound to this device.
		/// </summary>
		public GroupAddresses InternalGroupAddresses
		{
			get
			{
				if (m_clInternalGroupAddresses == null)
				{
					m_clInternalGroupAddresses = new GroupAddresses(this);
				}
				return m_clInternalGroupAddresses;
			}
		}

		public TextResourceManager TextResourceManager
		{
			get
			{
				return m_clTextResourceManager;
			}
		}

		public SymbolResourceManager SymbolResourceManager
		{
			get
			{
				return m_clSymbolResourceManager;
			}
		}

		public PageImgResourceManager PageImgResourceManager
		{
			get
			{
				return m_clPageImgResourceManager;
			}
		}

		public SlideshowImgResourceManager SlideshowImgResourceManager
		{
			get
			{
				return m_clSlideshowImgResourceManager;
			}
		}

		public bool Modified
		{
			get
			{
				return m_boModified;
			}
			set
			{
				m_boModified = value;
			}
		}

		public uint ImageVersion
		{
			get
			{
				return m_dwImageVersion;
			}
		}

		/// <summary>
		/// Unchecked increment, so 4294967295 wraps to 0.
		/// </summary>
		public void BumpImageVersion()
		{
			m_dwImageVersion++;
		}

		public bool IncludeFirmwareUpdate
		{
			get
			{
				return m_boIncludeFirmwareUpdate;
			}
			set
			{
				m_boIncludeFirmwareUpdate = value;
			}
		}

		/// <summary>
		/// Binds a new Root to this device; the previous Root is only dropped and gets no
		/// notification.
		/// </summary>
		private void SetRoot(Root clRoot)
		{
			m_clRoot = null;
			m_clRoot = clRoot;
			m_clRoot.InternalSetDevice(this);
		}
		#endregion

		#region Events
		public class ElementPropertyChangedEventArgs : EventArgs
		{
			public ElementPropertyChangedEventArgs(Element clElement, string strProperty, object clOldValue, object clNewValue)
			{
				m_clElement = clElement;
				m_strProperty = strProperty;
				m_clOldValue = clOldValue;
				m_clNewValue = clNewValue;
			}

			private Element m_clElement;
			public Element Element
			{
				get { return m_clElement; }
			}
			private string m_strProperty;
			public string Property
			{
				get { return m_strProperty; }
			}
			private object m_clOldValue;
			public object OldValue
			{
				get { return m_clOldValue; }
			}
			private object m_clNewValue;
			public object NewValue
			{
				get { return m_clNewValue; }
			}
		}

		public delegate void ElementPropertyChangedEventHandler(object sender, ElementPropertyChangedEventArgs args);
		private ElementPropertyChangedEventHandler m_dlgElementPropertyChanged;
		/// <summary>
		/// Handlers are added and removed under MethodImplOptions.Synchronized, which on these
		/// instance accessors locks this device; the other events below use the same pattern.
		/// </summary>
		public event ElementPropertyChangedEventHandler OnElementPropertyChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_dlgElementPropertyChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_dlgElementPropertyChanged -= value;
			}
		}
		/// <summary>
		/// Shared path for element property edits: memory usage is invalidated, Modified set and
		/// the image version bumped. When asked and undo is enabled, the old value is recorded in a
		/// PropertyChangedUndoUnit, and OnElementPropertyChanged is raised last.
		/// </summary>
		public void ElementPropertyChanged(Element clElement, string strProperty, object clOldValue, object clNewValue, bool boCreateUndoUnit)
		{
			m_boMemoryUsageValid = false;
			Modified = true;
			BumpImageVersion();
			if (boCreateUndoUnit
				&& m_clUndoManager.Enabled)
			{
				PropertyChangedUndoUnit clUndoUnit = new PropertyChangedUndoUnit(clElement, strProperty, clOldValue);
				m_clUndoManager.Add(clUndoUnit);
			}
			if (m_dlgElementPropertyChanged != null)
			{
				m_dlgElementPropertyChanged(this, new ElementPropertyChangedEventArgs(clElement, strProperty, clOldValue, clNewValue));
			}
		}

		public class ElementPropertyVisibilityChangedEventArgs : EventArgs
		{
			public ElementPropertyVisibilityChangedEventArgs(Element clElement)
			{
				m_clElement = clElement;
			}

			private Element m_clElement;
			public Element Element
			{
				get { return m_clElement; }
			}
		}

		public delegate void ElementPropertyVisibilityChangedEventHandler(object sender, ElementPropertyVisibilityChangedEventArgs args);
		private ElementPropertyVisibilityChangedEventHandler m_dlgElementPropertyVisibilityChanged;
		public event ElementPropertyVisibilityChangedEventHandler OnElementPropertyVisibilityChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_dlgElementPropertyVisibilityChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_dlgElementPropertyVisibilityChanged -= value;
			}
		}
		/// <summary>
		/// Only raises the event; a visibility change does not mark the device modified or touch
		/// undo or the image version.
		/// </summary>
		public void ElementPropertyVisibilityChanged(Element clElement)
		{
			if (m_dlgElementPropertyVisibilityChanged != null)
			{
				m_dlgElementPropertyVisibilityChanged(this, new ElementPropertyVisibilityChangedEventArgs(clElement));
			}
		}

		public class CommunicationObjectPropertyChangedEventArgs : EventArgs
		{
			public CommunicationObjectPropertyChangedEventArgs(CommunicationObject clCommunicationObject, string strProperty, object clOldValue, object clNewValue)
			{
				m_clCommunicationObject = clCommunicationObject;
				m_strProperty = strProperty;
				m_clOldValue = clOldValue;
				m_clNewValue = clNewValue;
			}

			private CommunicationObject m_clCommunicationObject;
			public CommunicationObject CommunicationObject
			{
				get { return m_clCommunicationObject; }
			}
			private string m_strProperty;
			public string Property
			{
				get { return m_strProperty; }
			}
			private object m_clOldValue;
			public object OldValue
			{
				get { return m_clOldValue; }
			}
			private object m_clNewValue;
			public object NewValue
			{
				get { return m_clNewValue; }
			}
		}

		public delegate void CommunicationObjectPropertyChangedEventHandler(object sender, CommunicationObjectPropertyChangedEventArgs args);
		private CommunicationObjectPropertyChangedEventHandler m_dlgCommunicationObjectPropertyChanged;
		public event CommunicationObjectPropertyChangedEventHandler OnCommunicationObjectPropertyChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_dlgCommunicationObjectPropertyChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_dlgCommunicationObjectPropertyChanged -= value;
			}
		}
		/// <summary>
		/// Same steps as ElementPropertyChanged for a communication object: invalidate, mark
		/// modified, bump, optional undo unit, then the event.
		/// </summary>
		public void CommunicationObjectPropertyChanged(CommunicationObject clCommunicationObject, string strProperty, object clOldValue, object clNewValue, bool boCreateUndoUnit)
		{
			m_boMemoryUsageValid = false;
			Modified = true;
			BumpImageVersion();
			if (boCreateUndoUnit
				&& m_clUndoManager.Enabled)
			{
				PropertyChangedUndoUnit clUndoUnit = new PropertyChangedUndoUnit(clCommunicationObject, strProperty, clOldValue);
				m_clUndoManager.Add(clUndoUnit);
			}
			if (m_dlgCommunicationObjectPropertyChanged != null)
			{
				m_dlgCommunicationObjectPropertyChanged(this, new CommunicationObjectPropertyChangedEventArgs(clCommunicationObject, strProperty, clOldValue, clNewValue));
			}
		}

		public class CommunicationObjectVisibilityChangedEventArgs : EventArgs
		{
			public CommunicationObjectVisibilityChangedEventArgs(Element clElement)
			{
				m_clElement = clElement;
			}

			private Element m_clElement;
			public Element Element
			{
				get { return m_clElement; }
			}
		}

		public delegate void CommunicationObjectVisibilityChangedEventHandler(object sender, CommunicationObjectVisibilityChangedEventArgs args);
		private CommunicationObjectVisibilityChangedEventHandler m_dlgCommunicationObjectVisibilityChanged;
		public event CommunicationObjectVisibilityChangedEventHandler OnCommunicationObjectVisibilityChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_dlgCommunicationObjectVisibilityChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_dlgCommunicationObjectVisibilityChanged -= value;
			}
		}
		/// <summary>
		/// Only raises the event, like ElementPropertyVisibilityChanged.
		/// </summary>
		public void CommunicationObjectVisibilityChanged(Element clElement)
		{
			if (m_dlgCommunicationObjectVisibilityChanged != null)
			{
				m_dlgCommunicationObjectVisibilityChanged(this, new CommunicationObjectVisibilityChangedEventArgs(clElement));
			}
		}

		public class ChildElementEventArgs : EventArgs
		{
			public ChildElementEventArgs(Element clParent, Element clChild)
			{
				m_clParent = clParent;
				m_clChild = clChild;
			}

			private Element m_clParent;
			public Element Parent
			{
				get { return m_clParent; }
			}
			private Element m_clChild;
			public Element Child
			{
				get { return m_clChild; }
			}
		}

		public delegate void ChildElementEventHandler(object sender, ChildElementEventArgs args);
		private ChildElementEventHandler m_dlgChildElementAdded;
		public event ChildElementEventHandler OnChildElementAdded
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_dlgChildElementAdded += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_dlgChildElementAdded -= value;
			}
		}
		private ChildElementEventHandler m_dlgChildElementDeleted;
		public event ChildElementEventHandler OnChildElementDeleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_dlgChildElementDeleted += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_dlgChildElementDeleted -= value;
			}
		}
		/// <summary>
		/// Structural change: unlike property edits, an AddElementUndoUnit is recorded whenever
		/// undo is enabled, with no caller flag.
		/// </summary>
		public void ChildElementAdded(Element clParent, Element clChild)
		{
			m_boMemoryUsageValid = false;
			Modified = true;
			BumpImageVersion();
			if (m_clUndoManager.Enabled)
			{
				AddElementUndoUnit clUndoUnit = new AddElementUndoUnit(clParent, clChild);
				m_clUndoManager.Add(clUndoUnit);
			}
			if (m_dlgChildElementAdded != null)
			{
				m_dlgChildElementAdded(this, new ChildElementEventArgs(clParent, clChild));
			}
		}
		/// <summary>
		/// The child's former index goes into the DeleteElementUndoUnit along with parent and
		/// child.
		/// </summary>
		public void ChildElementDeleted(Element clParent, Element clChild, int sdwIndex)
		{
			m_boMemoryUsageValid = false;
			Modified = true;
			BumpImageVersion();
			if (m_clUndoManager.Enabled)
			{
				DeleteElementUndoUnit clUndoUnit = new DeleteElementUndoUnit(clParent, clChild, sdwIndex);
				m_clUndoManager.Add(clUndoUnit);
			}
			if (m_dlgChildElementDeleted != null)
			{
				m_dlgChildElementDeleted(this, new ChildElementEventArgs(clParent, clChild));
			}
		}

		public class TextResourceChangedEventArgs : EventArgs
		{
			public TextResourceChangedEventArgs(TextRef clTextRef, ushort wLanguage)
			{
				m_clTextRef = clTextRef;
				m_wLanguage = wLanguage;
			}

			private TextRef m_clTextRef;
			public TextRef TextRef
			{
				get { return m_clTextRef; }
			}
			private ushort m_wLanguage;
			public ushort Language
			{
				get { return m_wLanguage; }
			}
		}

		public delegate void TextResourceChangedEventHandler(object sender, TextResourceChangedEventArgs args);
		private TextResourceChangedEventHandler m_dlgTextResourceChanged;
		public event TextResourceChangedEventHandler OnTextResourceChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_dlgTextResourceChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_dlgTextResourceChanged -= value;
			}
		}
		/// <summary>
		/// Marks modified and bumps the image version, but does not invalidate the memory usage
		/// cache or record an undo unit.
		/// </summary>
		public void TextResourceChanged(TextRef clTextRef, ushort wLanguage)
		{
			Modified = true;
			BumpImageVersion();
			if (m_dlgTextResourceChanged != null)
			{
				m_dlgTextResourceChanged(this, new TextResourceChangedEventArgs(clTextRef, wLanguage));
			}
		}

		public class GroupAddressPropertyChangedEventArgs : EventArgs
		{
			public GroupAddressPropertyChangedEventArgs(GroupAddressBase clGroupAddress, string strProperty, object clOldValue, object clNewValue)
			{
				m_clGroupAddress = clGroupAddress;
				m_strProperty = strProperty;
				m_clOldValue = clOldValue;
				m_clNewValue = clNewValue;
			}
			private GroupAddressBase m_clGroupAddress;
			public GroupAddressBase GroupAddress
			{
				get { return m_clGroupAddress; }
			}
			private string m_strProperty;
			public string Property
			{
				get { return m_strProperty; }
			}
			private object m_clOldValue;
			public object OldValue
			{
				get { return m_clOldValue; }
			}
			private object m_clNewValue;
			public object NewValue
			{
				get { return m_clNewValue; }
			}
		}

		public delegate void GroupAddressPropertyChangedEventHandler(object sender, GroupAddressPropertyChangedEventArgs args);
		private GroupAddressPropertyChangedEventHandler m_dlgGroupAddressPropertyChanged;
		public event GroupAddressPropertyChangedEventHandler OnGroupAddressPropertyChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_dlgGroupAddressPropertyChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_dlgGroupAddressPropertyChanged -= value;
			}
		}
		/// <summary>
		/// Same steps as ElementPropertyChanged for a group address, with the old value kept for
		/// undo when requested.
		/// </summary>
		public void GroupAddressPropertyChanged(GroupAddressBase clGroupAddress, string strProperty, object clOldValue, object clNewValue, bool boCreateUndoUnit)
		{
			m_boMemoryUsageValid = false;
			Modified = true;
			BumpImageVersion();
			if (boCreateUndoUnit
				&& m_clUndoManager.Enabled)
			{
				PropertyChangedUndoUnit clUndoUnit = new PropertyChangedUndoUnit(clGroupAddress, strProperty, clOldValue);
				m_clUndoManager.Add(clUndoUnit);
			}
			if (m_dlgGroupAddressPropertyChanged != null)
			{
				m_dlgGroupAddressPropertyChanged(this, new GroupAddressPropertyChangedEventArgs(clGroupAddress, strProperty, clOldValue, clNewValue));
			}
		}

		public class ChildGroupAddressEventArgs : EventArgs
		{
			public ChildGroupAddressEventArgs(GroupAddressCollection clCollection, GroupAddressBase clChild)
			{
				m_clCollection = clCollection;
				m_clChild = clChild;
			}

			private GroupAddressCollection m_clCollection;
			public GroupAddressCollection Collection
			{
				get { return m_clCollection; }
			}
			private GroupAddressBase m_clChild;
			public GroupAddressBase Child
			{
				get { return m_clChild; }
			}
		}

		public delegate void ChildGroupAddressEventHandler(object sender, ChildGroupAddressEventArgs args);
		private ChildGroupAddressEventHandler m_dlgChildGroupAddressAdded;
		public event ChildGroupAddressEventHandler OnChildGroupAddressAdded
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_dlgChildGroupAddressAdded += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_dlgChildGroupAddressAdded -= value;
			}
		}
		private ChildGroupAddressEventHandler m_dlgChildGroupAddressDeleted;
		public event ChildGroupAddressEventHandler OnChildGroupAddressDeleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_dlgChildGroupAddressDeleted += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_dlgChildGroupAddressDeleted -= value;
			}
		}
		/// <summary>
		/// Memory usage and image version are updated for every added address, and the undo unit is
		/// recorded whenever undo is enabled; only Modified depends on PersistenceData.
		/// </summary>
		public void ChildGroupAddressAdded(GroupAddressCollection clCollection, GroupAddressBase clChild)
		{
			m_boMemoryUsageValid = false;
			// GroupAddresses with persistence data are not values edited by user or set by ETS import
			if (clChild.PersistenceData == null)
			{
				Modified = true;
			}
			BumpImageVersion();
			if (m_clUndoManager.Enabled)
			{
				AddGroupAddressUndoUnit clUndoUnit = new AddGroupAddressUndoUnit(clCollection, clChild);
				m_clUndoManager.Add(clUndoUnit);
			}
			if (m_dlgChildGroupAddressAdded != null)
			{
				m_dlgChildGroupAddressAdded(this, new ChildGroupAddressEventArgs(clCollection, clChild));
			}
		}
		/// <summary>
		/// Unlike the add case, a deletion always sets Modified, whatever the address's persistence
		/// data.
		/// </summary>
		public void ChildGroupAddressDeleted(GroupAddressCollection clCollection, GroupAddressBase clChild)
		{
			m_boMemoryUsageValid = false;
			Modified = true;
			BumpImageVersion();
			if (m_clUndoManager.Enabled)
			{
				DeleteGroupAddressUndoUnit clUndoUnit = new DeleteGroupAddressUndoUnit(clCollection, clChild);
				m_clUndoManager.Add(clUndoUnit);
			}
			if (m_dlgChildGroupAddressDeleted != null)
			{
				m_dlgChildGroupAddressDeleted(this, new ChildGroupAddressEventArgs(clCollection, clChild));
			}
		}

		public class PreDeleteAssociationsEventArgs : EventArgs
		{
			public PreDeleteAssociationsEventArgs(Element clElement, string strProperty, CommunicationObject[] aclCommunicationObjectsToBeHidden)
			{
				m_clElement = clElement;
				m_strProperty = strProperty;
				m_aclCommunicationObjectsToBeHidden = aclCommunicationObjectsToBeHidden;
				m_boCancel = false;
			}

			private Element m_clElement;
			public Element Element
			{
				get { return m_clElement; }
			}
			private string m_strProperty;
			public string Property
			{
				get { return m_strProperty; }
			}
			private CommunicationObject[] m_aclCommunicationObjectsToBeHidden;
			public CommunicationObject[] CommunicationObjectsToBeHidden
			{
				get { return m_aclCommunicationObjectsToBeHidden; }
			}
			private bool m_boCancel;
			public bool Cancel
			{
				get { return m_boCancel; }
				set { m_boCancel = value; }
			}
		}

		public delegate void PreDeleteAssociationsEventHandler(object sender, PreDeleteAssociationsEventArgs args);
		private PreDeleteAssociationsEventHandler m_dlgPreDeleteAssociations;
		public event PreDeleteAssociationsEventHandler PreDeleteAssociations
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_dlgPreDeleteAssociations += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_dlgPreDeleteAssociations -= value;
			}
		}
		/// <summary>
		/// All handlers share one args object, so the Cancel value left after the last handler
		/// decides. The deletion is allowed when nothing cancels it or no handler is registered.
		/// </summary>
		public bool OkToDeleteAssociations(Element clElement, string strProperty, CommunicationObject[] aclCommunicationObjectsToBeHidden)
		{
			if (m_dlgPreDeleteAssociations != null)
			{
				PreDeleteAssociationsEventArgs clEventArgs = new PreDeleteAssociationsEventArgs(clElement, strProperty, aclCommunicationObjectsToBeHidden);
				m_dlgPreDeleteAssociations(this, clEventArgs);
				return !clEventArgs.Cancel;
			}
			// no delegate registered -- default is OK
			return true;
		}

		private EventHandler m_dlgRootReplaced;
		public event EventHandler OnRootReplaced
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_dlgRootReplaced += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_dlgRootReplaced -= value;
			}
		}
		/// <summary>
		/// ImportRoot raises this at its end; the root swap counts as a content change, so it also
		/// invalidates, marks modified and bumps.
		/// </summary>
		public void RootReplaced()
		{
			m_boMemoryUsageValid = false;
			Modified = true;
			BumpImageVersion();
			if (m_dlgRootReplaced != null)
			{
				m_dlgRootReplaced(this, EventArgs.Empty);
			}
		}
		#endregion

		#region CAB file image operations

		/// <summary>
		/// Overload without progress reporting.
		/// </summary>
		public uint CreateImage(String strDirectory, bool boPrepareFTPTransfer, bool boMayIncludeFirmwareUpdate)
		{
			return CreateImage(strDirectory, boPrepareFTPTransfer, boMayIncludeFirmwareUpdate, null);
		}

		/// <summary>
		/// Writes the device image into strDirectory. Root.CreateImage first fills a
		/// CreateImageContext with parameter and table data; the three HEX files are written from
		/// it at fixed addresses. The text, page and slideshow folders are rebuilt by their
		/// managers, and the system folder is extracted from the CAB that matches orientation and
		/// color scheme; msp and xs follow only when firmware is both allowed and requested. Every
		/// top-level name written goes into clFiles, and hashtable.xml covers exactly those names.
		/// Returns ImageVersion at the time of writing.
		/// </summary>
		public uint CreateImage(String strDirectory, bool boPrepareFTPTransfer, bool boMayIncludeFirmwareUpdate, IProgressNotify clProgress)
		{
			CreateImageContext clCreateImageContext = new CreateImageContext(true);
			clCreateImageContext.FTPTransfer = boPrepareFTPTransfer;
			// Progress runs from 0 to 100; each resource folder gets a ProgressGear that maps its
			// own progress into a slice, such as 25 to 45 for text.
			if (clProgress != null)
			{
				clProgress.SetProgress(0, 100);
				clProgress.SetText(ResourceFactory.ResFactory.ResourceManager.GetString("Progress_Preparing"));
			}
			Root.CreateImage(clCreateImageContext);
			ArrayList clFiles = new ArrayList();
			string strDest;
			IProgressNotify clSubProgress;

			// Configuration
			strDest = Path.Combine(strDirectory, "config.hex");
			if (clProgress != null)
			{
				clProgress.SetProgress(5, 100);
				clProgress.SetText(strDest);
			}
			using (StreamWriter clFile = new StreamWriter(strDest))
			{
				// write the configuration (TpParam) starting at 0x4800
				byte[] abData = clCreateImageContext.ParameterData;
				// The parameter block goes to 0x4800, and an 8-byte MCB with its start and length
				// goes to 0xB6AC; for 0x200 bytes the MCB starts 00 48 00 02.
				ushort wAddr = 0x4800;
				IntelHex.Write(clFile, abData, wAddr);

				// write a MCB for TpParam
				byte[] abMCB = MakeMCB(wAddr, (ushort)abData.Length, 0xF3, 0x3C);
				IntelHex.Write(clFile, abMCB, 0xB6AC);

				IntelHex.WriteEnd(clFile);
				clFiles.Add("config.hex");
			}

			// Tables
			ushort wRealExtCOT = 1792;
			strDest = Path.Combine(strDirectory, "tables_e.hex");
			if (clProgress != null)
			{
				clProgress.SetProgress(10, 100);
				clProgress.SetText(strDest);
			}
			using (StreamWriter clFileExternal = new StreamWriter(strDest))
			{
				ushort wAddrExternalGroupAddressTableData = 0x4000;
				// Bytes 1 and 2 of the external address table are overwritten with the individual
				// address, high byte first: 0x1105 gives 0x11 then 0x05. The table's length then
				// decides where the association table starts.
				byte[] abExternalGroupAddressTableData = clCreateImageContext.ExternalAddressTableData;
				// set individual address
				abExternalGroupAddressTableData[1] = (byte)(IndividualAddress >> 8);
				abExternalGroupAddressTableData[2] = (byte)(IndividualAddress & 0xff);
				IntelHex.Write(clFileExternal, abExternalGroupAddressTableData, wAddrExternalGroupAddressTableData);
				// The association table follows the address table directly; a 5-byte address table
				// at 0x4000 puts it at 0x4005. The communication object table has its own fixed
				// address, 17408 (0x4400).
				ushort wAddrExternalGroupAssocTableData = (ushort)(wAddrExternalGroupAddressTableData + clCreateImageContext.ExternalAddressTableData.Length);
				IntelHex.Write(clFileExternal, clCreateImageContext.ExternalAssocTableData, wAddrExternalGroupAssocTableData);
				ushort wAddrExternalCommunicationObjectTableData = 17408;
				// wRealExtCOT starts at 1792 and is passed by ref. The MCB written at 0xB69C uses
				// its updated value minus 1792 as length, and the same variable is then passed to
				// GetInternalCommObjectTableData.
				byte[] abExternalCommunicationObjectTableData = clCreateImageContext.GetExternalCommObjectTableData(ref wRealExtCOT);
				IntelHex.Write(clFileExternal, abExternalCommunicationObjectTableData, wAddrExternalCommunicationObjectTableData);

				// write two 2-byte pointers to external table addresses
				IntelHex.Write(clFileExternal, MakePointer(wAddrExternalGroupAddressTableData), 0xB636);
				// MakePointer stores addresses high byte first, while the MCBs hold start and
				// length low byte first.
				IntelHex.Write(clFileExternal, MakePointer(wAddrExternalGroupAssocTableData), 0xB638);

				// write four MCBs for external tables
				IntelHex.Write(clFileExternal, MakeMCB(wAddrExternalGroupAddressTableData, (ushort)clCreateImageContext.ExternalAddressTableData.Length, 0xF2, 0x1D), 0xB68C);
				IntelHex.Write(clFileExternal, MakeMCB(wAddrExternalGroupAssocTableData, (ushort)clCreateImageContext.ExternalAssocTableData.Length, 0xF2, 0x2D), 0xB694);
				IntelHex.Write(clFileExternal, MakeMCB(1792, (ushort)(wRealExtCOT - 1792), 0xF1, 0x38), 0xB69C);
				IntelHex.Write(clFileExternal, MakeMCB(wAddrExternalCommunicationObjectTableData, (ushort)abExternalCommunicationObjectTableData.Length, 0xF1, 0x3D), 0xB6A4);

				IntelHex.WriteEnd(clFileExternal);
				clFiles.Add("tables_e.hex");
			}

			strDest = Path.Combine(strDirectory, "tables_i.hex");
			if (clProgress != null)
			{
				clProgress.SetProgress(20, 100);
				clProgress.SetText(strDest);
			}
			using (StreamWriter clFileInternal = new StreamWriter(strDest))
			{
				// The internal tables are packed back to back from 0x1000 (address table,
				// association table, communication object table), each starting where the previous
				// one ends. Pointers at 0x0800, 0x0802 and 0x0804 hold the three start addresses.
				ushort wAddrInternalGroupAddressTableData = 0x1000;
				IntelHex.Write(clFileInternal, clCreateImageContext.InternalAddressTableData, wAddrInternalGroupAddressTableData);
				ushort wAddrInternalGroupAssocTableData = (ushort)(wAddrInternalGroupAddressTableData + (ushort)clCreateImageContext.InternalAddressTableData.Length);
				IntelHex.Write(clFileInternal, clCreateImageContext.InternalAssocTableData, wAddrInternalGroupAssocTableData);
				ushort wAddrInternalCommunicationObjectTableData = (ushort)(wAddrInternalGroupAssocTableData + (ushort)clCreateImageContext.InternalAssocTableData.Length);
				IntelHex.Write(clFileInternal, clCreateImageContext.GetInternalCommObjectTableData(ref wRealExtCOT), wAddrInternalCommunicationObjectTableData);

				// write three 2-byte pointers to internal table addresses
				IntelHex.Write(clFileInternal, MakePointer(wAddrInternalGroupAddressTableData), 0x0800);
				IntelHex.Write(clFileInternal, MakePointer(wAddrInternalGroupAssocTableData), 0x0802);
				IntelHex.Write(clFileInternal, MakePointer(wAddrInternalCommunicationObjectTableData), 0x0804);

				IntelHex.WriteEnd(clFileInternal);
				clFiles.Add("tables_i.hex");
			}

			// Text
			strDest = Path.Combine(strDirectory, "txt");
			// Each output folder is deleted and created again, so files from an earlier image do
			// not remain beside the new ones.
			if (Directory.Exists(strDest))
			{
				RecursiveDeleteDirectory(strDest);
			}
			Directory.CreateDirectory(strDest);
			if (clProgress != null)
			{
				clProgress.SetProgress(25, 100);
				clProgress.SetText(strDest);
				clSubProgress = new ProgressGear(clProgress, 25, 45, 100);
			}
			else
			{
				clSubProgress = null;
			}
			m_clTextResourceManager.CreateImageFiles(strDest, clSubProgress);
			clFiles.Add("txt");

			// Page Images
			strDest = Path.Combine(strDirectory, "page");
			if (Directory.Exists(strDest))
			{
				RecursiveDeleteDirectory(strDest);
			}
			Directory.CreateDirectory(strDest);
			if (clProgress != null)
			{
				clProgress.SetProgress(45, 100);
				clProgress.SetText(strDest);
				clSubProgress = new ProgressGear(clProgress, 45, 60, 100);
			}
			else
			{
				clSubProgress = null;
			}
			m_clPageImgResourceManager.CreateImageFiles(strDest, true, clSubProgress);
			clFiles.Add("page");

			// Slideshow Images
			strDest = Path.Combine(strDirectory, "dia");
			if (Directory.Exists(strDest))
			{
				RecursiveDeleteDirectory(strDest);
			}
			Directory.CreateDirectory(strDest);
			if (clProgress != null)
			{
				clProgress.SetProgress(60, 100);
				clProgress.SetText(strDest);
				clSubProgress = new ProgressGear(clProgress, 60, 75, 100);
			}
			else
			{
				clSubProgress = null;
			}
			m_clSlideshowImgResourceManager.CreateImageFiles(strDest, false, clSubProgress);
			clFiles.Add("dia");

			// Firmware
			string strSourceDirectory = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
			if (strSourceDirectory.StartsWith("file:///"))
			{
				strSourceDirectory = strSourceDirectory.Substring(8);
			}
			strSourceDirectory = Path.GetDirectoryName(strSourceDirectory);
			// One CabLib Extract instance serves the system, msp and xs extractions.
			CabLib.Extract clExtract = new Extract();
			{
				strDest = Path.Combine(strDirectory, "system");
				if (Directory.Exists(strDest))
				{
					RecursiveDeleteDirectory(strDest);
				}
				Directory.CreateDirectory(strDest);
				if (clProgress != null)
				{
					clProgress.SetProgress(75, 100);
					clProgress.SetText(strDest);
					clSubProgress = new ProgressGear(clProgress, 75, 90, 100);
				}
				else
				{
					clSubProgress = null;
				}
				GeneralSettings clGeneralSettings = Root.GeneralSettings;
				// The CAB name is built from orientation and the ColorScheme value, for example
				// Portrait, Color, the scheme text and -system.cab; the file must exist next to
				// the assembly or extraction fails.
				string strDirName = clGeneralSettings.OrientationIsLandscape ? "Landscape" : "Portrait";
				string strCabFileName = Path.Combine(strSourceDirectory, String.Format("{0}Color{1}-system.cab", strDirName, clGeneralSettings.ColorScheme));
				clExtract.ExtractFile(strCabFileName, strDest);
				clFiles.Add("system");
			}

			// font, alarm: delete
			if (Directory.Exists(Path.Combine(strDirectory, "font")))
			{
				RecursiveDeleteDirectory(Path.Combine(strDirectory, "font"));
			}
			if (Directory.Exists(Path.Combine(strDirectory, "alarm")))
			{
				RecursiveDeleteDirectory(Path.Combine(strDirectory, "alarm"));
			}

			// external files
			clCreateImageContext.SaveExternalFiles(strDirectory, clFiles);
			
			// MSP: firmware, firmware macros
			if (boMayIncludeFirmwareUpdate && IncludeFirmwareUpdate)
			{
				strDest = Path.Combine(strDirectory, "msp");
				if (Directory.Exists(strDest))
				{
					RecursiveDeleteDirectory(strDest);
				}
				Directory.CreateDirectory(strDest);
				if (clProgress != null)
				{
					clProgress.SetProgress(85, 100);
					clProgress.SetText(strDest);
					clSubProgress = new ProgressGear(clProgress, 85, 90, 100);
				}
				else
				{
					clSubProgress = null;
				}
				string strCabFileName = Path.Combine(strSourceDirectory, "msp.cab");
				clExtract.ExtractFile(strCabFileName, strDest);
				clFiles.Add("msp");

				strDest = Path.Combine(strDirectory, "xs");
				if (Directory.Exists(strDest))
				{
					RecursiveDeleteDirectory(strDest);
				}
				Directory.CreateDirectory(strDest);
				if (clProgress != null)
				{
					clProgress.SetProgress(90, 100);
					clProgress.SetText(strDest);
					clSubProgress = new ProgressGear(clProgress, 90, 95, 100);
				}
				else
				{
					clSubProgress = null;
				}
				strCabFileName = Path.Combine(strSourceDirectory, "xs.cab");
				clExtract.ExtractFile(strCabFileName, strDest);
				clFiles.Add("xs");

				// Reset after extraction, so the next CreateImage leaves the firmware out unless
				// IncludeFirmwareUpdate is set again.
				m_boIncludeFirmwareUpdate = false;
			}

			// hashtable
			if (clProgress != null)
			{
				clProgress.SetProgress(95, 100);
				clProgress.SetText(ResourceFactory.ResFactory.ResourceManager.GetString("Progress_Finalizing"));
			}
			// Only the top-level names collected in clFiles are hashed, including any that
			// SaveExternalFiles adds; other content of strDirectory is left out of hashtable.xml.
			CreateHashTable(strDirectory, (string[])clFiles.ToArray(typeof(String)));

			if (clProgress != null)
			{
				clProgress.SetProgress(100, 100);
				clProgress.SetText(ResourceFactory.ResFactory.ResourceManager.GetString("Progress_Finished"));
			}
			return ImageVersion;
		}

		/// <summary>
		/// Entry factory for ZipDirectory. It delegates to the library's factory but sets each file
		/// entry's DateTime from the file's last write time on disk, which UnzipToDirectory later
		/// restores. The one-argument MakeFileEntry resolves the relative name against the base
		/// directory after turning / into \; the other overloads read the time from fileName as
		/// given.
		/// </summary>
		private class MyEntryFactory : IEntryFactory
		{
			private string m_strBaseDirectory;
			private IEntryFactory m_clBaseImpl;

			public MyEntryFactory(string strBaseDirectory, IEntryFactory clBaseImpl)
			{
				m_clBaseImpl = clBaseImpl;
				m_strBaseDirectory = strBaseDirectory;
			}

			public ZipEntry MakeDirectoryEntry(string directoryName)
			{
				return m_clBaseImpl.MakeDirectoryEntry(directoryName);
			}

			public ZipEntry MakeDirectoryEntry(string directoryName, bool useFileSystem)
			{
				return m_clBaseImpl.MakeDirectoryEntry(directoryName, useFileSystem);
			}

			public ZipEntry MakeFileEntry(string fileName)
			{
				ZipEntry clEntry = m_clBaseImpl.MakeFileEntry(fileName);
				string strFullName = Path.Combine(m_strBaseDirectory, fileName.Replace("/", "\\"));
				clEntry.DateTime = File.GetLastWriteTime(strFullName);
				return clEntry;
			}

			public ZipEntry MakeFileEntry(string fileName, bool useFileSystem)
			{
				ZipEntry clEntry = m_clBaseImpl.MakeFileEntry(fileName, useFileSystem);
				clEntry.DateTime = File.GetLastWriteTime(fileName);
				return clEntry;
			}

			public ZipEntry MakeFileEntry(string fileName, string entryName, bool useFileSystem)
			{
				ZipEntry clEntry = m_clBaseImpl.MakeFileEntry(fileName, entryName, useFileSystem);
				clEntry.DateTime = File.GetLastWriteTime(fileName);
				return clEntry;
			}

			public ICSharpCode.SharpZipLib.Core.INameTransform NameTransform
			{
				get { return m_clBaseImpl.NameTransform; }
				set { m_clBaseImpl.NameTransform = value; }
			}
		}

		/// <summary>
		/// ZipFile.Create opens the target, the custom entry factory is installed, and every file
		/// below strDirectory is added in one BeginUpdate/CommitUpdate batch under names relative
		/// to strDirectory.
		/// </summary>
		public static void ZipDirectory(String strDirectory, String strZipFile)
		{
			using (ZipFile clZipFile = ZipFile.Create(strZipFile))
			{
				clZipFile.EntryFactory = new MyEntryFactory(strDirectory, clZipFile.EntryFactory);
				clZipFile.BeginUpdate();
				RecursiveAddDirectoryToZip(strZipFile, clZipFile, strDirectory, "");
				clZipFile.CommitUpdate();
			}
		}

		/// <summary>
		/// Adds files first, then recurses into subdirectories, building relative names such as
		/// sub\file.txt; ZipEntry.CleanName turns them into entry names such as sub/file.txt.
		/// </summary>
		private static void RecursiveAddDirectoryToZip(String strZipFile, ZipFile clZipFile, String strBaseDirectory, String strRelativeDirectory)
		{
			String strSearchDirectory;
			if (strRelativeDirectory == "")
			{
				strSearchDirectory = strBaseDirectory;
			}
			else
			{
				strSearchDirectory = Path.Combine(strBaseDirectory, strRelativeDirectory);
			}
			foreach (String strFile in Directory.GetFiles(strSearchDirectory))
			{
				// The zip file itself is skipped when it lies inside the directory being zipped;
				// paths are compared case-insensitively.
				if (strFile.ToLower() == strZipFile.ToLower())
				{
					// don't add zip itself to zip
					continue;
				}
				String strRelativeFile;
				if (strRelativeDirectory == "")
				{
					strRelativeFile = Path.GetFileName(strFile);
				}
				else
				{
					strRelativeFile = Path.Combine(strRelativeDirectory, Path.GetFileName(strFile));
				}
				String strEntryName = ZipEntry.CleanName(strRelativeFile);
				clZipFile.Add(strFile, strEntryName);
			}
			foreach (String strSubDirectory in Directory.GetDirectories(strSearchDirectory))
			{
				String strRelativeSubDirectory;
				if (strRelativeDirectory == "")
				{
					strRelativeSubDirectory = Path.GetFileName(strSubDirectory);
				}
				else
				{
					strRelativeSubDirectory = Path.Combine(strRelativeDirectory, Path.GetFileName(strSubDirectory));
				}
				RecursiveAddDirectoryToZip(strZipFile, clZipFile, strBaseDirectory, strRelativeSubDirectory);
			}
		}

		/// <summary>
		/// Extracts every entry below strDirectory, creating folders as needed and copying file
		/// data through one reused 4096-byte buffer. Existing files are overwritten, and each
		/// file's creation, access and write times are set to the entry's DateTime.
		/// </summary>
		public static void UnzipToDirectory(String strZipFile, String strDirectory)
		{
			if (!Directory.Exists(strDirectory))
			{
				Directory.CreateDirectory(strDirectory);
			}
			byte[] abData = new byte[4096];
			using (ZipFile clZipFile = new ZipFile(strZipFile))
			{
				foreach (ZipEntry clEntry in clZipFile)
				{
					String strEntry = clEntry.Name.Replace("/", "\\");
					String strOutFile = Path.Combine(strDirectory, strEntry);
					// Entries whose resolved path lies outside strDirectory, such as names with
					// ..\ segments, are skipped. The base gets exactly one trailing separator, so
					// C:\out does not also accept C:\outer\x.
					String strBaseDirectory = Path.GetFullPath(strDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
					if (!Path.GetFullPath(strOutFile).StartsWith(strBaseDirectory, StringComparison.OrdinalIgnoreCase))
					{
						continue;
					}
					if (clEntry.IsDirectory)
					{
						if (!Directory.Exists(strOutFile))
						{
							Directory.CreateDirectory(strOutFile);
						}
					}
					else if (clEntry.IsFile)
					{
						if (!Directory.Exists(Path.GetDirectoryName(strOutFile)))
						{
							Directory.CreateDirectory(Path.GetDirectoryName(strOutFile));
						}
						using (FileStream clFileStream = new FileStream(strOutFile, FileMode.Create, FileAccess.Write))
						{
							using (Stream clEntryStream = clZipFile.GetInputStream(clEntry))
							{
								int iReadBytes;
								while ((iReadBytes = clEntryStream.Read(abData, 0, abData.Length)) > 0)
								{
									clFileStream.Write(abData, 0, iReadBytes);
								}
							}
						}
						File.SetCreationTime(strOutFile, clEntry.DateTime);
						File.SetLastAccessTime(strOutFile, clEntry.DateTime);
						File.SetLastWriteTime(strOutFile, clEntry.DateTime);
					}
				}
			}
		}

		/// <summary>
		/// Deletes a directory tree bottom-up and does nothing when the directory does not exist.
		/// The ReadOnly attribute is cleared first because File.Delete refuses read-only files; the
		/// directory itself is removed non-recursively once its files and subdirectories are gone.
		/// </summary>
		public static void RecursiveDeleteDirectory(String strDirectory)
		{
			if (!Directory.Exists(strDirectory))
			{
				return;
			}

			foreach (String strFile in Directory.GetFiles(strDirectory))
			{
				File.SetAttributes(strFile, File.GetAttributes(strFile) & ~FileAttributes.ReadOnly);
				File.Delete(strFile);
			}

			foreach (String strSubDirectory in Directory.GetDirectories(strDirectory))
			{
				RecursiveDeleteDirectory(strSubDirectory);
			}

			Directory.Delete(strDirectory, false);
		}

		#region Chunk writers

		/// <summary>
		/// Builds the 8-byte block stored at the MCB addresses: start address and length low byte
		/// first, then the access and type/owner bytes as given, then two zero bytes.
		/// MakeMCB(0x4000, 0x0123, 0xF2, 0x1D) gives 00 40 23 01 F2 1D 00 00.
		/// </summary>
		private byte[] MakeMCB(ushort wStartAddr, ushort wLength, byte bAccess, byte bTypeOwner)
		{
			byte[] abMCB = new byte[8];
			abMCB[0] = (byte)(wStartAddr & 0xff);
			abMCB[1] = (byte)(wStartAddr >> 8);
			abMCB[2] = (byte)(wLength & 0xff);
			abMCB[3] = (byte)(wLength >> 8);
			abMCB[4] = bAccess;
			abMCB[5] = bTypeOwner;
			abMCB[6] = 0;
			abMCB[7] = 0;
			return abMCB;
		}

		/// <summary>
		/// Two-byte pointer, high byte first: 0x4005 gives 40 05.
		/// </summary>
		private byte[] MakePointer(ushort wAddr)
		{
			byte[] abPtr = new byte[2];
			abPtr[0] = (byte)(wAddr >> 8);
			abPtr[1] = (byte)(wAddr & 0xff);
			return abPtr;
		}
		#endregion
		#endregion

		#region Version management
		/// <summary>
		/// How an imported file or image compares with this build; Unavailable means no comparison
		/// could be made.
		/// </summary>
		public enum RelativeVersion
		{
			Unavailable = 0,
			Older = 1,
			Current = 2,
			Newer = 3,
		}

		/// <summary>
		/// Reads /info/sw from the image's info.xml and compares it with info files stored next to
		/// the assembly. A match with any file in the first list gives Older, a match with the
		/// final single file gives Current, and no match gives Newer. Listed files that do not
		/// exist are skipped. A missing sw node, a failure to read the image's info.xml, or any
		/// error while loading a reference file gives Unavailable.
		/// </summary>
		static public RelativeVersion DetermineRelativeFirmwareVersion(string strDirectory)
		{
			try
			{
				string strInfoFile = Path.Combine(strDirectory, "info.xml");
				XmlDocument clInfo = new XmlDocument();
				clInfo.Load(strInfoFile);
				XmlElement clImageSw = clInfo.SelectSingleNode("/info/sw") as XmlElement;
				if (clImageSw == null)
				{
					return RelativeVersion.Unavailable;
				}
				String strTakeFilePath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
				if (strTakeFilePath.StartsWith("file:///"))
				{
					strTakeFilePath = strTakeFilePath.Substring(8);
				}
				strTakeFilePath = Path.GetDirectoryName(strTakeFilePath);
				String[] astrSourceFiles = new String[]
				{
					"info_V1_0_157_0.xml",
					"info_V1_1_189_0.xml",
					"info_V1_2_197_0.xml",
					"info_V1_3_203_0.xml",
					"info_V1_4_204_0.xml",
					"info_V1_0_197_0.xml"
				};
				foreach (String strSourceFile in astrSourceFiles)
				{
					try
					{
						strInfoFile = Path.Combine(strTakeFilePath, strSourceFile);
						if (File.Exists(strInfoFile))
						{
							XmlDocument clInfo156 = new XmlDocument();
							clInfo156.Load(strInfoFile);
							XmlElement clInfoSw156 = clInfo156.SelectSingleNode("/info/sw") as XmlElement;
							if (clInfoSw156 != null
								&& IsEqualFirmwareVersion(clImageSw, clInfoSw156))
							{
								return RelativeVersion.Older;
							}
						}
					}
					catch (Exception)
					{
						return RelativeVersion.Unavailable;
					}
				}
				String strSourceFile211 = "info_V2_0_210_0.xml";
				try
				{
					strInfoFile = Path.Combine(strTakeFilePath, strSourceFile211);
					if (File.Exists(strInfoFile))
					{
						XmlDocument clInfo156 = new XmlDocument();
						clInfo156.Load(strInfoFile);
						XmlElement clInfoSw156 = clInfo156.SelectSingleNode("/info/sw") as XmlElement;
						if (clInfoSw156 != null
							&& IsEqualFirmwareVersion(clImageSw, clInfoSw156))
						{
							return RelativeVersion.Current;
						}
					}
				}
				catch (Exception)
				{
					return RelativeVersion.Unavailable;
				}
				return RelativeVersion.Newer;
			}
			catch (Exception)
			{
				return RelativeVersion.Unavailable;
			}
		}

		/// <summary>
		/// Two sw elements are equal when both have a hashcode child with the same text. When
		/// neither has one, every child element of the first must have a same-named element in the
		/// second that is equal by this rule, and every child name of the second must occur in the
		/// first. SelectSingleNode matches only the first element of a given name. If just one side
		/// has a hashcode they differ.
		/// </summary>
		private static bool IsEqualFirmwareVersion(XmlElement clSw1, XmlElement clSw2)
		{
			XmlNode clHashCode1 = clSw1.SelectSingleNode(m_cstrXmlElementNameHashCode);
			XmlNode clHashCode2 = clSw2.SelectSingleNode(m_cstrXmlElementNameHashCode);
			if (clHashCode1 != null && clHashCode2 != null)
			{
				return clHashCode1.InnerText == clHashCode2.InnerText;
			}
			if (clHashCode1 == null && clHashCode2 == null)
			{
				foreach (XmlElement clChild1 in clSw1)
				{
					XmlElement clOther = clSw2.SelectSingleNode(clChild1.Name) as XmlElement;
					if (clOther == null)
					{
						return false;
					}
					if (!IsEqualFirmwareVersion(clChild1, clOther))
					{
						return false;
					}
				}
				foreach (XmlElement clChild2 in clSw2)
				{
					XmlElement clOther = clSw1.SelectSingleNode(clChild2.Name) as XmlElement;
					if (clOther == null)
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		public DeviceSystemStatus SystemStatus
		{
			get
			{
				return m_stSystemStatus;
			}
		}

		/// <summary>
		/// Resets to the defaults first, so a storage not described in info.xml keeps its default
		/// values. Each harddisk or flashcard node present must contain numeric freeforets and
		/// clustersize children. If the diskspace node is missing, the defaults set by
		/// ClearSystemStatus stay valid.
		/// </summary>
		public void ReadSystemStatus(string strDirectory)
		{
			ClearSystemStatus();
			string strInfoFile = Path.Combine(strDirectory, "info.xml");
			XmlDocument clInfo = new XmlDocument();
			clInfo.Load(strInfoFile);
			XmlNode clPathHwDiskSpace = clInfo.SelectSingleNode("/info/hw/diskspace");
			if (clPathHwDiskSpace != null)
			{
				XmlNode clNodeHarddisk = clPathHwDiskSpace.SelectSingleNode("harddisk");
				if (clNodeHarddisk != null)
				{
					m_stSystemStatus.FreeHardDisk = Convert.ToUInt32(clNodeHarddisk.SelectSingleNode("freeforets").InnerText);
					m_stSystemStatus.ClusterSizeHardDisk = Convert.ToUInt32(clNodeHarddisk.SelectSingleNode("clustersize").InnerText);
				}
				XmlNode clNodeFlashCard = clPathHwDiskSpace.SelectSingleNode("flashcard");
				if (clNodeFlashCard != null)
				{
					m_stSystemStatus.FreeFlashCard = Convert.ToUInt32(clNodeFlashCard.SelectSingleNode("freeforets").InnerText);
					m_stSystemStatus.ClusterSizeFlashCard = Convert.ToUInt32(clNodeFlashCard.SelectSingleNode("clustersize").InnerText);
				}
				m_boSystemStatusValid = true;
				m_boMemoryUsageValid = false;
			}
		}

		/// <summary>
		/// Default status: 10 MiB (10485760 bytes) free with 512-byte clusters on the hard disk, 51
		/// MiB (53477376 bytes) with 8192-byte clusters on the flash card. It is marked valid, so
		/// GetMemoryUsage uses these values.
		/// </summary>
		public void ClearSystemStatus()
		{
			m_stSystemStatus.FreeHardDisk = 10 * 1024 * 1024;
			m_stSystemStatus.ClusterSizeHardDisk = 512;
			m_stSystemStatus.FreeFlashCard = 51 * 1024 * 1024;
			m_stSystemStatus.ClusterSizeFlashCard = 8192;
			m_boSystemStatusValid = true;
			m_boMemoryUsageValid = false;
		}

		public struct DeviceSystemStatus
		{
			public uint FreeHardDisk;
			public uint ClusterSizeHardDisk;
			public uint FreeFlashCard;
			public uint ClusterSizeFlashCard;
		}

		/// <summary>
		/// Rebuilds a configuration from an image directory written by CreateImage. config.hex and
		/// both table files feed a LoadImageContext for a fresh Device; group addresses found in
		/// the tables are named, each resource folder that exists is loaded, and the element tree
		/// is parsed from a StartIndicator. clSource, when given, supplies the manufacturer and
		/// application program numbers and existing group address names and descriptions. The
		/// result comes back as an ImportInfo with both relative versions filled in.
		/// </summary>
		public static ImportInfo LoadImage(String strDirectory, Device clSource)
		{
			// configuration parameters
			byte[] abConfig = null;
			String strSource = Path.Combine(strDirectory, "config.hex");
			using (StreamReader clFile = new StreamReader(strSource))
			{
				// Reads the parameter bytes from 0x4800, the address CreateImage writes them to.
				abConfig = IntelHex.Read(clFile, 0x4800, 0xB800);
			}

			// create result
			Device clResult = new Device();
			if (clSource != null)
			{
				clResult.ManufacturerID = clSource.ManufacturerID;
				clResult.ApplicationProgramNumber = clSource.ApplicationProgramNumber;
			}
			LoadImageContext clContext = new LoadImageContext(clResult.Root, abConfig, strDirectory);

			// tables
			strSource = Path.Combine(strDirectory, "tables_e.hex");
			using (StreamReader clFile = new StreamReader(strSource))
			{
				byte[] abTables = IntelHex.Read(clFile, 0x4000, 2048);
				// An empty read leaves the context without external tables;
				// SetExternalGroupAddresses then gets whatever the context reports.
				if (abTables.Length >= 1)
				{
					clContext.SetExternalTables(abTables);
				}
			}
			clResult.SetExternalGroupAddresses(clContext.ExternalGroupAddresses, clSource);

			// internal tables:
			strSource = Path.Combine(strDirectory, "tables_i.hex");
			using (StreamReader clFile = new StreamReader(strSource))
			{
				byte[] abTables = IntelHex.Read(clFile, 0x1000, 2 * 1024);
				if (abTables.Length >= 1)
				{
					clContext.SetInternalTables(abTables);
				}
			}
			clResult.SetInternalGroupAddresses(clContext.InternalGroupAddresses, clSource);

			// text resources
			strSource = Path.Combine(strDirectory, "txt");
			if (Directory.Exists(strSource))
			{
				clResult.m_clTextResourceManager.LoadImageFiles(strSource);
			}

			// symbols (not essential)
			strSource = Path.Combine(strDirectory, "symb");
			if (Directory.Exists(strSource))
			{
				clResult.m_clSymbolResourceManager.LoadImageFiles(strSource, false);
			}

			// page image resources
			strSource = Path.Combine(strDirectory, "page");
			if (Directory.Exists(strSource))
			{
				clResult.m_clPageImgResourceManager.LoadImageFiles(strSource, false);
			}

			// slideshow image resources
			strSource = Path.Combine(strDirectory, "dia");
			if (Directory.Exists(strSource))
			{
				clResult.m_clSlideshowImgResourceManager.LoadImageFiles(strSource, true);
			}

			// object tree
			RelativeVersion enRelativeFirmwareVersion = DetermineRelativeFirmwareVersion(strDirectory);
			// The first element header must exist and be a StartIndicator; otherwise
			// LoadImageException is thrown with the reason and, for a wrong descriptor, the
			// expected one.
			LoadImageContext clRootContext = clContext.ReadElementHeader();
			if (clRootContext == null)
			{
				Trace.WriteLine(@"W#Root.LoadFromImage: Missing StartIndicator");
				throw new LoadImageException(ParamDesc.StartIndicator, LoadImageException.Reason.MissingStartIndicator, null);
			}
			if (clRootContext.CurrentParamDesc != ParamDesc.StartIndicator)
			{
				Trace.WriteLine(string.Format("W#Root.LoadFromImage: unexpected ParamDesc {0} (expected StartIndicator)", clRootContext.CurrentParamDesc));
				throw new LoadImageException(clRootContext.CurrentParamDesc, LoadImageException.Reason.UnexpectedParamDesc, ParamDesc.StartIndicator);
			}
			clResult.Root.LoadFromImage(clRootContext);
			RelativeVersion enRelativeConfigVersion;
			// The version in the root header is compared with Root.ImageVersion: lower gives
			// Older, higher gives Newer, equal gives Current.
			if (clRootContext.Version < Root.ImageVersion)
			{
				enRelativeConfigVersion = RelativeVersion.Older;
			}
			else if (clRootContext.Version > Root.ImageVersion)
			{
				enRelativeConfigVersion = RelativeVersion.Newer;
			}
			else
			{
				enRelativeConfigVersion = RelativeVersion.Current;
			}

			// adjust resource refs
			using (MemoryStream clTempStream = new MemoryStream())
			{
				// Exporting the whole Root with every option on and analyzing the bytes again
				// yields ImportExportData shaped like a file import. The two relative versions are
				// then written into the returned struct copy, replacing the config value Analyze
				// derived from the format byte.
				ExportOptions stOptions = new ExportOptions();
				stOptions.WithExternalGroupAddresses = true;
				stOptions.WithInternalGroupAddresses = true;
				stOptions.WithAllSlideshowImages = true;
				clResult.Export((Element)clResult.Root, clTempStream, stOptions);
				clTempStream.Seek(0, System.IO.SeekOrigin.Begin);
				ImportOptions stImportOptions = new ImportOptions();
				stImportOptions.WithExternalGroupAddresses = true;
				stImportOptions.WithInternalGroupAddresses = true;
				stImportOptions.WithSlideshowImages = true;
				ImportInfo stInfo = Analyze(clTempStream, stImportOptions);
				stInfo.m_enRelativeFirmwareVersion = enRelativeFirmwareVersion;
				stInfo.m_enRelativeConfigVersion = enRelativeConfigVersion;
				return stInfo;
			}
		}

		/// <summary>
		/// Creates each listed external address through FindExternalGroupAddress with creation on,
		/// then fills any name or description still null at address, middle group and main group
		/// level. When clGroupNameSource has the same address, its texts are copied; otherwise only
		/// names are generated from resource prefixes and the address bits. For 0x0A05 in
		/// three-level mode the numbers are 5, middle group 2 and main group 1; in two-level mode
		/// the address number is 0x205 = 517. A null array does nothing.
		/// </summary>
		private void SetExternalGroupAddresses(ushort[] awGroupAddresses, Device clGroupNameSource)
		{
			if (awGroupAddresses != null)
			{
				ResourceManager clResMan = ResourceFactory.ResFactory.ResourceManager;
				foreach (ushort wGroupAddress in awGroupAddresses)
				{
					GroupAddress clSource = null;
					if (clGroupNameSource != null)
					{
						clSource = clGroupNameSource.FindExternalGroupAddress(wGroupAddress, false);
					}
					GroupAddress clGroupAddress = FindExternalGroupAddress(wGroupAddress, true);
					if (clSource != null)
					{
						if (clGroupAddress.Name == null)
						{
							clGroupAddress.Name = clSource.Name;
						}
						if (clGroupAddress.Description == null)
						{
							clGroupAddress.Description = clSource.Description;
						}
						if (clGroupAddress.ParentMiddleGroup.Name == null)
						{
							clGroupAddress.ParentMiddleGroup.Name = clSource.ParentMiddleGroup.Name;
						}
						if (clGroupAddress.ParentMiddleGroup.Description == null)
						{
							clGroupAddress.ParentMiddleGroup.Description = clSource.ParentMiddleGroup.Description;
						}
						if (clGroupAddress.ParentMiddleGroup.Parent.Name == null)
						{
							clGroupAddress.ParentMiddleGroup.Parent.Name = clSource.ParentMiddleGroup.Parent.Name;
						}
						if (clGroupAddress.ParentMiddleGroup.Parent.Description == null)
						{
							clGroupAddress.ParentMiddleGroup.Parent.Description = clSource.ParentMiddleGroup.Parent.Description;
						}
					}
					else
					{
						if (clGroupAddress.Name == null)
						{
							clGroupAddress.Name = string.Format("{0} {1}", clResMan.GetString("GroupAddress_GroupAddress"), TwoLevelGroupAddresses ? (wGroupAddress & 0x07ff) : (wGroupAddress & 0x00ff));
						}
						// clGroupAddress.Description will remain null
						if (clGroupAddress.ParentMiddleGroup.Name == null)
						{
							clGroupAddress.ParentMiddleGroup.Name = string.Format("{0} {1}", clResMan.GetString("GroupAddress_MiddleGroup"), (wGroupAddress >> 8) & 0x7);
						}
						// clGroupAddress.ParentMiddleGroup.Description will remain null
						if (clGroupAddress.ParentMiddleGroup.Parent.Name == null)
						{
							clGroupAddress.ParentMiddleGroup.Parent.Name = string.Format("{0} {1}", clResMan.GetString("GroupAddress_MainGroup"), wGroupAddress >> 11);
						}
						// clGroupAddress.ParentMiddleGroup.Parent.Description will remain null
					}
				}
			}
		}

		/// <summary>
		/// Adds a new internal address for every array entry without looking for an existing one,
		/// so a repeated value is added twice. Name and description come from clGroupNameSource
		/// when it has that address; otherwise the name is the resource prefix followed by the full
		/// decimal address.
		/// </summary>
		private void SetInternalGroupAddresses(ushort[] awGroupAddresses, Device clGroupNameSource)
		{
			if (awGroupAddresses != null)
			{
				ResourceManager clResMan = ResourceFactory.ResFactory.ResourceManager;
				foreach (ushort wGroupAddress in awGroupAddresses)
				{
					GroupAddress clSource = null;
					if (clGroupNameSource != null)
					{
						clSource = clGroupNameSource.FindInternalGroupAddress(wGroupAddress, false);
					}
					GroupAddress clGroupAddress = new GroupAddress(wGroupAddress, true);
					if (clSource != null)
					{
						clGroupAddress.Name = clSource.Name;
						clGroupAddress.Description = clSource.Description;
					}
					else
					{
						clGroupAddress.Name = string.Format("{0} {1}", clResMan.GetString("GroupAddress_GroupAddress"), wGroupAddress);
					}
					InternalGroupAddresses.Add(clGroupAddress);
				}
			}
		}
		#endregion

		#region Memory usage / Status
		/// <summary>
		/// Runs Root.CreateImage into a CreateImageContext(false) that is then dropped; no files
		/// are written.
		/// </summary>
		public void LightweightImageUpdate()
		{
			CreateImageContext clCreateImageContext = new CreateImageContext(false);
			Root.CreateImage(clCreateImageContext);
		}

		/// <summary>
		/// Rounds a size up to whole clusters: 1000 bytes with 512-byte clusters needs 2 clusters,
		/// giving 1024. A cluster size of zero makes the division throw DivideByZeroException.
		/// </summary>
		public static uint GetFileSizeOnDisk(uint dwFileSize, uint dwClusterSize)
		{
			uint dwClustersNeeded = dwFileSize / dwClusterSize;
			if ((dwFileSize % dwClusterSize) != 0)
			{
				dwClustersNeeded++;
			}
			return dwClustersNeeded * dwClusterSize;
		}

		/// <summary>
		/// Returns the cached value unless it was invalidated or a refresh is forced. Recomputing
		/// builds the image in memory; data space is then the page image plus text sizes rounded to
		/// hard disk clusters, plus a fixed 481971 bytes. Slideshow space counts all slideshow
		/// images in SlideShow standby mode, or else the single standby picture when one is set.
		/// Without a valid system status, cluster sizes fall back to 512 and 8192 and the maximum
		/// values from CreateImageContext are kept.
		/// </summary>
		public MemoryUsage GetMemoryUsage(bool boForceRefresh)
		{
			if (!m_boMemoryUsageValid
				|| boForceRefresh)
			{
				CreateImageContext clCreateImageContext = new CreateImageContext(false);
				Root.CreateImage(clCreateImageContext);
				m_stMemoryUsage = clCreateImageContext.GetMemoryUsage();
				// add about 471 KB for other fixed parts of the device (system menus, ...)
				// add text resources
				// add image resources
				uint dwClusterSizeOnHarddisk = (uint)(m_boSystemStatusValid ? m_stSystemStatus.ClusterSizeHardDisk : 512);
				m_stMemoryUsage.UsedDataSpace = m_clPageImgResourceManager.GetTotalDataSize(dwClusterSizeOnHarddisk) + m_clTextResourceManager.GetTotalDataSize(dwClusterSizeOnHarddisk) + 481971;
				if (m_boSystemStatusValid)
				{
					m_stMemoryUsage.MaxDataSpace = m_stSystemStatus.FreeHardDisk;
				}
				uint dwClusterSizeOnFlashCard = (uint)(m_boSystemStatusValid ? m_stSystemStatus.ClusterSizeFlashCard : 8192);
				m_stMemoryUsage.UsedSlideshowSpace = 0;
				if (Root.GeneralSettings.StandByMode == StandByMode.SlideShow)
				{
					m_stMemoryUsage.UsedSlideshowSpace = m_clSlideshowImgResourceManager.GetTotalDataSize(dwClusterSizeOnFlashCard);
				}
				else
				{
					if (Root.GeneralSettings.StandByPicture != null
						&& !Root.GeneralSettings.StandByPicture.IsEmpty)
					{
						ImageResource clImage = m_clSlideshowImgResourceManager.GetImage(Root.GeneralSettings.StandByPicture);
						if (clImage != null && clImage.Data != null)
						{
							m_stMemoryUsage.UsedSlideshowSpace = GetFileSizeOnDisk((uint)clImage.Data.Length, dwClusterSizeOnFlashCard);
						}
					}
				}
				if (m_boSystemStatusValid)
				{
					m_stMemoryUsage.MaxSlideshowSpace = m_stSystemStatus.FreeFlashCard;
				}
				m_boMemoryUsageValid = true;
			}
			return m_stMemoryUsage;
		}
		#endregion

		#region Hash table for update
		/// <summary>
		/// Writes hashtable.xml in strDirectory: a hashtable element with a version attribute, then
		/// one element per directory and file named in aclFilter, nested for subdirectories, with
		/// each file's MD5 hash as BinHex text. The writer is closed in every case, and any failure
		/// is rethrown as an Exception with a localized message and the original as inner
		/// exception.
		/// </summary>
		private void CreateHashTable(String strDirectory, String[] aclFilter)
		{
			try
			{
				String strFile = Path.Combine(strDirectory, "hashtable.xml");
				XmlTextWriter clXmlWriter = new XmlTextWriter(strFile, Encoding.UTF8);
				try
				{
					clXmlWriter.Formatting = Formatting.Indented;
					clXmlWriter.WriteStartDocument();
					clXmlWriter.WriteComment("Hash table of directory entries.");
					clXmlWriter.WriteComment("For each file in directory, there is stored a hash code generated with MD5 algorithm.");
					clXmlWriter.WriteComment("File generated: " + DateTime.Now.ToString());
					clXmlWriter.WriteStartElement(m_cstrXmlElementNameHashTable);
					clXmlWriter.WriteAttributeString(m_cstrXmlFormatVersionAttributeName, m_cstrXmlFormatVersionHashTable);
					using (HashAlgorithm clHashAlgorithm = new MD5CryptoServiceProvider())
					{
						DirectoryToXml(new DirectoryInfo(strDirectory), aclFilter, clHashAlgorithm, clXmlWriter);
					}
					clXmlWriter.WriteEndElement();
					clXmlWriter.WriteEndDocument();
				}
				finally
				{
					clXmlWriter.Close();
				}
			}
			catch (Exception ex)
			{
				String strMessage = ResourceFactory.ResFactory.ResourceManager.GetString("Message_CreatingHashTableFailed");
				throw new Exception(strMessage, ex);
			}
		}

		/// <summary>
		/// Orders directories before files, and entries of the same kind by String.CompareTo on
		/// their names, which is culture-sensitive; equal objects compare as 0.
		/// </summary>
		private class ComparerDirectoryEntryAscending : IComparer
		{
			int IComparer.Compare(Object x, Object y)
			{
				if (object.Equals(x, y))
				{
					return 0;
				}
				FileSystemInfo ofsix = (FileSystemInfo)x;
				FileSystemInfo ofsiy = (FileSystemInfo)y;
				if ((ofsix.Attributes & FileAttributes.Directory) != 0
					&& (ofsiy.Attributes & FileAttributes.Directory) == 0)
				{
					return -1;
				}
				if ((ofsix.Attributes & FileAttributes.Directory) == 0
					&& (ofsiy.Attributes & FileAttributes.Directory) != 0)
				{
					return 1;
				}
				return ofsix.Name.CompareTo(ofsiy.Name);
			}
		}

		/// <summary>
		/// The filter applies only at the top level: included subdirectories are walked with a null
		/// filter, so all their contents are hashed. Element names are the lower-cased entry names,
		/// and sorting first keeps the output order independent of the file system's listing order.
		/// </summary>
		private void DirectoryToXml(DirectoryInfo clDirectory, String[] aclFilter, HashAlgorithm clHashAlgorithm, XmlTextWriter clXmlWriter)
		{
			try
			{
				FileSystemInfo[] aclFileSystemInfo = clDirectory.GetFileSystemInfos();
				Array.Sort(aclFileSystemInfo, new ComparerDirectoryEntryAscending());
				foreach (FileSystemInfo clInfo in aclFileSystemInfo)
				{
					if (aclFilter != null && Array.IndexOf(aclFilter, clInfo.Name) < 0)
					{
						continue;
					}
					if (clInfo.GetType() == typeof(DirectoryInfo))
					{
						DirectoryInfo clSubDirectory = new DirectoryInfo(clInfo.FullName);
						clXmlWriter.WriteStartElement(clSubDirectory.Name.ToLower());

						DirectoryToXml(clSubDirectory, null, clHashAlgorithm, clXmlWriter);

						clXmlWriter.WriteEndElement();
					}
					else if (clInfo.GetType() == typeof(FileInfo))
					{
						FileInfo clFile = (FileInfo)clInfo;
						clXmlWriter.WriteStartElement(clFile.Name.ToLower());

						byte[] abHashCode = GetHashCode(clFile, clHashAlgorithm);
						clXmlWriter.WriteBinHex(abHashCode, 0, abHashCode.Length);

						clXmlWriter.WriteEndElement();
					}
				}
			}
			catch (Exception ex)
			{
				String strMessage = ResourceFactory.ResFactory.ResourceManager.GetString("Message_WritingDirectoryToXMLFailed");
				throw new Exception(strMessage, ex);
			}
		}

		/// <summary>
		/// Hashes the whole file with the shared algorithm instance, reading it through a read-only
		/// stream; any failure is wrapped in an Exception with a localized message.
		/// </summary>
		private byte[] GetHashCode(FileInfo clFile, HashAlgorithm clHashAlgorithm)
		{
			byte[] abHashCode;
			try
			{
				using (FileStream clFileStream = new FileStream(clFile.FullName, FileMode.Open, FileAccess.Read))
				{
					abHashCode = clHashAlgorithm.ComputeHash(clFileStream);
				}
				return abHashCode;
			}
			catch (Exception ex)
			{
				String strMessage = ResourceFactory.ResFactory.ResourceManager.GetString("Message_GettingFileHashCodeFailed");
				throw new Exception(strMessage, ex);
			}
		}
		#endregion

		#region Xml document export
		/// <summary>
		/// Creates a document whose single tp2 element is filled by Root.CreateXml.
		/// </summary>
		public XmlDocument GetAsXml()
		{
			XmlDocument clRes = new XmlDocument();
			XmlElement clDevice = clRes.CreateElement("tp2");
			clRes.AppendChild(clDevice);
			Root.CreateXml(clDevice);
			return clRes;
		}
		#endregion

		#region Errors and warnings
		/// <summary>
		/// ICheckResult that only counts: Error and Warning severities raise their counters, and
		/// other severities, the location and the text are ignored.
		/// </summary>
		public class CheckResultsCountOnly : ICheckResult
		{
			private uint m_dwErrors;
			private uint m_dwWarnings;
			public CheckResultsCountOnly()
			{
				m_dwErrors = 0;
				m_dwWarnings = 0;
			}
			public uint Errors
			{
				get { return m_dwErrors; }
			}
			public uint Warnings
			{
				get { return m_dwWarnings; }
			}
			public void ReportError(CheckSeverity enSeverity, object clWhere, String strError)
			{
				if (enSeverity == CheckSeverity.Error)
				{
					m_dwErrors++;
				}
				else if (enSeverity == CheckSeverity.Warning)
				{
					m_dwWarnings++;
				}
			}
		}

		public enum CheckOptions
		{
			Default = 0,
			Preview = 1,
		}

		/// <summary>
		/// Runs the checks of the Root and the four resource managers into clResult, then forces a
		/// fresh memory usage calculation. Over 100 percent by GetSummaryPercent(true) is reported
		/// as an error; otherwise over 100 percent by GetSummaryPercent(false) is a warning with
		/// the same message.
		/// </summary>
		public void Check(ICheckResult clResult, CheckOptions enOptions)
		{
			Root.Check(clResult, enOptions);
			TextResourceManager.Check(clResult, enOptions);
			SymbolResourceManager.Check(clResult, enOptions);
			PageImgResourceManager.Check(clResult, enOptions);
			SlideshowImgResourceManager.Check(clResult, enOptions);

			// check memory usage
			MemoryUsage stMemUsage = GetMemoryUsage(true);
			if (stMemUsage.GetSummaryPercent(true) > 100.0)
			{
				clResult.ReportError(CheckSeverity.Error, this, ResourceFactory.ResFactory.ResourceManager.GetString("Check_RessourceOverflow"));
			}
			else if (stMemUsage.GetSummaryPercent(false) > 100.0)
			{
				clResult.ReportError(CheckSeverity.Warning, this, ResourceFactory.ResFactory.ResourceManager.GetString("Check_RessourceOverflow"));
			}
		}
		#endregion

		#region Internal/External GroupAddress management

		/// <summary>
		/// Finds this device's own instance for an address, choosing the collection by its Internal
		/// flag and searching by CompleteAddress; missing entries are not created.
		/// </summary>
		public GroupAddress FindGroupAddress(GroupAddress clGroupAddress)
		{
			if (clGroupAddress.Internal)
			{
				return FindInternalGroupAddress(clGroupAddress.CompleteAddress);
			}
			return FindExternalGroupAddress(clGroupAddress.CompleteAddress);
		}

		public GroupAddress FindExternalGroupAddress(ushort wGroupAddress)
		{
			return FindExternalGroupAddress(wGroupAddress, false);
		}

		/// <summary>
		/// Splits a 16-bit address into main group (bits 11 to 15), middle group (bits 8 to 10) and
		/// entry (bits 0 to 7) and walks the three levels; 0x0A05 gives main 1, middle 2, entry 5.
		/// Without boAddIfMissing the first missing level returns null. With it, each missing level
		/// is created and added, so the call never returns null.
		/// </summary>
		public GroupAddress FindExternalGroupAddress(ushort wGroupAddress, bool boAddIfMissing)
		{
			// find/create main group
			ushort wMainAddress = (ushort)((wGroupAddress >> 11) & 0x1f);
			ExternalMainGroup clMainGroup = ExternalMainGroups.FindByAddress(wMainAddress);
			if (clMainGroup == null)
			{
				if (!boAddIfMissing)
				{
					return null;
				}
				clMainGroup = new ExternalMainGroup(wMainAddress);
				ExternalMainGroups.Add(clMainGroup);
			}
			// find/create middle group
			ushort wMiddleAddress = (ushort)((wGroupAddress >> 8) & 0x07);
			ExternalMiddleGroup clMiddleGroup = clMainGroup.MiddleGroups.FindByAddress(wMiddleAddress);
			if (clMiddleGroup == null)
			{
				if (!boAddIfMissing)
				{
					return null;
				}
				clMiddleGroup = new ExternalMiddleGroup(wMiddleAddress);
				clMainGroup.MiddleGroups.Add(clMiddleGroup);
			}
			// find/create group address
			ushort wEntryAddress = (ushort)(wGroupAddress & 0x00ff);
			GroupAddress clGroupAddress = clMiddleGroup.GroupAddresses.FindByAddress(wEntryAddress);
			if (clGroupAddress == null)
			{
				if (!boAddIfMissing)
				{
					return null;
				}
				clGroupAddress = new GroupAddress(wEntryAddress, false);
				clMiddleGroup.GroupAddresses.Add(clGroupAddress);
			}
			return clGroupAddress;
		}

		public GroupAddress FindInternalGroupAddress(ushort wGroupAddress)
		{
			return FindInternalGroupAddress(wGroupAddress, false);
		}

		/// <summary>
		/// Linear search by Address over the internal collection, which the property creates if
		/// needed. With boAddIfMissing, a new internal address is appended when none matches.
		/// </summary>
		public GroupAddress FindInternalGroupAddress(ushort wGroupAddress, bool boAddIfMissing)
		{
			foreach (GroupAddress clGroupAddress in InternalGroupAddresses)
			{
				if (clGroupAddress.Address == wGroupAddress)
				{
					return clGroupAddress;
				}
			}
			if (boAddIfMissing)
			{
				GroupAddress clGroupAddress = new GroupAddress(wGroupAddress, true);
				InternalGroupAddresses.Add(clGroupAddress);
				return clGroupAddress;
			}
			return null;
		}
		#endregion
	}
}
