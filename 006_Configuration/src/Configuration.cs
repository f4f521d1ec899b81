using System;
using System.Drawing;
using System.Collections.Generic;
using UserExceptions;
using FileHandling;
using ConversionCollection;

namespace Configuration
{
	#region public struct InteractionUnit (element for all interaction classes)

	/// <summary>
	/// A general representation of an interaction unit. It has all statements that other interaction objects can have. If the corresponding class can't
	/// have one of the following statements, it will not be loaded and save to/reading from the configuration. It will also be checked on modifications
	/// of the parameter for these statements. You can also figure out if a parameter is out of the defined cone by using the non-register functionality.
	/// </summary>
	public class InteractionUnit
	{
		#region Constants defining length of fields in file

		// The following constants are used for the different size of the element in the loading/saving process
		// Header part
		internal const ushort cwBlockSizeHeaderLength = 2; // Indicates how long this block is in bytes
		/// <summary>
		/// One byte means at most 256 distinct block kinds can be told apart by the descriptor.
		/// </summary>
		internal const ushort cwBlockSizeHeaderDescriptor = 1; // Content of the block (what kind of interaction unit was loaded)
		/// <summary>
		/// The caption travels as a 2-byte resource index, not as text, so the block size does not
		/// depend on the caption length.
		/// </summary>
		internal const ushort cwBlockSizeHeaderCaption = 2; // Index in resource file to get caption string
		/// <summary>
		/// Every block starts with this 5-byte header: 2 bytes length, 1 byte descriptor and 2
		/// bytes caption index. Each derived block size below adds its own payload to these 5
		/// bytes, so changing any header field width shifts every block in the file.
		/// </summary>
		internal const ushort cwBlockSizeHeader = cwBlockSizeHeaderLength + cwBlockSizeHeaderDescriptor + cwBlockSizeHeaderCaption;
		#endregion

		#region Constants defining invalid values and ranges of objects representing device internal object
		/// <summary>
		/// Constant defining an invalid reference (of any type).
		/// </summary>
		public const ushort cwInvalidReference = 0xFFFF;

		/// <summary>
		/// Constant defining the reference to the first external object (non-register).
		/// </summary>
		public const ushort cwFirstExternalObject = 0;
		/// <summary>
		/// Constants defining the reference to the first internal object (register).
		/// </summary>
		public const ushort cwFirstInternalObject = 1 << 8;
		#endregion

		#region Public properties of the header
		/// <summary>
		/// Start address of the block in bytes relative to the configuration file
		/// </summary>
		internal ushort wAddress;

		/// <summary>
		/// Reference to the resource table that is used to store the caption as reference (optional)
		/// </summary>
		public ushort wCaptionReference;

		/// <summary>
		/// Caption of the object (optional)
		/// </summary>
		public string strCaption;

		/// <summary>
		/// If the type of parameter is set to ParamDesc.PageInternal, the parameter will only be configured when loading page. If set to ParamDesc.RunInternal, the
		/// parameter will be loaded once during the protection phase of the ETS. If set to ParamDesc.RunExternal the parameter will be loaded at each runtime, which means that
		/// all provided values are discarded after loading and must be send using write_value_req telegrams. If the parameter is set to ParamDesc.RunInternalWritable, the value
		/// is available to the user for read- and write operations (through appropriate external non register objects that are only active during the protection phase).
		/// Please note: only ParamDesc.RunExternal creates non-register objects, all other types can use register for object representation.
		/// </summary>
		public ParamDesc enParamDesc;

		/// <summary>
		/// Internal storage size of all parameters of the object and all child objects of the element.
		/// </summary>
		internal ushort wBlockSize;
		// ! not for runtime !
		internal ushort wScannedChildBlockSize;
		#endregion

		#region Public properties that everyone of the interaction units can have

		/// <summary>
		/// If the property is unequal ushort.MaxValue (depending on the class type this is already the standard setting), this parameter defines the top left position of the
		/// element.
		/// </summary>
		public Point clTopLeft;

		/// <summary>
		/// If the property is not equal to "0" (depending on the class type this is already the standard setting), it defines the size of the element.
		/// </summary>
		public Size clSize;

		/// <summary>
		/// This parameter defines, if the element is shown or not. Shown parameters are visible, hidden are not.
		/// </summary>
		public bool boVisible;

		/// <summary>
		/// State machine instance that the element should be connected to (actually optional)
		/// </summary>
		public ushort wStateMachineInstance;

		#region Reference and list of children
		/// <summary>
		/// Reference to the non-register object. If configured to something not equal to ushort.MaxValue, a copy of this HDL
		/// object will be generated and the defined communication flags for the non-register object and the register object will be set.
		/// All configured parameters of the original object will be transfered to the reference.
		/// </summary>
		public ushort wObjectReferenceExternal;

		/// <summary>
		/// Reference to the register object (see above)
		/// </summary>
		public ushort wObjectReferenceInternal;

		/// <summary>
		/// List of all child objects of the interaction unit
		/// </summary>
		public List<InteractionUnit> clInteractionUnits;
		#endregion
		#endregion

		#region Constructor of all config classes

		/// <summary>
		/// Every reference field starts at cwInvalidReference (0xFFFF), so an element that is never
		/// configured reads as "no reference" rather than as reference 0. Reference 0 is a real
		/// value: it is cwFirstExternalObject.
		/// </summary>
		public InteractionUnit()
		{
			// Header of the interaction unit
			wAddress = cwInvalidReference;
			// A null caption is the unset state. Code reading strCaption must handle null, because
			// nothing here turns it into an empty string.
			strCaption = null;
			// PageInternal is the default, so a new unit creates no non-register object until
			// RunExternal is chosen explicitly.
			enParamDesc = ParamDesc.PageInternal;
			// Both sizes start at 0 and are filled in while loading or scanning, so a 0 here means
			// the size has not been computed yet.
			wBlockSize = 0;
			// wScannedChildBlockSize only holds scan results while the configuration is being
			// built and has no meaning at runtime.
			wScannedChildBlockSize = 0; // Only used internal - initialised for any case

			// Position/size parameters
			clTopLeft = new Point();
			// A default Point and Size are (0,0) and 0x0, which the field comments treat as "not
			// set".
			clSize = new Size();
			// Elements start hidden and must be made visible explicitly.
			boVisible = false;

			// Interaction parameters
			wStateMachineInstance = cwInvalidReference;

			// Object reference
			wObjectReferenceExternal = cwInvalidReference;
			// Internal references start at cwFirstInternalObject (256) and external ones at
			// cwFirstExternalObject (0). A valid external reference therefore lies in 0..255 and a
			// valid internal one in 256..0xFFFE, because 0xFFFF stays reserved for "invalid".
			wObjectReferenceInternal = cwInvalidReference;

			// List of child elements
			clInteractionUnits = new List<InteractionUnit>();
		}
		#endregion
	}
	#endregion

	#region public Page (Element defines a new HDL page)

	/// <summary>
	/// Each page that should be defined is based on this class. It defines itself the number of interaction units placed on the page. Furthermore, it contains all attributes of a page.
	/// </summary>
	public class Page:InteractionUnit
	{
		// Constants for saving, loading and checking pages
		// Length of the block
		internal const ushort cwBlockSizePage = InteractionUnit.cwBlockSizeHeader+cwBlockSizePageWithoutHeader;
		/// <summary>
		/// The "WithoutLength" size is the block size minus the 2-byte length field itself, since
		/// the stored length counts only the bytes after it. For a page this is 5 - 2 + 9 = 12,
		/// while the full block is 14. The same formula is repeated for every block type below.
		/// </summary>
		internal const ushort cwBlockSizePageWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizePageWithoutHeader;
		/// <summary>
		/// The page payload is 9 bytes. C# constants may be declared after the constants that use
		/// them, so this order is allowed. Editing this value changes cwBlockSizePage and
		/// cwBlockSizePageWithoutLength together.
		/// </summary>
		internal const ushort cwBlockSizePageWithoutHeader = 9;

		#region Public properties
		/// <summary>
		/// Identifier of the page - must be defined and unique within HDL configuration file
		/// </summary>
		public ushort wPageID;
		/// <summary>
		/// Reference to the parent page
		/// </summary>
		public ushort wParentPageID;
		/// <summary>
		/// Defines, whether the shortcut bar should be shown or not (optional)
		/// </summary>
		public bool boShortcutBarVisible;
		/// <summary>
		/// Password protection for the complete HDL page
		/// </summary>
		public bool boPasswordProtection;
		/// <summary>
		/// Password of this specific non-system page (optional)
		/// </summary>
		public ushort wPasswordUser;
		#endregion

		#region Constructor
		/// <summary>
		/// Pages start with no ID, no parent and no password user (all 0xFFFF). A page must get a
		/// unique wPageID before it is saved.
		/// </summary>
		public Page()
		{
			// Set up definition of page
			wPageID = cwInvalidReference;
			// 0xFFFF as the parent means the page has no parent page.
			wParentPageID = cwInvalidReference;
			// The shortcut bar and password protection are off unless configured.
			boShortcutBarVisible = false;
			boPasswordProtection = false;
			// This only matters when boPasswordProtection is true. 0xFFFF means no user password
			// is linked.
			wPasswordUser = cwInvalidReference;
		} 
		#endregion
	}
	#endregion

	#region public TContainer (Container element of an interaction object - more can be added through references to a parent page)

	/// <summary>
	/// A container can be placed in the graphical interface. All interaction units must be part of a container, as well directly defined as by reference. However,
	/// a container is not able to include a new page - however it can refer to a new page.
	/// </summary>
	public class TContainer:InteractionUnit
	{
		// During saving, loading and checking container, this is the length of the block
		internal const ushort cwBlockSizeContainer = InteractionUnit.cwBlockSizeHeader+cwBlockSizeContainerWithoutHeader;
		/// <summary>
		/// A container block is 5 + 9 = 14 bytes, and 12 bytes after the length field.
		/// </summary>
		internal const ushort cwBlockSizeContainerWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeContainerWithoutHeader;
		/// <summary>
		/// The container has no fields of its own here, yet it still reserves a 9-byte payload in
		/// the file.
		/// </summary>
		internal const ushort cwBlockSizeContainerWithoutHeader = 9;
	}
	#endregion

	#region public TButton (Element to create a  button)

	/// <summary>
	/// The class stores all information of a button element.
	/// </summary>
	public class TButton:InteractionUnit
	{
		// During saving, loading and checking container, this is the length of the block
		internal const ushort cwBlockSizeButton = InteractionUnit.cwBlockSizeHeader+cwBlockSizeButtonWithoutHeader;
		/// <summary>
		/// A button block is 5 + 36 = 41 bytes, and 39 bytes after the length field.
		/// </summary>
		internal const ushort cwBlockSizeButtonWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeButtonWithoutHeader;
		/// <summary>
		/// The 36 payload bytes must match the order and widths the loader and saver use for the
		/// button fields. A field added to TButton without updating this value breaks the block
		/// boundaries.
		/// </summary>
		internal const ushort cwBlockSizeButtonWithoutHeader = 36;

		#region Public properties
		/// <summary>
		/// Reference to the symbol file is "On" toggle action is executed (optional)
		/// </summary>
		public ushort wSymbolButtonOnFileRef;
		/// <summary>
		/// Reference to the symbol file is "Off" toggle action is executed (optional)
		/// </summary>
		public ushort wSymbolButtonOffFileRef;
		/// <summary>
		/// Marking of the button for the "On" toggle action (optional)
		/// </summary>
		public string strMarkingButtonOn;
		/// <summary>
		/// Marking of the button for the "Off" toggle action (optional)
		/// </summary>
		public string strMarkingButtonOff;
		/// <summary>
		/// The button can be displayed either as text or as pictures (optional - only symbol file reference with "Text" set, image used as text)
		/// </summary>
		public ViewMode enViewMode;
		/// <summary>
		/// If the button is configured to create a scene call or shutter control, the control philosophy defines if the button is switched on or not by configuration or
		/// if a two button up/down philosophy is used.
		/// </summary>
		public ButtonControlPhilosophy enControlPhilosophy;
		/// <summary>
		/// The button can carry out several function that are nit related and only used for certain reason.
		/// </summary>
		public ButtonFunction enFunction;
		/// <summary>
		/// Value interpretation of the button - semantic meaning depends on the function of the button defined above.
		/// </summary>
		public byte bValue;
		/// <summary>
		/// A scene call carries the scene number, it needs to store or to recall when put the button in a recall or store scene mode.
		/// </summary>
		public byte bSceneNumber;
		/// <summary>
		/// A page call button is linking a specific page with the container (or another page). Please keep in mind, that the page jump is recognised with the cWrite action from
		/// the container to the destination and therefore the destination containers need to update their state by evaluating a state structure of type cStateUpdateObject.
		/// </summary>
		public ushort wDestinationPageID;
		/// <summary>
		/// A data file or application calling button is integrating an browser URL file with the container (or another interactive unit). Please keep in mind, that the page
		/// jump is recognised with the cWrite action from the container to the destination and therefore the destination containers need to update their state by evaluating a
		/// state structure of type cStateUpdateObject.
		/// </summary>
		public ushort wBrowserLinkReference;
		/// <summary>
		/// Definition of the browser link itself - the application needs to be stopped for file calls.
		/// </summary>
		public string strBrowserLink;

		/// <summary>
		/// Visibility of the integrated state communication object (optional)
		/// </summary>
		public bool boStateCommunicationObjectVisible;
		/// <summary>
		/// Lock functionality is optional and defined the lockable source (e.g. alarm variable), the locking and unlocking behaviour, sand the semantic meaning of unlocking.
		/// </summary>
		public bool boLockable;
		/// <summary>
		/// Alarm variable
		/// </summary>
		public ushort wLockModuleID;
		/// <summary>
		/// Behaviour of lock within the button
		/// </summary>
		public LockBehavior enLockBehavior;
		/// <summary>
		/// If the button should be send unconditionally (true) or if the button state from the unlocking time should just be recovered true) after unlocking has been received.
		/// </summary>
		public bool boSendOnUnlock;
		#endregion

		/// <summary>
		/// Symbol and page references start invalid (0xFFFF) and strings start null, so a new
		/// button has no symbol, no page target and no link until it is configured.
		/// </summary>
		public TButton()
		{
			// Definition of symbol files (here can only be placed symbols with 3 items, otherwise just the first two are used)
			wSymbolButtonOnFileRef = cwInvalidReference;
			// Each symbol reference is optional. 0xFFFF means "no symbol", which fits the default
			// text view mode.
			wSymbolButtonOffFileRef = cwInvalidReference;

			// Marking of button
			strMarkingButtonOn = null;
			// Null markings mean the button has no label text of its own.
			strMarkingButtonOff = null;

			// Viewmode and function
			enViewMode = ViewMode.Text;
			// The defaults make a plain one-button on/off toggle shown as text.
			enControlPhilosophy = ButtonControlPhilosophy.OneButton;
			// This function decides how bValue, bSceneNumber, wDestinationPageID and the browser
			// link are interpreted.
			enFunction = ButtonFunction.SwitchToggle;

			// Default settings of value, scene numbers and destination page (for scene calls and page calling buttons)
			bValue = 0;
			// Scene number 0 is a valid number, not a "not set" marker, so a scene button keeps
			// scene 0 unless another number is set.
			bSceneNumber = 0;
			// The destination page is only used by page-call buttons. 0xFFFF means no page.
			wDestinationPageID = cwInvalidReference;
			// wBrowserLinkReference is not set in this constructor, so it starts at 0 rather than
			// 0xFFFF. Only the fields listed here get the invalid marker.
			strBrowserLink = null;

			// communication object
			boStateCommunicationObjectVisible = false;

			// Lock functionality
			boLockable = false;
			// The lock module ID is only evaluated when boLockable is true.
			wLockModuleID = cwInvalidReference;
			// With the defaults a lockable button keeps its state while locked and does not send
			// on unlock.
			enLockBehavior = LockBehavior.KeepStateAndLock;
			// When false, the state from before the lock is restored on unlock instead of being
			// sent unconditionally.
			boSendOnUnlock = false;
		}
	}
	#endregion

	#region public BoolState (Display a state - based upon a boolean variable)

	/// <summary>
	/// If the container needs to display the state based upon a boolean variable, it can use this class.
	/// </summary>
	public class BoolState : InteractionUnit
	{
		// During saving, loading and checking container, this is the length of the block
		internal const ushort cwBlockSizeBoolState = InteractionUnit.cwBlockSizeHeader+cwBlockSizeBoolStateWithoutHeader;
		/// <summary>
		/// A BoolState block is 5 + 23 = 28 bytes, and 26 bytes after the length field.
		/// </summary>
		internal const ushort cwBlockSizeBoolStateWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeBoolStateWithoutHeader;
		/// <summary>
		/// 23 payload bytes. BoolState has no constructor, so its symbol references start at 0, not
		/// 0xFFFF, and its strings start null.
		/// </summary>
		internal const ushort cwBlockSizeBoolStateWithoutHeader = 23;

		#region public properties
		/// <summary>
		/// Used caption for "On" state
		/// </summary>
		public string strOnCaption;
		/// <summary>
		/// Used caption for "Off" state
		/// </summary>
		public string strOffCaption;
		/// <summary>
		/// Displayed value for state - either text or pictures are used for displaying (first to items of three)
		/// </summary>
		public ViewMode enViewMode;
		/// <summary>
		/// Reference to the picture file (optional)
		/// </summary>
		public ushort wOffSymbolFileRef;
		/// <summary>
		/// Reference to the picture file (optional)
		/// </summary>
		public ushort wOnSymbolFileRef;

		/// <summary>
		/// By setting this the element, it is always updated and polls periodically
		/// </summary>
		public bool boTouchUpdate;
		#endregion
	}
	#endregion

	#region public ValueState (displays a state based upon a value)

	/// <summary>
	/// Displays a state based upon a value with captions shown in "Popup"/"Edit" and "Text" mode - see appropriate file format explanation for details
	/// </summary>
	public class ValueState:InteractionUnit
	{
		// During saving, loading and checking container, this is the length of the block
		internal const ushort cwBlockSizeValueState = InteractionUnit.cwBlockSizeHeader+cwBlockSizeValueStateWithoutHeader;
		/// <summary>
		/// A ValueState block is 5 + 14 = 19 bytes, and 17 bytes after the length field.
		/// </summary>
		internal const ushort cwBlockSizeValueStateWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeValueStateWithoutHeader;
		/// <summary>
		/// 14 payload bytes, although only boTouchUpdate is declared here. The remaining bytes
		/// belong to the file layout the loader handles.
		/// </summary>
		internal const ushort cwBlockSizeValueStateWithoutHeader = 14;
		#region Public properties
		/// <summary>
		/// By setting this the element, it is always updated and polls periodically
		/// </summary>
		public bool boTouchUpdate;
		#endregion
	}
	#endregion

	#region public ValueView (displays a value)

	/// <summary>
	/// Continues the class <c>cInteractionUnit</c>. It is the parent class for all graphical interactive object that are symbolised as fields.
	/// </summary>
	public class ValueView:InteractionUnit
	{
		// During saving, loading and checking container, this is the length of the block
		internal const ushort cwBlockSizeValueView = InteractionUnit.cwBlockSizeHeader+cwBlockSizeValueViewWithoutHeader;
		/// <summary>
		/// A ValueView block is 5 + 30 = 35 bytes, and 33 bytes after the length field.
		/// </summary>
		internal const ushort cwBlockSizeValueViewWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeValueViewWithoutHeader;
		/// <summary>
		/// 30 payload bytes. ValueView has no constructor, so flFactor starts at 0. Scaling a
		/// displayed value by an unset factor therefore gives 0 unless the loader fills the factor
		/// in.
		/// </summary>
		internal const ushort cwBlockSizeValueViewWithoutHeader = 30;

		#region Public properties

		/// <summary>
		/// Text that is used to indicate an integer filed to include a non-scalable unit (e.g. °C)
		/// </summary>
		public string strPrefix;
		/// <summary>
		/// Text that is used to indicate an integer filed to include a scalable unit (e.g. mm)
		/// </summary>
		public string strSuffix;
		/// <summary>
		/// Defines the datatype of the element
		/// </summary>
		public DataPointTypeValueView enDatapointType;
		/// <summary>
		/// Defines a display with and the number of digits from the input point (0=total width)
		/// </summary>
		public byte bFieldWidth;
		/// <summary>
		/// Defines the resulting number of decimal points to round an integer field value to
		/// </summary>
		public byte bDecimalPlaces;
		/// <summary>
		/// Defines a scaling factor of an integer field
		/// </summary>
		public float flFactor;
		/// <summary>
		/// Defines an offset to an integer field value
		/// </summary>
		public float flOffset;
		/// <summary>
		/// Defines the semantic meaning of the iso-latin byte to text it
		/// </summary>
		public ViewFormat enViewFormat;
		/// <summary>
		/// By setting this the element, it is always updated and polls periodically
		/// </summary>
		public bool boTouchUpdate;
		#endregion
	}
	#endregion

	#region public ValueSet (set a value that is show in a field)

	/// <summary>
	/// Continues the classes <c>cInteractionUnit cValueView</c>. The class uses the defintions of a cValue view (e.g. text without defined caption, HEX-view, etc.)
	/// and extends these definitions by lower and upper limit. Furthermore the step size is limited to a defined value.
	/// </summary>
	public class ValueSet:ValueView
	{
		// During saving, loading and checking container, this is the length of the block
		internal const ushort cwBlockSizeValueSet = InteractionUnit.cwBlockSizeHeader+cwBlockSizeValueSetWithoutHeader;
		/// <summary>
		/// ValueSet counts from the header directly and not from ValueView's size: 5 + 61 = 66
		/// bytes, and 64 after the length field. The 61 bytes include the inherited ValueView
		/// fields as well as the limits, step, initial value and edit mode.
		/// </summary>
		internal const ushort cwBlockSizeValueSetWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeValueSetWithoutHeader;
		/// <summary>
		/// Changing ValueView's field widths requires updating this 61 as well, because it is not
		/// derived from cwBlockSizeValueViewWithoutHeader.
		/// </summary>
		internal const ushort cwBlockSizeValueSetWithoutHeader = 61;
		#region Public properties
		/// <summary>
		/// Lower limit of the input point
		/// </summary>
		public float flLowerLimit;
		/// <summary>
		/// Upper limit of the input point
		/// </summary>
		public float flUpperLimit;
		/// <summary>
		/// Step size of the input point
		/// </summary>
		public float flStepSize;
		/// <summary>
		/// Initial value of the input point
		/// </summary>
		public float flInitialValue;
		/// <summary>
		/// If the ValueSet-Element is an increment value, the edit mode needs to be <c>cInteractionUnit.StepSize.Increment</c>. If an absolute value should be send,
		/// the enum parameter needs to set to <c>cInteractionUnit.StepSize.Absolute</c>.
		/// </summary>
		public StepSize enEditMode;
		/// <summary>
		/// The increment and absolute value can be changed within a child container-structure of the ValueSet
		/// </summary>
		public TButton clButton;
		#endregion
	}
	#endregion

	#region public ThermostatControl (configure controller enable and mode objects)
	/// <summary>
	/// Displays a thermostat control and switches modes within the controller. The output format is currently specified on the KNX standard, however the
	/// input possibilities are more configurable.
	/// </summary>
	public class ThermostatControl:InteractionUnit
	{
		// During saving, loading and checking container, this is the length of the block
		internal const ushort cwBlockSizeThermostatControl = InteractionUnit.cwBlockSizeHeader+cwBlockSizeThermostatControlWithoutHeader;
		/// <summary>
		/// A thermostat block is 5 + 20 = 25 bytes, and 23 bytes after the length field.
		/// </summary>
		internal const ushort cwBlockSizeThermostatControlWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeThermostatControlWithoutHeader;
		/// <summary>
		/// 20 payload bytes. The embedded clButton is not counted here; it is a separate object
		/// with its own block size.
		/// </summary>
		internal const ushort cwBlockSizeThermostatControlWithoutHeader = 20;
		#region Public properties
		/// <summary>
		/// Output and input objects of the thermostat (actually only HDL boolean input objects are supported in the HDL
		/// </summary>
		public ThermostatInputObjects enThermostatOutputObjects;
		/// <summary>
		/// Activation of the modes for the thermostat object (actually only HDL boolean input objects are supported in the HDL) - the mode enabling is not optional and needs to
		/// be carried out by the configuration and not during runtime.
		/// </summary>
		public ActiveThermostatModes enActiveThermostatModes;
		/// <summary>
		/// Gives the possibility to overwrite the thermostat controller with a TButton of the appropriate state (which is not a state-machine instance, but simpy an object in the register
		/// i.e. that can be replyied on read_value_req telegrams.
		/// </summary>
		public TButton clButton;
		#endregion
	}
	#endregion

	#region public SwitchControl (define on/off button of boolean variable on typical unit)
	/// <summary>
	/// A switch control element displays a state based upon a boolean variable of type 1.001 or a 1 byte unsigned integer is multiple timer event is configured.
	/// </summary>
	public class SwitchControl:InteractionUnit
	{
		// During saving, loading and checking container, this is the length of the block
		internal const ushort cwBlockSizeSwitchControl = InteractionUnit.cwBlockSizeHeader+cwBlockSizeSwitchControlWithoutHeader;
		/// <summary>
		/// A switch control block is 5 + 33 = 38 bytes, and 36 bytes after the length field.
		/// </summary>
		internal const ushort cwBlockSizeSwitchControlWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeSwitchControlWithoutHeader;
		/// <summary>
		/// 33 payload bytes, covering the three view modes, the three symbol references and the
		/// markings. The embedded clButton is again a separate object.
		/// </summary>
		internal const ushort cwBlockSizeSwitchControlWithoutHeader = 33;

		#region Public properties
		/// <summary>
		/// Defines the viewmode (text or symbol) specific to the state of the on switch control element
		/// </summary>
		public ViewMode enViewModeStatusOn;
		/// <summary>
		/// Defines the viewmode (text or symbol) specific to the state of the off switch control element
		/// </summary>
		public ViewMode enViewModeStatusOff;
		/// <summary>
		/// Defines the viewmode (text or symbol) specific to the state of the auto switch control element
		/// </summary>
		public ViewMode enViewModeStatusAuto;
		/// <summary>
		/// Reference to the bitmap symbol file for state "On" switch control element (optional)
		/// </summary>
		public ushort wSymbolStatusOn;
		/// <summary>
		/// Reference to the bitmap symbol file for state "Off" switch control element (optional)
		/// </summary>
		public ushort wSymbolStatusOff;
		/// <summary>
		/// Reference to the bitmap symbol file for state "Auto" switch control element (optional)
		/// </summary>
		public ushort wSymbolStatusAuto;
		/// <summary>
		/// Text marking for state "On" switch control element (optional)
		/// </summary>
		public string strMarkingStatusOn;
		/// <summary>
		/// Text marking for state "Off" switch control element (optional)
		/// </summary>
		public string strMarkingStatusOff;
		/// <summary>
		/// Text marking for state "Auto" switch control element (optional)
		/// </summary>
		public string strMarkingStatusAuto;
		/// <summary>
		/// The appropriate state (or command) needs to be issued by a button within the switch control element
		/// </summary>
		public TButton clButton;
		#endregion
	}
	#endregion

	#region public TPictureBox (Element to create picture boxes)

	/// <summary>
	/// The class stores all information of a picture box element.
	/// </summary>
	public class TPictureBox:InteractionUnit
	{
		// During saving, loading and checking container, this is the length of the block
		internal const ushort cwBlockSizePictureBox = InteractionUnit.cwBlockSizeHeader+cwBlockSizePictureBoxWithoutHeader;
		/// <summary>
		/// A picture box block is 5 + 11 = 16 bytes, and 14 bytes after the length field.
		/// </summary>
		internal const ushort cwBlockSizePictureBoxWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizePictureBoxWithoutHeader;
		/// <summary>
		/// 11 payload bytes.
		/// </summary>
		internal const ushort cwBlockSizePictureBoxWithoutHeader = 11;

		#region Public properties
		/// <summary>
		/// Reference to the picture file. 0xFFFF means no picture is assigned.
		/// </summary>
		public ushort wPictureReference;
		#endregion

		/// <summary>
		/// The reference starts invalid, so a new picture box shows no picture until it is
		/// configured.
		/// </summary>
		public TPictureBox()
		{
			// Definition of the picture file reference
			wPictureReference = cwInvalidReference;
		}
	}
	#endregion

	//**********************************************************************************************************//
	//************************************************ HDL-Classes *********************************************//
	//**********************************************************************************************************//

	#region HDL specific classes
	#region public GeneralSettings (Various whole HDL system settings and parameters)

	/// <summary>
	/// Various settings and captions that are valid for the whole HDL system
	/// </summary>
	public class GeneralSettings:InteractionUnit
	{
		// Declaration of constants used during saveing, loading and checking of the configuration file containing this block
		internal const ushort cwBlockSizeGeneralSettings = InteractionUnit.cwBlockSizeHeader+cwBlockSizeGeneralSettingsWithoutHeader;
		/// <summary>
		/// The general settings block is 5 + 483 = 488 bytes, and 486 bytes after the length field.
		/// This is by far the largest fixed block, so any single field width error here shifts
		/// every following block.
		/// </summary>
		internal const ushort cwBlockSizeGeneralSettingsWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeGeneralSettingsWithoutHeader;
		/// <summary>
		/// 483 payload bytes for the settings and the fixed-size caption fields. The strings are
		/// stored in a fixed area, which is why the size is constant.
		/// </summary>
		internal const ushort cwBlockSizeGeneralSettingsWithoutHeader = 483;
		#region offset of important parameters (used for editing)

		/// <summary>
		/// Byte offsets used to edit single settings in place, without rewriting the whole block.
		/// Unlike the offsets below, this one is given directly.
		/// </summary>
		internal const ushort cwAddressOffsetLanguageID = 11;
		/// <summary>
		/// The offsets below are written as a one-based position minus one, giving the zero-based
		/// offset; here 35 - 1 = 34. Keep this form when adding offsets so the two numbering
		/// schemes are not mixed.
		/// </summary>
		internal const ushort cwAddressOffsetBrightnessActive = 35 - 1;
		/// <summary>
		/// 36 - 1 = 35, which is the byte after the active brightness.
		/// </summary>
		internal const ushort cwAddressOffsetStandByMode = 36 - 1;
		/// <summary>
		/// 37 - 1 = 36.
		/// </summary>
		internal const ushort cwAddressOffsetStandByTimeout = 37 - 1;
		/// <summary>
		/// 38 - 1 = 37. The next edited offset jumps to 51, so bytes 38..50 hold settings that are
		/// not edited in place.
		/// </summary>
		internal const ushort cwAddressOffsetBrightnessStandBy = 38 - 1;
		/// <summary>
		/// 52 - 1 = 51.
		/// </summary>
		internal const ushort cwAddressOffsetBrightnessNightReduction = 52 - 1;
		/// <summary>
		/// 53 - 1 = 52.
		/// </summary>
		internal const ushort cwAddressOffsetButtonFeedback = 53 - 1;
		/// <summary>
		/// 54 - 1 = 53. Offset 54 is skipped here.
		/// </summary>
		internal const ushort cwAddressOffsetButtonFeedbackVolume = 54 - 1;
		/// <summary>
		/// 56 - 1 = 55.
		/// </summary>
		internal const ushort cwAddressOffsetAutomaticSummerWinterAdjust = 56 - 1;
		/// <summary>
		/// 57 - 1 = 56. These offsets must stay consistent with the field order the saver writes
		/// inside the 483-byte payload.
		/// </summary>
		internal const ushort cwAddressOffsetTimeSynchronisation = 57 - 1;
		#endregion

		#region Public properties
		/// <summary>
		/// Starting page of the HDL
		/// </summary>
		public ushort wNavigationHomePageID;

		/// <summary>
		/// Standard startup page (after standby mode - for certain devices) - can be the same as the navigation page
		/// </summary>
		public ushort wStandardPageID;

		/// <summary>
		/// Color scheme (reference to color definition within Font-file)
		/// </summary>
		public ushort wColorScheme;

		/// <summary>
		/// Default language ID that should be used on startup - can be changed during runtime (if boLanguageRuntimeChangeable == true)
		/// </summary>
		public ushort wLanguageID;
		/// <summary>
		/// Language can be changed during runtime, otherwise the default language is always used.
		/// </summary>
		public bool boLanguageRuntimeChangeable;

		/// <summary>
		/// Data exchange - if true an automatically download at empty USB stick is executed, otherwise it needs to be triggered manually.
		/// </summary>
		public bool boEnableFTPDownload;

		/// <summary>
		/// Data exchange - if true an FTP download is executed, otherwise it will be an HTTP download.
		/// </summary>
		public bool boFTPDownload;

		/// <summary>
		/// FTP database download - user name
		/// </summary>
		public string strFTPUser;

		/// <summary>
		/// Data exchange - FTP password
		/// </summary>
		public string strFTPPassword;

		/// <summary>
		/// Data exchange - FTP host name (without 'ftp://')
		/// </summary>
		public string strFTPHostName;

		/// <summary>
		/// Data exchange - FTP port number (default '21')
		/// </summary>
		public string strFTPPort;
		/// <summary>
		/// Character set of the interface is extended
		/// </summary>
		public bool boCharacterSetExtended;

		/// <summary>
		/// Font name used in the user interface - needs to be storable in the character set
		/// </summary>
		public string strFontName;

		/// <summary>
		/// Font size of the small font used in the interface
		/// </summary>
		public byte bSmallFontSize;
		/// <summary>
		/// Font style of the small font used in the interface
		/// </summary>
		public FontStyle enSmallFontStyle;

		/// <summary>
		/// Font size of the middle font used in the interface
		/// </summary>
		public byte bMiddleFontSize;
		/// <summary>
		/// Font style of the middle font used in the interface
		/// </summary>
		public FontStyle enMiddleFontStyle;

		/// <summary>
		/// Font size of the large font used in the interface
		/// </summary>
		public byte bLargeFontSize;
		/// <summary>
		/// Font style of the large font used in the interface
		/// </summary>
		public FontStyle enLargeFontStyle;

		/// <summary>
		/// Orientation mode of the display
		/// </summary>
		public Orientation enOrientation;

		/// <summary>
		/// Brightness of the display in active mode (actually percentage 0...100 %)
		/// </summary>
		public byte bBrightnessActive;

		/// <summary>
		/// Indicates how the user interface should behave in standby mode - it needs to wake-up first
		/// </summary>
		public StandByMode enStandByMode;

		/// <summary>
		/// Delay time from no user input to standby mode
		/// </summary>
		public StandByTimeout enStandByTimeout;

		/// <summary>
		/// Brightness of the display in standby (actually percentage 0...100 %)
		/// </summary>
		public byte bBrightnessStandBy;
		/// <summary>
		/// The picture id that should be shown on the display in standby mode (only one of them)
		/// </summary>
		public ushort wStandByPicture;
		/// <summary>
		/// Delay to switch between two pictures in standby mode
		/// </summary>
		public byte bStandByPictureChangeDelay;

		/// <summary>
		/// HDL will call (or put on database) page 1 if user interaction is detected
		/// </summary>
		public bool boWakeUp;
		/// <summary>
		/// HDL needs to be locked for wake up (define other lock module in data base)
		/// </summary>
		public bool boWakeUpLockable;
		/// <summary>
		/// Lock Id to generate lock functionality
		/// </summary>
		public ushort wWakeUpLockModuleID;

		/// <summary>
		/// Presence state can be defined
		/// </summary>
		public Presence enPresence;
		/// <summary>
		/// HDL needs to be locked for wake up (define other lock module in data base)
		/// </summary>
		public bool boPresenceLockable;
		/// <summary>
		/// Lock Id to generate lock functionality
		/// </summary>
		public ushort wPresenceLockModuleID;

		/// <summary>
		/// Behaviour of the display if the display is set to standby
		/// </summary>
		public DisplayStandByOff enDisplayStandByOff;
		/// <summary>
		/// If a ELS night reduction object is written, this value semantic needs to be defined, how that should be processed within the HDL kernel. The night reduction-object is
		/// also valid for the global presence concept of the HDL system
		/// </summary>
		public NightReduction enNightReduction;
		/// <summary>
		/// Reduced brightness of the display in standby
		/// </summary>
		public byte bBrightnessNightReduction;


		/// <summary>
		/// Defines if the interface should play sounds at asserted key press
		/// </summary>
		public bool boButtonFeedback;
		/// <summary>
		/// If feedback is turned on it is possible to adjust its volume.
		/// </summary>
		public Volume enButtonFeedbackVolume;


		/// <summary>
		/// Defines the time-format class screen-saver mode view. This is independend of the global time format.
		/// </summary>
		public ClockViewMode enClockViewMode;


		/// <summary>
		/// Defines if the interface should be adjusted to the winter-summer time automatically
		/// </summary>
		public bool boAutomaticSummerWinterAdjust;
		/// <summary>
		/// Turns HDL synchronisation on - any time and date telegram, that is received from KNX is used to write the time and date within the HDL, otherwise ignored
		/// </summary>
		public bool boTimeSynchronisation;
		/// <summary>
		/// Represents the time-master (if one is configurated within the KNX system)
		/// </summary>
		public bool boKNXTimeMaster;
		/// <summary>
		/// Defines how often the HDL will send a time and date telegram.
		/// </summary>
		public TimeDateAutoSend enTimeDateAutoSend;


		/// <summary>
		/// Defines the scene write philosophy of the HDL
		/// </summary>
		public ScenePhilosophy enScenePhilosophy;


		/// <summary>
		/// Defines als operation class behaviour of all shutter elements within the HDL
		/// </summary>
		public ShutterPhilosophy enShutterPhilosophy;


		/// <summary>
		/// Defines the function of the button in the left upper corner in the HDL.
		/// </summary>
		public ButtonFunctionLeft enButtonFunctionLeft;


		/// <summary>
		/// Defines the order of the buttons in the status bar
		/// </summary>
		public ButtonOrder enButtonOrder;


		/// <summary>
		/// Is password required for the whole HDL - whenever a variable with password requirement should be changed
		/// </summary>
		public bool boPasswordProtectionSystemAll;

		/// <summary>
		/// If true: password for modifying the whole system - this override all other password (if password exists)
		/// </summary>
		public ushort wPasswordUserSystemAll;

		/// <summary>
		/// Add password security for the commissioning page
		/// </summary>
		public bool boPasswordProtectionCommissioning;

		/// <summary>
		/// Password for the commissioning page
		/// </summary>
		public ushort wPasswordUserCommisioning;

		/// <summary>
		/// Add password security for the device display off
		/// </summary>
		public bool boPasswordProtectionDisplay;

		/// <summary>
		/// Password for the device display off
		/// </summary>
		public ushort wPasswordUserDisplay;

		/// <summary>
		/// Add password security for the calibration page
		/// </summary>
		public bool boPasswordProtectionCalibration;

		/// <summary>
		/// Password for the calibration page
		/// </summary>
		public ushort wPasswordUserCalibration;

		/// <summary>
		/// Add password security for the feedback page
		/// </summary>
		public bool boPasswordProtectionSignaling;

		/// <summary>
		/// Password for the feedback page
		/// </summary>
		public ushort wPasswordUserSignaling;

		/// <summary>
		/// Add password security for the time/date page
		/// </summary>
		public bool boPasswordProtectionTimeDate;

		/// <summary>
		/// Password for the time/date page
		/// </summary>
		public ushort wPasswordUserTimeDate;


		/// <summary>
		/// Add password security for the data exchange page
		/// </summary>
		public bool boPasswordProtectionDataExchange;

		/// <summary>
		/// Password for the data exchange
		/// </summary>
		public ushort wPasswordUserDataExchange;


		/// <summary>
		/// Add password security for the excecute script file page
		/// </summary>
		public bool boPasswordProtectionScriptFile;

		/// <summary>
		/// Password for the script file page
		/// </summary>
		public ushort wPasswordUserScriptFile;


		/// <summary>
		/// Add password security for the standby page
		/// </summary>
		public bool boPasswordProtectionStandBy;

		/// <summary>
		/// Password for the standby page
		/// </summary>
		public ushort wPasswordUserStandBy;


		/// <summary>
		/// Add password security for the service page
		/// </summary>
		public bool boPasswordProtectionServiceAddress;

		/// <summary>
		/// Password for the service page
		/// </summary>
		public ushort wPasswordUserServiceAddress;


		/// <summary>
		/// Add password security for the touch panel cleaning mode
		/// </summary>
		public bool boPasswordProtectionCleaning;

		/// <summary>
		/// Password for the cleaning mode
		/// </summary>
		public ushort wPasswordUserCleaning;

		
		/// <summary>
		/// Add password security for the edit browser link dialog
		/// </summary>
		public bool boPasswordProtectionEditBrowserLink;

		/// <summary>
		/// Password for the edit browser link dialog
		/// </summary>
		public ushort wPasswordEditBrowserLink;
		#endregion

		#region Device specific settings (only if device has a LAN interface)
		///<summary>
		///Device specific dhcp configuration
		///</summary>
		public bool boDhcpEnable;

		///<summary>
		///Device specific ip address (must be in the format of xxx.xxx.xxx.xxx where x is between 0 and 255)
		///</summary>
		public string strIpAddress;

		///<summary>
		///Device specific subnetMask (must be in the format of xxx.xxx.xxx.xxx where x is between 0 and 255)
		///</summary>
		public string strSubNetMask;

		///<summary>
		///Device specific defaultGateway (must be in the format of xxx.xxx.xxx.xxx where x is between 0 and 255)
		///</summary>
		public string strDefaultGateway;

		///<summary>
		///Device specific dns server 1
		///</summary>
		public string strDNS1;

		///<summary>
		///Device specific dns server 2
		///</summary>
		public string strDNS2;

		///<summary>
		///Device specific wins server 1
		///</summary>
		public string strWins1;

		///<summary>
		///Device specific wins server 2
		///</summary>
		public string strWins2;
		#endregion

		#region Proxy configuration
		///<summary>
		///Is a proxy server used? (true = yes, false = no)
		///</summary>
		public bool boProxyEnable;

		///<summary>
		///Proxy server ip address (must be in the format of xxx.xxx.xxx.xxx where x is between 0 and 255)
		///</summary>
		public string strProxyAddress;

		///<summary>
		///Proxy server port number (valid numbers are between 0 and 65535)
		///</summary>
		public string strProxyPort;

		///<summary>
		///Proxy will be bypassed for local ip addresses? (true = yes, false = no)
		///</summary>
		public bool boProxyBypassLocal;
		#endregion

		#region Browser pages
		///<summary>
		///Start page of the browser
		///</summary>
		public string strStartPage;

		///<summary>
		///Reference to the start page of the browser
		///</summary>
		public ushort wStartPageReference;

		///<summary>
		///Search page of the browser
		///</summary>
		public string strSearchPage;

		///<summary>
		///Reference to the search page of the browser
		///</summary>
		public ushort wSearchPageReference;
		#endregion

		#region Company information
		///<summary>
		///Company name
		///</summary>
		public string strCompany;

		///<summary>
		///Company address line 1
		///</summary>
		public string strAddress1;

		///<summary>
		///Company address line 2
		///</summary>
		public string strAddress2;

		///<summary>
		///Company address line 3
		///</summary>
		public string strAddress3;

		///<summary>
		///Company phone number
		///</summary>
		public string strPhone;

		///<summary>
		///Company homepage
		///</summary>
		public string strHomepage;
		#endregion
		#endregion

		#region Title Commissioning
		/// <summary>
		/// Caption commissioning page
		/// </summary>
		public string strCaptionCommissioningButton;
		/// <summary>
		/// Caption sub commissioning page
		/// </summary>
		public string strCaptionProgramButton;
		/// <summary>
		/// Caption read configuration button
		/// </summary>
		public string strCaptionReadCommissioningButton;
		/// <summary>
		/// Caption physical address field
		/// </summary>
		public string strCaptionPhysicalAddress;
		/// <summary>
		/// Caption path to source file
		/// </summary>
		public string strCaptionSourcePath;
		/// <summary>
		/// Caption USB stick
		/// </summary>
		public string strCaptionUSBStick;
		/// <summary>
		/// Caption no USB stick is connected
		/// </summary>
		public string strCaptionNoUSBStickAvailable;
		/// <summary>
		/// Text "the configuration was read successfully. Additionally the HDL has to be restarted to activate the new datapoint settings"
		/// </summary>
		public string strTextConfigurationReadReboot;
		/// <summary>
		/// Text "no valid configuration files are available on USB-stick" - reading is not possible
		/// </summary>
		public string strTextNoValidConfiguration;
		#endregion

		#region Title Data exchange
		/// <summary>
		/// Caption database page
		/// </summary>
		public string strCaptionDataExchangeButton;
		/// <summary>
		/// Caption write configuration button
		/// </summary>
		public string strCaptionWriteConfigurationButton;
		/// <summary>
		/// Caption reload diashow button
		/// </summary>
		public string strCaptionReadDiashowButton;
		/// <summary>
		/// Caption write diashow button
		/// </summary>
		public string strCaptionWriteDiashowButton;
		/// <summary>
		/// Caption destination source path
		/// </summary>
		public string strCaptionDestinationSourcePath;
		/// <summary>
		/// Text "To upload pictures to the diashow directory you need to turn on the touch interface at first"
		/// </summary>
		public string strTextDiaShowPicturesStored;
		/// <summary>
		/// Text "the destination path is not valid"
		/// </summary>
		public string strTextInvalidDestinationPath;
		/// <summary>
		/// Text "the destination directory is not empty"
		/// </summary>
		public string strTextDestinationPathNotEmpty;
		/// <summary>
		/// Text "Please ensure that all pictures to upload have the same touch panel resolution"
		/// </summary>
		public string strTextDiaShowResolutionWarning;
		/// <summary>
		/// Text "the diashow is read to your storage successfully"
		/// </summary>
		public string strTextDiaShowReadSuccesfully;
		/// <summary>
		/// Text "The configuration was set to usb-stick successfully. An HDL restart is necessary to activate the new datapoint settings. New commissioning operation becomes automatically enabled."
		/// </summary>
		public string strTextConfigurationWrittenToUsb;
		#endregion

		#region Title Script File
		/// <summary>
		/// Caption script file page
		/// </summary>
		public string strCaptionScriptFilePage;
		/// <summary>
		/// Caption execute script file button
		/// </summary>
		public string strCaptionExecuteScriptFileButton;
		/// <summary>
		/// Caption script file
		/// </summary>
		public string strCaptionScriptFile;
		/// <summary>
		/// Text "the selected file is not a valid batch file"
		/// </summary>
		public string strTextInvalidBatchFile;
		/// <summary>
		/// Text "the selected file is a directory and no file"
		/// </summary>
		public string strTextDirectoryInsteadOfFile;
		#endregion

		#region Title Display
		/// <summary>
		/// Caption display off
		/// </summary>
		public string strCaptionDisplayButton;
		/// <summary>
		/// Caption Field brightness of active mode
		/// </summary>
		public string strCaptionBrightnessActive;
		/// <summary>
		/// Caption night brightness reduce mode
		/// </summary>
		public string strCaptionBrightnessNight;
		/// <summary>
		/// Caption field brightness of standby mode
		/// </summary>
		public string strCaptionBrightnessStandBy;
		/// <summary>
		/// Caption calibration button display off
		/// </summary>
		public string strCaptionCalibrationButton;
		/// <summary>
		/// Caption standby field view mode
		/// </summary>
		public string strCaptionViewModeStandBy;
		/// <summary>
		/// Text "display off"
		/// </summary>
		public string strTextDisplayOff;
		/// <summary>
		/// Text "fixed image"
		/// </summary>
		public string strTextFixedImage;
		/// <summary>
		/// Text "diashow"
		/// </summary>
		public string strTextDiaShow;
		/// <summary>
		/// Text "stand by off"
		/// </summary>
		public string strTextStandByOff;
		/// <summary>
		/// Caption standby timeout field
		/// </summary>
		public string strCaptionStandByTimeout;
		/// <summary>
		/// Text "minute"
		/// </summary>
		public string strTextMinute;
		/// <summary>
		/// Text "minutes"
		/// </summary>
		public string strTextMinutes;
		#endregion

		#region Title Signaling
		/// <summary>
		/// Caption signaling page
		/// </summary>
		public string strCaptionSignalizationButton;
		/// <summary>
		/// Caption feedback volume button
		/// </summary>
		public string strCaptionFeedbackToneButton;
		/// <summary>
		/// Caption normal feedback volume field
		/// </summary>
		public string strCaptionVolumeField;
		/// <summary>
		/// Caption alarm feedback volume field
		/// </summary>
		public string strCaptionVolumeAlarmField;
		#endregion

		#region Title Time/Date
		/// <summary>
		/// Caption time date button
		/// </summary>
		public string strCaptionDateTimeButton;
		/// <summary>
		/// Caption time field
		/// </summary>
		public string strCaptionTimeField;
		/// <summary>
		/// Caption date field
		/// </summary>
		public string strCaptionDateField;
		/// <summary>
		/// Caption time zone field
		/// </summary>
		public string strCaptionTimeZone;
		/// <summary>
		/// Caption przesunięcie czasu letni-zimowy
		/// </summary>
		public string strCaptionSummerWinterTime;
		/// <summary>
		/// Caption time synchronisation field
		/// </summary>
		public string strCaptionTimeSynchronisation;
		/// <summary>
		/// Caption apply button
		/// </summary>
		public string strCaptionApplyButton;
		/// <summary>
		/// Caption time zone selected text
		/// </summary>
		public string strTextTimeZoneSelected;
		/// <summary>
		/// Text "please restart the device to activate the selected time zone"
		/// </summary>
		public string strTextRebootRequired;
		/// <summary>
		/// Text "the entered date is not valid"
		/// </summary>
		public string strTextInvalidDate;
		#endregion

		#region Title Information
		/// <summary>
		/// Caption network button
		/// </summary>
		public string strCaptionNetworkButton;
		/// <summary>
		/// Caption ip address field
		/// </summary>
		public string strCaptionIpAddressField;
		/// <summary>
		/// Caption subnet mask field
		/// </summary>
		public string strCaptionSubnetMaskField;
		/// <summary>
		/// Caption standard gateway field
		/// </summary>
		public string strCaptionStandardGatewayField;
		/// <summary>
		/// Caption mac address field
		/// </summary>
		public string strCaptionMacAddressField;
		#endregion

		#region Title alarm panel
		/// <summary>
		/// Alarm column caption
		/// </summary>
		public string strColumnTitleAlarm;
		/// <summary>
		/// Status column caption
		/// </summary>
		public string strColumnTitleStatus;
		/// <summary>
		/// Time column caption
		/// </summary>
		public string strColumnTitleTime;
		/// <summary>
		/// Status confirmation caption
		/// </summary>
		public string strCaptionStatusConfirmation;
		/// <summary>
		/// Status appear caption
		/// </summary>
		public string strCaptionStatusAppear;
		/// <summary>
		/// Status disappear caption
		/// </summary>
		public string strCaptionStatusDisAppear;
		/// <summary>
		/// Confirmation button "Confirmation"
		/// </summary>
		public string strCaptionConfirmationButton;
		/// <summary>
		/// Confirmation button "Confirm"
		/// </summary>
		public string strCaptionDeleteButton;
		/// <summary>
		/// Button to delete all alarms
		/// </summary>
		public string strCaptionDeleteAllButton;
		#endregion

		#region Title diagnostics
		/// <summary>
		/// Memory type caption
		/// </summary>
		public string strColumnTitleMemoryType;
		/// <summary>
		/// Size caption
		/// </summary>
		public string strColumnTitleSize;
		/// <summary>
		/// Free caption
		/// </summary>
		public string strColumnTitleFree;
		/// <summary>
		/// File caption
		/// </summary>
		public string strColumnTitleFile;
		/// <summary>
		/// Module caption
		/// </summary>
		public string strColumnTitleModule;
		/// <summary>
		/// Version caption
		/// </summary>
		public string strColumnTitleVersion;
		/// <summary>
		/// Date caption
		/// </summary>
		public string strColumnTitleDate;
		/// <summary>
		/// Text "main memory"
		/// </summary>
		public string strTextHarddisk;
		/// <summary>
		/// Text "memory card"
		/// </summary>
		public string strTextFlashcard;
		#endregion

		#region Title Timer
		/// <summary>
		/// Title of monday selection button
		/// </summary>
		public string strCaptionMondayButton;
		/// <summary>
		/// Title of tuesday selection button
		/// </summary>
		public string strCaptionTuesdayButton;
		/// <summary>
		/// Title of wednesday selection button
		/// </summary>
		public string strCaptionWednesdayButton;
		/// <summary>
		/// Title of thursday selection button
		/// </summary>
		public string strCaptionThursdayButton;
		/// <summary>
		/// Title of friday selection button
		/// </summary>
		public string strCaptionFridayButton;
		/// <summary>
		/// Title of saturday selection button
		/// </summary>
		public string strCaptionSaturdayButton;
		/// <summary>
		/// Title of sunday selection button
		/// </summary>
		public string strCaptionSundayButton;
		/// <summary>
		/// Title of column 1
		/// </summary>
		public string strCaptionTitleChannel;
		/// <summary>
		/// Title of column 2
		/// </summary>
		public string strCaptionTitleSwitchTimeNumber;
		/// <summary>
		/// Title of column 3
		/// </summary>
		public string strCaptionTitleSwitchTime;
		/// <summary>
		/// Title of column 4 - switching action
		/// </summary>
		public string strCaptionTitleSwitchValue;
		/// <summary>
		/// Title of column 4 - setpoint value
		/// </summary>
		public string strCaptionTitleValue;
		/// <summary>
		/// Title of column 5 - setpoint value
		/// </summary>
		public string strCaptionTitleSceneNumber;
		/// <summary>
		/// Title of column 5 - thermostat mode value
		/// </summary>
		public string strCaptionTitleThermostatMode;
		/// <summary>
		/// Value caption of off-up
		/// </summary>
		public string strCaptionValueOffUp;
		/// <summary>
		/// Value caption of on-down
		/// </summary>
		public string strCaptionValueOnDown;
		/// <summary>
		/// Value caption of absent
		/// </summary>
		public string strCaptionValueAbsent;
		/// <summary>
		/// Value caption of present
		/// </summary>
		public string strCaptionValuePresent;
		/// <summary>
		/// Value caption of night
		/// </summary>
		public string strCaptionValueNight;
		/// <summary>
		/// Value caption of freeze/heat protection
		/// </summary>
		public string strCaptionValueFreezeHeatProtection;
		/// <summary>
		/// Value caption of off
		/// </summary>
		public string strCaptionValueOff;
		/// <summary>
		/// Caption for one line of the timer
		/// </summary>
		public string strCaptionSwitchingChannel;
		/// <summary>
		/// Caption for the switching time of one line in the timer
		/// </summary>
		public string strCaptionSwitchingTime;
		/// <summary>
		/// Caption for the ewekday of one line in the timer
		/// </summary>
		public string strCaptionWeekdays;
		/// <summary>
		/// Caption for the state (off/up-on/down) of one line in the timer
		/// </summary>
		public string strCaptionSwitchingValue;
		/// <summary>
		/// Caption for the state (off/up-on/down) of one line in the timer (if the appropriate line has event type scene control)
		/// </summary>
		public string strCaptionSceneNr;
		/// <summary>
		/// Caption for the locked state of the timer
		/// </summary>
		public string strCaptionTimeSwitchLocked;
		/// <summary>
		/// Text "do you want to save your changes"
		/// </summary>
		public string strTextSaveChangedValues;
		#endregion

		#region Title Recording
		/// <summary>
		/// Caption for the interval ending behaviour in the recording mode
		/// </summary>
		public string strCaptionIntervalEndBehavior;
		/// <summary>
		/// Caption for stop recording behaviour in the recording mode
		/// </summary>
		public string strCaptionStopRecording;
		/// <summary>
		/// Caption for the continuous recording behaviour in the recording mode
		/// </summary>
		public string strCaptionContinuousMode;
		/// <summary>
		/// Caption for the operating mode
		/// </summary>
		public string strCaptionOperatingMode;
		/// <summary>
		/// The "switch to play mode" button
		/// </summary>
		public string strCaptionPlayButton;
		/// <summary>
		/// The "switch to recording mode" button
		/// </summary>
		public string strCaptionRecordButton;
		/// <summary>
		/// The "stop" button in playering and recording mode
		/// </summary>
		public string strCaptionStopButton;
		/// <summary>
		/// Button caption to delete records
		/// </summary>
		public string strCaptionDeleteRecords;
		/// <summary>
		/// Caption "Record History" and "HDL history"
		/// </summary>
		public string strCaptionRecordHistory;
		/// <summary>
		/// Button Caption to start HDL history recording
		/// </summary>
		public string strCaptionHistoryStart;
		/// <summary>
		/// Button caption to stop HDL history recording
		/// </summary>
		public string strCaptionHistoryStop;
		/// <summary>
		/// Caption for the number of recorded records
		/// </summary>
		public string strCaptionNumberOfRecords;
		/// <summary>
		/// Text "the last recordet value may be not up to date"
		/// </summary>
		public string strTextDataNotUpToDate;
		#endregion

		#region Title PWWS-Regler
		/// <summary>
		/// Caption pwws mode comfort
		/// </summary>
		public string strCaptionModeComfort;
		/// <summary>
		/// Caption pwws mode standby
		/// </summary>
		public string strCaptionModeStandBy;
		/// <summary>
		/// Caption pwws mode night
		/// </summary>
		public string strCaptionModeNight;
		/// <summary>
		/// Caption pwws mode comfort over clocking
		/// </summary>
		public string strCaptionModeComfortExtension;
		/// <summary>
		/// Caption room termperature
		/// </summary>
		public string strCaptionRoomTemperature;
		/// <summary>
		/// Caption state
		/// </summary>
		public string strCaptionState;
		/// <summary>
		/// Caption frost/heat protection
		/// </summary>
		public string strCaptionFrostHeatProtection;
		#endregion

		#region Title versions
		/// <summary>
		/// Text "scene completely saved"
		/// </summary>
		public string strTextSceneStored;
		/// <summary>
		/// Text "Writing scene"
		/// </summary>
		public string strTextSceneStoring;
		/// <summary>
		/// Text "scene has been deleted"
		/// </summary>
		public string strTextSceneDeleted;
		/// <summary>
		/// Text "storing the scene was aborted"
		/// </summary>
		public string strTextSceneCanceled;
		/// <summary>
		/// Text "reading values"
		/// </summary>
		public string strTextReadValues;
		/// <summary>
		/// Text "programming Mode of the device is now activated"
		/// </summary>
		public string strTextProgrammingModeActivated;
		/// <summary>
		/// Text "programming mode of the device is now left"
		/// </summary>
		public string strTextProgrammingModeLeft;
		#endregion

		#region Title System information
		/// <summary>
		/// Version information caption
		/// </summary>
		public string strCaptionButtonVersions;
		/// <summary>
		/// Configuration version caption
		/// </summary>
		public string strCaptionConfigurationVersion;
		/// <summary>
		/// Application version caption
		/// </summary>
		public string strCaptionApplicationVersion;
		/// <summary>
		/// Firmware bau caption
		/// </summary>
		public string strCaptionFirmwareBauVersion;
		#endregion

		#region Title passwords
		/// <summary>
		/// Caption system button
		/// </summary>
		public string strCaptionSystemButton;
		/// <summary>
		/// Caption standby button
		/// </summary>
		public string strCaptionStandByButton;
		/// <summary>
		/// Caption cleaning button
		/// </summary>
		public string strCaptionCleaningButton;
		/// <summary>
		/// Caption service button
		/// </summary>
		public string strCaptionServiceButton;
		/// <summary>
		/// Caption password button
		/// </summary>
		public string strCaptionPasswordButton;
		/// <summary>
		/// Caption system information button
		/// </summary>
		public string strCaptionSystemInfoButton;
		/// <summary>
		/// Caption close button
		/// </summary>
		public string strCaptionCloseButton;
		/// <summary>
		/// Caption OK button
		/// </summary>
		public string strCaptionOKButton;
		/// <summary>
		/// Caption Cancel button
		/// </summary>
		public string strCaptionCancelButton;
		/// <summary>
		/// Caption Yes button
		/// </summary>
		public string strCaptionYesButton;
		/// <summary>
		/// Caption No button
		/// </summary>
		public string strCaptionNoButton;
		/// <summary>
		/// Caption save button
		/// </summary>
		public string strCaptionSaveButton;
		/// <summary>
		/// Caption enter password field
		/// </summary>
		public string strCaptionEnterPassword;
		#endregion

		#region Dialogs
		/// <summary>
		/// Information message dialog "System information are reading..."
		/// </summary>
		public string strCaptionReadingSystemInformation;
		/// <summary>
		/// Information message dialog "System information are writing..."
		/// </summary>
		public string strCaptionWritingSystemInformation;
		/// <summary>
		/// Information message dialog caption "the language was changed successfully - the filed language will work after the next restart"
		/// </summary>
		public string strTextLanguageChanged;
		/// <summary>
		/// Information message dialog caption "the language is not equal to the actual language - no change in the meantime"
		/// </summary>
		public string strTextLanguageNotChanged;
		/// <summary>
		/// Information message dialog caption "the entered password is not valid"
		/// </summary>
		public string strTextInvalidPassword;
		/// <summary>
		/// Information message dialog "A BCU reset was detected while loading the application"
		/// </summary>
		public string strTextBcuReset;
		/// <summary>
		/// Information message dialog "The power of the BTM was turned off while loading the application"
		/// </summary>
		public string strTextBusPowerFail;
		/// <summary>
		/// Information message dialog "Display cleaning mode was enabled for 10 seconds - please wait"
		/// </summary>
		public string strTextCleanDisplay;
		/// <summary>
		/// Information message dialog "Calibration is done - not touch the screen while writing of configuration file and pictures"
		/// </summary>
		public string strTextCalibrationDone;
		/// <summary>
		/// Information message dialog "trigger execution of batch file - the system may shurtdown and restart after write batch completed"
		/// </summary>
		public string strTextWarningScriptExecute;
		/// <summary>
		/// Information message dialog "the configuration was not read"
		/// </summary>
		public string strTextConfiguationNotRead;
		/// <summary>
		/// Information message dialog "the configuration was read"
		/// </summary>
		public string strTextConfigurationRead;
		/// <summary>
		/// Information message dialog "an invalid time has been entered"
		/// </summary>
		public string strTextInvalidTime;
		/// <summary>
		/// Information message dialog "an invalid value has been entered"
		/// </summary>
		public string strTextInvalidValue;
		/// <summary>
		/// Information message dialog "an invalid scene number has been entered"
		/// </summary>
		public string strTextInvalidSceneNumber;
		/// <summary>
		/// Information message dialog "Please ensure that device is in programming mode and then enter return button to restart touch panel"
		/// </summary>
		public string strTextTouchPanelRestart;
		/// <summary>
		/// Information message dialog "Please ensure that device is in programming mode and then enter return button to restart application"
		/// </summary>
		public string strTextApplicationRestart;
		/// <summary>
		/// Information message dialog caption "failed to set the configuration file"
		/// </summary>
		public string strTextConfigurationNotWritten;
		/// <summary>
		/// Information message dialog caption "failed to read the diashow"
		/// </summary>
		public string strTextDiashowNotRead;
		/// <summary>
		/// information message dialog caption "failed to set the diashow"
		/// </summary>
		public string strTextDiashowNotWritten;
		/// <summary>
		/// Information message dialog caption "the script file has not been executed"
		/// </summary>
		public string strTextScriptFileNotExecuted;
		/// <summary>
		/// Information message dialog caption "the entered url is not valid"
		/// </summary>
		public string strTextInvalidUrl;
		/// <summary>
		/// Caption on dialog editing the browser link
		/// </summary>
		public string strTextEditBrowserLink;
		/// <summary>
		/// On color mapping of Lauaguges in edit mode - change the url for all lanuages (with it runtime ID)
		/// </summary>
		public string strTextChangeBrowserLinkForAllLanguages;
		/// <summary>
		/// Information message dialog caption "Failed to write the configuration file. Please restart your echoTOUCH first"
		/// </summary>
		public string strTextCopyApplicationFirmware;
		/// <summary>
		/// Caption of the button within the "reboot/restart" dialog restarting the application
		/// </summary>
		public string strCaptionButtonRestartApplication;
		/// <summary>
		/// Caption of the button within the "reboot/restart" dialog rebooting the device
		/// </summary>
		public string strCaptionButtonRebootDevice;
		#endregion
	}
	#endregion

	#region --> based upon:: InteractionUnit
	#region public SceneConfiguration (HDL Operation Mode)

	/// <summary>
	/// Scene configuration block - determines scene methods 
	/// </summary>
	public class SceneConfiguration:InteractionUnit
	{
		#region Declaration of constants used during saveing, loading and checking of the configuration file containing this block
		/// <summary>
		/// A scene configuration block is 5 + 3 = 8 bytes, and 6 bytes after the length field. The
		/// value objects and scenes are separate child blocks and are not counted here.
		/// </summary>
		internal const ushort cwBlockSizeSceneConfiguration = InteractionUnit.cwBlockSizeHeader+cwBlockSizeSceneConfigurationWithoutHeader;
		/// <summary>
		/// 3 - 2 + 3 = 6, using the same "without length" rule as every other block.
		/// </summary>
		internal const ushort cwBlockSizeSceneConfigurationWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeSceneConfigurationWithoutHeader;
		/// <summary>
		/// 3 payload bytes: scene mode, delay and remote call type.
		/// </summary>
		internal const ushort cwBlockSizeSceneConfigurationWithoutHeader = 3;
		#endregion

		#region Scene parameters
		/// <summary>
		/// Maximum number of different values that can be stored per scene
		/// </summary>
		public const byte cbMaxNumberOfSceneValues = 15;
		/// <summary>
		/// Mask for the 15 different values (overhead bit)
		/// </summary>
		public const byte cbMaskSceneValues = 15;
		/// <summary>
		/// Maximum number of different scene that can be configured
		/// </summary>
		public const byte cbMaxNumberOfScenes = 8;
		/// <summary>
		/// Mask for the 8 different scenes (overhead bit)
		/// </summary>
		public const byte cbMaskScenes = 7;
		#endregion

		// Defines various scene settings of the whole HDL system
		#region Public properties
		/// <summary>
		/// Scene philosophy
		/// </summary>
		public SceneMode enSceneMode;

		/// <summary>
		/// Delay whenever a scene should be stored - value is in 1/10th of seconds (0...25.4 seconds) or 25.5 for infinite wait
		/// </summary>
		public byte bSceneDelay;

		/// <summary>
		/// Configurated type of a different scenes
		/// </summary>
		public SceneCallRemote enSceneCallRemote;

		/// <summary>
		/// List of all different values within a scene (device config depending either boolean input sensor, or values8bit input sensor values)
		/// </summary>
		public SceneValueObject[] aclSceneValueObjects;

		/// <summary>
		/// For up to 8 scenes - this stores the actually used values of any of the defined input sensors
		/// </summary>
		public SceneValue[][] aclScenes;
		#endregion
		/// <summary>
		/// Constructor of configuration class
		/// </summary>
		public SceneConfiguration()
		{
			// The arrays start empty, not null, so callers can iterate them without a null check.
			// aclScenes is jagged: each scene holds its own array of values, in the same order as
			// aclSceneValueObjects.
			aclSceneValueObjects = new SceneValueObject[0];
			// At most cbMaxNumberOfScenes (8) scenes, selectable with cbMaskScenes (7 = three
			// bits, 0..7). The value-object count is capped at cbMaxNumberOfSceneValues (15), and
			// cbMaskSceneValues (15) fits in four bits.
			aclScenes = new SceneValue[0][];

			// Storing scenes is disabled by default.
			enSceneMode = SceneMode.StorageDisabled;
			// 0xFF = 255 tenths, the value the field comment reserves for an infinite wait. Values
			// 0..254 mean 0.0..25.4 seconds, so 25 stands for 2.5 seconds.
			bSceneDelay = 0xFF;
			// By default a scene call switches on and otherwise stays idle.
			enSceneCallRemote = SceneCallRemote.OnCallSceneOffIdle;
		}

		#region Class containing a scene value object
		/// <summary>
		/// This class is a general class to store a configuration input sensor. It contains the caption and the caption for a group-address-object in case that a learning is not possible.
		/// </summary>
		public class SceneValueObject:InteractionUnit
		{
			#region Constants describing length of a block description
			/// <summary>
			/// A scene value object block is 5 + 4 = 9 bytes, and 7 bytes after the length field.
			/// </summary>
			internal const ushort cwBlockSizeSceneDatatypeValue = InteractionUnit.cwBlockSizeHeader+cwBlockSizeSceneDatatypeValueWithoutHeader;
			/// <summary>
			/// 5 - 2 + 4 = 7.
			/// </summary>
			internal const ushort cwBlockSizeSceneDatatypeValueWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeSceneDatatypeValueWithoutHeader;
			/// <summary>
			/// 4 payload bytes. The value type defaults to 1 bit.
			/// </summary>
			internal const ushort cwBlockSizeSceneDatatypeValueWithoutHeader = 4;
			#endregion
			#region Public properties
			/// <summary>
			/// For each different sensor (e.g. Display lamp), the datatype of each sensor needs to be defines
			/// </summary>
			public SceneValueType enSceneValueType;
			#endregion

			/// <summary>
			/// Constructor of the scene class
			/// </summary>
			public SceneValueObject()
			{
				// initialisation of value
				enSceneValueType = SceneValueType.Width1Bit;
			}
		}
		#endregion

		#region Class containing a scene and all values defined within the scene (arranged in the same order as within the parent class)
		/// <summary>
		/// This class contains all datapoints of any scene
		/// </summary>
		public class SceneValue:InteractionUnit
		{
			#region Constant for block size
			// During saving, loading and checking container, this is the length of the block
			internal const ushort cwBlockSizeSceneValue = InteractionUnit.cwBlockSizeHeader+cwBlockSizeSceneValueWithoutHeader;
			/// <summary>
			/// A scene value block is 5 + 1 = 6 bytes, and 4 bytes after the length field.
			/// </summary>
			internal const ushort cwBlockSizeSceneValueWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeSceneValueWithoutHeader;
			/// <summary>
			/// The single payload byte holds either the 1-bit or the 8-bit value, as selected by
			/// the matching value object's type.
			/// </summary>
			internal const ushort cwBlockSizeSceneValueWithoutHeader = 1;
			/// <summary>
			/// 6 equals the 5-byte header plus 1, which is also the full size of one scene value
			/// block.
			/// </summary>
			internal const ushort cwAddressOffsetFirstSceneValue = 6;
			#endregion
			#region Public properties
			/// <summary>
			/// Id of a scene to store
			/// </summary>
			public byte bSceneId;
			/// <summary>
			/// Value of the datapoint (boolean type)
			/// </summary>
			public SceneValue1Bit enSceneValue1Bit;
			/// <summary>
			/// Value of the datapoint (eight-bit type)
			/// </summary>
			public SceneValue8Bit enSceneValue8Bit;
			#endregion

			/// <summary>
			/// Constructor of the scene class
			/// </summary>
			public SceneValue()
			{
				// initialisation of value
				bSceneId=0;
				// Both value forms start "locked", so a value that has not been set does not
				// change its datapoint when the scene is recalled.
				enSceneValue1Bit = SceneValue1Bit.SceneValueLocked;
				enSceneValue8Bit=SceneValue8Bit.SceneValueLocked;
			}
		}
		#endregion
	}
	#endregion

	#region public LockModule (HDL alarm processing)

	/// <summary>
	/// Lock/alarm module that can be used to lock outputs within the HDL
	/// </summary>
	public class LockModule:InteractionUnit
	{
		// Declaration of constants used for saving, loading and checking the configuration
		internal const ushort cwBlockSizeLockModule = InteractionUnit.cwBlockSizeHeader+cwBlockSizeLockModuleWithoutHeader;
		/// <summary>
		/// A lock module block is 5 + 7 = 12 bytes, and 10 bytes after the length field.
		/// </summary>
		internal const ushort cwBlockSizeLockModuleWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeLockModuleWithoutHeader;
		/// <summary>
		/// 7 payload bytes. wLockModuleID is what buttons, gates and wake-up or presence settings
		/// refer to, so it must be unique.
		/// </summary>
		internal const ushort cwBlockSizeLockModuleWithoutHeader = 7;

		#region Public attributes of lock module
		/// <summary>
		/// Identifier of the module for the lock functionality of sensor elements and logic gates
		/// </summary>
		public ushort wLockModuleID;
		/// <summary>
		/// Behaviour of the lock module (if different from lock=1)
		/// </summary>
		public LockTrigger enLockTrigger;
		#endregion
	}
	#endregion

	#region public PasswordUser (static password class for user non-system pages)

	/// <summary>
	/// Simple password module that can be used to secure simple HDL pages (system uses different security mechanism)
	/// </summary>
	public class PasswordUser:InteractionUnit
	{
		// Declaration of constants used for saving, loading and checking the configuration
		internal const ushort cwBlockSizePasswordUser = InteractionUnit.cwBlockSizeHeader+cwBlockSizePasswordUserWithoutHeader;
		/// <summary>
		/// A user password block is 5 + 6 = 11 bytes, and 9 bytes after the length field.
		/// </summary>
		internal const ushort cwBlockSizePasswordUserWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizePasswordUserWithoutHeader;
		/// <summary>
		/// 6 payload bytes: the 2-byte wUserID plus the 4-byte dwUserPassword.
		/// </summary>
		internal const ushort cwBlockSizePasswordUserWithoutHeader = 6;

		#region Public attributes of user password
		/// <summary>
		/// Identifier of the password for generalized HDL pages
		/// </summary>
		public ushort wUserID;
		/// <summary>
		/// Default password of the user module is not used during runtime the actual password is managed on the eBUS. This is just the default value
		/// </summary>
		public uint dwUserPassword;
		#endregion
	}
	#endregion

	#region public LogicGate (Simple gate to compute boolean states - similar to a PLC representation)

	/// <summary>
	/// LogicGate defines a simple gate to that can be used to compute boolean states internally without usage of an external Knx/eib device. The device does not comply a lot
	/// of possible combinations, so this element represents a simple gate that can be used for HDL logic operations of boolean states (inputs and output).
	/// </summary>
	public class LogicGate:InteractionUnit
	{
		// Declaration of constants used during saveing, loading and checking of the configuration file containing this block
		internal const ushort cwBlockSizeLogicGate = InteractionUnit.cwBlockSizeHeader+cwBlockSizeLogicGateWithoutHeader;
		/// <summary>
		/// A logic gate block is 5 + 16 = 21 bytes, and 19 bytes after the length field. Inputs and
		/// output are separate child blocks.
		/// </summary>
		internal const ushort cwBlockSizeLogicGateWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeLogicGateWithoutHeader;
		/// <summary>
		/// 16 payload bytes.
		/// </summary>
		internal const ushort cwBlockSizeLogicGateWithoutHeader = 16;

		#region Definitions of timings
		/// <summary>
		/// Delay units are tenths of a second: one second is 10 and one minute is 600. A ushort
		/// caps a delay at 65535 tenths, about 109 minutes.
		/// </summary>
		public const ushort cwOutputDelayOneTenthSecond = 1;
		/// <summary>
		/// 10 x 1 = 10 tenths.
		/// </summary>
		public const ushort cwOutputDelayOneSecond = 10 * cwOutputDelayOneTenthSecond;
		/// <summary>
		/// 60 x 10 = 600 tenths.
		/// </summary>
		public const ushort cwOutputDelayOneMinute = 60 * cwOutputDelayOneSecond;
		#endregion

		#region Public parameters of logic gate
		/// <summary>
		/// Gate logical, defining all inputs and the output
		/// </summary>
		public GateType enGateType;
		/// <summary>
		/// Trigger condition that should be used for sending the output
		/// </summary>
		public OutputTrigger enOutputTrigger;
		/// <summary>
		/// Output can be extended to a switch on/off or send on/send off delay
		/// </summary>
		public bool boDelayEnable;
		/// <summary>
		/// Delay time that should be applied to the output (in seconds)
		/// </summary>
		public TimeSpan stOutputDelay;
		/// <summary>
		/// Output can be rather set to an send on/off or send value only on the same event (repeat removing)
		/// </summary>
		public bool boFilterEnable;
		/// <summary>
		/// Behaviour of the filter in case filter is enabled
		/// </summary>
		public FilterType enFilterType;

		/// <summary>
		/// Gate can be locked by any lock module by it's ID
		/// </summary>
		public bool boGateLockable;
		/// <summary>
		/// Lock behaviour as defined for any lock process
		/// </summary>
		public ushort wGateLockModuleID;

		/// <summary>
		/// Gate locking behaviour
		/// </summary>
		public LockBehavior enGateLockBehavior;
		/// <summary>
		/// Send the output unconditionally on unlock?
		/// </summary>
		public bool boSendOnUnlock;

		/// <summary>
		/// All inputs that should be checked
		/// </summary>
		public Input[] aclInputs;
		/// <summary>
		/// Digital output state
		/// </summary>
		public Output clOutput;
		#endregion

		/// <summary>
		/// Constructor of the logic gate class
		/// </summary>
		public LogicGate()
		{
			// initialisation of all fields
			enGateType = GateType.AND;
			// With the defaults, an AND gate sends only when its output changes, with no delay, no
			// filter and no lock.
			enOutputTrigger = OutputTrigger.OutputChanged;
			// The delay is only applied when boDelayEnable is true, even though stOutputDelay
			// always holds a value.
			boDelayEnable = false;
			// TimeSpan(days, hours, minutes, seconds) gives 1 second, which is 10 in the
			// tenth-of-a-second units above.
			stOutputDelay = new TimeSpan(0,0,0,1);
			// enFilterType is only evaluated when boFilterEnable is true.
			boFilterEnable = false;
			enFilterType = FilterType.SendOnlyOn;
			// The lock fields below only matter when boGateLockable is true.
			boGateLockable = false;
			// 0xFFFF means no lock module is assigned.
			wGateLockModuleID = cwInvalidReference;
			// Same default lock behaviour as TButton: keep the state while locked.
			enGateLockBehavior = LockBehavior.KeepStateAndLock;
			// When false, the pre-lock state is recovered on unlock and not sent unconditionally.
			boSendOnUnlock = false;
			// Inputs start as an empty array, not null. A gate with no inputs is representable, so
			// the evaluation code has to decide what it outputs in that case.
			aclInputs = new Input[0];
			// The output always exists, so clOutput is never null after construction.
			clOutput = new Output();
		}

		#region Input for gate class
		/// <summary>
		/// This class stores all information of a logic gate input. It contains the caption, the object type (internal = no group-address,
		/// external = group-address, see HDL file format description for more details) and the possibility to toggle all inputs globally
		/// </summary>
		public class Input:InteractionUnit
		{
			#region Constants describing length of a block description
			/// <summary>
			/// A logic input block is 5 + 7 = 12 bytes, and 10 bytes after the length field.
			/// </summary>
			internal const ushort cwBlockSizeLogicInput = InteractionUnit.cwBlockSizeHeader+cwBlockSizeLogicInputWithoutHeader;
			/// <summary>
			/// 5 - 2 + 7 = 10.
			/// </summary>
			internal const ushort cwBlockSizeLogicInputWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeLogicInputWithoutHeader;
			/// <summary>
			/// 7 payload bytes.
			/// </summary>
			internal const ushort cwBlockSizeLogicInputWithoutHeader = 7;
			#endregion
			#region Public properties
			/// <summary>
			/// Gate input logic of each of the input elements - normal or switched to inverted
			/// </summary>
			public InputOutputLogic enInputLogic;
			/// <summary>
			/// The state after reset of the input (initial state of element - just for output processing)
			/// </summary>
			public bool boStateAfterReset;
			/// <summary>
			/// Input of an gate can be rather internal (no register equivalent and no group address objects) or external (any of the different objects)
			/// </summary>
			public ObjectType enObjectType;
			#endregion
			/// <summary>
			/// Constructor of the input class
			/// </summary>
			public Input()
			{
				// initialisation of all fields
				enInputLogic = InputOutputLogic.Normal;
				// Each input is treated as false until its first value arrives.
				boStateAfterReset = false;
				// Inputs default to external objects, so they get group-address objects unless set
				// to internal.
				enObjectType = ObjectType.External;
			}
		}
		#endregion

		#region Output for gate class
		/// <summary>
		/// This class stores all information of a logic gate output
		/// </summary>
		public class Output:InteractionUnit
		{
			#region Constants describing length of a block description
			/// <summary>
			/// A logic output block is 5 + 6 = 11 bytes, and 9 bytes after the length field.
			/// </summary>
			internal const ushort cwBlockSizeLogicOutput = InteractionUnit.cwBlockSizeHeader+cwBlockSizeLogicOutputWithoutHeader;
			/// <summary>
			/// 5 - 2 + 6 = 9.
			/// </summary>
			internal const ushort cwBlockSizeLogicOutputWithoutLength = InteractionUnit.cwBlockSizeHeader - InteractionUnit.cwBlockSizeHeaderLength + cwBlockSizeLogicOutputWithoutHeader;
			/// <summary>
			/// 6 payload bytes.
			/// </summary>
			internal const ushort cwBlockSizeLogicOutputWithoutHeader = 6;
			#endregion
			#region Public properties
			/// <summary>
			/// Gate output logic (normal or inverted) of the logic gate
			/// </summary>
			public InputOutputLogic enOutputLogic;
			/// <summary>
			/// Output of an gate can be rather internal (no register equivalent and no group address objects) or external (any of the different objects)
			/// </summary>
			public ObjectType enObjectType;
			#endregion

			/// <summary>
			/// Constructor of the output class
			/// </summary>
			public Output()
			{
				// The output is not inverted by default.
				enOutputLogic = InputOutputLogic.Normal;
				// The output defaults to an external object, so it can be sent on the bus.
				enObjectType = ObjectType.External;
			}
		}
		#endregion
	}
	#endregion
	#endregion
}
