/*
 * Provides the abstract base node of a device's document tree: each element holds its children, a
 * parent link that is not serialized, a caption text reference, and arrays of external and
 * internal communication objects. Structural edits (add, delete, copy, move, merge, paste) are
 * first checked by the Can... members. They then run inside an undo transaction, go through
 * InternalAddChild or InternalDeleteChild, and are reported to the owning Device, which is reached
 * through Root. Copies and merges are deep copies made by a binary serialization round trip; the
 * serialization constructor, GetObjectData and OnDeserialization together carry group address
 * associations, user-given object names and flags across it. The class also supplies its own
 * filtered property descriptors for property grids and writes its subtree as XML for reports.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Resources;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Xml;
	using Ixlavik.TouchPanel2V20.ResourceFactory;
	using System.Globalization;

	/// <summary>
	/// Base class for the TouchPanel 2 document object model
	///
	/// Classes which may be nested in the object tree should extend base. Use
	/// (ref = null) by default inside of the class for attribute which must
	/// always have a valid value. (_ARefs, Ref.Zero)is a better default than 
	/// (_ARefs = null). 
	/// Use GetDefaultText(string) in the constructor of each class to initialize
	/// the TextRefs (_ARefs = GetDefaultText(...)). 
	/// Overridden PreElementAdded may then call GetDefaultText(...) again and
	/// overwrite the default initialization with respect to the existing 
	/// TextResourceList
	/// </summary>
	[Serializable]
	public abstract class Element : ICustomTypeDescriptor, ISerializable, System.Runtime.Serialization.IDeserializationCallback
	{
		#region constructor, destructor, clipboard import and export, GUI constants

		/// <summary>
		/// Name under which ClipboardData is stored on the system clipboard; CanPaste,
		/// ClipboardContainsCutData, CopyToClipboard and PasteFromClipboard all use it.
		/// </summary>
		public const string ClipboardFormat = "TouchPanel2.Element";

		/// <summary>
		/// Children stay null until the Children property first creates them. The caption starts as
		/// an empty reference marked not initialized, so the first PostElementAdded calls
		/// InitializeCaption.
		/// </summary>
		protected Element () {
			m_aclChildren				= null;
			m_clParent					= null;
			m_clCaption					= new TextRef();
			m_boCaptionInitialized		= false;
			}


		#endregion
		#region general Functions and Properties

		/// <summary>
		/// Display text of the form "TypeName(caption)".
		/// </summary>
		public override string ToString() {
			string	strCaption;

			// An element without its own caption under a Container with a caption returns the
			// parent's ToString result unchanged, including the parent's type name.
			if (m_clCaption == null || m_clCaption.IsEmpty) {
				if (Parent is Container && Parent.Caption != null && !Parent.Caption.IsEmpty) {
					return Parent.ToString();
				}

				strCaption = "";
			}
			else {
				// With a device the caption is resolved in language index 0; a detached element
				// shows the raw resource number as "#n".
				Root root = Root;
				if (root != null && root.Device != null) {
					strCaption = root.Device.TextResourceManager.GetText (m_clCaption, 0);
				}
				else {
					strCaption = string.Format ("#{0}", m_clCaption.ToUInt16());
				}
			}

			return string.Format ("{0}({1})", GetType().Name, strCaption);
		}

		/// <summary>
		/// Determines which localized text string is used for displaying the
		/// pseudo type of an element.
		/// </summary>
		/// <param name="clType">Type to be converted.</param>
		/// <returns>Localized text.</returns>
		public static string GetLocalizedElementTypeName (Type clType) {
			// look for a name key at the element
			LocalizedTextAttribute[] attributes = (LocalizedTextAttribute[])clType.GetCustomAttributes (typeof(LocalizedTextAttribute), false);
			// Only the first LocalizedTextAttribute declared on the type itself counts (inherit is
			// false); its name key is looked up in the resource manager for the current UI
			// culture.
			if (attributes.Length > 0 && attributes[0].NameKey != null) {
				try {
					string name = ResFactory.ResourceManager.GetString (attributes[0].NameKey);
					if (name != null) {
						// When the name contains a fixed product string and the first company
						// attribute of the executing assembly contains either of two listed names,
						// that string is replaced by a variant.
						if (name.IndexOf ("Touch Panel 2") >= 0) {
							object[] attributesParent = Assembly.GetExecutingAssembly().GetCustomAttributes (typeof(AssemblyCompanyAttribute), false);
							if (attributesParent !=null && attributesParent.Length > 0) {
								string companyName = ((AssemblyCompanyAttribute)(attributesParent[0])).Company;
								if (companyName.IndexOf ("Briritor") >= 0 || 
									companyName.IndexOf ("Zallanex") >= 0) {
									name = name.Replace ("Touch Panel 2", "Touch Panel 7");
								}
							}
						}
						// A found name is returned whether or not a replacement happened; a null
						// lookup or a missing resource falls through to the plain type name.
						return name;
					}
				}
				catch (MissingManifestResourceException) {
					// OK, this case may happen...
				}
			}

			// if no localization is found, just take the simple name of the type
			return clType.Name;
		}
		
		/// <summary>
		/// Determines which image from the elements "icon"-image list is
		/// used for displaying the element.
		/// </summary>
		/// <returns>Index of image, if there is any, otherwise -1.</returns>
		[Browsable(false)]
		public virtual int ImageIndex {
			// Reads UIImageAttribute from the concrete type only, not from base classes, so a
			// subclass without its own attribute gets -1. CreateXml writes a non-negative index as
			// "E<n>".
			get {
				UIImageAttribute[] attributes = (UIImageAttribute[])GetType().GetCustomAttributes (typeof(UIImageAttribute), false);
				if (attributes.Length > 0) {
					return (int)attributes[0].UIElementImageIndex;
				}
				else {
					return -1;
				}
			}
		}
		
		[Browsable(false)]
		public Children Children {
			// Created on demand, so elements that never get children carry no collection, and
			// callers never receive null.
			get {
				if (m_aclChildren == null) {
					m_aclChildren = new Children();
				}
				return m_aclChildren;
			}
		}


		[Browsable(false)]
		public Element Parent {
			get {
				// Not serialized; OnDeserialization and UpdateAfterMerge set it again from the
				// parent side.
				return m_clParent;
			}
		}


		[Browsable(false)]
		public Root Root {
			get {
				Element parent;
				// Walks upward until it reaches a Root or passes the top, so a detached subtree
				// yields null rather than its topmost element.
				for (parent = this; parent != null && !(parent is Root); parent = parent.Parent)
					;

				return (Root)parent;
			}
		}


		[Browsable(false)]
		public UndoManager UndoManager {
			get {
				// Null when the element is not in a tree with a device; StartUndoTransaction and
				// EndUndoTransaction then skip undo handling.
				Root root = Root;
				if (root == null)
					return null;
				Device device = root.Device;
				if (device == null)
					return null;
				return device.UndoManager;
			}
		}


		[Browsable(false)]
		public CommunicationObject[] CommunicationObjects {
			get {
				// External objects come first and internal ones after them. For example, 3
				// external and 2 internal give a 5-element array with the internal ones at indices
				// 3 and 4. Reading ExternalCommunicationObjects creates the external objects on
				// first use. A new array is built on each call.
				if (ExternalCommunicationObjects == null && m_aclInternalCommunicationObjects == null) {
					return new CommunicationObject[0];
				}

				int externalLength = 0, internalLength = 0;
				if (ExternalCommunicationObjects != null) {
					externalLength = ExternalCommunicationObjects.Length;
				}
				if (m_aclInternalCommunicationObjects != null) {
					internalLength = m_aclInternalCommunicationObjects.Length;
				}
				CommunicationObject[] allCommObjs = new CommunicationObject[externalLength + internalLength];
				if (externalLength != 0) {
					Array.Copy (ExternalCommunicationObjects, 0, allCommObjs, 0, externalLength);
				}
				if (internalLength != 0) {
					Array.Copy (m_aclInternalCommunicationObjects, 0, allCommObjs, externalLength, internalLength);
				}
				return	allCommObjs;
			}
		}


		[Browsable(false)]
		public CommunicationObject[] VisibleCommunicationObjects {
			get {
				// Filters the combined array through IsCommunicationObjectVisible, which
				// subclasses override.
				return GetVisibleCommunicationObjects (CommunicationObjects);
			}
		}


		/// <summary>
		/// Two passes: the first counts visible objects so the result can be sized exactly, and the
		/// second copies them in their original order.
		/// </summary>
		private CommunicationObject[] GetVisibleCommunicationObjects (CommunicationObject[] aclCommObjs) {
			if (aclCommObjs == null)
				return aclCommObjs;

			int sdwCount = 0;
			for (int j=0; j<aclCommObjs.Length; j++) {
				CommunicationObject clCommObj = aclCommObjs[j];
				if (IsCommunicationObjectVisible (clCommObj))
					sdwCount++;
			}

			// When nothing is hidden, the input array itself is returned rather than a new one.
			if (sdwCount == aclCommObjs.Length)
				return aclCommObjs;

			CommunicationObject[] aclTemp = new CommunicationObject[sdwCount];
			int sdwInserted = 0;
			for (int j=0; j<aclCommObjs.Length; j++) {
				CommunicationObject clCommObj = aclCommObjs[j];
				if (IsCommunicationObjectVisible (clCommObj))
					aclTemp[sdwInserted++] = clCommObj;
			}
			return aclTemp;
		}


		/// <summary>
		/// Public function for retrieving a communication object out of the
		/// list of communication objects, based on the object name. The
		/// GetCommunicationObject function has not been used as a name already
		/// exists for an internal function with different behaviour
		/// </summary>
		/// <param name="strName">The name of the communication object</param>
		/// <returns>The communication object with the name that was given in
		/// input</returns>
		public CommunicationObject CommunicationObjectFromName(String strName)
		{
			// Linear search by Name over the combined array; the first match wins, and null is
			// returned when no name matches.
			if (CommunicationObjects != null) {
				foreach (CommunicationObject clCommObject in CommunicationObjects)
				{
					if (clCommObject.Name == strName)
						return clCommObject;
				}
			}
			return null;
		}


		/// <summary>
		/// Element name as shown in user interface. The property is defined
		/// only here to provide a place for the initialization to default if
		/// parent is a container. Example: first room's name to be set to
		/// "Room 1"
		/// </summary>
		[LocalizedText("Element_Caption", "1|PropCategory_Appearance")]
		[DisplayOrder (100)]
		public TextRef Caption {
			// Under a Container the element keeps no caption of its own: any non-empty value is
			// replaced by an empty reference and marked initialized. The parent's caption is then
			// what ToString, CreateXml and the read-only property grid entry show.
			get {
				if (Parent is Container && m_clCaption != null && !m_clCaption.IsEmpty) {
					m_clCaption = new TextRef();
					m_boCaptionInitialized = true;
				}
				return m_clCaption;
			}
			set {
				// Change notification, and with it an undo record, happens only when the value
				// differs by Equals. The initialized flag is set even for an equal value, so a
				// later PostElementAdded no longer replaces it.
				if (!Object.Equals (value, m_clCaption)) {
					TextRef oldValue = m_clCaption;
					m_clCaption = value;
					PropertyChanged ("Caption", oldValue, m_clCaption);
				}
				m_boCaptionInitialized = true;
			}
		}


		[Browsable(false)]
		public Boolean IsAncestorOf (Element clChild) {
			// Starts at the child's parent, so an element is never its own ancestor; the walk goes
			// to the top of the tree.
			for (Element parent=clChild.Parent; parent!=null; parent=parent.Parent) {
				if (parent==this)
					return true;
			}
			return false;
		}

		
		#endregion
		#region explicit editing functions

		[Browsable(false)]
		public virtual Type[] PossibleChildTypes {
			get {
				// The base accepts no child types. Overrides supply this list, which drives
				// CanImportChildren, CanAddChildren and therefore every add, copy and move.
				return new Type[0];
			}
		}


		[Browsable(false)]
		public virtual Boolean CanExport {
			get {
				return true;
			}
		}


		/// <summary>
		/// Determines whether a further child element may be imported into
		/// the current element.
		/// </summary>
		/// <returns>True, if the element allows import of further elements.
		/// </returns>
		[Browsable(false)]
		public virtual Boolean CanImportChildren {
			get {
				// Import is possible as soon as any child type is listed.
				return PossibleChildTypes.Length > 0;
			}
		}


		/// <summary>
		/// Returns 0 when clType is not in PossibleChildTypes by exact type match, so a subclass of
		/// a listed type is refused; otherwise returns -1. CanAddChild only tests for 0.
		/// </summary>
		public virtual int CanAddChildren (Type clType) {
			Type[] types = PossibleChildTypes;
			if (types == null)
				return 0;

			if (Array.IndexOf (types, clType) < 0)
				return 0;

			return -1;
		}
	

		public virtual Boolean CanAddChild (Element clChild) {
			if (clChild == null)
				return false;
			
			if (CanAddChildren (clChild.GetType()) == 0)
				return false;

			return true;
		}


		public virtual Boolean CanDeleteChild (Element clChild)
		{
			if (clChild == null)
				return false;
			
			// Only direct children can be deleted here; deeper descendants must be deleted through
			// their own parent.
			if (clChild.Parent != this)
				return false;

			return true;
		}


		public void AddChild (Element clChild)
		{
			// An index of -1 lets InternalAddChild ask GetChildDefaultPosition, or append.
			AddChild (clChild, -1);
		}


		public virtual void AddChild (Element clChild, int sdwIndex)
		{
			// Throws when the type is not accepted or when the child already has a parent; an
			// element must be detached, or be a fresh copy, before it is added.
			if (!CanAddChild (clChild))
				throw new ArgumentException();

			if (clChild.Parent != null)
				throw new ArgumentException();

			// The insertion and its notification are grouped in one undo unit; the unit is null
			// when undo is unavailable.
			ParentUndoUnit parentUndoUnit = StartUndoTransaction (true, "");
			try {
				InternalAddChild (clChild, sdwIndex);
				ChildAdded (clChild);
				EndUndoTransaction (parentUndoUnit, true);
			}
			catch (Exception exc) {
				// On failure the unit is closed without commit and the exception is rethrown, so
				// callers still see the error.
				Trace.WriteLine(string.Format("E#Error adding {0} to {1}: {2}", clChild.GetType().Name, GetType().Name, exc.Message));
				EndUndoTransaction (parentUndoUnit, false);
				throw;
			}
		}


		public virtual void DeleteChild (Element clChild)
		{
			if (!CanDeleteChild (clChild))
				throw new ArgumentException();

			ParentUndoUnit parentUndoUnit = StartUndoTransaction (true, "");
			try {
				// Group addresses are detached from the child's whole subtree inside the same undo
				// unit, before the child leaves the tree.
				clChild.RemoveAllGroupAdresses();
				// The position is taken before removal so that ChildDeleted can report where the
				// child was.
				int index = Children.IndexOf(clChild);
				InternalDeleteChild (clChild);
				ChildDeleted (clChild, index);
				EndUndoTransaction (parentUndoUnit, true);
			}
			catch (Exception exc) {
				Trace.WriteLine(string.Format("E#Error deleting {0} from {1}: {2}", clChild.GetType().Name, GetType().Name, exc.Message));
				EndUndoTransaction (parentUndoUnit, false);
				throw;
			}
		}


		public virtual Boolean CanAddCopyOf (Element clOriginal, int sdwIndex)
		{
			// Within one tree, an element cannot be copied into itself or into its own subtree:
			// the walk from this element to the top fails if it meets the original. An original
			// from another tree only needs the type check.
			if (clOriginal.Root == Root) {
				for (Element steps=this; steps!=null; steps=steps.Parent) {
					if (clOriginal == steps)
						return false;
				}
			}
			return CanAddChild (clOriginal);
		}


		public virtual Element AddCopyOf (Element clOriginal, int sdwIndex)
		{
			if (!CanAddCopyOf (clOriginal, sdwIndex))
				throw new ArgumentException();

			ParentUndoUnit parentUndoUnit = StartUndoTransaction (true, "");
			try {
				Element copy = null;
				// Deep copy by binary round trip: serialize the original, rewind, then deserialize
				// against this tree's device.
				using (MemoryStream stream = new MemoryStream()) {

					// serialize
					BinaryFormatter formatterBinarySerialize = new BinaryFormatter (null, new StreamingContext (StreamingContextStates.Persistence));
					// Simple assembly format writes assembly names without version details; the
					// reading formatter reuses the same settings so both sides agree.
					formatterBinarySerialize.AssemblyFormat = FormatterAssemblyStyle.Simple;
					formatterBinarySerialize.Serialize (stream, clOriginal);
					stream.Seek (0, SeekOrigin.Begin);

					// The context carries the target device into the serialization constructor and
					// OnDeserialization. No ExportOptions are set on the writing side, so
					// GetObjectData writes neither external associations nor flags for the copy.
					DeserializationContext deserializationContext = new DeserializationContext (Root.Device);			
					BinaryFormatter formatter = new BinaryFormatter (null, new StreamingContext (StreamingContextStates.Persistence, deserializationContext));
					formatter.AssemblyFormat = formatterBinarySerialize.AssemblyFormat;
					formatter.TypeFormat = formatterBinarySerialize.TypeFormat;
					// DeviceSerializationBinder resolves the type names written into the stream.
					formatter.Binder = new DeviceSerializationBinder();
					copy = (Element)formatter.Deserialize (stream);
					// Parent is not serialized anyway, but AddChild throws for any element with a
					// parent, so the copy is explicitly detached.
					copy.m_clParent = null;
				}

				// Lets the copy and its subtree drop their captions before insertion. With the
				// caption flag cleared, PostElementAdded during AddChild calls InitializeCaption
				// again.
				copy.PreAddAsCopy (copy, clOriginal, this);

				// The nested AddChild opens its own undo unit inside the outer one.
				AddChild (copy, sdwIndex);
				EndUndoTransaction (parentUndoUnit, true);
				return copy;
			}
			catch (Exception exc) {
				Trace.WriteLine(string.Format("E#Error adding copy of {0} to {1}: {2}", clOriginal.GetType().Name, GetType().Name, exc.Message));
				EndUndoTransaction (parentUndoUnit, false);
				throw;
			}
		}


		public virtual void PreAddAsCopy (Element clBase, Element clOriginal, Element clParent)
		{
			// Clears the copied caption so a default is chosen again on insertion.
			if (m_clCaption != null && !(this is NavigationButton)) {
				// Necessary for NavigationButtons which have a caption even if
				// they are a copy of page.
				m_clCaption = null;
				m_boCaptionInitialized = false;
			}
			// The same base, original and target parent are passed down, so overrides can relate
			// every descendant to the top of the copied tree.
			foreach (Element child in Children)
				child.PreAddAsCopy (clBase, clOriginal, clParent);
		}


		public virtual Device.ImportResult Merge (
										ImportExportData clSrcData,
										Device.ImportOptions stImportOptions)
		{
			// The result collects the imported element and any non-fatal exceptions from
			// deserialization.
			Device.ImportResult result = new Device.ImportResult ();
			ParentUndoUnit parentUndoUnit = StartUndoTransaction (true, "");
			try {
				Element copy = null;
				
				// first create a separate copy of the tree that should be imported
				using (MemoryStream stream = new MemoryStream()) {
					// These options go into the writing context: both external and internal group
					// address associations are kept, and slideshow images are not all included.
					Device.ExportOptions stOptions = new Device.ExportOptions();
					stOptions.WithExternalGroupAddresses	= true;
					stOptions.WithInternalGroupAddresses	= true;
					stOptions.WithAllSlideshowImages		= false;

					// serialize
											
					BinaryFormatter formatter = new BinaryFormatter (null, new StreamingContext (StreamingContextStates.Persistence, stOptions));
					formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
					// The whole ImportExportData object is serialized and read back, so the result
					// shares no deserialized objects with clSrcData.
					formatter.Serialize (stream, clSrcData);
					stream.Seek (0, SeekOrigin.Begin);
	
					DeserializationContext deserializationContext = new DeserializationContext (Root.Device);
					// The import options decide in the serialization constructor which group
					// addresses are restored. PrepareRefMaps runs before Deserialize so the
					// context already holds its maps from the source data.
					deserializationContext.ImportOptions = stImportOptions;
					deserializationContext.PrepareRefMaps (clSrcData);
					BinaryFormatter formatter2 = new BinaryFormatter (null, new StreamingContext (StreamingContextStates.Persistence, deserializationContext));
					formatter2.AssemblyFormat = formatter.AssemblyFormat;
					formatter2.TypeFormat = formatter.TypeFormat;
					formatter2.Binder = new DeviceSerializationBinder();
					
					ImportExportData imported = (ImportExportData)formatter2.Deserialize (stream);
					// Only the root element of the imported data becomes the new child; it is
					// appended at the end.
					copy = imported.Root;
					copy.m_clParent = null;
					// Errors caught during OnDeserialization, such as a group address that could
					// not be attached, are passed to the caller as non-fatal.
					result.AddExceptions (deserializationContext.NonFatalExceptions);
				}
				AddChild (copy, -1);
				result.ImportedElement = copy;
				EndUndoTransaction (parentUndoUnit, true);
				return result;
			}
			catch (Exception exc) {
				// ImportedElement is set only after AddChild succeeds, so a failure before that
				// names ImportExportData in the trace message.
				string strImported = result.ImportedElement != null ? result.ImportedElement.GetType().Name : typeof (ImportExportData).Name;
				Trace.WriteLine(string.Format("E#Error merging {0} to {1}: {2}", strImported, GetType().Name, exc.Message));
				EndUndoTransaction (parentUndoUnit, false);
				throw;
			}
		}


		public virtual bool CanMoveElement (Element clElement, int sdwIndex)
		{
			// Moves across trees are refused; another device's element has to be copied instead.
			if (clElement.Root != Root)
				return false;
			
			// As with copies, an element cannot be moved into itself or into its own subtree.
			for (Element clSteps=this; clSteps!=null; clSteps=clSteps.Parent) {
				if (clElement == clSteps)
					return false;
			}

			// Within the same parent, an out-of-range index means the last position, and the move
			// is refused when the element already sits there. For example, with three children and
			// the element at index 2, index -1 becomes 2 and the result is false.
			if (clElement.Parent == this) {
				if (sdwIndex < 0 || sdwIndex >= clElement.Parent.Children.Count) {
					sdwIndex = clElement.Parent.Children.Count - 1;
				}
				if (clElement.Parent.Children[sdwIndex] == clElement) {
					return false;
				}
				else
					return true;
			}

			// Coming from another parent, only the type check applies; MoveElement detaches the
			// element from its old parent.
			return (CanAddChild (clElement));
		}


		public virtual void MoveElement (Element clElement, int sdwIndex)
		{
			// A refused move that would leave the element where it is returns silently; any other
			// refusal throws.
			if (!CanMoveElement (clElement, sdwIndex)) {
				if (clElement.Parent == this) {
					if (sdwIndex < 0 || sdwIndex >= clElement.Parent.Children.Count) {
						sdwIndex = clElement.Parent.Children.Count - 1;
					}
					if (clElement.Parent.Children[sdwIndex] == clElement) {
						return;
					}
				}
				throw new ArgumentException();
			}

			ParentUndoUnit parentUndoUnit = StartUndoTransaction (true, "");
			try {
				Element oldParent = clElement.Parent;
				// fromIndex is captured before removal. For a move within the same parent, the
				// later insert uses sdwIndex in the already shortened list.
				int fromIndex = oldParent.Children.IndexOf(clElement);
				// A request with -1 never equals fromIndex, so a paste into the same parent always
				// moves the element to its default position or to the end.
				if (oldParent != this || fromIndex != sdwIndex) {
					oldParent.Children.Remove(clElement);				// already added to ownerDevice.undoInterceptor.undoList
					clElement.m_clParent = null;						// already added to ownerDevice.undoInterceptor.undoList
					oldParent.ChildDeleted (clElement, fromIndex);	// already added to ownerDevice.undoInterceptor.undoList
					// InternalAddChild runs PreElementAdded and PostElementAdded again for the
					// moved element, now with the new parent.
					InternalAddChild (clElement, sdwIndex);
					ChildAdded (clElement);		// already added to ownerDevice.undoInterceptor.undoList
				}
				EndUndoTransaction (parentUndoUnit, true);
			}
			catch (Exception exc) {
				Trace.WriteLine(string.Format("E#Error moving {0} to {1}: {2}", clElement.GetType().Name, GetType().Name, exc.Message));
				EndUndoTransaction (parentUndoUnit, false);
				throw;
			}
		}


		[Browsable(false)]
		public virtual Boolean CanCopy {
			get {
				return true;
			}
		}


		[Browsable(false)]
		public virtual Boolean CanCut {
			get {
				return true;
			}
		}


		[Browsable(false)]
		public virtual Boolean CanPaste {
			get {
				try {
					// Platform clipboard failures surface as ExternalException and mean no paste.
					IDataObject data = Clipboard.GetDataObject();
					// When the clipboard holds other data, the static record of the last written
					// element is cleared as well.
					if (!data.GetDataPresent (ClipboardFormat)) {
						ClipboardData.Clear();
						return false;
					}
					ClipboardData clipboardData = data.GetData (ClipboardFormat) as ClipboardData;
					// Returns false when the clipboard object cannot be read as ClipboardData at
					// all, or when its element cannot be resolved in this process.
					if (clipboardData == null || clipboardData.m_clElement == null)
						return false;
					// A cut is pasted as a move, so the same tree and position rules apply; a copy
					// is pasted as a deep copy.
					if (clipboardData.m_enDropEffect == DragDropEffects.Move) {
						return CanMoveElement (clipboardData.m_clElement, -1);
					}
					else {
						return CanAddCopyOf (clipboardData.m_clElement, -1);
					}
				}
				catch (ExternalException) {
					// the clipboard is not readable, no paste
					return false;
				}
			}
		}


		/// <summary>
		/// Gives the element of a pending cut, or null when the clipboard holds a copy, other data
		/// or nothing readable.
		/// </summary>
		public static Element ClipboardContainsCutData {
			get {
				try {
					IDataObject data = Clipboard.GetDataObject();
					if (!data.GetDataPresent (ClipboardFormat)) {
						ClipboardData.Clear();
						return null;
					}
					ClipboardData clipboardData = data.GetData (ClipboardFormat) as ClipboardData;
					if (clipboardData == null)
						return null;
					if (clipboardData.m_enDropEffect != DragDropEffects.Move) {
						return null;
					}
					else {
						return clipboardData.m_clElement;
					}
				}
				catch (ExternalException) {
					// the clipboard is not readable, no paste
					return null;
				}
			}
		}


		public virtual void CopyToClipboard (DragDropEffects enDropEffect)
		{
			// Registers the custom format name with the platform before it is used.
			DataFormats.GetFormat (ClipboardFormat);
			if (enDropEffect == DragDropEffects.Move) {
				// Cut and copy are guarded by separate overridable flags, both true by default.
				if (!CanCut)
					throw new InvalidOperationException();
			}
			else {
				if (!CanCopy)
					throw new InvalidOperationException();
			}

			DataObject dataObject = new DataObject();
			// ClipboardData records the element and the effect. When it is serialized for the
			// clipboard, only a Guid and the effect are written, and the element itself is kept in
			// static fields.
			ClipboardData clipboardData = new ClipboardData (this, enDropEffect);
			dataObject.SetData (ClipboardFormat, clipboardData);
			// False: the data is not left on the clipboard after the process exits.
			Clipboard.SetDataObject (dataObject, false);
		}


		public virtual void PasteFromClipboard()
		{
			IDataObject dataObject = Clipboard.GetDataObject();
			if (!dataObject.GetDataPresent (ClipboardFormat)) {
				ClipboardData.Clear();
				throw new InvalidOperationException();
			}
			ClipboardData clipboardData = dataObject.GetData (ClipboardFormat) as ClipboardData;
			if (clipboardData == null)
				throw new InvalidOperationException();

			if (clipboardData.m_enDropEffect == DragDropEffects.Move) {
				// -1 moves the element to its default position, or to the end of this element's
				// children.
				MoveElement (clipboardData.m_clElement, -1);

				// It is essential for the program that the internal clipboard representation be cleared after 
				// it was used once for a cut-and-paste. If it is not cleared, the program it tricked to think
				// that multiple pastes should result in a move-operation which means the element would be
				// "moved" to different places now. This causes problems with the paste button's availability.
				// Unfortunately, this call to OleSetClipboard fails quite often since it is blocked by other
				// programs that use the clipboard.
				for (int i=0; i<10; i++) {
					// OleSetClipboard with a null data object empties the clipboard. Up to 10
					// tries are made 10 ms apart, about 100 ms in all, and the static record is
					// cleared only on success.
					if (OleSetClipboard (IntPtr.Zero) >= 0) {
						ClipboardData.Clear();
						break;
					}
					else
						Thread.Sleep (10);
				}

			}
			else {
	            // A copied element can be pasted repeatedly, and each paste makes an independent
	            // deep copy.
	            AddCopyOf (clipboardData.m_clElement, -1);
			}
		}


		#endregion
		#region functions for information retrieval on attached resources

		/// <summary>
		/// Scans public instance properties whose declared type is exactly the runtime type of
		/// clResourceRef and compares their values with Equals. Each hit becomes one ResourceUsage
		/// naming the property, so UpdateAfterMerge can later set it by name. Returns null, not an
		/// empty array, when nothing matches.
		/// </summary>
		public virtual ResourceUsage[] GetResourceUsage (ResourceRef clResourceRef, Boolean boRecursive)
		{
			if (clResourceRef == null)
				return null;

			ArrayList									clAccu	= null;
			System.Reflection.PropertyInfo[]			ainfos	= GetType().GetProperties (System.Reflection.BindingFlags.Instance |
																						   System.Reflection.BindingFlags.Public |
																						   System.Reflection.BindingFlags.FlattenHierarchy);
			foreach (System.Reflection.PropertyInfo info in ainfos) {
				if (info.PropertyType == clResourceRef.GetType()) {
					ResourceRef resourceRef = (ResourceRef)info.GetValue (this, null);
					if (resourceRef != null && resourceRef.Equals (clResourceRef)) {
						// found requested resourceRef embedded in this element
						if (clAccu == null)
							clAccu = new ArrayList();
						ResourceUsage usage = new ResourceUsage (this, info.Name);
						clAccu.Add (usage);
					}
				}
			}

			if (boRecursive) {
				foreach (Element child in Children) {
					ResourceUsage[] asubusages = child.GetResourceUsage (clResourceRef, boRecursive);
					if (asubusages != null) {
						if (clAccu == null)
							clAccu = new ArrayList();
						clAccu.AddRange (asubusages);
					}
				}
			}

			if (clAccu == null)
				return null;

			return (ResourceUsage[])clAccu.ToArray (typeof (ResourceUsage));
		}


		public ResourceUsage[] GetResourceUsage (ResourceRef clResourceRef)
		{
			// Convenience overload that always searches the whole subtree.
			return GetResourceUsage (clResourceRef, true);
		}


		/// <summary>
		/// Collects non-empty references held in properties of exactly type clType, with duplicates
		/// removed by Contains, optionally from the whole subtree. Returns null when none are
		/// found.
		/// </summary>
		public ResourceRef[] GetUsedResources (Type clType, Boolean boRecursive)
		{
			ArrayList									clAccu	= null;
			System.Reflection.PropertyInfo[]			ainfos	= GetType().GetProperties (System.Reflection.BindingFlags.Instance |
																						   System.Reflection.BindingFlags.Public |
																						   System.Reflection.BindingFlags.FlattenHierarchy);
			foreach (System.Reflection.PropertyInfo info in ainfos) {
				if (info.PropertyType == clType) {
					ResourceRef resourceRef = (ResourceRef)info.GetValue (this, null);
					if (resourceRef != null && !resourceRef.IsEmpty) {
						// found resource reference of desired type
						if (clAccu == null)
							clAccu = new ArrayList();
						if (!clAccu.Contains (resourceRef))
							clAccu.Add (resourceRef);
					}
				}
			}

			if (boRecursive) {
				foreach (Element child in Children) {
					ResourceRef[] childrefs = child.GetUsedResources (clType, boRecursive);
					if (childrefs != null) {
						// found non-empty array of references from subelements tree
						if (clAccu == null) {
							clAccu = new ArrayList();
						}
						foreach (ResourceRef resourceRef in childrefs) {
							// add references from subtree to result container if not already there
							if (!clAccu.Contains (resourceRef))
								clAccu.Add (resourceRef);
						}
					}
				}
			}

			if (clAccu == null)
				return null;

			// The array's element type is clType, so callers can cast the result to that reference
			// array type.
			return (ResourceRef[])clAccu.ToArray (clType);
		}


		/// <summary>
		/// Depth-first search: this element's own objects first, then each child subtree in order.
		/// The first object with matching scope and index wins; null means not found anywhere.
		/// </summary>
		public virtual CommunicationObject CommunicationObjectFromObjectIndex (Boolean boInternal, Int16 swObjectIndex) 
		{
			if (CommunicationObjects != null) {
				foreach (CommunicationObject CommObj in CommunicationObjects) {
					if (CommObj.Internal == boInternal && CommObj.ObjectIndex == swObjectIndex) 
						return CommObj;
				}
			}
			foreach (Element child in Children) {
				CommunicationObject found = child.CommunicationObjectFromObjectIndex (boInternal, swObjectIndex);
				if (found != null)
					return found;
			}
			return null;
		}


		/// <summary>
		/// Group addresses of all objects of this element and, if requested, of its subtree,
		/// without duplicates; returns null when there are none.
		/// </summary>
		public virtual GroupAddress[] GetUsedGroupAddresses (Boolean boRecursive)
		{
			ArrayList									clAccu	= null;
			foreach (CommunicationObject clObj in CommunicationObjects) {
				foreach (GroupAddress clGroupAddress in clObj.GroupAddresses) {
					if (clAccu == null)
						clAccu = new ArrayList();
						
					if (!clAccu.Contains (clGroupAddress))		// all TopOfDevices GroupAddress are unique -> no problems
						clAccu.Add (clGroupAddress);
				}
			}

			if (boRecursive) {
				foreach (Element child in Children) {
					GroupAddress[] childrefs = child.GetUsedGroupAddresses (boRecursive);
					if (childrefs != null) {
						// found non-empty array of references from subelements tree
						foreach (GroupAddress resourceRef in childrefs) {
							// add references from subtree to result container if not already there
							if (clAccu == null)
								clAccu = new ArrayList();
								
							if (!clAccu.Contains (resourceRef))		// all TopOfDevices GroupAddress are unique -> no problems
								clAccu.Add (resourceRef);
						}
					}
				}
			}

			if (clAccu == null)
				return null;

			return (GroupAddress[])clAccu.ToArray (typeof (GroupAddress));
		}


		#endregion
		#region functions for creation/reading of image

		public virtual void CreateImage (CreateImageContext ctxt)
		{
			// Resets every object index to -1; CreateXMLObjectNodes writes a blank number for any
			// index still negative.
			InvalidateCommunicationObjectIndexes();
		}
		
		
		public virtual void LoadFromImage (LoadImageContext ctxt)
		{
		}


		public virtual void FixUpCommunicationObjects (CreateImageContext ctxt, UInt16 wOffsObjIndex)
		{
		}


		#endregion
		#region functions for consistency check

		public virtual void Check (ICheckResult clResult, Device.CheckOptions enOptions)
		{
			// The base has no rules of its own and only forwards to every child, so an override
			// that skips it leaves the subtree unchecked.
			foreach (Element child in Children)
				child.Check (clResult, enOptions);
		}


		#endregion
		#region functions overridable for user interface support

		protected virtual Attribute[] GetAdditionalAttributes (PropertyDescriptor clDescr)
		{
			// Null means the descriptor is wrapped without extra attributes.
			return null;
		}


		protected virtual void InitElementPropertyDescriptor (ElementPropertyDescriptor clDescr)
		{
			// Under a Container the caption entry is read-only and shows the parent's caption
			// text, or an empty text when there is no parent caption or no device.
			if (clDescr.Name == "Caption" && Parent is Container) {
				clDescr.SetReadOnly();
				string strCaption = "";
				if (Parent.Caption != null && !Parent.Caption.IsEmpty) {
					Root root = Root;
					if (root != null && root.Device != null)
						strCaption = root.Device.TextResourceManager.GetText (Parent.Caption);
				}
				clDescr.OverrideConverter (new ConstantTextTypeConverter (strCaption));
			}
		}


		protected virtual void AddAdditionalPropertyDescriptors (PropertyDescriptorCollection props, Attribute[] attributes)
		{
		}


		/// <summary>
		/// The base passes all enum values through; overrides can narrow the choices the property
		/// grid offers.
		/// </summary>
		public virtual TypeConverter.StandardValuesCollection FilterEnumValues (Type clEnumType, TypeConverter.StandardValuesCollection clValues)
		{
			return clValues;
		}


		/// <summary>
		/// Get the categories of this element's properties in the order of
		/// their first appearance.
		/// </summary>
		/// <returns>List of categorie names.</returns>
		private string[] GetCategories()
		{
			// Uses the unfiltered descriptor set, so categories of hidden properties are listed
			// too; CreateXml emits a group only for categories that actually contain a browsable,
			// visible property. The order follows the sorted descriptor collection.
			ArrayList arrCategories = new ArrayList ();
			PropertyDescriptorCollection props = ((ICustomTypeDescriptor)this).GetProperties();
			if (props.Count > 0) {
				foreach (PropertyDescriptor prop in props) {
					if (prop.Category != null) {
						string strCat = prop.Category;
						if (!arrCategories.Contains (strCat))
							arrCategories.Add (strCat);
					}
				}
			}
			return (string[])arrCategories.ToArray (typeof (string));
		}


		/// <summary>
		/// Creates an XML tree from this element.
		/// </summary>
		/// <param name="clParent">Parent XML element the tree is appended to.</param>
		public virtual void CreateXml (XmlElement clParent)
		{
			// The node carries the type name, an optional icon key and a caption, and is appended
			// to the given parent before its contents are built.
			XmlDocument document = clParent.OwnerDocument;
			XmlElement element = document.CreateElement ("node");

			element.SetAttribute ("type", GetType().Name);
			int image = this.ImageIndex;
			if (image >= 0)
				element.SetAttribute ("icon", string.Format ("E{0}", image));

			string strCaption = "";
			// With a caption and a device, the text in language 0 is used, and a text starting
			// with the invisible marker is replaced by the localized type name. With a caption but
			// no device, the text stays empty. Without a caption, the localized type name is used.
			if (Caption != null && !Caption.IsEmpty) {
				Root root = Root;
				if (root != null && root.Device != null) {
					strCaption = root.Device.TextResourceManager.GetText (m_clCaption, 0);
					if (strCaption.StartsWith ("$Invisible$"))
						strCaption = GetLocalizedElementTypeName (GetType());
				}
			}
			else {
				strCaption = GetLocalizedElementTypeName (GetType());
			}
			element.SetAttribute ("caption", strCaption);

			clParent.AppendChild (element);

			// One "parameters" node collects the category groups and parameters; it is attached
			// only if it received any child node.
			XmlElement prop = document.CreateElement ("parameters");
			prop.SetAttribute ("name", ResFactory.ResourceManager.GetString ("Table_Parameters"));
			string[] aCategories = GetCategories();
			foreach (string cat in aCategories) {
				XmlElement group = null;
				// Only browsable properties that also pass IsPropertyVisible are listed.
				Attribute[] browsable = new Attribute[] { new BrowsableAttribute (true) };
				PropertyDescriptorCollection props = ((ICustomTypeDescriptor)this).GetProperties (browsable);
				if (props.Count > 0) {
					foreach (PropertyDescriptor prop2 in props) {
						if (prop2.Category.Equals (cat)) {
							if (group == null) {
								group = document.CreateElement ("group");
								// Category names may begin with zero-width spaces (U+200B), which
								// are removed for output.
								group.SetAttribute ("name", cat.TrimStart ('\u200B'));
								prop.AppendChild (group);
							}
							XmlElement parameter = document.CreateElement ("parameter");
							parameter.SetAttribute ("item", prop2.DisplayName);

							// enum values are treated differently and will already
							// give the desired value with this call
							string strValue;
							object	clValue;

							// The property's converter formats the value, with a context that
							// exposes this element and the descriptor; without a converter that
							// can produce strings, ToString is used.
							clValue = prop2.GetValue (this);
							TypeConverter clConverter = prop2.Converter;
							if (clConverter != null && clConverter.CanConvertTo (typeof (string)))
							     strValue = (string)clConverter.ConvertTo (new TypeDescriptorContext (this, prop2), null, clValue, typeof (string));
							else
								strValue = clValue.ToString();
							parameter.SetAttribute ("value", strValue);
							prop.AppendChild (parameter);
						}
					}
				}
			}

			if (prop.ChildNodes.Count > 0)
				element.AppendChild (prop);

			// External and internal tables are written separately, each limited to visible
			// objects.
			CreateXMLObjectNodes (document, element, GetVisibleCommunicationObjects (ExternalCommunicationObjects), false);
			CreateXMLObjectNodes (document, element, GetVisibleCommunicationObjects (InternalCommunicationObjects), true);
			// Children are written as nested nodes, so the XML tree has the same shape as the
			// element tree.
			foreach (Element child in Children) {
				child.CreateXml (element);	
			}
		}


		/// <summary>
		/// Returns whether a table was written; nothing is added for a null or empty array.
		/// </summary>
		private bool CreateXMLObjectNodes (XmlDocument clDocument, XmlElement clElementNode, CommunicationObject[] aclObjects, bool boInternal)
		{
			if (aclObjects != null && aclObjects.Length > 0) {

				XmlElement objects = clDocument.CreateElement ("objects");
				if (boInternal) {
					objects.SetAttribute ("scope", "internal");
					objects.SetAttribute ("name", ResFactory.ResourceManager.GetString ("Table_InternalObjects"));
				}
				else {
					objects.SetAttribute ("scope", "external");
					objects.SetAttribute ("name", ResFactory.ResourceManager.GetString ("Table_ExternalObjects"));
				}
				clElementNode.AppendChild (objects);
				
				// Column headers are stored as attributes of the table node and taken from the
				// localized resources.
				objects.SetAttribute ("h_number", ResFactory.ResourceManager.GetString ("Header_CommunicationObject_Number"));
				objects.SetAttribute ("h_name", ResFactory.ResourceManager.GetString ("Header_CommunicationObject_Name"));
				objects.SetAttribute ("h_function", ResFactory.ResourceManager.GetString ("Header_CommunicationObject_Function"));
				objects.SetAttribute ("h_type", ResFactory.ResourceManager.GetString ("Header_CommunicationObject_Type"));
				objects.SetAttribute ("h_size", ResFactory.ResourceManager.GetString ("Header_CommunicationObject_Size"));
				objects.SetAttribute ("h_flags", ResFactory.ResourceManager.GetString ("Header_CommunicationObject_Flags"));
				objects.SetAttribute ("h_priority", ResFactory.ResourceManager.GetString ("Header_CommunicationObject_Priority"));
				objects.SetAttribute ("h_ga", ResFactory.ResourceManager.GetString ("Header_CommunicationObject_GroupAddresses"));

				foreach (CommunicationObject cobj in aclObjects) {

					XmlElement obj = clDocument.CreateElement ("object");
					// Missing values become a no-break space (U+00A0) so no cell is empty, as also
					// done for the flags below.
					obj.SetAttribute ("number", cobj.ObjectIndex<0 ? "\xA0" : cobj.ObjectIndex.ToString());
					obj.SetAttribute ("name", cobj.DisplayName != null && cobj.DisplayName.Length>0 ? cobj.DisplayName : "\xA0");
					obj.SetAttribute ("function", cobj.DisplayFunction != null && cobj.DisplayFunction.Length>0 ? cobj.DisplayFunction : "\xA0");
					// Size and priority texts are found by appending the enum value's name to a
					// fixed resource key prefix.
					obj.SetAttribute ("size", ResFactory.ResourceManager.GetString ("Enum_CommunicationObjectLength_" + cobj.Length));
					obj.SetAttribute ("type", cobj.DatapointTypeText);

					// The texts of the enabled flags are concatenated in a fixed order:
					// communication, read, write, transmission, update.
					StringBuilder flags = new StringBuilder();
					if (cobj.CommunicationEnabled) flags.Append (ResFactory.ResourceManager.GetString ("Flag_C"));
					if (cobj.ReadEnabled) flags.Append (ResFactory.ResourceManager.GetString ("Flag_R"));
					if (cobj.WriteEnabled) flags.Append (ResFactory.ResourceManager.GetString ("Flag_W"));
					if (cobj.TransmissionEnabled) flags.Append (ResFactory.ResourceManager.GetString ("Flag_T"));
					if (cobj.UpdateEnabled) flags.Append (ResFactory.ResourceManager.GetString ("Flag_U"));
					if (flags.Length == 0)
						flags.Append ("\xA0");				// empty cell output in OO crashes
					obj.SetAttribute ("flags", flags.ToString());

					obj.SetAttribute ("priority", ResFactory.ResourceManager.GetString ("Enum_TransmissionPriority_" + cobj.TransmissionPriority));
					// One child node per group address, holding its address text and name.
					foreach (GroupAddress clGroupAddress in cobj.GroupAddresses) {
						XmlElement ga = clDocument.CreateElement ("groupaddress");
						ga.SetAttribute ("address", clGroupAddress.AddressAsText);
						ga.SetAttribute ("caption", clGroupAddress.Name);
						obj.AppendChild (ga);
					}

					objects.AppendChild (obj);
				}
				return true;
			}
			return false;
		}


		#endregion
		#region change notification and undo support

		/// <summary>
		/// Reports the change to the device with undo recording; does nothing while the element is
		/// not in a tree with a device.
		/// </summary>
		protected void PropertyChanged (String strProperty, Object clOldValue, Object clNewValue)
		{
			Root root = Root;
			if (root != null && root.Device != null) {
				root.Device.ElementPropertyChanged (this, strProperty, clOldValue, clNewValue, true);
			}
		}


		/// <summary>
		/// Same notification, but it asks the device not to record undo.
		/// </summary>
		protected void PropertyChangedNoUndo (String strProperty, Object clOldValue, Object clNewValue)
		{
			Root root = Root;
			if (root != null && root.Device != null) {
				root.Device.ElementPropertyChanged (this, strProperty, clOldValue, clNewValue, false);
			}
		}


		protected void PropertyVisibilityChanged()
		{
			// Raw descriptors (noCustomTypeDesc true) are used, so hidden properties are included
			// and can be reset.
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties (this, true);
			foreach (PropertyDescriptor clProp in props) {
				// Only properties of a ResourceRef subclass are considered; IsSubclassOf excludes
				// the base type itself.
				if (!IsPropertyVisible (clProp) && clProp.PropertyType.IsSubclassOf (typeof (ResourceRef))) {
					// invisible property of ResourceRef type -> reset data to safe value (except some)
					bool reset = true;
					// A hidden user reference on any element other than a User is never reset to
					// empty. A non-zero reference is set to user number 0, and errors leave it
					// unchanged.
					if (clProp.PropertyType == typeof (UserRef)) {
						if (!(this is User)) {
							// User references may remain where users will be hidden later (default WebUser).
							// This causes an error message upon import in the client. Resetting to WebUser
							// here matches to the results of behaviour of the client and the IP device.
							try {
								UserRef userRef = (UserRef)clProp.GetValue (this);
								if (userRef != null && !userRef.IsEmpty && userRef.ToUInt16() != 0) {
									// see if pretty assumption holds that the only allowed reference is to webuser,
									// backup is no change to the setting
									clProp.SetValue (this, new UserRef ((UInt16)0));
								}
							}
							catch (Exception) {
								// do nothing
							}
							reset = false;
						}
					}
					else if (clProp.PropertyType == typeof (TextRef)) {
						if (clProp.Name == "Caption" || clProp.Name == "ChannelsCaption") {
							// these are used outside of the element -> don't reset
							reset = false;
						}
					}
					else if (clProp.PropertyType == typeof (PageRef)) {
						if (clProp.Name == "NavigationHomePageID") {
							// by convention, do not reset -> see documentation
							reset = false;
						}
					}
					// The default reset stores a new instance of the property's own reference type
					// made by its parameterless constructor; failures leave the value as it was.
					if (reset) {
						try {
							ResourceRef newObject = (ResourceRef)Activator.CreateInstance (clProp.PropertyType);
							clProp.SetValue (this, newObject);
						}
						catch (Exception) {
							// do nothing
						}
					}
				}
			}

			// The device is notified once, after all resets are done.
			Root root = Root;
			if (root != null && root.Device != null) {
				root.Device.ElementPropertyVisibilityChanged (this);
			}
		}


		/// <summary>
		/// Hidden objects lose their group addresses before the device is notified.
		/// </summary>
		internal void CommunicationObjectVisibilityChanged()
		{
			foreach (CommunicationObject co in CommunicationObjects) {
				if (!IsCommunicationObjectVisible (co)) {
					// projections may be allowed in general, but was done by someone else before objects became invisible, remove
					co.RemoveAllGroupAddresses();
				}
			}

			Root root = Root;
			if (root != null && root.Device != null) {
				root.Device.CommunicationObjectVisibilityChanged (this);
			}
		}


		/// <summary>
		/// Must be called after a child element was added. Triggers appropriate
		/// notification of an undo-list.
		/// </summary>
		/// <param name="clChild">Child that was added</param>
		protected void ChildAdded (Element clChild)
		{
			// The device is told about the addition, which is how it gets recorded for undo; with
			// no device nothing happens.
			Root root = Root;
			if (root != null && root.Device != null) {
				root.Device.ChildElementAdded (this, clChild);
			}
		}


		/// <summary>
		/// Must be called after a child element was deleted. Triggers
		/// appropriate notification of an undo-list.
		/// </summary>
		/// <param name="clChild">Child that was deleted</param>
		protected void ChildDeleted (Element clChild, int sdwIndex)
		{
			// Like ChildAdded, but it also passes the index the child held before removal.
			Root root = Root;
			if (root != null && root.Device != null) {
				root.Device.ChildElementDeleted (this, clChild, sdwIndex);
			}
		}


		/// <summary>
		/// With no device there is nobody to ask, so the deletion is allowed.
		/// </summary>
		protected Boolean OkToDeleteAssociations (Element clElement, String strProperty, CommunicationObject[] aclCommunicationObjectsToBeHidden)
		{
			Root root = Root;
			if (root != null && root.Device != null) {
				return root.Device.OkToDeleteAssociations (clElement, strProperty, aclCommunicationObjectsToBeHidden);
			}
			return true;
		}


		#endregion
		#region parent/child handling

		/// <summary>
		/// InternalAddChild calls this before Parent is set; clParent is the future parent.
		/// </summary>
		public virtual void PreElementAdded (Element clParent)
		{
		}


		/// <summary>
		/// Runs after insertion, when Parent and Root are available, so InitializeCaption can use
		/// the device's text resources. The flag makes this happen once per element, unless a copy
		/// clears it again.
		/// </summary>
		public virtual void PostElementAdded()
		{
			if (!m_boCaptionInitialized) {
				InitializeCaption();
				m_boCaptionInitialized = true;
			}

			// Children are copied into a list first, so a child's PostElementAdded may change this
			// collection without breaking the loop.
			ArrayList clChangedElements = new ArrayList(Children.Count);
			foreach (Element clElement in Children) {
				clChangedElements.Add (clElement);
			}

			foreach (Element clElement in clChangedElements) {
				clElement.PostElementAdded();
			}
		}


		/// <summary>
		/// -1 selects GetChildDefaultPosition, or the end.
		/// </summary>
		protected void InternalAddChild (Element clChild)
		{
			InternalAddChild (clChild, -1);
		}


		/// <summary>
		/// This is an unfortunate work-around to be used where an element may
		/// be added outside a parent context. It still allows multiple
		/// initialization of text resources if the parent context is set
		/// afterwards. This should be redesigned. (Data members of decendent
		/// class should be either initialized by constructor or by PreElementAdded,
		/// but never together.)
		/// </summary>
		public virtual void InitializeCaption()
		{
		}


		/// <summary>
		/// How GetStdCaption numbers default captions: not at all, among siblings, or across the
		/// whole tree.
		/// </summary>
		protected enum UniquenessRule {
			None,
			WithinParent,
			Global
		};


		/// <summary>
		/// Builds a default caption from the type's localized name, or its simple name when no
		/// localized name is found.
		/// </summary>
		protected string GetStdCaption (TextResourceManager clTextResourceManager, UniquenessRule enUniquenessRule)
		{
			string strCaption = null;

			// look for a name key at the element
			LocalizedTextAttribute[] attributes = (LocalizedTextAttribute[])GetType().GetCustomAttributes (typeof(LocalizedTextAttribute), false);
			if (attributes.Length > 0 && attributes[0].NameKey != null) {
				try {
					strCaption = ResFactory.ResourceManager.GetString (attributes[0].NameKey);
				}
				catch (MissingManifestResourceException) {
					// should never happen, just to be safe
				}
			}

			// if no localization is found, just take the simple name of the type
			if (strCaption == null) {
				strCaption = GetType().Name;
			}

			// With a parent and a numbering rule, a blank and a number are appended. For example,
			// with the name "Button" and WithinParent, siblings of the same type captioned "Button
			// 1" and "Button 3" give "Button 4": the highest number plus one, not the first gap.
			// Without a parent, no number is added.
			if (enUniquenessRule != UniquenessRule.None && Parent != null) {
				// find unique caption by suffix enumeration of the form "Button 1" etc.
				strCaption += " ";	// blank is significant
				int sdwUniquifier = 1;
				if (enUniquenessRule == UniquenessRule.WithinParent) {
					DetermineNextUniquifier (clTextResourceManager, strCaption, ref sdwUniquifier, Parent, false);
				}
				else if (enUniquenessRule == UniquenessRule.Global) {
					DetermineNextUniquifier (clTextResourceManager, strCaption, ref sdwUniquifier, Root, true);
				}
				strCaption += sdwUniquifier.ToString();		// blank is significant
			}

			return strCaption;
		}

		
		/// <summary>
		/// Raises sdwUniquifier above every numeric suffix it finds. Only elements of exactly the
		/// same type, other than this one, whose caption begins with the prefix including its
		/// trailing blank are counted; suffixes that are not decimal numbers are skipped. In
		/// recursive mode it descends into every child, whatever its type.
		/// </summary>
		protected void DetermineNextUniquifier (TextResourceManager clTextResourceManager, string strCaption, ref int sdwUniquifier, Element clParent, bool boRecursive)
		{
			foreach (Element clChild in clParent.Children) {
				if (clChild != this && clChild.GetType() == GetType()) {
					TextRef clCaption = clChild.Caption;
					if (clCaption != null && !clCaption.IsEmpty) {
						string strChildCaption = clTextResourceManager.GetText (clCaption, 0);
						if (strChildCaption.StartsWith (strCaption)) {
							string strSuffix = strChildCaption.Substring (strCaption.Length);
							try {
								// For example, prefix "Button " and caption "Button 12" give the
								// suffix "12", so a lower counter becomes 13.
								int sdwNumber = Convert.ToInt32 (strSuffix, 10);
								if (sdwNumber >= sdwUniquifier)
									sdwUniquifier = sdwNumber + 1;
							}
							catch (FormatException) {
							}
						}
					}
				}

				if (boRecursive) {
					DetermineNextUniquifier (clTextResourceManager, strCaption, ref sdwUniquifier, clChild, boRecursive);
				}
			}
		}


		/// <summary>
		/// Returns null when no device or text manager is reachable, or when language 0 has an
		/// empty code. Otherwise the key is looked up in that language, falling back to the default
		/// resource culture on any failure, and the text is stored through GetDefaultText.
		/// </summary>
		protected TextRef GetLocalizedDefaultText (string strKey)
		{
			// check existing resource
			string strText = null;
			try {
				Root	root = Root;
				if (root == null || root.Device == null || root.Device.TextResourceManager == null) {
					return null;
				}

				string	strLanguageCode = root.Device.TextResourceManager.GetLanguageCode (0);
				if (strLanguageCode == "") {
					return null;
				}

				CultureInfo culture = new CultureInfo (strLanguageCode);
				strText = ResFactory.ResourceManager.GetString (strKey, culture);
			}
			catch (Exception) {
				// do nothing
			}

			if (strText == null) {
				strText = ResFactory.ResourceManager.GetString (strKey);
			}

			return GetDefaultText (strText);
		}


		/// <summary>
		/// With a device, the text manager finds or adds a resource for the text. A detached
		/// element gets an empty reference instead, which a later PostElementAdded can replace.
		/// </summary>
		protected TextRef GetDefaultText (string strText)
		{
			Root	root = Root;
			if (root != null && root.Device != null) {
				TextResourceManager textResourceManager = root.Device.TextResourceManager;
				if (textResourceManager != null) {
					return textResourceManager.FindOrAddTextResource (strText);
				}
			}
			return new TextRef();
		}


		/// <summary>
		/// -1 means no preferred position, so InternalAddChild appends.
		/// </summary>
		protected virtual int GetChildDefaultPosition (Element clChild)
		{
			return -1;
		}


		/// <summary>
		/// The order matters: PreElementAdded sees the future parent before Parent is set, then the
		/// child is inserted, and PostElementAdded runs last so the subtree is fully linked. An
		/// index that is still negative or past the end appends; for example, with 4 children,
		/// index 7 lands at position 4.
		/// </summary>
		protected void InternalAddChild (Element clChild, int sdwIndex)
		{
			clChild.PreElementAdded (this);
			clChild.m_clParent = this;

			if (sdwIndex < 0)
				sdwIndex = GetChildDefaultPosition (clChild);
			if (sdwIndex < 0 || sdwIndex >= Children.Count) {
				Children.Add (clChild);
			}
			else {
				Children.InsertAt (sdwIndex, clChild);
			}
			
			clChild.PostElementAdded();
		}


		/// <summary>
		/// Relinks the child without the Pre/Post hooks and without device notifications; a
		/// negative index or one equal to Count appends.
		/// </summary>
		internal void InternalMoveElement (Element clChild, int sdwIndex)
		{
			clChild.Parent.Children.Remove (clChild);
			clChild.m_clParent = this;
		
			if (sdwIndex < 0 || sdwIndex == Children.Count) {
				Children.Add (clChild);
			}
			else {
				Children.InsertAt (sdwIndex, clChild);
			}
		}


		public virtual void PreElementDeleted()
		{
		}


		public virtual void PostElementDeleted (Element clParent)
		{
		}


		/// <summary>
		/// The hooks bracket the removal: PreElementDeleted still sees its parent, and
		/// PostElementDeleted receives the former parent because Parent is already null by then.
		/// </summary>
		internal void InternalDeleteChild (Element child)
		{
			child.PreElementDeleted();
			Children.Remove (child);
			child.m_clParent = null;
			child.PostElementDeleted (this);
		}


		/// <summary>
		/// Returns null for an empty reference or when no device is reachable; wLang defaults to
		/// language 0.
		/// </summary>
		protected string GetStringFromTextRef (TextRef clTextRef, UInt16 wLang = 0)
		{
			if (clTextRef == null || clTextRef.IsEmpty)
				return null;

			Root root = Root;
			if (root == null)
				return null;

			Device device = root.Device;
			if (device == null)
				return null;
			
			return device.TextResourceManager.GetText (clTextRef, wLang);
		}


		/// <summary>
		/// True means the text should be saved. That is always the case for empty references and
		/// never when no device or text manager is reachable. Otherwise it holds only when the text
		/// differs from the localized default for strDefaultKey in language 0, falling back to the
		/// default culture.
		/// </summary>
		protected bool ImplementShouldSerializeText (TextRef clTextRef, string strDefaultKey)
		{
			if (clTextRef == null || clTextRef.IsEmpty)
				return true;

			Root root = Root;
			if (root == null || root.Device == null)
				return false;
			
			TextResourceManager textResourceManager = root.Device.TextResourceManager;
			if (textResourceManager == null)
				return false;

			string strText = textResourceManager.GetText (clTextRef);
			string strLanguageCode = root.Device.TextResourceManager.GetLanguageCode (0);

			string strLocalizedText = null;
			try {
				CultureInfo culture = new CultureInfo (strLanguageCode);
				strLocalizedText = ResFactory.ResourceManager.GetString (strDefaultKey, culture);
			}
			catch (Exception) {
				// do nothing
			}
			if (strLocalizedText == null) {
				strLocalizedText = ResFactory.ResourceManager.GetString (strDefaultKey);
			}

			return (strText != strLocalizedText);
		}		
		

		#endregion
		#region prerequisites and methods needed by the property descriptors

		/// <summary>
		/// Base visibility is the Browsable attribute. Overrides can hide properties depending on
		/// state, and GetProperties, PropertyVisibilityChanged and CreateXml all honour the result.
		/// </summary>
		protected virtual Boolean IsPropertyVisible (PropertyDescriptor clProp)
		{
			return clProp.IsBrowsable;
		}


		/// <summary>
		/// Retrieves default value for this property.
		/// </summary>
		/// <returns>Default value or null if this property has no default.
		/// </returns>
		public virtual object GetPropertyDefaultValue (PropertyDescriptor clProp)
		{
			// Only an explicit DefaultValueAttribute supplies a default.
			DefaultValueAttribute clDefaultAttribute = (DefaultValueAttribute)clProp.Attributes[typeof(DefaultValueAttribute)];
			if (clDefaultAttribute != null) {
				return clDefaultAttribute.Value;
			}
			return null;
		}


		#endregion
		#region protected methods for derived classes, ready for overriding

		/// <summary>
		/// Created on first read by CreateExternalCommunicationObjects. The flag is not serialized,
		/// so a deserialized element creates its objects again on first read.
		/// </summary>
		internal CommunicationObject[] ExternalCommunicationObjects {
			get {
				if (!m_boExternalCommunicationObjectsCreated) {
					CreateExternalCommunicationObjects();
					m_boExternalCommunicationObjectsCreated = true;
				}
				return m_aclExternalCommunicationObjects;
			}
		}

		/// <summary>
		/// The base creates an empty array and keeps any array already present; overrides fill
		/// m_aclExternalCommunicationObjects.
		/// </summary>
		protected virtual void CreateExternalCommunicationObjects()
		{
			if (m_aclExternalCommunicationObjects == null) {
				m_aclExternalCommunicationObjects = new CommunicationObject[0];
			}
		}


		/// <summary>
		/// Unlike the external objects, these are serialized with the element and may be null.
		/// </summary>
		internal CommunicationObject[] InternalCommunicationObjects {
			get {
				return m_aclInternalCommunicationObjects;
			}
		}


		/// <summary>
		/// The base shows every object; overrides hide objects depending on state.
		/// </summary>
		protected virtual Boolean IsCommunicationObjectVisible (CommunicationObject clCommunicationObject)
		{
			return true;
		}


		/// <summary>
		/// External objects are read through the property, so they exist before the reset.
		/// </summary>
		protected void InvalidateCommunicationObjectIndexes()
		{
			if (ExternalCommunicationObjects != null)
				foreach (CommunicationObject clCommunicationObject in ExternalCommunicationObjects)
					clCommunicationObject.ObjectIndex = -1;

			if (m_aclInternalCommunicationObjects != null)
				foreach (CommunicationObject clCommunicationObject in m_aclInternalCommunicationObjects)
					clCommunicationObject.ObjectIndex = -1;
		}


		/// <summary>
		/// Recursive over the whole subtree; DeleteChild calls it before the child is removed.
		/// </summary>
		private void RemoveAllGroupAdresses()
		{
			foreach (CommunicationObject clCommObj in CommunicationObjects) {
				clCommObj.RemoveAllGroupAddresses();
			}
			foreach (Element clChild in Children) {
				clChild.RemoveAllGroupAdresses();
			}
		}


		/// <summary>
		/// Binds a merged subtree to this device. Group addresses are swapped for the device's own
		/// instances, and text, symbol, page image and slideshow image references are remapped into
		/// the device's resource managers. Each element handles only its own properties
		/// (GetResourceUsage with false) and then recurses into its children.
		/// </summary>
		internal virtual void UpdateAfterMerge (ImportExportData clData)
		{
			Device device = Root.Device;
			
			foreach (CommunicationObject clObj in CommunicationObjects) {
				if (clObj.GroupAddresses != null) {
					for (int i=0; i<clObj.GroupAddresses.Length; i++) {
						// find existing group address
						GroupAddress clGroupAddress = clObj.GroupAddresses[i];
						// An address is kept only if the device has it with the same length or
						// with unknown size; otherwise it is removed from the object.
						GroupAddress clExisting = device.FindGroupAddress (clGroupAddress);
						if (clExisting != null) {
							if (	clExisting.Length == clGroupAddress.Length 
								 || clExisting.Length == CommunicationObjectLength.SizeUnknown ) {
								if (!Object.ReferenceEquals (clExisting, clGroupAddress))
									clObj.ReplaceExternalGroupAddress (i, clExisting);
							}
							else {
								clObj.RemoveGroupAddress (clGroupAddress);
								// Removal shifts the array, so the index steps back to visit the
								// entry that moved into position i.
								i--;
							}
						}
						else {
							// address does not exist on device, remove from imported nodes
							clObj.RemoveGroupAddress (clGroupAddress);
							i--;
						}
					}
				}
			}

			// find resource references to resource managers
			TextRef[] aclSrcTexts = clData.TextResourceManager.GetResources();
			// Destination references are built only for source texts this element uses. Empty ones
			// map to an empty reference; others map to a device text found or added by content.
			if (aclSrcTexts.Length > 0) {
				// create new text only if text is used
				TextRef[] aclDstTexts = new TextRef[aclSrcTexts.Length];
				ResourceUsage[][] aclTextRefUsages = new ResourceUsage[aclSrcTexts.Length][];
				for (int i=0; i<aclSrcTexts.Length; i++) {
					aclTextRefUsages[i] = GetResourceUsage (aclSrcTexts[i], false);
					if (aclTextRefUsages[i] != null) {
						if (aclSrcTexts[i].IsEmpty) {
							aclDstTexts[i] = new TextRef();
						}
						else {
							string strText = clData.TextResourceManager.GetText (aclSrcTexts[i], 0);
							aclDstTexts[i] = device.TextResourceManager.FindOrAddTextResource (strText);
						}
					}
				}
				// Properties are rewritten in a second pass, after all usages were collected, so a
				// destination reference equal to a later source reference is not remapped a second
				// time.
				for (int i=0; i<aclSrcTexts.Length; i++) {
					if (aclTextRefUsages[i] != null) {
						// update properties referring to text if reachable from tree
						foreach (ResourceUsage use in aclTextRefUsages[i]) {
							use.Element.GetType().GetProperty (use.Property).SetValue (use.Element, aclDstTexts[i], null);
						}
					}
				}
			}

			ResourceRef[] aclSrcSymbols = clData.SymbolResourceManager.GetResources();
			// Symbols, page images and slideshow images follow the same two-pass scheme: the image
			// is looked up by content in the device's manager and added when not found.
			if (aclSrcSymbols.Length > 0) {
				// create new symbol only if symbol is used
				ResourceRef[] aclDstSymbols = new SymbolRef[aclSrcSymbols.Length];
				ResourceUsage[][] aclSymbolRefUsages = new ResourceUsage[aclSrcSymbols.Length][];
				for (int i=0; i<aclSrcSymbols.Length; i++) {
					aclSymbolRefUsages[i] = GetResourceUsage (aclSrcSymbols[i], false);
					if (aclSymbolRefUsages[i] != null) {
						if (aclSrcSymbols[i].IsEmpty) {
							aclDstSymbols[i] = new SymbolRef();
						}
						else {
							ImageResource img = clData.SymbolResourceManager.GetImage (aclSrcSymbols[i]);
							aclDstSymbols[i] = device.SymbolResourceManager.FindImageResource (img);
							if (aclDstSymbols[i] == null) {
								aclDstSymbols[i] = device.SymbolResourceManager.AddResource (img);
							}
						}
					}
				}

				for (int i=0; i<aclSrcSymbols.Length; i++) {
					if (aclSymbolRefUsages[i] != null) {
						// update properties referring to symbol if reachable from tree
						foreach (ResourceUsage use in aclSymbolRefUsages[i]) {
							use.Element.GetType().GetProperty (use.Property).SetValue (use.Element, aclDstSymbols[i], null);
						}
					}
				}
			}

			ResourceRef[] aclSrcPageImages = clData.PageImgResourceManager.GetResources();
			if (aclSrcPageImages.Length > 0) {
				// create new background picture only if used
				ResourceRef[] aclDstPageImages = new PageImgRef[aclSrcPageImages.Length];
				ResourceUsage[][] aclPageImageRefUsages = new ResourceUsage[aclSrcPageImages.Length][];
				for (int i=0; i<aclSrcPageImages.Length; i++) {
					aclPageImageRefUsages[i] = GetResourceUsage (aclSrcPageImages[i], false);
					if (aclPageImageRefUsages[i] != null) {
						if (aclSrcPageImages[i].IsEmpty) {
							aclDstPageImages[i] = new PageImgRef();
						}
						else {
							ImageResource img = clData.PageImgResourceManager.GetImage (aclSrcPageImages[i]);
							aclDstPageImages[i] = device.PageImgResourceManager.FindImageResource (img);
							if (aclDstPageImages[i] == null) {
								aclDstPageImages[i] = device.PageImgResourceManager.AddResource (img);
							}
						}
					}
				}

				for (int i=0; i<aclSrcPageImages.Length; i++) {
					if (aclPageImageRefUsages[i] != null) {
						// update properties referring to background image if reachable from tree
						foreach (ResourceUsage use in aclPageImageRefUsages[i]) {
							use.Element.GetType().GetProperty (use.Property).SetValue (use.Element, aclDstPageImages[i], null);
						}
					}
				}
			}

			ResourceRef[] aclSrcSlideshowImages = clData.SlideshowImgResourceManager.GetResources();
			if (aclSrcSlideshowImages.Length > 0) {
				// create new slideshow image only if used
				ResourceRef[] aclDstSlideshowImages = new SlideshowImgRef[aclSrcSlideshowImages.Length];
				ResourceUsage[][] aclSlideshowImageRefUsages = new ResourceUsage[aclSrcSlideshowImages.Length][];
				for (int i=0; i<aclSrcSlideshowImages.Length; i++) {
					aclSlideshowImageRefUsages[i] = GetResourceUsage (aclSrcSlideshowImages[i], false);
					if (aclSlideshowImageRefUsages[i] != null) {
						if (aclSrcSlideshowImages[i].IsEmpty) {
							aclDstSlideshowImages[i] = new SlideshowImgRef();
						}
						else {
							ImageResource img = clData.SlideshowImgResourceManager.GetImage (aclSrcSlideshowImages[i]);
							aclDstSlideshowImages[i] = device.SlideshowImgResourceManager.FindImageResource (img);
							if (aclDstSlideshowImages[i] == null) {
								aclDstSlideshowImages[i] = device.SlideshowImgResourceManager.AddResource (img);
							}
						}
					}
				}

				for (int i=0; i<aclSrcSlideshowImages.Length; i++) {
					if (aclSlideshowImageRefUsages[i] != null) {
						// update properties referring to slideshow image if reachable from tree
						foreach (ResourceUsage use in aclSlideshowImageRefUsages[i]) {
							use.Element.GetType().GetProperty (use.Property).SetValue (use.Element, aclDstSlideshowImages[i], null);
						}
					}
				}
			}

			// Parent links are set again before recursing, because a child's UpdateAfterMerge
			// reaches the device through Root.
			foreach (Element clChild in Children) {
				clChild.m_clParent = this;
				clChild.UpdateAfterMerge (clData);
			}
		}


		/// <summary>
		/// Opens a parent unit only when an enabled undo manager is reachable. A null result means
		/// nothing was opened, and EndUndoTransaction accepts it.
		/// </summary>
		protected ParentUndoUnit StartUndoTransaction (bool boUndoInReverseOrder = true, string strDescription = null)
		{
			ParentUndoUnit clUnit = null;
			UndoManager clUndoManager = UndoManager;
			if (clUndoManager != null && clUndoManager.Enabled) {
				clUnit = new ParentUndoUnit (boUndoInReverseOrder, strDescription);
				clUndoManager.Open (clUnit);
			}
			return clUnit;
		}


		/// <summary>
		/// Looks up the manager again through Root; a null unit or a disabled manager makes this a
		/// no-op.
		/// </summary>
		protected void EndUndoTransaction (ParentUndoUnit clUnit, bool boCommit = true)
		{
			if (clUnit != null) {
				UndoManager clUndoManager = UndoManager;
				if (clUndoManager != null && clUndoManager.Enabled) {
					clUndoManager.Close (clUnit, boCommit);
				}
			}
		}


		protected void ReportPropertyOutOfRange (String strProperty, Object clValue)
		{
			// The filtered descriptor set is tried first for its display name and range; the raw
			// set is the fallback for hidden properties.
			PropertyDescriptor clDescriptor = ((ICustomTypeDescriptor)this).GetProperties()[strProperty];
			if (clDescriptor == null)
				clDescriptor = TypeDescriptor.GetProperties(this, true)[strProperty];
			string strMessage;
			if (clDescriptor != null) {
				ElementPropertyDescriptor clPropDescr = new ElementPropertyDescriptor (clDescriptor);
				string strDisplayName = clPropDescr.DisplayName;
				RangeAttribute	clRange = (RangeAttribute)clPropDescr.Attributes[typeof (RangeAttribute)];
				if (clRange != null) {
					strMessage = string.Format (ResFactory.ResourceManager.GetString ("Message_ValueOutOfRangeSettingPropertyRange"),
												clValue, clRange.MinValue, clRange.MaxValue);
				}
				else {
					strMessage = string.Format (ResFactory.ResourceManager.GetString ("Message_ValueOutOfRangeSettingProperty"),
												clValue);
				}
			}
			else {
				strMessage = string.Format (ResFactory.ResourceManager.GetString ("Message_ValueOutOfRangeSettingProperty"),
											strProperty, clValue);
			}
			// Always throws. The message is localized and holds the value, plus the bounds when a
			// RangeAttribute is present.
			throw new ArgumentOutOfRangeException ("", null, strMessage);
		}


		#endregion
		#region interface ICustomTypeDescriptor

		/// <summary>
		/// These interface members forward to TypeDescriptor with noCustomTypeDesc true, so they do
		/// not call back into this implementation; only the two GetProperties members add
		/// behaviour.
		/// </summary>
		TypeConverter ICustomTypeDescriptor.GetConverter() 
		{
			return TypeDescriptor.GetConverter (this, true);
		}
 
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents (Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents (this, attributes, true);
		}
		
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents() 
		{
			return TypeDescriptor.GetEvents (this, true);
		}
		
		String ICustomTypeDescriptor.GetComponentName() 
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) 
		{
			return this;
		}
		
		AttributeCollection ICustomTypeDescriptor.GetAttributes() 
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		/// <summary>
		/// Filtered set: hidden properties are dropped, and each kept one is wrapped in
		/// ElementPropertyDescriptor with any extra attributes and per-element setup. Subclasses
		/// may then add descriptors, and the result is sorted by ElementPropertyComparer.
		/// </summary>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) 
		{
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties (this, attributes, true);
			PropertyDescriptorCollection newProps = new PropertyDescriptorCollection (null);
			foreach (PropertyDescriptor prop in props) {
				if (IsPropertyVisible (prop)) {
					Attribute[] additional = GetAdditionalAttributes (prop);
					ElementPropertyDescriptor newProp = 
						additional==null 
						? new ElementPropertyDescriptor (prop) 
						: new ElementPropertyDescriptor (prop, additional);
					InitElementPropertyDescriptor (newProp);
					newProps.Add (newProp);
				}
			}
			AddAdditionalPropertyDescriptors (newProps, attributes);
			return newProps.Sort (new ElementPropertyComparer ());
		}
		
		/// <summary>
		/// Unfiltered set: the same wrapping and sorting, but hidden properties stay in;
		/// GetCategories and ReportPropertyOutOfRange use it.
		/// </summary>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() 
		{
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties (this, true);
			PropertyDescriptorCollection newProps = new PropertyDescriptorCollection (null);
			foreach (PropertyDescriptor prop in props) {
				Attribute[] additional = GetAdditionalAttributes (prop);
				ElementPropertyDescriptor newProp = 
					additional==null 
					? new ElementPropertyDescriptor (prop) 
					: new ElementPropertyDescriptor (prop, additional);
				InitElementPropertyDescriptor (newProp);
				newProps.Add (newProp);
			}
			AddAdditionalPropertyDescriptors (newProps, null);
			return newProps.Sort (new ElementPropertyComparer ());
		}
		
		object ICustomTypeDescriptor.GetEditor(Type editorBaseType) 
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}
	
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		string ICustomTypeDescriptor.GetClassName() 
		{
			return TypeDescriptor.GetClassName(this, true);
		}


		#endregion
		#region interface ISerializable

		/// <summary>
		/// New attributes must not be added, unless OnDeserialized is extended
		/// for reading older data.
		/// </summary>
		protected virtual object LoadFieldValueFromOldData (SerializationInfo clInfo, Byte bSerializeVersion, FieldInfo clField)
		{
			// The base reads each field by name, as in the current format; overrides adapt fields
			// whose layout differed in older data versions.
			return clInfo.GetValue (clField.Name, clField.FieldType);
		}

		
		/// <summary>
		/// Restores every serializable field by name; for data versions below 5, each field goes
		/// through LoadFieldValueFromOldData.
		/// </summary>
		protected Element (SerializationInfo clInfo, StreamingContext clContext)
		{
			DeserializationContext context = clContext.Context as DeserializationContext;

			MemberInfo[] aclMembers = FormatterServices.GetSerializableMembers (GetType(), clContext);
			foreach (MemberInfo clMember in aclMembers) {
				FieldInfo clField = (FieldInfo)clMember;
				if (context != null && context.SerializeVersion < 5) {
					// old impementation, backward compatibility for .top files with version 3 and version 4
					object clValue = LoadFieldValueFromOldData (clInfo, context.SerializeVersion, clField);
					clField.SetValue (this, clValue);
				}
				else {
					clField.SetValue (this, clInfo.GetValue (clField.Name, clField.FieldType));
				}
			}

			// Without a DeserializationContext, internal associations are imported and external
			// ones are not; with a context, its import options decide.
			m_boImportExtGroupAddresses = false;
			m_boImportIntGroupAddresses = true;
			if (context != null) {
				m_boImportExtGroupAddresses	= context.ImportOptions.WithExternalGroupAddresses;
				m_boImportIntGroupAddresses	= context.ImportOptions.WithInternalGroupAddresses;
			}
			
			m_clDeserializedAssociations = null;
			// Associations are read only if at least one kind will be imported; OnDeserialization
			// then filters them address by address.
			if (m_boImportExtGroupAddresses || m_boImportIntGroupAddresses) {
				m_clDeserializedAssociations = (ArrayList)clInfo.GetValue ("ExtCommObjectAssociations", typeof (ArrayList));
			}

			m_clDeserializedExtObjectNames  = (ArrayList)clInfo.GetValue ("ExtObjectNames", typeof (ArrayList));
			m_clDeserializedExtObjectFlags  = (ArrayList)clInfo.GetValue ("ExtObjectFlags", typeof (ArrayList));

			// The context is kept only when OnDeserialization has deferred data to apply; it is
			// released there.
			if (       m_clDeserializedAssociations != null
					|| m_clDeserializedExtObjectNames != null 
					|| m_clDeserializedExtObjectFlags != null ) {
				m_clDeserializationContext = context;
			}
		}


		/// <summary>
		/// Writes every serializable field by name, then three extra entries that the serialization
		/// constructor reads back: external associations, user-given names and functions, and
		/// flags. Each of the three is always written, possibly as null.
		/// </summary>
		public virtual void GetObjectData (SerializationInfo clInfo, StreamingContext clContext)
		{
			MemberInfo[] aclMembers = FormatterServices.GetSerializableMembers (GetType(), clContext);
			foreach (MemberInfo clMember in aclMembers) {
				FieldInfo clField = (FieldInfo)clMember;
				clInfo.AddValue (clField.Name, clField.GetValue (this));
			}

			// left in for backwards compatibility
			bool boWithExtAssoc = false;
			// External associations are written only when the context holds export options that
			// request them.
			if (clContext.Context is Device.ExportOptions) {
				Device.ExportOptions stOptions = (Device.ExportOptions)clContext.Context;
				boWithExtAssoc = stOptions.WithExternalGroupAddresses;
			}
			
			CommunicationObject[] aclExternalCommunicationObjects = ExternalCommunicationObjects;
			ArrayList arrAssoc = null;
			if (boWithExtAssoc && aclExternalCommunicationObjects != null) {
				foreach (CommunicationObject clCommunicationObject in aclExternalCommunicationObjects) {
					GroupAddress[] aclGroupAddresses = clCommunicationObject.GroupAddresses;
					if (aclGroupAddresses != null) {
						foreach (GroupAddress clGroupAddress in aclGroupAddresses) {
							if (!clGroupAddress.Internal) {
								if (arrAssoc == null)
									arrAssoc = new ArrayList();
								// Flat pairs of object name and address, only for addresses that
								// are not internal; for example, one object with two addresses
								// adds four entries.
								arrAssoc.Add (clCommunicationObject.Name);
								arrAssoc.Add (clGroupAddress);
							}
						}
					}
				}
			}
			clInfo.AddValue ("ExtCommObjectAssociations", arrAssoc);

			ArrayList arrExtObjectNames = null;
			ArrayList arrExtObjectFlags = null;
			if (aclExternalCommunicationObjects != null && aclExternalCommunicationObjects.Length > 0) {
				// Two entries per object, display name then display function, each null when unset
				// or equal to its default. If no object has a custom value, the whole list becomes
				// null.
				arrExtObjectNames						= new ArrayList (aclExternalCommunicationObjects.Length * 2);
				// Flags are stored only when the context holds export options; otherwise the flag
				// list stays null and restoring flags is skipped.
				if (clContext.Context is Device.ExportOptions) {
					arrExtObjectFlags					= new ArrayList (aclExternalCommunicationObjects.Length);
				}
				bool boAtLeastOne = false;
				foreach (CommunicationObject clCommunicationObject in aclExternalCommunicationObjects) {
					if (   clCommunicationObject.m_strDisplayName != null 
						&& clCommunicationObject.m_strDisplayName != clCommunicationObject.DefaultInternalDisplayName ) {
						arrExtObjectNames.Add (clCommunicationObject.m_strDisplayName);
						boAtLeastOne = true;
					}
					else
						arrExtObjectNames.Add (null);

					if (   clCommunicationObject.m_strDisplayFunction != null 
						&& clCommunicationObject.m_strDisplayFunction != clCommunicationObject.DefaultInternalDisplayFunction ) {
						arrExtObjectNames.Add (clCommunicationObject.m_strDisplayFunction);
						boAtLeastOne = true;
					}
					else
						arrExtObjectNames.Add (null);

					if (null != arrExtObjectFlags) {
						arrExtObjectFlags.Add (clCommunicationObject.Flags);
					}
				}
				if (!boAtLeastOne)
					arrExtObjectNames = null;
			}
			clInfo.AddValue ("ExtObjectNames", arrExtObjectNames);
			clInfo.AddValue ("ExtObjectFlags", arrExtObjectFlags);
		}


		#endregion

		#region class ClipboardData

		/// <summary>
		/// Clipboard payload for cut and paste within one process. Only a Guid and the drop effect
		/// are serialized, and the element is recovered from static fields when the Guid matches
		/// the last one written.
		/// </summary>
		[Serializable]
		private class ClipboardData : ISerializable
		{
			public Element								m_clElement;
			public DragDropEffects						m_enDropEffect;
			
			Guid										m_guid;
			static Guid									m_stCurrentGuid;
			static Element								m_clCurrentElement;

			public ClipboardData (Element clElement, DragDropEffects enDropEffect)
			{
				m_clElement		 = clElement;
				m_enDropEffect	 = enDropEffect;
				m_guid			 = Guid.NewGuid();
			}

			/// <summary>
			/// Forgets the last written element, so any older clipboard data no longer resolves to
			/// an element.
			/// </summary>
			public static void Clear()
			{
				m_stCurrentGuid = Guid.Empty;
				m_clCurrentElement = null;
			}

			/// <summary>
			/// Serialization constructor, used when reading from clipboard
			/// </summary>
			private ClipboardData (SerializationInfo info, StreamingContext context)
			{
				m_guid			= (Guid)info.GetValue ("Guid", typeof (Guid));
				m_enDropEffect	= (DragDropEffects)info.GetUInt32 ("DropEffect");
				// A Guid that is not the current one leaves m_clElement null, and CanPaste then
				// refuses.
				if (m_guid == m_stCurrentGuid) {
					m_clElement = m_clCurrentElement;
				}
				else {
					m_clElement	= null;
				}
			}

			/// <summary>
			/// Serialization function, used when writing to clipboard
			/// </summary>
			public void	GetObjectData (SerializationInfo info, StreamingContext context)
			{
				info.AddValue ("Guid", m_guid);
				info.AddValue ("DropEffect", m_enDropEffect);
				// Writing records this payload as the current one; these statics are shared by
				// every ClipboardData.
				m_stCurrentGuid			= m_guid;
				m_clCurrentElement		= m_clElement;
			}
		}

		#endregion

		#region class TypeDescriptorContext

		/// <summary>
		/// Minimal context passed to type converters in CreateXml; it exposes the element and the
		/// descriptor, and offers no container and no services.
		/// </summary>
		private class TypeDescriptorContext : ITypeDescriptorContext, IServiceProvider
		{
			private object								m_clInstance;
			private PropertyDescriptor					m_clPropertyDescriptor;

			public TypeDescriptorContext (object clInstance, PropertyDescriptor clPropertyDescriptor)
			{
				m_clInstance				= clInstance;
				m_clPropertyDescriptor		= clPropertyDescriptor;
			}
	
    
			public void OnComponentChanged() 
			{
			}
	
			public IContainer							Container 
			{
				get { 
					return null; 
				}
			}
    
			public Boolean OnComponentChanging() 
			{
				return false;
			}
    
			public Object								Instance 
			{
				get {
					return m_clInstance;
				}
			}
    
			public PropertyDescriptor					PropertyDescriptor 
			{
				get {
					return m_clPropertyDescriptor;
				}
			}
    
			public Object GetService (Type serviceType) 
			{
				return null;
			}
		}

		#endregion

		#region deserializion support

		/// <summary>
		/// Called once the whole object graph is deserialized, so children and objects are
		/// complete. The steps run in order: restore parent links, attach communication objects,
		/// reattach group addresses, apply names and flags, and finally release the temporary
		/// state.
		/// </summary>
		public void OnDeserialization (object sender)
		{
			// restore m_clParent attributes
			if (m_aclChildren != null) {
				foreach (Element clChild in m_aclChildren) {
					clChild.m_clParent = this;
				}
			}

			// finish construction of communication objects
			if (m_aclExternalCommunicationObjects != null) {
				foreach (CommunicationObject clCommunicationObject in m_aclExternalCommunicationObjects) {
					clCommunicationObject.InternalSetParent (this);
				}
			}
			if (m_aclInternalCommunicationObjects != null) {
				foreach (CommunicationObject clCommunicationObject in m_aclInternalCommunicationObjects) {
					clCommunicationObject.InternalSetParent (this);
				}
			}  

			// under various conditions, restore ext objects associations
			if (m_clDeserializedAssociations != null && m_clDeserializedAssociations.Count > 0) {

				// Reading the property creates the external objects, since their array is not
				// serialized.
				CommunicationObject[]		aclCommObjs = ExternalCommunicationObjects;
				// Entries come in pairs of object name and group address, as GetObjectData writes
				// them.
				for (int i=0; i < m_clDeserializedAssociations.Count; i+=2) {		// two member entries, object name + group address
					string			strName	= (string)m_clDeserializedAssociations[i];
					GroupAddress	clAddr	= (GroupAddress)m_clDeserializedAssociations[i+1];
					// Each address is applied only if its kind, internal or external, is enabled
					// by the import options.
					if (clAddr.Internal ? m_boImportIntGroupAddresses : m_boImportExtGroupAddresses) {

						// the correct group address object is needed
						GroupAddress clCurrentGrpAddr = null;
						if (m_clDeserializationContext != null) {
							// On a merge the device's own address object is used. A missing
							// internal address is created with the imported name and description
							// and added to the device. A missing external one comes from the
							// lookup called with true and is given the imported name and
							// description.
							if (m_clDeserializationContext.Type == DeserializationType.Merge) {
								Device clDevice = m_clDeserializationContext.Device;
								if (clAddr.Internal) {
									// always internal devices
									clCurrentGrpAddr = clDevice.FindInternalGroupAddress (clAddr.CompleteAddress);
									if (clCurrentGrpAddr == null) {
										clCurrentGrpAddr = new GroupAddress (clAddr.CompleteAddress, true);
										clCurrentGrpAddr.Name			= clAddr.Name;
										clCurrentGrpAddr.Description	= clAddr.Description;
										clDevice.InternalGroupAddresses.Add (clCurrentGrpAddr);
									}
								}
								else {
									clCurrentGrpAddr = clDevice.FindExternalGroupAddress (clAddr.CompleteAddress);
									if (clCurrentGrpAddr == null) {
										clCurrentGrpAddr = clDevice.FindExternalGroupAddress (clAddr.CompleteAddress, true);
										clCurrentGrpAddr.Name			= clAddr.Name;
										clCurrentGrpAddr.Description	= clAddr.Description;
									}
								}
							}
							else {
								// use what was deserialized from file
								clCurrentGrpAddr = clAddr;

								// optionally ensure that group address is in device tree
								ImportExportData	clImportExportData = m_clDeserializationContext.ImportData;
								// Otherwise the deserialized address is used as it is, and it is
								// registered in the import data's tree when import data exists.
								if (clImportExportData != null) {
									clImportExportData.EnsureGroupAddressInTree (clCurrentGrpAddr);
								}
							}
						}
						else {
							clCurrentGrpAddr = clAddr;
						}

						// attach group address to communication object
						if (clCurrentGrpAddr != null) {
							// The address is attached to the first object with that name. A
							// failing attach is recorded as non-fatal when a context exists, and
							// is otherwise ignored.
							foreach (CommunicationObject clCommObj in aclCommObjs) {
								if (clCommObj.Name.Equals (strName)) {
									try {
										clCommObj.AddGroupAddress (clCurrentGrpAddr);
									}
									catch (Exception ex) {
										if (m_clDeserializationContext != null) {
											m_clDeserializationContext.AddNonFatalException (ex);
										}
									}
									break;
								}
							}
						}
					}
				}
			}

			// default names
			if (m_clDeserializedExtObjectNames != null && m_clDeserializedExtObjectNames.Count > 0) {
				CommunicationObject[]	aclCommObjs = ExternalCommunicationObjects;
				// Names are applied only when the list has exactly two entries per current object,
				// so a list for a different object count is ignored; null entries keep the
				// defaults.
				if (2 * aclCommObjs.Length == m_clDeserializedExtObjectNames.Count) {
					for (int i=0; i < aclCommObjs.Length; i++) {
						string strName = (string)m_clDeserializedExtObjectNames[2*i];
						if (null != strName)
							aclCommObjs[i].m_strDisplayName  = strName;

						strName = (string)m_clDeserializedExtObjectNames[2*i+1];
						if (null != strName)
							aclCommObjs[i].m_strDisplayFunction = strName;
					}
				}
			}

			if (m_clDeserializedExtObjectFlags != null && m_clDeserializedExtObjectFlags.Count > 0) {
				CommunicationObject[]	aclCommObjs = ExternalCommunicationObjects;
				// Flags likewise need exactly one entry per current object.
				if (aclCommObjs.Length == m_clDeserializedExtObjectFlags.Count) {
					for (int i=0; i < aclCommObjs.Length; i++) {
						CommunicationObject	pclObj	= aclCommObjs[i];
						pclObj.Flags				= (byte)m_clDeserializedExtObjectFlags[i];
					}
				}
			}

			// In deserialization mode, finish the scan so that internal communication objects are referenced
			// by the proper group addresses from the imported data file.
			if (m_clDeserializationContext != null && m_clDeserializationContext.ImportData != null) {
				// Internal objects were deserialized together with their addresses; these
				// addresses are registered in the import data's tree as well.
				CommunicationObject[]	aclCommObjs	= InternalCommunicationObjects;
				if (aclCommObjs != null) {
					foreach (CommunicationObject clCommObj in aclCommObjs) {
						foreach (GroupAddress clGrpAddr in clCommObj.GroupAddresses) {
							m_clDeserializationContext.ImportData.EnsureGroupAddressInTree (clGrpAddr);
						}
					}
				}
			}


			// leave consistent state
			m_clDeserializedAssociations = null;
			// The deferred lists and the context only matter during this call and are released
			// here.
			m_clDeserializedExtObjectNames  = null;
			m_clDeserializedExtObjectFlags  = null;
			m_clDeserializationContext = null;
		}

		#endregion

		/// <summary>
		/// Serialized with the element, so a whole subtree is stored through its root.
		/// </summary>
		private Children							m_aclChildren;
		/// <summary>
		/// The parent link is not serialized; OnDeserialization restores it from each parent.
		/// </summary>
		[NonSerialized]
		private Element								m_clParent;
		private TextRef								m_clCaption;									// element title visible to user
		/// <summary>
		/// Set by the Caption setter and PostElementAdded, and cleared by PreAddAsCopy; while it is
		/// false, the next PostElementAdded calls InitializeCaption.
		/// </summary>
		private Boolean								m_boCaptionInitialized;							// has it been initialized after import

		/// <summary>
		/// External objects are not serialized. They are created again by
		/// CreateExternalCommunicationObjects and get their names, flags and associations from the
		/// extra serialization entries.
		/// </summary>
		[NonSerialized]
		protected CommunicationObject[]				m_aclExternalCommunicationObjects;
		/// <summary>
		/// Internal objects are serialized as an ordinary field.
		/// </summary>
		protected CommunicationObject[]				m_aclInternalCommunicationObjects;

		
		// fields used in OnDeserialization
		[NonSerialized]
		private ArrayList							m_clDeserializedAssociations;					// obsolete class member on serialization
		[NonSerialized]
		private ArrayList							m_clDeserializedExtObjectNames;					// used for user-given names
		[NonSerialized]
		private ArrayList							m_clDeserializedExtObjectFlags;					// used for user-given flags

		[NonSerialized]
		private DeserializationContext				m_clDeserializationContext;						// only valid during deserialization (need flags)

		/// <summary>
		/// Field initializers do not run during deserialization; the default false gives the same
		/// result.
		/// </summary>
		[NonSerialized]
		private Boolean								m_boExternalCommunicationObjectsCreated = false;		// only for creation of external communication objects on demand, never serialized
		/// <summary>
		/// Set in the serialization constructor and read in OnDeserialization.
		/// </summary>
		[NonSerialized]
		private Boolean								m_boImportIntGroupAddresses;					// only valid duing import
		[NonSerialized]
		private Boolean								m_boImportExtGroupAddresses;					// only valid during import

		/// <summary>
		/// OLE function that PasteFromClipboard uses to empty the clipboard; a negative result
		/// means failure.
		/// </summary>
		[DllImport("ole32.dll")]
		private static extern int OleSetClipboard (IntPtr pDataObject);
	}
}
