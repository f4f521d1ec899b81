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
	/// Business object for a single scene functional block.
	/// </summary>
	[Serializable, UIImage(UIElementImageIndex.Scene), LocalizedText("ElementClass_Scene")]
	public class Scene : FunctionElement
	{
		#region Private Fields

		private byte[] m_abSceneValues;

		private byte[] m_abSceneValuesFromImage;

		#endregion

		#region Constructors

		// The default constructor must be public for instantiation.
		public Scene()
		{
			// Scene values are held in fixed fifteen-slot arrays. Channel indexes passed to the
			// accessors must lie in 0 to 14.
			m_abSceneValues = new byte[15];
			for (int count = 0; count < 15; count++)
			{
				m_abSceneValues[count] = 2; // invalid value as default
			}
		}

		#endregion

		#region Public Methods

		[LocalizedText("ElementScene_SceneValues", "2|PropCategory_Function"),
		DisplayOrder(200), Browsable(false)]
		public byte[] SceneValues
		{
			get { return m_abSceneValues; }
			set
			{
				// Object.Equals compares array references here. Assigning the very array returned
				// by the getter therefore raises no change notification, even if its contents were
				// edited in place.
				if (!Object.Equals(value, m_abSceneValues))
				{
					// The old contents are copied before the in-place update so the notification
					// can report both states. The stored array instance is kept, never replaced by
					// the assigned one.
					byte[] abOldValues = (byte[]) m_abSceneValues.Clone();
					// A value longer than fifteen entries throws IndexOutOfRangeException. Slots
					// beyond value.Length keep their current contents.
					for (int iCount = 0; iCount < value.Length; iCount++)
					{
						if (value[iCount] != m_abSceneValues[iCount])
						{
							m_abSceneValues[iCount] = value[iCount];
							// The image copy exists only after SceneValuesFromImage was set, and
							// is then kept in step with each changed slot.
							if (m_abSceneValuesFromImage != null)
							{
								m_abSceneValuesFromImage[iCount] = value[iCount];
							}
						}
					}
					PropertyChanged("SceneValues", abOldValues, m_abSceneValues);
				}
			}
		}

		[Browsable(false)]
		public byte[] SceneValuesFromImage
		{
			get { return m_abSceneValuesFromImage; }
			set
			{
				if (value != null)
				{
					// Always allocated with fifteen slots, whatever the length of the given array.
					// The values are copied, not the reference.
					m_abSceneValuesFromImage = new byte[15];
					for (int iCount = 0; iCount < value.Length; iCount++)
					{
						m_abSceneValuesFromImage[iCount] = value[iCount];
					}
					for (int iCount = value.Length; iCount < 15; iCount++)
					{
						m_abSceneValuesFromImage[iCount] = 2; // invalid value as default
					}
				}
				else
				{
					m_abSceneValuesFromImage = null;
				}
			}
		}

		public byte GetSceneValue(byte bChannel)
		{
			return m_abSceneValues[bChannel];
		}

		public void SetSceneValue(byte bChannel, byte bValue)
		{
			// Both operands are boxed bytes, so this compares values rather than references.
			if (!Object.Equals(bValue, m_abSceneValues[bChannel]))
			{
				byte[] abOldValues = (byte[]) m_abSceneValues.Clone();
				m_abSceneValues[bChannel] = bValue;
				if (m_abSceneValuesFromImage != null)
				{
					m_abSceneValuesFromImage[bChannel] = bValue;
				}
				PropertyChanged("SceneValues", abOldValues, m_abSceneValues);
			}
		}

        #endregion

        #region Public Properties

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
        
		#endregion

		#region Private Methods

		/// <summary>
		/// Adds property descriptors to the ArrayList given as parameter that describe the
		/// defined scene values. The property descriptors will contain a localized caption
		/// retrieved by the caption property of the scene channel defining the value.
		/// Instead of the String type, the enumerations SceneValue1Bit or SceneValue8Bit
		/// will be used.
		/// </summary> <param name="props">list of property descriptors</param>
		/// <param name="attributes">not used by this method</param>
        protected override void AddAdditionalPropertyDescriptors(PropertyDescriptorCollection props, Attribute[] attributes)
		{
			// Do nothing if the parent is not a scene module:
			SceneModule rSceneModule = (SceneModule) Parent;
			// A scene without a parent gets no per-channel properties.
			if (rSceneModule == null) return;
			
			// Get the text resource manager:
			TextResourceManager rManager = null;
			Root rRoot = Root;
			if (rRoot != null && rRoot.Device != null)
			{
				rManager = rRoot.Device.TextResourceManager;
			}

			// Call AddClientPropertyDesciptor for each defined scene channel:
			int iValueCount = 0;
			foreach (Element child in rSceneModule.Children)
			{
				if (child is SceneChannel)
				{
					SceneChannel rSceneChannel = (SceneChannel) child;
					string strDisplayName = null; // is read from caption
					if (rManager != null)
					{
						strDisplayName = rManager.GetText(rSceneChannel.Caption, 0);
					}
					if (strDisplayName == null || strDisplayName.Length == 0)
					{
						// Use a generic display name if no caption exists
						strDisplayName = String.Format("#{0}", iValueCount);
					}
					Attribute[] attrs = new Attribute[]
					{
						new LocalizedTextAttribute(null, "3|PropCategory_Values"),
						new DisplayOrderAttribute(1000 + iValueCount)
					};
					string strPropertyName = String.Format("SceneValue[{0}]", iValueCount);
					ElementPropertyDescriptor propDesc = new ElementPropertyDescriptor(strPropertyName, attrs);
					propDesc.OverrideDisplayName(strDisplayName);
					propDesc.SetComponentType(typeof(Scene));

					// Every type other than Size1Bit is shown with the 8-bit enumeration.
					if (rSceneChannel.SceneValueType == SceneValueType.Size1Bit)
					{
						propDesc.SetPropertyType(typeof(SceneValue1Bit));
						propDesc.OverrideConverter(new LocalizedEnumConverter(typeof(SceneValue1Bit), ResFactory.ResourceManager, "Enum_SceneValue1Bit"));
					}
					else
					{
						propDesc.SetPropertyType(typeof(SceneValue8Bit));
						propDesc.OverrideConverter(new LocalizedEnumConverter(typeof(SceneValue8Bit), ResFactory.ResourceManager, "Enum_SceneValue8Bit"));
					}

					props.Add(propDesc);
					++iValueCount;
				}
			}
		}
		
		public override TypeConverter.StandardValuesCollection FilterEnumValues(Type clEnumType, TypeConverter.StandardValuesCollection clValues)
		{
			TypeConverter.StandardValuesCollection clFilteredValues = clValues;

			// The 1-bit list keeps only the first three standard values. This throws if fewer than
			// three are supplied.
			if (clEnumType == typeof(SceneValue1Bit))
			{
				ArrayList clList = new ArrayList(3);
				clList.Add(clFilteredValues[0]);  // Inactive
				clList.Add(clFilteredValues[1]);  // Off
				clList.Add(clFilteredValues[2]);  // On
				clFilteredValues = new TypeConverter.StandardValuesCollection(clList);
			}
			else if (clEnumType == typeof(SceneValue8Bit))
			{
				ArrayList clList = new ArrayList(clFilteredValues);
				// After the first removal the former index 3 moves to index 2. Together both calls
				// drop the original entries at indexes 2 and 3.
				clList.RemoveAt(2);
				clList.RemoveAt(2);
				clFilteredValues = new TypeConverter.StandardValuesCollection(clList);
			}

			return clFilteredValues;
		}

		#endregion Private Methods

		#region Helper Methods for XML Serialization

		protected Scene(System.Runtime.Serialization.SerializationInfo clInfo,
			System.Runtime.Serialization.StreamingContext clContext) : base(clInfo, clContext)
		{
		}

		#endregion

	} //class Scene
}
