namespace  Ixlavik.TouchPanel2V20.BusinessLogic
{
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;

	/// <summary>
	/// Thermostat page element: it takes no children, cannot be copied or cut, and owns a fixed set
	/// of external communication objects built in CreateExternalCommunicationObjects whose
	/// visibility follows the settings below.
	/// </summary>
	[ LocalizedText("ElementClass_Thermostat"), Serializable, UIImage( UIElementImageIndex.Thermostat ) ]
	public class Thermostat : PredefinedFunctionPage
	{
#region private declarations
		/// <summary>
		/// Each field backs one public property. The getters, IsPropertyVisible and CreateImage
		/// read them; LoadFromImage restores most of them through the setters, so loading raises
		/// the same notifications and checks as editing in the grid.
		/// </summary>
		private ShowRoomTemperature m_enShowRoomTemperature;
		private HeatCoolModeDisplay	m_enHeatCoolModeDisplay;
		/// <summary>
		/// Selects the operating scheme (Heat, Cool, HeatAndCool, Heat2Level or Cool2Level). Most
		/// visibility rules, the editor labels of the output channels and the slot layout in
		/// CreateImage are derived from this value.
		/// </summary>
		private HeatCool			m_enHeatCool;
		/// <summary>
		/// Mode of the heating stage. In Heat, HeatAndCool and Heat2Level, CreateImage writes it
		/// into the first mode slot of the image.
		/// </summary>
		private HeatCoolMode 		m_enHeatMode;
		/// <summary>
		/// Mode of the cooling stage. In Cool and Cool2Level it goes into the first mode slot, in
		/// HeatAndCool into the second.
		/// </summary>
		private HeatCoolMode 		m_enCoolMode;
		/// <summary>
		/// Heating preset; GetHeatParameters turns it into the proportional and integral pair for
		/// the image, and only Custom takes the two custom heat fields below.
		/// </summary>
		private HeatParameters 		m_enHeatParameters;
		/// <summary>
		/// Cooling preset; GetCoolParameters turns it into the pair written to the image, using the
		/// custom cool fields only for Custom.
		/// </summary>
		private CoolParameters		m_enCoolParameters;
		/// <summary>
		/// The custom controller values are written to the image only while the matching preset is
		/// Custom; for every other preset the fixed pair from GetHeatParameters or
		/// GetCoolParameters replaces them.
		/// </summary>
		private byte				m_bCustomProportionalHeat;
		private byte				m_bCustomIntegralHeat;
		private byte				m_bHysteresisHeat;
		private byte				m_bCustomProportionalCool;
		private byte				m_bCustomIntegralCool;
		private byte				m_bHysteresisCool;
		/// <summary>
		/// Mode of the second stage in Heat2Level and Cool2Level; CreateImage turns it into
		/// Switching2Point or Continuous2Point for the second mode slot.
		/// </summary>
		private HeatCoolModeLevel2 	m_enHeatCoolModeLevel2;
		private byte				m_bHysteresisLevel2;
		private byte				m_bNominalBase;
		private byte				m_bNominalStandByHeat;
		private byte				m_bNominalStandByCool;
		private byte				m_bNominalNightHeat;
		private byte				m_bNominalNightCool;
		private byte				m_bFrostProtectionLevel;
		private byte				m_bHeatProtectionLevel;
		private byte				m_bDeadZoneHeatCool;
		private byte				m_bLevelGap;
		/// <summary>
		/// Chooses between the separate mode objects (ModeComfort and its siblings, plus
		/// StatusFeedback) and the single Mode object; IsCommunicationObjectVisible shows one set
		/// or the other.
		/// </summary>
		private ThermostatInputObjects	m_enThermostatInputObjects;
		/// <summary>
		/// In HeatAndCool, Common hides the separate cool output objects and pins SwitchHeatCool to
		/// Object.
		/// </summary>
		private HeatCoolMapping 	m_enHeatCoolMapping;
		private SwitchHeatCool		m_enSwitchHeatCool;
		private byte 				m_bComfortExtension;
		private StartUpMode 		m_enStartUpMode;
		private bool				m_boValveProtection;
		private byte				m_bValveOnTime;
		private bool 				m_boExternalTempSensor;
		private DeltaTempAutoSend 	m_enDeltaTempAutoSend;
		private OffsetSign			m_enOffsetSign;
		private byte 				m_bTempOffset;
		/// <summary>
		/// Uses the OutputCycleTime enum also used by m_enOutputCycleTime but is a separate
		/// setting, shown only while the internal sensor is in use.
		/// </summary>
		private OutputCycleTime 	m_enTempCycleTime;
		/// <summary>
		/// First output channel; the editor label set in InitElementPropertyDescriptor switches
		/// between heat, cool and base stage according to HeatCool.
		/// </summary>
		private InputOutputLogic 	m_enControlOutputCh1;
		/// <summary>
		/// Second output channel; shown only in HeatAndCool and the two two-level schemes.
		/// </summary>
		private InputOutputLogic	m_enControlOutputCh2;
		private byte 				m_bControlValueAutoSend;
		private ControlValueCycleTime m_enControlValueCycleTime;
		private OutputCycleTime		m_enOutputCycleTime;
		private OutputFilter		m_enOutputFilter;
		private byte 				m_bOutputMinCh1;
		private byte 				m_bOutputMaxCh1;
		private byte 				m_bOutputMinCh2;
		private byte 				m_bOutputMaxCh2;
		private bool				m_boNominalBaseReceive;
		private bool				m_boNominalAdjust;
		private byte				m_bNominalRiseHeatMax;
		private byte				m_bNominalSinkHeatMax;
		private byte				m_bNominalRiseCoolMax;
		private byte				m_bNominalSinkCoolMax;
		private StepSize			m_enStepSize;
		private bool				m_boFanActive;
		private FanAutomatic		m_enFanAutomaticHeat;
		private FanAutomatic		m_enFanAutomaticCool;
		private byte				m_bFanMinOutput;
		private byte				m_bFanMaxOutput;
		private byte				m_bFanLevelMinMed;
		private byte				m_bFanLevelMedMax;
		private byte				m_bFanHysteresis;
		private byte				m_bAfterVentilation;
		private WarmStartMode		m_enWarmStartMode;
		private byte 				m_bWarmStartTemperature;
		private byte 				m_bWarmStartDelay;
		private bool				m_boFanCyclicOn;
		private byte				m_bFanCyclicOffTime;
		private byte				m_bFanCyclicOnTime;
		
		
#endregion

		

		/// <summary>
		/// Every value assigned here matches the DefaultValue attribute of its property, so a new
		/// thermostat shows all settings as defaults in the grid; a default changed in one place
		/// must be changed in the other. Fields are set directly, so no notification, association
		/// check or undo entry is produced.
		/// </summary>
		public Thermostat()
		{
			// Default settings
			m_enShowRoomTemperature		= ShowRoomTemperature.CurrentValue;
			m_enHeatCoolModeDisplay		= HeatCoolModeDisplay.IfActive;
			m_enHeatCool				= HeatCool.Heat;
			m_enHeatMode				= HeatCoolMode.SwitchingPI;
			m_enCoolMode				= HeatCoolMode.SwitchingPI;
			m_enHeatParameters			= HeatParameters.WarmWater;
			m_enCoolParameters			= CoolParameters.Ceiling;
			// The custom pair starts at 40 and 120, but with WarmWater as the preset the image
			// carries 50 and 150 until HeatParameters becomes Custom.
			m_bCustomProportionalHeat	= (byte)40;
			m_bCustomIntegralHeat		= (byte)120;
			m_bHysteresisHeat			= (byte)2;
			m_bCustomProportionalCool	= (byte)40;
			m_bCustomIntegralCool		= (byte)120;
			m_bHysteresisCool			= (byte)2;
			m_enHeatCoolModeLevel2		= HeatCoolModeLevel2.Switching;
			m_bHysteresisLevel2			= (byte)2;
			m_bNominalBase				= (byte)21;
			m_bNominalStandByHeat		= (byte)2;
			m_bNominalStandByCool		= (byte)2;
			m_bNominalNightHeat			= (byte)4;
			m_bNominalNightCool			= (byte)4;
			m_bFrostProtectionLevel		= (byte)7;
			m_bHeatProtectionLevel		= (byte)35;
			m_bDeadZoneHeatCool			= (byte)2;
			m_bLevelGap					= (byte)3;
			m_enThermostatInputObjects	= ThermostatInputObjects.SingleObjects;
			m_enHeatCoolMapping			= HeatCoolMapping.Separate;
			m_enSwitchHeatCool			= SwitchHeatCool.Object;
			m_bComfortExtension			= (byte)60;
			m_enStartUpMode				= StartUpMode.Absent;
			m_boValveProtection			= true;
			m_bValveOnTime				= (byte)3;
			m_boExternalTempSensor		= false;
			m_enDeltaTempAutoSend		= DeltaTempAutoSend.Delta5TenthKelvin;
			m_enOffsetSign				= OffsetSign.Increase;
			m_bTempOffset				= (byte)0;
			m_enTempCycleTime			= OutputCycleTime.Inactive;
			m_enControlOutputCh1		= InputOutputLogic.Normal;
			m_enControlOutputCh2		= InputOutputLogic.Normal;
			m_bControlValueAutoSend		= (byte)2;
			m_enControlValueCycleTime	= ControlValueCycleTime.Cycle15Minutes;
			m_enOutputCycleTime			= OutputCycleTime.Cycle2Minutes;
			m_enOutputFilter			= OutputFilter.NoFilter;
			m_bOutputMinCh1				= (byte)0;
			m_bOutputMaxCh1				= (byte)100;
			m_bOutputMinCh2				= (byte)0;
			m_bOutputMaxCh2				= (byte)100;
			m_boNominalBaseReceive		= true;
			m_boNominalAdjust			= true;
			m_bNominalRiseHeatMax		= (byte)3;
			m_bNominalSinkHeatMax		= (byte)3;
			m_bNominalRiseCoolMax		= (byte)3;
			m_bNominalSinkCoolMax		= (byte)3;
			m_enStepSize				= StepSize.Step05;
			// The fan starts off, which hides the six fan communication objects and
			// WaterTemperature through IsCommunicationObjectVisible.
			m_boFanActive				= false;
			m_enFanAutomaticHeat		= FanAutomatic.Automatic;
			m_enFanAutomaticCool		= FanAutomatic.Automatic;
			m_bFanMinOutput				= (byte)0;
			m_bFanMaxOutput				= (byte)100;
			m_bFanLevelMinMed			= (byte)30;
			m_bFanLevelMedMax			= (byte)60;
			m_bFanHysteresis			= (byte)10;
			m_bAfterVentilation			= (byte)0;
			m_enWarmStartMode			= WarmStartMode.ByDelay;
			m_bWarmStartTemperature		= (byte)20;
			m_bWarmStartDelay			= (byte)1;
			m_boFanCyclicOn				= false;
			m_bFanCyclicOffTime			= (byte)20;
			m_bFanCyclicOnTime			= (byte)1;
		}


		//----- Appearance ------------------------------------------------------------

		[ DefaultValue(ShowRoomTemperature.CurrentValue),
		  LocalizedText( "ThermostatAppearance_ShowRoomTemperature", "1|PropCategory_Appearance" ),
		  DisplayOrder(220), ]
		public ShowRoomTemperature ShowRoomTemperature
		{
			get
			{
				return m_enShowRoomTemperature;
			}
			
			set
			{
				// The static Equals boxes both values and compares them; an equal assignment
				// returns at once, so PropertyChanged is only raised on a real change.
				if (!Equals(value,m_enShowRoomTemperature))
				{
				// The old value is kept so that PropertyChanged receives both the previous and the
				// new value.
				ShowRoomTemperature old = m_enShowRoomTemperature;
					m_enShowRoomTemperature = value;
					PropertyChanged("ShowRoomTemperature",old,m_enShowRoomTemperature);
				}
			}
		}


		[ DefaultValue(HeatCoolModeDisplay.IfActive),
		  LocalizedText( "ThermostatAppearance_HeatCoolModeDisplay", "1|PropCategory_Appearance" ),
		  DisplayOrder(230), ]
		public HeatCoolModeDisplay HeatCoolModeDisplay
		{
			get
			{
				return m_enHeatCoolModeDisplay;
			}
			
			set
			{
				// Same pattern as ShowRoomTemperature: no visibility depends on this value, so
				// only PropertyChanged is raised.
				if (!Equals(value,m_enHeatCoolModeDisplay))
				{
				HeatCoolModeDisplay old = m_enHeatCoolModeDisplay;
					m_enHeatCoolModeDisplay = value;
					PropertyChanged("HeatCoolModeDisplay",old,m_enHeatCoolModeDisplay);
				}
			}
		}




		//----- Heizen, Kühlen, Heizen&Kühlen -----------------------------------------

		[ DefaultValue(HeatCool.Heat), 
		  LocalizedText( "ThermostatHeatingCooling_HeatCool", "2|PropCategory_HeatingCooling" ),
		  AffectsPropertyVisibility,
		  AffectsCommunicationObjectVisibility,
		  DisplayOrder(100), ]
		public HeatCool HeatCool
		{
			get { return m_enHeatCool; }

			// Changing the scheme can hide communication objects and properties, so the whole
			// change runs in one undo transaction: the association check first, then the
			// assignment, PropertyChanged and both visibility refreshes.
			set
			{
				if(!Equals(value,m_enHeatCool))
				{
					ParentUndoUnit clParentUndoUnit = StartUndoTransaction();
					try
					{
						// Runs before the field changes; if it throws OperationAbortedException
						// the field still holds the old scheme and the catch below closes the
						// transaction with false. For the name HeatCool the check lists no
						// objects, so it does not abort.
						CheckOkToDeleteAssociations("HeatCool",value);
						HeatCool old = m_enHeatCool;
						m_enHeatCool = value;
						PropertyChanged("HeatCool",old,m_enHeatCool);
						PropertyVisibilityChanged();
						CommunicationObjectVisibilityChanged();
						EndUndoTransaction(clParentUndoUnit);
					}
					catch(System.Exception clException)
					{	
						// The failure path closes the transaction with false and rethrows the
						// original exception to the caller unchanged.
						EndUndoTransaction(clParentUndoUnit,false);
						throw;
					}
				}
			}
		}


		[ DefaultValue(HeatCoolMode.SwitchingPI),
		  LocalizedText( ">ThermostatHeatingCooling_HeatMode", "2|PropCategory_HeatingCooling" ),
		  AffectsCommunicationObjectVisibility,
		  DisplayOrder(200), ]
		public HeatCoolMode HeatMode
		{
			get { return m_enHeatMode; }
			
			set
			{
				// Not wrapped in an undo transaction; an abort from CheckOkToDeleteAssociations
				// happens before the assignment, so the mode stays unchanged.
				if (!Equals(value,m_enHeatMode))
				{
					CheckOkToDeleteAssociations("HeatMode",value);
					HeatCoolMode old = m_enHeatMode;
					m_enHeatMode = value;
					CommunicationObjectVisibilityChanged();
					PropertyChanged("HeatMode", old, m_enHeatMode);
				}
			}
		}


		[ DefaultValue(HeatCoolMode.SwitchingPI),
		  LocalizedText( ">ThermostatHeatingCooling_CoolMode", "2|PropCategory_HeatingCooling" ),
		  AffectsCommunicationObjectVisibility,
		  DisplayOrder(300), ] 
		public HeatCoolMode CoolMode
		{
			get { return m_enCoolMode; }
			
			set
			{
				// Mirror of HeatMode for the cooling stage; visible only when IsCool is true for
				// the current scheme.
				if (!Equals(value,m_enCoolMode))
				{
					CheckOkToDeleteAssociations("CoolMode",value);
					HeatCoolMode old = m_enCoolMode;
					m_enCoolMode = value;
					CommunicationObjectVisibilityChanged();
					PropertyChanged("CoolMode", old, m_enCoolMode);
				}
			}
		}


		/// <summary>
		/// The preset only affects property visibility when Custom is entered or left, since only
		/// the custom proportional and integral values depend on it.
		/// </summary>
		[ DefaultValue(HeatParameters.WarmWater),
		  LocalizedText( ">>ThermostatHeatingCooling_HeatParameters", "2|PropCategory_HeatingCooling" ),
		  AffectsPropertyVisibility,
		  DisplayOrder(210), ]
		public HeatParameters HeatParameters
		{
			get { return m_enHeatParameters; }
			
			set
			{
				if (!Equals(value,m_enHeatParameters))
				{
					ParentUndoUnit clParentUndoUnit = StartUndoTransaction();
					try
					{
					HeatParameters old = m_enHeatParameters;
					m_enHeatParameters = value;
					PropertyChanged("HeatParameters", old, m_enHeatParameters);
					// The if governs only the next statement; EndUndoTransaction below runs for
					// every change. Example: WarmWater to Floor raises no visibility refresh,
					// Floor to Custom raises one.
					if (m_enHeatParameters == HeatParameters.Custom || old == HeatParameters.Custom)
						PropertyVisibilityChanged();
						EndUndoTransaction(clParentUndoUnit);
					}
					catch(System.Exception clException)
					{	
						EndUndoTransaction(clParentUndoUnit,false);
						throw;
					}
				}
			}
		}


		[ DefaultValue(CoolParameters.Ceiling),
		  LocalizedText( ">>ThermostatHeatingCooling_CoolParameters", "2|PropCategory_HeatingCooling" ),
		  AffectsPropertyVisibility,
		  DisplayOrder(310), ] 
		public CoolParameters CoolParameters
		{
			get { return m_enCoolParameters; }
			
			set
			{
				if (!Equals(value,m_enCoolParameters))
				{
					ParentUndoUnit clParentUndoUnit = StartUndoTransaction();
					try
					{
						CoolParameters old = m_enCoolParameters;
						m_enCoolParameters = value;
						PropertyChanged("CoolParameters", old, m_enCoolParameters);
						// As for HeatParameters, the refresh runs only when Custom is involved on
						// either side; the transaction end below runs in every case.
						if (m_enCoolParameters == CoolParameters.Custom || old == CoolParameters.Custom)
					PropertyVisibilityChanged();
						EndUndoTransaction(clParentUndoUnit);
					}
					catch(System.Exception clException)
					{	
						EndUndoTransaction(clParentUndoUnit,false);
						throw;
					}
				}
			}
		}


		/// <summary>
		/// The setter checks the same bounds as the Range attribute, 10 to 200, and hands
		/// violations to ReportPropertyOutOfRange before the equality test.
		/// </summary>
		[ DefaultValue((byte)40), Range(10,200),
		  LocalizedText( ">>>ThermostatHeatingCooling_CustomProportionalHeat", "2|PropCategory_HeatingCooling" ), 
		  DisplayOrder(220), ]
		public byte CustomProportionalHeat
		{
			get { return m_bCustomProportionalHeat; }
			
			set
			{
				// The range check runs even when the value equals the stored one.
				if (value < 10 || value > 200) ReportPropertyOutOfRange("CustomProportionalHeat", value);
				if (!Equals(value,m_bCustomProportionalHeat))
				{
					byte old = m_bCustomProportionalHeat;
					m_bCustomProportionalHeat = value;
					PropertyChanged("CustomProportionalHeat", old, m_bCustomProportionalHeat);
				}
			}
		}


		/// <summary>
		/// A byte cannot be negative, so only the upper bound of 240 needs checking.
		/// </summary>
		[ DefaultValue((byte)120), Range(0,240),
		  LocalizedText( ">>>ThermostatHeatingCooling_CustomIntegralHeat", "2|PropCategory_HeatingCooling" ),
		  DisplayOrder(230), ]
		public byte CustomIntegralHeat
		{
			get { return m_bCustomIntegralHeat; }
			
			set
			{
				if (value > 240) ReportPropertyOutOfRange("CustomIntegralHeat", value);
				if (!Equals(value,m_bCustomIntegralHeat))
				{
					byte old = m_bCustomIntegralHeat;
					m_bCustomIntegralHeat = value;
					PropertyChanged("CustomIntegralHeat", old, m_bCustomIntegralHeat);
				}
			}
		}


		/// <summary>
		/// No Range attribute and no bounds check: any byte value is accepted. Shown only when
		/// heating uses a two-point mode.
		/// </summary>
		[ DefaultValue((byte)2), 
		  LocalizedText( ">>ThermostatHeatingCooling_HysteresisHeat", "2|PropCategory_HeatingCooling" ),
		  DisplayOrder(240), ]
		public byte HysteresisHeat
		{
			get { return m_bHysteresisHeat; }
			
			set
			{
				if (!Equals(value,m_bHysteresisHeat))
				{
					byte old = m_bHysteresisHeat;
					m_bHysteresisHeat = value;
					PropertyChanged("HysteresisHeat", old, m_bHysteresisHeat);
				}
			}
		}


		[ DefaultValue((byte)40), Range(10,200),
		  LocalizedText( ">>>ThermostatHeatingCooling_CustomProportionalCool", "2|PropCategory_HeatingCooling" ),
		  DisplayOrder(320), ]
		public byte CustomProportionalCool
		{
			get { return m_bCustomProportionalCool; }
			
			set
			{
				// Same bounds as the heating counterpart, 10 to 200.
				if (value < 10 || value > 200) ReportPropertyOutOfRange("CustomProportionalCool", value);
				if (!Equals(value,m_bCustomProportionalCool))
				{
					byte old = m_bCustomProportionalCool;
					m_bCustomProportionalCool = value;
					PropertyChanged("CustomProportionalCool", old, m_bCustomProportionalCool);
				}
			}
		}


		[ DefaultValue((byte)120), Range(0,240),
		  LocalizedText( ">>>ThermostatHeatingCooling_CustomIntegralCool", "2|PropCategory_HeatingCooling" ),
		  DisplayOrder(330), ]
		public byte CustomIntegralCool
		{
			get { return m_bCustomIntegralCool; }
			
			set
			{
				// Upper bound 240 only, as for CustomIntegralHeat.
				if (value > 240) ReportPropertyOutOfRange("CustomIntegralCool", value);
				if (!Equals(value,m_bCustomIntegralCool))
				{
					byte old = m_bCustomIntegralCool;
					m_bCustomIntegralCool = value;
					PropertyChanged("CustomIntegralCool", old, m_bCustomIntegralCool);
				}
			}
		}


		[ DefaultValue((byte)2), 
		  LocalizedText( ">>ThermostatHeatingCooling_HysteresisCool", "2|PropCategory_HeatingCooling" ),
		  DisplayOrder(340), ]
		public byte HysteresisCool
		{
			get { return m_bHysteresisCool; }
			
			set
			{
				// Like HysteresisHeat, any byte is accepted; shown only when cooling uses a
				// two-point mode.
				if (!Equals(value,m_bHysteresisCool))
				{
					byte old = m_bHysteresisCool;
					m_bHysteresisCool = value;
					PropertyChanged("HysteresisCool", old, m_bHysteresisCool);
				}
			}
		}


		[ DefaultValue(HeatCoolModeLevel2.Switching), 
		  LocalizedText( ">ThermostatHeatingCooling_HeatCoolModeLevel2", "2|PropCategory_HeatingCooling" ),
		  AffectsCommunicationObjectVisibility,
		  DisplayOrder(500), ]
		public HeatCoolModeLevel2 HeatCoolModeLevel2
		{
			get { return m_enHeatCoolModeLevel2; }
			
			// Decides whether the second stage uses the switching or the continuous output objects
			// (OutputHeat2* or OutputCool2*), hence the communication object refresh and the
			// association check before it.
			set
			{
				if (!Equals(value,m_enHeatCoolModeLevel2))
				{
					CheckOkToDeleteAssociations("HeatCoolModeLevel2",value);
					HeatCoolModeLevel2 old = m_enHeatCoolModeLevel2;
					m_enHeatCoolModeLevel2 = value;
					CommunicationObjectVisibilityChanged();
					PropertyChanged("HeatCoolModeLevel2", old, m_enHeatCoolModeLevel2);
				}
			}
		}


		[ DefaultValue((byte)2), 
		  LocalizedText( ">ThermostatHeatingCooling_HysteresisLevel2", "2|PropCategory_HeatingCooling" ),
		  DisplayOrder(510), ]
		public byte HysteresisLevel2
		{
			get { return m_bHysteresisLevel2; }
			
			set
			{
				// Written into the second hysteresis slot of the image for the two-level schemes;
				// no bounds check.
				if (!Equals(value,m_bHysteresisLevel2))
				{
					byte old = m_bHysteresisLevel2;
					m_bHysteresisLevel2 = value;
					PropertyChanged("HysteresisLevel2", old, m_bHysteresisLevel2);
				}
			}
		}



		//----- Sollwerte -------------------------------------------------------------

		[ DefaultValue((byte)21), Range(16,31), 
		  LocalizedText( "ThermostatSetpoints_NominalBase", "3|PropCategory_Setpoints" ),
		  DisplayOrder(1100), ]
		public byte NominalBase
		{
			get { return m_bNominalBase; }
			
			set
			{
				// Checks 16 to 31, the bounds of the Range attribute. The base setpoint is written
				// unchanged right after the controller slots in the image.
				if (value < 16 || value > 31) ReportPropertyOutOfRange("NominalBase", value);
				if (!Equals(value,m_bNominalBase))
				{
					byte old = m_bNominalBase;
					m_bNominalBase = value;
					PropertyChanged("NominalBase", old, m_bNominalBase);
				}
			}
		}


		/// <summary>
		/// The standby and night values for heating and cooling all share the range 1 to 8; the
		/// heat pair is shown when IsHeat is true, the cool pair when IsCool is true.
		/// </summary>
		[ DefaultValue((byte)2), Range(1,8),
		  LocalizedText( "ThermostatSetpoints_NominalStandByHeat", "3|PropCategory_Setpoints" ),
		  DisplayOrder(1110), ]
		public byte NominalStandByHeat
		{
			get { return m_bNominalStandByHeat; }
			
			set
			{
				if (value < 1 || value > 8) ReportPropertyOutOfRange("NominalStandByHeat", value);
				if (!Equals(value,m_bNominalStandByHeat))
				{
					byte old = m_bNominalStandByHeat;
					m_bNominalStandByHeat = value;
					PropertyChanged("NominalStandByHeat", old, m_bNominalStandByHeat);
				}
			}
		}


		[ DefaultValue((byte)2), Range(1,8),
		  LocalizedText( "ThermostatSetpoints_NominalStandByCool", "3|PropCategory_Setpoints" ),
		  DisplayOrder(1140), ]
		public byte NominalStandByCool
		{
			get { return m_bNominalStandByCool; }
			
			set
			{
				if (value < 1 || value > 8) ReportPropertyOutOfRange("NominalStandByCool", value);
				if (!Equals(value,m_bNominalStandByCool))
				{
					byte old = m_bNominalStandByCool;
					m_bNominalStandByCool = value;
					PropertyChanged("NominalStandByCool", old, m_bNominalStandByCool);
				}
			}
		}


		[ DefaultValue((byte)4), Range(1,8), 
		  LocalizedText( "ThermostatSetpoints_NominalNightHeat", "3|PropCategory_Setpoints" ),
		  DisplayOrder(1120), ]
		public byte NominalNightHeat
		{
			get { return m_bNominalNightHeat; }
			
			set
			{
				if (value < 1 || value > 8) ReportPropertyOutOfRange("NominalNightHeat", value);
				if (!Equals(value,m_bNominalNightHeat))
				{
					byte old = m_bNominalNightHeat;
					m_bNominalNightHeat = value;
					PropertyChanged("NominalNightHeat", old, m_bNominalNightHeat);
				}
			}
		}


		[ DefaultValue((byte)4), Range(1,8),
		  LocalizedText( "ThermostatSetpoints_NominalNightCool", "3|PropCategory_Setpoints" ),
		  DisplayOrder(1150), ]
		public byte NominalNightCool
		{
			get { return m_bNominalNightCool; }
			
			set
			{
				if (value < 1 || value > 8) ReportPropertyOutOfRange("NominalNightCool", value);
				if (!Equals(value,m_bNominalNightCool))
				{
					byte old = m_bNominalNightCool;
					m_bNominalNightCool = value;
					PropertyChanged("NominalNightCool", old, m_bNominalNightCool);
				}
			}
		}


		/// <summary>
		/// Range 4 to 10; shown together with the heating standby and night values.
		/// </summary>
		[ DefaultValue((byte)7), Range(4,10),
		  LocalizedText( "ThermostatSetpoints_FrostProtectionLevel", "3|PropCategory_Setpoints" ),
		  DisplayOrder(1130), ]
		public byte FrostProtectionLevel
		{
			get { return m_bFrostProtectionLevel; }
			
			set
			{
				if (value < 4 || value > 10) ReportPropertyOutOfRange("FrostProtectionLevel", value);
				if (!Equals(value,m_bFrostProtectionLevel))
				{
					byte old = m_bFrostProtectionLevel;
					m_bFrostProtectionLevel = value;
					PropertyChanged("FrostProtectionLevel", old, m_bFrostProtectionLevel);
				}
			}
		}


		/// <summary>
		/// Range 30 to 42; shown together with the cooling standby and night values.
		/// </summary>
		[ DefaultValue((byte)35), Range(30,42),
		  LocalizedText( "ThermostatSetpoints_HeatProtectionLevel", "3|PropCategory_Setpoints" ),
		  DisplayOrder(1160), ]
		public byte HeatProtectionLevel
		{
			get { return m_bHeatProtectionLevel; }
			
			set
			{
				if (value < 30 || value > 42) ReportPropertyOutOfRange("HeatProtectionLevel", value);
				if (!Equals(value,m_bHeatProtectionLevel))
				{
					byte old = m_bHeatProtectionLevel;
					m_bHeatProtectionLevel = value;
					PropertyChanged("HeatProtectionLevel", old, m_bHeatProtectionLevel);
				}
			}
		}


		/// <summary>
		/// Range 1 to 8; shown only in HeatAndCool, the one scheme with both stages on separate
		/// channels.
		/// </summary>
		[ DefaultValue((byte)2), Range(1,8),
		  LocalizedText( "ThermostatSetpoints_DeadZoneHeatCool", "3|PropCategory_Setpoints" ),
		  DisplayOrder(1170), ]
		public byte DeadZoneHeatCool
		{
			get { return m_bDeadZoneHeatCool; }
			
			set
			{
				if (value < 1 || value > 8) ReportPropertyOutOfRange("DeadZoneHeatCool", value);
				if (!Equals(value,m_bDeadZoneHeatCool))
				{
					byte old = m_bDeadZoneHeatCool;
					m_bDeadZoneHeatCool = value;
					PropertyChanged("DeadZoneHeatCool", old, m_bDeadZoneHeatCool);
				}
			}
		}


		/// <summary>
		/// Range 1 to 3; shown only in Heat2Level and Cool2Level.
		/// </summary>
		[ DefaultValue((byte)3), Range(1,3),
		  LocalizedText( "ThermostatSetpoints_LevelGap", "3|PropCategory_Setpoints" ),
		  DisplayOrder(1180), ]
		public byte LevelGap
		{
			get { return m_bLevelGap; }
			
			set
			{
				if (value < 1 || value > 3) ReportPropertyOutOfRange("LevelGap", value);	
				if (!Equals(value,m_bLevelGap))
				{
					byte old = m_bLevelGap;
					m_bLevelGap = value;
					PropertyChanged("LevelGap", old, m_bLevelGap);
				}
			}
		}



		//----- Funktionsweise --------------------------------------------------------

		[ DefaultValue(ThermostatInputObjects.SingleObjects), 
		  LocalizedText( "ThermostatFunctions_ThermostatInputObjects", "4|PropCategory_Functionality" ),
		  AffectsCommunicationObjectVisibility,
		  AffectsPropertyVisibility,
		  DisplayOrder(2100), ]
		public ThermostatInputObjects ThermostatInputObjects
		{
			get { return m_enThermostatInputObjects; }
			
			// Switching between single mode objects and the Mode object hides one set, so the
			// change runs in an undo transaction and CheckOkToDeleteAssociations first collects
			// any linked objects of the set that will disappear.
			set
			{
				if (!Equals(value,m_enThermostatInputObjects))
				{
					ParentUndoUnit clParentUndoUnit = StartUndoTransaction();
					try
					{
						CheckOkToDeleteAssociations("ThermostatInputObjects",value);
						ThermostatInputObjects old = m_enThermostatInputObjects;
						m_enThermostatInputObjects = value;
						PropertyChanged("ThermostatInputObjects", old, m_enThermostatInputObjects);
						// Both refreshes are needed: no property reads this value in
						// IsPropertyVisible, but the attribute AffectsPropertyVisibility is set
						// and the object sets swap.
						PropertyVisibilityChanged();
						CommunicationObjectVisibilityChanged();
						EndUndoTransaction(clParentUndoUnit);
					}
					catch(System.Exception clException)
					{	
						EndUndoTransaction(clParentUndoUnit,false);
						throw;
					}
				}
			}
		}


		[ DefaultValue(HeatCoolMapping.Separate), 
		  AffectsCommunicationObjectVisibility,
		  LocalizedText( "ThermostatFunctions_HeatCoolMapping", "4|PropCategory_Functionality" ), 
		  DisplayOrder(2110), ]
		public HeatCoolMapping HeatCoolMapping
		{
			get { return m_enHeatCoolMapping; }
			
			set
			{
				if (!Equals(value,m_enHeatCoolMapping))
				{
					// The undo transaction is opened only when SwitchHeatCool has to be forced, so
					// the forced change and the mapping change undo together; otherwise the
					// mapping is stored outside any transaction and the catch has nothing to
					// close.
					ParentUndoUnit clParentUndoUnit = null;
					try
					{
						// Common mapping only allows SwitchHeatCool.Object, as FilterEnumValues
						// and InitElementPropertyDescriptor also enforce. Example: mapping
						// Separate with SwitchHeatCool not Object, set to Common: SwitchHeatCool
						// becomes Object first, then the mapping is stored.
						if (value == HeatCoolMapping.Common && this.SwitchHeatCool != SwitchHeatCool.Object)
						{
							clParentUndoUnit = StartUndoTransaction();
							// The check runs under the name SwitchHeatCool, for which no objects
							// are listed, so this call does not abort; the SwitchHeatCool setter
							// repeats it with its own value.
							CheckOkToDeleteAssociations("SwitchHeatCool",value);
							this.SwitchHeatCool = SwitchHeatCool.Object;
						}
						HeatCoolMapping old = m_enHeatCoolMapping;
						m_enHeatCoolMapping = value;
						CommunicationObjectVisibilityChanged();
						PropertyChanged("HeatCoolMapping", old, m_enHeatCoolMapping);
					// The if covers only EndUndoTransaction, so both the normal and the failure
					// path close the transaction only when one was opened; the throw below runs in
					// every failure.
					if (clParentUndoUnit != null)
						EndUndoTransaction(clParentUndoUnit);
					}
					catch(System.Exception clException)
					{	
					if (clParentUndoUnit != null)
						EndUndoTransaction(clParentUndoUnit,false);
						throw;
					}
				}
			}
		}


		[ DefaultValue(SwitchHeatCool.Object), 
		  LocalizedText( ">ThermostatFunctions_SwitchHeatCool", "4|PropCategory_Functionality" ),
		  AffectsCommunicationObjectVisibility,
		  DisplayOrder(2120), ]
		public SwitchHeatCool SwitchHeatCool
		{
			get { return m_enSwitchHeatCool; }
			
			set
			{
				// Together with HeatCool == HeatAndCool, the value Object makes the HeatCoolMode
				// communication object visible; under Common mapping this setter is only reached
				// with Object.
				if (!Equals(value,m_enSwitchHeatCool))
				{
					CheckOkToDeleteAssociations("SwitchHeatCool",value);
					SwitchHeatCool old = m_enSwitchHeatCool;
					m_enSwitchHeatCool = value;
					CommunicationObjectVisibilityChanged();
					PropertyChanged("SwitchHeatCool", old, m_enSwitchHeatCool);
				}
			}
		}



		[ DefaultValue((byte)60), Range(30,240),
		  LocalizedText( "ThermostatFunctions_ComfortExtension", "4|PropCategory_Functionality" ),
		  DisplayOrder(2130), ]
		public byte ComfortExtension
		{
			get { return m_bComfortExtension; }
			
			set
			{
				// Range 30 to 240, checked the same way as the Range attribute.
				if (value < 30 || value > 240) ReportPropertyOutOfRange("ComfortExtension", value);
				if (!Equals(value,m_bComfortExtension))
				{
					byte old = m_bComfortExtension;
					m_bComfortExtension = value;
					PropertyChanged("ComfortExtension", old, m_bComfortExtension);
				}
			}
		}


		[ DefaultValue(StartUpMode.Absent),
		  LocalizedText( "ThermostatFunctions_StartUpMode", "4|PropCategory_Functionality" ),
		  DisplayOrder(2140), ]
		public StartUpMode StartUpMode
		{
			get { return m_enStartUpMode; }
			
			set
			{
				// Plain value with no visibility effect; only PropertyChanged is raised.
				if (!Equals(value,m_enStartUpMode))
				{
					StartUpMode old = m_enStartUpMode;
					m_enStartUpMode = value;
					PropertyChanged("StartUpMode", old, m_enStartUpMode);
				}
			}
		}


		[ DefaultValue(true), AffectsPropertyVisibility,
		  LocalizedText( "ThermostatFunctions_ValveProtection", "4|PropCategory_Functionality" ),
		  DisplayOrder(2200), ]
		public bool ValveProtection
		{
			get { return m_boValveProtection; }
			
			set
			{
				// Only ValveOnTime depends on this flag in IsPropertyVisible, so the setter
				// refreshes property visibility and skips the association check.
				if(!Equals(value,m_boValveProtection))
				{
					ParentUndoUnit clParentUndoUnit = StartUndoTransaction();
					try
					{
						bool old = m_boValveProtection;
						m_boValveProtection = value;
						PropertyChanged("ValveProtection",old,m_boValveProtection);
						PropertyVisibilityChanged();
						EndUndoTransaction(clParentUndoUnit);
					}
					catch(System.Exception clException)
					{	
						EndUndoTransaction(clParentUndoUnit,false);
						throw;
					}
				}
			}
		}


		[ DefaultValue((byte)3), Range(1,10), 
		  LocalizedText( ">ThermostatFunctions_ValveOnTime", "4|PropCategory_Functionality" ),
		  DisplayOrder(2210), ]
		public byte ValveOnTime
		{
			get { return m_bValveOnTime; }
			
			set
			{
				// Range 1 to 10; shown only while ValveProtection is true, but written to the
				// image in every case.
				if (value < 1 || value > 10) ReportPropertyOutOfRange("ValveOnTime", value);
				if (!Equals(value,m_bValveOnTime))
				{
					byte old = m_bValveOnTime;
					m_bValveOnTime = value;
					PropertyChanged("ValveOnTime", old, m_bValveOnTime);
				}
			}
		}



		//----- Raumtemperatur --------------------------------------------------------

		[ DefaultValue(false), 
		  LocalizedText( "ThermostatRoomTemperature_ExternalTempSensor", "5|PropCategory_RoomTemperature" ), 
		  AffectsPropertyVisibility,
		  AffectsCommunicationObjectVisibility,
		  DisplayOrder(3100), ]
		public bool ExternalTempSensor
		{
			get { return m_boExternalTempSensor; }
			
			set
			{
				// Choosing the external sensor swaps TempIntSensor for TempExtSensor and hides the
				// four internal-sensor settings; CheckOkToDeleteAssociations asks about the object
				// on the side being left before the flag changes.
				if (!Equals(value,m_boExternalTempSensor))
				{
					ParentUndoUnit clParentUndoUnit = StartUndoTransaction();
					try
					{
						CheckOkToDeleteAssociations("ExternalTempSensor",value);
						bool old = m_boExternalTempSensor;
						m_boExternalTempSensor = value;
						PropertyChanged("ExternalTempSensor",old,m_boExternalTempSensor);
						PropertyVisibilityChanged();
						CommunicationObjectVisibilityChanged();
						EndUndoTransaction(clParentUndoUnit);
					}
					catch(System.Exception clException)
					{	
						EndUndoTransaction(clParentUndoUnit,false);
						throw;
					}
				}
			}
		}


		[ DefaultValue(DeltaTempAutoSend.Delta5TenthKelvin), 
		  LocalizedText( ">ThermostatRoomTemperature_DeltaTempAutoSend", "5|PropCategory_RoomTemperature" ), 
		  DisplayOrder(3110), ]
		public DeltaTempAutoSend DeltaTempAutoSend
		{
			get { return m_enDeltaTempAutoSend; }
			
			set
			{
				// DeltaTempAutoSend, OffsetSign, TempOffset and TempCycleTime are shown only while
				// ExternalTempSensor is false.
				if (!Equals(value,m_enDeltaTempAutoSend))
				{
					DeltaTempAutoSend old = m_enDeltaTempAutoSend;
					m_enDeltaTempAutoSend = value;
					PropertyChanged("DeltaTempAutoSend", old, m_enDeltaTempAutoSend);
				}
			}
		}


		[ DefaultValue(OffsetSign.Increase), 
		  LocalizedText( ">ThermostatRoomTemperature_OffsetSign", "5|PropCategory_RoomTemperature" ), 
		  DisplayOrder(3120), ]
		public OffsetSign OffsetSign
		{
			get { return m_enOffsetSign; }
			
			set
			{
				if (!Equals(value,m_enOffsetSign))
				{
					OffsetSign old = m_enOffsetSign;
					m_enOffsetSign = value;
					PropertyChanged("OffsetSign", old, m_enOffsetSign);
				}
			}
		}


		[ DefaultValue((byte)0), Range(0,50),
		  LocalizedText( ">ThermostatRoomTemperature_TempOffset", "5|PropCategory_RoomTemperature" ), 
		  DisplayOrder(3130), ]
		public byte TempOffset
		{
			get { return m_bTempOffset; }
			
			set
			{
				// Range 0 to 50, so only the upper bound is checked; the direction is held
				// separately in OffsetSign.
				if (value > 50) ReportPropertyOutOfRange("TempOffset", value);
				if (!Equals(value,m_bTempOffset))
				{
					byte old = m_bTempOffset;
					m_bTempOffset = value;
					PropertyChanged("TempOffset", old, m_bTempOffset);
				}
			}
		}


		[ DefaultValue(OutputCycleTime.Inactive), 
		  LocalizedText( ">ThermostatRoomTemperature_TempCycleTime", "5|PropCategory_RoomTemperature" ), 
		  DisplayOrder(3140), ]
		public OutputCycleTime TempCycleTime
		{
			get { return m_enTempCycleTime; }
			
			set
			{
				// Plain value; shown only with the internal sensor.
				if (!Equals(value,m_enTempCycleTime))
				{
					OutputCycleTime old = m_enTempCycleTime;
					m_enTempCycleTime = value;
					PropertyChanged("TempCycleTime", old, m_enTempCycleTime);
				}
			}
		}



		//----- Ausgang ---------------------------------------------------------------

		[ DefaultValue(InputOutputLogic.Normal), 
		  LocalizedText( "ThermostatOutput_ControlOutputHeat", "6|PropCategory_Output" ),
		  DisplayOrder(4100), ]
		public InputOutputLogic ControlOutputCh1
		{
			get { return m_enControlOutputCh1; }
			
			set
			{
				// The property name stays fixed while InitElementPropertyDescriptor relabels it as
				// heat, cool or base stage output according to HeatCool.
				if (!Equals(value,m_enControlOutputCh1))
				{
					InputOutputLogic old = m_enControlOutputCh1;
					m_enControlOutputCh1 = value;
					PropertyChanged("ControlOutputCh1", old, m_enControlOutputCh1);
				}
			}
		}


		[ DefaultValue(InputOutputLogic.Normal),
		  LocalizedText( "ThermostatOutput_ControlOutputCool", "6|PropCategory_Output" ),
		  DisplayOrder(4110), ]
		public InputOutputLogic ControlOutputCh2
		{
			get { return m_enControlOutputCh2; }
			
			set
			{
				// Relabelled as the level-2 output in the two-level schemes; shown only when
				// HeatCool uses a second channel.
				if (!Equals(value,m_enControlOutputCh2))
				{
					InputOutputLogic old = m_enControlOutputCh2;
					m_enControlOutputCh2 = value;
					PropertyChanged("ControlOutputCh2", old, m_enControlOutputCh2);
				}
			}
		}


		[ DefaultValue(ControlValueCycleTime.Cycle15Minutes),
		  LocalizedText( "ThermostatOutput_ControlValueCycleTime", "6|PropCategory_Output" ),
		  DisplayOrder(4120), ]
		public ControlValueCycleTime ControlValueCycleTime
		{
			get { return m_enControlValueCycleTime; }
			
			set
			{
				// Shown only when at least one active stage uses a switching mode; see
				// IsPropertyVisible.
				if (!Equals(value,m_enControlValueCycleTime))
				{
					ControlValueCycleTime old = m_enControlValueCycleTime;
					m_enControlValueCycleTime = value;
					PropertyChanged("ControlValueCycleTime", old, m_enControlValueCycleTime);
				}
			}
		}


		[ DefaultValue((byte)2), Range(0,100),
		  LocalizedText( "ThermostatOutput_ControlValueAutoSend", "6|PropCategory_Output" ),
		  DisplayOrder(4130), ]
		public byte ControlValueAutoSend
		{
			get { return m_bControlValueAutoSend; }
			
			set
			{
				// Range 0 to 100, upper bound only.
				if (value > 100) ReportPropertyOutOfRange("ControlValueAutoSend", value);
				if (!Equals(value,m_bControlValueAutoSend))
				{
					byte old = m_bControlValueAutoSend;
					m_bControlValueAutoSend = value;
					PropertyChanged("ControlValueAutoSend", old, m_bControlValueAutoSend);
				}
			}
		}


		[ DefaultValue(OutputCycleTime.Cycle2Minutes), 
		  LocalizedText( "ThermostatOutput_OutputCycleTime", "6|PropCategory_Output" ),
		  DisplayOrder(4140), ]
		public OutputCycleTime OutputCycleTime
		{
			get { return m_enOutputCycleTime; }
			
			set
			{
				// Plain value with no visibility effect of its own.
				if (!Equals(value,m_enOutputCycleTime))
				{
					OutputCycleTime old = m_enOutputCycleTime;
					m_enOutputCycleTime = value;
					PropertyChanged("OutputCycleTime", old, m_enOutputCycleTime);
				}
			}
		}


		[ DefaultValue(OutputFilter.NoFilter), 
		  LocalizedText( "ThermostatOutput_OutputFilter", "6|PropCategory_Output" ),
		  DisplayOrder(4150), ]
		public OutputFilter OutputFilter
		{
			get { return m_enOutputFilter; }
			
			set
			{
				// Plain value with no visibility effect of its own.
				if (!Equals(value,m_enOutputFilter))
				{
					OutputFilter old = m_enOutputFilter;
					m_enOutputFilter = value;
					PropertyChanged("OutputFilter", old, m_enOutputFilter);
				}
			}
		}


		[ DefaultValue((byte)0), Range(0,30),
		  LocalizedText( "ThermostatOutput_OutputMinHeat", "6|PropCategory_Output" ), 
		  DisplayOrder(4200), ]
		public byte OutputMinCh1
		{
			get { return m_bOutputMinCh1; }
			
			set
			{
				// Range 0 to 30; together with the maximum range of 70 to 100 a minimum can never
				// exceed its maximum.
				if (value > 30) ReportPropertyOutOfRange("OutputMinCh1", value);
				if (!Equals(value,m_bOutputMinCh1))
				{
					byte old = m_bOutputMinCh1;
					m_bOutputMinCh1 = value;
					PropertyChanged("OutputMinCh1", old, m_bOutputMinCh1);
				}
			}
		}


		[ DefaultValue((byte)100), Range(70,100),
		  LocalizedText( "ThermostatOutput_OutputMaxHeat", "6|PropCategory_Output" ), 
		  DisplayOrder(4210), ]
		public byte OutputMaxCh1
		{
			get { return m_bOutputMaxCh1; }
			
			set
			{
				// Range 70 to 100; shown with the minimum only when the channel runs a continuous
				// mode.
				if (value < 70 || value > 100) ReportPropertyOutOfRange("OutputMaxCh1", value);
				if (!Equals(value,m_bOutputMaxCh1))
				{
					byte old = m_bOutputMaxCh1;
					m_bOutputMaxCh1 = value;
					PropertyChanged("OutputMaxCh1", old, m_bOutputMaxCh1);
				}
			}
		}


		[ DefaultValue((byte)0), Range(0,30),
		  LocalizedText( "ThermostatOutput_OutputMinCool", "6|PropCategory_Output" ),
		  DisplayOrder(4220), ]
		public byte OutputMinCh2
		{
			get { return m_bOutputMinCh2; }
			
			set
			{
				// Same bounds as OutputMinCh1; relabelled as heating when IsCh2Heat is true.
				if (value > 30) ReportPropertyOutOfRange("OutputMinCh2", value);
				if (!Equals(value,m_bOutputMinCh2))
				{
					byte old = m_bOutputMinCh2;
					m_bOutputMinCh2 = value;
					PropertyChanged("OutputMinCh2", old, m_bOutputMinCh2);
				}
			}
		}


		[ DefaultValue((byte)100), Range(70,100),
		  LocalizedText( "ThermostatOutput_OutputMaxCool", "6|PropCategory_Output" ),
		  DisplayOrder(4230), ]
		public byte OutputMaxCh2
		{
			get { return m_bOutputMaxCh2; }
			
			set
			{
				// Same bounds as OutputMaxCh1.
				if (value < 70 || value > 100) ReportPropertyOutOfRange("OutputMaxCh2", value);
				if (!Equals(value,m_bOutputMaxCh2))
				{
					byte old = m_bOutputMaxCh2;
					m_bOutputMaxCh2 = value;
					PropertyChanged("OutputMaxCh2", old, m_bOutputMaxCh2);
				}
			}
		}



		//----- Manuelle Sollwertverstellung ------------------------------------------

		[ DefaultValue(true), AffectsPropertyVisibility, 
		  LocalizedText( "ThermostatManualSetpoint_NominalAdjust", "7|PropCategory_ManualSetpoints" ), 
		  DisplayOrder(5100), ]
		public bool NominalAdjust
		{
			get { return m_boNominalAdjust; }
			
			set
			{
				// Turning manual adjustment off hides NominalBaseReceive, StepSize and the four
				// rise and sink limits; their values stay stored and are still written to the
				// image.
				if (!Equals(value,m_boNominalAdjust))
				{
					ParentUndoUnit clParentUndoUnit = StartUndoTransaction();
					try
					{
						bool old = m_boNominalAdjust;
						m_boNominalAdjust = value;
						PropertyChanged("NominalAdjust", old, m_boNominalAdjust);
						PropertyVisibilityChanged();
						EndUndoTransaction(clParentUndoUnit);
					}
					catch(System.Exception clException)
					{	
						EndUndoTransaction(clParentUndoUnit,false);
						throw;
					}
				}
			}
		}


		[ DefaultValue((byte)3), Range(0,5), 
		  LocalizedText( ">ThermostatManualSetpoint_NominalRiseHeatMax", "7|PropCategory_ManualSetpoints" ), 
		  DisplayOrder(5120), ]
		public byte NominalRiseHeatMax
		{
			get { return m_bNominalRiseHeatMax; }
			
			set
			{
				// Range 0 to 5, shared by all four rise and sink limits; the heating pair also
				// needs IsHeat, the cooling pair IsCool.
				if (value > 5) ReportPropertyOutOfRange("NominalRiseHeatMax", value);
				if (!Equals(value,m_bNominalRiseHeatMax))
				{
					byte old = m_bNominalRiseHeatMax;
					m_bNominalRiseHeatMax = value;
					PropertyChanged("NominalRiseHeatMax", old, m_bNominalRiseHeatMax);
				}
			}
		}


		[ DefaultValue((byte)3), Range(0,5),
		  LocalizedText( ">ThermostatManualSetpoint_NominalSinkHeatMax", "7|PropCategory_ManualSetpoints" ), 
		  DisplayOrder(5130), ]
		public byte NominalSinkHeatMax
		{
			get { return m_bNominalSinkHeatMax; }
			
			set
			{
				if (value > 5) ReportPropertyOutOfRange("NominalSinkHeatMax", value);
				if (!Equals(value,m_bNominalSinkHeatMax))
				{
					byte old = m_bNominalSinkHeatMax;
					m_bNominalSinkHeatMax = value;
					PropertyChanged("NominalSinkHeatMax", old, m_bNominalSinkHeatMax);
				}
			}
		}


		[ DefaultValue((byte)3), Range(0,5),
		  LocalizedText( ">ThermostatManualSetpoint_NominalRiseCoolMax", "7|PropCategory_ManualSetpoints" ), 
		  DisplayOrder(5140), ]
		public byte NominalRiseCoolMax
		{
			get { return m_bNominalRiseCoolMax; }
			
			set
			{
				if (value > 5) ReportPropertyOutOfRange("NominalRiseCoolMax", value);
				if (!Equals(value,m_bNominalRiseCoolMax))
				{
					byte old = m_bNominalRiseCoolMax;
					m_bNominalRiseCoolMax = value;
					PropertyChanged("NominalRiseCoolMax", old, m_bNominalRiseCoolMax);
				}
			}
		}


		[ DefaultValue((byte)3), Range(0,5), 
		  LocalizedText( ">ThermostatManualSetpoint_NominalSinkCoolMax", "7|PropCategory_ManualSetpoints" ), 
		  DisplayOrder(5150), ]
		public byte NominalSinkCoolMax
		{
			get { return m_bNominalSinkCoolMax; }
			
			set
			{
				if (value > 5) ReportPropertyOutOfRange("NominalSinkCoolMax", value);
				if (!Equals(value,m_bNominalSinkCoolMax))
				{
					byte old = m_bNominalSinkCoolMax;
					m_bNominalSinkCoolMax = value;
					PropertyChanged("NominalSinkCoolMax", old, m_bNominalSinkCoolMax);
				}
			}
		}


		[ DefaultValue(StepSize.Step05), 
		  LocalizedText( ">ThermostatManualSetpoint_StepSize", "7|PropCategory_ManualSetpoints" ), 
		  DisplayOrder(5160), ]
		public StepSize StepSize
		{
			get { return m_enStepSize; }
			
			set
			{
				// Plain value; shown only while NominalAdjust is true.
				if (!Equals(value,m_enStepSize))
				{
					StepSize old = m_enStepSize;
					m_enStepSize = value;
					PropertyChanged("StepSize", old, m_enStepSize);
				}
			}
		}


		[ DefaultValue(true), 
		  LocalizedText( ">ThermostatManualSetpoint_NominalBaseReceive", "7|PropCategory_ManualSetpoints" ), 
		  DisplayOrder(5110), ]
		public bool NominalBaseReceive
		{
			get { return m_boNominalBaseReceive; }
			
			set
			{
				// Shown only while NominalAdjust is true; has no visibility effect itself, so no
				// transaction is opened.
				if (!Equals(value,m_boNominalBaseReceive))
				{
					bool old = m_boNominalBaseReceive;
					m_boNominalBaseReceive = value;
					PropertyChanged("NominalBaseReceive", old, m_boNominalBaseReceive);
				}
			}
		}



		//----- Lüftung ---------------------------------------------------------------

		[ DefaultValue(false), AffectsPropertyVisibility, AffectsCommunicationObjectVisibility, 
		  LocalizedText( "ThermostatFan_FanActive", "8|PropCategory_Fan" ), 
		  DisplayOrder(6100), ]
		public bool FanActive
		{
			get { return m_boFanActive; }
			
			set
			{
				// Turning the fan off hides the six fan objects and WaterTemperature, so
				// CheckOkToDeleteAssociations collects any of them that have group addresses;
				// turning it on lists none and never aborts.
				if (!Equals(value,m_boFanActive))
				{
					ParentUndoUnit clParentUndoUnit = StartUndoTransaction();
					try
					{
						CheckOkToDeleteAssociations("FanActive",value);
						bool old = m_boFanActive;
						m_boFanActive = value;
						PropertyChanged("FanActive",old,m_boFanActive);
						PropertyVisibilityChanged();
						CommunicationObjectVisibilityChanged();
						EndUndoTransaction(clParentUndoUnit);
					}
					catch(System.Exception clException)
					{	
						EndUndoTransaction(clParentUndoUnit,false);
						throw;
					}
				}
			}
		}


		[ DefaultValue(FanAutomatic.Automatic), 
		  LocalizedText( ">ThermostatFan_FanAutomaticHeat", "8|PropCategory_Fan" ), 
		  DisplayOrder(6110), ]
		public FanAutomatic FanAutomaticHeat
		{
			get { return m_enFanAutomaticHeat; }
			
			set
			{
				// Plain value with no visibility effect; the cooling counterpart below works the
				// same way.
				if (!Equals(value,m_enFanAutomaticHeat))
				{
					FanAutomatic old = m_enFanAutomaticHeat;
					m_enFanAutomaticHeat = value;
					PropertyChanged("FanAutomaticHeat", old, m_enFanAutomaticHeat);
				}
			}
		}


		[ DefaultValue(FanAutomatic.Automatic), 
		  LocalizedText( ">ThermostatFan_FanAutomaticCool", "8|PropCategory_Fan" ),
		  DisplayOrder(6120), ]
		public FanAutomatic FanAutomaticCool
		{
			get { return m_enFanAutomaticCool; }
			
			set
			{
				if (!Equals(value,m_enFanAutomaticCool))
				{
					FanAutomatic old = m_enFanAutomaticCool;
					m_enFanAutomaticCool = value;
					PropertyChanged("FanAutomaticCool", old, m_enFanAutomaticCool);
				}
			}
		}


		[ DefaultValue((byte)0), Range(0,100),
		  LocalizedText( ">ThermostatFan_FanMinOutput", "8|PropCategory_Fan" ), 
		  DisplayOrder(6130), ]
		public byte FanMinOutput
		{
			get { return m_bFanMinOutput; }
			
			set
			{
				// The four fan percentage settings and the hysteresis share the range 0 to 100; no
				// check ties the minimum to the maximum or the two level thresholds to each other.
				if (value > 100) ReportPropertyOutOfRange("FanMinOutput", value);
				if (!Equals(value,m_bFanMinOutput))
				{
					byte old = m_bFanMinOutput;
					m_bFanMinOutput = value;
					PropertyChanged("FanMinOutput", old, m_bFanMinOutput);
				}
			}
		}


		[ DefaultValue((byte)100), Range(0,100),
		  LocalizedText( ">ThermostatFan_FanMaxOutput", "8|PropCategory_Fan" ), 
		  DisplayOrder(6140), ]
		public byte FanMaxOutput
		{
			get { return m_bFanMaxOutput; }
			
			set
			{
				if (value > 100) ReportPropertyOutOfRange("FanMaxOutput", value);
				if (!Equals(value,m_bFanMaxOutput))
				{
					byte old = m_bFanMaxOutput;
					m_bFanMaxOutput = value;
					PropertyChanged("FanMaxOutput", old, m_bFanMaxOutput);
				}
			}
		}


		[ DefaultValue((byte)30), Range(0,100),
		  LocalizedText( ">ThermostatFan_FanLevelMinMed", "8|PropCategory_Fan" ), 
		  DisplayOrder(6150), ]
		public byte FanLevelMinMed
		{
			get { return m_bFanLevelMinMed; }
			
			set
			{
				if (value > 100) ReportPropertyOutOfRange("FanLevelMinMed", value);
				if (!Equals(value,m_bFanLevelMinMed))
				{
					byte old = m_bFanLevelMinMed;
					m_bFanLevelMinMed = value;
					PropertyChanged("FanLevelMinMed", old, m_bFanLevelMinMed);
				}
			}
		}


		[ DefaultValue((byte)60), Range(0,100),
		  LocalizedText( ">ThermostatFan_FanLevelMedMax", "8|PropCategory_Fan" ), 
		  DisplayOrder(6160), ]
		public byte FanLevelMedMax
		{
			get { return m_bFanLevelMedMax; }
			
			set
			{
				if (value > 100) ReportPropertyOutOfRange("FanLevelMedMax", value);
				if (!Equals(value,m_bFanLevelMedMax))
				{
					byte old = m_bFanLevelMedMax;
					m_bFanLevelMedMax = value;
					PropertyChanged("FanLevelMedMax", old, m_bFanLevelMedMax);
				}
			}
		}


		[ DefaultValue((byte)10), Range(0,100),
		  LocalizedText( ">ThermostatFan_FanHysteresis", "8|PropCategory_Fan" ), 
		  DisplayOrder(6170), ]
		public byte FanHysteresis
		{
			get { return m_bFanHysteresis; }
			
			set
			{
				if (value > 100) ReportPropertyOutOfRange("FanHysteresis", value);
				if (!Equals(value,m_bFanHysteresis))
				{
					byte old = m_bFanHysteresis;
					m_bFanHysteresis = value;
					PropertyChanged("FanHysteresis", old, m_bFanHysteresis);
				}
			}
		}


		[ DefaultValue((byte)0), Range(0,60), 
		  LocalizedText( ">ThermostatFan_AfterVentilation", "8|PropCategory_Fan" ), 
		  DisplayOrder(6180), ]
		public byte AfterVentilation
		{
			get { return m_bAfterVentilation; }
			
			set
			{
				// Range 0 to 60, upper bound only.
				if (value > 60) ReportPropertyOutOfRange("AfterVentilation", value);
				if (!Equals(value,m_bAfterVentilation))
				{
					byte old = m_bAfterVentilation;
					m_bAfterVentilation = value;
					PropertyChanged("AfterVentilation", old, m_bAfterVentilation);
				}
			}
		}


		[ DefaultValue(WarmStartMode.ByDelay), AffectsPropertyVisibility, AffectsCommunicationObjectVisibility, 
		  LocalizedText( ">ThermostatFan_WarmStartMode", "8|PropCategory_Fan" ), 
		  DisplayOrder(6190), ]
		public WarmStartMode WarmStartMode
		{
			get { return m_enWarmStartMode; }
			
			set
			{
				// Only ByWaterTemperature, with FanActive, shows the WaterTemperature object;
				// leaving that mode lists a linked WaterTemperature before the change is stored.
				if (!Equals(value,m_enWarmStartMode))
				{
					ParentUndoUnit clParentUndoUnit = StartUndoTransaction();
					try
					{
						CheckOkToDeleteAssociations("WarmStartMode",value);
						WarmStartMode old = m_enWarmStartMode;
						m_enWarmStartMode = value;
						PropertyChanged("WarmStartMode",old,m_enWarmStartMode);
						PropertyVisibilityChanged();
						CommunicationObjectVisibilityChanged();
						EndUndoTransaction(clParentUndoUnit);
					}
					catch(System.Exception clException)
					{	
						EndUndoTransaction(clParentUndoUnit,false);
						throw;
					}
				}
			}
		}


		[ DefaultValue((byte)20), Range(0,40), 
		  LocalizedText( ">>ThermostatFan_WarmStartTemperature", "8|PropCategory_Fan" ), 
		  DisplayOrder(6200), ]
		public byte WarmStartTemperature
		{
			get { return m_bWarmStartTemperature; }
			
			set
			{
				// Range 0 to 40, upper bound only.
				if (value > 40) ReportPropertyOutOfRange("WarmStartTemperature", value);
				if (!Equals(value,m_bWarmStartTemperature))
				{
					byte old = m_bWarmStartTemperature;
					m_bWarmStartTemperature = value;
					PropertyChanged("WarmStartTemperature", old, m_bWarmStartTemperature);
				}
			}
		}


		[ DefaultValue((byte)1), Range(0,10),
		  LocalizedText( ">>ThermostatFan_WarmStartDelay", "8|PropCategory_Fan" ), 
		  DisplayOrder(6210), ]
		public byte WarmStartDelay
		{
			get { return m_bWarmStartDelay; }
			
			set
			{
				// Range 0 to 10, upper bound only.
				if (value > 10) ReportPropertyOutOfRange("WarmStartDelay", value);
				if (!Equals(value,m_bWarmStartDelay))
				{
					byte old = m_bWarmStartDelay;
					m_bWarmStartDelay = value;
					PropertyChanged("WarmStartDelay", old, m_bWarmStartDelay);
				}
			}
		}


		[ DefaultValue(false), AffectsPropertyVisibility,
		  LocalizedText( ">ThermostatFan_FanCyclicOn", "8|PropCategory_Fan" ), 
		  DisplayOrder(6220), ]
		public bool FanCyclicOn
		{
			get { return m_boFanCyclicOn; }
			
			set
			{
				// Raises a property visibility refresh inside an undo transaction, but no
				// association check, since no communication object depends on this flag.
				if (!Equals(value,m_boFanCyclicOn))
				{
					ParentUndoUnit clParentUndoUnit = StartUndoTransaction();
					try
					{
						bool old = m_boFanCyclicOn;
						m_boFanCyclicOn = value;
						PropertyChanged("FanCyclicOn",old,m_boFanCyclicOn);
						PropertyVisibilityChanged();
						EndUndoTransaction(clParentUndoUnit);
					}
					catch(System.Exception clException)
					{	
						EndUndoTransaction(clParentUndoUnit,false);
						throw;
					}
				}
			}
		}


		[ DefaultValue((byte)20), Range(1,255),
		  LocalizedText( ">>ThermostatFan_FanCyclicOffTime", "8|PropCategory_Fan" ), 
		  DisplayOrder(6230), ]
		public byte FanCyclicOffTime
		{
			get { return m_bFanCyclicOffTime; }
			
			set
			{
				// Only the lower bound needs checking: the Range maximum of 255 is the byte
				// maximum, so zero is the only rejected value.
				if (value < 1) ReportPropertyOutOfRange("FanCyclicOffTime", value);
				if (!Equals(value,m_bFanCyclicOffTime))
				{
					byte old = m_bFanCyclicOffTime;
					m_bFanCyclicOffTime = value;
					PropertyChanged("FanCyclicOffTime", old, m_bFanCyclicOffTime);
				}
			}
		}


		[ DefaultValue((byte)1), Range(1,60),
		  LocalizedText( ">>ThermostatFan_FanCyclicOnTime", "8|PropCategory_Fan" ), 
		  DisplayOrder(6240), ]
		public byte FanCyclicOnTime
		{
			get { return m_bFanCyclicOnTime; }
			
			set
			{
				// Range 1 to 60, both bounds checked.
				if (value < 1 || value > 60) ReportPropertyOutOfRange("FanCyclicOnTime", value);
				if (!Equals(value,m_bFanCyclicOnTime))
				{
					byte old = m_bFanCyclicOnTime;
					m_bFanCyclicOnTime = value;
					PropertyChanged("FanCyclicOnTime", old, m_bFanCyclicOnTime);
				}
			}
		}


#region internal
		/// <summary>
		/// Builds a standard caption through the device's TextResourceManager and stores the found
		/// or newly added text resource as Caption. If there is no Root, Device or manager yet, it
		/// returns and leaves Caption as it was.
		/// </summary>
		public override void InitializeCaption()
		{
			Root clRoot = Root;
			if (clRoot == null)
				return;

			Device clDevice = clRoot.Device;
			if (clDevice == null)
				return;

			TextResourceManager clManager = clDevice.TextResourceManager;
			if (clManager == null)
				return;

			string strText = GetStdCaption(clManager,UniquenessRule.None);
			Caption = clManager.FindOrAddTextResource(strText);
		}


		/// <summary>
		/// Creates this page's fixed set of 27 communication objects, replacing any earlier array.
		/// Their names are the keys that IsCommunicationObjectVisible and
		/// CheckOkToDeleteAssociations compare against, so a rename has to be made in all three
		/// places.
		/// </summary>
		protected override void CreateExternalCommunicationObjects()
		{
			Thermostat clThis = this;
			clThis.m_aclExternalCommunicationObjects = new CommunicationObject[]
				{
					new CommunicationObject	(this,"ModeComfort"			,false, 1, 1, "RWT"),
					new CommunicationObject	(this,"ModeNight"			,false, 1, 1, "RWT"),
					new CommunicationObject	(this,"ModeProtection"		,false, 1, 1, "RWT"),
					new CommunicationObject	(this,"ModeTaupunkt"		,false, 1, 1, "W"),
					new CommunicationObject	(this,"Mode"				,false,20, 102, "RWT"),
					new CommunicationObject	(this,"OutputHeatSwitching"	,false, 1, 1, "RT"),
					new CommunicationObject	(this,"OutputHeatContinuous",false, 5, 1, "RT"),
					new CommunicationObject	(this,"OutputCoolSwitching"	,false, 1, 1, "RT"),
					new CommunicationObject	(this,"OutputCoolContinuous",false, 5, 1, "RT"),
					new CommunicationObject	(this,"OutputHeat2Switching",false, 1, 1, "RT"),
					new CommunicationObject	(this,"OutputHeat2Continuous",false,5, 1, "RT"),
					new CommunicationObject	(this,"OutputCool2Switching",false, 1, 1, "RT"),
					new CommunicationObject	(this,"OutputCool2Continuous",false,5, 1, "RT"),
					new CommunicationObject	(this,"BaseSetPoint"		,false, 9, 1, "W"),
					new CommunicationObject	(this,"SetPoint"			,false, 9, 1, "RT"),
					new CommunicationObject	(this,"TempIntSensor"		,false, 9, 1, "RT"),
					new CommunicationObject	(this,"TempExtSensor"		,false, 9, 1, "W"),
					new CommunicationObject	(this,"HeatCoolMode"		,false, 1, 1, "W"),
					new CommunicationObject	(this,"Lock2"				,false, 1, 1, "W"),
					new CommunicationObject	(this,"StatusFeedback"		,false, 5,10, "RT"),
					new CommunicationObject	(this,"FanOff"				,false, 1, 1, "T" ),
					new CommunicationObject	(this,"FanMin"				,false, 1, 1, "WT" ),
					new CommunicationObject	(this,"FanMed"				,false, 1, 1, "WT" ),
					new CommunicationObject	(this,"FanMax"				,false, 1, 1, "WT" ),
					new CommunicationObject	(this,"FanContinuous"		,false, 5, 1, "T" ),
					new CommunicationObject	(this,"FanAutomatic"		,false, 1, 1, "W" ),
					new CommunicationObject	(this,"WaterTemperature"	,false, 9, 1, "W" ),
                };
		}


		/// <summary>
		/// A new empty array is returned on each call: no child type is allowed, and with
		/// CanAddChildren returning 0 and CanDeleteChild returning false the page stays a leaf.
		/// </summary>
		public override Type[] PossibleChildTypes
		{
			get { return new System.Type[0]; }
		}


		/// <summary>
		/// Hidden from the property grid; the page can never be copied.
		/// </summary>
		[ Browsable(false) ]
		public override bool CanCopy
		{
			get { return false; }
		}


		/// <summary>
		/// Hidden from the property grid; the page can never be cut.
		/// </summary>
		[ Browsable(false) ]
		public override bool CanCut
		{
			get { return false; }
		}


		/// <summary>
		/// Importing children is refused, in line with PossibleChildTypes being empty.
		/// </summary>
		public override bool CanImportChildren
		{
			get { return false; }
		}


		/// <summary>
		/// Zero children of any type may be added.
		/// </summary>
		public override int CanAddChildren(Type clType)
		{
			return 0;
		}


		/// <summary>
		/// No child can be deleted, since none can exist.
		/// </summary>
		public override bool CanDeleteChild(Element child)
		{
			return false;
		}
		
		
		/// <summary>
		/// The base check runs first and can only hide a property. Each name is then matched
		/// against the current settings in a chain: HeatCool selects heating and/or cooling, the
		/// modes select PI or two-point specifics, presets set to Custom unlock the raw controller
		/// values, and flags such as ValveProtection, ExternalTempSensor and NominalAdjust gate
		/// their dependents.
		/// </summary>
		protected override bool IsPropertyVisible(PropertyDescriptor prop)
		{
			if (!base.IsPropertyVisible(prop))
				return false;

			// HeatCool itself is always shown, since everything below depends on it.
			if (prop.Name == "HeatCool")
				return true;

			if (prop.Name == "HeatMode")
				return IsHeat(HeatCool);

			// Presets only apply to a PI mode. Example: HeatAndCool with HeatMode SwitchingPI
			// gives true; with Switching2Point it gives false and HysteresisHeat is shown instead.
			if (prop.Name == "HeatParameters")
				return IsHeat(HeatCool) && IsPI(HeatMode);

			if (prop.Name == "CoolMode")
				return IsCool(HeatCool);
			
			if (prop.Name == "CoolParameters")
				return IsCool(HeatCool) && IsPI(CoolMode);

			if (prop.Name == "CustomProportionalHeat" || prop.Name == "CustomIntegralHeat")
				return IsHeat(HeatCool) && IsPI(HeatMode)
					&& HeatParameters == HeatParameters.Custom;

			if (prop.Name == "HysteresisHeat")
				return IsHeat(HeatCool) && Is2Point(HeatMode);

			if (prop.Name == "CustomProportionalCool" || prop.Name == "CustomIntegralCool")
				return IsCool(HeatCool) && IsPI(CoolMode)
					&& CoolParameters == CoolParameters.Custom;

			if (prop.Name == "HysteresisCool")
				return IsCool(HeatCool) && Is2Point(CoolMode);
        
			// Shown only for Heat2Level and Cool2Level, the schemes with a second stage.
			if (prop.Name == "HeatCoolModeLevel2" || prop.Name == "HysteresisLevel2")
				return HeatCool==HeatCool.Heat2Level || HeatCool==HeatCool.Cool2Level;

			// IsHeat is true for Heat, Heat2Level and HeatAndCool, so these three appear in each
			// of them; IsCool below covers Cool, Cool2Level and HeatAndCool.
			if ( prop.Name=="NominalStandByHeat" || prop.Name=="NominalNightHeat" || prop.Name=="FrostProtectionLevel" )
				return IsHeat(HeatCool);

			if ( prop.Name=="NominalStandByCool" || prop.Name=="NominalNightCool" || prop.Name=="HeatProtectionLevel" )
				return IsCool(HeatCool);

			if (prop.Name == "DeadZoneHeatCool")
				return HeatCool == HeatCool.HeatAndCool;

			if (prop.Name == "LevelGap")
				return HeatCool == HeatCool.Heat2Level || HeatCool == HeatCool.Cool2Level;

			if (prop.Name == "HeatCoolMapping" || prop.Name == "SwitchHeatCool")
				return HeatCool == HeatCool.HeatAndCool;

			if ( prop.Name=="ValveOnTime" )
				return ValveProtection;

			if ( prop.Name=="ExternalTempSensor" )
				return true;

			if ( prop.Name=="DeltaTempAutoSend" || prop.Name=="OffsetSign" ||
					prop.Name == "TempOffset" || prop.Name=="TempCycleTime" )
				return !ExternalTempSensor;

			// A second channel exists in both two-level schemes and in HeatAndCool; Heat and Cool
			// use Ch1 alone.
			if ( prop.Name=="ControlOutputCh2" )
				return HeatCool==HeatCool.Heat2Level || HeatCool==HeatCool.Cool2Level ||
						HeatCool==HeatCool.HeatAndCool;

			// Shown when any active stage uses a switching mode. Example: Heat2Level with HeatMode
			// ContinuousPI and level 2 Switching: the heat test fails, the cool test fails because
			// IsCool is false for Heat2Level, the level-2 test passes, so the result is true.
			if( prop.Name=="ControlValueCycleTime" )
			{
				if ( IsHeat(HeatCool) && IsSwitching(HeatMode) )
					return true;

				if ( IsCool(HeatCool) && IsSwitching(CoolMode) )
					return true;

				if( HeatCool==HeatCool.Heat2Level || HeatCool==HeatCool.Cool2Level )
				{
					if ( IsSwitching(HeatCoolModeLevel2) )
						return true;
				}

                return false;
			}

			// Ch1 follows HeatMode whenever heating is active and CoolMode otherwise; for Cool and
			// Cool2Level that is CoolMode.
			if( prop.Name=="OutputMinCh1" || prop.Name=="OutputMaxCh1" )
				return IsContinuous( IsHeat(HeatCool) ? HeatMode : CoolMode );

			// In HeatAndCool Ch2 carries cooling, in the two-level schemes it carries the second
			// stage; Heat and Cool fall through to false.
			if( prop.Name=="OutputMinCh2" || prop.Name=="OutputMaxCh2" )
			{
				if ( HeatCool==HeatCool.HeatAndCool )
					return IsContinuous( CoolMode );
				return (HeatCool==HeatCool.Heat2Level || HeatCool==HeatCool.Cool2Level) &&
					IsContinuous(HeatCoolModeLevel2);
			}

			if (prop.Name == "NominalAdjust")
				return true;

			if (prop.Name == "NominalBaseReceive" || prop.Name == "StepSize" )
				return NominalAdjust;

			if ( prop.Name == "NominalRiseHeatMax" || prop.Name == "NominalSinkHeatMax" )
				return NominalAdjust && IsHeat(HeatCool);

			if ( prop.Name == "NominalRiseCoolMax" || prop.Name == "NominalSinkCoolMax" )
				return NominalAdjust && IsCool(HeatCool);

			// All fan properties, FanActive included, are reported hidden whatever FanActive
			// holds; their values stay stored and are written to the image.
			if (prop.Name=="FanActive" || prop.Name=="FanAutomaticHeat"
				|| prop.Name=="FanAutomaticCool" || prop.Name=="FanMinOutput"
				|| prop.Name=="FanMaxOutput" || prop.Name=="FanLevelMinMed"
				|| prop.Name=="FanLevelMedMax" || prop.Name=="FanHysteresis"
				|| prop.Name=="AfterVentilation" || prop.Name=="WarmStartMode"
				|| prop.Name=="WarmStartTemperature" || prop.Name=="WarmStartDelay"
				|| prop.Name=="FanCyclicOn" || prop.Name=="FanCyclicOffTime"
				|| prop.Name=="FanCyclicOnTime")
				return false;

			// Names not matched above are shown.
			return true;
		}


		/// <summary>
		/// Maps each communication object name to a condition on the current settings; names not
		/// listed, such as BaseSetPoint and SetPoint, are always visible. CreateImage and
		/// LoadFromImage work on VisibleCommunicationObjects, and CheckOkToDeleteAssociations
		/// mirrors these rules for the objects a change would hide.
		/// </summary>
		protected override bool IsCommunicationObjectVisible(CommunicationObject co)
		{
			// StatusFeedback belongs with the single mode objects and disappears with them when
			// the Mode object is chosen.
			if (co.Name == "ModeComfort" || co.Name == "ModeNight" ||
				co.Name == "ModeProtection" || co.Name == "ModeTaupunkt" ||
				co.Name == "StatusFeedback") 
				return ThermostatInputObjects == ThermostatInputObjects.SingleObjects;

			if (co.Name == "Mode") 
				return ThermostatInputObjects == ThermostatInputObjects.Konnex;

			// Heating output objects follow IsHeat and the heating mode: switching and continuous
			// are exclusive, so at most one of the pair is visible.
			if (co.Name == "OutputHeatSwitching")
				return IsHeat(HeatCool) && IsSwitching(HeatMode);
	
			if (co.Name == "OutputHeatContinuous")
				return IsHeat(HeatCool) && IsContinuous(HeatMode);
	
			// With HeatAndCool and Common mapping neither cool output object is shown, since
			// IsCh1Cool is false for HeatAndCool; with Separate mapping they appear.
			if (co.Name == "OutputCoolSwitching")
				return IsCool(HeatCool) && IsSwitching(CoolMode) &&
					(IsCh1Cool(HeatCool) || HeatCoolMapping==HeatCoolMapping.Separate);
	
			if (co.Name == "OutputCoolContinuous")
				return IsCool(HeatCool) && IsContinuous(CoolMode) &&
					(IsCh1Cool(HeatCool) || HeatCoolMapping==HeatCoolMapping.Separate);
	
			// Second-stage objects appear only in their own two-level scheme, chosen by
			// HeatCoolModeLevel2.
			if (co.Name == "OutputHeat2Switching")
				return HeatCool == HeatCool.Heat2Level && IsSwitching(HeatCoolModeLevel2);
	
			if (co.Name == "OutputHeat2Continuous")
				return HeatCool == HeatCool.Heat2Level && IsContinuous(HeatCoolModeLevel2);
	
			if (co.Name == "OutputCool2Switching")
				return HeatCool == HeatCool.Cool2Level && IsSwitching(HeatCoolModeLevel2);
	
			if (co.Name == "OutputCool2Continuous")
				return HeatCool == HeatCool.Cool2Level && IsContinuous(HeatCoolModeLevel2);
	
			// Exactly one temperature input object is visible, decided by ExternalTempSensor.
			if (co.Name == "TempIntSensor")
				return !ExternalTempSensor;

			if (co.Name == "TempExtSensor")
				return ExternalTempSensor;

			// Shown only in HeatAndCool when the heat/cool switch-over comes from an object.
			if (co.Name == "HeatCoolMode")
				return HeatCool == HeatCool.HeatAndCool && SwitchHeatCool == SwitchHeatCool.Object;

			if (co.Name == "Lock2")
				return HeatCool == HeatCool.Heat2Level || HeatCool == HeatCool.Cool2Level;

			if (co.Name=="FanOff" || co.Name=="FanMin" || co.Name=="FanMed" || co.Name=="FanMax" ||
					co.Name=="FanContinuous" || co.Name=="FanAutomatic")
				return FanActive;

			// Needs both the fan and the water-temperature warm start; turning either off hides
			// it.
			if (co.Name == "WaterTemperature") 
				return (FanActive && (WarmStartMode == WarmStartMode.ByWaterTemperature));

			return true;
		}
		
		
		/// <summary>
		/// Called by setters before they store a new value. It lists the communication objects that
		/// have group addresses and would become hidden by the new value, and when any exist asks
		/// OkToDeleteAssociations; a refusal throws OperationAbortedException, so the setter stops
		/// before changing state. For HeatCool, HeatMode, CoolMode, HeatCoolModeLevel2 and
		/// SwitchHeatCool, and for unknown names, nothing is listed and the call returns without
		/// asking.
		/// </summary>
		public void CheckOkToDeleteAssociations( string strProperty, object value )
		{
			ArrayList clCommunicationObjects = new ArrayList();
			foreach(CommunicationObject clCommunicationObject in CommunicationObjects )
			{
				// Objects with no group addresses are skipped, so an unlinked object never
				// triggers the question.
				if ( clCommunicationObject.GroupAddresses.Length > 0 )
				{
					if( strProperty == "ThermostatInputObjects" )
					{
						// Both sides are compared as bytes. Example: switching to Konnex lists any
						// linked ModeComfort, ModeNight, ModeProtection, ModeTaupunkt or
						// StatusFeedback; switching back to SingleObjects lists only a linked
						// Mode.
						if ( (byte)(ThermostatInputObjects)value != (byte)ThermostatInputObjects.SingleObjects )
						{
							if ( clCommunicationObject.Name == "ModeComfort" || 
									clCommunicationObject.Name == "ModeNight" ||
									clCommunicationObject.Name == "ModeProtection" || 
									clCommunicationObject.Name == "ModeTaupunkt" ||
									clCommunicationObject.Name == "StatusFeedback" )
								clCommunicationObjects.Add( clCommunicationObject );
						}
						else if ( clCommunicationObject.Name == "Mode" )
						{
							clCommunicationObjects.Add( clCommunicationObject );
						}
					}
					else if( strProperty=="HeatCool" || strProperty=="HeatMode" || 
							 strProperty=="CoolMode" || strProperty=="HeatCoolModeLevel2" ||
							 strProperty=="SwitchHeatCool" )
					{
					}
					else if( strProperty == "ExternalTempSensor" )
					{
						// Setting true hides TempIntSensor and setting false hides TempExtSensor,
						// so the listed object is always the one on the side being left.
						if ((bool)value == true)
						{
							if ( clCommunicationObject.Name == "TempIntSensor" )
								clCommunicationObjects.Add( clCommunicationObject );
						}
						else
						{
							if ( clCommunicationObject.Name == "TempExtSensor" )
								clCommunicationObjects.Add( clCommunicationObject );
						}
					}
					else if( strProperty == "FanActive" )
					{
						// Only switching the fan off hides objects; WaterTemperature is included
						// because its visibility also needs FanActive.
						if( !(bool)value )
						{
							if( clCommunicationObject.Name=="FanOff" || clCommunicationObject.Name=="FanMin" ||
								clCommunicationObject.Name=="FanMed" || clCommunicationObject.Name=="FanMax" ||
								clCommunicationObject.Name=="FanContinuous" || clCommunicationObject.Name=="FanAutomatic" ||
								clCommunicationObject.Name=="WaterTemperature" )
								clCommunicationObjects.Add(clCommunicationObject);
						}
					}
					else if( strProperty=="WarmStartMode" )
					{
						// Any mode other than ByWaterTemperature hides WaterTemperature, so a
						// linked one is listed.
						if( (WarmStartMode)value != WarmStartMode.ByWaterTemperature && clCommunicationObject.Name=="WaterTemperature" )
							clCommunicationObjects.Add(clCommunicationObject);
					}
				}
			}
				
			// The list becomes a typed array for OkToDeleteAssociations; with an empty list the
			// question is never asked and the method returns normally.
			if ( clCommunicationObjects.Count > 0 
				 && !OkToDeleteAssociations( (PredefinedFunctionPage)this, strProperty, (CommunicationObject[]) clCommunicationObjects.ToArray(typeof(CommunicationObject)) ))
				throw new OperationAbortedException();
		}


		/// <summary>
		/// Adjusts editor labels and editability after the base setup: labels follow the role each
		/// channel plays under the current HeatCool, and SwitchHeatCool becomes read-only with a
		/// fixed text while the mapping is Common. Properties not named here keep the label from
		/// their LocalizedText attribute.
		/// </summary>
		protected override void InitElementPropertyDescriptor( ElementPropertyDescriptor clDescr )
		{
			base.InitElementPropertyDescriptor( clDescr );

			if (clDescr.Name == "HeatMode")
			{
				// In Heat2Level the heat mode gets the first-level text, indented by three
				// no-break spaces.
				if (HeatCool == HeatCool.Heat2Level)
					clDescr.OverrideDisplayName(new string(CharCode.NBSP,3) + 
							ResourceFactory.ResFactory.ResourceManager.GetString("ThermostatHeatingCooling_HeatMode1"));
			}
			else if (clDescr.Name == "CoolMode")
			{
				if (HeatCool == HeatCool.Heat2Level)
					clDescr.OverrideDisplayName(new string(CharCode.NBSP,3) + 
							ResourceFactory.ResFactory.ResourceManager.GetString("ThermostatHeatingCooling_CoolMode1"));
			}
			else if (clDescr.Name == "ControlOutputCh1")
			{
				// Two-level schemes label Ch1 as the base stage; otherwise Ch1 is labelled as
				// cooling for Cool, since Cool2Level is caught first, and keeps its heating label
				// from the attribute.
				if (m_enHeatCool == HeatCool.Heat2Level || m_enHeatCool == HeatCool.Cool2Level)
					clDescr.OverrideDisplayName(ResourceFactory.ResFactory.ResourceManager.GetString("ThermostatOutput_ControlOutputBase"));
				else if (IsCh1Cool(HeatCool))
					clDescr.OverrideDisplayName(ResourceFactory.ResFactory.ResourceManager.GetString("ThermostatOutput_ControlOutputCool"));
			}
			else if (clDescr.Name == "ControlOutputCh2")
			{
				// Two-level schemes label Ch2 as the second level; otherwise the attribute's
				// cooling label stays.
				if (m_enHeatCool == HeatCool.Heat2Level || m_enHeatCool == HeatCool.Cool2Level)
					clDescr.OverrideDisplayName(ResourceFactory.ResFactory.ResourceManager.GetString("ThermostatOutput_ControlOutputLevel2"));
				else if (IsCh2Heat(HeatCool))
					clDescr.OverrideDisplayName(ResourceFactory.ResFactory.ResourceManager.GetString("ThermostatOutput_ControlOutputHeat"));
			}
			else if (clDescr.Name == "OutputMinCh1")
			{
				// Ch1 limits get the cooling labels for Cool and Cool2Level; otherwise the heating
				// labels from the attributes remain.
				if (IsCh1Cool(HeatCool))
					clDescr.OverrideDisplayName(ResourceFactory.ResFactory.ResourceManager.GetString("ThermostatOutput_OutputMinCool"));
			}
			else if (clDescr.Name == "OutputMaxCh1")
			{
				if (IsCh1Cool(HeatCool))
					clDescr.OverrideDisplayName(ResourceFactory.ResFactory.ResourceManager.GetString("ThermostatOutput_OutputMaxCool"));
			}
			else if (clDescr.Name == "OutputMinCh2")
			{
				if (IsCh2Heat(HeatCool))
					clDescr.OverrideDisplayName(ResourceFactory.ResFactory.ResourceManager.GetString("ThermostatOutput_OutputMinHeat"));
			}
			else if (clDescr.Name == "OutputMaxCh2")
			{
				if (IsCh2Heat(HeatCool))
					clDescr.OverrideDisplayName(ResourceFactory.ResFactory.ResourceManager.GetString("ThermostatOutput_OutputMaxHeat"));
			}
			else if (clDescr.Name == "SwitchHeatCool")
			{
				// Matches FilterEnumValues and the HeatCoolMapping setter: under Common the value
				// is always Object, so it is shown as constant text and cannot be edited.
				if (HeatCoolMapping == HeatCoolMapping.Common)
				{
					clDescr.SetReadOnly();
					clDescr.OverrideConverter(new ConstantTextTypeConverter(ResourceFactory.ResFactory.ResourceManager.GetString("Enum_SwitchHeatCool_Object")));
				}
			}
		}


		/// <summary>
		/// Narrows the SwitchHeatCool choices to Object while the mapping is Common; all other enum
		/// types, and SwitchHeatCool under Separate, return the incoming collection unchanged.
		/// </summary>
		public override TypeConverter.StandardValuesCollection FilterEnumValues( Type clEnumType, TypeConverter.StandardValuesCollection clValues )
		{
			TypeConverter.StandardValuesCollection clFilteredValues = clValues;

			//
			// for the combobox always two values are displayed
			// we must remove the second value which is actually an invalid value
			//
			if (clEnumType == typeof(SwitchHeatCool) && HeatCoolMapping == HeatCoolMapping.Common)
			{
				ArrayList clList = new ArrayList();
				// Every value except Object is dropped, so the drop-down offers a single entry.
				foreach (SwitchHeatCool val in clValues)
				{
					if (val == SwitchHeatCool.Object)
						clList.Add(val);
				}
				clFilteredValues = new TypeConverter.StandardValuesCollection(clList);
			}

			return clFilteredValues;
		}


		/// <summary>
		/// Serialises the page as an outer predefined-function-page element holding an inner
		/// thermostat element. Every setting goes out as one byte or bool in a fixed order that
		/// LoadFromImage reads in the same order, so a field added or moved must change in both.
		/// Both element sizes are patched after their contents, using the positions
		/// WriteElementHeader returned.
		/// </summary>
		public override void CreateImage(CreateImageContext ctxt)
		{
			// Communication object indexes are invalidated before CreateCommunicationObjects runs
			// further down.
			InvalidateCommunicationObjectIndexes();

			ushort wStartLenghtPos = ctxt.WriteElementHeader(0,ParamDesc.PageFunctionPredefined);
			ctxt.WriteElementData(Caption);
			ctxt.WriteElementData(Visible);
			ctxt.WriteElementData(PageID);
			// LoadFromImage reads this slot as a page reference and discards it.
			ctxt.WriteElementData((ushort) 0xFFFF);		// unused reserved field
			// LoadFromImage reads this bool back and discards it.
			ctxt.WriteElementData(false);				// NoScroll=false unused
			ctxt.WriteElementData(PasswordProtection);  // Use PasswordProtection
			ctxt.WriteElementData(PasswordUser);
  
			ushort wStartLenghtPosInner0 = ctxt.WriteElementHeader(0,ParamDesc.Thermostat);
			// The caption appears in the outer and again in the inner element; LoadFromImage
			// assigns Caption from both, the inner value last.
			ctxt.WriteElementData(Caption);

			ctxt.WriteElementData((byte)ShowRoomTemperature);
			ctxt.WriteElementData((byte)HeatCoolModeDisplay);
			ctxt.WriteElementData((byte)HeatCool);

			// The image has two parameter slots, named heat and cool here. Slots a scheme does not
			// use keep these defaults (SwitchingPI, 40, 120, 2), so the same number of bytes is
			// written for every scheme.
			HeatCoolMode enHeatMode = HeatCoolMode.SwitchingPI;
			byte bProportionalHeat = 40;
			byte bIntegralHeat = 120;
			byte bHysteresisHeat = 2;
			HeatCoolMode enCoolMode = HeatCoolMode.SwitchingPI;
			byte bProportionalCool = 40;
			byte bIntegralCool = 120;
			byte bHysteresisCool = 2;
			switch( HeatCool )
			{
				case HeatCool.Heat:
					enHeatMode = HeatMode;
					GetHeatParameters(m_enHeatParameters, m_bCustomProportionalHeat, m_bCustomIntegralHeat, out bProportionalHeat, out bIntegralHeat );
					bHysteresisHeat = HysteresisHeat;
					break;

				// Cool alone puts the cooling stage in the first slot. Example: CoolMode
				// SwitchingPI, CoolParameters Ceiling, HysteresisCool 2 writes SwitchingPI,
				// SwitchingPI, 50, 240, 2, 40, 120, 2.
				case HeatCool.Cool:
					enHeatMode = CoolMode;
					GetCoolParameters(m_enCoolParameters, m_bCustomProportionalCool, m_bCustomIntegralCool, out bProportionalHeat, out bIntegralHeat );
					bHysteresisHeat = HysteresisCool;
					break;

				// HeatAndCool is the only case that fills both slots with real heating and cooling
				// values.
				case HeatCool.HeatAndCool:
					enHeatMode = HeatMode;
					GetHeatParameters(m_enHeatParameters, m_bCustomProportionalHeat, m_bCustomIntegralHeat, out bProportionalHeat, out bIntegralHeat );
					bHysteresisHeat = HysteresisHeat;
					enCoolMode = CoolMode;
					GetCoolParameters(m_enCoolParameters, m_bCustomProportionalCool, m_bCustomIntegralCool, out bProportionalCool, out bIntegralCool );
					bHysteresisCool = HysteresisCool;
					break;

				// Heat2Level puts the level-2 stage in the second slot as a two-point mode with
				// HysteresisLevel2; its proportional and integral bytes keep the defaults of 40
				// and 120.
				case HeatCool.Heat2Level:
					enHeatMode = HeatMode;
					GetHeatParameters(m_enHeatParameters, m_bCustomProportionalHeat, m_bCustomIntegralHeat, out bProportionalHeat, out bIntegralHeat );
					bHysteresisHeat = HysteresisHeat;
					if (HeatCoolModeLevel2 == HeatCoolModeLevel2.Switching)
						enCoolMode = HeatCoolMode.Switching2Point;
					else
						enCoolMode = HeatCoolMode.Continuous2Point;
					bHysteresisCool = HysteresisLevel2;
					break;

				// Cool2Level mirrors Heat2Level with the cooling stage in the first slot.
				case HeatCool.Cool2Level:
					enHeatMode = CoolMode;
					GetCoolParameters(m_enCoolParameters, m_bCustomProportionalCool, m_bCustomIntegralCool, out bProportionalHeat, out bIntegralHeat );
					bHysteresisHeat = HysteresisCool;
					if (HeatCoolModeLevel2 == HeatCoolModeLevel2.Switching)
						enCoolMode = HeatCoolMode.Switching2Point;
					else
						enCoolMode = HeatCoolMode.Continuous2Point;
					bHysteresisCool = HysteresisLevel2;
					break;
			}
			// Slot order is both modes, then proportional, integral and hysteresis for the first
			// slot, then the same three for the second; LoadFromImage reads them in this order.
			ctxt.WriteElementData( (byte)enHeatMode );
			ctxt.WriteElementData( (byte)enCoolMode );
			ctxt.WriteElementData( bProportionalHeat );
			ctxt.WriteElementData( bIntegralHeat );
			ctxt.WriteElementData( bHysteresisHeat );
			ctxt.WriteElementData( bProportionalCool );
			ctxt.WriteElementData( bIntegralCool );
			ctxt.WriteElementData( bHysteresisCool );

			// Setpoints are written in the order base, standby heat, standby cool, night heat,
			// night cool, frost, heat protection, dead zone, level gap, regardless of which of
			// them the scheme shows.
			ctxt.WriteElementData( NominalBase );
			ctxt.WriteElementData( NominalStandByHeat );
			ctxt.WriteElementData( NominalStandByCool );
			ctxt.WriteElementData( NominalNightHeat );
			ctxt.WriteElementData( NominalNightCool );
			ctxt.WriteElementData( FrostProtectionLevel );
			ctxt.WriteElementData( HeatProtectionLevel );
			ctxt.WriteElementData( DeadZoneHeatCool );
			ctxt.WriteElementData( LevelGap );

			ctxt.WriteElementData( (byte)ThermostatInputObjects );
			ctxt.WriteElementData( (byte)HeatCoolMapping );
			ctxt.WriteElementData( (byte)SwitchHeatCool );
			ctxt.WriteElementData( ComfortExtension );
			ctxt.WriteElementData( (byte)StartUpMode );

			ctxt.WriteElementData( ValveProtection );
			ctxt.WriteElementData( ValveOnTime );
			ctxt.WriteElementData( ExternalTempSensor );
			ctxt.WriteElementData( (byte)DeltaTempAutoSend );
			ctxt.WriteElementData( (byte)OffsetSign );
			ctxt.WriteElementData( TempOffset );
			ctxt.WriteElementData( (byte)TempCycleTime );

			ctxt.WriteElementData( (byte)ControlOutputCh1 );
			ctxt.WriteElementData( (byte)ControlOutputCh2 );
			ctxt.WriteElementData( ControlValueAutoSend );
			ctxt.WriteElementData( (byte)ControlValueCycleTime );
			ctxt.WriteElementData( (byte)OutputCycleTime );
			ctxt.WriteElementData( (byte)OutputFilter );
			ctxt.WriteElementData( OutputMinCh1 );
			ctxt.WriteElementData( OutputMaxCh1 );
			ctxt.WriteElementData( OutputMinCh2 );
			ctxt.WriteElementData( OutputMaxCh2 );

			ctxt.WriteElementData( NominalBaseReceive );
			ctxt.WriteElementData( NominalAdjust );
			ctxt.WriteElementData( NominalRiseHeatMax );
			ctxt.WriteElementData( NominalSinkHeatMax );
			ctxt.WriteElementData( NominalRiseCoolMax );
			ctxt.WriteElementData( NominalSinkCoolMax );
			ctxt.WriteElementData( (byte)StepSize );

			ctxt.WriteElementData( FanActive );
			ctxt.WriteElementData( (byte)FanAutomaticHeat );
			ctxt.WriteElementData( (byte)FanAutomaticCool );
			ctxt.WriteElementData( FanMinOutput );
			ctxt.WriteElementData( FanMaxOutput );
			ctxt.WriteElementData( FanLevelMinMed );
			ctxt.WriteElementData( FanLevelMedMax );
			ctxt.WriteElementData( FanHysteresis );
			ctxt.WriteElementData( AfterVentilation );

			ctxt.WriteElementData( (byte)WarmStartMode );
			ctxt.WriteElementData( WarmStartTemperature );
			ctxt.WriteElementData( WarmStartDelay );
			ctxt.WriteElementData( FanCyclicOn );
			ctxt.WriteElementData( FanCyclicOffTime );
			ctxt.WriteElementData( FanCyclicOnTime );

			ushort wStartCommIndex, wCommCount;
			// Only VisibleCommunicationObjects are written; the start index and count that come
			// back are stored next so LoadFromImage can find them.
			ctxt.CreateCommunicationObjects(VisibleCommunicationObjects,out wStartCommIndex,out wCommCount);

			ctxt.WriteElementData(wStartCommIndex);
			ctxt.WriteElementData(wCommCount);

			// The inner size is patched before the outer one, following the nesting of the two
			// headers.
			ctxt.PatchElementSize(wStartLenghtPosInner0);

			ctxt.PatchElementSize(wStartLenghtPos);
		}
		
		/// <summary>
		/// Reads the layout written by CreateImage. Most values go through the public setters, so
		/// range checks, PropertyChanged, association checks and undo transactions run whenever a
		/// loaded value differs from the current one; the presets and custom controller values are
		/// written to fields directly. HeatCool is set before the slots are routed, because the
		/// switch below reads it.
		/// </summary>
		public override void LoadFromImage( LoadImageContext ctxt )
		{
			Caption = ctxt.ReadElementDataTextRef();
			Visible = ctxt.ReadElementDataBool();
			// The page reference goes into the field directly rather than through PageID.
			m_clPageID = ctxt.ReadElementDataPageRef();
			// Reads and discards the reserved slot and the NoScroll flag that CreateImage writes.
			ctxt.ReadElementDataPageRef();
			ctxt.ReadElementDataBool();
			PasswordProtection = ctxt.ReadElementDataBool();
			PasswordUser = ctxt.ReadElementDataUserRef();

			LoadImageContext ctxt1 = ctxt.ReadElementHeader();
			Caption = ctxt1.ReadElementDataTextRef();
			// Images below version 0x0202 lack the two appearance bytes, so reading continues with
			// HeatCool and both properties keep their current values.
			if ( ctxt1.Version >= 0x0202 )
			{
				ShowRoomTemperature = (ShowRoomTemperature)ctxt1.ReadElementDataByte();
				HeatCoolModeDisplay = (HeatCoolModeDisplay)ctxt1.ReadElementDataByte();
			}
			// Set through the property, so the association check, both visibility refreshes and an
			// undo transaction run here too.
			HeatCool = (HeatCool)ctxt1.ReadElementDataByte();
			// Both slots are read in full before the switch, so the read position stays correct
			// whatever scheme is loaded.
			HeatCoolMode enHeatMode = (HeatCoolMode) ctxt1.ReadElementDataByte();
			HeatCoolMode enCoolMode = (HeatCoolMode) ctxt1.ReadElementDataByte();
			byte bProportionalHeat = ctxt1.ReadElementDataByte();
			byte bIntegralHeat = ctxt1.ReadElementDataByte();
			byte bHysteresisHeat = ctxt1.ReadElementDataByte();
			byte bProportionalCool = ctxt1.ReadElementDataByte();
			byte bIntegralCool = ctxt1.ReadElementDataByte();
			byte bHysteresisCool = ctxt1.ReadElementDataByte();
			switch( HeatCool )
			{
				case HeatCool.Heat:
					HeatMode = enHeatMode;
					// SetHeatParameters copies the raw pair into the custom fields every time and
					// returns the matching preset, or Custom when none fits. Example: 50 and 240
					// gives Floor; 45 and 120 gives Custom with 45 and 120 as the custom values.
					m_enHeatParameters = SetHeatParameters(bProportionalHeat, bIntegralHeat, out m_bCustomProportionalHeat, out m_bCustomIntegralHeat);
					HysteresisHeat = bHysteresisHeat;
					break;
				case HeatCool.Cool:
					// Cool-only data sits in the first slot, so it is routed to the cooling
					// properties.
					CoolMode = enHeatMode;
					m_enCoolParameters = SetCoolParameters(bProportionalHeat, bIntegralHeat, out m_bCustomProportionalCool, out m_bCustomIntegralCool);
					HysteresisCool = bHysteresisHeat;
					break;
				case HeatCool.HeatAndCool:
					HeatMode = enHeatMode;
					m_enHeatParameters = SetHeatParameters(bProportionalHeat, bIntegralHeat, out m_bCustomProportionalHeat, out m_bCustomIntegralHeat);
					HysteresisHeat = bHysteresisHeat;
					CoolMode = enCoolMode;
					m_enCoolParameters = SetCoolParameters(bProportionalCool, bIntegralCool, out m_bCustomProportionalCool, out m_bCustomIntegralCool);
					HysteresisCool = bHysteresisCool;
					break;
				case HeatCool.Heat2Level:
					HeatMode = enHeatMode;
					m_enHeatParameters = SetHeatParameters(bProportionalHeat, bIntegralHeat, out m_bCustomProportionalHeat, out m_bCustomIntegralHeat);
					HysteresisHeat = bHysteresisHeat;
					// The second slot's mode is reduced to two values: IsSwitching is true for
					// Switching2Point and SwitchingPI, and every other mode becomes Continuous.
					HeatCoolModeLevel2 = IsSwitching(enCoolMode) ? HeatCoolModeLevel2.Switching : HeatCoolModeLevel2.Continuous;
					HysteresisLevel2 = bHysteresisCool;
					break;
				case HeatCool.Cool2Level:
					CoolMode = enHeatMode;
					m_enCoolParameters = SetCoolParameters(bProportionalHeat, bIntegralHeat, out m_bCustomProportionalCool, out m_bCustomIntegralCool);
					HysteresisCool = bHysteresisHeat;
					HeatCoolModeLevel2 = IsSwitching(enCoolMode) ? HeatCoolModeLevel2.Switching : HeatCoolModeLevel2.Continuous;
					HysteresisLevel2 = bHysteresisCool;
					break;
			}

			// Setpoints pass through their setters, so out-of-range bytes in the image reach
			// ReportPropertyOutOfRange.
			NominalBase = ctxt1.ReadElementDataByte();
			NominalStandByHeat = ctxt1.ReadElementDataByte();
			NominalStandByCool = ctxt1.ReadElementDataByte();
			NominalNightHeat = ctxt1.ReadElementDataByte();
			NominalNightCool = ctxt1.ReadElementDataByte();
			FrostProtectionLevel = ctxt1.ReadElementDataByte();
			HeatProtectionLevel = ctxt1.ReadElementDataByte();
			DeadZoneHeatCool = ctxt1.ReadElementDataByte();
			LevelGap = ctxt1.ReadElementDataByte();

			// ThermostatInputObjects may ask about associations; HeatCoolMapping set to Common
			// forces SwitchHeatCool to Object before the stored SwitchHeatCool byte is read on the
			// next line.
			ThermostatInputObjects = (ThermostatInputObjects)ctxt1.ReadElementDataByte();
			HeatCoolMapping = (HeatCoolMapping)ctxt1.ReadElementDataByte();
			SwitchHeatCool = (SwitchHeatCool)ctxt1.ReadElementDataByte();
			ComfortExtension = ctxt1.ReadElementDataByte();
			StartUpMode = (StartUpMode)ctxt1.ReadElementDataByte();

			ValveProtection = ctxt1.ReadElementDataBool();
			ValveOnTime = ctxt1.ReadElementDataByte();
			// Like ThermostatInputObjects above, a change here runs an association check and an
			// undo transaction.
			ExternalTempSensor = ctxt1.ReadElementDataBool();
			DeltaTempAutoSend = (DeltaTempAutoSend)ctxt1.ReadElementDataByte();
			OffsetSign = (OffsetSign)ctxt1.ReadElementDataByte();
			TempOffset = ctxt1.ReadElementDataByte();
			TempCycleTime = (OutputCycleTime)ctxt1.ReadElementDataByte();

			ControlOutputCh1 = (InputOutputLogic)ctxt1.ReadElementDataByte();
			ControlOutputCh2 = (InputOutputLogic)ctxt1.ReadElementDataByte();
			ControlValueAutoSend = ctxt1.ReadElementDataByte();
			ControlValueCycleTime = (ControlValueCycleTime)ctxt1.ReadElementDataByte();
			OutputCycleTime = (OutputCycleTime)ctxt1.ReadElementDataByte();
			OutputFilter = (OutputFilter)ctxt1.ReadElementDataByte();
			OutputMinCh1 = ctxt1.ReadElementDataByte();
			OutputMaxCh1 = ctxt1.ReadElementDataByte();
			OutputMinCh2 = ctxt1.ReadElementDataByte();
			OutputMaxCh2 = ctxt1.ReadElementDataByte();

			NominalBaseReceive = ctxt1.ReadElementDataBool();
			NominalAdjust = ctxt1.ReadElementDataBool();
			NominalRiseHeatMax = ctxt1.ReadElementDataByte();
			NominalSinkHeatMax = ctxt1.ReadElementDataByte();
			NominalRiseCoolMax = ctxt1.ReadElementDataByte();
			NominalSinkCoolMax = ctxt1.ReadElementDataByte();
			StepSize = (StepSize)ctxt1.ReadElementDataByte();

			// FanActive is loaded before WarmStartMode, matching the write order in CreateImage.
			FanActive = ctxt1.ReadElementDataBool();
			FanAutomaticHeat = (FanAutomatic)ctxt1.ReadElementDataByte();
			FanAutomaticCool = (FanAutomatic)ctxt1.ReadElementDataByte();
			FanMinOutput = ctxt1.ReadElementDataByte();
			FanMaxOutput = ctxt1.ReadElementDataByte();
			FanLevelMinMed = ctxt1.ReadElementDataByte();
			FanLevelMedMax = ctxt1.ReadElementDataByte();
			FanHysteresis = ctxt1.ReadElementDataByte();
			AfterVentilation = ctxt1.ReadElementDataByte();

			WarmStartMode = (WarmStartMode)ctxt1.ReadElementDataByte();
			WarmStartTemperature = ctxt1.ReadElementDataByte();
			WarmStartDelay = ctxt1.ReadElementDataByte();
			FanCyclicOn = ctxt1.ReadElementDataBool();
			FanCyclicOffTime = ctxt1.ReadElementDataByte();
			FanCyclicOnTime = ctxt1.ReadElementDataByte();
			
			// The trailing start index and count locate this page's communication objects, read
			// into VisibleCommunicationObjects after all settings that decide their visibility.
			ushort wStartCommIndex = ctxt1.ReadElementDataWord();
			ushort wCommCount = ctxt1.ReadElementDataWord();
			ctxt1.ReadCommunicationObjects( VisibleCommunicationObjects, wStartCommIndex, wCommCount );
		}
#endregion


		// internal

		private static bool IsSwitching(HeatCoolMode enMode)
		{
			// Switching covers both the two-point and the PI switching mode.
			return (enMode == HeatCoolMode.Switching2Point || enMode == HeatCoolMode.SwitchingPI);
		}

		private static bool IsContinuous(HeatCoolMode enMode)
		{
			// Continuous covers both the two-point and the PI continuous mode.
			return (enMode == HeatCoolMode.Continuous2Point || enMode == HeatCoolMode.ContinuousPI);
		}

		private static bool Is2Point(HeatCoolMode enMode)
		{
			// Two-point modes are the ones shown with a hysteresis value instead of presets.
			return enMode == HeatCoolMode.Continuous2Point || enMode == HeatCoolMode.Switching2Point;
		}

		private static bool IsPI(HeatCoolMode enMode)
		{
			// The mode whose underlying value is zero counts as PI, as does SwitchingPI.
			return enMode==0 || enMode == HeatCoolMode.SwitchingPI;
		}

		private static bool IsSwitching(HeatCoolModeLevel2 enMode)
		{
			// Level-2 overload: only the Switching value counts.
			return (enMode == HeatCoolModeLevel2.Switching);
		}

		private static bool IsContinuous(HeatCoolModeLevel2 enMode)
		{
			// Level-2 overload: only the Continuous value counts.
			return (enMode == HeatCoolModeLevel2.Continuous);
		}

		private static bool IsCh1Heat(HeatCool enHeatCool)
		{
			// Channel 1 carries heating in Heat, Heat2Level and HeatAndCool.
			return (enHeatCool == HeatCool.Heat || enHeatCool == HeatCool.Heat2Level ||
					enHeatCool == HeatCool.HeatAndCool);
		}

		private static bool IsCh2Heat(HeatCool enHeatCool)
		{
			// Channel 2 carries heating only in Heat2Level.
			return (enHeatCool == HeatCool.Heat2Level);
		}

		private static bool IsHeat(HeatCool enHeatCool)
		{
			// True for Heat, Heat2Level and HeatAndCool; false for Cool and Cool2Level.
			return IsCh1Heat(enHeatCool) || IsCh2Heat(enHeatCool);
		}

		private static bool IsCh1Cool(HeatCool enHeatCool)
		{
			// Channel 1 carries cooling in Cool and Cool2Level.
			return (enHeatCool == HeatCool.Cool || enHeatCool == HeatCool.Cool2Level);
		}

		private static bool IsCh2Cool(HeatCool enHeatCool)
		{
			// Channel 2 carries cooling in HeatAndCool and Cool2Level.
			return (enHeatCool == HeatCool.HeatAndCool || enHeatCool == HeatCool.Cool2Level);
		}

		private static bool IsCool(HeatCool enHeatCool)
		{
			// True for Cool, Cool2Level and HeatAndCool; false for Heat and Heat2Level.
			return IsCh1Cool(enHeatCool) || IsCh2Cool(enHeatCool);
		}

		/// <summary>
		/// Returns the proportional and integral pair for a heating preset: WarmWater 50/150, Floor
		/// 50/240, Electric 40/100, FanCoil and SplitUnit 40/90. Custom, and any value not listed,
		/// takes the default branch and returns the custom values passed in.
		/// </summary>
		private void GetHeatParameters(HeatParameters enHeatParameters, byte bCustomProportionalHeat, byte bCustomIntegralHeat, out byte bProportional, out byte bIntegral)
		{
			switch (enHeatParameters)
			{
				case HeatParameters.WarmWater:
					bProportional = 50; bIntegral = 150;
					break;
				case HeatParameters.Floor:
					bProportional = 50; bIntegral = 240;
					break;
				case HeatParameters.Electric:
					bProportional = 40; bIntegral = 100;
					break;
				case HeatParameters.FanCoil:
					bProportional = 40; bIntegral = 90;
					break;
				// SplitUnit has the same pair as FanCoil, so SetHeatParameters maps it back to
				// FanCoil after a load.
				case HeatParameters.SplitUnit:
					bProportional = 40; bIntegral = 90;
					break;
				default: // Custom
					bProportional = bCustomProportionalHeat; 
					bIntegral = bCustomIntegralHeat;
					break;
			}
		}

		/// <summary>
		/// Inverse of GetHeatParameters, used by LoadFromImage: copies the pair into the custom
		/// outputs unconditionally, then tests the presets in order and returns the first match,
		/// otherwise Custom. Example: 40 and 100 gives Electric, and the custom fields then also
		/// hold 40 and 100.
		/// </summary>
		private HeatParameters SetHeatParameters(byte bProportional, byte bIntegral, out byte bCustomProportionalHeat, out byte bCustomIntegralHeat)
		{
			bCustomProportionalHeat = bProportional;
			bCustomIntegralHeat = bIntegral;
			if (bProportional == 50 && bIntegral == 150) return HeatParameters.WarmWater;
			if (bProportional == 50 && bIntegral == 240) return HeatParameters.Floor;
			if (bProportional == 40 && bIntegral == 100) return HeatParameters.Electric;
			if (bProportional == 40 && bIntegral == 90) return HeatParameters.FanCoil;
			return HeatParameters.Custom;
		}


		/// <summary>
		/// Returns the pair for a cooling preset: Ceiling 50/240, FanCoil and SplitUnit 40/90;
		/// Custom and unlisted values return the custom values passed in.
		/// </summary>
		private void GetCoolParameters(CoolParameters enCoolParameters, byte bCustomProportionalCool, byte bCustomIntegralCool, out byte bProportional, out byte bIntegral)
		{
			switch (enCoolParameters)
			{
				case CoolParameters.Ceiling:
					bProportional = 50; bIntegral = 240;
					break;
				case CoolParameters.FanCoil:
					bProportional = 40; bIntegral = 90;
					break;
				case CoolParameters.SplitUnit:
					bProportional = 40; bIntegral = 90;
					break;
				default: // Custom
					bProportional = bCustomProportionalCool; 
					bIntegral = bCustomIntegralCool;
					break;
			}
		}

		/// <summary>
		/// Inverse of GetCoolParameters: copies the pair into the custom outputs, returns Ceiling
		/// for 50/240, FanCoil for 40/90 (so SplitUnit reloads as FanCoil), otherwise Custom.
		/// </summary>
		private CoolParameters SetCoolParameters(byte bProportional, byte bIntegral, out byte bCustomProportionalCool, out byte bCustomIntegralCool)
		{
			bCustomProportionalCool = bProportional;
			bCustomIntegralCool = bIntegral;
			if (bProportional == 50 && bIntegral == 240) return CoolParameters.Ceiling;
			if (bProportional == 40 && bIntegral == 90) return CoolParameters.FanCoil;
			return CoolParameters.Custom;
		}


#region serialization

		/// <summary>
		/// Deserialisation constructor for the Serializable attribute; it reads nothing itself, so
		/// whatever is restored comes from the base constructor.
		/// </summary>
		protected Thermostat( SerializationInfo clInfo, StreamingContext clContext )
			: base ( clInfo, clContext )
		{
		}
#endregion
	}
}
