/*
 * Defines the byte-sized enums that hold element property values, the designer-side enums, and two
 * small helpers. An enum declared : byte stores in one byte, and any byte can be cast to it, even
 * one with no member name. ToString then returns the plain number. Members listed without a value
 * are numbered from 0 in declaration order, so reordering them changes the numbers they stand for.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	// The enums of the element properties. Where the panel's configuration (006) knows the same
	// setting, the byte values are the ones written into the device image.

	public enum ParamDesc : byte
	{
		/// <summary>
		/// Each kind needs its own byte. Two kinds given the same value would become aliases of one
		/// another, so a new kind must take a value not yet used.
		/// </summary>
		StartIndicator = 0x0F, GeneralSettings = 0x10, PageGeneric = 0x20, PageFunction = 0x21, PageNavigation = 0x22,
		PageFunctionPredefined = 0x23, Container = 0x2F, Button = 0x30, BoolState = 0x31, ValueState = 0x32,
		ValueView = 0x33, ValueSet = 0x34, PictureBox = 0x35, ThermostatControl = 0x36, SwitchControl = 0x37,
		Thermostat = 0x40, TimerGeneral = 0x41, TimerChannel = 0x42, TimerSwitchTime = 0x43, AlarmGeneral = 0x44,
		AlarmMessage = 0x45, PresenceSimulationGeneral = 0x46, PresenceSimulationChannel = 0x47, LogicGate = 0x48,
		LogicInput = 0x49, LogicOutput = 0x4A, SceneConfiguration = 0x4B, SceneDatatypeValue = 0x4C, SceneValue = 0x4D,
		Locking = 0x60, PasswordUser = 0x61
	}

	/// <summary>The sub function of a button; the high nibble (Mask) is the ButtonMainFunction.</summary>
	public enum ButtonFunction : byte
	{
		/// <summary>
		/// The high nibble of each function equals its ButtonMainFunction. For example,
		/// DimTwoButton = 31 = 0x1F, and 0x1F &amp; Mask (0xF0) = 0x10 = Dim. SceneRecallSave = 65
		/// = 0x41 gives 0x40 = SceneNew.
		/// </summary>
		SwitchToggle = 0, SwitchOn = 1, SwitchOff = 2, PushOnReleaseOff = 3, PushOffReleaseOn = 4, SwitchTwoButton = 15,
		DimOnBrighter = 17, DimTwoButton = 31, BlindsUpEIB = 33, BlindsTwoButton = 47, Scene1 = 48,
		SceneRecall = 64, SceneRecallSave = 65, Value = 80, Navigation = 208, Browser = 224, Mask = 0xF0
	}

	public enum ButtonMainFunction : byte
	{
		/// <summary>
		/// Each value is a high nibble of ButtonFunction, so (ButtonMainFunction)(f &amp;
		/// ButtonFunction.Mask) gives the main function of f. For example, Navigation 208 becomes
		/// 0xD0.
		/// </summary>
		Switch = 0x00, Dim = 0x10, Blinds = 0x20, SceneOld = 0x30, SceneNew = 0x40, Value = 0x50, Navigation = 0xD0, Browser = 0xE0
	}

	/// <summary>
	/// Enums such as these, with one or a few members, still hold any byte cast to them. An unnamed
	/// value, such as 1 in SceneValue8Bit, shows as its number.
	/// </summary>
	public enum OnOffTelegram : byte { Off = 0, On = 1 }
	public enum ButtonControlPhilosophy : byte { TwoButton = 0, OneButton = 1 }
	public enum ButtonOrder : byte { DownThenRight = 0, RightThenDown = 1 }
	public enum Orientation : byte { Twelve = 0, Three = 1, Six = 2, Nine = 3 }
	public enum ObjectType : byte { External = 0, Internal = 1 }
	public enum ViewMode : byte { Text = 0, Symbol = 1 }
	public enum StandByMode : byte { DisplayOff = 0, StaticPicture = 1, SlideShow = 2, NoStandBy = 3 }
	public enum ThermostatInputObjects : byte { Konnex = 0, SingleObjects = 1 }
	public enum LockBehavior : byte { KeepStateAndLock = 0 }
	public enum Presence : byte { Inactive = 0 }
	public enum TimeDateAutoSend : byte { OncePerDay = 2 }
	public enum ShutterPhilosophy : byte { EIB = 0 }
	public enum ButtonFunctionLeft : byte { On = 0 }
	public enum GateType : byte { AND = 0 }
	public enum InputOutputLogic : byte { Normal = 0 }
	public enum FanAutomatic : byte { Automatic = 0 }
	/// <summary>Normal and Obsolete are the older names of the two concepts.</summary>
	public enum ScenePhilosophy : byte { NewConcept = 0, OldConcept = 1, Normal = NewConcept, Obsolete = OldConcept }
	/// <summary>
	/// HeatCool starts at 1, so default(HeatCool), which is 0, has no name. The same holds for
	/// SwitchHeatCool, ActiveThermostatModes, PictureWidth and PictureHeight, whose only member is
	/// 1.
	/// </summary>
	public enum HeatCool : byte { Heat = 1, Cool = 2, HeatAndCool = 3, Heat2Level = 4, Cool2Level = 5 }
	public enum TimeChannelFunc : byte { Switch = 0, Value = 1, Scene = 2, ThermostatMode = 3 }
	public enum ViewFormat : byte { Percent = 0, DaliConfig = 2 }
	public enum ClockViewMode : byte { None = 0, TimeOnly = 1 }
	public enum OutputCycleTime : byte { Inactive = 0, Cycle2Minutes = 2 }
	/// <summary>Minutes</summary>
	public enum BuzzerTimeout : byte { Max5Minutes = 5 }
	/// <summary>Percent</summary>
	public enum Volume : byte { Volume40 = 40, Volume80 = 80 }
	public enum DisplayStandByOff : byte { None = 0 }
	public enum LockTrigger : byte { LockOperation = 0 }
	public enum FilterType : byte { OnlyOn = 0 }
	public enum OutputTrigger : byte { OnChange = 0 }
	public enum RecordingMode : byte { Stop = 0 }
	/// <summary>
	/// The values have gaps, with 2, 4–6, 9 and 11–13 unnamed, so they cannot be stepped through by
	/// incrementing. Size1Byte is 7 here but 1 in SceneValueType, so equal names do not mean equal
	/// numbers.
	/// </summary>
	public enum DataTypePresSimu : byte { Size1Bit = 0, Size2Bit = 1, Size4Bit = 3, Size1Byte = 7, Size2Byte = 8, Size4Byte = 10, Size14Byte = 14 }
	public enum SceneValueType : byte { Size1Bit = 0, Size1Byte = 1 }
	public enum SceneCallRemote : byte { PlayIdle = 0 }
	public enum SceneMode : byte { All = 0 }
	/// <summary>Minutes</summary>
	public enum ControlValueCycleTime : byte { Cycle15Minutes = 15 }
	public enum ShowRoomTemperature : byte { CurrentValue = 0 }
	public enum HeatCoolModeDisplay : byte { IfActive = 0 }
	public enum StepSize : byte { Step05 = 0 }
	public enum HeatCoolMode : byte { ContinuousPI = 0, SwitchingPI = 1, Continuous2Point = 2, Switching2Point = 3 }
	public enum WarmStartMode : byte { ByDelay = 0, ByWaterTemperature = 1 }
	public enum HeatCoolMapping : byte { Separate = 0, Common = 1 }
	public enum SwitchHeatCool : byte { Object = 1 }
	/// <summary>Tenth Kelvin</summary>
	public enum DeltaTempAutoSend : byte { Delta5TenthKelvin = 5 }
	public enum OffsetSign : byte { Increase = 0 }
	public enum ActiveThermostatModes : byte { StandByComfortProtection = 1 }
	public enum DataPointTypeValueView : byte
	{
		/// <summary>
		/// The values run from 0 to 8 in declaration order and are indexes, not the numbers in the
		/// names. DPT_5_00x = 8 comes after DPT_14_xxx = 7.
		/// </summary>
		DPT_5_010 = 0, DPT_6_010 = 1, DPT_7_001 = 2, DPT_8_001 = 3, DPT_12_001 = 4, DPT_13_001 = 5, DPT_9_xxx = 6, DPT_14_xxx = 7, DPT_5_00x = 8
	}
	public enum NightReduction : byte { None = 0 }
	/// <summary>Minutes</summary>
	public enum StandByTimeout : byte { After5Minutes = 5 }
	public enum SceneValue1Bit : byte { OffUp = 0, OnDown = 1 }
	public enum SceneValue8Bit : byte { Val0Percent = 0, Locked = 2, Reserved3 = 3, Reserved4 = 4 }
	public enum OutputFilter : byte { NoFilter = 0 }
	public enum RecordingSpan : byte { Week = 1 }
	/// <summary>Seconds</summary>
	public enum StartDelay : byte { Delay30Seconds = 30 }
	public enum DataPointTypeAlert : byte { DPT_1 = 0, DPT_16 = 1 }

	// Designer-only enums

	/// <summary>Index of an element's picture in the tree's image list.</summary>
	public enum UIElementImageIndex
	{
		/// <summary>
		/// There are no explicit values, so Root is 0 and CommunicationObject is 32. Each number
		/// indexes the tree's image list, so inserting or moving a member shifts every later index.
		/// </summary>
		Root, FunctionPages, FunctionPage, NavigationPage, NonVisualFunctionsPage, Container, FunctionButton, NavigationButton,
		BoolState, ValueState, ValueView, ValueSet, PictureBox, SwitchControl, ThermostatControl, Thermostat, Timer,
		TimerChannel, TimerSwitchTime, AlarmMessage, PresenceSimulation, PresenceSimulationChannel, LogicGate, LogicInput,
		LogicOutput, Scene, SceneChannel, SceneModule, LockModule, User, SuperUser, ShortcutBar, CommunicationObject
	}
	public enum UIGroupAddressImageIndex { MainGroup, MiddleGroup, GroupAddress }
	public enum TransmissionPriority : byte { Low = 3 }
	public enum DeserializationType { Load, Import, Merge, Undo }
	public enum CheckSeverity { Error, Warning }
	public enum AlarmSoundType : byte { Standard = 0, Custom = 1 }
	public enum CharacterSet : byte { Standard = 0, Extended = 1 }
	public enum FontStyle : byte { Standard = 0 }
	/// <summary>
	/// Values follow declaration order, so FanCoil is 3 here but 1 in CoolParameters. Mapping
	/// between the two enums must go by name, not by number.
	/// </summary>
	public enum HeatParameters : byte { WarmWater, Floor, Electric, FanCoil, SplitUnit, Custom }
	public enum CoolParameters : byte { Ceiling, FanCoil, SplitUnit, Custom }
	public enum HeatCoolModeLevel2 : byte { Continuous = 0, Switching = 1 }
	public enum StartUpMode : byte { Absent = 0, Present = 1 }
	public enum TimerValueSwitch : byte { OffUp = 0, OnDown = 1 }
	public enum LogicState : byte { Off = 0 }
	public enum PictureWidth : byte { Size1 = 1 }
	public enum PictureHeight : byte { Size1 = 1 }
	public enum LanguageDialogStyle { AddLanguage, DeleteLanguage, PrimaryLanguageSelection }
	public enum ProgressAnimation { None, FileCopy }
}

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>Colour scheme as the first versions stored it (now the short GeneralSettings.ColorScheme).</summary>
	public enum ColorScheme : ushort { Scheme0 = 0 }

	/// <summary>Characters the designer puts into display texts.</summary>
	public class CharCode
	{
		/// <summary>
		/// U+00A0, the no-break space. Text layout that honours it does not wrap at it, so words
		/// joined by it stay on one line.
		/// </summary>
		public const char NBSP = '\u00A0';
	}

	/// <summary>The language the designer's own texts are shown in (OptionsDialog sets it).</summary>
	public class DynamicLanguageManager
	{
		/// <summary>
		/// Reads the calling thread's CurrentUICulture on every call, for example "de-DE". A thread
		/// whose UI culture was never set reports its own default, not a culture set on another
		/// thread.
		/// </summary>
		public static string Culture
		{
			get { return System.Threading.Thread.CurrentThread.CurrentUICulture.Name; }
		}
	}
}

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>Direction of the search in the trees (FindDialog); Down is the tree's name for Forward.</summary>
	public enum FindDirection { Forward, Backward, Down = Forward }
}
