// Stand-in for ETS's project database interop (EIBA.Interop.EtecDOM): an in-memory device with its
// application program, parameters, communication objects and associations, the project's group
// addresses and the device's extension data, as far as the designer plug-in calls them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace EIBA.Interop.EtecDOM
{
	public interface IDomBaseObject { }

	public interface IDomBaseCollection : IEnumerable
	{
		int Count { get; }
	}

	public interface IDomOperationProgress { }

	public interface IDomOperationEnvironment
	{
		object this[string strName] { get; set; }
	}

	public interface IDomOperation
	{
		void Execute(object clContext, object clTarget, IDomOperationEnvironment clEnv, IDomOperationProgress clProgress);
	}

	public interface IDomBulkOperationUIHint
	{
		void StartBulkOperation();
		void EndBulkOperation();
	}

	/// <summary>Named values handed to a DOM operation.</summary>
	public class StdDomOperationEnvironmentClass : IDomOperationEnvironment
	{
		private readonly Dictionary<string, object> m_clValues = new Dictionary<string, object>();

		public object this[string strName]
		{
			get { object o; return m_clValues.TryGetValue(strName, out o) ? o : null; }
			set { m_clValues[strName] = value; }
		}
	}

	/// <summary>Adds "Count" new objects without address to a collection of group addresses.</summary>
	public class OpAddNewClass : IDomOperation
	{
		public void Execute(object clContext, object clTarget, IDomOperationEnvironment clEnv, IDomOperationProgress clProgress)
		{
			GroupAddresses clAddresses = (GroupAddresses)clTarget;
			int sdwCount = clEnv["Count"] == null ? 1 : Convert.ToInt32(clEnv["Count"]);
			for (int i = 0; i < sdwCount; i++)
				clAddresses.AddItem(new GroupAddressItem(DBNull.Value, ""));
		}
	}

	/// <summary>Base of the DOM collections: 1-based, and indexable by "$(Address)=n".</summary>
	public class DomCollection<T> : IDomBaseCollection where T : class
	{
		protected readonly List<T> m_aclItems = new List<T>();

		public int Count { get { return m_aclItems.Count; } }

		public T this[int sdwIndex] { get { return m_aclItems[sdwIndex - 1]; } }

		public T this[string strQuery]
		{
			get
			{
				const string cstrPrefix = "$(Address)=";
				if (!strQuery.StartsWith(cstrPrefix))
					throw new ArgumentException(strQuery);
				int sdwAddress = Convert.ToInt32(strQuery.Substring(cstrPrefix.Length));
				foreach (T clItem in m_aclItems)
				{
					object objAddress = AddressOf(clItem);
					if (!(objAddress is DBNull) && objAddress != null && Convert.ToInt32(objAddress) == sdwAddress)
						return clItem;
				}
				return null;
			}
		}

		protected virtual object AddressOf(T clItem) { return null; }

		public void AddItem(T clItem) { m_aclItems.Add(clItem); }

		public void RemoveItem(T clItem) { m_aclItems.Remove(clItem); }

		public IEnumerator GetEnumerator() { return m_aclItems.ToArray().GetEnumerator(); }
	}

	// ---------------------------------------------------------------- group addresses

	public interface IMainGroup : IDomBaseObject
	{
		object Address { get; set; }
		string Name { get; set; }
		string Description { get; set; }
		MiddleGroups MiddleGroups { get; }
	}

	public interface IMiddleGroup : IDomBaseObject
	{
		object Address { get; set; }
		string Name { get; set; }
		string Description { get; set; }
		GroupAddresses GroupAddresses { get; }
	}

	public interface IGroupAddress : IDomBaseObject
	{
		/// <summary>Address within the middle group</summary>
		object Address { get; set; }
		/// <summary>Complete 16-bit address</summary>
		object GroupAddress { get; }
		string Name { get; set; }
		string Description { get; set; }
		RefAssociations Associations { get; }
	}

	public interface IGroupAddress2 : IGroupAddress
	{
		short CommunicationObjectLength { get; }
	}

	public class MainGroupItem : IMainGroup
	{
		public MainGroupItem(object objAddress, string strName)
		{
			Address = objAddress;
			Name = strName;
			Description = "";
			MiddleGroups = new MiddleGroups(this);
		}
		public object Address { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public MiddleGroups MiddleGroups { get; private set; }
	}

	public class MiddleGroupItem : IMiddleGroup
	{
		public MiddleGroupItem(MainGroupItem clParent, object objAddress, string strName)
		{
			Parent = clParent;
			Address = objAddress;
			Name = strName;
			Description = "";
			GroupAddresses = new GroupAddresses(this);
		}
		public MainGroupItem Parent { get; private set; }
		public object Address { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public GroupAddresses GroupAddresses { get; private set; }
	}

	/// <summary>A group address; its length is the one of the first object associated with it.</summary>
	public class GroupAddressItem : IGroupAddress2
	{
		public GroupAddressItem(object objAddress, string strName)
		{
			Address = objAddress;
			Name = strName;
			Description = "";
			Associations = new RefAssociations();
		}
		public MiddleGroupItem Parent { get; set; }
		public object Address { get; set; }
		public object GroupAddress
		{
			get
			{
				if (Address is DBNull)
					return DBNull.Value;
				return (Convert.ToInt32(Parent.Parent.Address) << 11) | (Convert.ToInt32(Parent.Address) << 8) | Convert.ToInt32(Address);
			}
		}
		public string Name { get; set; }
		public string Description { get; set; }
		public RefAssociations Associations { get; private set; }
		public short CommunicationObjectLength
		{
			get { return Associations.Count > 0 ? Associations[1].Parent.CommunicationObjectLength : (short)-1; }
		}
	}

	public class MainGroups : DomCollection<IMainGroup>
	{
		protected override object AddressOf(IMainGroup clItem) { return clItem.Address; }

		public IMainGroup Add(object objAddress, string strName)
		{
			MainGroupItem clItem = new MainGroupItem(objAddress, strName);
			AddItem(clItem);
			return clItem;
		}
	}

	public class MiddleGroups : DomCollection<IMiddleGroup>
	{
		private readonly MainGroupItem m_clParent;
		public MiddleGroups(MainGroupItem clParent) { m_clParent = clParent; }
		protected override object AddressOf(IMiddleGroup clItem) { return clItem.Address; }

		public IMiddleGroup Add(object objAddress, string strName)
		{
			MiddleGroupItem clItem = new MiddleGroupItem(m_clParent, objAddress, strName);
			AddItem(clItem);
			return clItem;
		}
	}

	public class GroupAddresses : DomCollection<IGroupAddress>
	{
		private readonly MiddleGroupItem m_clParent;
		public GroupAddresses(MiddleGroupItem clParent) { m_clParent = clParent; }
		protected override object AddressOf(IGroupAddress clItem) { return clItem.Address; }

		public new void AddItem(IGroupAddress clItem)
		{
			((GroupAddressItem)clItem).Parent = m_clParent;
			base.AddItem(clItem);
		}

		public IGroupAddress Add(object objAddress, string strName)
		{
			GroupAddressItem clItem = new GroupAddressItem(objAddress, strName);
			AddItem(clItem);
			return clItem;
		}
	}

	public interface IProject : IDomBaseObject
	{
		MainGroups MainGroups { get; }
	}

	public class Project : IProject
	{
		public Project() { MainGroups = new MainGroups(); }
		public MainGroups MainGroups { get; private set; }
	}

	// ---------------------------------------------------------------- data types

	public class EibDataSubtype
	{
		public EibDataSubtype(short swID) { ID = swID; }
		public short ID { get; private set; }
	}

	public class EibDataSubtypes : DomCollection<EibDataSubtype> { }

	public class EibDataType
	{
		public EibDataType(short swID) { ID = swID; EibDataSubtypes = new EibDataSubtypes(); }
		public short ID { get; private set; }
		public EibDataSubtypes EibDataSubtypes { get; private set; }
	}

	public class EibDataTypes : DomCollection<EibDataType> { }

	public class Eiba
	{
		/// <summary>
		/// The datapoint type list starts empty and nothing here fills it, whereas the ETS DOM root
		/// lists the KNX datapoint types with their subtypes.
		/// </summary>
		public Eiba() { EibDataTypes = new EibDataTypes(); }
		public EibDataTypes EibDataTypes { get; private set; }
	}

	public interface IDomRoot
	{
		Eiba Eiba { get; }
	}

	public class DomRoot : IDomRoot
	{
		public DomRoot() { Eiba = new Eiba(); }
		public Eiba Eiba { get; private set; }
	}

	// ---------------------------------------------------------------- device

	public class Manufacturer
	{
		public Manufacturer(int sdwID) { ID = sdwID; }
		public int ID { get; private set; }
	}

	public interface IApplicationProgram
	{
		Manufacturer Manufacturer { get; }
		int DeviceType { get; }
		int Version { get; }
	}

	public class ApplicationProgram : IApplicationProgram
	{
		public ApplicationProgram(int sdwManufacturer, int sdwDeviceType, int sdwVersion)
		{
			Manufacturer = new Manufacturer(sdwManufacturer);
			DeviceType = sdwDeviceType;
			Version = sdwVersion;
		}
		public Manufacturer Manufacturer { get; private set; }
		public int DeviceType { get; private set; }
		public int Version { get; private set; }
	}

	public interface IDeviceParameter
	{
		string Name { get; }
		object Value { get; set; }
	}

	public class DeviceParameter : IDeviceParameter
	{
		public DeviceParameter(string strName, object objValue) { Name = strName; Value = objValue; }
		public string Name { get; private set; }
		public object Value { get; set; }
	}

	public interface IDeviceParameters : IDomBaseCollection { }

	public class DeviceParameters : DomCollection<IDeviceParameter>, IDeviceParameters { }

	/// <summary>An association of a communication object with a group address.</summary>
	public class Association
	{
		private readonly Associations m_clOwner;

		public Association(Associations clOwner, DeviceCommunicationObject clParent, IGroupAddress clGroupAddress)
		{
			m_clOwner = clOwner;
			Parent = clParent;
			GroupAddress = clGroupAddress;
		}
		public DeviceCommunicationObject Parent { get; private set; }
		public IGroupAddress GroupAddress { get; private set; }
		/// <summary>True for the sending (first) group address of the object</summary>
		public bool Send { get; set; }
		public string StdText { get { return String.Format("{0} - {1}", Parent.CommunicationObjectNumber, GroupAddress.GroupAddress); } }

		public void Delete()
		{
			m_clOwner.RemoveItem(this);
			GroupAddress.Associations.RemoveItem(this);
		}
	}

	public class RefAssociations : DomCollection<Association> { }

	public class Associations : DomCollection<Association>
	{
		private readonly DeviceCommunicationObject m_clParent;
		public Associations(DeviceCommunicationObject clParent) { m_clParent = clParent; }

		public Association Add(IGroupAddress clGroupAddress)
		{
			if (clGroupAddress == null)
				throw new ArgumentNullException("clGroupAddress");
			Association clAssociation = new Association(this, m_clParent, clGroupAddress);
			AddItem(clAssociation);
			clGroupAddress.Associations.AddItem(clAssociation);
			return clAssociation;
		}
	}

	public interface IDeviceCommunicationObject
	{
		short CommunicationObjectNumber { get; }
		string Name { get; set; }
		bool CommunicationEnabled { get; set; }
		bool ReadEnabled { get; set; }
		bool WriteEnabled { get; set; }
		bool TransmissionEnabled { get; set; }
		bool UpdateEnabled { get; set; }
		int TransmissionPriority { get; set; }
		EibDataType EibDataType { get; set; }
		EibDataSubtype EibDataSubtype { get; set; }
		Associations Associations { get; }
	}

	public class DeviceCommunicationObject : IDeviceCommunicationObject
	{
		public DeviceCommunicationObject(short swNumber, short swLength)
		{
			CommunicationObjectNumber = swNumber;
			CommunicationObjectLength = swLength;
			Name = "";
			// Every object starts with the same flags (communication, read, write and transmission
			// on; update off; priority 0) and with no datapoint type, whereas ETS takes each
			// object's flags and type from the application program.
			CommunicationEnabled = ReadEnabled = WriteEnabled = TransmissionEnabled = true;
			Associations = new Associations(this);
		}
		public short CommunicationObjectNumber { get; private set; }
		public short CommunicationObjectLength { get; set; }
		public string Name { get; set; }
		public EibDataType EibDataType { get; set; }
		public EibDataSubtype EibDataSubtype { get; set; }
		public bool CommunicationEnabled { get; set; }
		public bool ReadEnabled { get; set; }
		public bool WriteEnabled { get; set; }
		public bool TransmissionEnabled { get; set; }
		public bool UpdateEnabled { get; set; }
		public int TransmissionPriority { get; set; }
		public Associations Associations { get; private set; }
	}

	public interface IDeviceCommunicationObjects : IDomBaseCollection { }

	public class DeviceCommunicationObjects : DomCollection<DeviceCommunicationObject>, IDeviceCommunicationObjects { }

	public interface IDeviceExtData
	{
		object ReadExtData(string strCreator);
		void WriteExtData(string strCreator, object objData);
	}

	public interface IDevice : IDomBaseObject
	{
		IApplicationProgram ApplicationProgram { get; }
		DeviceCommunicationObjects DeviceCommunicationObjects { get; }
		DeviceCommunicationObjects VisibleDeviceCommunicationObjects { get; }
		IDeviceParameters DeviceParameters { get; }
		object DomRoot { get; }
		object IndividualAddress { get; }
		IProject Project { get; }
		string StdText { get; }
	}

	/// <summary>
	/// A device in a project, held in memory: application program, parameters, communication
	/// objects, the project's group addresses and the plug-ins' extension data (copied on write).
	/// </summary>
	public class DeviceClass : IDevice, IDeviceExtData
	{
		private readonly Dictionary<string, byte[]> m_clExtData = new Dictionary<string, byte[]>();

		public DeviceClass(IApplicationProgram clApplicationProgram, object objIndividualAddress, string strStdText)
		{
			ApplicationProgram = clApplicationProgram;
			IndividualAddress = objIndividualAddress;
			StdText = strStdText;
			DeviceCommunicationObjects = new DeviceCommunicationObjects();
			// The parameter list starts empty and only AddItem fills it here, while ETS lists the
			// parameters of the device's application program.
			DeviceParameters = new DeviceParameters();
			// Each DeviceClass builds its own DomRoot and Project, so two devices made here share
			// no group addresses, unlike the devices of one ETS project, which all see the same
			// project.
			DomRoot = new DomRoot();
			Project = new Project();
		}
		public IApplicationProgram ApplicationProgram { get; private set; }
		public DeviceCommunicationObjects DeviceCommunicationObjects { get; private set; }
		/// <summary>
		/// Hands back the full object list and hides none, whereas ETS leaves out the objects that
		/// the current parameter values hide.
		/// </summary>
		public DeviceCommunicationObjects VisibleDeviceCommunicationObjects { get { return DeviceCommunicationObjects; } }
		public IDeviceParameters DeviceParameters { get; private set; }
		public object DomRoot { get; private set; }
		public object IndividualAddress { get; private set; }
		public IProject Project { get; private set; }
		public string StdText { get; private set; }

		public object ReadExtData(string strCreator)
		{
			byte[] abyData;
			if (!m_clExtData.TryGetValue(strCreator, out abyData))
				return DBNull.Value;
			return abyData.Clone();
		}

		public void WriteExtData(string strCreator, object objData)
		{
			if (objData == null || objData is DBNull)
				m_clExtData.Remove(strCreator);
			else
				m_clExtData[strCreator] = (byte[])((byte[])objData).Clone();
		}
	}

	// ---------------------------------------------------------------- plug-in entry points

	public interface IDeviceParameterDialogCorrected
	{
		void SetObjects(uint cObjects, object[] ppUnk);
		void ShowModal(IntPtr hWndOwner);
	}

	public interface IDataPluginDeviceEvent
	{
		void OnAddDevice(IDomBaseObject clDevice, IDomBaseObject clCreatedFrom);
		void OnDeleteDevice(IDomBaseObject clDevice);
	}

	public interface IDataPluginDeviceTransferParameters
	{
		void TransferParameters(IDomBaseObject clSource, IDomBaseCollection clTargetDevices, IDomOperationProgress clProgress);
		void CanTransferParameters();
	}
}
