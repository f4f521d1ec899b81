/*
 * Wraps a PropertyDescriptor so the grid shows localized category and display names and localized
 * boolean and enum converters, with converters and editors that callers can override per instance.
 * A descriptor either delegates to an original descriptor or, when built from a name only, serves
 * indexed pseudo-properties such as group-address links and scene values, whose index is parsed
 * from the name. When the grid commits a shared text reference, SetValue offers to change every
 * other use of it, grouping the changes in one undo unit. ElementPropertyComparer puts descriptors
 * carrying DisplayOrderAttribute first, in ascending order.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing.Design;
using System.Resources;
using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region class ElementPropertyDescriptor
	public class ElementPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// Upper bound for category indexes in Category. An index above 27 makes the prefix count
		/// negative, and the string constructor then throws.
		/// </summary>
		private const int MaxCategories = 27;
		private PropertyDescriptor	m_clOriginal;
		private Type				m_clComponentType = null;
		private Type				m_clPropertyType = null;
		private bool				m_boReadOnly;
		private LocalizedTextAttribute m_clLocalizedTextAttribute;
		private string m_strDisplayName;
		private TypeConverter m_clConverter;
		private UITypeEditor m_clEditor;
		bool m_boOverrideEditor;		// In fact "new" is meant, but this is mot matched with given null value for the editor
		public ElementPropertyDescriptor(PropertyDescriptor clOriginal)
			: base(clOriginal)
		{
			m_clOriginal = clOriginal;
			m_boReadOnly = clOriginal.IsReadOnly;
			// The localization attribute comes from the original descriptor. A null here makes
			// Category and DisplayName fall back to the base values.
			m_clLocalizedTextAttribute = (LocalizedTextAttribute)m_clOriginal.Attributes[typeof(LocalizedTextAttribute)];
			m_clConverter = null;
			m_clEditor = null;
			m_boOverrideEditor = false;
		}
		public ElementPropertyDescriptor(PropertyDescriptor clOriginal, Attribute[] aclAttributes)
			: base(clOriginal, aclAttributes)
		{
			m_clOriginal = clOriginal;
			m_boReadOnly = clOriginal.IsReadOnly;
			m_clLocalizedTextAttribute = (LocalizedTextAttribute)m_clOriginal.Attributes[typeof(LocalizedTextAttribute)];
			// The passed attributes are searched only when the original carries none, and the last
			// LocalizedTextAttribute in the array wins.
			if (m_clLocalizedTextAttribute == null && aclAttributes != null)
			{
				foreach (Attribute inputAttribute in aclAttributes)
				{
					if (inputAttribute is LocalizedTextAttribute)
					{
						m_clLocalizedTextAttribute = (LocalizedTextAttribute)inputAttribute;
					}
				}
			}
			m_clConverter = null;
			m_clEditor = null;
			m_boOverrideEditor = false;
		}
		/// <summary>
		/// Name-only descriptor with no original. Read-only state and localization come solely from
		/// the given attributes, and GetValue and SetValue handle the value by parsing Name.
		/// </summary>
		public ElementPropertyDescriptor(string strName, Attribute[] aclAttributes)
			: base(strName, aclAttributes)
		{
			m_clOriginal = null;
			m_boReadOnly = false;
			m_clLocalizedTextAttribute = null;
			if (aclAttributes != null)
			{
				foreach (Attribute clAttribute in aclAttributes)
				{
					if (clAttribute is ReadOnlyAttribute)
					{
						m_boReadOnly = ((ReadOnlyAttribute)clAttribute).IsReadOnly;
					}
					else if (clAttribute is LocalizedTextAttribute)
					{
						m_clLocalizedTextAttribute = (LocalizedTextAttribute)clAttribute;
					}
				}
			}
			m_clConverter = null;
			m_clEditor = null;
			m_boOverrideEditor = false;
		}
		public PropertyDescriptor Original
		{
			get { return m_clOriginal; }
		}
		/// <summary>
		/// One-way: nothing here clears the flag again.
		/// </summary>
		public void SetReadOnly()
		{
			m_boReadOnly = true;
		}
		/// <summary>
		/// Types set here take precedence over the original's in ComponentType and PropertyType.
		/// For name-only descriptors they are the only source, and GetValue compares against the
		/// property type set here.
		/// </summary>
		public void SetComponentType(Type clComponentType)
		{
			m_clComponentType = clComponentType;
		}
		public void SetPropertyType(Type clPropertyType)
		{
			m_clPropertyType = clPropertyType;
		}
		public LocalizedTextAttribute LocalizedTextAttribute
		{
			get { return m_clLocalizedTextAttribute; }
		}
		public override bool CanResetValue(object clComponent)
		{
			if (m_clOriginal != null)
			{
				return m_clOriginal.CanResetValue(clComponent);
			}
			// Without an original, a value can be reset only when a DefaultValueAttribute exists,
			// which matches ResetValue.
			return (this.Attributes[typeof(DefaultValueAttribute)] != null);
		}
		public override Type ComponentType
		{
			get
			{
				if (m_clComponentType != null)
				{
					return m_clComponentType;
				}
				if (m_clOriginal != null)
				{
					return m_clOriginal.ComponentType;
				}
				return null;
			}
		}
		public override string Category
		{
			get
			{
				// Get category from attributes
				if (m_clLocalizedTextAttribute != null && m_clLocalizedTextAttribute.CategoryKey != null)
				{
					ResourceManager clResources = ResourceFactory.ResFactory.ResourceManager;
					try
					{
						// CategoryIndex 0 prepends 27 zero-width spaces and index 2 prepends 25,
						// so a lower index gets a longer invisible prefix, and a negative index
						// adds none. A missing key or missing resource falls back to
						// base.Category.
						string strCategory = clResources.GetString(m_clLocalizedTextAttribute.CategoryKey);
						if (strCategory != null)
						{
							// Category available
							// Check if we need to prefix some invisible characters to force the ordering of the categories
							if (m_clLocalizedTextAttribute.CategoryIndex >= 0)
							{
								// Insert invisible characters
								strCategory = new string('\u200B', MaxCategories - m_clLocalizedTextAttribute.CategoryIndex) + strCategory;
							}
							// Done
							return strCategory;
						}
					}
					catch (MissingManifestResourceException)
					{
						// No resource available
					}
				}
				// Category not defined
				return base.Category;
			}
		}
		public override string DisplayName
		{
			get
			{
				// A name set through OverrideDisplayName wins over any resource lookup.
				if (m_strDisplayName != null)
				{
					return m_strDisplayName;
				}
				if (m_clLocalizedTextAttribute != null && m_clLocalizedTextAttribute.NameKey != null)
				{
					ResourceManager clResources = ResourceFactory.ResFactory.ResourceManager;
					try
					{
						string strName = clResources.GetString(m_clLocalizedTextAttribute.NameKey);
						if (strName != null)
						{
							if (m_clLocalizedTextAttribute.NameIndentation > 0)
							{
								// Each indentation level adds three non-breaking spaces, so
								// NameIndentation 2 prefixes six.
								strName = new string('\u00A0', 3 * m_clLocalizedTextAttribute.NameIndentation) + strName;
							}
							return strName;
						}
					}
					catch (MissingManifestResourceException)
					{
						// No resource available
					}
				}
				return base.DisplayName;
			}
		}
		public void OverrideDisplayName(string strName)
		{
			m_strDisplayName = strName;
		}
		public void OverrideConverter(TypeConverter clConverter)
		{
			m_clConverter = clConverter;
		}
		public void OverrideEditor(UITypeEditor clEditor)
		{
			m_clEditor = clEditor;
			m_boOverrideEditor = true;
		}
		public override string Description { get { return base.Description; } }
		public override bool IsReadOnly { get { return m_boReadOnly; } }
		/// <summary>
		/// Priority is the explicit override, then special cases based on the original's property
		/// type, then base.Converter. Name-only descriptors never get the localized converters.
		/// </summary>
		public override TypeConverter Converter
		{
			get
			{
				if (m_clConverter != null)
				{
					return m_clConverter;
				}
				TypeConverter clConverter = base.Converter;
				if (m_clOriginal != null)
				{
					if (m_clOriginal.PropertyType == typeof(bool))
					{
						clConverter = new LocalizedBooleanConverter(ResourceFactory.ResFactory.ResourceManager);
					}
					else if (m_clOriginal.PropertyType.IsEnum)
					{
						// Only the enum type's own LocalizedTextAttribute is read, not an
						// inherited one, and its NameKey goes to the converter. Without one, the
						// base converter stays.
						LocalizedTextAttribute[] aclLocAttributes = (LocalizedTextAttribute[])m_clOriginal.PropertyType.GetCustomAttributes(typeof(LocalizedTextAttribute), false);
						if (aclLocAttributes != null && aclLocAttributes.Length > 0 && aclLocAttributes[0].NameKey != null)
						{
							clConverter = new LocalizedEnumConverter(m_clOriginal.PropertyType, ResourceFactory.ResFactory.ResourceManager, aclLocAttributes[0].NameKey);
						}
					}
					else
					{
						TypeConverterAttribute[] converterAttributes = (TypeConverterAttribute[])m_clOriginal.PropertyType.GetCustomAttributes(typeof(TypeConverterAttribute), false);
						if (converterAttributes != null && converterAttributes.Length > 0)
						{
							// The converter is created by type name from the first
							// TypeConverterAttribute declared on the property type itself.
							Type clConverterType = Type.GetType(converterAttributes[0].ConverterTypeName);
							clConverter = (TypeConverter)Activator.CreateInstance(clConverterType);
						}
					}
				}
				return clConverter;
			}
		}
		public override object GetEditor(Type clEditorBaseType)
		{
			// Check if we need to override the editor
			if (clEditorBaseType == typeof(UITypeEditor) && m_boOverrideEditor)
			{
				// The flag lets OverrideEditor(null) suppress the editor entirely. Requests for
				// other editor base types are unaffected by the override.
				return m_clEditor;
			}
			if (m_clOriginal != null)
			{
				object clEditor = m_clOriginal.GetEditor(clEditorBaseType);
				// Check if we have default editor from type
				if (clEditorBaseType == typeof(UITypeEditor) && clEditor == null)
				{
					// When the original supplies no UITypeEditor, the property type's own
					// EditorAttribute is instantiated by its type name.
					EditorAttribute[] editorAttributes = (EditorAttribute[])m_clOriginal.PropertyType.GetCustomAttributes(typeof(EditorAttribute), false);
					if (editorAttributes != null && editorAttributes.Length > 0)
					{
						Type clEditorType = Type.GetType(editorAttributes[0].EditorTypeName);
						clEditor = Activator.CreateInstance(clEditorType);
					}
				}
				return clEditor;
			}
			return base.GetEditor(clEditorBaseType);
		}
		public override string Name
		{
			get
			{
				return base.Name;
			}
		}
		public override Type PropertyType
		{
			get
			{
				if (m_clPropertyType != null)
				{
					return m_clPropertyType;
				}
				if (m_clOriginal != null)
				{
					return m_clOriginal.PropertyType;
				}
				return null;
			}
		}
		public override void ResetValue(object clComponent)
		{
			if (m_clOriginal != null)
			{
				m_clOriginal.ResetValue(clComponent);
			}
			else
			{
				// Without an original, the default goes through SetValue, which writes only
				// SceneValue pseudo-properties.
				DefaultValueAttribute clDefaultValue = (DefaultValueAttribute)this.Attributes[typeof(DefaultValueAttribute)];
				if (clDefaultValue != null)
				{
					this.SetValue(clComponent, clDefaultValue.Value);
				}
			}
		}
		public override bool ShouldSerializeValue(object component)
		{
			// Name-only descriptors never report a value to serialize.
			return (m_clOriginal != null && m_clOriginal.ShouldSerializeValue(component));
		}
		public override object GetValue(object clComponent)
		{
			if (m_clOriginal != null)
			{
				return m_clOriginal.GetValue(clComponent);
			}
			// Group addresses
			if (clComponent is CommunicationObject && m_clPropertyType == typeof(GroupAddress) && this.Name.StartsWith("GroupAddress["))
			{
				// "GroupAddress[" has 13 characters, so "GroupAddress[3]" yields "3]", which is
				// trimmed to "3", giving index 3. Non-numeric text makes Convert.ToInt32 throw
				// FormatException.
				string strIndex = this.Name.Substring(13).TrimEnd(new char[] { ']' });
				int sdwIndex = Convert.ToInt32(strIndex);
				return ((CommunicationObject)clComponent).GroupAddresses[sdwIndex];
			}
			else if (clComponent is GroupAddress && m_clPropertyType == typeof(CommunicationObject) && this.Name.StartsWith("CommunicationObject["))
			{
				// Same parsing with the 20-character prefix "CommunicationObject[".
				string strIndex = this.Name.Substring(20).TrimEnd(new char[] { ']' });
				int sdwIndex = Convert.ToInt32(strIndex);
				return ((GroupAddress)clComponent).CommunicationObjects[sdwIndex];
			}
			if (clComponent is Scene && this.Name.StartsWith("SceneValue["))
			{
				// Uses the 11-character prefix "SceneValue[", and the index must fit in a byte.
				string strIndex = this.Name.Substring(11).TrimEnd(new char[] { ']' });
				byte bIndex = Convert.ToByte(strIndex);
				byte bValue = ((Scene)clComponent).GetSceneValue(bIndex);
				// The stored byte is cast to the 1-bit or 8-bit scene value type named by the
				// property type, with 8-bit as the default.
				if (m_clPropertyType == typeof(SceneValue1Bit))
				{
					return (SceneValue1Bit)bValue;
				}
				return (SceneValue8Bit)bValue;
			}
			// Any other name-only descriptor returns the component itself.
			return clComponent;
		}
		/// <summary>
		/// Walks the current call stack looking for PropertyGridView.CommitText or CommitValue,
		/// meaning a value committed from the grid. The walk stops at the first frame or method it
		/// cannot resolve and returns false.
		/// </summary>
		private bool IsCalledFromPropertyGridCommitText()
		{
			System.Diagnostics.StackTrace clStackTrace = new System.Diagnostics.StackTrace();
			for (int sdwIndex = 0; sdwIndex < clStackTrace.FrameCount; sdwIndex++)
			{
				System.Diagnostics.StackFrame clStackFrame = clStackTrace.GetFrame(sdwIndex);
				if (clStackFrame == null)
				{
					break;
				}
				System.Reflection.MethodBase clMethod = clStackFrame.GetMethod();
				if (clMethod == null || clMethod.ReflectedType == null)
				{
					break;
				}
				if (clMethod.ReflectedType.FullName == "System.Windows.Forms.PropertyGridInternal.PropertyGridView")
				{
					if (clMethod.Name == "CommitText" || clMethod.Name == "CommitValue")
					{
						return true;
					}
				}
			}
			return false;
		}
		public override void SetValue(object clComponent, object value)
		{
			if (m_clOriginal != null)
			{
				// Check if we have to replace multiple text references
				// This uses internal knowledge in the PropertyGrid! CommitText indicates a change from the UI
				bool boSetValue = false;
				// The shared-text prompt applies only to a TextRef on an Element committed from
				// the grid. Every other set goes straight to the normal case below.
				if (value is TextRef && clComponent is Element && IsCalledFromPropertyGridCommitText())
				{
					Root clRoot = ((Element)clComponent).Root;
					if (clRoot != null && clRoot.Device != null)
					{
						object clOldValue = GetValue(clComponent);
						TextResourceManager clTextResourceManager = clRoot.Device.TextResourceManager;
						TextRef clOldTextRef = (TextRef)clOldValue;
						TextRef clNewTextRef = (TextRef)value;
						// Nothing is asked when the reference is unchanged, the old one is null or
						// empty, or it is used in at most one place.
						if (!Object.Equals(clOldTextRef, clNewTextRef) && clOldTextRef != null)
						{
							if (!clOldTextRef.IsEmpty)
							{
								ResourceUsage[] clResourceUsage = clRoot.GetResourceUsage(clOldTextRef);
								if (clResourceUsage.Length > 1)
								{
									// One message key is used for exactly two usages and another
									// for more, and the count shown is usages minus one. The
									// default button is No.
									if (MessageBox.Show(
										string.Format(ResourceFactory.ResFactory.ResourceManager.GetString(clResourceUsage.Length == 2 ? "Message_ReplaceMultipleTexts2" : "Message_ReplaceMultipleTexts"), clTextResourceManager.GetText(clOldTextRef, 0), clResourceUsage.Length - 1),
										ResourceFactory.ResFactory.ResourceManager.GetString("Message_ChangeText"),
										MessageBoxButtons.YesNo,
										MessageBoxIcon.Question,
										MessageBoxDefaultButton.Button2) == DialogResult.Yes)
									{
										// Replace all other references
										ParentUndoUnit clUndoUnit = null;
										// With undo enabled, all reference replacements are
										// grouped in one parent undo unit.
										if (clRoot.Device.UndoManager.Enabled)
										{
											clUndoUnit = new ParentUndoUnit(false);
											clRoot.Device.UndoManager.Open(clUndoUnit);
										}
										try
										{
											foreach (ResourceUsage clUsage in clResourceUsage)
											{
												// Each usage's property is set by reflection to the
												// new TextRef. Afterwards boSetValue skips the
												// normal set below.
												clUsage.Element.GetType().InvokeMember(
													clUsage.Property,
													System.Reflection.BindingFlags.SetProperty,
													null,
													clUsage.Element,
													new object[] { value });
											}
											// End undo buffering
											if (clUndoUnit != null)
											{
												// On success the unit is closed with true and
												// nulled, so the finally block does not close it
												// again. An exception leaves it non-null, and it is
												// then closed with false.
												clRoot.Device.UndoManager.Close(clUndoUnit, true);
												clUndoUnit = null;
											}
											// Set value
											boSetValue = true;
										}
										finally
										{
											// Close open undo unit (error case)
											if (clUndoUnit != null)
											{
												clRoot.Device.UndoManager.Close(clUndoUnit, false);
											}
										}
									}
								}
							}
						}
					}
				}
				// Reached when the prompt did not apply or the user answered No.
				if (!boSetValue)
				{
					try
					{
						// Normal case
						m_clOriginal.SetValue(clComponent, value);
					}
					catch (ArgumentException)
					{
						// May happen with some types (e.g UInt32) -> try to perform a conversion to the type of the property
						if (m_clOriginal.PropertyType == typeof(UInt32) && value is Int64 ||
							m_clOriginal.PropertyType == typeof(UInt16) && value is Int32)
						{
							// An Int64 of 70000 for a UInt32 property becomes 70000u, while an
							// out-of-range value such as -1 makes Convert.ChangeType throw
							// OverflowException. Only these two type pairs are retried, and other
							// argument errors are rethrown.
							object clValue = Convert.ChangeType(value, m_clOriginal.PropertyType);
							m_clOriginal.SetValue(clComponent, clValue);
						}
						else
						{
							throw;
						}
					}
				}
			}
			else if (clComponent is Scene && this.Name.StartsWith("SceneValue["))
			{
				// Scene values are written back with the same name parsing as GetValue, and
				// Convert.ToByte throws outside 0..255. Name-only descriptors with other names
				// ignore the set.
				string strIndex = this.Name.Substring(11).TrimEnd(new char[] { ']' });
				byte bIndex = Convert.ToByte(strIndex);
				byte bValue = Convert.ToByte(value);
				((Scene)clComponent).SetSceneValue(bIndex, bValue);
			}
		}
	}
	#endregion

	#region class ElementPropertyComparer
	/// <summary>
	/// When both descriptors have DisplayOrder, the lower order comes first, so 200 sorts before
	/// 210. One with it sorts before one without. Otherwise the result comes from IComparable on x,
	/// or 0.
	/// </summary>
	public class ElementPropertyComparer : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			// Equal references -> true
			if (object.Equals(x, y))
			{
				return 0;
			}
			// Get objects
			PropertyDescriptor clL = (PropertyDescriptor)x;
			PropertyDescriptor clR = (PropertyDescriptor)y;
			DisplayOrderAttribute clDoL = (DisplayOrderAttribute)clL.Attributes[typeof(DisplayOrderAttribute)];
			DisplayOrderAttribute clDoR = (DisplayOrderAttribute)clR.Attributes[typeof(DisplayOrderAttribute)];
			if (clDoL != null && clDoR != null)
			{
				return clDoL.CompareTo(clDoR);
			}
			else if (clDoL != null)
			{
				return -1;
			}
			else if (clDoR != null)
			{
				return 1;
			}
			if (x is IComparable)
			{
				return ((IComparable)x).CompareTo(y);
			}
			return 0;
		}
	}
	#endregion
}
