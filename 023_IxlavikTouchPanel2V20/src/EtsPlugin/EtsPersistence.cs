using System;
using System.Collections;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

using Ixlavik.TouchPanel2V20.BusinessLogic;

using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;
using EIBA.Interop.EtecHawk;
using GroupAddresses = EIBA.Interop.EtecDOM.GroupAddresses;

namespace Ixlavik.TouchPanel2V20.EtsPlugin
{
	/// <summary>
	/// Implementation of interface IDevicePersistence for reading/writing device data
	///	from/to an ETS document
	/// </summary>
	[ComVisible(false)]
	public class EtsPersistence : IDevicePersistence
	{
		/// <summary>Name of device's ExtData creator</summary>
		internal const string m_cstrDeviceExtDataCreator = "IxlavikTouchPanel2";

		private const uint LOCALE_SYSTEM_DEFAULT = 0x0800;

		/// <summary>Device related ETS document</summary>
		private IDevice m_clEtsDevice;

		/// <summary>Version of installed ETS</summary>
		private uint m_dwEtsVersion;

		/// <summary>Build of installed ETS</summary>
		private uint m_dwEtsBuild;

		/// <summary>
		/// Exception (if any) that occurred during an association creating process 
		/// in SaveCommunicationObjectData()
		/// </summary>
		private Exception m_clAddAssocError;

		/// <summary>Text encoding to be used for ETS string data</summary>
		private Encoding m_clEtsTextEncoding;

		/// <summary>Number of string conversion losses (unmappable characters)</summary>
		private uint m_dwTextConversionLosses;

		/// <summary>Number of string truncations</summary>
		private uint m_dwTextTruncations;

		/// <summary>
		/// Creates an instance
		/// </summary>
		///	<param name="clEtsDevice">Device node from an ETS document</param>
		public EtsPersistence(IDevice clEtsDevice)
		{
			// The tool's version is read from the file version of EtecDOM.dll, taken from the
			// loaded module or else from its default install path. It stays 0 when no file is
			// found.
			m_clEtsDevice = clEtsDevice;

			//
			// Determine version of ETS
			//
			m_dwEtsVersion = 0;
			m_dwEtsBuild = 0;
			string strEtecDomPath;
			IntPtr hEtecDom = GetModuleHandle("EtecDOM.dll");
			if(hEtecDom != IntPtr.Zero)
			{
				StringBuilder fileName = new StringBuilder(256);
				GetModuleFileName(hEtecDom,
							  fileName, fileName.Capacity);
				strEtecDomPath = fileName.ToString();
			}
			else
			{
				strEtecDomPath = Path.Combine(Environment.GetFolderPath(
											 Environment.SpecialFolder.CommonProgramFiles),
											 "EIBA sc\\eteC\\EtecDOM.dll");
			}
			FileVersionInfo clEtecDomVersion;
			try
			{
				clEtecDomVersion = FileVersionInfo.GetVersionInfo(strEtecDomPath);
			}
			catch(FileNotFoundException)
			{
				clEtecDomVersion = null;
			}
			if(clEtecDomVersion != null)
			{
				// The version is packed as major<<16 | minor. For example, 3.1 becomes 0x00030001.
				m_dwEtsVersion = (uint)(clEtecDomVersion.FileMajorPart << 16 |
									 clEtecDomVersion.FileMinorPart);
				m_dwEtsBuild = (uint)clEtecDomVersion.FileBuildPart;
			}

			uint dwEtsLcid = Util.GetEtsLanguage();
			StringBuilder lcdata = new StringBuilder(256, 256);
			GetLocaleInfo(dwEtsLcid, LCTYPE.LOCALE_IDEFAULTANSICODEPAGE,
						  lcdata, 256);

			int iEtsAnsiCodePage = Convert.ToInt32(lcdata.ToString());
			Trace.WriteLine(String.Format("ETS ANSI code page: {0}", iEtsAnsiCodePage));

			GetLocaleInfo(LOCALE_SYSTEM_DEFAULT, LCTYPE.LOCALE_IDEFAULTANSICODEPAGE,
						  lcdata, 256);

			int iSystemAnsiCodePage = Convert.ToInt32(lcdata.ToString());
			Trace.WriteLine(String.Format("System ANSI code page: {0}", iSystemAnsiCodePage));
			// The tool's code page is used only when it equals the system code page. Otherwise
			// text is limited to ASCII and other characters count as conversion losses.
			if(iEtsAnsiCodePage == iSystemAnsiCodePage)
			{
				m_clEtsTextEncoding = Encoding.GetEncoding(iEtsAnsiCodePage);
			}
			else
			{
				m_clEtsTextEncoding = Encoding.ASCII;
			}
		}

		/// <summary>
		/// Loads device data from ETS document
		/// </summary>
		/// <returns>Loaded device or null if no object data found</returns>
		public Device LoadDeviceData()
		{
			Device clDevice = null;

			Cursor clSavedCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				{
					// The project stores the panel's settings as one byte blob under this creator
					// name. A missing blob comes back as null or DBNull, and then a fresh device
					// is created instead.
					object objData = ((IDeviceExtData)m_clEtsDevice).ReadExtData(m_cstrDeviceExtDataCreator);
					if(objData != null && objData != DBNull.Value)
					{
						using(MemoryStream clStream = new MemoryStream((byte[])objData))
						{
							clDevice = Device.Load(clStream);
						}
						// Device.Load builds the device without a persistence, so it is attached
						// here before later steps that may call back into it.
						clDevice.Persistence = this;
					}
					else
					{
						clDevice = new Device(this);
					}
				}

				{
					IApplicationProgram clEtsApplicationProgram = m_clEtsDevice.ApplicationProgram;
					if(clEtsApplicationProgram != null)
					{
						EIBA.Interop.EtecDOM.Manufacturer clManUfacturer = clEtsApplicationProgram.Manufacturer;
						if(clManUfacturer != null)
						{
							clDevice.ManufacturerID = (byte)clManUfacturer.ID;
						}

						clDevice.ApplicationProgramNumber =
							(ushort)clEtsApplicationProgram.DeviceType;
						clDevice.ApplicationProgramVersion =
							(byte)clEtsApplicationProgram.Version;
					}
				}

				if(m_clEtsDevice.IndividualAddress != DBNull.Value)
				{
					clDevice.IndividualAddress = Convert.ToUInt16(m_clEtsDevice.IndividualAddress);
				}
				clDevice.StdText = m_clEtsDevice.StdText;

				// The tool's own formatter renders group address 1. The number of '/'-separated
				// parts decides whether the panel shows two-level or three-level addresses.
				FormatterParserClass clFormatterParser = new FormatterParserClass();
				String strFmt = clFormatterParser.Format(1, "eteC.GroupAddress", 0);
				Device.TwoLevelGroupAddresses = strFmt.Split('/') . Length == 2;

				object objMaxMainGroupAddress = null;
				// The current user's setting takes precedence. The machine-wide key is read only
				// when no per-user value exists.
				RegistryKey clEtecReg = Registry.CurrentUser.OpenSubKey("Software\\EIBA s.c.\\EtecDOM");
				if(clEtecReg != null)
				{
					objMaxMainGroupAddress = clEtecReg.GetValue("MaxMainGroupAddress");
				}
				if(objMaxMainGroupAddress == null)
				{
					clEtecReg = Registry.LocalMachine.OpenSubKey("Software\\EIBA s.c.\\EtecDOM");
					if(clEtecReg != null)
					{
						objMaxMainGroupAddress = clEtecReg.GetValue("MaxMainGroupAddress");
					}
				}
				if(objMaxMainGroupAddress != null)
				{
					Device.MaxMainGroupAddress = Convert.ToUInt16(objMaxMainGroupAddress);
				}

				// This has to run before the loop below, because that loop resolves communication
				// objects through clDevice.Root.
				clDevice.LightweightImageUpdate();

				DeviceCommunicationObjects clDCOs = m_clEtsDevice.VisibleDeviceCommunicationObjects;
				// Only visible objects are read back. Each one is matched to the plugin's object
				// with the same index.
				foreach(DeviceCommunicationObject clDevCommObj in clDCOs)
				{
					short objNum = clDevCommObj.CommunicationObjectNumber;
					CommunicationObject clCommObj =
						clDevice.Root.CommunicationObjectFromObjectIndex(false, objNum);
					if(clCommObj != null)
					{
						// The plugin and the project disagree on the object's size. Its flags and
						// links are then left at the plugin's values and only logged, so no
						// address is bound to an object of the wrong size.
						if((byte)clCommObj.Length != clDevCommObj.CommunicationObjectLength)
						{
							Trace.WriteLine(
								String.Format(
								 	"E#Inconsistent communication object data: " +
								 	"Index={0}, Length(Plugin)={1}, Length(ETS)={2}",
									objNum,
									(byte)clCommObj.Length,
									clDevCommObj.CommunicationObjectLength));
						}
						else
						{
							clCommObj.CommunicationEnabled = clDevCommObj.CommunicationEnabled;
							clCommObj.ReadEnabled = clDevCommObj.ReadEnabled;
							clCommObj.WriteEnabled = clDevCommObj.WriteEnabled;
							clCommObj.TransmissionEnabled = clDevCommObj.TransmissionEnabled;
							clCommObj.UpdateEnabled = clDevCommObj.UpdateEnabled;
							clCommObj.TransmissionPriority = (TransmissionPriority)clDevCommObj.TransmissionPriority;

							Associations clAssociations = clDevCommObj.Associations;
							foreach(Association clEtsAssociation in clAssociations)
							{
								IGroupAddress clETSGroupAddress = clEtsAssociation.GroupAddress;

								// A complete group address is 16 bits: main group in bits 15-11,
								// middle group in bits 10-8, subgroup in bits 7-0. For example,
								// 0x0A03 (2563) splits into 1/2/3.
								int iCompleteAddress = Convert.ToInt32(clETSGroupAddress.GroupAddress);
								ushort clMainGroupAddress = (ushort)((iCompleteAddress >> 11) & 0x1F);
								ushort clMiddleGroupAddress = (ushort)((iCompleteAddress >> 8) & 0x07);
								ushort clGroupAddress = (ushort)((iCompleteAddress >> 0) & 0xFF);
								ExternalMainGroup clExternalMainGroup =
									clDevice.ExternalMainGroups.FindByAddress(clMainGroupAddress);
								ExternalMiddleGroup clExternalMiddleGroup =
									(clExternalMainGroup != null ?
											clExternalMainGroup.MiddleGroups.FindByAddress(clMiddleGroupAddress) :
											null);
								GroupAddress clGroupAddressTemp =
										(clExternalMiddleGroup != null ?
										 	clExternalMiddleGroup.GroupAddresses.FindByAddress(clGroupAddress) :
										 	null);

								// Only addresses already known to the device's external group tree
								// are linked. Other associations are silently ignored.
								if(clGroupAddressTemp != null)
								{
									clCommObj.AddGroupAddress(clGroupAddressTemp, clEtsAssociation.Send);
								}

								// Each COM wrapper is released as soon as it is no longer used.
								// Otherwise references to project objects would stay alive until
								// garbage collection.
								if(clETSGroupAddress != null &&
							   	Marshal.IsComObject(clETSGroupAddress))
								{
									Marshal.ReleaseComObject(clETSGroupAddress);
								}
								if(clEtsAssociation != null &&
							   	Marshal.IsComObject(clEtsAssociation))
								{
									Marshal.ReleaseComObject(clEtsAssociation);
								}
							}

							if(clAssociations != null && Marshal.IsComObject(clAssociations))
							{
								Marshal.ReleaseComObject(clAssociations);
							}
						}
					}
					if(Marshal.IsComObject(clDevCommObj))
					{
						Marshal.ReleaseComObject(clDevCommObj);
					}
				}
				if(Marshal.IsComObject(clDCOs))
				{
					Marshal.ReleaseComObject(clDCOs);
				}

				// Copying values from the project marks the device as modified. The flag is reset
				// so that a freshly loaded device counts as unchanged.
				clDevice.Modified = false;
			}
			finally
			{
				// The cursor is restored even when loading throws.
				if(clSavedCursor != null)
				{
					Cursor.Current = clSavedCursor;
				}
			}

			return clDevice;
		}

		/// <summary>
		/// Loads main group layer from ETS document
		/// </summary>
		///	<param name="clDevice">Device to load external group addresses into</param>
		public void LoadExternalMainGroups(Device clDevice)
		{
			Cursor clSavedCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				IProject clEtsProject = m_clEtsDevice.Project;

				// The project's main groups are collected and sorted first, then added in address
				// order.
				ArrayList clTempList = new ArrayList();
				MainGroups clEtsMainGroups = clEtsProject.MainGroups;
				foreach(IMainGroup clEtsMainGroup in clEtsMainGroups)
				{
					ExternalMainGroup clMainGroup =
						new ExternalMainGroup(Convert.ToUInt16(clEtsMainGroup.Address));
					clMainGroup.Name = clEtsMainGroup.Name;
					clMainGroup.Description = clEtsMainGroup.Description;
					// The COM node is kept so that middle groups can be loaded lazily later and
					// the save code can tell existing groups from new ones.
					clMainGroup.PersistenceData = clEtsMainGroup;
					clTempList.Add(clMainGroup);
				}
				clTempList.Sort();

				foreach(ExternalMainGroup clMainGroup in clTempList)
				{
					clDevice.ExternalMainGroups.Add(clMainGroup);
				}

				if(Marshal.IsComObject(clEtsMainGroups))
				{
					Marshal.ReleaseComObject(clEtsMainGroups);
				}
				if(Marshal.IsComObject(clEtsProject))
				{
					Marshal.ReleaseComObject(clEtsProject);
				}
			}
			finally
			{
				if(clSavedCursor != null)
				{
					Cursor.Current = clSavedCursor;
				}
			}
		}

		/// <summary>
		/// Loads middle group layer for given main group from ETS document
		/// </summary>
		///	<param name="clMainGroup">Main group layer to load middle groups for</param>
		public void LoadExternalMiddleGroups(ExternalMainGroup clMainGroup)
		{
			Cursor clSavedCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// A main group created in the plugin has no project node yet, so there is nothing
				// to load for it.
				if(clMainGroup.PersistenceData != null)
				{
					IMainGroup clEtsMainGroup =
						(IMainGroup)clMainGroup.PersistenceData;

					ArrayList clTempList = new ArrayList();
					MiddleGroups clEtsMiddleGroups = clEtsMainGroup.MiddleGroups;
					foreach(IMiddleGroup clEtsMiddleGroup in clEtsMiddleGroups)
					{
						ExternalMiddleGroup clMiddleGroup =
							new ExternalMiddleGroup(
								Convert.ToUInt16(clEtsMiddleGroup.Address));
						clMiddleGroup.Name = clEtsMiddleGroup.Name;
						clMiddleGroup.Description = clEtsMiddleGroup.Description;
						clMiddleGroup.PersistenceData = clEtsMiddleGroup;
						clTempList.Add(clMiddleGroup);
					}
					clTempList.Sort();

					foreach(ExternalMiddleGroup clMiddleGroup in clTempList)
					{
						clMainGroup.MiddleGroups.Add(clMiddleGroup);
					}

					if(Marshal.IsComObject(clEtsMiddleGroups))
					{
						{
							Marshal.ReleaseComObject(clEtsMiddleGroups);
						}
					}
				}
			}
			finally
			{
				if(clSavedCursor != null)
				{
					Cursor.Current = clSavedCursor;
				}
			}
		}

		/// <summary>
		/// Loads group address layer and communication object information for 
		/// given middle group from ETS document
		/// </summary>
		///	<param name="clMiddleGroup">Middle group layer to load group addresses for</param>
		public void LoadExternalGroupAddresses(ExternalMiddleGroup clMiddleGroup)
		{
			Cursor clSavedCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				if(clMiddleGroup.PersistenceData != null)
				{
					IMiddleGroup clEtsMiddleGroup =
						(IMiddleGroup)clMiddleGroup.PersistenceData;

					ArrayList clTempList = new ArrayList();
					GroupAddresses clEtsGroupAddresses = clEtsMiddleGroup.GroupAddresses;
					foreach(IGroupAddress clEtsGroupAddress in clEtsGroupAddresses)
					{
						GroupAddress clGroupAddress =
							new GroupAddress(
								Convert.ToUInt16(clEtsGroupAddress.Address), false);
						clGroupAddress.Name = clEtsGroupAddress.Name;
						clGroupAddress.Description = clEtsGroupAddress.Description;
						clGroupAddress.PersistenceData = clEtsGroupAddress;
						{
							// -1 means the size is unknown; the length is then left unset.
							short swLength = (short)(-1);

							{
								IGroupAddress2 clEtsGroupAddress2 =
									(clEtsGroupAddress as IGroupAddress2);
								// Newer interfaces report the size directly. Otherwise it is taken
								// from the first communication object linked to the address (COM
								// collections are 1-based), and stays unknown when the address has
								// no links.
								if(clEtsGroupAddress2 != null)
								{
									swLength = clEtsGroupAddress2.CommunicationObjectLength;
								}
								else
								{
									RefAssociations clEtsRefAssociations = clEtsGroupAddress.Associations;
									if(clEtsRefAssociations.Count > 0)
									{
										Association clEtsAssociation = clEtsRefAssociations[1];
										DeviceCommunicationObject clCommObj = clEtsAssociation.Parent;

										swLength = clCommObj.CommunicationObjectLength;

										if(Marshal.IsComObject(clCommObj))
										{
											Marshal.ReleaseComObject(clCommObj);
										}
										if(Marshal.IsComObject(clEtsAssociation))
										{
											Marshal.ReleaseComObject(clEtsAssociation);
										}
										if(Marshal.IsComObject(clEtsRefAssociations))
										{
											Marshal.ReleaseComObject(clEtsRefAssociations);
										}
									}
								}
							}
							if(swLength >= 0)
							{
								clGroupAddress.InternalSetLength((CommunicationObjectLength)(byte)swLength);
							}
						}
						clTempList.Add(clGroupAddress);
					}
					// Group addresses are handed to the middle group in address order.
					clTempList.Sort();

					foreach(GroupAddress clGroupAddress in clTempList)
					{
						clMiddleGroup.GroupAddresses.Add(clGroupAddress);
					}

					if(Marshal.IsComObject(clEtsGroupAddresses))
					{
						Marshal.ReleaseComObject(clEtsGroupAddresses);
					}
				}
			}
			finally
			{
				if(clSavedCursor != null)
				{
					Cursor.Current = clSavedCursor;
				}
			}
		}

		/// <summary>
		/// Saves device data to ETS document
		/// </summary>
		///	<param name="clDevice">Device to be saved</param>
		///	<exception cref="DevicePersistenceException">Writing device failed</exception>
		///	<exception cref="ConversionLostException">Conversion loss in one of the strings</exception>
		public void SaveDeviceData(Device clDevice)
		{
			Cursor clSavedCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			// This is cleared per save. Association failures are collected during the save and
			// thrown only after the project state and cursor have been restored.
			m_clAddAssocError = null;

			IDomBulkOperationUIHint clBulkOpHint = null;
			try
			{
				//
				// Bulk performance optimization
				//
				{
					// An optional bulk-operation hint from the tool's framework lets it defer UI
					// updates while many objects change. If any step fails, the save continues
					// without it.
					UCOMIServiceProvider clServiceProvider =
						(UCOMIServiceProvider)new FwkManagerClass();

					Guid clInterfaceId = typeof(IEtecFwkEventManager).GUID;
					Guid clServiceId = new Guid("00000000-0000-0000-C000-000000000046");

					Object clService;
					clServiceProvider.QueryService(ref clInterfaceId, ref clServiceId,
											   out clService);
					if(clService != null)
					{
						IEtecFwkEventManager clEventManager =
							(IEtecFwkEventManager)clService;

						Guid clIIDBulkOpHint = typeof(IDomBulkOperationUIHint).GUID;
						Object clBulkOpHintObj;
						clEventManager.GetEventInterface(ref clIIDBulkOpHint, out clBulkOpHintObj);
						if(clBulkOpHintObj != null)
						{
							clBulkOpHint = (IDomBulkOperationUIHint)clBulkOpHintObj;
							clBulkOpHint.StartBulkOperation();
						}
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(
					String.Format("W#Could not use DOM bulk operations: {0}", ex));
				// A hint obtained before the failure is released, so the final block never ends an
				// operation that was never started.
				if(clBulkOpHint != null)
				{
					if(Marshal.IsComObject(clBulkOpHint))
					{
						Marshal.ReleaseComObject(clBulkOpHint);
					}
					clBulkOpHint = null;
				}
			}

			try
			{
				using(MemoryStream clStream = new MemoryStream())
				{
					// GetBuffer returns the whole internal buffer, which can be longer than the
					// written data. Device.Load reads the blob back from a stream.
					clDevice.Save(clStream);
					((IDeviceExtData)m_clEtsDevice).WriteExtData(m_cstrDeviceExtDataCreator,
										 	clStream.GetBuffer());
				}

				// Group addresses are written before associations, because new associations look
				// up the addresses in the project by number.
				SaveExternalGroupAddresses(clDevice);
				clDevice.LightweightImageUpdate();

				using(SaveCommunicationObjectContext clContext =
				   	new SaveCommunicationObjectContext(m_clEtsDevice))
				{
					SaveCommunicationObjectData(clDevice.Root, clContext);
					// Finish must come after the recursive walk, since it resets every control
					// parameter whose object was not visited.
					clContext.Finish();
				}
				clDevice.Modified = false;
			}
			finally
			{
				// EndBulkOperation is paired with the StartBulkOperation above and runs even if
				// the save throws.
				if(clBulkOpHint != null)
				{
					clBulkOpHint.EndBulkOperation();

					if(Marshal.IsComObject(clBulkOpHint))
					{
						Marshal.ReleaseComObject(clBulkOpHint);
					}
				}

				if(clSavedCursor != null)
				{
					Cursor.Current = clSavedCursor;
				}
			}

			// This is thrown only after the project has been written as far as possible. Only the
			// first association error is reported.
			if(m_clAddAssocError != null)
			{
				Exception ex = m_clAddAssocError;
				m_clAddAssocError = null;
				throw new DevicePersistenceException(
					DevicePersistenceException.Reason.CreatingAssociationsFailed, ex);
			}
		}

		/// <summary>
		/// Saves all external group addresses to ETS document
		/// </summary>
		///	<param name="clDevice">Device to save external group addresses of</param>
		///	<exception cref="DevicePersistenceException">Writing device failed</exception>
		///	<exception cref="ConversionLostException">Conversion loss in one of the strings</exception>
		public void SaveExternalGroupAddresses(Device clDevice)
		{
			// GetWithoutLoad gives only groups already in memory, so nothing is pulled from the
			// project just to be saved back.
			ExternalMainGroup[] clMainGroups =
				clDevice.ExternalMainGroups.GetWithoutLoad();
			if(clMainGroups != null)
			{
				foreach(ExternalMainGroup clMainGroup in clMainGroups)
				{
					SaveExternalMainGroup(clMainGroup);
				}
			}
		}

		/// <summary>
		/// Get/Set number of character device conversion losses
		///	during one session (since last reset)
		/// </summary>
		///	<value>
		/// TextConversionLosses gets number of character device conversion losses
		///	during one session (since last reset).
		///	TextConversionLosses sets number of character device conversion losses
		///	in the current session (only to be set to zero at session start).
		/// </value>
		public uint TextConversionLosses
		{
			get
			{
				return m_dwTextConversionLosses;
			}
			set
			{
				m_dwTextConversionLosses = value;
			}
		}

		/// <summary>
		/// Get/Set number of string truncations (encoded as ASCII)
		///	during one session (since last reset)
		/// </summary>
		///	<value>
		/// TextTruncations gets number of string truncations (encoded as ASCII)
		///	during one session (since last reset).
		///	TextTruncations sets number of string truncations in the current
		///	session (only to be set to zero at session start).
		/// </value>
		public uint TextTruncations
		{
			get
			{
				return m_dwTextTruncations;
			}
			set
			{
				m_dwTextTruncations = value;
			}
		}

		/// <summary>
		/// Returns text string encoded for storing in ETS document and within set
		/// length limit
		/// </summary>
		/// <param name="strText">Text string</param>
		///	<param name="sdwMaxLength">Maximum length in bytes</param>
		/// <returns>Converted text string</returns>
		private string GetTextForEts(string strText, int sdwMaxLength)
		{
			// null becomes an empty string, because the project's text properties are assigned
			// from this result.
			if(strText == null)
			{
				return "";
			}
			
			if(m_clEtsTextEncoding != null)
			{
				// The text is encoded and decoded again. Characters the code page cannot represent
				// come back replaced, and that changed text is what gets stored and counted as a
				// loss.
				byte[] abyEncoded = m_clEtsTextEncoding.GetBytes(strText);
				string strRoundtripEncoded = new String(m_clEtsTextEncoding.GetChars(abyEncoded));
				if(strRoundtripEncoded != strText)
				{
					Trace.WriteLine(String.Format("W#Conversion loss for string '{0}' in encoding {1}", 
						strText, m_clEtsTextEncoding.EncodingName));
					m_dwTextConversionLosses++;
					strText = strRoundtripEncoded;
				}

				// The limit is in encoded bytes, not characters. Characters are dropped from the
				// end until it fits, so in a multi-byte code page one removed character can free
				// several bytes.
				if(m_clEtsTextEncoding.GetByteCount(strText) > sdwMaxLength)
				{
					Trace.WriteLine(String.Format("W#Truncating '{0}' to {1} byte", 
						strText, sdwMaxLength));
					while(m_clEtsTextEncoding.GetByteCount(strText) > sdwMaxLength)
					{
						strText = strText.Substring(0, strText.Length - 1);
					}
					m_dwTextTruncations++;
				}
			}
			else
			{
				// Without an encoding the limit is applied to the character count.
				if(strText.Length > sdwMaxLength)
				{
					Trace.WriteLine(String.Format("W#Truncating '{0}' to {1} characters", 
						strText, sdwMaxLength));
					strText = strText.Substring(0, sdwMaxLength);
					m_dwTextTruncations++;
				}
			}
			
			return strText;
		}

		/// <summary>
		/// Saves an (existing) main group to ETS document
		/// </summary>
		///	<param name="clMainGroup">Main group to be saved</param>
		///	<exception cref="DevicePersistenceException">Writing group failed</exception>
		///	<exception cref="ConversionLostException">Conversion loss in one of the strings</exception>
		private void SaveExternalMainGroup(ExternalMainGroup clMainGroup)
		{
			IMainGroup clNewMainGroup = null;

			// An existing project node is reused as is; its name and description are not rewritten
			// here.
			if(clMainGroup.PersistenceData != null)
			{
				clNewMainGroup = (IMainGroup)clMainGroup.PersistenceData;
			}
			else
			{
				Trace.WriteLine(
					String.Format("1#Adding new MainGroup {0}", clMainGroup.ToString()));
				IProject clEtsProject = m_clEtsDevice.Project;
				// New main group names are limited to 50 bytes and descriptions to 80. The same
				// limits are used for middle groups, group addresses and object names.
				clNewMainGroup = clEtsProject.MainGroups.Add(clMainGroup.Address, 
					GetTextForEts(clMainGroup.Name, 50));
				if(clMainGroup.Description != null && clMainGroup.Description.Length > 0)
				{
					clNewMainGroup.Description = 
						GetTextForEts(clMainGroup.Description, 80);
				}
				// The node is stored so that later saves treat this group as existing.
				clMainGroup.PersistenceData = clNewMainGroup;
			}

			ExternalMiddleGroup[] clMiddleGroups = 
				clMainGroup.MiddleGroups.GetWithoutLoad();
			if(clMiddleGroups != null)
			{
				foreach(ExternalMiddleGroup clMiddleGroup in clMiddleGroups)
				{
					SaveExternalMiddleGroup(clMiddleGroup, clNewMainGroup);
				}
			}
		}

		/// <summary>
		/// Saves an (existing) middle group to ETS document
		/// </summary>
		///	<param name="clMiddleGroup">Middle group to be saved</param>
		///	<param name="clEtsMainGroup">
		/// ETS main group from which to get NumericParameter values</param>
		///	<exception cref="DevicePersistenceException">Writing group failed</exception>
		///	<exception cref="ConversionLostException">Conversion loss in one of the strings</exception>
		private void SaveExternalMiddleGroup(
			ExternalMiddleGroup clMiddleGroup, IMainGroup clEtsMainGroup)
		{
			IMiddleGroup clNewMiddleGroup = null;

			if(clMiddleGroup.PersistenceData != null)
			{
				clNewMiddleGroup = (IMiddleGroup)clMiddleGroup.PersistenceData;
			}
			else
			{
				Trace.WriteLine(
					String.Format("1#Adding new MiddleGroup {0}", clMiddleGroup.ToString()));
				clNewMiddleGroup = clEtsMainGroup.MiddleGroups.Add(
					clMiddleGroup.Address, 
					GetTextForEts(clMiddleGroup.Name, 50));
				if(clMiddleGroup.Description != null && 
			   	clMiddleGroup.Description.Length > 0)
				{
					clNewMiddleGroup.Description = 
						GetTextForEts(clMiddleGroup.Description, 80);
				}
				clMiddleGroup.PersistenceData = clNewMiddleGroup;
			}

			GroupAddress[] clGroupAddresses =
				clMiddleGroup.GroupAddresses.GetWithoutLoad();
			if(clGroupAddresses != null)
			{
				ArrayList clNewList = new ArrayList();
				foreach(GroupAddress clGroupAddress in clGroupAddresses)
				{
					// Only addresses that have no project node yet need to be created.
					if(clGroupAddress.PersistenceData == null)
					{
						clNewList.Add(clGroupAddress);
					}
				}

				//
				// Bulk performance optimization
				//
				if(clNewList.Count > 0)
				{
					// One bulk operation creates all missing addresses at once, instead of one Add
					// call per address. The created nodes are not returned, so they are found
					// again below.
					IDomOperation clAddNewOp = new OpAddNewClass();
					IDomOperationEnvironment clEnv =
						(IDomOperationEnvironment)new StdDomOperationEnvironmentClass();
					clEnv["Count"] = clNewList.Count;
					clAddNewOp.Execute(
						null, clNewMiddleGroup.GroupAddresses, clEnv, null);

					//
					// Reconstruct link between ETS and Plugin object instances
					//
					ArrayList clPrevList = new ArrayList();
					// Project addresses not linked to any plugin address are either the ones just
					// created or earlier leftovers.
					foreach(IGroupAddress clEtsGroupAddress in clNewMiddleGroup.GroupAddresses)
					{
						bool boIsPrevUnassigned = true;
						foreach(GroupAddress clGroupAddress in clGroupAddresses)
						{
							if(clGroupAddress.PersistenceData == clEtsGroupAddress)
							{
								boIsPrevUnassigned = false;
								break;
							}
						}
						if(boIsPrevUnassigned)
						{
							clPrevList.Add(clEtsGroupAddress);
						}
					}
					ArrayList clUnmatchedPrevList = new ArrayList();
					foreach(IGroupAddress clEtsGroupAddress in clPrevList)
					{
						bool boIsPrevMatched = false;
						// A node is matched by its address value when it has one.
						if(!(clEtsGroupAddress.Address is DBNull))
						{
							ushort wCompleteAddress =
								Convert.ToUInt16(clEtsGroupAddress.Address);
							foreach(GroupAddress clGroupAddress in clNewList)
							{
								if(clGroupAddress.Address == wCompleteAddress)
								{
									Trace.WriteLine(
										String.Format("1#Adding new external GroupAddress {0}",
										clGroupAddress.ToString()));
									clEtsGroupAddress.Name =
										GetTextForEts(clGroupAddress.Name, 50);
									if(clGroupAddress.Description != null &&
								   	clGroupAddress.Description.Length > 0)
									{
										clEtsGroupAddress.Description =
											GetTextForEts(clGroupAddress.Description, 80);
									}
									clGroupAddress.PersistenceData = clEtsGroupAddress;
									boIsPrevMatched = true;
									break;
								}
							}
						}
						// Nodes without an address, or with an address no new plugin address uses,
						// are reused below.
						if(!boIsPrevMatched)
						{
							clUnmatchedPrevList.Add(clEtsGroupAddress);
						}
					}
					foreach(GroupAddress clGroupAddress in clNewList)
					{
						if(clGroupAddress.PersistenceData == null)
						{
							Trace.WriteLine(
								String.Format("1#Adding new external GroupAddress {0}",
								clGroupAddress.ToString()));
							IGroupAddress clEtsGroupAddress = null;
							// An unmatched node is given the plugin's address before a further
							// address is added one by one.
							if(clUnmatchedPrevList.Count == 0)
							{
								clEtsGroupAddress =
									clNewMiddleGroup.GroupAddresses.Add(
										clGroupAddress.Address, 
										GetTextForEts(clGroupAddress.Name, 50));
							}
							else
							{
								clEtsGroupAddress = (IGroupAddress)
									clUnmatchedPrevList[0];
								clUnmatchedPrevList.RemoveAt(0);
								clEtsGroupAddress.Address = clGroupAddress.Address;
								clEtsGroupAddress.Name = 
									GetTextForEts(clGroupAddress.Name, 50);
							}
							if(clGroupAddress.Description != null &&
						   	clGroupAddress.Description.Length > 0)
							{
								clEtsGroupAddress.Description = 
									GetTextForEts(clGroupAddress.Description, 80);
							}
							clGroupAddress.PersistenceData = clEtsGroupAddress;
						}
					}
				}
			}
		}

		/// <summary>
		/// Translate communication object packet size code to packet size in bit
		/// </summary>
		///	<param name="enLength">Packet size</param>
		private static short LengthCodeToBit(CommunicationObjectLength enLength)
		{
			// This maps a size code to bits, for example Size3Byte to 24. Any code not listed
			// returns -1.
			switch(enLength)
			{
				case CommunicationObjectLength.Size1Bit:
					return 1;
				case CommunicationObjectLength.Size2Bit:
					return 2;
				case CommunicationObjectLength.Size3Bit:
					return 3;
				case CommunicationObjectLength.Size4Bit:
					return 4;
				case CommunicationObjectLength.Size5Bit:
					return 5;
				case CommunicationObjectLength.Size6Bit:
					return 6;
				case CommunicationObjectLength.Size7Bit:
					return 7;
				case CommunicationObjectLength.Size1Byte:
					return 8;
				case CommunicationObjectLength.Size2Byte:
					return 16;
				case CommunicationObjectLength.Size3Byte:
					return 24;
				case CommunicationObjectLength.Size4Byte:
					return 32;
				case CommunicationObjectLength.Size6Byte:
					return 48;
				case CommunicationObjectLength.Size8Byte:
					return 64;
				case CommunicationObjectLength.Size10Byte:
					return 80;
				case CommunicationObjectLength.Size14Byte:
					return 112;
				default:
					return -1;
			}
		}

		/// <summary>
		/// Context for SaveCommunicationObjectData
		/// </summary>
		private class SaveCommunicationObjectContext : IDisposable
		{
			/// <summary>Device related ETS document</summary>
			private IDevice m_clEtsDevice;

			/// <summary>
			/// Device communication object (visible and internal) collection
			/// of the device related ETS document
			/// </summary>
			private IDeviceCommunicationObjects m_clEtsDeviceCommunicationObjects;

			/// <summary>
			/// Device parameters collection of the device related ETS document
			/// </summary>
			private IDeviceParameters m_clEtsDeviceParameters;

			/// <summary>
			/// Control parameters of communication objects
			/// </summary>
			/// <remarks>
			/// The index of this array corresponds to the communication object 
			/// index. For a value of null the communication object doesn't 
			/// exist. 
			/// </remarks>
			private IDeviceParameter[] m_aclControlParameter;

			/// <summary>
			/// Array reference flags for checking if a communication object 
			/// has been visited
			/// </summary>
			private bool[] m_aboObjectVisited;

			/// <summary>Data type and subtype cache</summary>
			private EibDataTypes m_clEibDataTypes;
			/// <summary>Map from subtype ID to subtype (sub-maps within)</summary>
			private Hashtable m_clMapIdToEibDataType;
			/// <summary>Map from subtype ID to subtype</summary>
			private Hashtable m_clMapIdToEibDataSubtype;

			/// <summary>Main group collection</summary>
			private MainGroups m_clMainGroups;


			/// <summary>
			/// Creates an instance
			/// </summary>
			///	<param name="clEtsDevice">Device node from an ETS document</param>
			public SaveCommunicationObjectContext(IDevice clEtsDevice)
			{
				m_clEtsDevice = clEtsDevice;

				m_clEtsDeviceCommunicationObjects = clEtsDevice.DeviceCommunicationObjects;
				m_clEtsDeviceParameters = clEtsDevice.DeviceParameters;
				m_clEibDataTypes = ((IDomRoot)clEtsDevice.DomRoot).Eiba.EibDataTypes;
				m_clMainGroups = clEtsDevice.Project.MainGroups;

				// create control parameters cache
				m_aclControlParameter = new IDeviceParameter[256];
				foreach(IDeviceParameter clEtsDeviceParameter in m_clEtsDeviceParameters)
				{
					string strName = clEtsDeviceParameter.Name;
					if(strName.StartsWith("ControlParameter Obj#"))
					{
						short swObjectIndex = Convert.ToInt16(strName.Substring(21));
						m_aclControlParameter[swObjectIndex] = clEtsDeviceParameter;
					}
					else
					{
						// Parameters not cached are released at once. Cached ones stay referenced
						// in the array.
						if(Marshal.IsComObject(clEtsDeviceParameter))
						{
							Marshal.ReleaseComObject(clEtsDeviceParameter);
						}
					}
				}

				// Each object index is flagged when the save walk reaches it, so Finish can find
				// objects the device no longer uses.
				m_aboObjectVisited = new bool[256];
			}

			/// <summary>
			/// Dispose
			/// </summary>
			~SaveCommunicationObjectContext()
			{
				Dispose();
			}

			/// <summary>
			/// Dispose
			/// </summary>
			public void Dispose()
			{
				// This can run both explicitly and from the finalizer. SuppressFinalize at the end
				// keeps it from running twice after an explicit call.
				if(m_clEtsDeviceCommunicationObjects != null &&
			   	Marshal.IsComObject(m_clEtsDeviceCommunicationObjects))
				{
					Marshal.ReleaseComObject(m_clEtsDeviceCommunicationObjects);
				}

				if(m_clEtsDeviceParameters != null &&
			   	Marshal.IsComObject(m_clEtsDeviceParameters))
				{
					Marshal.ReleaseComObject(m_clEtsDeviceParameters);
				}

				if(m_clEibDataTypes != null &&
			   	Marshal.IsComObject(m_clEibDataTypes))
				{
					Marshal.ReleaseComObject(m_clEibDataTypes);
				}

				if(m_clMapIdToEibDataType != null)
				{
					foreach(EibDataType clDataType in m_clMapIdToEibDataType.Values)
					{
						if(Marshal.IsComObject(clDataType))
						{
							Marshal.ReleaseComObject(clDataType);
						}
					}
					m_clMapIdToEibDataType = null;
				}

				if(m_clMapIdToEibDataSubtype != null)
				{
					foreach(Hashtable subtypes in m_clMapIdToEibDataSubtype.Values)
					{
						foreach(EibDataSubtype clSubtype in subtypes.Values)
						{
							if(Marshal.IsComObject(clSubtype))
							{
								Marshal.ReleaseComObject(clSubtype);
							}
						}
					}
					m_clMapIdToEibDataSubtype = null;
				}

				if(m_clMainGroups != null &&
			   	Marshal.IsComObject(m_clMainGroups))
				{
					Marshal.ReleaseComObject(m_clMainGroups);
				}

				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Gets control parameter with the specified index
			/// </summary>
			///	<param name="swObjectIndex">Object index</param>
			public IDeviceParameter GetControlParameter(short swObjectIndex)
			{
				return m_aclControlParameter[swObjectIndex];
			}

			/// <summary>
			/// Gets communication object with the specified number
			/// </summary>
			///	<param name="swObjectIndex">Object index</param>
			public IDeviceCommunicationObject GetCommunicationObject(short swObjectIndex)
			{
				// The visible collection is fetched and released on every call. The returned
				// object is not released here.
				IDeviceCommunicationObjects clEtsDeviceCommunicationObjects =
					m_clEtsDevice.VisibleDeviceCommunicationObjects;
				try
				{
					foreach(IDeviceCommunicationObject clEtsDeviceCommunicationObject
				   	in clEtsDeviceCommunicationObjects)
					{
						if(clEtsDeviceCommunicationObject.CommunicationObjectNumber ==
					   	swObjectIndex)
						{
							return clEtsDeviceCommunicationObject;
						}
					}
				}
				finally
				{
					if(Marshal.IsComObject(clEtsDeviceCommunicationObjects))
					{
						Marshal.ReleaseComObject(clEtsDeviceCommunicationObjects);
					}
				}

				return null;
			}

			/// <summary>
			/// Gets data type for the specified data type id
			/// </summary>
			///	<param name="swDataType">Data type id</param>
			public EibDataType GetEibDataType(short swDataType)
			{
				// fill cache
				if(m_clMapIdToEibDataType == null)
				{
					m_clMapIdToEibDataType = new Hashtable();
					for(int i = 1; i <= m_clEibDataTypes.Count; i++)
					{
						EibDataType clDataType = m_clEibDataTypes[i];

						m_clMapIdToEibDataType[clDataType.ID] =
							clDataType;
					}
				}
				
				return (EibDataType)m_clMapIdToEibDataType[swDataType];
			}

			/// <summary>
			/// Gets data subtype for the specified data type and data subtype id
			/// </summary>
			///	<param name="swDataType">Data type id</param>
			public EibDataSubtype GetEibDataSubtype(EibDataType clEibDataType, 
													short swDataSubype) 
			{
				// fill cache
				if(m_clMapIdToEibDataSubtype == null)
				{
					m_clMapIdToEibDataSubtype = new Hashtable();
				}

				// Subtypes are cached per data type, in one inner table for each type ID.
				Hashtable clMapIdToEibDataSubtype = 
					(Hashtable)m_clMapIdToEibDataSubtype[clEibDataType.ID];
				if(clMapIdToEibDataSubtype == null)
				{
					clMapIdToEibDataSubtype = new Hashtable();
					EibDataSubtypes clEibDataSubtypes =
						clEibDataType.EibDataSubtypes;
					for(int i = 1; i <= clEibDataSubtypes.Count; i++)
					{
						EibDataSubtype clDataSubtype = clEibDataSubtypes[i];

						clMapIdToEibDataSubtype[clDataSubtype.ID] = 
							clDataSubtype;
					}

					m_clMapIdToEibDataSubtype[clEibDataType.ID] =
						clMapIdToEibDataSubtype;
				}
				
				return (EibDataSubtype)clMapIdToEibDataSubtype[swDataSubype];
			}

			/// <summary>
			/// Gets group address for the specified complete address
			/// </summary>
			/// <param name="wGroupAddress">The complete group address</param>
			public IGroupAddress GetGroupAddress(ushort wGroupAddress)
			{
				ushort clMainGroupAddress = (ushort)((wGroupAddress >> 11) & 0x1F);
				ushort clMiddleGroupAddress = (ushort)((wGroupAddress >> 8) & 0x07);
				ushort clGroupAddress = (ushort)((wGroupAddress >> 0) & 0xFF);

				// The project collections take a "$(Address)=n" query. A missing main or middle
				// group gives null instead of an exception.
				IMainGroup clEtsMainGroup =
					m_clMainGroups[
						String.Format("$(Address)={0}", clMainGroupAddress)];
				if(clEtsMainGroup == null)
				{
					return null;
				}

				IMiddleGroup clEtsMiddleGroup = 
					clEtsMainGroup.MiddleGroups[
						String.Format("$(Address)={0}", clMiddleGroupAddress)];
				if(clEtsMiddleGroup == null)
				{
					return null;
				}

				IGroupAddress clEtsGroupAddress =
					clEtsMiddleGroup.GroupAddresses[
						String.Format("$(Address)={0}", clGroupAddress)];

				return clEtsGroupAddress;
			}

			/// <summary>
			/// Mark communication object with the specified number as visited
			/// </summary>
			///	<param name="swObjectIndex">Object index</param>
			public void MarkObjectVisited(short swObjectIndex)
			{
				m_aboObjectVisited[swObjectIndex] = true;
			}


			/// <summary>
			/// Returns true if a communication object is visited
			/// </summary>
			///	<param name="swObjectIndex">Object index</param>
			public bool IsObjectVisited(short swObjectIndex)
			{
				return (m_aboObjectVisited[swObjectIndex]);
			}

			/// <summary>
			/// Finish
			/// </summary>
			/// <remarks>Resets unvisited communication objects</remarks>
			public void Finish()
			{
				// Objects the walk did not visit have their control parameter set to 0. Parameters
				// already 0 are not written.
				for(short swIndex = 0; swIndex < 256; swIndex++)
				{
					if(m_aclControlParameter[swIndex] != null &&
				   	!m_aboObjectVisited[swIndex])
					{
						int oldData = 
							Convert.ToInt32(
								m_aclControlParameter[swIndex].Value);
						if(oldData != 0)
						{ 
							Trace.WriteLine(
								String.Format(
								 	"1#Changing control parameter #{0} from {1} to {2}",
									swIndex, oldData, 0)); 
							m_aclControlParameter[swIndex].Value = 0; 
						} 
					}
				}
			}
		}

		/// <summary>
		/// Saves communication objects for a given linear database element
		/// (device or page list), recursively looping over all its child
		/// elements
		/// </summary>
		///	<param name="clElement">Linear database element</param>
		/// <param name="clContext">Context</param>
		/// <remarks>This method calls itself recursively!</remarks>
		private void SaveCommunicationObjectData(
			Element clElement, SaveCommunicationObjectContext clContext)
		{
			Trace.WriteLine(
				String.Format("1#SaveCommunicationObjectData({0})", clElement));

			// loop over all communication objcects in the linear element
			foreach(CommunicationObject clObject in 
				clElement.VisibleCommunicationObjects)
			{
				// Internal objects have no entry in the project and are skipped, including for the
				// visited marks.
				if(clObject.Internal)
				{
					continue;
				}
					
				short swObjectIndex = clObject.ObjectIndex;

				Trace.WriteLine(
					String.Format("1#Object#{0} ({1})", 
					swObjectIndex, clObject.Name));

				// mark communication object as visited
				clContext.MarkObjectVisited(swObjectIndex);

				//
				// Correct control parameter
				//
				IDeviceParameter clControlParameter = 
					clContext.GetControlParameter(swObjectIndex);
				if(clControlParameter != null)
				{
					int iOldData = 
						Convert.ToInt32(clControlParameter.Value);
					int iNewData = 0;

					// The control parameter stores a size code, not a bit count: 1 bit→1, 2 bit→2,
					// 4 bit→3, 1 byte→4, 2 byte→5, 3 byte→6, 4 byte→7, 14 byte→8. Any other size
					// gives 0.
					switch(clObject.Length)
					{
						case CommunicationObjectLength.Size1Bit:
							iNewData = 1;
							break;
						case CommunicationObjectLength.Size2Bit:
							iNewData = 2;
							break;
						case CommunicationObjectLength.Size4Bit:
							iNewData = 3;
							break;
						case CommunicationObjectLength.Size1Byte:
							iNewData = 4;
							break;
						case CommunicationObjectLength.Size2Byte:
							iNewData = 5;
							break;
						case CommunicationObjectLength.Size3Byte:
							iNewData = 6;
							break;
						case CommunicationObjectLength.Size4Byte:
							iNewData = 7;
							break;
						case CommunicationObjectLength.Size14Byte:
							iNewData = 8;
							break;
					}

					if(iNewData != iOldData)
					{ 
						Trace.WriteLine(
							String.Format(
							   	"1#Changing control parameter #{0} from {1} to {2}",
							   	swObjectIndex, iOldData, iNewData)); 
						clControlParameter.Value = iNewData; 
					}
				}

				//
				// Find communication object
				//
				IDeviceCommunicationObject clCommObject = 
					clContext.GetCommunicationObject(swObjectIndex);
				
				if(clCommObject == null)
				{
					Trace.WriteLine(
						String.Format(
						 	"E#No visible communication object found with index {0}", 
						 	swObjectIndex));
				}
				else
				{
					//
					// Transfer all communication object settings
					//

					// capabilities
					clCommObject.CommunicationEnabled =
						clObject.CommunicationEnabled;
					clCommObject.ReadEnabled = 
						clObject.ReadEnabled;
					clCommObject.WriteEnabled = 
						clObject.WriteEnabled;
					clCommObject.TransmissionEnabled = 
						clObject.TransmissionEnabled;
					clCommObject.UpdateEnabled = 
						clObject.UpdateEnabled;
					clCommObject.TransmissionPriority =
						(int)clObject.TransmissionPriority;

					// name
					String strName = clObject.DisplayNameAndFunction;
					clCommObject.Name = GetTextForEts(strName, 50);

					// datapoint type
					EibDataType clDataType = null;
					EibDataSubtype clDataSubtype = null;
					if(clObject.DatapointType >= 0)
					{
						// Only support variable DPT in ETS-V2 and higher
						if(clObject.DatapointType <= 0x10 ||
						   m_dwEtsVersion >= 0x00030001)
						{
							clDataType = clContext.GetEibDataType(clObject.DatapointType);
							if(clDataType != null)
							{
								clDataSubtype =
									clContext.GetEibDataSubtype(clDataType,
																clObject.DatapointSubType);
							}
						}
					}

					try
					{
						// The subtype is cleared before the type changes, so the old subtype is
						// never paired with the new type. A failure is logged and does not stop
						// the save.
						if(clCommObject.EibDataType != clDataType)
						{
							clCommObject.EibDataSubtype = null;
							clCommObject.EibDataType = clDataType;
						}
						clCommObject.EibDataSubtype = clDataSubtype;
					}
					catch(Exception ex)
					{
						Trace.WriteLine(
							String.Format(
								"1#Failed to set DPT for object#{0}: {1}", 
								swObjectIndex, ex.ToString()));
					}

					//
					// Transfer all associations
					//
					ArrayList clGroupAddresses = 
						new ArrayList(clObject.GroupAddresses);
					{
						Associations clAssociations = clCommObject.Associations;
						
						// delete unused associations
						for(int i = 1; i <= clAssociations.Count;)
						{
							Association clAssociation = clAssociations[i];
						
							bool boDelete = true;
							
							// An empty target list deletes every existing association.
							if(clGroupAddresses.Count > 0)
							{
								IGroupAddress clEtsGroupAddress =
									clAssociation.GroupAddress;
								ushort wCompleteAddress = 
									Convert.ToUInt16(clEtsGroupAddress.GroupAddress);
								foreach(GroupAddress clGroupAddress in clGroupAddresses)
								{
									if(clGroupAddress.CompleteAddress == wCompleteAddress)
									{
										clGroupAddresses.Remove(clGroupAddress);
										boDelete = false;
										break;
									}
								}
							}

							if(boDelete)
							{
								Trace.WriteLine(
									String.Format("1#Deleting association {0}", 
								clAssociation.StdText));
								clAssociation.Delete();
							}
							else
							{
								i++;
							}
						}

						// create new associations
						foreach(GroupAddress clGroupAddress in clGroupAddresses)
						{
							ushort wGroupAddress =
								clGroupAddress.CompleteAddress;
							// The address is looked up in the project, which
							// SaveExternalGroupAddresses has already filled. A failure to add is
							// recorded and the remaining addresses are still tried.
							IGroupAddress clEtsGroupAddress =
								clContext.GetGroupAddress(wGroupAddress);
							try
							{
								Association clEtsAssociation = clAssociations.Add(clEtsGroupAddress);
								Trace.WriteLine(String.Format("1#Added association {0}", clEtsAssociation.StdText));
							}
							catch(Exception ex)
							{
								Trace.WriteLine(String.Format("E#Error adding association: {0}", ex.Message));
								if(m_clAddAssocError == null)
								{
									m_clAddAssocError = ex;
								}
							}
						}
						
						// transmit on creation
						if(clObject.GroupAddresses.Length > 0)
						{
							GroupAddress clPreferredGroupAddress =
								clObject.GroupAddresses[0];
							int iAssociationCount = clAssociations.Count;
							for(int i = 1; i <= iAssociationCount; i++)
							{
								// get association
								Association clAssociation = clAssociations[i];

								// get group address
								IGroupAddress clEtsGroupAddress =
									clAssociation.GroupAddress;
								ushort wGroupAddress =
									Convert.ToUInt16(clEtsGroupAddress.GroupAddress);

								// check which address to transmit to
								if(wGroupAddress == clPreferredGroupAddress.CompleteAddress)
								{
									if(clAssociation.Send)
									{
										break;
									}

									Trace.WriteLine(
										String.Format(
										 	"1#Association {0}: Send = true", 
										 	clAssociation.StdText));
									clAssociation.Send = true;
									break;
								}
							}
						}
					}
				}
			}

			// loop over all child elements
			foreach(Element clChild in clElement.Children)
			{
				// Objects of child elements are saved depth first with the same context, so the
				// visited marks cover the whole tree.
				SaveCommunicationObjectData(clChild, clContext);
			}
		}

		//
		// Platform imports
		//

		/// <summary>
		/// Language code enumeration for GetLocaleInfo
		///	Subset of actual flags.
		/// </summary>
		/// <remarks>
		/// Flags beginning with LOCALE_S contain string data. For these
		///	languages, you must allocate enough space for the null terminator.
		/// </remarks>
		private enum LCTYPE : uint
		{
			LOCALE_IDEFAULTANSICODEPAGE  = 0x00001004,   // default ansi code page
		};

		/// <summary>Win32 import GetModuleFileName(), internal helper</summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		private static extern int GetModuleFileName(
			[In] IntPtr hModule,
			[Out] StringBuilder strFileName,
			[In] int nSize);

		/// <summary>Win32 import GetModuleHandle(), internal helper</summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		private static extern IntPtr GetModuleHandle(
			string strModuleName);

		/// <summary>Win32 import GetLocaleInfo(), internal helper</summary>
		[DllImport("kernel32.dll", SetLastError=true)]
		static extern IntPtr GetLocaleInfo(
			uint lcid, LCTYPE lctype,
			[Out]StringBuilder lcdata, int cchData);
	}
}
