using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using FileHandling.Coding;
using FileHandling.Logging;
using ComparerCollection;
using Commissioning.Exceptions;
using DiskManagement;
using DiskManagement.Exceptions;
using Ionic.Zip;

namespace Commissioning
{
	/// <summary>
	/// All jobs share one lock object. Because a C# lock is reentrant on the owning thread, a job
	/// can call GetSystemInformation, CreateHashTable or DiaShowUpload synchronously while it
	/// already holds the lock, whereas a job started from another thread waits until the running
	/// one has finished.
	/// </summary>
	public class Commissioner
	{
		#region Public constants

		/// <summary>
		/// Each job reports cbProgressValueMin when it starts and cbProgressValueMax when it ends,
		/// and the timer steps fill the gap in between; Reset is the value before any job and also
		/// marks "no steps" in ProgressAutoTriggerStart.
		/// </summary>
		public const byte cbProgressValueReset = 0;
		public const byte cbProgressValueMin = 1;
		public const byte cbProgressValueMax = 100;

		#endregion

		#region Private constants

		/// <summary>
		/// These are TimeSpan ticks per millisecond and per second. The millisecond value turns the
		/// difference of two Environment.TickCount readings into TimeSpan ticks for the run-time
		/// log lines.
		/// </summary>
		private const uint	m_cdwTimeSpanTicks1ms			= (uint)(TimeSpan.TicksPerMillisecond);
		private const uint	m_cdwTimeSpanTicks1s			= (uint)(TimeSpan.TicksPerSecond);

		/// <summary>
		/// Entry names from the file system are lower-cased before they are compared with these
		/// constants, so the constants must stay lower case for any match to work. The three xs
		/// levels together form xs/programfiles/applicationxscale below the commissioning data
		/// directory.
		/// </summary>
		private const string m_cstrDirectoryNameFirmwareXscaleLevel00 = "xs";
		private const string m_cstrDirectoryNameFirmwareXscaleLevel01 = "programfiles";
		private const string m_cstrDirectoryNameFirmwareXscaleLevel02 = "applicationxscale";
		private const string m_cstrDirectoryNameFirmwareMsp = "msp";
		private const string m_cstrDirectoryNameDiaShow = "dia";
		private const string m_cstrDirectoryNameFont = "font";
		private const string m_cstrDirectoryNameAlarm = "alarm";

		/// <summary>
		/// This is a relative path, so the constructor resolves it against the process's current
		/// directory.
		/// </summary>
		private const string m_cstrStorageCardDirectory = "Storage Card";

		/// <summary>
		/// Persistence.xml, the parked pre-download hashtable.xml and LogFile.txt live in the base
		/// directory. A hashtable.xml and info.xml are also written into the commissioning data
		/// directory.
		/// </summary>
		private const string m_cstrFileNamePersistence = "Persistence.xml";
		private const string m_cstrFileNameHashTable = "hashtable.xml";
		private const string m_cstrFileNameInfo = "info.xml";
		private const string m_cstrFileNameTables = "tables_e.hex";
		private const string m_cstrFileNameLogFile = "LogFile.txt";

		/// <summary>
		/// All three XML files use format version 1.0. Readers compare the version attribute as a
		/// string, so "1.00" is rejected as incompatible.
		/// </summary>
		private const string m_cstrXmlXmlDeclarationVersion = "1.0";
		private const string m_cstrXmlFormatVersionAttributeName = "version";
		private const string m_cstrXmlFormatVersionPersistence = "1.0";
		private const string m_cstrXmlFormatVersionHashTable = "1.0";
		private const string m_cstrXmlFormatVersionInfo = "1.0";
		private const string m_cstrXmlElementNameHashTable = "hashtable";
		private const string m_cstrXmlElementNameInfo = "info";

		/// <summary>
		/// These are the element names of info.xml. hw/diskspace holds harddisk and flashcard, each
		/// with clustersize, freeforets, free and total children carrying unit="bytes"; sw holds an
		/// msp subtree and an xs subtree of per-file module, version, date and hashcode elements.
		/// </summary>
		private const string m_cstrXmlElementNameHw = "hw";
		private const string m_cstrXmlElementNameDiskSpace = "diskspace";
		internal const string cstrXmlElementNameHardDisk = "harddisk";
		internal const string cstrXmlElementNameFlashCard = "flashcard";
		private const string m_cstrXmlElementNameSpaceClusterSize = "clustersize";
		private const string m_cstrXmlElementNameSpaceFreeForEts = "freeforets";
		private const string m_cstrXmlElementNameSpaceFree = "free";
		private const string m_cstrXmlElementNameSpaceTotal = "total";
		private const string m_cstrXmlAttributeNameSpaceUnit = "unit";
		private const string m_cstrXmlAttributeValueSpaceUnit = "bytes";
		private const string m_cstrXmlElementNameSw = "sw";
		private const string m_cstrXmlElementNameModule = "module";
		private const string m_cstrXmlElementNameVersion = "version";
		private const string m_cstrXmlElementNameDate = "date";
		private const string m_cstrXmlElementNameHashCode = "hashcode";
		/// <summary>
		/// This text is written as both module and version for xs files that cannot be read as a
		/// .NET assembly.
		/// </summary>
		private const string m_cstrXmlElementValueUnkonwnAssembly = "Unknown assembly type.";
		private const string m_cstrXmlElementValueNotImplemented = "Not implemented yet!";

		#endregion

		#region Private attributes

		/// <summary>
		/// Each of the three progress channels keeps its current value, step size, interval and a
		/// one-shot timer. The matching callback adds the step to the value and re-arms the timer
		/// with the interval until the value reaches cbProgressValueMax.
		/// </summary>
		private byte				m_bCommissioningDataProgressValue;
		private byte				m_bCommissioningDataProgressStepSize;
		private TimeSpan			m_stCommissioningDataProgressAutoTriggerInterval;
		private TimerCallback		m_clCommissioningDataProgressAutoTriggerCallback;
		private Timer				m_clCommissioningDataProgressAutoTriggerTimer;

		private byte				m_bDiaShowProgressValue;
		private byte				m_bDiaShowProgressStepSize;
		private TimeSpan			m_stDiaShowProgressAutoTriggerInterval;
		private TimerCallback		m_clDiaShowProgressAutoTriggerCallback;
		private Timer				m_clDiaShowProgressAutoTriggerTimer;

		private byte				m_bSystemInformationProgressValue;
		private byte				m_bSystemInformationProgressStepSize;
		private TimeSpan			m_stSystemInformationProgressAutoTriggerInterval;
		private TimerCallback		m_clSystemInformationProgressAutoTriggerCallback;
		private Timer 				m_clSystemInformationProgressAutoTriggerTimer;

		/// <summary>
		/// This is the flash card base that holds dia, font and alarm. Redirected dia, font and
		/// alarm content from a download is copied or extracted here.
		/// </summary>
		private string				m_strBaseDirectoryOnFlashCard;
		private string				m_strDirectoryCommissioningData;
		private string				m_strDirectoryDiaShow;
		private string				m_strDirectoryFont;
		private string				m_strDirectoryAlarm;
		private string				m_strFilePersistence;
		/// <summary>
		/// A download parks the hash table of the current data at this path before overwriting that
		/// data, and deletes it again in its finally block.
		/// </summary>
		private string				m_strFileHashTableOld;
		/// <summary>
		/// The update-required flags are true after construction until Init loads Persistence.xml.
		/// A download can only set them and the UpdateXxxDone methods clear them; every change made
		/// through a public method or a download is written to Persistence.xml.
		/// </summary>
		private bool				m_boUpdateFirmwareXscaleIsRequired;
		private bool				m_boUpdateFirmwareMspIsRequired;
		private bool				m_boUpdateTablesIsRequired;

		private FileLoggerTxt		m_clLogFile;
		/// <summary>
		/// This lock keeps the jobs and CreateHashTable from running at the same time as each
		/// other.
		/// </summary>
		private object 				m_clCommissionerAccessLock;

		/// <summary>
		/// These fields carry arguments from the public job methods to their worker threads, and
		/// the workers read them when they run, not when the thread is started. m_boDataZipped
		/// selects unzip over copy for downloads, and m_boZipData selects zip over copy for
		/// uploads.
		/// </summary>
		private string				m_strDirectoryCommissioningDataDownloadAsync;
		private bool				m_boDataZipped;
		private bool				m_boZipData;
		private string				m_strDirectoryCommissioningDataUploadAsync;
		private string				m_strDirectoryDiaShowDownloadAsync;
		private string				m_strDirectoryDiaShowUploadAsync;

		private Thread				m_clCommissioningDataDownloadAsync;
		private Thread				m_clCommissioningDataUploadAsync;
		private Thread				m_clDiaShowDownloadAsync;
		private Thread				m_clDiaShowUploadAsync;
		private Thread				m_clGetSystemInformationAsync;

		#endregion

		#region Delegates

		public delegate void ExceptionOccuredEventHandler(
			Exception clException);
		public delegate void CommissioningDataProgressIndicationEventHandler(
			byte bProgressValue);
		public delegate void CommissioningDataCompletedEventHandler();
		public delegate void DiaShowProgressIndicationEventHandler(
			byte bProgressValue);
		public delegate void DiaShowCompletedEventHandler();
		public delegate void SystemInformationProgressIndicationEventHandler(
			byte bProgressValue);
		/// <summary>
		/// The handler receives the SystemInformation filled so far. Because the event is raised
		/// from a finally block, after a failure the object may be partly filled or empty.
		/// </summary>
		public delegate void SystemInformationCompletedEventHandler(
			SystemInformation clSystemInformation);

		#endregion

		#region Event handling

		public event ExceptionOccuredEventHandler OnExceptionOccured;
		/// <summary>
		/// Errors of asynchronous jobs and timer callbacks reach the caller only through this
		/// event. With no subscriber the exception is dropped.
		/// </summary>
		private void ExceptionOccured(Exception clException)
		{
			// notify subscribers
			if (this.OnExceptionOccured != null) 
				this.OnExceptionOccured(clException);
		}

		public event CommissioningDataProgressIndicationEventHandler OnCommissioningDataProgressIndication;
		/// <summary>
		/// The value is stored before notifying so the auto-trigger callback continues counting
		/// from the latest reported value. This runs both on the job thread and on the timer's
		/// thread-pool thread, so subscribers can be called from either.
		/// </summary>
		private void CommissioningDataIndicateProgress(byte bProgressValue)
		{
			m_bCommissioningDataProgressValue = bProgressValue;
			// notify subscribers
			if (this.OnCommissioningDataProgressIndication != null) 
				this.OnCommissioningDataProgressIndication(bProgressValue);
		}

		public event CommissioningDataCompletedEventHandler OnCommissioningDataCompleted;
		private void CommissioningDataCompleted()
		{
			m_clLogFile.WriteLine(
				this.ToString()+".CommissioningDataCompleted()"
				, LogCategory.Internal);
			// The timer is stopped here so no auto-trigger indication arrives after the completed
			// event.
			CommissioningDataProgressAutoTriggerStop();
			// notify subscribers
			if (this.OnCommissioningDataCompleted != null) 
				this.OnCommissioningDataCompleted();
		}

		public event DiaShowProgressIndicationEventHandler OnDiaShowProgressIndication;
		private void DiaShowIndicateProgress(byte bProgressValue)
		{
			m_bDiaShowProgressValue = bProgressValue;
			// notify subscribers
			if (this.OnDiaShowProgressIndication != null) 
				this.OnDiaShowProgressIndication(bProgressValue);
		}

		public event DiaShowCompletedEventHandler OnDiaShowCompleted;
		private void DiaShowCompleted()
		{
			m_clLogFile.WriteLine(
				this.ToString()+".DiaShowCompleted()"
				, LogCategory.Internal);
			// This also fires for the dia upload nested inside a plain commissioning data upload,
			// before that upload itself completes.
			DiaShowProgressAutoTriggerStop();
			// notify subscribers
			if (this.OnDiaShowCompleted != null) 
				this.OnDiaShowCompleted();
		}

		public event SystemInformationProgressIndicationEventHandler OnSystemInformationProgressIndication;
		private void SystemInformationIndicateProgress(byte bProgressValue)
		{
			m_bSystemInformationProgressValue = bProgressValue;
			// notify subscribers
			if (this.OnSystemInformationProgressIndication != null) 
				this.OnSystemInformationProgressIndication(bProgressValue);
		}

		public event SystemInformationCompletedEventHandler OnSystemInformationCompleted;
		private void SystemInformationCompleted(SystemInformation clSystemInformation)
		{
			m_clLogFile.WriteLine(
				this.ToString()+".SystemInformationCompleted()"
				, LogCategory.Internal);
			// This fires on every GetSystemInformation run, including the synchronous ones inside
			// downloads and uploads, so subscribers can receive it during those jobs as well.
			SystemInformationProgressAutoTriggerStop();
			// notify subscribers
			if (this.OnSystemInformationCompleted != null) 
				this.OnSystemInformationCompleted(
					clSystemInformation);
		}

		#endregion

		#region Constructor

		/// <summary>
		/// The constructor prepares directories, paths and timers but does not read
		/// Persistence.xml; without a later Init call all three update flags stay true. Any
		/// failure, including a missing storage card, is wrapped in a CommissioningException.
		/// </summary>
		public Commissioner(
					string strDirectoryCommissioningData
				, string strDirectoryOnStorageCard
				, string strDirectoryBase
				, LogLevel enLogLevel
				)
		{
			try
			{
				// strDirectoryOnStorageCard becomes the flash card base for redirected dia, font
				// and alarm data and for the flash card disk space checks.
				m_strBaseDirectoryOnFlashCard = strDirectoryOnStorageCard;

				if(!System.IO.Directory.Exists(strDirectoryCommissioningData))
				{
					System.IO.Directory.CreateDirectory(
						strDirectoryCommissioningData);
				}

				// The check only runs when a relative "Storage Card" directory exists. Its
				// attributes must then equal exactly Directory plus Temporary; any extra or
				// missing flag makes construction fail. When no such directory exists, no check
				// takes place.
				if(System.IO.Directory.Exists(m_cstrStorageCardDirectory))
				{
					DirectoryInfo clStorageCardInfo = new DirectoryInfo(m_cstrStorageCardDirectory);
					FileAttributes Attributes = clStorageCardInfo.Attributes;
					if(Attributes != (FileAttributes.Directory | FileAttributes.Temporary))
						throw new CommissioningException("The Storage card is not available! The Commissioner can't be constructed!");
				}

				// The dia, font and alarm directories are created if missing, so later jobs can
				// enumerate them and measure their sizes without existence checks.
				m_strDirectoryDiaShow	= Path.Combine(strDirectoryOnStorageCard,
															m_cstrDirectoryNameDiaShow);
				if(!System.IO.Directory.Exists(m_strDirectoryDiaShow))
				{
					System.IO.Directory.CreateDirectory(m_strDirectoryDiaShow);
				}
				
				m_strDirectoryFont 		= Path.Combine(strDirectoryOnStorageCard,
															m_cstrDirectoryNameFont);
				if(!System.IO.Directory.Exists(m_strDirectoryFont))
				{
					System.IO.Directory.CreateDirectory(m_strDirectoryFont);
				}

				m_strDirectoryAlarm		= Path.Combine(strDirectoryOnStorageCard,
															m_cstrDirectoryNameAlarm);
				if(!System.IO.Directory.Exists(m_strDirectoryAlarm))
				{
					System.IO.Directory.CreateDirectory(m_strDirectoryAlarm);
				}

				if(!System.IO.Directory.Exists(strDirectoryBase))
				{
					System.IO.Directory.CreateDirectory(strDirectoryBase);
				}

				// These defaults make every update count as required until persisted values are
				// loaded.
				m_boUpdateFirmwareXscaleIsRequired = true;
				m_boUpdateFirmwareMspIsRequired = true;
				m_boUpdateTablesIsRequired = true;

				m_bCommissioningDataProgressValue = cbProgressValueReset;
				m_bCommissioningDataProgressStepSize = cbProgressValueMin;
				// Each timer is created disarmed, with Timeout.Infinite as both due time and
				// period. Its interval stays zero until ProgressAutoTriggerStart sets it from an
				// estimate.
				m_stCommissioningDataProgressAutoTriggerInterval = new TimeSpan();
				m_clCommissioningDataProgressAutoTriggerCallback = new TimerCallback(
					OnCommissioningDataProgressAutoTrigger);
				m_clCommissioningDataProgressAutoTriggerTimer = new Timer(
					m_clCommissioningDataProgressAutoTriggerCallback,
					null
					, Timeout.Infinite
					, Timeout.Infinite
					);

				m_bDiaShowProgressValue = cbProgressValueReset;
				m_bDiaShowProgressStepSize = cbProgressValueMin;
				m_stDiaShowProgressAutoTriggerInterval = new TimeSpan();
				m_clDiaShowProgressAutoTriggerCallback = new TimerCallback(
					OnDiaShowProgressAutoTrigger);
				m_clDiaShowProgressAutoTriggerTimer = new Timer(
					m_clDiaShowProgressAutoTriggerCallback,
					null
					, Timeout.Infinite
					, Timeout.Infinite
					);

				m_bSystemInformationProgressValue = cbProgressValueReset;
				m_bSystemInformationProgressStepSize = cbProgressValueMin;
				m_stSystemInformationProgressAutoTriggerInterval = new TimeSpan();
				m_clSystemInformationProgressAutoTriggerCallback = new TimerCallback(
					OnSystemInformationProgressAutoTrigger);
				m_clSystemInformationProgressAutoTriggerTimer = new Timer(
					m_clSystemInformationProgressAutoTriggerCallback,
					null
					, Timeout.Infinite
					, Timeout.Infinite
					);

				m_strFilePersistence = Path.Combine(strDirectoryBase,
															m_cstrFileNamePersistence);
				m_strFileHashTableOld = Path.Combine(strDirectoryBase,
															m_cstrFileNameHashTable);
				m_strDirectoryCommissioningData = strDirectoryCommissioningData;
				m_clCommissionerAccessLock = new object();

				// The log file lives in the base directory. The two separator lines mark where a
				// new Commissioner instance begins logging.
				m_clLogFile = new FileLoggerTxt(
					Path.Combine(strDirectoryBase
					, m_cstrFileNameLogFile)
					, enLogLevel);
				
				m_clLogFile.WriteLine(
					"-------------------------------------------------"
					, LogCategory.Internal);
				m_clLogFile.WriteLine(
					"-------------------------------------------------"
					, LogCategory.Internal);
			}
			catch(Exception clException)
			{
				string strText = "Creating commissioner failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		#endregion

		#region Update check and notification methods

		/// <summary>
		/// This only returns the in-memory flag. It reflects Persistence.xml once Init has run,
		/// together with any download comparison made since then.
		/// </summary>
		public bool boCheckUpdateFirmwareXscaleIsRequired()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".boCheckUpdateFirmwareXscaleIsRequired()"
					, LogCategory.Internal);
				
				return m_boUpdateFirmwareXscaleIsRequired;
			}
			catch(Exception clException)
			{
				string strText = "Checking update firmware XScale requirement failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		public bool boCheckUpdateFirmwareMspIsRequired()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".boCheckUpdateFirmwareMspIsRequired()"
					, LogCategory.Internal);
				
				return m_boUpdateFirmwareMspIsRequired;
			}
			catch(Exception clException)
			{
				string strText = "Checking update firmware MSP requirement failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		public bool boCheckUpdateTablesIsRequired()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".boCheckUpdateTablesIsRequired()"
					, LogCategory.Internal);
				
				return m_boUpdateTablesIsRequired;
			}
			catch(Exception clException)
			{
				string strText = "Checking update tables requirement failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// The flag is set first and then Persistence.xml is rewritten with all three flags. If the
		/// write fails, the CommissioningException surfaces but the in-memory flag stays changed.
		/// </summary>
		public void UpdateFirmwareXscaleIsRequired()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".UpdateFirmwareXscaleIsRequired()"
					, LogCategory.Internal);

				m_boUpdateFirmwareXscaleIsRequired = true;
				PersistenceWrite();
			}
			catch(Exception clException)
			{
				string strText = "Notifying failed: update firmware XScale is required.";
				throw new CommissioningException(strText, clException);
			}
		}

		public void UpdateFirmwareMspIsRequired()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".UpdateFirmwareMspIsRequired()"
					, LogCategory.Internal);

				m_boUpdateFirmwareMspIsRequired = true;
				PersistenceWrite();
			}
			catch(Exception clException)
			{
				string strText = "Notifying failed: update firmware MSP is required.";
				throw new CommissioningException(strText, clException);
			}
		}

		public void UpdateTablesIsRequired()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".UpdateTablesIsRequired()"
					, LogCategory.Internal);

				m_boUpdateTablesIsRequired = true;
				PersistenceWrite();
			}
			catch(Exception clException)
			{
				string strText = "Notifying failed: update tables is required.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This clears the flag after the update has been applied and persists it. A later download
		/// sets it again only if the xs hashes differ from the ones before that download.
		/// </summary>
		public void UpdateFirmwareXscaleDone()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".UpdateFirmwareXscaleDone()"
					, LogCategory.Internal);
				
				m_boUpdateFirmwareXscaleIsRequired = false;
				PersistenceWrite();
			}
			catch(Exception clException)
			{
				string strText = "Notifying failed: update firmware XScale done.";
				throw new CommissioningException(strText, clException);
			}
		}

		public void UpdateFirmwareMspDone()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".UpdateFirmwareMspDone()"
					, LogCategory.Internal);
				
				m_boUpdateFirmwareMspIsRequired = false;
				PersistenceWrite();
			}
			catch(Exception clException)
			{
				string strText = "Notifying failed: update firmware MSP done.";
				throw new CommissioningException(strText, clException);
			}
		}

		public void UpdateTablesDone()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".UpdateTablesDone()"
					, LogCategory.Internal);
				
				m_boUpdateTablesIsRequired = false;
				PersistenceWrite();
			}
			catch(Exception clException)
			{
				string strText = "Notifying failed: update tables done.";
				throw new CommissioningException(strText, clException);
			}
		}

		#endregion

		#region Uploading and downloading methods

		/// <summary>
		/// This starts a zipped upload: Config.zip of the commissioning data plus the dia, alarm
		/// and font directories is written to strDestinationDirectory after its previous content is
		/// deleted. The method returns at once, and results arrive through the completion and
		/// exception events.
		/// </summary>
		public void CommissioningDataZip(
			string strDestinationDirectory
			)
		{
			m_strDirectoryCommissioningDataUploadAsync = strDestinationDirectory;
			m_boZipData = true;
			m_clCommissioningDataUploadAsync =
				new Thread(
					new ThreadStart(
						CommissioningDataUploadAsync
					));
			m_clCommissioningDataUploadAsync.Start();
		}

		/// <summary>
		/// This starts a download from Config.zip in strSourceDirectory. Unlike the plain download,
		/// no hashtable.xml is required next to the archive.
		/// </summary>
		public void CommissioningDataUnzip(
			string strSourceDirectory
			)
		{
			m_strDirectoryCommissioningDataDownloadAsync = strSourceDirectory;
			m_boDataZipped = true;
			m_clCommissioningDataDownloadAsync =
				new Thread(
					new ThreadStart(
						CommissioningDataDownloadAsync
					));
			m_clCommissioningDataDownloadAsync.Start();
		}

		/// <summary>
		/// This starts a plain download. The worker requires hashtable.xml in strSourceDirectory
		/// and fails before touching any data if it is absent.
		/// </summary>
		public void CommissioningDataDownload(
			string strSourceDirectory
			)
		{
			m_strDirectoryCommissioningDataDownloadAsync = strSourceDirectory;
			m_boDataZipped = false;
			m_clCommissioningDataDownloadAsync =
				new Thread(
					new ThreadStart(
						CommissioningDataDownloadAsync
					));
			m_clCommissioningDataDownloadAsync.Start();
		}

		/// <summary>
		/// This starts a plain upload. It copies the commissioning data, the alarm and font files
		/// and, if it has files, the dia show into strDestinationDirectory after emptying it.
		/// </summary>
		public void CommissioningDataUpload(
			string strDestinationDirectory
			)
		{
			m_strDirectoryCommissioningDataUploadAsync = strDestinationDirectory;
			m_boZipData = false;
			m_clCommissioningDataUploadAsync =
				new Thread(
					new ThreadStart(
						CommissioningDataUploadAsync
					));
			m_clCommissioningDataUploadAsync.Start();
		}

		/// <summary>
		/// This starts replacing the local dia show directory with the top-level files of
		/// strSourceDirectory. Files whose names begin with a digit get an "S_" prefix.
		/// </summary>
		public void DiaShowDownload(
			string strSourceDirectory
			)
		{
			m_strDirectoryDiaShowDownloadAsync = strSourceDirectory;
			m_clDiaShowDownloadAsync =
				new Thread(
						new ThreadStart(
							DiaShowDownloadAsync
						));
			m_clDiaShowDownloadAsync.Start();
		}

		/// <summary>
		/// This starts copying the local dia show recursively into strDestinationDirectory, which
		/// is deleted and recreated first.
		/// </summary>
		public void DiaShowUpload(
			string strDestinationDirectory
			)
		{
			m_strDirectoryDiaShowUploadAsync = strDestinationDirectory;
			m_clDiaShowUploadAsync =
				new Thread(
					new ThreadStart(
						DiaShowUploadAsync
					));
			m_clDiaShowUploadAsync.Start();
		}

		// not thread safe
		private void CommissioningDataDownloadAsync()
		{
			// In the thread entry points boIsAsyncCall is true, so failures become
			// OnExceptionOccured events, because no caller exists on this thread to receive a
			// thrown exception.
			CommissioningDataDownload(m_strDirectoryCommissioningDataDownloadAsync, true);
		}

		// not thread safe
		private void CommissioningDataUploadAsync()
		{
			CommissioningDataUpload(m_strDirectoryCommissioningDataUploadAsync, true);
		}

		// not thread safe
		private void DiaShowDownloadAsync()
		{
			DiaShowDownload(m_strDirectoryDiaShowDownloadAsync, true);
		}

		// not thread safe
		private void DiaShowUploadAsync()
		{
			DiaShowUpload(m_strDirectoryDiaShowUploadAsync, true);
		}

		// not thread safe
		private void CommissioningDataDownload(
			string strSourceDirectory
			, bool boIsAsyncCall
		)
		{
			// This replaces the commissioning data with the source content and updates the
			// update-required flags. The order matters: the hash table of the current data is
			// written and parked at m_strFileHashTableOld before anything is overwritten; then the
			// data is copied or unzipped, bringing the source's hashtable.xml along; then the two
			// tables are compared. Only after that are the flags persisted and system information
			// regenerated. Progress runs from 1 through the timer to 100.
			uint	dwNumberOfTicksBegin;
			try
			{
				// Everything inside, the finally block included, runs under the lock, so the
				// completed event is raised before another job can start.
				lock(m_clCommissionerAccessLock)
				{
					try
					{
						m_clLogFile.WriteLine(
							"-------------------------------------------------"
							, LogCategory.Internal);
						m_clLogFile.WriteLine(
							this.ToString()+".CommissioningDataDownload()"
							, LogCategory.Internal);
				
						dwNumberOfTicksBegin = (uint)Environment.TickCount;

						// A plain download needs the source's hashtable.xml because it becomes the
						// "new" table of the comparison. A zipped download skips this check, and
						// its new table is whatever hashtable.xml the archive extracts into the
						// data directory.
						if(System.IO.Directory.Exists(strSourceDirectory))
						{
							string strHashTable
								= Path.Combine(strSourceDirectory
								, m_cstrFileNameHashTable);
							if(!m_boDataZipped
								&& !System.IO.File.Exists(strHashTable))
							{
								throw new CommissioningException(
									"Source hash table file does not exist: "
									+ strHashTable);
							}
						}
						else
						{
							throw new CommissioningException(
								"Source directory does not exist: "
								+ strSourceDirectory);
						}
				
						// Reporting 1 before the estimate makes the timer armed by the estimate
						// count on from this value.
						CommissioningDataIndicateProgress(cbProgressValueMin);
						DirectoryInfo clSourceDirectoryInfo = new DirectoryInfo(strSourceDirectory);
						// For a download the destination is always the local commissioning data
						// directory.
						DirectoryInfo clDestinationDirectoryInfo = new DirectoryInfo(m_strDirectoryCommissioningData);
						TimeSpan stRunTimeEstimated;
						// Besides returning the estimate, this call starts the commissioning data
						// progress timer.
						if(m_boDataZipped)
						{
							stRunTimeEstimated = stEstimateRunTime(
								clSourceDirectoryInfo
								, clDestinationDirectoryInfo
								, KindOfJob.ZippedDownload);
						}
						else
						{
							stRunTimeEstimated = stEstimateRunTime(
								clSourceDirectoryInfo
								, clDestinationDirectoryInfo
								, KindOfJob.CommissioningDataDownload);
						}

						// This writes the hash table of only xs, msp and tables_e.hex in the
						// current data into the data directory itself, as the "before" state.
						CreateHashTable(m_strDirectoryCommissioningData, ContentFilter.FilterUpdateRelevantOnly);
						string	strFileNameHashTable3d = Path.Combine(m_strDirectoryCommissioningData, m_cstrFileNameHashTable);

						// The table is copied aside because the copy or unzip below can overwrite
						// hashtable.xml in the data directory with the incoming one.
						File.Copy(strFileNameHashTable3d, m_strFileHashTableOld, true);

						if(m_boDataZipped)
						{
							// Disk space is checked before the copy or unzip starts, so a shortage
							// aborts the job before existing data is deleted or overwritten.
							VerifyDiskSpace(
								clSourceDirectoryInfo
								, clDestinationDirectoryInfo
								, KindOfJob.ZippedDownload);
							// Passing true redirects the dia, font and alarm entries to the flash
							// card base.
							UnzipData(
								clSourceDirectoryInfo
								, clDestinationDirectoryInfo
								, true);
						}
						else
						{
							VerifyDiskSpace(
								clSourceDirectoryInfo
								, clDestinationDirectoryInfo
								, KindOfJob.CommissioningDataDownload);
							// The arguments mean: redirect dia, font and alarm; copy recursively;
							// add no "S_" prefix.
							CopyData(
								clSourceDirectoryInfo
								, clDestinationDirectoryInfo
								, true, true, false);
						}

						// This path now holds the hash table that came with the data. If the
						// incoming archive carries no hashtable.xml, it still holds the table
						// written above, and the comparison flags nothing.
						string	strFileHashTableSource = strFileNameHashTable3d;
						CompareHashTables(m_strFileHashTableOld, strFileHashTableSource);

						// This persists any flags the comparison has just set.
						PersistenceWrite();

						uint	dwNumberOfTicksEnd = (uint)Environment.TickCount;

						// The timer is stopped before GetSystemInformation so the commissioning
						// progress does not advance while info.xml is rebuilt. The call is
						// synchronous, so its failure lands in the catch below.
						CommissioningDataProgressAutoTriggerStop();
						GetSystemInformation(false);
						CommissioningDataIndicateProgress(cbProgressValueMax);

						// The elapsed milliseconds come from the unsigned TickCount difference and
						// are scaled to TimeSpan ticks. For example, 9200 ms gives 92000000 ticks,
						// logged as "0 minute(s) 09 second(s) 200 millisecond(s)".
						TimeSpan	stRunTimeActual
							= new TimeSpan((long)((dwNumberOfTicksEnd
												- dwNumberOfTicksBegin)
										* m_cdwTimeSpanTicks1ms));
								
						m_clLogFile.WriteLine(
							"estimated:   "
							+ stRunTimeEstimated.Minutes.ToString("D1")
							+ " minute(s) "
							+ stRunTimeEstimated.Seconds.ToString("D2")
							+ " second(s) "
							+ stRunTimeEstimated.Milliseconds.ToString("D3")
							+ " millisecond(s)"
							, LogCategory.Internal);
						m_clLogFile.WriteLine(
							"job done in: "
							+ stRunTimeActual.Minutes.ToString("D1")
							+ " minute(s) "
							+ stRunTimeActual.Seconds.ToString("D2")
							+ " second(s) "
							+ stRunTimeActual.Milliseconds.ToString("D3")
							+ " millisecond(s)"
							, LogCategory.Internal);
					}
					catch(Exception clException)
					{
						// Async callers receive the wrapped exception as an event. Sync callers
						// receive it thrown, after the finally block has run.
						string strText = "Downloading commissioning data failed.";
						if(boIsAsyncCall)
							ExceptionOccured(new CommissioningException(strText, clException));
						else throw new CommissioningException(strText, clException);
					}
					finally
					{
						// This runs on success and on failure: the parked old hash table is
						// removed and the completed event fires, which also stops the timer.
						if(System.IO.File.Exists(m_strFileHashTableOld))
							FileManager.Delete(new FileInfo(m_strFileHashTableOld), true, true);
						CommissioningDataCompleted();
					}
				}
			}
			finally
			{}
		}

		// not thread safe
		private void CommissioningDataUpload(
			string strDestinationDirectory
			, bool boIsAsyncCall
		)
		{
			// This writes the commissioning data to strDestinationDirectory after deleting and
			// recreating it. Plain mode copies the data recursively, then the alarm and font
			// files, then the dia show through a nested DiaShowUpload, and finally writes a full
			// hash table into the destination. Zip mode first writes a full hash table into the
			// local data directory, so the table ends up inside Config.zip.
			uint	dwNumberOfTicksBegin;
			try
			{
				lock(m_clCommissionerAccessLock)
				{
					try
					{
						m_clLogFile.WriteLine(
							"-------------------------------------------------"
							, LogCategory.Internal);
						m_clLogFile.WriteLine(
							this.ToString()+".CommissioningDataUpload()"
							, LogCategory.Internal);
						
						dwNumberOfTicksBegin = (uint)Environment.TickCount;

						// Unlike the download, this requires the destination to exist beforehand,
						// even though it is deleted and recreated below.
						if(!System.IO.Directory.Exists(strDestinationDirectory))
						{
							throw new CommissioningException(
								"Destination directory does not exist: "
								+ strDestinationDirectory);
						}
				
						CommissioningDataIndicateProgress(cbProgressValueMin);
						DirectoryInfo clSourceDirectoryInfo = new DirectoryInfo(m_strDirectoryCommissioningData);
						DirectoryInfo clDestinationDirectoryInfo = new DirectoryInfo(strDestinationDirectory);
						TimeSpan stRunTimeEstimated;
						if(m_boZipData)
						{
							stRunTimeEstimated = stEstimateRunTime(
								clSourceDirectoryInfo
								, clDestinationDirectoryInfo
								, KindOfJob.ZippedUpload);
						}
						else
						{
							stRunTimeEstimated = stEstimateRunTime(
								clSourceDirectoryInfo
								, clDestinationDirectoryInfo
								, KindOfJob.CommissioningDataUpload);
						}

						// Everything previously in the destination is removed here.
						if(clDestinationDirectoryInfo.Exists)
							FileManager.Delete(clDestinationDirectoryInfo, true, true);
						clDestinationDirectoryInfo.Create();

						uint dwNumberOfTicksPrepare1 = (uint)Environment.TickCount;
				
						// The commissioning timer is paused while system information is
						// regenerated, so that time is not shown as upload progress. It is then
						// resumed with the interval set by the estimate.
						CommissioningDataProgressAutoTriggerStop();
						GetSystemInformation(false);
						CommissioningDataProgressAutoTriggerStart();

						uint dwNumberOfTicksPrepare2 = (uint)Environment.TickCount;

						if(m_boZipData)
						{
							VerifyDiskSpace(
								clSourceDirectoryInfo
								, clDestinationDirectoryInfo
								, KindOfJob.ZippedUpload);
							// The hash table is written into the source before zipping, so
							// Config.zip carries the table a later download compares against.
							CreateHashTable(clSourceDirectoryInfo.FullName);
							// Passing true adds the dia show directory to the archive when it has
							// top-level files.
							ZipData(
								clSourceDirectoryInfo
								, clDestinationDirectoryInfo
								, true);
						}
						else
						{
							VerifyDiskSpace(
								clSourceDirectoryInfo
								, clDestinationDirectoryInfo
								, KindOfJob.CommissioningDataUpload);
							// This is a recursive copy of the data directory, without redirection
							// and without prefix.
							CopyData(
								clSourceDirectoryInfo
								, clDestinationDirectoryInfo
								, false, true, false);
							DirectoryInfo clDiretoryInfoDestinationAlarm
								= new DirectoryInfo(Path.Combine(
								clDestinationDirectoryInfo.FullName,
								m_cstrDirectoryNameAlarm));
							// The copy is non-recursive, so the files of the alarm directory are
							// copied and its subdirectories are only created empty at the
							// destination. The font copy below works the same way.
							CopyData(
								new DirectoryInfo(m_strDirectoryAlarm),
								clDiretoryInfoDestinationAlarm,
								false, false, false);
							DirectoryInfo clDiretoryInfoDestinationFont
								= new DirectoryInfo(Path.Combine(
								clDestinationDirectoryInfo.FullName,
								m_cstrDirectoryNameFont));
							CopyData(
								new DirectoryInfo(m_strDirectoryFont),
								clDiretoryInfoDestinationFont,
								false, false, false);
						}

						uint dwNumberOfTicksPrepare3 = (uint)Environment.TickCount;

						// The timer is paused during the nested dia upload, which drives its own
						// dia show progress channel and raises OnDiaShowCompleted.
						CommissioningDataProgressAutoTriggerStop();

						// The dia show is copied separately only in plain mode, and only when its
						// directory holds top-level files; in zip mode ZipData has already
						// included it.
						if((m_strDirectoryDiaShow != null)
							&& !m_boZipData
							&& Directory.GetFiles(m_strDirectoryDiaShow).Length > 0)
						{
						    string strDirectoryDestinationDiaShow =
						        Path.Combine(
						            strDestinationDirectory,
						            m_cstrDirectoryNameDiaShow);
						    if(!Directory.Exists(strDirectoryDestinationDiaShow))
						    {
						        Directory.CreateDirectory(
							        strDirectoryDestinationDiaShow);
						    }
							// This nested call is synchronous. It takes the already held lock
							// again, deletes and recreates the dia directory just created, and on
							// failure throws into this method's catch.
							DiaShowUpload(strDirectoryDestinationDiaShow, false);
						}

						// The timer is resumed for the final hash table step.
						CommissioningDataProgressAutoTriggerStart();
						
						uint dwNumberOfTicksPostpare1 = (uint)Environment.TickCount;

						// The hash table of the destination covers everything copied there,
						// including the alarm, font and dia subdirectories, but skips
						// hashtable.xml files.
						if(!m_boZipData)
							CreateHashTable(strDestinationDirectory);

						CommissioningDataProgressAutoTriggerStop();
						CommissioningDataIndicateProgress(cbProgressValueMax);

						uint dwNumberOfTicksPostpare2 = (uint)Environment.TickCount;

						// The measured time adds up only three spans: begin to Prepare1 (checks,
						// estimate, destination reset), Prepare2 to Prepare3 (disk check and copy
						// or zip), and Postpare1 to Postpare2 (final hash table). System
						// information and the dia upload are left out; for example, 300 + 4000 +
						// 500 ms give 4.8 s.
						TimeSpan	stRunTimeActual
							= new TimeSpan((long)(
								(dwNumberOfTicksPrepare1
									- dwNumberOfTicksBegin
								+ dwNumberOfTicksPrepare3
									- dwNumberOfTicksPrepare2
								+ dwNumberOfTicksPostpare2
									- dwNumberOfTicksPostpare1
								) * m_cdwTimeSpanTicks1ms));
								
						m_clLogFile.WriteLine(
							"estimated:   "
							+ stRunTimeEstimated.Minutes.ToString("D1")
							+ " minute(s) "
							+ stRunTimeEstimated.Seconds.ToString("D2")
							+ " second(s) "
							+ stRunTimeEstimated.Milliseconds.ToString("D3")
							+ " millisecond(s)"
							, LogCategory.Internal);
						m_clLogFile.WriteLine(
							"job done in: "
							+ stRunTimeActual.Minutes.ToString("D1")
							+ " minute(s) "
							+ stRunTimeActual.Seconds.ToString("D2")
							+ " second(s) "
							+ stRunTimeActual.Milliseconds.ToString("D3")
							+ " millisecond(s)"
							, LogCategory.Internal);
					}
					catch(Exception clException)
					{
						string strText = "Uploading commissioning data failed.";
						if(boIsAsyncCall)
							ExceptionOccured(new CommissioningException(strText, clException));
						else throw new CommissioningException(strText, clException);
					}
					finally
					{
						// The completion event fires on success or failure and stops the
						// commissioning timer.
						CommissioningDataCompleted();
					}
				}
			}
			finally
			{}
		}

		// not thread safe
		private void DiaShowDownload(
			string strSourceDirectory
			, bool boIsAsyncCall
		)
		{
			// This replaces the local dia show directory with the source's content. The
			// destination is deleted and recreated before copying, so a failure part way through
			// leaves an incomplete dia show behind.
			uint	dwNumberOfTicksBegin;
			try
			{
				lock(m_clCommissionerAccessLock)
				{
					try
					{
						m_clLogFile.WriteLine(
							"-------------------------------------------------"
							, LogCategory.Internal);
						m_clLogFile.WriteLine(
							this.ToString()+".DiaShowDownload()"
							, LogCategory.Internal);
						dwNumberOfTicksBegin = (uint)Environment.TickCount;

						if(m_strDirectoryDiaShow == null)
						{
							throw new CommissioningException(
								"Invalid operation. Dia show is disabled.");
						}
						if(!System.IO.Directory.Exists(strSourceDirectory))
						{
							throw new CommissioningException(
								"Source directory does not exist: " + strSourceDirectory);
						}
				
						DiaShowIndicateProgress(cbProgressValueMin);
						DirectoryInfo clSourceDirectoryInfo = new DirectoryInfo(strSourceDirectory);
						DirectoryInfo clDestinationDirectoryInfo = new DirectoryInfo(m_strDirectoryDiaShow);
						TimeSpan	stRunTimeEstimated = stEstimateRunTime(
							clSourceDirectoryInfo
							, clDestinationDirectoryInfo
							, KindOfJob.DiaShowDownload);

						if(clDestinationDirectoryInfo.Exists)
							FileManager.Delete(clDestinationDirectoryInfo, true, true);
						clDestinationDirectoryInfo.Create();

						VerifyDiskSpace(
							clSourceDirectoryInfo
							, clDestinationDirectoryInfo
							, KindOfJob.DiaShowDownload);
						// Only the top level is filled and the prefix is applied: subdirectories
						// are created empty, and a file whose name starts with a digit is stored
						// as "S_" plus the name, so 01.jpg becomes S_01.jpg.
						CopyData(
							clSourceDirectoryInfo
							, clDestinationDirectoryInfo
							, false, false, true);

						DiaShowProgressAutoTriggerStop();
						DiaShowIndicateProgress(cbProgressValueMax);

						uint	dwNumberOfTicksEnd = (uint)Environment.TickCount;

						TimeSpan	stRunTimeActual
							= new TimeSpan((long)((dwNumberOfTicksEnd
												- dwNumberOfTicksBegin)
										* m_cdwTimeSpanTicks1ms));
								
						m_clLogFile.WriteLine(
							"estimated:   "
							+ stRunTimeEstimated.Minutes.ToString("D1")
							+ " minute(s) "
							+ stRunTimeEstimated.Seconds.ToString("D2")
							+ " second(s) "
							+ stRunTimeEstimated.Milliseconds.ToString("D3")
							+ " millisecond(s)"
							, LogCategory.Internal);
						m_clLogFile.WriteLine(
							"job done in: "
							+ stRunTimeActual.Minutes.ToString("D1")
							+ " minute(s) "
							+ stRunTimeActual.Seconds.ToString("D2")
							+ " second(s) "
							+ stRunTimeActual.Milliseconds.ToString("D3")
							+ " millisecond(s)"
							, LogCategory.Internal);
					}
					catch(Exception clException)
					{
						string strText = "Downloading dia show failed.";
						if(boIsAsyncCall)
							ExceptionOccured(new CommissioningException(strText, clException));
						else throw new CommissioningException(strText, clException);
					}
					finally
					{
						DiaShowCompleted();
					}
				}
			}
			finally
			{}
		}

		// not thread safe
		private void DiaShowUpload(
			string strDestinationDirectory
			, bool boIsAsyncCall
		)
		{
			// This copies the local dia show recursively into the destination without a prefix,
			// after emptying the destination. Files renamed with "S_" on download keep that name.
			uint	dwNumberOfTicksBegin;
			try
			{
				lock(m_clCommissionerAccessLock)
				{
					try
					{
						m_clLogFile.WriteLine(
							"-------------------------------------------------"
							, LogCategory.Internal);
						m_clLogFile.WriteLine(
							this.ToString()+".DiaShowUpload()"
							, LogCategory.Internal);

						dwNumberOfTicksBegin = (uint)Environment.TickCount;

						if(m_strDirectoryDiaShow == null)
						{
							throw new CommissioningException(
								"Invalid operation. Dia show is disabled.");
						}
						if(!System.IO.Directory.Exists(strDestinationDirectory))
						{
							throw new CommissioningException(
								"Destination directory does not exist: " + strDestinationDirectory);
						}
				
						DiaShowIndicateProgress(cbProgressValueMin);
						DirectoryInfo clSourceDirectoryInfo = new DirectoryInfo(m_strDirectoryDiaShow);
						DirectoryInfo clDestinationDirectoryInfo = new DirectoryInfo(strDestinationDirectory);
						TimeSpan	stRunTimeEstimated = stEstimateRunTime(
							clSourceDirectoryInfo
							, clDestinationDirectoryInfo
							, KindOfJob.DiaShowUpload);

						if(clDestinationDirectoryInfo.Exists)
							FileManager.Delete(clDestinationDirectoryInfo, true, true);
						clDestinationDirectoryInfo.Create();

						VerifyDiskSpace(
							clSourceDirectoryInfo
							, clDestinationDirectoryInfo
							, KindOfJob.DiaShowUpload);
						CopyData(
							clSourceDirectoryInfo
							, clDestinationDirectoryInfo
							, false, true, false);

						DiaShowProgressAutoTriggerStop();
						DiaShowIndicateProgress(cbProgressValueMax);

						uint	dwNumberOfTicksEnd = (uint)Environment.TickCount;

						TimeSpan	stRunTimeActual
							= new TimeSpan((long)((dwNumberOfTicksEnd
												- dwNumberOfTicksBegin)
										* m_cdwTimeSpanTicks1ms));
								
						m_clLogFile.WriteLine(
							"estimated:   "
							+ stRunTimeEstimated.Minutes.ToString("D1")
							+ " minute(s) "
							+ stRunTimeEstimated.Seconds.ToString("D2")
							+ " second(s) "
							+ stRunTimeEstimated.Milliseconds.ToString("D3")
							+ " millisecond(s)"
							, LogCategory.Internal);
						m_clLogFile.WriteLine(
							"job done in: "
							+ stRunTimeActual.Minutes.ToString("D1")
							+ " minute(s) "
							+ stRunTimeActual.Seconds.ToString("D2")
							+ " second(s) "
							+ stRunTimeActual.Milliseconds.ToString("D3")
							+ " millisecond(s)"
							, LogCategory.Internal);
					}
					catch(Exception clException)
					{
						string strText = "Uploading dia show failed.";
						if(boIsAsyncCall)
							ExceptionOccured(new CommissioningException(strText, clException));
						else throw new CommissioningException(strText, clException);
					}
					finally
					{
						DiaShowCompleted();
					}
				}
			}
			finally
			{}
		}

		/// <summary>
		/// This returns an estimated run time built from directory overhead, per-file and per-KB
		/// costs, a fixed part and a settle time, with weights that depend on the job kind. When
		/// the estimate is positive it also arms the progress timer of that job's channel. Source
		/// and destination may be null only for KindOfJob.SystemInformation, which skips all file
		/// counting.
		/// </summary>
		private TimeSpan stEstimateRunTime(
			DirectoryInfo clSourceDirectory
			, DirectoryInfo clDestinationDirectory
			, KindOfJob clKindOfJob
			)
		{
			try
			{
				TimeSpan	stRunTimeCalcDirOverhead = new TimeSpan(0); // const overhead time
				TimeSpan	stRunTimeCalcShowFiles = new TimeSpan(0); // number of dia files * number of items
				TimeSpan	stRunTimeCalcFileSize = new TimeSpan(0); // KB * number of items
				TimeSpan	stRunTimeCalcSettle = new TimeSpan(0); // time to settle file system before estimation

				// Old entries are counted in the destination. New entries and their size, in
				// truncated KB of 1024 bytes, are counted in the source.
				uint	dwNumberOfOldEntrys = 0;
				uint	dwNumberOfNewEntrys = 0;
				uint	dwSizeOfNewEntrysInKB = 0;
				if(clKindOfJob != KindOfJob.SystemInformation)
				{
					dwNumberOfOldEntrys = DiskSpace.dwGetNumberOfFiles(clDestinationDirectory);
					dwNumberOfNewEntrys = DiskSpace.dwGetNumberOfFiles(clSourceDirectory);
					dwSizeOfNewEntrysInKB = (uint)(DiskSpace.qwGetSizeDirectory(clSourceDirectory) / 1024);
				}

				switch(clKindOfJob)
				{
					// A download costs 2 ms per existing destination file, 50 ms per new non-dia
					// file plus 4 ms per KB of the whole source, and a 5 s settle time. A source
					// dia subdirectory adds 8 ms per current local dia file and 20 ms per new dia
					// file plus 40 ms per dia KB. Without dia, 100 old files, 40 new files and 500
					// KB give 200 + 2000 + 2000 + 5000 ms = 9.2 s.
					case KindOfJob.CommissioningDataDownload:
						TimeSpan	stRunTimeCalcShowFilesRemove = new TimeSpan(0);
						TimeSpan	stRunTimeCalcFileSizeRemove = new TimeSpan(0);

						uint	dwNumberOfOldEntrysRemove = 0;
						uint	dwNumberOfNewEntrysNoDiaShow = 0;
						uint	dwSizeOfNewEntrysInKBRemove;

						if(m_strDirectoryDiaShow != null)
						{
							FileSystemInfo[] aclSourceInfos = clSourceDirectory.GetFileSystemInfos();
							foreach(FileSystemInfo clSourceInfo in aclSourceInfos)
							{
								// The match ignores case, and the cast treats an entry named dia
								// as a directory.
								if(clSourceInfo.Name.ToLower() == m_cstrDirectoryNameDiaShow)
								{
									dwNumberOfOldEntrysRemove = DiskSpace.dwGetNumberOfFiles(
										new DirectoryInfo(m_strDirectoryDiaShow));
									dwNumberOfNewEntrysNoDiaShow = DiskSpace.dwGetNumberOfFiles(
										(DirectoryInfo)clSourceInfo);
									dwSizeOfNewEntrysInKBRemove = (uint)(DiskSpace.qwGetSizeDirectory(
										(DirectoryInfo)clSourceInfo) / 1024);
									stRunTimeCalcShowFilesRemove = new TimeSpan(dwNumberOfOldEntrysRemove
										* TimeSpan.TicksPerMillisecond * 8);
									stRunTimeCalcFileSizeRemove = new TimeSpan(
										dwNumberOfNewEntrysNoDiaShow
										* TimeSpan.TicksPerMillisecond * 20
										+ dwSizeOfNewEntrysInKBRemove
										* TimeSpan.TicksPerMillisecond * 40 );
								}
							}
						}

						stRunTimeCalcDirOverhead = new TimeSpan(dwNumberOfOldEntrys
							* TimeSpan.TicksPerMillisecond * 2 ); // const per file

						stRunTimeCalcShowFiles = new TimeSpan(
							(dwNumberOfNewEntrys - dwNumberOfNewEntrysNoDiaShow)* TimeSpan.TicksPerMillisecond 
							* 50 + dwSizeOfNewEntrysInKB
							* TimeSpan.TicksPerMillisecond * 4 );


						stRunTimeCalcSettle = TimeSpan.FromSeconds(5); // s

						stRunTimeCalcDirOverhead = stRunTimeCalcDirOverhead + stRunTimeCalcShowFilesRemove;
						stRunTimeCalcShowFiles = stRunTimeCalcShowFiles + stRunTimeCalcFileSizeRemove;

						break;
					// An upload adds the alarm and font file counts and KB to the source figures,
					// then costs 8 ms per existing destination file, 50 ms per file, 4 ms per KB
					// and a 2 s settle time. For example, 10 old files, 60 files and 1000 KB give
					// 80 + 3000 + 4000 + 2000 = 9080 ms.
					case KindOfJob.CommissioningDataUpload:
						uint	dwNumberNoDiaFontAlarm = DiskSpace.dwGetNumberOfFiles(new DirectoryInfo(m_strDirectoryAlarm));
						uint	dwSizeOfNewEntrysInKBNoDiaFontAlarm = (uint)(DiskSpace.qwGetSizeDirectory(new DirectoryInfo(m_strDirectoryAlarm)) / 1024);
						dwNumberOfNewEntrys += dwNumberNoDiaFontAlarm;
						dwSizeOfNewEntrysInKB += dwSizeOfNewEntrysInKBNoDiaFontAlarm;
						dwNumberNoDiaFontAlarm = DiskSpace.dwGetNumberOfFiles(new DirectoryInfo(m_strDirectoryFont));
						dwSizeOfNewEntrysInKBNoDiaFontAlarm = (uint)(DiskSpace.qwGetSizeDirectory(new DirectoryInfo(m_strDirectoryFont)) / 1024);
						dwNumberOfNewEntrys += dwNumberNoDiaFontAlarm;
						dwSizeOfNewEntrysInKB += dwSizeOfNewEntrysInKBNoDiaFontAlarm;

						stRunTimeCalcSettle = TimeSpan.FromSeconds(2); // s
						stRunTimeCalcDirOverhead = new TimeSpan(dwNumberOfOldEntrys
							* TimeSpan.TicksPerMillisecond * 8); // const per file
						stRunTimeCalcShowFiles = new TimeSpan(
							(dwNumberOfNewEntrys)* TimeSpan.TicksPerMillisecond 
							* 50 + dwSizeOfNewEntrysInKB
							* TimeSpan.TicksPerMillisecond * 4 );

						break;
					// A zip upload costs 200 ms per file and 12 ms per KB, for the data directory
					// and again for the top-level file counts and total sizes of dia, alarm and
					// font, with no overhead or settle time. For example, 20 data files of 300 KB
					// plus 5 extra files of 100 KB give 4000 + 3600 + 1000 + 1200 = 9800 ms.
					case KindOfJob.ZippedUpload:
						DirectoryInfo clSourceDirectoryInfoDia = new DirectoryInfo(m_strDirectoryDiaShow);
						DirectoryInfo clSourceDirectoryInfoAlarm = new DirectoryInfo(m_strDirectoryAlarm);
						DirectoryInfo clSourceDirectoryInfoFont = new DirectoryInfo(m_strDirectoryFont);

						FileInfo[] aclSourceFileInfosDia = clSourceDirectoryInfoDia.GetFiles();
						FileInfo[] aclSourceFileInfosAlarm = clSourceDirectoryInfoAlarm.GetFiles();
						FileInfo[] aclSourceFileInfosFont = clSourceDirectoryInfoFont.GetFiles();

						uint	dwNumberOfFilesNoDataDia = (uint)(aclSourceFileInfosDia.Length
							+ aclSourceFileInfosAlarm.Length + aclSourceFileInfosFont.Length);
						uint	dwSizeOfNewEntrysInKBNoData = (uint)(DiskSpace.qwGetSizeDirectory(
							clSourceDirectoryInfoDia) / 1024);
						dwSizeOfNewEntrysInKBNoData += (uint)(DiskSpace.qwGetSizeDirectory(
							clSourceDirectoryInfoAlarm) / 1024);
						dwSizeOfNewEntrysInKBNoData += (uint)(DiskSpace.qwGetSizeDirectory(
							clSourceDirectoryInfoFont) / 1024);

						stRunTimeCalcSettle = new TimeSpan(0);
						stRunTimeCalcDirOverhead = new TimeSpan(0);
						stRunTimeCalcShowFiles = new TimeSpan(
							dwNumberOfNewEntrys * TimeSpan.TicksPerMillisecond * 200
							+ dwSizeOfNewEntrysInKB * TimeSpan.TicksPerMillisecond * 12
							+ dwNumberOfFilesNoDataDia * TimeSpan.TicksPerMillisecond * 200
							+ dwSizeOfNewEntrysInKBNoData * TimeSpan.TicksPerMillisecond * 12
							);
						break;
					// A zip download takes its counts and sizes from Config.zip rather than from
					// the source directory, with KB computed as uncompressed bytes divided by
					// 1000. An "xs/" directory entry in the archive raises the settle time from
					// 50000000 ticks (5 s) to 200000000 ticks (20 s). The cost is 2 ms per
					// existing destination file, 6 ms per archive entry and 40 ms per KB.
					case KindOfJob.ZippedDownload:
						string strZipFileName3d = Path.Combine(clSourceDirectory.FullName, "Config.zip");
						using(ZipFile clZipFile3d = ZipFile.Read(strZipFileName3d))
						{
							ulong qwTotalUncompressedSize = 0;
							foreach (ZipEntry clZipEntry3d in clZipFile3d)
							{
								qwTotalUncompressedSize += (ulong)clZipEntry3d.UncompressedSize;
							}
							dwSizeOfNewEntrysInKB = (uint)(qwTotalUncompressedSize / 1000);
							dwNumberOfNewEntrys = (uint)clZipFile3d.Count;

							if(clZipFile3d.EntryFileNames.Contains("xs/"))
							{
								stRunTimeCalcSettle = new TimeSpan(200000000);
							}
							else
							{
								stRunTimeCalcSettle = new TimeSpan(50000000);
							}
						}
						stRunTimeCalcDirOverhead = new TimeSpan(dwNumberOfOldEntrys
							* TimeSpan.TicksPerMillisecond * 2 );
						stRunTimeCalcShowFiles = new TimeSpan(
							dwNumberOfNewEntrys
							* TimeSpan.TicksPerMillisecond * 6 +
							dwSizeOfNewEntrysInKB
							* TimeSpan.TicksPerMillisecond * 40 );

						break;
					// Dia jobs cost a 4 ms settle time, 8 ms per existing destination file, 50 ms
					// per file and 4 ms per KB.
					case KindOfJob.DiaShowDownload:
					case KindOfJob.DiaShowUpload:

						stRunTimeCalcSettle = TimeSpan.FromMilliseconds(4); // ms
						stRunTimeCalcDirOverhead = new TimeSpan(
							dwNumberOfOldEntrys * TimeSpan.TicksPerMillisecond 
							* 8 );
						stRunTimeCalcShowFiles = new TimeSpan(
							dwNumberOfNewEntrys * TimeSpan.TicksPerMillisecond 
							* 50 +
							dwSizeOfNewEntrysInKB
							* TimeSpan.TicksPerMillisecond * 4 );
						break;
					// System information uses a fixed 60 s plus 2 ms, that is 60.002 s, which
					// ProgressAutoTriggerStart turns into 25 steps of 4, each about 2.4 s apart.
					case KindOfJob.SystemInformation:
						stRunTimeCalcSettle = TimeSpan.FromMilliseconds(2); // ms
						stRunTimeCalcFileSize = TimeSpan.FromSeconds(60); // s
						break;
					default:
						throw new CommissioningException("Unknown kind of job: "
							+ clKindOfJob);
				}

				TimeSpan stFileSystemOperationTimeEstimated = stRunTimeCalcDirOverhead
					+ stRunTimeCalcShowFiles + stRunTimeCalcFileSize +
					stRunTimeCalcSettle;

		        // A zero estimate arms no timer, since ProgressAutoTriggerStart throws on a zero
		        // run time.
		        if(stFileSystemOperationTimeEstimated.Ticks > 0)
					ProgressAutoTriggerStart(
						stFileSystemOperationTimeEstimated, clKindOfJob);

				return stFileSystemOperationTimeEstimated;
			}
			catch(Exception clException)
			{
				string strText = "Estimating run time failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This splits the estimated run time into timer steps: under 10 s one step per second,
		/// under 30 s one per 2 s, under 60 s one per 3 s, and otherwise 25 equal steps. The step
		/// size is 100 divided by the step count, at least 1. For example, 9.2 s gives 9 steps of
		/// 11, 45 s gives 15 steps of 6, and 0.5 s gives 0 steps and therefore a single step of
		/// 100.
		/// </summary>
		private void ProgressAutoTriggerStart(
			TimeSpan stRunTime
			, KindOfJob clKindOfJob
			)
		{
			try
			{
				if(stRunTime.Ticks == 0)
					throw new CommissioningException(
						"Run time is not valid: "
						+ stRunTime.Ticks);

		        TimeSpan stInterval
					= new TimeSpan(0);
		        byte bStepSize = cbProgressValueReset;
		        byte bNumberOfSteps = cbProgressValueReset;

        		if(stRunTime.Ticks < (TimeSpan.TicksPerSecond * 10))
        		{
            		stInterval
						= new TimeSpan(1 * TimeSpan.TicksPerSecond);
          			// Integer division truncates, so the step counts stay small enough for a byte:
          			// at most 9, 14 and 19 steps in the three short ranges.
          			bNumberOfSteps = (byte)(
				  		stRunTime.Ticks
				  		/ stInterval.Ticks);
        		}
        		else if(stRunTime.Ticks < (TimeSpan.TicksPerSecond * 30))
        		{
            		stInterval
						= new TimeSpan(2 * TimeSpan.TicksPerSecond);
          			bNumberOfSteps = (byte)(
				  		stRunTime.Ticks
				  		/ stInterval.Ticks);
        		}
        		else if(stRunTime.Ticks < (TimeSpan.TicksPerSecond * 60))
        		{
            		stInterval
						= new TimeSpan(3 * TimeSpan.TicksPerSecond);
          			bNumberOfSteps = (byte)(
				  		stRunTime.Ticks
				  		/ stInterval.Ticks);
        		}
				else
				{
					// For long jobs the interval grows with the estimate; for example, 120 s gives
					// 4.8 s per step.
					bNumberOfSteps = 25;
					stInterval = new TimeSpan(
						stRunTime.Ticks
						/ (long)bNumberOfSteps);
				}

        		if(bNumberOfSteps > cbProgressValueReset)
        		{
					bStepSize = (byte)(
						(cbProgressValueMax - cbProgressValueReset)
						/ bNumberOfSteps);
					// A step of at least 1 makes every timer tick advance the value.
					if(bStepSize == cbProgressValueReset)
						bStepSize = 1;
        		}
        		else
        		{
					bStepSize 
						= cbProgressValueMax
						- cbProgressValueReset;
        		}

				// The zip kinds share the commissioning data channel. Interval and step are stored
				// before the timer is armed because the callback reads them.
				switch(clKindOfJob)
				{
					case KindOfJob.CommissioningDataDownload:
					case KindOfJob.CommissioningDataUpload:
					case KindOfJob.ZippedDownload:
					case KindOfJob.ZippedUpload:
						m_bCommissioningDataProgressStepSize = bStepSize;
						m_stCommissioningDataProgressAutoTriggerInterval = stInterval;
						CommissioningDataProgressAutoTriggerStart();
						break;
					case KindOfJob.DiaShowDownload:
					case KindOfJob.DiaShowUpload:
						m_bDiaShowProgressStepSize = bStepSize;
						m_stDiaShowProgressAutoTriggerInterval = stInterval;
						DiaShowProgressAutoTriggerStart();
						break;
					case KindOfJob.SystemInformation:
						m_bSystemInformationProgressStepSize = bStepSize;
						m_stSystemInformationProgressAutoTriggerInterval = stInterval;
						SystemInformationProgressAutoTriggerStart();
						break;
					default:
						throw new CommissioningException("Unknown kind of job: "
							+ clKindOfJob);
				}
			}
			catch(Exception clException)
			{
				string strText = "Starting progress auto trigger failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This arms a single shot after the stored interval, truncated to whole milliseconds. With
		/// a period of Timeout.Infinite the timer does not repeat by itself, and the callback
		/// re-arms it.
		/// </summary>
		private void CommissioningDataProgressAutoTriggerStart()
		{
			try
			{
				m_clCommissioningDataProgressAutoTriggerTimer.Change(
					(int)m_stCommissioningDataProgressAutoTriggerInterval.TotalMilliseconds
					, Timeout.Infinite);
			}
			catch(Exception clException)
			{
				string strText = "Starting commissioning data progress auto trigger failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This disarms the timer by setting both due time and period to Timeout.Infinite.
		/// </summary>
		private void CommissioningDataProgressAutoTriggerStop()
		{
			try
			{
				m_clCommissioningDataProgressAutoTriggerTimer.Change(
					Timeout.Infinite
					, Timeout.Infinite);
			}
			catch(Exception clException)
			{
				string strText = "Stopping commissioning data progress auto trigger failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This timer callback runs on a thread-pool thread. It adds the step to the last reported
		/// value, caps the result at 100 and re-arms the timer until 100 is reached. Value and step
		/// are each at most 100, so their byte sum stays within 200 and cannot wrap; for example,
		/// value 89 with step 11 gives 100 and the timer stays off.
		/// </summary>
		private void OnCommissioningDataProgressAutoTrigger(object clDummyObject)
		{
			try
			{
				byte bNewValue = m_bCommissioningDataProgressValue;
				bNewValue += m_bCommissioningDataProgressStepSize;
				if(bNewValue >= cbProgressValueMax)
				{
					bNewValue = cbProgressValueMax;
				}
				CommissioningDataIndicateProgress(bNewValue);
				if(bNewValue < cbProgressValueMax)
				{
					CommissioningDataProgressAutoTriggerStart();
				}
			}
			catch(Exception clException)
			{
				string strText = "Commissioning data progress auto trigger failed.";
				// The error is reported as an event because no caller exists on the timer thread.
				ExceptionOccured(new CommissioningException(strText, clException));
			}
		}

		private void DiaShowProgressAutoTriggerStart()
		{
			try
			{
				m_clDiaShowProgressAutoTriggerTimer.Change(
					(int)m_stDiaShowProgressAutoTriggerInterval.TotalMilliseconds
					, Timeout.Infinite);
			}
			catch(Exception clException)
			{
				string strText = "Starting dia show progress auto trigger failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		private void DiaShowProgressAutoTriggerStop()
		{
			try
			{
				m_clDiaShowProgressAutoTriggerTimer.Change(
					Timeout.Infinite
					, Timeout.Infinite);
			}
			catch(Exception clException)
			{
				string strText = "Stopping dia show progress auto trigger failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This steps the dia show channel the same way, from the value last stored by
		/// DiaShowIndicateProgress.
		/// </summary>
		private void OnDiaShowProgressAutoTrigger(object clDummyObject)
		{
			try
			{
				byte bNewValue = m_bDiaShowProgressValue;
				bNewValue += m_bDiaShowProgressStepSize;
				if(bNewValue >= cbProgressValueMax)
				{
					bNewValue = cbProgressValueMax;
				}
				DiaShowIndicateProgress(bNewValue);
				if(bNewValue < cbProgressValueMax)
				{
					DiaShowProgressAutoTriggerStart();
				}
			}
			catch(Exception clException)
			{
				string strText = "Dia show progress auto trigger failed.";
				ExceptionOccured(new CommissioningException(strText, clException));
			}
		}

		private void SystemInformationProgressAutoTriggerStart()
		{
			try
			{
				m_clSystemInformationProgressAutoTriggerTimer.Change(
					(int)m_stSystemInformationProgressAutoTriggerInterval.TotalMilliseconds
					, Timeout.Infinite);
			}
			catch(Exception clException)
			{
				string strText = "Starting system information progress auto trigger failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		private void SystemInformationProgressAutoTriggerStop()
		{
			try
			{
				m_clSystemInformationProgressAutoTriggerTimer.Change(
					Timeout.Infinite
					, Timeout.Infinite);
			}
			catch(Exception clException)
			{
				string strText = "Stopping system information progress auto trigger failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This steps the system information channel; with the 60.002 s estimate it reports 5, 9,
		/// 13 and so on after a start value of 1.
		/// </summary>
		private void OnSystemInformationProgressAutoTrigger(object clDummyObject)
		{
			try
			{
				byte bNewValue = m_bSystemInformationProgressValue;
				bNewValue += m_bSystemInformationProgressStepSize;
				if(bNewValue >= cbProgressValueMax)
				{
					bNewValue = cbProgressValueMax;
				}
				SystemInformationIndicateProgress(bNewValue);
				if(bNewValue < cbProgressValueMax)
				{
					SystemInformationProgressAutoTriggerStart();
				}
			}
			catch(Exception clException)
			{
				string strText = "System information progress auto trigger failed.";
				ExceptionOccured(new CommissioningException(strText, clException));
			}
		}

		/// <summary>
		/// This throws a CommissioningException naming the missing byte count and the volume when
		/// the destination cannot take the data, and otherwise returns normally. When
		/// DiskSpace.boHasEnoughSpaceOnDisk reports too little space, it falls back to comparing
		/// the required bytes with the on-disk size the destination directory currently uses, and
		/// fails only if the requirement exceeds that as well.
		/// </summary>
		private void VerifyDiskSpace(
			DirectoryInfo clSourceDirectory
			, DirectoryInfo clDestinationDirectory
			, KindOfJob clKindOfJob
			)
		{
			try
			{
				ulong qwRequiredDiskSpaceInBytes = 0;

				switch(clKindOfJob)
				{
					case KindOfJob.CommissioningDataDownload:
						FileSystemInfo[]	aclSourceInfos = clSourceDirectory.GetFileSystemInfos();
						List<FileSystemInfo>	clSourceInfosDataOnly = new List<FileSystemInfo>();
						List<FileSystemInfo>	clSourceInfosExtraDataOnly = new List<FileSystemInfo>();
						FileSystemInfo[]	aclSourceInfosDataOnly = null;
						FileSystemInfo[]	aclSourceInfosExtraDataOnly = null;
						DirectoryInfo		clDiretoryInfoDestinationData
							= clDestinationDirectory;
						DirectoryInfo	clDiretoryInfoDestinationExtraData
							= new DirectoryInfo(m_strBaseDirectoryOnFlashCard);

						// Source entries named dia, font or alarm, in any case, are checked
						// against the flash card and everything else against the data directory,
						// matching where CopyData redirects them.
						foreach(FileSystemInfo clSourceInfo in aclSourceInfos)
						{
							string strFileSystemInfoName = clSourceInfo.Name.ToLower();
							if((strFileSystemInfoName == m_cstrDirectoryNameDiaShow)
								|| (strFileSystemInfoName == m_cstrDirectoryNameFont)
								|| (strFileSystemInfoName == m_cstrDirectoryNameAlarm))
							{
								clSourceInfosExtraDataOnly.Add(clSourceInfo);
							}
							else
							{
								clSourceInfosDataOnly.Add(clSourceInfo);
							}
						}

						aclSourceInfosDataOnly = clSourceInfosDataOnly.ToArray();
						if(!DiskSpace.boHasEnoughSpaceOnDisk(
							aclSourceInfosDataOnly
							, clDiretoryInfoDestinationData
							, out qwRequiredDiskSpaceInBytes))
						{
						    ulong qwFreeDiskSpaceInBytes =
								DiskSpace.qwGetSizeOnDiskDirectory(
									clDiretoryInfoDestinationData);
							// For example, 5,000,000 bytes required against 3,000,000 used gives
							// "Missing space: 2,000,000 Bytes"; the N0 format uses the current
							// culture's group separator.
							if(qwRequiredDiskSpaceInBytes > qwFreeDiskSpaceInBytes)
							{
							    ulong qwMissingSpaceInBytes =
									qwRequiredDiskSpaceInBytes
									- qwFreeDiskSpaceInBytes;
								throw new CommissioningException(
									"Out of memory. Missing space: "
									+ qwMissingSpaceInBytes.ToString("N0")
									+ " Bytes on volume: "
									+ clDiretoryInfoDestinationData.FullName);
							}
						}

						aclSourceInfosExtraDataOnly = clSourceInfosExtraDataOnly.ToArray();
						if(!DiskSpace.boHasEnoughSpaceOnDisk(
							aclSourceInfosExtraDataOnly
							, clDiretoryInfoDestinationExtraData
							, out qwRequiredDiskSpaceInBytes))
						{
							// For the flash card part, the fallback adds up the on-disk sizes of
							// the local dia, alarm and font directories.
							ulong	qwFreeDiskSpaceInBytes = DiskSpace.qwGetSizeOnDiskDirectory(new DirectoryInfo(m_strDirectoryDiaShow));
							qwFreeDiskSpaceInBytes += DiskSpace.qwGetSizeOnDiskDirectory(new DirectoryInfo(m_strDirectoryAlarm));
							qwFreeDiskSpaceInBytes += DiskSpace.qwGetSizeOnDiskDirectory(new DirectoryInfo(m_strDirectoryFont));
							if(qwRequiredDiskSpaceInBytes > qwFreeDiskSpaceInBytes)
							{
							    ulong qwMissingSpaceInBytes =
									qwRequiredDiskSpaceInBytes
									- qwFreeDiskSpaceInBytes;
								throw new CommissioningException(
									"Out of memory. Missing space: "
									+ qwMissingSpaceInBytes.ToString("N0")
									+ " Bytes on volume: "
									+ clDiretoryInfoDestinationExtraData.FullName);
							}
						}

						break;

					case KindOfJob.CommissioningDataUpload:
					case KindOfJob.ZippedUpload:
						// Uploads pass the destination, dia, alarm and font directories as the
						// items to check and test them against the destination volume.
						List<FileSystemInfo>	clDestTotalItemList = new List<FileSystemInfo>();
						FileSystemInfo[]	aclDestTotalItems = null;

						clDestTotalItemList.Add(clDestinationDirectory);
						if(m_strDirectoryDiaShow != null)
							clDestTotalItemList.Add(new DirectoryInfo(
						            m_strDirectoryDiaShow));
						clDestTotalItemList.Add(new DirectoryInfo(
						    m_strDirectoryAlarm));
						clDestTotalItemList.Add(new DirectoryInfo(
						    m_strDirectoryFont));

						aclDestTotalItems = clDestTotalItemList.ToArray();
						if(!DiskSpace.boHasEnoughSpaceOnDisk(
							aclDestTotalItems
							, clDestinationDirectory
							, out qwRequiredDiskSpaceInBytes))
						{
						    ulong qwFreeDiskSpaceInBytes =
								DiskSpace.qwGetSizeOnDiskDirectory(
									clDestinationDirectory);
							if(qwRequiredDiskSpaceInBytes > qwFreeDiskSpaceInBytes)
							{
							    ulong qwMissingSpaceInBytes =
									qwRequiredDiskSpaceInBytes
									- qwFreeDiskSpaceInBytes;
								throw new CommissioningException(
									"Out of memory. Missing space: "
									+ qwMissingSpaceInBytes.ToString("N0")
									+ " Bytes on volume: "
									+ clDestinationDirectory.FullName);
							}
						}
						break;
					case KindOfJob.DiaShowDownload:
					case KindOfJob.DiaShowUpload:
						// Dia jobs check the whole source directory against the destination.
						if(!DiskSpace.boHasEnoughSpaceOnDisk(
							clSourceDirectory
							, clDestinationDirectory
							, out qwRequiredDiskSpaceInBytes))
						{
						    ulong qwFreeDiskSpaceInBytes =
								DiskSpace.qwGetSizeOnDiskDirectory(
									clDestinationDirectory);
							if(qwRequiredDiskSpaceInBytes > qwFreeDiskSpaceInBytes)
							{
							    ulong qwMissingSpaceInBytes =
									qwRequiredDiskSpaceInBytes
									- qwFreeDiskSpaceInBytes;
								throw new CommissioningException(
									"Out of memory. Missing space: "
									+ qwMissingSpaceInBytes.ToString("N0")
									+ " Bytes on volume: "
									+ clDestinationDirectory.FullName);
							}
						}
						break;
					// A zip download works on uncompressed sizes from Config.zip. Entries whose
					// name contains "alarm/", "dia/" or "font/" anywhere count for the flash card
					// and the rest for the data directory. From each sum the bytes already used by
					// the directories being replaced are subtracted, and the remainder is compared
					// with the free space in KB times 1000.
					case KindOfJob.ZippedDownload:
						string strZipFileName = Path.Combine(clSourceDirectory.FullName, "Config.zip");
						using(ZipFile clZipFile = ZipFile.Read(strZipFileName))
						{
							long	qwTotalUncompressedSize = 0;
							long	qwTotalNoDataSize = 0;
							foreach (ZipEntry clZipEntry in clZipFile)
							{
								string	strFilename = clZipEntry.FileName;
								if(strFilename.IndexOf(m_cstrDirectoryNameAlarm
									+ '/', 0) > -1
									|| strFilename.IndexOf(m_cstrDirectoryNameDiaShow
									+ '/', 0) > -1
									|| strFilename.IndexOf(m_cstrDirectoryNameFont
									+ '/', 0) > -1)
								{
									qwTotalNoDataSize += clZipEntry.UncompressedSize;
								}
								else qwTotalUncompressedSize += clZipEntry.UncompressedSize;
							}
							// For example, 8,000,000 data bytes in the archive, 3,000,000 already
							// in the data directory and 4,000 KB free give 5,000,000 - 4,000,000 =
							// 1,000,000 missing bytes.
							long	qwDiskSpaceUsedCommissionData = (long)(
								DiskSpace.qwGetSizeDirectory(new DirectoryInfo(
								m_strDirectoryCommissioningData)));
							qwTotalUncompressedSize = qwTotalUncompressedSize - qwDiskSpaceUsedCommissionData;

							long	qwDiskSpaceUsedAlarm = (long)(
								DiskSpace.qwGetSizeDirectory(new DirectoryInfo(
								m_strDirectoryAlarm)));
							qwTotalNoDataSize = qwTotalNoDataSize - qwDiskSpaceUsedAlarm;

							long	qwDiskSpaceUsedDia = (long)(
								DiskSpace.qwGetSizeDirectory(new DirectoryInfo(
								m_strDirectoryDiaShow)));
							qwTotalNoDataSize = qwTotalNoDataSize - qwDiskSpaceUsedDia;

							long	qwDiskSpaceUsedFont = (long)(
								DiskSpace.qwGetSizeDirectory(new DirectoryInfo(
								m_strDirectoryFont)));
							qwTotalNoDataSize = qwTotalNoDataSize - qwDiskSpaceUsedFont;

							DiskSpaceInfo clDiskSpaceCommissionData = 
								DiskSpace.clGetDiskSpaceInfo(
								new DirectoryInfo(m_strDirectoryCommissioningData));

							// in Byte
							long dwSizeDifferenceData = 
								qwTotalUncompressedSize 
								- (long)clDiskSpaceCommissionData.dGetFreeSpaceInKiloBytes() 
								* 1000;
							
							// A zero or negative difference passes. A large existing data set can
							// make the requirement negative.
							if (dwSizeDifferenceData > 0)
							{
								throw new CommissioningException(
								"Out of memory. Missing space: " + 
									dwSizeDifferenceData.ToString("N0")
									+ " Bytes on volume: "  
									+ m_strDirectoryCommissioningData);
							}

							DiskSpaceInfo clDiskSpaceFlashCardData = 
								DiskSpace.clGetDiskSpaceInfo(
								new DirectoryInfo(m_strBaseDirectoryOnFlashCard));

							dwSizeDifferenceData = qwTotalNoDataSize 
								- (long)clDiskSpaceFlashCardData
								.dGetFreeSpaceInKiloBytes() 
								* 1000;
							
							if (dwSizeDifferenceData > 0)
							{
								throw new CommissioningException(
									"Out of memory. Missing space: " + 
									dwSizeDifferenceData.ToString("N0") +
									" Bytes on volume: "  + 
									m_strBaseDirectoryOnFlashCard);
							}
						}
						break;
					default:
						throw new CommissioningException(
							"Unknown kind of job: "
							+ clKindOfJob);
				}
			}
			catch(Exception clException)
			{
				string strText = "Verifying disk space failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		#endregion

		#region Tables check methods

		/// <summary>
		/// This public synchronous variant writes hashtable.xml with all entries of the
		/// commissioning data directory. Because of the lock, it waits for any running job to
		/// finish.
		/// </summary>
		public void CreateHashTable()
		{
			CreateHashTable(m_strDirectoryCommissioningData);
		}

		private void CreateHashTable(
			string strDirectory)
		{
			CreateHashTable(strDirectory, ContentFilter.All);
		}

		/// <summary>
		/// This builds the hash table document in memory and saves it indented to hashtable.xml
		/// inside strDirectory, replacing any existing one. The writer creates the file before the
		/// directory is walked, and DirectoryToXml skips files named hashtable.xml, so the table
		/// never contains its own hash.
		/// </summary>
		private void CreateHashTable(
			string strDirectory
			, ContentFilter enContentFilter)
		{
			try
			{
				lock(m_clCommissionerAccessLock)
				{
					try
					{
						m_clLogFile.WriteLine(
							this.ToString()+".CreateHashTable()"
							, LogCategory.Internal);
					
						string strHashTablePath = Path.Combine(strDirectory, m_cstrFileNameHashTable);
						// new UTF8Encoding() without arguments writes the file without a byte
						// order mark.
						using(XmlTextWriter XMLNodeMerge = new XmlTextWriter(strHashTablePath, new UTF8Encoding())) 
						{
							XmlDocument XmlDocumentTarget	= new XmlDocument();
							XmlElement	clTargetRoot		= null;

							clTargetRoot = XmlDocumentTarget.CreateElement(m_cstrXmlElementNameHashTable);
							XmlDocumentTarget.AppendChild(clTargetRoot);
							clTargetRoot.SetAttribute(
								m_cstrXmlFormatVersionAttributeName, 
								m_cstrXmlFormatVersionHashTable);
						
							XmlDeclaration declaration4 = XmlDocumentTarget.CreateXmlDeclaration(
								m_cstrXmlXmlDeclarationVersion, null, null);
							// The declaration and comments are inserted before the root so they
							// precede it in the saved file.
							XmlDocumentTarget.InsertBefore(declaration4, clTargetRoot);

							XmlComment comment;
							comment = XmlDocumentTarget.CreateComment(
								"Hash table of directory entries.");
							XmlDocumentTarget.InsertBefore(comment, clTargetRoot);
							comment = XmlDocumentTarget.CreateComment(
								"For each file in directory, there is stored a hash code generated with MD5 algorithm.");
							XmlDocumentTarget.InsertBefore(comment, clTargetRoot);
							comment = XmlDocumentTarget.CreateComment(
								"File generated: " + DateTime.Now.ToString());
							XmlDocumentTarget.InsertBefore(comment, clTargetRoot);

							DirectoryToXml(new DirectoryInfo(strDirectory)
								, enContentFilter
								, clTargetRoot
								, XmlDocumentTarget);

							try
							{
								XMLNodeMerge.Formatting
									= Formatting.Indented;
									XmlDocumentTarget.Save(XMLNodeMerge);
							}
							catch(XmlException clXmlException)
							{
								string strText = "XML is not well formed.";
								throw new CommissioningException(strText, clXmlException);
							}
						}
					}
					catch(Exception clException)
					{
						string strText = "Creating hash table failed.";
						throw new CommissioningException(strText, clException);
					}
				}
			}
			finally
			{}
		}

		/// <summary>
		/// This reads both hash tables and builds file-to-hash maps for
		/// xs/programfiles/applicationxscale, msp and tables_e.hex. It sets an update flag when the
		/// new map for a part is non-empty and differs from the old one. Flags are never cleared
		/// here, and a part missing from the new table leaves its flag untouched.
		/// </summary>
		private void CompareHashTables(
			string strFileHashTableOld
			, string strFileHashTableNew
			)
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".CompareHashTables()"
					, LogCategory.Internal);
				
				Dictionary<string, string>	clContentFirmwareXscaleOld = new Dictionary<string, string>();
				Dictionary<string, string>	clContentFirmwareMspOld = new Dictionary<string, string>();
				Dictionary<string, string>	clContentTablesOld = new Dictionary<string, string>();
				Dictionary<string, string>	clContentFirmwareXscaleNew = new Dictionary<string, string>();
				Dictionary<string, string>	clContentFirmwareMspNew = new Dictionary<string, string>();
				Dictionary<string, string>	clContentTablesNew = new Dictionary<string, string>();
				
				// get old data

				try
				{
					XmlDocument		XmlDocument = new XmlDocument();
					// A null XmlResolver stops the loader from resolving external references such
					// as a DTD.
					XmlDocument.XmlResolver = null;
					try
					{
						XmlDocument.Load(strFileHashTableOld);
					}
					catch(XmlException clXmlException)
					{
						string strText = "XML is not well formed.";
						throw new CommissioningException(strText, clXmlException);
					}

					XmlElement		clElementHashTable = XmlDocument.DocumentElement;
						
					if(clElementHashTable == null)
						throw new CommissioningException("Root element does not exist.");

					if(clElementHashTable.Name != m_cstrXmlElementNameHashTable)
						throw new CommissioningException("Element not found: "
							+ m_cstrXmlElementNameHashTable);

					// Both documents need a hashtable root whose version attribute is exactly 1.0.
					if(clElementHashTable.HasAttribute(m_cstrXmlFormatVersionAttributeName))
					{
						string strHashTableVersion
							= clElementHashTable.GetAttribute(
								m_cstrXmlFormatVersionAttributeName);
						if(strHashTableVersion != m_cstrXmlFormatVersionHashTable)
							throw new CommissioningException(
								"Incompatible data format version: "
								+ strHashTableVersion);
					}
					else
					{
						throw new CommissioningException(
							"Attribute not found: "
							+ m_cstrXmlFormatVersionAttributeName);
					}

					// GetElementsByTagName searches all descendants, so each name may occur at
					// most once in the whole table. Zero occurrences leave the map empty and more
					// than one throws. The xs path is followed level by level inside the previous
					// match.
					XmlNodeList clNodeListSoftware
						= clElementHashTable.GetElementsByTagName(
						m_cstrDirectoryNameFirmwareXscaleLevel00);
					if(clNodeListSoftware.Count == 1)
					{
						clNodeListSoftware
							= ((XmlElement)clNodeListSoftware[0])
							.GetElementsByTagName(
							m_cstrDirectoryNameFirmwareXscaleLevel01);
						if(clNodeListSoftware.Count == 1)
						{
							clNodeListSoftware
								= ((XmlElement)clNodeListSoftware[0])
								.GetElementsByTagName(
								m_cstrDirectoryNameFirmwareXscaleLevel02);
							if(clNodeListSoftware.Count == 1)
							{
								GetContent(clContentFirmwareXscaleOld, clNodeListSoftware[0]);
							}
							else if(clNodeListSoftware.Count > 1)
								throw new CommissioningException(
									"To many entries for element: " +
									m_cstrDirectoryNameFirmwareXscaleLevel02);
						}
						else if(clNodeListSoftware.Count > 1)
							throw new CommissioningException(
								"To many entries for element: " +
								m_cstrDirectoryNameFirmwareXscaleLevel01);
					}
					else if(clNodeListSoftware.Count > 1)
						throw new CommissioningException(
							"To many entries for element: " +
							m_cstrDirectoryNameFirmwareXscaleLevel00);

					clNodeListSoftware
						= clElementHashTable.GetElementsByTagName(
						m_cstrDirectoryNameFirmwareMsp);
					if(clNodeListSoftware.Count == 1)
					{
						GetContent(clContentFirmwareMspOld, clNodeListSoftware[0]);
					}
					else if(clNodeListSoftware.Count > 1)
						throw new CommissioningException("To many entries for element: " +
							m_cstrDirectoryNameFirmwareMsp);

					// tables_e.hex is a file element, so its map holds a single entry keyed by
					// that file name.
					clNodeListSoftware
						= clElementHashTable.GetElementsByTagName(
						m_cstrFileNameTables);
					if(clNodeListSoftware.Count == 1)
					{
						GetContent(clContentTablesOld, clNodeListSoftware[0]);
					}
					else if(clNodeListSoftware.Count > 1)
						throw new CommissioningException("To many entries for element: " +
							m_cstrFileNameTables);
				}
				catch(Exception clException)
				{
					string strText = "Evaluating old hash table failed.";
					throw new CommissioningException(strText, clException);
				}

				// get new data

				try
				{
					XmlDocument		XmlDocument = new XmlDocument();
					XmlDocument.XmlResolver = null;
					try
					{
						XmlDocument.Load(strFileHashTableNew);
					}
					catch(XmlException clXmlException)
					{
						string strText = "XML is not well formed.";
						throw new CommissioningException(strText, clXmlException);
					}

					XmlElement		clElementHashTable = XmlDocument.DocumentElement;
						
					if(clElementHashTable == null)
						throw new CommissioningException("Root element does not exist.");

					if(clElementHashTable.Name != m_cstrXmlElementNameHashTable)
						throw new CommissioningException("Element not found: "
							+ m_cstrXmlElementNameHashTable);

					if(clElementHashTable.HasAttribute(m_cstrXmlFormatVersionAttributeName))
					{
						string strHashTableVersion
							= clElementHashTable.GetAttribute(
								m_cstrXmlFormatVersionAttributeName);
						if(strHashTableVersion != m_cstrXmlFormatVersionHashTable)
							throw new CommissioningException(
								"Incompatible data format version: "
								+ strHashTableVersion);
					}
					else
					{
						throw new CommissioningException(
							"Attribute not found: "
							+ m_cstrXmlFormatVersionAttributeName);
					}

					XmlNodeList clNodeListSoftware
						= clElementHashTable.GetElementsByTagName(
						m_cstrDirectoryNameFirmwareXscaleLevel00);
					if(clNodeListSoftware.Count == 1)
					{
						clNodeListSoftware
							= ((XmlElement)clNodeListSoftware[0])
							.GetElementsByTagName(
							m_cstrDirectoryNameFirmwareXscaleLevel01);
						if(clNodeListSoftware.Count == 1)
						{
							clNodeListSoftware
								= ((XmlElement)clNodeListSoftware[0])
								.GetElementsByTagName(
								m_cstrDirectoryNameFirmwareXscaleLevel02);
							if(clNodeListSoftware.Count == 1)
							{
								GetContent(clContentFirmwareXscaleNew, clNodeListSoftware[0]);
							}
							else if(clNodeListSoftware.Count > 1)
								throw new CommissioningException(
									"To many entries for element: " +
									m_cstrDirectoryNameFirmwareXscaleLevel02);
						}
						else if(clNodeListSoftware.Count > 1)
							throw new CommissioningException(
								"To many entries for element: " +
								m_cstrDirectoryNameFirmwareXscaleLevel01);
					}
					else if(clNodeListSoftware.Count > 1)
						throw new CommissioningException(
							"To many entries for element: " +
							m_cstrDirectoryNameFirmwareXscaleLevel00);

					clNodeListSoftware
						= clElementHashTable.GetElementsByTagName(
						m_cstrDirectoryNameFirmwareMsp);
					if(clNodeListSoftware.Count == 1)
					{
						GetContent(clContentFirmwareMspNew, clNodeListSoftware[0]);
					}
					else if(clNodeListSoftware.Count > 1)
						throw new CommissioningException("To many entries for element: " +
							m_cstrDirectoryNameFirmwareMsp);

					clNodeListSoftware
						= clElementHashTable.GetElementsByTagName(
						m_cstrFileNameTables);
					if(clNodeListSoftware.Count == 1)
					{
						GetContent(clContentTablesNew, clNodeListSoftware[0]);
					}
					else if(clNodeListSoftware.Count > 1)
						throw new CommissioningException("To many entries for element: " +
							m_cstrFileNameTables);
				}
				catch(Exception clException)
				{
					string strText = "Evaluating new hash table failed.";
					throw new CommissioningException(strText, clException);
				}

				// compare contents

				if((clContentFirmwareXscaleNew.Count > 0)
					&& !boContentEquals(clContentFirmwareXscaleOld, clContentFirmwareXscaleNew))
					m_boUpdateFirmwareXscaleIsRequired = true;
				// For example, an old msp map {a.hex: hash A} and a new map {a.hex: hash B}
				// differ, so the msp flag becomes true. An empty old map against a non-empty new
				// one also counts as a difference.
				if((clContentFirmwareMspNew.Count > 0)
					&& !boContentEquals(clContentFirmwareMspOld, clContentFirmwareMspNew))
					m_boUpdateFirmwareMspIsRequired = true;
				if((clContentTablesNew.Count > 0)
					&& !boContentEquals(clContentTablesOld, clContentTablesNew))
					m_boUpdateTablesIsRequired = true;
			}
			catch(Exception clException)
			{
				string strText = "Comparing hash tables failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// Two maps are equal when they have the same key count and every key of X is in Y with an
		/// identical value; equal counts plus all X keys present imply identical key sets.
		/// GetContent lower-cases the values, so hex case does not matter.
		/// </summary>
		private bool boContentEquals(
			Dictionary<string, string> clContentX,
			Dictionary<string, string> clContentY
			)
		{
			try
			{
				if(clContentX.Count != clContentY.Count)
					return false;

				foreach(string strKey in clContentX.Keys)
				{
					if(clContentY.ContainsKey(strKey))
					{
						if(clContentX[strKey] != clContentY[strKey])
						{
							return false;
						}
					}
					else return false;
				}

				return true;
			}
			catch(Exception clException)
			{
				string strText = "Comparing content failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This walks the subtree depth first and adds one entry per leaf node: the key is the
		/// lower-cased name of the leaf's parent element, and the value is the leaf's lower-cased
		/// text. For a file element holding a hash text node, this maps file name to hash. Because
		/// keys are only file names, two files with the same name in different subdirectories of
		/// one part make Add fail with a duplicate-key exception.
		/// </summary>
		private void GetContent(
			Dictionary<string, string> clContent, XmlNode clXmlNode)
		{
			try
			{
				if(clXmlNode.HasChildNodes)
				{
					foreach(XmlNode clXmlSubNode in clXmlNode.ChildNodes)
					{
						GetContent(clContent, clXmlSubNode);
					}
				}
				else 
				{
					string	strKey = clXmlNode.ParentNode.Name.ToLower();
					string	strValue = clXmlNode.Value.ToLower();
				
					try
					{
						// Add throws ArgumentException for a duplicate key and
						// ArgumentNullException for a null key; both are rethrown with a message
						// naming the key or value.
						clContent.Add(strKey, strValue);
					}
					catch(ArgumentNullException clArgumentNullException)
					{
						string strText = "Key of dictionary was not initialized. Appropriate value: "
							+ strValue;
						throw new CommissioningException(strText, clArgumentNullException);
					}
					catch(ArgumentException clArgumentException)
					{
						string strText = "An element with the same key already exists in the dictionary: "
							+ strKey;
						throw new CommissioningException(strText, clArgumentException);
					}
				}
			}
			catch(Exception clException)
			{
				string strText = "Getting content failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This writes one element per directory entry under clRootElement, named after the
		/// lower-cased entry name. Directories become nested elements filled recursively, and files
		/// get their hash as text. The filter applies only at this level; subdirectories always use
		/// ContentFilter.All.
		/// </summary>
		private void DirectoryToXml(
			DirectoryInfo clDirectory
			, ContentFilter enContentFilter
			, XmlElement clRootElement
			, XmlDocument clDocument
			)
		{
			try
			{
				XmlElement	XMLNodeTarget = clRootElement;
				XmlElement	XMLNodeSub = null;
				FileSystemInfo[]	aclDirEntrys = clDirectory.GetFileSystemInfos();

				switch(enContentFilter)
				{
					case ContentFilter.FilterUpdateRelevantOnly:
						List<FileSystemInfo>	clDirEntryList = new List<FileSystemInfo>();
						foreach(FileSystemInfo clDirEntry in aclDirEntrys)
						{
							// "Update-relevant" means the xs and msp directories and the
							// tables_e.hex file at the top level, the same parts CompareHashTables
							// reads.
							if ((clDirEntry.Name.ToLower() == m_cstrDirectoryNameFirmwareXscaleLevel00)
								|| (clDirEntry.Name.ToLower() == m_cstrDirectoryNameFirmwareMsp)
								|| (clDirEntry.Name.ToLower() == m_cstrFileNameTables))
							{
								clDirEntryList.Add(clDirEntry);
							}
						}
						aclDirEntrys = clDirEntryList.ToArray();
						break;
					case ContentFilter.All:
						break;
					default:
						throw new CommissioningException(
							"Unkown content filter: "
							+ enContentFilter);
				}

				// Entries are sorted with ComparerDirectoryEntryAscending before they are written.
				Array.Sort(aclDirEntrys, new ComparerDirectoryEntryAscending());
				foreach(FileSystemInfo clDirEntry in aclDirEntrys)
				{
					// The type is compared exactly, because entries from GetFileSystemInfos are
					// either DirectoryInfo or FileInfo.
					if(clDirEntry.GetType() == typeof(DirectoryInfo))
					{
						DirectoryInfo clSubDirInfo = new DirectoryInfo(clDirEntry.FullName);
						XMLNodeSub = clDocument.CreateElement(clSubDirInfo.Name.ToLower());
						XMLNodeTarget.AppendChild(XMLNodeSub);
						DirectoryToXml(clSubDirInfo, ContentFilter.All, XMLNodeSub, clDocument);
					}
					else if(clDirEntry.GetType() == typeof(FileInfo))
					{
						FileInfo	clFileInfo = (FileInfo)clDirEntry;
						if(clFileInfo.Name.ToLower() == m_cstrFileNameHashTable)
							continue; // don't include

						// Each byte becomes two uppercase hex digits, so a 16-byte MD5 hash gives
						// 32 characters.
						byte[]	abHashCode = MD5HashCodeHandler.abGetHashCode(clFileInfo);
						string	strHashCode = "";
						foreach(byte bByte in abHashCode)
							strHashCode += bByte.ToString("X2");
		
						XMLNodeSub = clDocument.CreateElement(clFileInfo.Name.ToLower());
						XmlText	strNameFileText = clDocument.CreateTextNode(strHashCode);
						XMLNodeSub.AppendChild(strNameFileText);
						XMLNodeTarget.AppendChild(XMLNodeSub);
					}
					else
					{
						throw new CommissioningException(
							"Invalid directory entry type: "
							+ clDirEntry.GetType());
					}
				}
			}
			catch(Exception clException)
			{
				string strText = "Writing directory to XML failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		#endregion

		#region System information methods

		/// <summary>
		/// This starts the system information job on a new thread; the result arrives through
		/// OnSystemInformationCompleted.
		/// </summary>
		public void GetSystemInformation()
		{
			m_clGetSystemInformationAsync =
				new Thread(
					new ThreadStart(
						GetSystemInformationAsync
					));
			m_clGetSystemInformationAsync.Start();
		}

		private void GetSystemInformationAsync()
		{
			GetSystemInformation(true);		
		}

		/// <summary>
		/// This regenerates info.xml in the commissioning data directory and parses it back into
		/// the SystemInformation passed to the completed event. The read side expects exactly one
		/// hw, one msp and one xs element and converts each disk entry's free and total sizes to
		/// megabytes. Downloads and uploads also call it synchronously under the lock they already
		/// hold.
		/// </summary>
		private void GetSystemInformation(bool boIsAsyncCall)
		{
			SystemInformation clSystemInformation = new SystemInformation();
			uint	dwNumberOfTicksBegin;
			try
			{
				// When called from inside a job, this re-enters the lock the same thread already
				// holds.
				lock(m_clCommissionerAccessLock)
				{
					try
					{
						m_clLogFile.WriteLine(
							"-------------------------------------------------"
							, LogCategory.Internal);
						m_clLogFile.WriteLine(
							this.ToString()+".GetSystemInformation()"
							, LogCategory.Internal);

						dwNumberOfTicksBegin = (uint)Environment.TickCount;

						SystemInformationIndicateProgress(cbProgressValueMin);
						// This arms the system information timer with the fixed 60.002 s estimate.
						TimeSpan	stRunTimeEstimated
							= stEstimateRunTime(null, null, KindOfJob.SystemInformation);
						CreateSystemInformation();
						string	strFileInfo = Path.Combine(m_strDirectoryCommissioningData
							, m_cstrFileNameInfo);

						// CreateSystemInformation has just written this file and throws if it
						// cannot.
						if(System.IO.File.Exists(strFileInfo))
						{
							XmlDocument		XmlDocument = new XmlDocument();
							XmlDocument.XmlResolver = null;
							try
							{
								XmlDocument.Load(strFileInfo);
							}
							catch(XmlException clXmlException)
							{
								string strText = "XML is not well formed.";
								throw new CommissioningException(strText, clXmlException);
							}

							XmlElement		clElementInfo = XmlDocument.DocumentElement;
						
							if(clElementInfo == null)
								throw new CommissioningException("Root element does not exist.");

							if(clElementInfo.Name != m_cstrXmlElementNameInfo)
								throw new CommissioningException("Element not found: "
									+ m_cstrXmlElementNameInfo);

							if(clElementInfo.HasAttribute(m_cstrXmlFormatVersionAttributeName))
							{
								string strInfoVerion
									= clElementInfo.GetAttribute(
										m_cstrXmlFormatVersionAttributeName);
								if(strInfoVerion != m_cstrXmlFormatVersionInfo)
									throw new CommissioningException(
										"Incompatible data format version: "
										+ strInfoVerion);
							}
							else
							{
								throw new CommissioningException(
									"Attribute not found: "
									+ m_cstrXmlFormatVersionAttributeName);
							}

							XmlNodeList clNodeListSystemInformation
								= clElementInfo.GetElementsByTagName(
								m_cstrXmlElementNameHw);
							try
							{
								if(clNodeListSystemInformation.Count == 1)
								{
									XmlToDiskSpace(clNodeListSystemInformation[0], clSystemInformation);
								}
								else
								{
									if(clNodeListSystemInformation.Count > 1)
										throw new CommissioningException(
											"To many entries for element: " +
											clNodeListSystemInformation.Count);
									else throw new CommissioningException(
										"Element not found.");
								}
							}
							catch(Exception clException)
							{
								string strText = "Parsing node failed: "
									+ m_cstrXmlElementNameHw;
								throw new CommissioningException(strText, clException);
							}

							// The file stores sizes in bytes; here they are replaced by text such
							// as "1.0 MB".
							foreach(SystemInformation.HardwareEntry clHardwareEntry
								in clSystemInformation.clHardwareEntries)
							{
								clHardwareEntry.strSizeFree = 
									BytesToMegaBytes(clHardwareEntry.strSizeFree);
								clHardwareEntry.strSizeTotal =
									BytesToMegaBytes(clHardwareEntry.strSizeTotal);
							}

							// The search starts at the info root, so it finds the msp and xs
							// elements below sw.
							clNodeListSystemInformation
								= clElementInfo.GetElementsByTagName(
								m_cstrDirectoryNameFirmwareMsp);
							try
							{
								if(clNodeListSystemInformation.Count == 1)
								{
									XmlToVersionFirmware(clNodeListSystemInformation[0],
										clSystemInformation);
								}
								else
								{
									if(clNodeListSystemInformation.Count > 1)
										throw new CommissioningException(
											"To many entries for element: " +
											clNodeListSystemInformation.Count);
									else throw new CommissioningException(
										"Element not found.");
								}
							}
							catch(Exception clException)
							{
								string strText = "Parsing node failed: "
									+ m_cstrDirectoryNameFirmwareMsp;
								throw new CommissioningException(strText, clException);
							}

							clNodeListSystemInformation
								= clElementInfo.GetElementsByTagName(
								m_cstrDirectoryNameFirmwareXscaleLevel00);
							try
							{
								if(clNodeListSystemInformation.Count == 1)
								{
									XmlToVersionFirmware(clNodeListSystemInformation[0],
										clSystemInformation);
								}
								else
								{
									if(clNodeListSystemInformation.Count > 1)
										throw new CommissioningException(
											"To many entries for element: " +
											clNodeListSystemInformation.Count);
									else throw new CommissioningException(
										"Element not found.");
								}
							}
							catch(Exception clException)
							{
								string strText = "Parsing node failed: "
									+ m_cstrDirectoryNameFirmwareXscaleLevel00;
								throw new CommissioningException(strText, clException);
							}
						}
				
						SystemInformationProgressAutoTriggerStop();
						SystemInformationIndicateProgress(cbProgressValueMax);

						uint	dwNumberOfTicksEnd = (uint)Environment.TickCount;

						TimeSpan	stRunTimeActual
							= new TimeSpan((long)((dwNumberOfTicksEnd
												- dwNumberOfTicksBegin)
										* m_cdwTimeSpanTicks1ms));

						m_clLogFile.WriteLine(
							"estimated:   "
							+ stRunTimeEstimated.Minutes.ToString("D1")
							+ " minute(s) "
							+ stRunTimeEstimated.Seconds.ToString("D2")
							+ " second(s) "
							+ stRunTimeEstimated.Milliseconds.ToString("D3")
							+ " millisecond(s)"
							, LogCategory.Internal);
						m_clLogFile.WriteLine(
							"job done in: "
							+ stRunTimeActual.Minutes.ToString("D1")
							+ " minute(s) "
							+ stRunTimeActual.Seconds.ToString("D2")
							+ " second(s) "
							+ stRunTimeActual.Milliseconds.ToString("D3")
							+ " millisecond(s)"
							, LogCategory.Internal);
					}
					catch(Exception clException)
					{
						string strText = "Getting system information failed.";
						if(boIsAsyncCall)
							ExceptionOccured(new CommissioningException(strText, clException));
						else throw new CommissioningException(strText, clException);
					}
					finally
					{
						// The completed event fires even after a failure, with whatever entries
						// were parsed up to then.
						SystemInformationCompleted(clSystemInformation);
					}
				}
			}
			finally
			{}
		}

		/// <summary>
		/// This parses the string with the current culture and divides by 1024 * 1024, formatting
		/// with one decimal and group separators. For example, 1048576 gives "1.0 MB" and
		/// 5242880000 gives "5,000.0 MB" under an English culture.
		/// </summary>
		private string BytesToMegaBytes(string strSizeInBytes)
		{
			try
			{
				double	dSizeInBytes;
				try
				{
					dSizeInBytes = Double.Parse(strSizeInBytes);
				}
				catch(Exception clException)
				{
					string strText = "Invalid size in bytes:"
						+ strSizeInBytes;
					throw new CommissioningException(strText, clException);
				}
				double dSizeInMegaBytes = dSizeInBytes / (1024 * 1024); // xscale is using 1024 (Kil)
				string strSizeInMegaByte = (dSizeInMegaBytes.ToString("N1")) + " MB";
				return strSizeInMegaByte;
			}
			catch(Exception clException)
			{
				string strText = "Conversion BytesToMegaBytes() failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This expects one diskspace element and turns each child, such as harddisk or flashcard,
		/// into a HardwareEntry typed by the element name, using the text of its free and total
		/// elements; clustersize and freeforets are not read. A free or total element without text
		/// leaves FirstChild null, and the parse fails with a wrapped exception.
		/// </summary>
		private void XmlToDiskSpace(XmlNode clHardwareNode, SystemInformation clSystemInformation)
		{
			try
			{
				XmlNodeList	clInstances = ((XmlElement)clHardwareNode)
								.GetElementsByTagName(
									m_cstrXmlElementNameDiskSpace);
				XmlNode		clDiskSpaceRoot = null;
				try
				{
					if(clInstances.Count == 1)
					{
						clDiskSpaceRoot = clInstances[0];
					}
					else
					{
						if(clInstances.Count > 1)
							throw new CommissioningException(
								"To many entries for element: " +
								clInstances.Count);
						else throw new CommissioningException(
							"Element not found.");
					}
				}
				catch(Exception clException)
				{
					string strText = "Parsing node failed: "
						+ m_cstrXmlElementNameDiskSpace;
					throw new CommissioningException(strText, clException);
				}
				
				foreach(XmlNode clChildNode in clDiskSpaceRoot.ChildNodes)
				{
					SystemInformation.HardwareEntry clHardwareEntry
						= new SystemInformation.HardwareEntry();
					clHardwareEntry.strType = clChildNode.Name;

					clInstances = ((XmlElement)clChildNode)
									.GetElementsByTagName(
										m_cstrXmlElementNameSpaceFree);
					try
					{
						if(clInstances.Count == 1)
						{
							clHardwareEntry.strSizeFree = clInstances[0].FirstChild.Value;
						}
						else
						{
							if(clInstances.Count > 1)
								throw new CommissioningException(
									"To many entries for element: " +
									clInstances.Count);
							else throw new CommissioningException(
								"Element not found.");
						}
					}
					catch(Exception clException)
					{
						string strText = "Parsing node failed: "
							+ m_cstrXmlElementNameSpaceFree;
						throw new CommissioningException(strText, clException);
					}

					clInstances = ((XmlElement)clChildNode)
									.GetElementsByTagName(
										m_cstrXmlElementNameSpaceTotal);
					try
					{
						if(clInstances.Count == 1)
						{
							clHardwareEntry.strSizeTotal = clInstances[0].FirstChild.Value;
						}
						else
						{
							if(clInstances.Count > 1)
								throw new CommissioningException(
									"To many entries for element: " +
									clInstances.Count);
							else throw new CommissioningException(
								"Element not found.");
						}
					}
					catch(Exception clException)
					{
						string strText = "Parsing node failed: "
							+ m_cstrXmlElementNameSpaceTotal;
						throw new CommissioningException(strText, clException);
					}
					
					clSystemInformation.clHardwareEntries.Add(clHardwareEntry);
				}
			}
			catch(Exception clException)
			{
				string strText = "Parsing disk space from XML failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// Each child of the msp or xs element is a file element. Its module, version and date
		/// texts become a SoftwareEntry named after the element, appended after any entries already
		/// in the list, so msp entries come before xs entries. The hashcode element is not read.
		/// </summary>
		private void XmlToVersionFirmware(XmlNode clSoftwareNode,
			SystemInformation clSystemInformation)
		{
			try
			{
				foreach(XmlNode clChildNode in clSoftwareNode.ChildNodes)
				{
					SystemInformation.SoftwareEntry clSoftwareEntry
						= new SystemInformation.SoftwareEntry();
					clSoftwareEntry.strFile = clChildNode.Name;

					XmlNodeList	clInstances
						= ((XmlElement)clChildNode).GetElementsByTagName(m_cstrXmlElementNameModule);
					try
					{
						if(clInstances.Count == 1)
						{
							clSoftwareEntry.strModule = clInstances[0].FirstChild.Value;
						}
						else
						{
							if(clInstances.Count > 1)
								throw new CommissioningException(
									"To many entries for element: " +
									clInstances.Count);
							else throw new CommissioningException(
								"Element not found.");
						}
					}
					catch(Exception clException)
					{
						string strText = "Parsing node failed: "
							+ m_cstrXmlElementNameModule;
						throw new CommissioningException(strText, clException);
					}

					clInstances = ((XmlElement)clChildNode).GetElementsByTagName(
						m_cstrXmlElementNameVersion);
					try
					{
						if(clInstances.Count == 1)
						{
							clSoftwareEntry.strVersion = clInstances[0].FirstChild.Value;
						}
						else
						{
							if(clInstances.Count > 1)
								throw new CommissioningException(
									"To many entries for element: " +
									clInstances.Count);
							else throw new CommissioningException(
								"Element not found.");
						}
					}
					catch(Exception clException)
					{
						string strText = "Parsing node failed: "
							+ m_cstrXmlElementNameVersion;
						throw new CommissioningException(strText, clException);
					}

					clInstances = ((XmlElement)clChildNode).GetElementsByTagName(
						m_cstrXmlElementNameDate);
					try
					{
						if(clInstances.Count == 1)
						{
							clSoftwareEntry.strTimeStamp = clInstances[0].FirstChild.Value;
						}
						else
						{
							if(clInstances.Count > 1)
								throw new CommissioningException(
									"To many entries for element: " +
									clInstances.Count);
							else throw new CommissioningException(
								"Element not found.");
						}
					}
					catch(Exception clException)
					{
						string strText = "Parsing node failed: "
							+ m_cstrXmlElementNameDate;
						throw new CommissioningException(strText, clException);
					}

					clSystemInformation.clSoftwareEntries.Add(clSoftwareEntry);

				}
			}
			catch(Exception clException)
			{
				string strText = "Parsing firmware version from XML failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This writes info.xml, where hw holds the disk space figures and sw holds the msp
		/// firmware data followed by the xs data. Both firmware parts must be readable: a missing
		/// .hex file or xs directory makes the whole write fail.
		/// </summary>
		private void CreateSystemInformation()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".CreateSystemInformation()"
					, LogCategory.Internal);
				
				string strFileInfo = Path.Combine(m_strDirectoryCommissioningData
					, m_cstrFileNameInfo);

				using(XmlTextWriter XMLNodeMerge = new XmlTextWriter(strFileInfo, new UTF8Encoding())) 
				{
					XmlDocument	XmlDocumentTarget	= new XmlDocument();
					XmlElement	clTargetRoot		= null;

					clTargetRoot = XmlDocumentTarget.CreateElement(m_cstrXmlElementNameInfo);
					XmlDocumentTarget.AppendChild(clTargetRoot);
					clTargetRoot.SetAttribute(
						m_cstrXmlFormatVersionAttributeName, 
						m_cstrXmlFormatVersionInfo);
						
					XmlDeclaration declaration4 = XmlDocumentTarget.CreateXmlDeclaration(
						m_cstrXmlXmlDeclarationVersion, null, null);
					XmlDocumentTarget.InsertBefore(declaration4, clTargetRoot);

					XmlComment comment;
					comment = XmlDocumentTarget.CreateComment(
						"System information.");
					XmlDocumentTarget.InsertBefore(comment, clTargetRoot);
					comment = XmlDocumentTarget.CreateComment(
						"File generated: " + DateTime.Now.ToString());
					XmlDocumentTarget.InsertBefore(comment, clTargetRoot);

					XmlElement	clElementHardware = XmlDocumentTarget.CreateElement(
						m_cstrXmlElementNameHw);
					DiskSpaceToXml(clElementHardware, XmlDocumentTarget);
					clTargetRoot.AppendChild(clElementHardware);

					XmlElement	clElementSoftware = XmlDocumentTarget.CreateElement(
						m_cstrXmlElementNameSw);
					VersionFirmwareMspToXml(clElementSoftware, XmlDocumentTarget);
					VersionFirmwareXscaleToXml(clElementSoftware, XmlDocumentTarget);
					clTargetRoot.AppendChild(clElementSoftware);

					try
					{
						XMLNodeMerge.Formatting
							= Formatting.Indented;
					  	XmlDocumentTarget.Save(XMLNodeMerge);
					}
					catch(XmlException clXmlException)
					{
						string strText = "XML is not well formed.";
						throw new CommissioningException(strText, clXmlException);
					}
				}
			}
			catch(Exception clException)
			{
				string strText = "Creating system information failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This builds hw/diskspace with a harddisk entry measured on the commissioning data
		/// directory and a flashcard entry measured on the dia show directory. freeforets adds that
		/// directory's on-disk size to the free space; for example, 2,000,000 bytes free and
		/// 500,000 used give 2,500,000.
		/// </summary>
		private void DiskSpaceToXml(XmlElement clRootElement, XmlDocument clDocument)
		{
			try
			{
				XmlElement	clElement = clRootElement;
				XmlElement	clSubElement;
				XmlText		clText;

				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameDiskSpace);
				clElement.AppendChild(clSubElement);
				clElement = clSubElement;

				// harddisk
				clSubElement = clDocument.CreateElement(cstrXmlElementNameHardDisk);
				clElement.AppendChild(clSubElement);
				clElement = clSubElement;

				DirectoryInfo clHardDiskDirectoryInfo = new DirectoryInfo(m_strDirectoryCommissioningData);
				DiskSpaceInfo clHardDiskInfo = DiskSpace.clGetDiskSpaceInfo(clHardDiskDirectoryInfo);
				ulong qwByteUsedCommissionData = DiskSpace.qwGetSizeOnDiskDirectory(clHardDiskDirectoryInfo);

				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameSpaceClusterSize);
				clText = clDocument.CreateTextNode(clHardDiskInfo.dwGetClusterSizeInBytes().ToString());
				clSubElement.AppendChild(clText);
				clSubElement.SetAttribute(m_cstrXmlAttributeNameSpaceUnit,
					m_cstrXmlAttributeValueSpaceUnit);
				clElement.AppendChild(clSubElement);

				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameSpaceFreeForEts);
				clText = clDocument.CreateTextNode((clHardDiskInfo.qwGetFreeSpaceInBytes()
					+ qwByteUsedCommissionData).ToString());
				clSubElement.AppendChild(clText);
				clSubElement.SetAttribute(m_cstrXmlAttributeNameSpaceUnit,
					m_cstrXmlAttributeValueSpaceUnit);
				clElement.AppendChild(clSubElement);

				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameSpaceFree);
				clText = clDocument.CreateTextNode(clHardDiskInfo.qwGetFreeSpaceInBytes().ToString());
				clSubElement.AppendChild(clText);
				clSubElement.SetAttribute(m_cstrXmlAttributeNameSpaceUnit,
					m_cstrXmlAttributeValueSpaceUnit);
				clElement.AppendChild(clSubElement);

				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameSpaceTotal);
				clText = clDocument.CreateTextNode(clHardDiskInfo.qwGetTotalSpaceInBytes().ToString());
				clSubElement.AppendChild(clText);
				clSubElement.SetAttribute(m_cstrXmlAttributeNameSpaceUnit,
					m_cstrXmlAttributeValueSpaceUnit);
				clElement.AppendChild(clSubElement);

				// This moves back up from harddisk to diskspace so flashcard becomes its sibling.
				clElement = (XmlElement)(clElement.ParentNode);

				// flash card
				clSubElement = clDocument.CreateElement(cstrXmlElementNameFlashCard);
				clElement.AppendChild(clSubElement);
				clElement = clSubElement;

				DiskSpaceInfo clFlashCardInfo;
				ulong qwByteUsedDiaShow;
				if(m_strDirectoryDiaShow != null)
				{
					DirectoryInfo clFlashCardDirectoryInfo = new DirectoryInfo(m_strDirectoryDiaShow);
					clFlashCardInfo = DiskSpace.clGetDiskSpaceInfo(clFlashCardDirectoryInfo);
					qwByteUsedDiaShow = DiskSpace.qwGetSizeOnDiskDirectory(clFlashCardDirectoryInfo);
				}
				else
				{
					// Without a dia directory, the flash card figures are all written as zero.
					clFlashCardInfo = new DiskSpaceInfo("DummyDiskSpace", 0, 0, 0);
					qwByteUsedDiaShow = 0;
				}

				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameSpaceClusterSize);
				clText = clDocument.CreateTextNode(clFlashCardInfo.dwGetClusterSizeInBytes().ToString());
				clSubElement.AppendChild(clText);
				clSubElement.SetAttribute(m_cstrXmlAttributeNameSpaceUnit,
					m_cstrXmlAttributeValueSpaceUnit);
				clElement.AppendChild(clSubElement);

				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameSpaceFreeForEts);
				clText = clDocument.CreateTextNode((clFlashCardInfo.qwGetFreeSpaceInBytes() + qwByteUsedDiaShow).ToString());
				clSubElement.AppendChild(clText);
				clSubElement.SetAttribute(m_cstrXmlAttributeNameSpaceUnit,
					m_cstrXmlAttributeValueSpaceUnit);
				clElement.AppendChild(clSubElement);

				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameSpaceFree);
				clText = clDocument.CreateTextNode(clFlashCardInfo.qwGetFreeSpaceInBytes().ToString());
				clSubElement.AppendChild(clText);
				clSubElement.SetAttribute(m_cstrXmlAttributeNameSpaceUnit,
					m_cstrXmlAttributeValueSpaceUnit);
				clElement.AppendChild(clSubElement);

				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameSpaceTotal);
				clText = clDocument.CreateTextNode(clFlashCardInfo.qwGetTotalSpaceInBytes().ToString());
				clSubElement.AppendChild(clText);
				clSubElement.SetAttribute(m_cstrXmlAttributeNameSpaceUnit,
					m_cstrXmlAttributeValueSpaceUnit);
				clElement.AppendChild(clSubElement);
			}
			catch(Exception clException)
			{
				string strText = "Writing disk space to XML failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This writes sw/msp/&lt;hex file name&gt; with module, version, date and hashcode
		/// elements. The msp directory must hold exactly one .hex file. Version and date come from
		/// the data bytes of the hex records at addresses 0xFF50 to 0xFFDF; each byte becomes one
		/// character, and the resulting string is split at commas.
		/// </summary>
		private void VersionFirmwareMspToXml(XmlElement clRootElement, XmlDocument clDocument)
		{
			try
			{
				XmlElement	clElement = clRootElement;
				XmlElement	clSubElement;
				XmlText		clText;

				clSubElement = clDocument.CreateElement(m_cstrDirectoryNameFirmwareMsp);
				clElement.AppendChild(clSubElement);
				clElement = clSubElement;

				string strDirectoryMspFirmware = Path.Combine(m_strDirectoryCommissioningData
					, m_cstrDirectoryNameFirmwareMsp);
				DirectoryInfo clDirectoryInfo = new DirectoryInfo(strDirectoryMspFirmware);
				// The device's file system ignores case, so "TOUCH2.HEX" counts as a *.hex file.
				FileInfo[] aclFileInfos = Array.FindAll(clDirectoryInfo.GetFiles(), clFile => clFile.Extension.ToLower() == ".hex");
				if(aclFileInfos.Length != 1)
				{
					throw new CommissioningException(
						"To few or to many *.hex files in directory: "
						+ aclFileInfos.Length);
				}

				// The element is named after the lower-cased hex file name, which
				// XmlToVersionFirmware reads back as the file of the entry.
				clSubElement = clDocument.CreateElement(aclFileInfos[0].Name.ToLower());
				clElement.AppendChild(clSubElement);
				clElement = clSubElement;

				// open file stream
				string strText = "";
				using(StreamReader Reader = File.OpenText(aclFileInfos[0].FullName))
				{
					// allocate memory for parsing algorithm
					FileRecordHex fileRecordHex = new FileRecordHex();
					while(!Reader.EndOfStream)
					{		
						try
						{
							FileCoder.ParseHexFileData(Reader, ref fileRecordHex);
						}
						catch(Exception clException)
						{
							throw new CommissioningException("Parsing from *.hex file failed.", clException);
						}
						// Only records whose start address lies in the range contribute, and bytes
						// past 0xFFDF are dropped. For example, a 16-byte record at 0xFFD8 adds
						// its first 8 bytes, while a record starting at 0xFF40 adds nothing even
						// if it reaches into the range.
						if ((fileRecordHex.wAddress >= 0xFF50) &&
							(fileRecordHex.wAddress <= 0xFFDF))
						{
							for(byte bPos=0; bPos < fileRecordHex.bDataLength; bPos++)
							{
								if(fileRecordHex.wAddress + bPos <= 0xFFDF)
								{
									strText += Convert.ToChar(fileRecordHex.abData[bPos]).ToString();
								}
							}
						}
					}
				}
				string[] astrSplit = strText.Split(',');
				string strFwModuleVersion;
				string strFwModuleTimeStamp;
				// The text must split into exactly 7 comma-separated fields. Field 4, trimmed and
				// stripped of a leading V or v, is the version (" V1.23" gives "1.23"). Field 5
				// trimmed, followed by field 6 with trailing NUL characters removed, forms the
				// date.
				if(astrSplit.Length == 7)
				{
					strFwModuleVersion = astrSplit[4].Trim().TrimStart(new Char[]{'V','v'});
					strFwModuleTimeStamp = astrSplit[5].Trim() + astrSplit[6].TrimEnd(new char[]{'\0'});
				}
				else throw new CommissioningException(
					"Unexpected software information format in file: "
					+ aclFileInfos[0].FullName);

				// Module
				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameModule);
				clText = clDocument.CreateTextNode("BcuApplication");
				clSubElement.AppendChild(clText);			
				clElement.AppendChild(clSubElement);

				// Version
				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameVersion);
				clText = clDocument.CreateTextNode(strFwModuleVersion);
				clSubElement.AppendChild(clText);			
				clElement.AppendChild(clSubElement);

				// Date
				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameDate);
				clText = clDocument.CreateTextNode(strFwModuleTimeStamp);
				clSubElement.AppendChild(clText);			
				clElement.AppendChild(clSubElement);

				// The hash covers the whole .hex file and uses the same hex text format as the
				// hash table.
				byte[] abHashCode = MD5HashCodeHandler.abGetHashCode(aclFileInfos[0]);
				string strHashCode = "";
				foreach(byte bByte in abHashCode)
					strHashCode += bByte.ToString("X2");

				// Hashcode
				clSubElement = clDocument.CreateElement(m_cstrXmlElementNameHashCode);
				clText = clDocument.CreateTextNode(strHashCode);
				clSubElement.AppendChild(clText);			
				clElement.AppendChild(clSubElement);

			}
			catch(Exception clException)
			{
				string strText = "Writing MSP firmware version to XML failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This writes sw/xs with one element per file found directly in
		/// xs/programfiles/applicationxscale, in sorted order; subdirectories are skipped. Each
		/// file gets a module and version from its assembly name, its last write time and its MD5
		/// hash.
		/// </summary>
		private void VersionFirmwareXscaleToXml(XmlElement clRootElement, XmlDocument clDocument)
		{
			try
			{
				XmlElement	clElement = clRootElement;
				XmlElement	clSubElement;
				XmlText		clText;

				clSubElement = clDocument.CreateElement(m_cstrDirectoryNameFirmwareXscaleLevel00);
				clElement.AppendChild(clSubElement);
				clElement = clSubElement;

                string strDirectoryXscaleFirmware = Path.Combine(m_strDirectoryCommissioningData,
                    Path.Combine(m_cstrDirectoryNameFirmwareXscaleLevel00,
                    Path.Combine(m_cstrDirectoryNameFirmwareXscaleLevel01,
                    m_cstrDirectoryNameFirmwareXscaleLevel02)));
                
                DirectoryInfo clDirectoryInfo = 
                    new DirectoryInfo(strDirectoryXscaleFirmware);
                if(!clDirectoryInfo.Exists)
                {
                    throw new CommissioningException(
						"Directory does not exist: " +
						clDirectoryInfo.FullName);
                }
                FileSystemInfo[] aclFileSystemInfos = clDirectoryInfo.GetFileSystemInfos();
				Array.Sort(aclFileSystemInfos, new ComparerDirectoryEntryAscending());
				foreach(FileSystemInfo clFileSysteminfoNode in aclFileSystemInfos)
				{
					// for each node write a child node
					if(clFileSysteminfoNode.GetType() == typeof(FileInfo))
					{
						FileInfo	clFileInfo = (FileInfo)clFileSysteminfoNode;

						// clElement moves down to the file element for its children and moves back
						// up to xs at the end of the iteration.
						clSubElement = clDocument.CreateElement(clFileInfo.Name.ToLower());
						clElement.AppendChild(clSubElement);
						clElement = clSubElement;

						try
						{
							// Every file is tried as a .NET assembly; only its name is read, so the
							// file is neither loaded nor kept open. Files that are no assembly are
							// still listed, with placeholder module and version text, so that date
							// and hash are always present.
							AssemblyName	clAssemblyName = AssemblyName.GetAssemblyName(clFileInfo.FullName);

							// Module
							clSubElement = clDocument.CreateElement(m_cstrXmlElementNameModule);
							clText = clDocument.CreateTextNode(clAssemblyName.Name);
							clSubElement.AppendChild(clText);			
							clElement.AppendChild(clSubElement);

							// Version
							clSubElement = clDocument.CreateElement(m_cstrXmlElementNameVersion);
							clText = clDocument.CreateTextNode(clAssemblyName.Version.ToString());
							clSubElement.AppendChild(clText);			
							clElement.AppendChild(clSubElement);
						}
						catch(Exception)
						{
							// A warning is logged, and the placeholder keeps the module and
							// version elements present so XmlToVersionFirmware finds exactly one
							// of each.
							m_clLogFile.WriteLine(
								this.ToString()+".VersionFirmwareXscaleToXml(); Module could not be evaluated, because it's no .NET assembly."
								, LogCategory.Warning);
							clSubElement = clDocument.CreateElement(m_cstrXmlElementNameModule);
							clText = clDocument.CreateTextNode(m_cstrXmlElementValueUnkonwnAssembly);
							clSubElement.AppendChild(clText);			
							clElement.AppendChild(clSubElement);
							clSubElement = clDocument.CreateElement(m_cstrXmlElementNameVersion);
							clText = clDocument.CreateTextNode(m_cstrXmlElementValueUnkonwnAssembly);
							clSubElement.AppendChild(clText);			
							clElement.AppendChild(clSubElement);
						}

						// Date
						clSubElement = clDocument.CreateElement(m_cstrXmlElementNameDate);
						// LastWriteTime.ToString uses the current culture, so the date text
						// depends on the device's culture settings.
						clText = clDocument.CreateTextNode(clFileInfo.LastWriteTime.ToString());
						clSubElement.AppendChild(clText);			
						clElement.AppendChild(clSubElement);

						byte[] abHashCode = MD5HashCodeHandler.abGetHashCode(clFileInfo);
						string strHashCode = "";
						foreach(byte bByte in abHashCode)
							strHashCode += bByte.ToString("X2");

						// Hashcode
						clSubElement = clDocument.CreateElement(m_cstrXmlElementNameHashCode);
						clText = clDocument.CreateTextNode(strHashCode);
						clSubElement.AppendChild(clText);			
						clElement.AppendChild(clSubElement);

						// go down one step back
						clElement = (XmlElement)(clElement.ParentNode);
					}
                }
			}
			catch(Exception clException)
			{
				string strText = "Writing XScale firmware version to XML failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		#endregion

		#region Serialization methods

		/// <summary>
		/// This loads the three update flags from Persistence.xml. The root must be named like this
		/// class and carry version 1.0, and each flag element must occur exactly once with text
		/// that Boolean.Parse accepts, such as True or False in any case. Any deviation throws, but
		/// flags already read before the failure stay changed. A missing file sets all flags true
		/// and writes a new file.
		/// </summary>
		private void PersistenceRead()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".PersistenceRead()"
					, LogCategory.Internal);

				if(File.Exists(m_strFilePersistence))
				{
					XmlDocument XmlDocument = new XmlDocument();
					XmlDocument.XmlResolver = null;
					try
					{
						XmlDocument.Load(m_strFilePersistence);
					}
					catch(XmlException clXmlException)
					{
						string strText = "XML is not well formed.";
						throw new CommissioningException(strText, clXmlException);
					}
				
					XmlElement	clRoot = XmlDocument.DocumentElement;
					
					if(clRoot == null)
						throw new CommissioningException("Root element does not exist.");

					// The name has no prefix here, so it equals the class name written by
					// PersistenceWrite.
					if(clRoot.Name != this.GetType().Name)
						throw new CommissioningException("Element not found: "
							+ this.GetType().Name);

					if(clRoot.HasAttribute(m_cstrXmlFormatVersionAttributeName))
					{
						string	strDataFormatVersion 
							= clRoot.GetAttribute(
								m_cstrXmlFormatVersionAttributeName);
						if(strDataFormatVersion != m_cstrXmlFormatVersionPersistence)
							throw new CommissioningException(
								"Incompatible data format version: " +
								strDataFormatVersion);
					}
					else
					{
						throw new CommissioningException(
							"Attribute not found: "
							+ m_cstrXmlFormatVersionAttributeName);
					}

					XmlNodeList	clNodeList;

					clNodeList = clRoot.GetElementsByTagName("m_boUpdateFirmwareXscaleIsRequired");
					try
					{
						if(clNodeList.Count == 1)
						{
							try
							{
								m_boUpdateFirmwareXscaleIsRequired
									= Boolean.Parse(clNodeList[0].FirstChild.Value);
							}
							catch(FormatException clFormatException)
							{
								string strText = "Value can not be converted: "
									+ clNodeList[0].FirstChild.Value;
								throw new CommissioningException(strText, clFormatException);
							}
						}
						else
						{
							if(clNodeList.Count > 1)
								throw new CommissioningException(
									"To many entries for element: " +
									clNodeList.Count);
							else throw new CommissioningException(
								"Element not found.");
						}
					}
					catch(Exception clException)
					{
						string strText = "Can not deserialize field: "
							+ "m_boUpdateFirmwareXscaleIsRequired";
						throw new CommissioningException(strText, clException);
					}

					clNodeList = clRoot.GetElementsByTagName("m_boUpdateFirmwareMspIsRequired");
					try
					{
						if(clNodeList.Count == 1)
						{
							try
							{
								m_boUpdateFirmwareMspIsRequired = 
									Boolean.Parse(clNodeList[0].FirstChild.Value);
							}
							catch(FormatException clFormatException)
							{
								string strText = "Value can not be converted: "
									+ clNodeList[0].FirstChild.Value;
								throw new CommissioningException(strText, clFormatException);
							}
						}
						else
						{
							if(clNodeList.Count > 1)
								throw new CommissioningException(
									"To many entries for element: " +
									clNodeList.Count);
							else throw new CommissioningException(
								"Element not found.");
						}
					}
					catch(Exception clException)
					{
						string strText = "Can not deserialize field: "
							+ "m_boUpdateFirmwareMspIsRequired";
						throw new CommissioningException(strText, clException);
					}

					clNodeList = clRoot.GetElementsByTagName("m_boUpdateTablesIsRequired");
					try
					{
						if(clNodeList.Count == 1)
						{
							try
							{
								m_boUpdateTablesIsRequired = Boolean.Parse(clNodeList[0].FirstChild.Value);
							}
							catch(FormatException clFormatException)
							{
								string strText = "Value can not be converted: "
									+ clNodeList[0].FirstChild.Value;
								throw new CommissioningException(strText, clFormatException);
							}
						}
						else
						{
							if(clNodeList.Count > 1)
								throw new CommissioningException(
									"To many entries for element: " +
									clNodeList.Count);
							else throw new CommissioningException(
								"Element not found.");
						}
					}
					catch(Exception clException)
					{
						string strText = "Can not deserialize field: "
							+ "m_boUpdateTablesIsRequired";
						throw new CommissioningException(strText, clException);
					}
				}
				else
				{
					// A missing file is treated as a first start, where every update is required.
					m_boUpdateFirmwareXscaleIsRequired = true;
					m_boUpdateFirmwareMspIsRequired = true;
					m_boUpdateTablesIsRequired = true;
					PersistenceWrite();
				}
			}
			catch(Exception clException)
			{
				string strText = "Reading persistence failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This rewrites Persistence.xml from scratch. The root is named after the class, in the
		/// class's namespace, with version 1.0, followed by one element per flag holding
		/// Boolean.ToString text ("True" or "False"). Because no prefix is used, PersistenceRead
		/// finds the elements by their plain names.
		/// </summary>
		private void PersistenceWrite()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".PersistenceWrite()"
					, LogCategory.Internal);
					
				using(XmlTextWriter XMLNodeMerge = new XmlTextWriter(m_strFilePersistence, new UTF8Encoding())) 
				{
					XmlDocument	XmlDocument = new XmlDocument();

					string strNamespace = this.GetType().Namespace;
					XmlElement XmlElementRoot = XmlDocument.CreateElement(
						this.GetType().Name, strNamespace);
					XmlDocument.AppendChild(XmlElementRoot);
					XmlElementRoot.SetAttribute(
						m_cstrXmlFormatVersionAttributeName, 
						m_cstrXmlFormatVersionPersistence);

					XmlDeclaration declaration4 = XmlDocument.CreateXmlDeclaration(
						m_cstrXmlXmlDeclarationVersion, null, null);
					XmlDocument.InsertBefore(declaration4, XmlElementRoot);

					XmlComment comment;
					comment = XmlDocument.CreateComment(
						"User object serialization.");
					XmlDocument.InsertBefore(comment, XmlElementRoot);
					comment = XmlDocument.CreateComment(
						"File generated: " + DateTime.Now.ToString());
					XmlDocument.InsertBefore(comment, XmlElementRoot);
				
					XmlElement	clElement;
					XmlText		clText;


					// The element names equal the field names, which PersistenceRead uses as its
					// lookup strings.
					clElement = XmlDocument.CreateElement("m_boUpdateFirmwareXscaleIsRequired"
						, strNamespace);
					clText = XmlDocument.CreateTextNode(m_boUpdateFirmwareXscaleIsRequired.ToString());
					clElement.AppendChild(clText);
					XmlElementRoot.AppendChild(clElement);
					clElement = XmlDocument.CreateElement("m_boUpdateFirmwareMspIsRequired"
						, strNamespace);
					clText = XmlDocument.CreateTextNode(m_boUpdateFirmwareMspIsRequired.ToString());
					clElement.AppendChild(clText);
					XmlElementRoot.AppendChild(clElement);
					clElement = XmlDocument.CreateElement("m_boUpdateTablesIsRequired"
						, strNamespace);
					clText = XmlDocument.CreateTextNode(m_boUpdateTablesIsRequired.ToString());
					clElement.AppendChild(clText);
					XmlElementRoot.AppendChild(clElement);

					try
					{
						XMLNodeMerge.Formatting
							= Formatting.Indented;
					  	XmlDocument.Save(XMLNodeMerge);
					}
					catch(XmlException clXmlException)
					{
						string strText = "XML is not well formed.";
						throw new CommissioningException(strText, clXmlException);
					}
				}
			}
			catch(Exception clException)
			{
				string strText = "Writing persistence failed.";
				throw new CommissioningException(strText, clException);
			}
		}
		#endregion		

		#region Data conversion methods

		/// <summary>
		/// This copies the top-level entries of clSourceDirectory into clDestinationDirectory. Each
		/// source subdirectory replaces its destination counterpart: the counterpart is deleted,
		/// recreated, and filled only when boRecursive is set. boRedirectDiaFontAlarm sends dia and
		/// alarm subdirectories to the flash card base and handles font separately; boAddPrefix
		/// renames files whose name starts with a digit.
		/// </summary>
		private void CopyData(
			DirectoryInfo clSourceDirectory
			, DirectoryInfo clDestinationDirectory
			, bool boRedirectDiaFontAlarm
			, bool boRecursive
			, bool boAddPrefix
			)
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".CopyData()"
					, LogCategory.Internal);

				FileSystemInfo[]	aclSourceEntrys = clSourceDirectory.GetFileSystemInfos();
				foreach(FileSystemInfo clSourceEntry in aclSourceEntrys)
				{
					if(clSourceEntry.GetType() == typeof(DirectoryInfo))
					{
						// With redirection, font is not replaced. Only the first file the source
						// font directory lists is copied into the flash card font directory, and a
						// FileManagerException from that copy is logged as an existing font and
						// skipped. Without redirection, font is handled like any other directory.
						if(clSourceEntry.Name.ToLower() ==
							m_cstrDirectoryNameFont.ToLower())
						{
							if(boRedirectDiaFontAlarm)
							{
								DirectoryInfo	clFontSource = new DirectoryInfo(clSourceEntry.FullName);
								FileInfo[] aclFileInfo = clFontSource.GetFiles();
								// An empty font directory brings no font; the one on the card stays.
								if(aclFileInfo.Length == 0)
									continue;
								DirectoryInfo	clFlashCardDirectory
									= new DirectoryInfo(Path.Combine(m_strBaseDirectoryOnFlashCard,
									m_cstrDirectoryNameFont));
								try
								{
									FileManager.Copy(aclFileInfo[0], clFlashCardDirectory, false, false);
									continue;
								}
								catch(FileManagerException)
								{
									m_clLogFile.WriteLine("The font " + aclFileInfo[0].Name +
										" already exists",LogCategory.Internal);
									continue;
								}
							}
						}

						DirectoryInfo	clDirSource = new DirectoryInfo(clSourceEntry.FullName);
						string	strDirDestinationName = clDirSource.Name.ToLower();
						
						// For example, with redirection a source "Dia" goes to <flash card>/dia
						// while "msp" goes to <destination>/msp. Destination directory names are
						// always lower-cased.
						if(boRedirectDiaFontAlarm)
						{
							if((strDirDestinationName == m_cstrDirectoryNameDiaShow.ToLower()) ||
								(strDirDestinationName == m_cstrDirectoryNameAlarm.ToLower()))
							{
								strDirDestinationName
									= Path.Combine(m_strBaseDirectoryOnFlashCard,
										strDirDestinationName);
							}
							else
							{
								strDirDestinationName
									= Path.Combine(
										clDestinationDirectory.FullName,
										strDirDestinationName);
							}
						}
						else
						{
							strDirDestinationName
								= Path.Combine(
									clDestinationDirectory.FullName,
									strDirDestinationName);
						}
						        
						DirectoryInfo	clDirDestination = new DirectoryInfo(strDirDestinationName);
						// Deleting the directory first means files present only in the old
						// directory are removed.
						if(clDirDestination.Exists)
						    FileManager.Delete(clDirDestination, true, true);
						clDirDestination.Create();

						if(boRecursive)
						    FileManager.Copy(clDirSource, clDirDestination, false, false);
					}
					else if(clSourceEntry.GetType() == typeof(FileInfo))
					{
						FileInfo	clFileSource = (FileInfo)clSourceEntry;
						// For example, with boAddPrefix set, "7_title.png" is copied as
						// "S_7_title.png", while "title.png" keeps its name.
						char[]	achFileName = clFileSource.Name.Substring(0,1).ToCharArray();
						bool	boAddFileNamePrefix = ((achFileName[0] >= '0')
										&& (achFileName[0] <= '9'));
						if(boAddPrefix && (boAddFileNamePrefix == true))
						{
							string	strNameTranslation = Path.Combine(clDestinationDirectory.FullName, "S_" + 
								clFileSource.Name);
							FileInfo	clFileDestination = new FileInfo(strNameTranslation);
							FileManager.Copy(clFileSource, clFileDestination, true, true);
						}
						else
							FileManager.Copy(clFileSource, clDestinationDirectory, true, true);
					}
					else
					{
						throw new CommissioningException(
							"Invalid directory entry type: "
							+ clSourceEntry.GetType());
					}
				}
			}
			catch(Exception clException)
			{
				string strText = "Copying data failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This extracts Config.zip from clSourceDirectory entry by entry, validating each entry
		/// name first. With redirection, entries directly in dia, font or alarm go to the flash
		/// card base and everything else to the destination. The first time a top-level directory
		/// appears, any existing copy of it at the extract target is deleted so the archive's
		/// version replaces it; font is never deleted and its existing files are not overwritten.
		/// </summary>
		private void UnzipData(
			DirectoryInfo clSourceDirectory
			, DirectoryInfo clDestinationDirectory
			, bool boRedirectDiaFontAlarm
			)
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".UnzipData()"
					, LogCategory.Internal);
				
				List<string> clExtractedDirectoryList = new List<string>();
				
				string strZipFileName = Path.Combine(clSourceDirectory.FullName, "Config.zip");
				using(ZipFile clZipFile = ZipFile.Read(strZipFileName))
				{
					foreach (ZipEntry clZipEntry in clZipFile)
					{
						// Names with a leading slash, a drive colon or a ".." part are rejected
						// before that entry is extracted; entries extracted earlier stay in place.
						if(!boIsZipEntryNameRelative(clZipEntry.FileName))
						{
							throw new CommissioningException(
								"Invalid zip entry name: "
								+ clZipEntry.FileName);
						}
						// The folder part is lower-cased; for example, "dia/a.jpg" gives "dia",
						// and a top-level file gives an empty string.
						string strDirName = Path.GetDirectoryName(clZipEntry.FileName).ToLower();
						DirectoryInfo clExtractTarget;
						if(boRedirectDiaFontAlarm)
						{
							// Only direct members of dia, font or alarm match; an entry in
							// "dia/sub" is extracted to the destination instead.
							if((strDirName == m_cstrDirectoryNameDiaShow.ToLower())
								|| (strDirName == m_cstrDirectoryNameFont.ToLower())
								|| (strDirName == m_cstrDirectoryNameAlarm.ToLower()))
							{
								clExtractTarget = new DirectoryInfo(m_strBaseDirectoryOnFlashCard);
							}
							else
							{
								clExtractTarget = clDestinationDirectory;
							}
						}
						else
						{
							clExtractTarget = clDestinationDirectory;
						}

						// strDir is the first path component; for example, it is "xs" for
						// "xs/programfiles/applicationxscale/a.dll".
						int nPos = strDirName.IndexOf(Path.DirectorySeparatorChar);
						string strDir = null;
						if(nPos > -1)
						{
							strDir = strDirName.Substring(0, nPos);
						}
						else if(strDirName != "")
						{
							strDir = strDirName;
						}
						if(strDir != null)
						{
							string	strDirPath = Path.Combine(clExtractTarget.FullName, strDir);
							// The list makes the delete happen once per top-level directory,
							// before its first entry is extracted. Of "msp/a.hex" and "msp/b.hex",
							// only the first triggers the delete, so a.hex is not removed again.
							if(System.IO.Directory.Exists(strDirPath)
								&& !clExtractedDirectoryList.Contains(strDir)
								&& strDir != m_cstrDirectoryNameFont.ToLower())
							{
								DirectoryInfo clDirectoryDeleteTarget
									= new DirectoryInfo(strDirPath);
								FileManager.Delete(clDirectoryDeleteTarget, true, true);
							}
							if(!clExtractedDirectoryList.Contains(strDir))
								clExtractedDirectoryList.Add(strDir);
						}
						ExtractExistingFileAction	enExtractAction;
						// Font files already on the card are kept, while all other entries
						// overwrite existing files.
						if(strDirName == m_cstrDirectoryNameFont.ToLower())
							enExtractAction = ExtractExistingFileAction.DoNotOverwrite;
						else enExtractAction = ExtractExistingFileAction.OverwriteSilently;
						clZipEntry.Extract(clExtractTarget.FullName, enExtractAction);
					}
				}
			}
			catch(Exception clException)
			{
				string strText = "Unzipping data failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		/// <summary>
		/// This returns false for null, for a leading "/" or "\", for any ":" and for any ".." path
		/// part. For example, "../x" and "a/../b" are rejected, while "a..b/c" is accepted because
		/// only whole parts are compared.
		/// </summary>
		private static bool boIsZipEntryNameRelative(string strEntryName)
		{
			if(strEntryName == null
				|| strEntryName.StartsWith("/")
				|| strEntryName.StartsWith("\\")
				|| strEntryName.IndexOf(':') > -1)
				return false;
			foreach(string strPart in strEntryName.Split(new char[]{'/', '\\'}))
			{
				if(strPart == "..")
					return false;
			}
			return true;
		}

		/// <summary>
		/// This creates Config.zip in the destination from the whole source directory. It adds the
		/// dia show (when boDiaShowSeparated is set), alarm and font directories under their own
		/// names, each only when it has top-level files, so a directory with files only in
		/// subdirectories is left out. An empty Update.txt is created next to the archive after
		/// saving.
		/// </summary>
		private void ZipData(
			DirectoryInfo clSourceDirectory
			, DirectoryInfo clDestinationDirectory
			, bool boDiaShowSeparated)
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".ZipData()"
					, LogCategory.Internal);
				DirectoryInfo clDirectoryInfoDia = new DirectoryInfo(m_strDirectoryDiaShow);
				DirectoryInfo clDirectoryInfoAlarm = new DirectoryInfo(m_strDirectoryAlarm);
				DirectoryInfo clDirectoryInfoFont = new DirectoryInfo(m_strDirectoryFont);
				
				string strZipFileName = Path.Combine(clDestinationDirectory.FullName,
					"Config.zip");
				
				// create ZipFile Object
				string	strFileNameUpdateTxt = Path.Combine(
					clDestinationDirectory.FullName, "Update.txt");
                using(ZipFile clZipFile = new ZipFile(strZipFileName))
                {
                    clZipFile.AddDirectory(clSourceDirectory.FullName);
                    FileInfo[] aclDiaDataFileInfos = clDirectoryInfoDia.GetFiles();
                    if(boDiaShowSeparated && aclDiaDataFileInfos.Length > 0)
                    {
                    	clZipFile.AddDirectory(m_strDirectoryDiaShow, m_cstrDirectoryNameDiaShow);
                    }
	                FileInfo[] aclAlarmFileInfos = clDirectoryInfoAlarm.GetFiles();
                    if(aclAlarmFileInfos.Length > 0)
                    {
                    	clZipFile.AddDirectory(m_strDirectoryAlarm, m_cstrDirectoryNameAlarm);
                    }
	                FileInfo[] aclFontFileInfos = clDirectoryInfoFont.GetFiles();
    	            if(aclFontFileInfos.Length > 0)
        	        {
        	        	clZipFile.AddDirectory(m_strDirectoryFont, m_cstrDirectoryNameFont);
            	    }
	        		clZipFile.Save();
                    // File.Create creates or truncates Update.txt, and the stream is closed at
                    // once, so the file stays empty.
                    FileStream clFileStream = File.Create(strFileNameUpdateTxt);
                    clFileStream.Close();
                }
			}
			catch(Exception clException)
			{
				string strText = "Zipping data failed.";
				throw new CommissioningException(strText, clException);
			}
		}

		#endregion
		
		/// <summary>
		/// Call this once after construction. It reads Persistence.xml, or creates it with all
		/// flags true when it is missing, and wraps any failure in a CommissioningException.
		/// </summary>
		public void Init()
		{
			try
			{
				m_clLogFile.WriteLine(
					this.ToString()+".Init()"
					, LogCategory.Internal);
			
				PersistenceRead();
			}
			catch(Exception clException)
			{
				string strText = "Initializing commissioner failed.";
				throw new CommissioningException(strText, clException);
			}
		}
	}
}
