using System;
using System.Collections;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

using ICSharpCode.SharpZipLib.Zip;
using CabLib;


using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Business object for a scene channel (selection of a scene).
	/// </summary>
	[Serializable, UIImage(UIElementImageIndex.SceneChannel), LocalizedText("ElementClass_SceneChannel")]
	public class SceneChannel : FunctionElement
	{
		#region Private Fields

		private SceneValueType m_enSceneValueType;
		#endregion

		#region Constructors

		// The default constructor must be public for instantiation.
		public SceneChannel()
		{
			m_enSceneValueType = SceneValueType.Size1Byte;
		}

		#endregion

		#region Public Properties

		[LocalizedText("ElementSceneChannel_SceneValueType", "2|PropCategory_Function"),
		DisplayOrder(200), AffectsCommunicationObjectVisibility]
		[DefaultValue(SceneValueType.Size1Byte)]
		public SceneValueType SceneValueType
		{
			get { return m_enSceneValueType; }
			set
			{
				if (!Object.Equals(value, m_enSceneValueType))
				{
					// Runs before the field changes. If the user declines, it throws
					// OperationAbortedException, and the type, notification and visibility stay
					// unchanged.
					CheckOkToDeleteAssociations("SceneValueType", value);
					SceneValueType enOldType = m_enSceneValueType;
					m_enSceneValueType = value;
					PropertyChanged("SceneValueType", enOldType, m_enSceneValueType);
					// Called after the field is updated, so visibility is evaluated against the
					// new type.
					CommunicationObjectVisibilityChanged();
				}
			}
		}

		#endregion Public Propeties

		#region Overriden Element Methods

		/// <summary>
		/// Every element class that is supposed to be localized must implement this method
		/// to initialize its name property with a new multi-lingual resource object with the
		/// given uniqueness rule and localized caption property.
		/// </summary>
		public override void InitializeCaption()
		{
			Root rRoot = Root;
			if (rRoot == null) return;
			if (rRoot.Device == null) return;
			TextResourceManager rManager = rRoot.Device.TextResourceManager;
			if (rManager == null) return;
			
			string strKey = GetStdCaption(rManager, UniquenessRule.Global);
			Caption = rManager.FindOrAddTextResource(strKey);
		}

		protected override void CreateExternalCommunicationObjects()
		{
			// The names "SceneSwitch" and "SceneValue" must match the strings tested in
			// IsCommunicationObjectVisible and CheckOkToDeleteAssociations.
			m_aclExternalCommunicationObjects = new CommunicationObject[2];
			// Create two objects, which are both connected with this element:
			m_aclExternalCommunicationObjects[0] = // 1 bit
				new CommunicationObject(this, "SceneSwitch", false, 1, 1, "WTU");
			m_aclExternalCommunicationObjects[1] = // 8 bit
				new CommunicationObject(this, "SceneValue", false, 5, 1, "WTU");
		}

		// This method causes that the communication objects are displayed or hidden
		// depending on the selected datatype.
		protected override bool IsCommunicationObjectVisible(CommunicationObject co)
		{
			if (co.Name == "SceneSwitch")
			{
				return (this.SceneValueType == SceneValueType.Size1Bit);
			}
			// Objects with any other name stay visible regardless of the type.
			return (co.Name != "SceneValue" || this.SceneValueType == SceneValueType.Size1Byte);
		}

		void CheckOkToDeleteAssociations(string strProperty, object value)
		{
			ArrayList clObjectsToDelete = new ArrayList();
			foreach (CommunicationObject comObj in CommunicationObjects)
			{
				// Only objects that already have group addresses need the user's consent.
				if (comObj.GroupAddresses.Length > 0)
				{
					if (strProperty == "SceneValueType")
					{
						// The switch object is listed when the new type's numeric value is
						// nonzero. The value object is listed for any type other than Size1Byte.
						if ((byte)((SceneValueType) value) != 0 && comObj.Name == "SceneSwitch")
						{
							clObjectsToDelete.Add(comObj);
						}
						if ((SceneValueType) value != SceneValueType.Size1Byte && comObj.Name == "SceneValue")
						{
							clObjectsToDelete.Add(comObj);
						}
					}
				}
			}
			// The confirmation is asked only when at least one linked object would lose its
			// addresses.
			if (clObjectsToDelete.Count > 0 && !OkToDeleteAssociations
				(this, strProperty, (CommunicationObject[]) clObjectsToDelete.ToArray(typeof(CommunicationObject))))
			{
				throw new OperationAbortedException();
			}
		}

		#endregion Overridden Element Methods

		#region Helper Methods for XML Serialization

		protected SceneChannel(System.Runtime.Serialization.SerializationInfo clInfo,
			System.Runtime.Serialization.StreamingContext clContext) : base(clInfo, clContext)
		{
		}

		#endregion
		
	}
}
