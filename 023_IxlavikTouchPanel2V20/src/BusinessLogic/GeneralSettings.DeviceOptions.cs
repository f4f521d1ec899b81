/*
 * Holds the device-wide option values of GeneralSettings. Each value lives in a private field
 * behind a property whose attributes give its display order, localized caption key with category,
 * default value and, for some, an allowed range. Every setter compares the new value with the
 * stored one and does nothing when they match; otherwise, unless the user cancels, it keeps the
 * old value, stores the new one and passes both to PropertyChanged. Every setter that calls
 * PropertyVisibilityChanged or CommunicationObjectVisibilityChanged on this object does so inside
 * an undo transaction opened by StartUndoTransaction and closed by EndUndoTransaction. Several
 * setters first call CheckOkToDeleteAssociations, and the KNX time master flag and scene concept
 * also change the external communication objects or the sibling timers and scene module.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
  /// <summary>
  /// Class GeneralSettings contains all the settings for the device TouchPanel/UniPanel which is 
  /// displayed in the tab pages "Display","Signal","Date/Time",... .
  /// </summary>
  public partial class GeneralSettings : Element
  {
    #region [  Properties  ]

    //********************************************************
    //* 
    //* Group PropCategory_Display
    //* 
    //********************************************************

    /// <summary>
    /// Gets or sets the brightness value for an active button in percent of max. brightness.
    /// </summary>
    /// <value>Range is 20..100</value>
    [DisplayOrder(401)]
    [LocalizedText("ElementGeneralSettings_BrightnessActive", "4|PropCategory_Display")]
    [DefaultValueAttribute((byte)80)]
    [Range(20, 100)]
    public byte BrightnessActive
    {
      get
      {
        return m_bBrightnessActive;
      }
      set
      {
        // The range check runs before the equality test, so an out-of-range value is passed to
        // ReportPropertyOutOfRange even when it equals the stored one. For example 10 and 101 are
        // reported, while 20 and 100 are not. A byte cannot be negative, so the two bounds of the
        // Range(20, 100) attribute are the only checks needed.
        if (value < 20 || value > 100)  ReportPropertyOutOfRange("BrightnessActive", value);
        // Only a real change goes past this test, so assigning the current value again raises no
        // PropertyChanged call.
        if (value != m_bBrightnessActive)
        {
          // The old value is captured before the field is overwritten because PropertyChanged
          // receives both the previous and the new value.
          Byte oldValue = m_bBrightnessActive;
          m_bBrightnessActive = value;
          PropertyChanged("BrightnessActive", oldValue, m_bBrightnessActive);
        }
      }
    }

    /// <summary>
    /// Gets or sets the stand-by mode for display and buttons.
    /// </summary>
    [DisplayOrder(402)]
    [LocalizedText("ElementGeneralSettings_StandByMode", "4|PropCategory_Display")]
    [DefaultValue(StandByMode.DisplayOff)]
    [AffectsPropertyVisibility]
    public StandByMode StandByMode
    {
      get
      {
        return m_enStandByMode;
      }
      set
      {
        // Assigning the mode that is already stored skips both the confirmation dialog and the
        // undo transaction.
        if (value != m_enStandByMode)
        {
          // The && short-circuits, so CheckPasswordProtection is called only when the new mode is
          // NoStandBy, and the dialog appears only if it also returns true; every other target
          // mode is applied without asking.
          if (value == StandByMode.NoStandBy && CheckPasswordProtection())
            {
              if (MessageBox.Show(ResFactory.ResourceManager.GetString("Message_StandByWarning"),
                ResFactory.ResourceManager.GetString("Message_UserWarning"), MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.Cancel)
              {
                // Cancel returns before StartUndoTransaction is called, so no transaction is left
                // open and the stored mode, notifications and visibility all stay as they were.
                return;
              }
            }
          // The change notification and the visibility refresh below both run inside the unit
          // returned here, and the unit is closed on both the success and the failure path.
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            StandByMode oldValue = m_enStandByMode;
            m_enStandByMode = value;
            PropertyChanged("StandByMode", oldValue, m_enStandByMode);
            // PropertyVisibilityChanged is called after the field is written, so anything it reads
            // from this object already sees the new mode.
            PropertyVisibilityChanged();            
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            // On any exception the unit is ended with false and the same exception is rethrown, so
            // the caller still sees the failure; this catch block does not itself reset the field.
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the stand-by timeout.
    /// </summary>
    [DisplayOrder(403)]
    [LocalizedText(">ElementGeneralSettings_StandByTimeout", "4|PropCategory_Display")]
    [DefaultValue(StandByTimeout.After5Minutes)]
    public StandByTimeout StandByTimeout
    {
      get
      {
        return m_enStandByTimeout;
      }
      set
      {
        // Unlike StandByMode, this setter opens no undo transaction and raises no visibility
        // refresh; it only replaces the enum value and notifies.
        if (value != m_enStandByTimeout)
        {
          StandByTimeout oldValue = m_enStandByTimeout;
          m_enStandByTimeout = value;
          PropertyChanged("StandByTimeout", oldValue, m_enStandByTimeout);              
        }
      }
    }

    /// <summary>
    /// Gets or sets the brightness value for stand-by mode in percent of max. brightness.
    /// </summary>
    /// <value>Range is 0..100</value>
    [DisplayOrder(404)]
    [LocalizedText(">ElementGeneralSettings_BrightnessStandBy", "4|PropCategory_Display")]
    [DefaultValue((byte)50)]
    [Range(0,100)]
    public byte BrightnessStandBy
    {
      get
      {
        return m_bBrightnessStandBy;
      }
      set
      {
        // Only the upper bound is checked because the minimum of Range(0,100) is the smallest byte
        // value: 0 through 100 pass, 101 through 255 are reported.
        if (value > 100)  ReportPropertyOutOfRange("BrightnessStandBy", value);
        if (value != m_bBrightnessStandBy)
        {
          Byte oldValue = m_bBrightnessStandBy;
          m_bBrightnessStandBy = value;
          PropertyChanged("BrightnessStandBy", oldValue, m_bBrightnessStandBy);
        }
      }
    }

    /// <summary>
    /// Gets or sets the image number of the stand-by picture.
    /// </summary>
    [DisplayOrder(405)]
    [LocalizedText(">ElementGeneralSettings_StandByPicture", "4|PropCategory_Display")]
    public SlideshowImgRef StandByPicture
    {
      get
      {
        return m_clStandByPicture;
      }
      set
      {
        // The != operator is used on SlideshowImgRef; unless that type overloads it, this is a
        // reference comparison, so a different object that names the same image still counts as a
        // change.
        if (value != m_clStandByPicture)
        {
          SlideshowImgRef oldValue = m_clStandByPicture;
          m_clStandByPicture = value;          
          PropertyChanged("StandByPicture", oldValue, m_clStandByPicture);
        }
      }
    }


    /// <summary>
    /// Gets or sets the time in seconds between the change of two pictures in the stand-by slideshow.
    /// </summary>
    [DisplayOrder(406)]
    [LocalizedText(">ElementGeneralSettings_StandByPictureChangeDelay", "4|PropCategory_Display")]
    [DefaultValue((byte)3)]
    public byte StandByPictureChangeDelay
    {
      get
      {
        return m_bStandByPictureChangeDelay;
      }
      set
      {
        // No range check is applied here, so any byte from 0 to 255 is stored as the delay in
        // seconds.
        if (value != m_bStandByPictureChangeDelay)
        {
          Byte oldValue = m_bStandByPictureChangeDelay;
          m_bStandByPictureChangeDelay = value;
          PropertyChanged("StandByPictureChangeDelay", oldValue, m_bStandByPictureChangeDelay);
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the wake-up function is enabled.
    /// </summary>
    [DisplayOrder(410)]
    [LocalizedText("ElementGeneralSettings_WakeUp", "4|PropCategory_Display")]
    [DefaultValue(false)]	
    [AffectsPropertyVisibility]
    [AffectsCommunicationObjectVisibility]
    public bool WakeUp
    {
      get
      {
        return m_boWakeUp;
      }
      set
      {
        if (value != m_boWakeUp)
        {
          // The association check, the field update and both visibility refreshes all run inside
          // this one unit.
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            // CheckOkToDeleteAssociations receives the property name and the new value before
            // anything is written; if it throws, the catch ends the unit with false and the flag
            // keeps its old value.
            CheckOkToDeleteAssociations("WakeUp", value);            
            bool oldValue = m_boWakeUp;
            m_boWakeUp = value;
            PropertyChanged("WakeUp", oldValue, m_boWakeUp);
            // Both refreshes follow PropertyChanged, properties first and communication objects
            // second, matching the two Affects attributes on this property; each is raised once
            // per actual change.
            PropertyVisibilityChanged();
            CommunicationObjectVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the wake-up function is lockable.
    /// </summary>
    [DisplayOrder(411)]
    [LocalizedText(">ElementGeneralSettings_WakeUpLockable", "4|PropCategory_Display")]
    [DefaultValue(false)]	
    [AffectsPropertyVisibility]
    [AffectsCommunicationObjectVisibility]
    public bool WakeUpLockable
    {
      get
      {
        return m_boWakeUpLockable;
      }
      set
      {
        if (value != m_boWakeUpLockable)
        {
          // Follows the same order as WakeUp: association check, field update, change
          // notification, both visibility refreshes, then the unit is closed with true.
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            CheckOkToDeleteAssociations("WakeUpLockable", value);            
            bool oldValue = m_boWakeUpLockable;
            m_boWakeUpLockable = value;
            PropertyChanged("WakeUpLockable", oldValue, m_boWakeUpLockable);
            PropertyVisibilityChanged();
            CommunicationObjectVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }


    /// <summary>
    /// Gets or sets the presence function (see enum Presence for more details).
    /// </summary>
    /// <value>Possible values are: Inactive, OnView, OnButton, OnViewAndButton</value>
    [DisplayOrder(420)]
    [LocalizedText("ElementGeneralSettings_Presence", "4|PropCategory_Display")]
    [DefaultValue(Presence.Inactive)]
    [AffectsPropertyVisibility]	
    [AffectsCommunicationObjectVisibility]
    public Presence Presence
    {
      get
      {
        return m_enPresence;
      }
      set
      {
        if (value != m_enPresence)
        {
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            // Any switch among Inactive, OnView, OnButton and OnViewAndButton passes through the
            // association check first, so if the check throws on a move such as OnViewAndButton to
            // Inactive, the stored value does not change.
            CheckOkToDeleteAssociations("Presence", value);            
            Presence oldValue = m_enPresence;
            m_enPresence = value;
            PropertyChanged("Presence", oldValue, m_enPresence);            
            PropertyVisibilityChanged();
            CommunicationObjectVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the Presence function is lockable.
    /// </summary>
    /// <example>
    /// true if the presence function is lockable, otherwise false.
    /// </example>
    [DisplayOrder(421)]
    [LocalizedText(">ElementGeneralSettings_PresenceLockable", "4|PropCategory_Display")]
    [DefaultValue(false)]	
    [AffectsPropertyVisibility]
    [AffectsCommunicationObjectVisibility]
    public bool PresenceLockable
    {
      get
      {
        return m_boPresenceLockable;
      }
      set
      {
        if (value != m_boPresenceLockable)
        {
          // Same transaction pattern as Presence, applied to the lockable flag.
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            CheckOkToDeleteAssociations("PresenceLockable", value);            
            bool oldValue = m_boPresenceLockable;
            m_boPresenceLockable = value;
            PropertyChanged("PresenceLockable", oldValue, m_boPresenceLockable);
            PropertyVisibilityChanged();
            CommunicationObjectVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the display stand by mode (see enum DisplayStandByOff for more details)
    /// </summary>
    [DisplayOrder(430)]
    [LocalizedText("ElementGeneralSettings_DisplayStandByMode", "4|PropCategory_Display")]
    [DefaultValue(DisplayStandByOff.None)]	
    [AffectsCommunicationObjectVisibility]
    public DisplayStandByOff DisplayStandByMode
    {
      get
      {
        return m_enDisplayStandByMode;
      }
      set
      {
        if (value != m_enDisplayStandByMode)
        {
          // This setter raises only CommunicationObjectVisibilityChanged, in line with its single
          // AffectsCommunicationObjectVisibility attribute; the visible property set is not
          // refreshed.
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            CheckOkToDeleteAssociations("DisplayStandByMode", value);            
            DisplayStandByOff oldValue = m_enDisplayStandByMode;
            m_enDisplayStandByMode = value;
            PropertyChanged("DisplayStandByMode", oldValue, m_enDisplayStandByMode);            
            CommunicationObjectVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the night reduction function. 
    /// </summary>
    /// <value>Possible values are: None, FirstParameter, SecondParameter, ThirdParameter, FourthParameter, EIB</value>
    [DisplayOrder(440)]
    [LocalizedText("ElementGeneralSettings_NightReduction", "4|PropCategory_Display")]
    [DefaultValue(NightReduction.None)]
    [AffectsPropertyVisibility]	
    [AffectsCommunicationObjectVisibility]
    public NightReduction NightReduction
    {
      get
      {
        return m_enNightReduction;
      }
      set
      {
        if (value != m_enNightReduction)
        {
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            // A change of source, for example from None to EIB, runs the association check before
            // the field is written and then raises both visibility refreshes.
            CheckOkToDeleteAssociations("NightReduction", value);            
            NightReduction oldValue = m_enNightReduction;
            m_enNightReduction = value;
            PropertyChanged("NightReduction", oldValue, m_enNightReduction);
            PropertyVisibilityChanged();
            CommunicationObjectVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }


    /// <summary>
    /// Gets or sets the brightness value during night reduction in percent of max. brightness.
    /// </summary>
    /// <value>Range is 20..100</value>
    [DisplayOrder(442)]
    [LocalizedText("ElementGeneralSettings_BrightnessNightReduction", "4|PropCategory_Display")]
    [DefaultValue((byte)50)]
    [Range(20, 100)]
    public byte BrightnessNightReduction
    {
      get
      {
        return m_bBrightnessNightReduction;
      }
      set
      {
        // Same 20..100 check as BrightnessActive: 15 is reported, 50 is not.
        if (value < 20 || value > 100)  ReportPropertyOutOfRange("BrightnessNightReduction", value);
        if (value != m_bBrightnessNightReduction)
        {
          Byte oldValue = m_bBrightnessNightReduction;
          m_bBrightnessNightReduction = value;
          PropertyChanged("BrightnessNightReduction", oldValue, m_bBrightnessNightReduction);
        }
      }
    }


    //********************************************************
    //* 
    //* Group PropCategory_Signal
    //* 
    //********************************************************
    
    /// <summary>
    /// Gets or sets a value indicating whether there should be a audible signal on a button press.
    /// </summary>
    /// <example>
    /// True if button feedback is on, otherwise false.
    /// </example>
    [DisplayOrder(500)]
    [LocalizedText("ElementGeneralSettings_ButtonFeedback", "5|PropCategory_Signal")]
    [AffectsPropertyVisibility]
    [DefaultValue(false)]
    public bool ButtonFeedback
    {
      get
      {
        return m_boButtonFeedback;
      }
      set
      {
        // Object.Equals boxes both booleans and compares their values, so this test has the same
        // result as value != m_boButtonFeedback.
        if (!Object.Equals(value, m_boButtonFeedback))
        {
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            bool oldValue = m_boButtonFeedback;
            m_boButtonFeedback = value;
            PropertyChanged("ButtonFeedback", oldValue, m_boButtonFeedback);
            // Only property visibility is refreshed here; the property has no communication-object
            // attribute and runs no association check.
            PropertyVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the volume of the button feedback signal.
    /// </summary>
    [DisplayOrder(501)]
    [LocalizedText(">ElementGeneralSettings_ButtonFeedbackVolume", "5|PropCategory_Signal")]
    [DefaultValue(Volume.Volume40)]
    public Volume ButtonFeedbackVolume
    {
      get
      {
        return m_enButtonFeedbackVolume;
      }
      set
      {
        // Plain store-and-notify setter with no transaction or refresh, like the other Date/Time
        // enum and flag settings below.
        if (!Object.Equals(value, m_enButtonFeedbackVolume))
        {
          Volume oldValue = m_enButtonFeedbackVolume;
          m_enButtonFeedbackVolume = value;
          PropertyChanged("ButtonFeedbackVolume", oldValue, m_enButtonFeedbackVolume);
        }
      }
    }


    //********************************************************
    //* 
    //* Group PropCategory_DateTime
    //* 
    //********************************************************
        
    /// <summary>
    /// Gets or sets the way time, date or both should be shown (see enum ClockViewMode for more details).
    /// </summary>
    [DisplayOrder(600)]
    [LocalizedText("ElementGeneralSettings_ClockViewMode", "6|PropCategory_DateTime")]
    [DefaultValue(ClockViewMode.TimeOnly)]
    public ClockViewMode ClockViewMode
    {
      get
      {
        return m_enClockViewMode;
      }
      set
      {
        // Any ClockViewMode value is stored as given; no value is rejected.
        if (!Object.Equals(value, m_enClockViewMode))
        {
          ClockViewMode oldValue = m_enClockViewMode;
          m_enClockViewMode = value;
          PropertyChanged("ClockViewMode", oldValue, m_enClockViewMode);
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the date/time adjustment should automatically switch between summer and winter time.
    /// </summary>
    /// <example>
    /// True if the summer/winter adjustment should be automatically adjusted,  otherwise  false
    /// </example>
    [DisplayOrder(601)]
    [LocalizedText("ElementGeneralSettings_AutomaticSummerWinterAdjust", "6|PropCategory_DateTime")]
    [DefaultValue(true)]
    public bool AutomaticSummerWinterAdjust
    {
      get
      {
        return m_boAutomaticSummerWinterAdjust;
      }
      set
      {
        // The default is true, unlike the other boolean options in this file, which default to
        // false.
        if (!Object.Equals(value, m_boAutomaticSummerWinterAdjust))
        {
          bool oldValue = m_boAutomaticSummerWinterAdjust;
          m_boAutomaticSummerWinterAdjust = value;
          PropertyChanged("AutomaticSummerWinterAdjust", oldValue, m_boAutomaticSummerWinterAdjust);
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is time synchronisation enabled.
    /// </summary>
    /// <example>
    /// true if time synchronisation is enabled, otherwise false.
    /// </example>
    [DisplayOrder(602)]
    [LocalizedText("ElementGeneralSettings_TimeSynchronisation", "6|PropCategory_DateTime")]
    [DefaultValue(false)]
    public bool TimeSynchronisation
    {
      get
      {
        return m_boTimeSynchronisation;
      }
      set
      {
        // Changing this flag only notifies; it does not touch the external communication objects
        // that KNXTimeMaster rewrites.
        if (!Object.Equals(value, m_boTimeSynchronisation))
        {
          bool oldValue = m_boTimeSynchronisation;
          m_boTimeSynchronisation = value;
          PropertyChanged("TimeSynchronisation", oldValue, m_boTimeSynchronisation);
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is knx time master.
    /// </summary>
    /// <example>
    /// true if this instance is the knx time master, otherwise false.
    /// </example>
    [DisplayOrder(603)]
    [LocalizedText("ElementGeneralSettings_KNXTimeMaster", "6|PropCategory_DateTime")]
    [DefaultValue(false)]
    [AffectsPropertyVisibility]
    public bool KNXTimeMaster
    {
      get
      {
        return m_boKNXTimeMaster;
      }
      set
      {
        if (!Object.Equals(value, m_boKNXTimeMaster))
        {
          // The unit covers both the flag change and the rewrite of the two external communication
          // objects below.
          ParentUndoUnit undoUnit = StartUndoTransaction(false);

          try
          {
            bool oldValue = m_boKNXTimeMaster;
            m_boKNXTimeMaster = value;
            PropertyChanged("KNXTimeMaster", oldValue, m_boKNXTimeMaster);

            //update the write enabled property, depending on the knx time master 
            for (int i = 0; i < 2; i++)
            {
              // Only indexes 0 and 1 are rewritten, so ExternalCommunicationObjects must hold at
              // least two entries. The chained assignment writes the same value into
              // m_boDefaultWriteEnabled and WriteEnabled: with KNXTimeMaster true both become
              // false.
              ExternalCommunicationObjects[i].WriteEnabled = ExternalCommunicationObjects[i].m_boDefaultWriteEnabled = !m_boKNXTimeMaster;
              // Transmission follows the flag directly, the opposite of writing: master true gives
              // TransmissionEnabled true and WriteEnabled false, master false gives the reverse.
              ExternalCommunicationObjects[i].TransmissionEnabled = ExternalCommunicationObjects[i].m_boDefaultTransmissionEnabled = m_boKNXTimeMaster;
              // DisplayFunction is reset to DefaultInternalDisplayFunction on every toggle, so any
              // display function chosen earlier for these two objects is replaced.
              ExternalCommunicationObjects[i].DisplayFunction = ExternalCommunicationObjects[i].DefaultInternalDisplayFunction;
            }

            // Reached only after all three assignments succeeded for both objects; an exception in
            // either goes to the catch, which ends the unit with false.
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }
 
    /// <summary>
    /// Gets or sets the way how to automatically send the date and time.
    /// </summary>
    /// <value>Possible values are: NoTelegram, HalfAnHour, Hourly, OncePerDay, Manual</value>
    [DisplayOrder(604)]
    [LocalizedText(">ElementGeneralSettings_TimeDateAutoSend", "6|PropCategory_DateTime")]
    [DefaultValue(TimeDateAutoSend.OncePerDay)]
    public TimeDateAutoSend TimeDateAutoSend
    {
      get
      {
        return m_enTimeDateAutoSend;
      }
      set
      {
        // The default OncePerDay comes from the attribute; the setter itself applies no dependency
        // on TimeSynchronisation or KNXTimeMaster.
        if (!Object.Equals(value, m_enTimeDateAutoSend))
        {
          TimeDateAutoSend oldValue = m_enTimeDateAutoSend;
          m_enTimeDateAutoSend = value;
          PropertyChanged("TimeDateAutoSend", oldValue, m_enTimeDateAutoSend);
        }
      }
    }


    //********************************************************
    //* 
    //* Group PropCategory_Buttons
    //* 
    //********************************************************
        
    /// <summary>
    /// Gets or sets the scene concept (see enum ScenePhilosophy for more details)
    /// </summary>
    /// <value>Possible values are: NewConcept, TraditionalKNX</value>
    [DisplayOrder(700)]
    [LocalizedText("ElementGeneralSettings_ScenePhilosophy", "7|PropCategory_Buttons")]
    [DefaultValue(ScenePhilosophy.NewConcept)]	
    [AffectsCommunicationObjectVisibility]
    public ScenePhilosophy ScenePhilosophy
    {
      get
      {
        return m_enScenePhilosophy;
      }
      set
      {
        if (value != m_enScenePhilosophy)
        {
          // Here the association check runs outside any undo transaction and before the field is
          // written; if it throws, the exception leaves the setter with the value unchanged.
          CheckOkToDeleteAssociations("ScenePhilosophy", value);          
          ScenePhilosophy oldValue = m_enScenePhilosophy;
          m_enScenePhilosophy = value;
          PropertyChanged("ScenePhilosophy", oldValue, m_enScenePhilosophy);
          // The explicit cast lets a null parent through as null; any non-null parent has to be a
          // NonVisualFunctionsPage for the cast to succeed.
          NonVisualFunctionsPage functionsPage = (NonVisualFunctionsPage)this.Parent;
          if (functionsPage != null)  // Could be null in some test environments
          {
            // Only Timer children are inspected, and within each only its TimerChannel children
            // are checked.
            foreach (Element elem in functionsPage.Children)
            {
              if (elem is Timer)
              {
                foreach (Element chan in elem.Children)
                {
                  // The refresh runs once per matching channel, so a timer with two Scene channels
                  // calls CommunicationObjectVisibilityChanged twice, and a timer without Scene
                  // channels is not refreshed.
                  if (chan is TimerChannel && ((TimerChannel)chan).Function == TimeChannelFunc.Scene)
                    elem.CommunicationObjectVisibilityChanged();
                }
              }
            }
            // Children is indexed by type to fetch the SceneModule; a null result means the page
            // has none and nothing is deleted.
            SceneModule currentModule = (SceneModule)functionsPage.Children[typeof(SceneModule)];
            // An existing scene module is deleted on every concept change, in either direction
            // between NewConcept and TraditionalKNX, after the timers have been refreshed.
            if (currentModule != null)
              functionsPage.DeleteChild(currentModule);
          }
        }
      }
    }

    /// <summary>
    /// Plain enum setting with EIB as its default; it opens no undo transaction and raises no
    /// refresh, only PropertyChanged on a real change.
    /// </summary>
    [DisplayOrder(710)]
    [LocalizedText("ElementGeneralSettings_ShutterPhilosophy", "7|PropCategory_Buttons")]
    [DefaultValue(ShutterPhilosophy.EIB)]
    public ShutterPhilosophy ShutterPhilosophy
    {
      get
      {
        return m_enShutterPhilosophy;
      }
      set
      {
        if (value != m_enShutterPhilosophy)
        {
          ShutterPhilosophy oldValue = m_enShutterPhilosophy;
          m_enShutterPhilosophy = value;
          PropertyChanged("ShutterPhilosophy", oldValue, m_enShutterPhilosophy);
        }
      }
    }

    /// <summary>
    /// Default On; stores the left-button function and notifies only when the value differs.
    /// </summary>
    [DisplayOrder(720)]
    [LocalizedText("ElementGeneralSettings_ButtonFunctionLeft", "7|PropCategory_Buttons")]
    [DefaultValue(ButtonFunctionLeft.On)]
    public ButtonFunctionLeft ButtonFunctionLeft
    {
      get
      {
        return m_enButtonFunctionLeft;
      }
      set
      {
        if (value != m_enButtonFunctionLeft)
        {
          ButtonFunctionLeft oldValue = m_enButtonFunctionLeft;
          m_enButtonFunctionLeft = value;
          PropertyChanged("ButtonFunctionLeft", oldValue, m_enButtonFunctionLeft);
        }
      }
    }

    /// <summary>
    /// Default DownThenRight; same store-and-notify pattern with no transaction.
    /// </summary>
    [DisplayOrder(730)]
    [LocalizedText("ElementGeneralSettings_ButtonOrder", "7|PropCategory_Buttons")]
    [DefaultValue(ButtonOrder.DownThenRight)]
    public ButtonOrder ButtonOrder
    {
      get
      {
        return m_enButtonOrder;
      }
      set
      {
        if (value != m_enButtonOrder)
        {
          ButtonOrder oldValue = m_enButtonOrder;
          m_enButtonOrder = value;
          PropertyChanged("ButtonOrder", oldValue, m_enButtonOrder);
        }
      }
    }


    //********************************************************
    //* 
    //* Group PropCategory_CaptionPasswordProtection
    //* 
    //********************************************************

    [DisplayOrder(800)]
    [LocalizedText("ElementGeneralSettings_PasswordProtectionSystemAll", "8|PropCategory_CaptionPasswordProtection")]
    [AffectsPropertyVisibility]
    [DefaultValue(false)]
    public bool PasswordProtectionSystemAll
    {
      get
      {
        return m_boPasswordProtectionSystemAll;
      }
      set
      {
        // This flag and the other PasswordProtection flags below share one pattern: a real change
        // is notified and followed by PropertyVisibilityChanged inside an undo transaction, with
        // no association check.
        if (!Object.Equals(value, m_boPasswordProtectionSystemAll))
        {
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            bool oldValue = m_boPasswordProtectionSystemAll;
            m_boPasswordProtectionSystemAll = value;
            PropertyChanged("PasswordProtectionSystemAll", oldValue, m_boPasswordProtectionSystemAll);
            PropertyVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// No DefaultValue attribute is declared; the getter supplies a default user instead.
    /// </summary>
    [DisplayOrder(801)]
    [LocalizedText(">ElementGeneralSettings_PasswordUserSystemAll", "8|PropCategory_CaptionPasswordProtection")]
    public UserRef PasswordUserSystemAll
    {
      get
      {
        // A null or empty reference is replaced with new UserRef(0) and kept in the field, so the
        // getter never returns null; this replacement raises no PropertyChanged.
        if (m_clPasswordUserSystemAll == null || m_clPasswordUserSystemAll.IsEmpty)
        {
          m_clPasswordUserSystemAll = new UserRef(0);
        }
        return m_clPasswordUserSystemAll;
      }
      set
      {
        // The setter compares against the raw field, not the getter: while the field is still
        // null, assigning new UserRef(0) counts as a change and reports null as the old value.
        // Assigning null is stored as is, and the next read turns it into UserRef(0).
        if (!Object.Equals(value, m_clPasswordUserSystemAll))
        {
          UserRef oldValue = m_clPasswordUserSystemAll;
          m_clPasswordUserSystemAll = value;
          PropertyChanged("PasswordUserSystemAll", oldValue, m_clPasswordUserSystemAll);
        }
      }
    }

    [DisplayOrder(810)]
    [LocalizedText(">ElementGeneralSettings_PasswordProtectionCommissioning", "8|PropCategory_CaptionPasswordProtection")]
    [AffectsPropertyVisibility]
    [DefaultValue(false)]
    public bool PasswordProtectionCommissioning
    {
      get
      {
        return m_boPasswordProtectionCommissioning;
      }
      set
      {
        // Same transaction and visibility refresh as PasswordProtectionSystemAll, for the
        // commissioning protection.
        if (!Object.Equals(value, m_boPasswordProtectionCommissioning))
        {
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            bool oldValue = m_boPasswordProtectionCommissioning;
            m_boPasswordProtectionCommissioning = value;
            PropertyChanged("PasswordProtectionCommissioning", oldValue, m_boPasswordProtectionCommissioning);
            PropertyVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }

    [DisplayOrder(811)]
    [LocalizedText(">>ElementGeneralSettings_PasswordUserCommissioning", "8|PropCategory_CaptionPasswordProtection")]
    public UserRef PasswordUserCommissioning
    {
      get
      {
        // Same lazy default as PasswordUserSystemAll: a null or empty reference becomes UserRef(0)
        // on read, without notification.
        if (m_clPasswordUserCommissioning == null || m_clPasswordUserCommissioning.IsEmpty)
        {
          m_clPasswordUserCommissioning = new UserRef(0);
        }
        return m_clPasswordUserCommissioning;
      }
      set
      {
        // Object.Equals returns true when both sides are the same reference or both null;
        // otherwise it defers to the Equals of the new value.
        if (!Object.Equals(value, m_clPasswordUserCommissioning))
        {
          UserRef oldValue = m_clPasswordUserCommissioning;
          m_clPasswordUserCommissioning = value;
          PropertyChanged("PasswordUserCommissioning", oldValue, m_clPasswordUserCommissioning);
        }
      }
    }

    [DisplayOrder(820)]
    [LocalizedText(">ElementGeneralSettings_PasswordProtectionDisplay", "8|PropCategory_CaptionPasswordProtection")]
    [AffectsPropertyVisibility]
    [DefaultValue(false)]
    public bool PasswordProtectionDisplay
    {
      get
      {
        return m_boPasswordProtectionDisplay;
      }
      set
      {
        // Same pattern as the other protection flags: notify, refresh property visibility, close
        // the unit with true, or with false on a throw.
        if (!Object.Equals(value, m_boPasswordProtectionDisplay))
        {
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            bool oldValue = m_boPasswordProtectionDisplay;
            m_boPasswordProtectionDisplay = value;
            PropertyChanged("PasswordProtectionDisplay", oldValue, m_boPasswordProtectionDisplay);
            PropertyVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }

    [DisplayOrder(821)]
    [LocalizedText(">>ElementGeneralSettings_PasswordUserDisplay", "8|PropCategory_CaptionPasswordProtection")]
    public UserRef PasswordUserDisplay
    {
      get
      {
        // Reading this property may write the field, so the first read after loading a null or
        // empty reference already stores UserRef(0).
        if (m_clPasswordUserDisplay == null || m_clPasswordUserDisplay.IsEmpty)
        {
          m_clPasswordUserDisplay = new UserRef(0);
        }
        return m_clPasswordUserDisplay;
      }
      set
      {
        // As with the other password users, the comparison uses the raw field, so the old value
        // passed to PropertyChanged may be null or an empty reference.
        if (!Object.Equals(value, m_clPasswordUserDisplay))
        {
          UserRef oldValue = m_clPasswordUserDisplay;
          m_clPasswordUserDisplay = value;
          PropertyChanged("PasswordUserDisplay", oldValue, m_clPasswordUserDisplay);
        }
      }
    }

    [DisplayOrder(830)]
    [LocalizedText(">ElementGeneralSettings_PasswordProtectionCalibration", "8|PropCategory_CaptionPasswordProtection")]
    [AffectsPropertyVisibility]
    [DefaultValue(false)]
    public bool PasswordProtectionCalibration
    {
      get
      {
        return m_boPasswordProtectionCalibration;
      }
      set
      {
        // Calibration protection follows the same transaction pattern as the other protection
        // flags.
        if (!Object.Equals(value, m_boPasswordProtectionCalibration))
        {
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            bool oldValue = m_boPasswordProtectionCalibration;
            m_boPasswordProtectionCalibration = value;
            PropertyChanged("PasswordProtectionCalibration", oldValue, m_boPasswordProtectionCalibration);
            PropertyVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }

    [DisplayOrder(831)]
    [LocalizedText(">>ElementGeneralSettings_PasswordUserCalibration", "8|PropCategory_CaptionPasswordProtection")]
    public UserRef PasswordUserCalibration
    {
      get
      {
        // Same lazy replacement of a null or empty reference by UserRef(0).
        if (m_clPasswordUserCalibration == null || m_clPasswordUserCalibration.IsEmpty)
        {
          m_clPasswordUserCalibration = new UserRef(0);
        }
        return m_clPasswordUserCalibration;
      }
      set
      {
        // Store-and-notify only; changing the user does not refresh visibility or open an undo
        // transaction.
        if (!Object.Equals(value, m_clPasswordUserCalibration))
        {
          UserRef oldValue = m_clPasswordUserCalibration;
          m_clPasswordUserCalibration = value;
          PropertyChanged("PasswordUserCalibration", oldValue, m_clPasswordUserCalibration);
        }
      }
    }

    [DisplayOrder(840)]
    [LocalizedText(">ElementGeneralSettings_PasswordProtectionSignalling", "8|PropCategory_CaptionPasswordProtection")]
    [AffectsPropertyVisibility]
    [DefaultValue(false)]
    public bool PasswordProtectionSignalling
    {
      get
      {
        return m_boPasswordProtectionSignalling;
      }
      set
      {
        // Signalling protection uses the same transaction and refresh pattern as the other
        // protection flags.
        if (!Object.Equals(value, m_boPasswordProtectionSignalling))
        {
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            bool oldValue = m_boPasswordProtectionSignalling;
            m_boPasswordProtectionSignalling = value;
            PropertyChanged("PasswordProtectionSignalling", oldValue, m_boPasswordProtectionSignalling);
            PropertyVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }

    [DisplayOrder(841)]
    [LocalizedText(">>ElementGeneralSettings_PasswordUserSignalling", "8|PropCategory_CaptionPasswordProtection")]
    public UserRef PasswordUserSignalling
    {
      get
      {
        // Same lazy default: the getter returns UserRef(0) in place of a null or empty reference
        // and keeps it in the field.
        if (m_clPasswordUserSignalling == null || m_clPasswordUserSignalling.IsEmpty)
        {
          m_clPasswordUserSignalling = new UserRef(0);
        }
        return m_clPasswordUserSignalling;
      }
      set
      {
        // Store-and-notify only, comparing with the raw field as the other password user setters
        // do.
        if (!Object.Equals(value, m_clPasswordUserSignalling))
        {
          UserRef oldValue = m_clPasswordUserSignalling;
          m_clPasswordUserSignalling = value;
          PropertyChanged("PasswordUserSignalling", oldValue, m_clPasswordUserSignalling);
        }
      }
    }

    [DisplayOrder(850)]
    [LocalizedText(">ElementGeneralSettings_PasswordProtectionTimeDate", "8|PropCategory_CaptionPasswordProtection")]
    [AffectsPropertyVisibility]
    [DefaultValue(false)]
    public bool PasswordProtectionTimeDate
    {
      get
      {
        return m_boPasswordProtectionTimeDate;
      }
      set
      {
        // Time/date protection follows the same transaction and refresh pattern as the other
        // protection flags.
        if (!Object.Equals(value, m_boPasswordProtectionTimeDate))
        {
          ParentUndoUnit undoUnit = StartUndoTransaction(false);
          try
          {
            bool oldValue = m_boPasswordProtectionTimeDate;
            m_boPasswordProtectionTimeDate = value;
            PropertyChanged("PasswordProtectionTimeDate", oldValue, m_boPasswordProtectionTimeDate);
            PropertyVisibilityChanged();
            EndUndoTransaction(undoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(undoUnit, false);
            throw;
          }
        }
      }
    }

    [DisplayOrder(851)]
    [LocalizedText(">>ElementGeneralSettings_PasswordUserTimeDate", "8|PropCategory_CaptionPasswordProtection")]
    public UserRef PasswordUserTimeDate
    {
      get
      {
        // Same lazy default to UserRef(0) as the other password user getters.
        if (m_clPasswordUserTimeDate == null || m_clPasswordUserTimeDate.IsEmpty)
        {
          m_clPasswordUserTimeDate = new UserRef(0);
        }
        return m_clPasswordUserTimeDate;
      }
      set
      {
        // Last of the password user setters; the new reference is stored as given, including null,
        // which the getter later turns into UserRef(0).
        if (!Object.Equals(value, m_clPasswordUserTimeDate))
        {
          UserRef oldValue = m_clPasswordUserTimeDate;
          m_clPasswordUserTimeDate = value;
          PropertyChanged("PasswordUserTimeDate", oldValue, m_clPasswordUserTimeDate);
        }
      }
    }

    #endregion    
  }
}
