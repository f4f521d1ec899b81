/*
 * Holds the shared editor model of a touch panel button: its function choice, labels, lock
 * settings and communication objects, and their binary image form. The static Create reads the
 * stored function byte ahead of the current position to choose NavigationButton or FunctionButton,
 * and LoadFromImage then reads the fields in the same order that CreateImage writes them.
 * MainFunction, SubFunction, ControlPhilosophy, ViewMode and Lockable decide which properties are
 * visible or read-only, which enum values are offered and which communication objects go into the
 * image. For that reason, changing one of them also raises visibility notifications, and turning
 * Lockable off first asks before linked group addresses are dropped. Default symbols and markings
 * are derived from the same settings and back the designer's ShouldSerialize and Reset methods.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Runtime.Serialization;
using Ixlavik.TouchPanel2V20;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.UIControls;
using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
  #region Button

  /// <summary>
  ///  Button-Basisklasse
  /// </summary>
  [Serializable]
  public abstract class Button : VisualElement
  {
    /// <summary>
    /// Selects one-button or two-button operation; in one-button mode only the left symbol or
    /// marking is shown and the SubFunction picker becomes visible.
    /// </summary>
    protected ButtonControlPhilosophy m_enControlPhilosophy;
    protected ButtonMainFunction m_enMainFunction;
    /// <summary>
    /// Detailed function; its high nibble equals the main function value, and for SceneOld its low
    /// nibble is the zero-based scene index.
    /// </summary>
    protected ButtonFunction m_enSubFunction;
    protected SymbolRef m_clSymbolLeft;
    protected SymbolRef m_clSymbolRight;
    protected TextRef m_clMarkingLeft;
    protected TextRef m_clMarkingRight;
    protected ViewMode m_enViewMode;
    /// <summary>
    /// Numeric value used by the Value main function; its property is visible only for that
    /// function.
    /// </summary>
    protected byte m_bValue;
    /// <summary>
    /// Kept in the range 1 to 64 through the SceneNumber setter; the image stores it reduced by
    /// one.
    /// </summary>
    protected byte m_bSceneNumber;
    protected PageRef m_clPageID;
    protected TextRef m_clBrowserLink;
    /// <summary>
    /// Controls the Status communication object; it is written to the image, and on load it is set
    /// back only for FunctionButton through its StateComObjectVisible property.
    /// </summary>
    protected bool m_boStateComObjectVisible;
    /// <summary>
    /// Backing value of Lockable; the getter ignores it for anything that is not a FunctionButton.
    /// </summary>
    protected bool m_boLockable;
    protected LockBehavior m_enLockBehavior;
    protected bool m_boSendOnUnlock;
    /// <summary>
    /// Set to false by LoadFromImage while stored values are restored, and back to true when
    /// loading finishes; the base SetSymbolTextDefaultValues does not read it, so it matters to
    /// overrides only.
    /// </summary>
    protected bool m_boEnableSetSymbolTextDefaultValues = true;

    /// <summary>
    /// Implemented by derived classes; this class reads all three when it filters enum values and
    /// chooses labels, visibility and default symbols.
    /// </summary>
    public abstract ButtonControlPhilosophy ControlPhilosophy { get; set; }
    public abstract ButtonMainFunction MainFunction { get; set; }
    public abstract ButtonFunction SubFunction { get; set; }

    /// <summary>
    /// Starts as a two-button switch in symbol view, with lock disabled, value 0 and scene 1; these
    /// match the DefaultValue attributes on the properties, so keep the two in step. The internal
    /// Lock object is created here for every button, and its visibility follows Lockable.
    /// </summary>
    protected Button()
    {
      m_enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
      m_enMainFunction = ButtonMainFunction.Switch;
      m_enSubFunction = ButtonFunction.SwitchTwoButton;
      m_enViewMode = ViewMode.Symbol;
      m_boStateComObjectVisible = false;
      m_boLockable = false;
      m_bValue = 0;
      m_bSceneNumber = 1;
      m_enLockBehavior = LockBehavior.KeepStateAndLock;
      m_boSendOnUnlock = false;
      m_clPageID = PageRef.MainNavigationPage;
      // Diese sind immer vorhanden (unabhängig von der Funktion)
      m_aclInternalCommunicationObjects = new CommunicationObject[]
        {
          new CommunicationObject(this, "Lock", true, 1, 2, "W")
        };
    }

    /// <summary>
    /// Used while loading an image: reads the function byte ahead of the current position, then
    /// returns there, so LoadFromImage on the returned instance starts at the element's first
    /// field.
    /// </summary>
    public static Button Create(LoadImageContext ctxt)
    {
      // Distance from the current position to the stored SubFunction byte; it has to agree with
      // the field layout written by CreateImage.
      const int MAINSUBFUNCTION_OFFSET = 21;
      ctxt.Skip(MAINSUBFUNCTION_OFFSET);
      ButtonFunction functions = (ButtonFunction)ctxt.ReadElementDataByte();
      // Moves back by the skip plus the one byte just read, returning to the starting position.
      ctxt.Skip(-(MAINSUBFUNCTION_OFFSET + 1));
      // Keeping only the high nibble of the function byte gives the main function; Navigation and
      // Browser give a NavigationButton, and every other main function gives a FunctionButton.
      ButtonMainFunction mainFunction = (ButtonMainFunction)(byte)((byte)functions & 0xF0);
      if (mainFunction == ButtonMainFunction.Navigation ||
          mainFunction == ButtonMainFunction.Browser)
        return new NavigationButton();
      else
        return new FunctionButton();
    }

    /// <summary>
    /// Builds every external object at once, whatever the current function; only the visible subset
    /// is written to and read from the image. The names are matched as strings in
    /// IsCommunicationObjectVisible and CheckOkToDeleteAssociations, so a rename has to be made in
    /// all three places.
    /// </summary>
    protected override void CreateExternalCommunicationObjects()
    {
      m_aclExternalCommunicationObjects = new CommunicationObject[]
        {
          // Schalten
          new CommunicationObject(this, "OnOffSwitch", false, 1, 1, "WTU"),

          // Dimmen (je nach Funktionseinstellung enthalten sein oder nicht)
          new CommunicationObject(this, "OnOffDim", false, 1, 1, "WTU"),
          new CommunicationObject(this, "UpDownDim", false, 3, 7, "T"),

          // Jalousie/Rollladen (je nach Funktionseinstellung enthalten sein oder nicht)
          new CommunicationObject(this, "UpDownBlinds", false, 1, 8, "WT"),
          new CommunicationObject(this, "StepStopBlinds", false, 1, 9, "WT"),

          // Szene einfach (je nach Funktionseinstellung enthalten sein oder nicht)
          new CommunicationObject(this, "SceneRecallN", false, 1, 1, "WT"),

          // Szene ultra (je nach Funktionseinstellung enthalten sein oder nicht)
          new CommunicationObject(this, "SceneRecall", false, 18, 1, "T"),
          new CommunicationObject(this, "SceneRecallSave", false, 18, 1, "T"),

          // Wert senden (je nach Funktionseinstellung enthalten sein oder nicht)
          new CommunicationObject(this, "SendValue", false, 5, 1, "T"),

          // Statusrückmeldung (je nach Funktionseinstellung enthalten sein oder nicht)
          new CommunicationObject(this, "Status", false, 1, 1, "WU"),
        };
    }

    /// <summary> In diesem Bild zeigt der Button seine Beschriftung
    /// 	ob als Text oder Symbol hängt ab von der Bildart
    /// </summary>
    [DisplayOrder(410)]
    [LocalizedText(">ElementButton_SymbolLeft", "2|PropCategory_Function")]
    public SymbolRef SymbolLeft
    {
      get { return m_clSymbolLeft; }
      set
      {
        // Notification is raised only on an actual change, with both the old and the new value;
        // the other simple setters follow the same pattern.
        if (value != m_clSymbolLeft)
        {
          SymbolRef oldValue = m_clSymbolLeft;
          m_clSymbolLeft = value;
          PropertyChanged(nameof(SymbolLeft), oldValue, m_clSymbolLeft);
        }
      }
    }

    /// <summary> Wird angezeigt, wenn der Button im Bild "OnOff" ist
    /// 	ob als Text oder Symbol hängt ab von der Bildart
    /// </summary>
    [DisplayOrder(420)]
    [LocalizedText(">ElementButton_SymbolRight", "2|PropCategory_Function")]
    public SymbolRef SymbolRight
    {
      get { return m_clSymbolRight; }
      set
      {
        if (value != m_clSymbolRight)
        {
          SymbolRef oldValue = m_clSymbolRight;
          m_clSymbolRight = value;
          PropertyChanged(nameof(SymbolRight), oldValue, m_clSymbolRight);
        }
      }
    }

    /// <summary> In diesem Bild zeigt der Button seine Beschriftung als Text
    /// 	Wird angezeigt, wenn der Button in allen 	Bildern die Darstellung als Text hat
    /// </summary>
    [DisplayOrder(430)]
    [LocalizedText(">ElementButton_MarkingLeft", "2|PropCategory_Function")]
    public TextRef MarkingLeft
    {
      get { return m_clMarkingLeft; }
      set
      {
        if (value != m_clMarkingLeft)
        {
          TextRef oldValue = m_clMarkingLeft;
          m_clMarkingLeft = value;
          PropertyChanged(nameof(MarkingLeft), oldValue, m_clMarkingLeft);
        }
      }
    }

    /// <summary> Wird angezeigt, wenn der Button im Bild "OnOff" ist und die darstellung "Text" hat
    ///
    /// 	Wird angezeigt, wenn der Button im Bild "OnOff" und die darstellung "Text" hat
    /// </summary>
    [DisplayOrder(440)]
    [LocalizedText(">ElementButton_MarkingRight", "2|PropCategory_Function")]
    public TextRef MarkingRight
    {
      get { return m_clMarkingRight; }
      set
      {
        if (value != m_clMarkingRight)
        {
          TextRef oldValue = m_clMarkingRight;
          m_clMarkingRight = value;
          PropertyChanged(nameof(MarkingRight), oldValue, m_clMarkingRight);
        }
      }
    }

    /// <summary>
    /// 	Einstellung, ob der Button als Symbol oder als Text dargestellt werden soll
    /// </summary>
    [AffectsPropertyVisibility]
    [LocalizedText("ElementButton_ViewMode", "2|PropCategory_Function")]
    [DefaultValue(ViewMode.Symbol)]
    [DisplayOrder(400)]
    public ViewMode ViewMode
    {
      get { return m_enViewMode; }
      set
      {
        if (value != m_enViewMode)
        {
          // The change, the derived default symbols or markings and the visibility refresh share
          // one undo transaction, so a single undo reverts all of them; on failure the transaction
          // is closed as not committed and the exception is rethrown.
          ParentUndoUnit parentUndoUnit = StartUndoTransaction();
          try
          {
            ViewMode oldValue = m_enViewMode;
            m_enViewMode = value;
            PropertyChanged(nameof(ViewMode), (object)oldValue, (object)m_enViewMode);
            // Runs after the new view mode is stored, so overrides see the new mode when they
            // choose symbols or text.
            SetSymbolTextDefaultValues();
            PropertyVisibilityChanged();
            EndUndoTransaction(parentUndoUnit, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(parentUndoUnit, false);
            throw;
          }
        }
      }
    }

    /// <summary>  Numerischer Wert beim Drücken der Taste
    /// </summary>
    [DefaultValue((byte)0)]
    [LocalizedText(">>>ElementButton_Value", "2|PropCategory_Function")]
    [DisplayOrder(300)]
    public byte Value
    {
      get { return m_bValue; }
      set
      {
        if (value != m_bValue)
        {
          byte oldValue = m_bValue;
          m_bValue = value;
          PropertyChanged(nameof(Value), oldValue, m_bValue);
        }
      }
    }

    /// <summary>  Zu aufrufende Szene (interne Szenennummer, nicht die extern zugewiesene. Bereich: 1 - 64)
    /// </summary>
    [LocalizedText(">>>ElementButton_SceneNumber", "2|PropCategory_Function")]
    [Range((byte)1, (byte)64)]
    [DefaultValue((byte)1)]
    [DisplayOrder(300)]
    public byte SceneNumber
    {
      get { return m_bSceneNumber; }
      set
      {
        // Values outside 1 to 64 go to ReportPropertyOutOfRange before the comparison below; that
        // comparison and assignment do not test the range themselves.
        if (value < 1 || value > 64)
          ReportPropertyOutOfRange(nameof(SceneNumber), (object)value);
        if (value != m_bSceneNumber)
        {
          byte oldValue = m_bSceneNumber;
          m_bSceneNumber = value;
          PropertyChanged(nameof(SceneNumber), (object)oldValue, (object)m_bSceneNumber);
        }
      }
    }

    /// <summary> Startseite, Die bei Aktivierung der Funktion Navigation aufgeufen wird
    /// </summary>
    [DisplayOrder(300)]
    [LocalizedText(">ElementButton_PageID", "2|PropCategory_Function")]
    [EditorIncludeNullRef]
    public PageRef PageID
    {
      get { return m_clPageID; }
      set
      {
        // Only a non-empty reference is checked, and only once the element is attached to a Root;
        // a reference that finds no page throws ArgumentException before anything is stored. Null
        // and empty references pass, which ResetPageID relies on.
        if (value != null && !value.IsEmpty && this.Root != null)
        {
          Page clTarget = this.Root.GetPage(value);
          if (clTarget == null)
          {
            throw new ArgumentException();
          }
        }
        if (value != m_clPageID)
        {
          PageRef oldValue = m_clPageID;
          m_clPageID = value;
          PropertyChanged(nameof(PageID), oldValue, m_clPageID);
        }
      }
    }

    /// <summary>
    /// 	Adresse, die bei Aktivierung der Funktion Browser mit dem Browser des Panles geöffnet wird
    /// </summary>
    [DisplayOrder(300)]
    [LocalizedText(">ElementButton_BrowserLink", "2|PropCategory_Function")]
    public TextRef BrowserLink
    {
      get
      {
        // Vorbelegng nur für den NavigationButton-Typ mit Browser-MainFunction
        if ((m_clBrowserLink == null || m_clBrowserLink.IsEmpty) &&
                MainFunction == ButtonMainFunction.Browser)
        {
          // The default is written straight into the field, so no change notification or undo
          // entry is produced; it is filled again whenever the link is empty and the main function
          // is Browser.
          m_clBrowserLink = GetLocalizedDefaultText("Default_BrowserLink");
        }
        return m_clBrowserLink;
      }
      set
      {
        if (value != m_clBrowserLink)
        {
          TextRef oldValue = m_clBrowserLink;
          m_clBrowserLink = value;
          PropertyChanged(nameof(BrowserLink), oldValue, m_clBrowserLink);
        }
      }
    }

    /// <summary>
    /// Ermöglicht die Sperrung des Buttons mit einer groupaddress
    /// </summary>

    [AffectsPropertyVisibility]
    [DisplayOrder(510)]
    [AffectsCommunicationObjectVisibility]
    [LocalizedText("ElementButton_Lockable", "2|PropCategory_Function")]
    [DefaultValue(false)]
    public bool Lockable
    {
      // Only FunctionButton can be lockable; for other buttons this reads false even if the field
      // was set.
      get { return (this is FunctionButton) ? m_boLockable : false; }
      set
      {
        if (value != m_boLockable)
        {
          ParentUndoUnit username = this.StartUndoTransaction();
          try
          {
            // Turning lock on for a button that is not a FunctionButton is reported as out of
            // range.
            if (!(this is FunctionButton) && value)
              this.ReportPropertyOutOfRange(nameof(Lockable), (object)value);
            // Runs before the field changes: when lock is turned off while the Lock object has
            // group addresses, consent is requested, and a refusal throws
            // OperationAbortedException, which closes the undo transaction as not committed.
            this.CheckOkToDeleteAssociations(nameof(Lockable), (object)value);
            bool num = m_boLockable;
            m_boLockable = value;
            this.PropertyChanged(nameof(Lockable), (object)num, (object)m_boLockable);
            // Lockable decides the visibility of LockBehavior, SendOnUnlock and the Lock object,
            // so both property and communication-object visibility are refreshed.
            this.PropertyVisibilityChanged();
            this.CommunicationObjectVisibilityChanged();
            this.EndUndoTransaction(username, true);
          }
          catch (Exception ex)
          {
            this.EndUndoTransaction(username, false);
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Steuert das Verhalten des Buttons beim entsperren
    /// </summary>
    [DisplayOrder(520)]
    [DefaultValue(LockBehavior.KeepStateAndLock)]
    [LocalizedText(">ElementButton_LockBehavior", "2|PropCategory_Function")]
    public LockBehavior LockBehavior
    {
      get { return m_enLockBehavior; }
      set
      {
        if (value != m_enLockBehavior)
        {
          LockBehavior oldValue = m_enLockBehavior;
          m_enLockBehavior = value;
          PropertyChanged(nameof(LockBehavior), oldValue, (object)m_enLockBehavior);
        }
      }
    }

    /// <summary>
    /// Ausführung eines KO's nachdem der Button entsperrt wurde
    /// </summary>
    [DisplayOrder(530)]
    [LocalizedText(">ElementButton_SendOnUnlock", "2|PropCategory_Function")]
    [DefaultValue(false)]
    public bool SendOnUnlock
    {
      get { return m_boSendOnUnlock; }
      set
      {
        if (value != m_boSendOnUnlock)
        {
          bool oldValue = m_boSendOnUnlock;
          m_boSendOnUnlock = value;
          PropertyChanged(nameof(SendOnUnlock), (object)oldValue, (object)m_boSendOnUnlock);
        }
      }
    }

    /// <summary>
    /// Called from the ViewMode setter inside its undo transaction; the base implementation does
    /// nothing.
    /// </summary>
    protected virtual void SetSymbolTextDefaultValues() { }

    /// <summary>
    /// Empty override, so nothing happens here before the button is added to a parent.
    /// </summary>
    public override void PreElementAdded(Element clParent) { }

    #region overrides

    /// <summary>
    /// Adjusts the label and read-only state of single property descriptors according to the
    /// current function settings; descriptors not named here keep the base setup.
    /// </summary>
    protected override void InitElementPropertyDescriptor(ElementPropertyDescriptor clDescr)
    {
      base.InitElementPropertyDescriptor(clDescr);

      if (clDescr.Name == nameof(SymbolLeft) && this.ControlPhilosophy == ButtonControlPhilosophy.OneButton)
      {
        // In one-button mode there is no right side, so the left symbol gets the plain Symbol
        // label, prefixed with three non-breaking spaces; the sub function label further down gets
        // six.
        clDescr.OverrideDisplayName(new string('\x00A0', 3) + (string)ResFactory.ResourceManager.GetString("ElementButton_Symbol"));
      }
      else if (clDescr.Name == nameof(MarkingLeft) && this.ControlPhilosophy == ButtonControlPhilosophy.OneButton)
      {
        clDescr.OverrideDisplayName(new string('\x00A0', 3) + (string)ResFactory.ResourceManager.GetString("ElementButton_Marking"));
      }
      else if (clDescr.Name == nameof(SubFunction))
      {
        // Resource key for the label, chosen by main function; it stays null for main functions
        // not listed here, such as Dim and Blinds, and those keep the default label.
        string l = (string)null;
        switch (this.MainFunction)
        {
          case ButtonMainFunction.Switch:
            l = "ElementButton_SubFunctionSwitch";
            break;
          case ButtonMainFunction.SceneOld:
            // Counts the Scene children of the scene module on the non-visual functions page; with
            // none defined there is nothing to pick, so the field becomes read-only with fixed
            // text.
            int iNumberOfSceneModules = 0;
            Root p = this.Root;
            if (p != null && p.NonVisualFunctionsPage != null)
            {
              SceneModule clModule = (SceneModule)p.NonVisualFunctionsPage.Children[typeof(SceneModule)];
              if (clModule != null)
                iNumberOfSceneModules = clModule.Children.GetCountOfType(typeof(Scene));
            }
            if (iNumberOfSceneModules == 0)
            {
              clDescr.SetReadOnly();
              clDescr.OverrideConverter(new ConstantTextTypeConverter((string)ResFactory.ResourceManager.GetString("SceneNotDefined")));
            }
            l = "ElementButton_SubFunctionScene";
            break;
          case ButtonMainFunction.SceneNew:
            l = "ElementButton_SubFunctionScene";
            break;
          case ButtonMainFunction.Value:
            l = "ElementButton_SubFunctionValue";
            // The Value main function has a single sub function, shown as fixed read-only text.
            clDescr.SetReadOnly();
            clDescr.OverrideConverter(new ConstantTextTypeConverter((string)ResFactory.ResourceManager.GetString("Enum_ButtonFunction_Value")));
            break;
          case ButtonMainFunction.Navigation:
            l = "ElementButton_SubFunctionNavigation";
            break;
          case ButtonMainFunction.Browser:
            l = "ElementButton_SubFunctionBrowser";
            break;
        }
        if (l != null)
          clDescr.OverrideDisplayName(new string('\x00A0', 6) + (string)ResFactory.ResourceManager.GetString(l));

      }
      else if (clDescr.Name == nameof(LockBehavior))
      {
        // LockBehavior stays editable only for switch, dim and blinds; for every other main
        // function it is read-only.
        switch (this.MainFunction)
        {
          case ButtonMainFunction.Switch:
          case ButtonMainFunction.Dim:
          case ButtonMainFunction.Blinds:
            break;
          default:
            clDescr.SetReadOnly();
            break;
        }
      }
    }

    /// <summary>
    /// Narrows enum drop-down lists to the values that fit this button; any other enum type is
    /// returned unchanged.
    /// </summary>
    public override TypeConverter.StandardValuesCollection FilterEnumValues(Type clEnumType, TypeConverter.StandardValuesCollection clValues)
    {
      TypeConverter.StandardValuesCollection result = clValues;

      if (clEnumType == typeof(ButtonMainFunction))
      {
        ArrayList values = new ArrayList();
        foreach (ButtonMainFunction e in clValues)
        {
          // One-button navigation buttons offer Navigation and Browser; other one-button buttons
          // offer Switch, Value and the scene kind that matches the project's scene philosophy.
          if (m_enControlPhilosophy == ButtonControlPhilosophy.OneButton)
          {
            if (this is NavigationButton)
            {
              switch (e)
              {
                case ButtonMainFunction.Navigation:
                case ButtonMainFunction.Browser:
                  values.Add(e);
                  break;
              }
            }
            else
            {
              Root p = this.Root;
              switch (e)
              {
                case ButtonMainFunction.Switch:
                case ButtonMainFunction.Value:
                  values.Add(e);
                  break;
                case ButtonMainFunction.SceneOld:
                  if (p.GeneralSettings.ScenePhilosophy == ScenePhilosophy.OldConcept)
                    values.Add(e);
                  break;
                case ButtonMainFunction.SceneNew:
                  if (p.GeneralSettings.ScenePhilosophy == ScenePhilosophy.NewConcept)
                    values.Add(e);
                  break;
              }
            }
          }
          else // Zweipunktbedienung
          {
            // Two-button operation offers only switch, dim and blinds.
            switch (e)
            {
              case ButtonMainFunction.Switch:
              case ButtonMainFunction.Dim:
              case ButtonMainFunction.Blinds:
                values.Add(e);
                break;
            }
          }
        }
        result = new TypeConverter.StandardValuesCollection(values);
      }
      else if (clEnumType == typeof(ButtonFunction))
      {
        ArrayList funcs = new ArrayList();
        foreach (ButtonFunction e in clValues)
        {
          // A sub function belongs to the current main function when its high nibble equals the
          // main function's value.
          if (((byte)e & 0xF0) == (byte)m_enMainFunction)
          {
            if (m_enMainFunction == ButtonMainFunction.SceneOld)
            {
              int iNumberOfSceneModules = 0;
              Root p = this.Root;
              if (p != null && p.NonVisualFunctionsPage != null)
              {
                SceneModule clModule = (SceneModule)p.NonVisualFunctionsPage.Children[typeof(SceneModule)];
                if (clModule != null)
                  iNumberOfSceneModules = clModule.Children.GetCountOfType(typeof(Scene));
              }
              // The low nibble is the zero-based scene index; with three Scene children, indexes 0
              // to 2 are offered and 3 and above are dropped.
              if ((int)((byte)e & 0xF) < iNumberOfSceneModules)
              {
                funcs.Add(e);
              }
            }
            else
            {
              switch (e)
              {
                case ButtonFunction.SwitchTwoButton:
                case ButtonFunction.DimTwoButton:
                case ButtonFunction.BlindsTwoButton:
                  // Two-button variants are hidden in one-button mode; continue skips the Add
                  // below.
                  if (this.ControlPhilosophy == ButtonControlPhilosophy.OneButton)
                    continue;
                  break;
              }
              funcs.Add(e);
            }
          }
        }
        result = new TypeConverter.StandardValuesCollection(funcs);
      }
      return result;
    }

    /// <summary>
    /// Symbol and marking fields follow ViewMode and are shown only for FunctionButton, and the
    /// right-hand ones also need two-button operation; function-specific fields follow
    /// MainFunction, and lock details follow Lockable. Properties not named here keep the base
    /// result.
    /// </summary>
    protected override bool IsPropertyVisible(PropertyDescriptor prop)
    {
      if (!base.IsPropertyVisible(prop))
        return false;
      else if (prop.Name == nameof(ViewMode))
        return this is FunctionButton;
      else if (prop.Name == nameof(SymbolLeft))
        return (this is FunctionButton) && this.ViewMode == ViewMode.Symbol;
      else if (prop.Name == nameof(SymbolRight))
        return (this is FunctionButton) && (this.ViewMode == ViewMode.Symbol) && (ControlPhilosophy == ButtonControlPhilosophy.TwoButton);
      else if (prop.Name == nameof(MarkingLeft))
        return ((this is FunctionButton) && this.ViewMode == ViewMode.Text);
      else if (prop.Name == nameof(MarkingRight))
        return ((this is FunctionButton) && this.ViewMode == ViewMode.Text) && (ControlPhilosophy == ButtonControlPhilosophy.TwoButton);
      else if (prop.Name == nameof(SubFunction))
        return (ControlPhilosophy == ButtonControlPhilosophy.OneButton);
      else if (prop.Name == nameof(Value))
        return (this.MainFunction == ButtonMainFunction.Value);
      else if (prop.Name == nameof(SceneNumber))
        return (this.MainFunction == ButtonMainFunction.SceneNew);
      else if (prop.Name == nameof(PageID))
        return (this.MainFunction == ButtonMainFunction.Navigation);
      else if (prop.Name == nameof(BrowserLink))
        return (this.MainFunction == ButtonMainFunction.Browser);
      else if (prop.Name == nameof(Lockable))
        return (this is FunctionButton);
      else if ((prop.Name == nameof(LockBehavior)) || (prop.Name == nameof(SendOnUnlock)))
        return (this.Lockable);
      return true;
    }

    /// <summary>
    /// Each external object is visible only for its own main function, except SceneRecall and
    /// SceneRecallSave, which follow SubFunction. Status follows the stored flag, the internal Lock
    /// object follows Lockable, and unknown names stay visible. Only visible objects go into the
    /// image.
    /// </summary>
    protected override bool IsCommunicationObjectVisible(CommunicationObject co)
    {
      if (co.Name == "OnOffSwitch")
        return (this.MainFunction == ButtonMainFunction.Switch);
      else if (co.Name == "OnOffDim" || co.Name == "UpDownDim")
        return (this.MainFunction == ButtonMainFunction.Dim);
      else if (co.Name == "UpDownBlinds" || co.Name == "StepStopBlinds")
        return (this.MainFunction == ButtonMainFunction.Blinds);
      else if (co.Name == "SceneRecallN")
        return (this.MainFunction == ButtonMainFunction.SceneOld);
      else if (co.Name == "SceneRecall")
        return (this.SubFunction == ButtonFunction.SceneRecall);
      else if (co.Name == "SceneRecallSave")
        return (this.SubFunction == ButtonFunction.SceneRecallSave);
      else if (co.Name == "SendValue")
        return (this.MainFunction == ButtonMainFunction.Value);
      else if (co.Name == "Status")
        return (m_boStateComObjectVisible);
      else if (co.Name == "Lock")
        return (this.Lockable);
      return true;
    }

    /// <summary>
    /// Collects the objects that have group addresses and would be hidden if the given property
    /// took the given value, then asks OkToDeleteAssociations for consent; a refusal throws
    /// OperationAbortedException, so the caller's change is abandoned.
    /// </summary>
    protected void CheckOkToDeleteAssociations(string strProperty, object value)
    {
      var lstDeletedCommunicationObjects = new ArrayList();
      foreach (CommunicationObject clCO in this.CommunicationObjects)
      {
        // Objects without group addresses can be hidden without asking.
        if (clCO.GroupAddresses.Length > 0)
        {
          // Example: changing MainFunction from Switch to Dim collects a linked OnOffSwitch, but
          // not a linked OnOffDim or UpDownDim.
          if (strProperty == nameof(MainFunction))
          {
            if ((ButtonMainFunction)value != ButtonMainFunction.Switch && clCO.Name == "OnOffSwitch")
              lstDeletedCommunicationObjects.Add(clCO);
            if ((ButtonMainFunction)value != ButtonMainFunction.Dim)
            {
              if (clCO.Name == "OnOffDim" || clCO.Name == "UpDownDim")
                lstDeletedCommunicationObjects.Add(clCO);
            }
            if ((ButtonMainFunction)value != ButtonMainFunction.Blinds)
            {
              if (clCO.Name == "UpDownBlinds" || clCO.Name == "StepStopBlinds")
                lstDeletedCommunicationObjects.Add(clCO);
            }
            if ((ButtonMainFunction)value != ButtonMainFunction.SceneOld && clCO.Name == "SceneRecallN")
              lstDeletedCommunicationObjects.Add(clCO);
            if ((ButtonMainFunction)value != ButtonMainFunction.SceneNew)
            {
              if (clCO.Name == "SceneRecall" || clCO.Name == "SceneRecallSave")
                lstDeletedCommunicationObjects.Add(clCO);
            }
            if ((ButtonMainFunction)value != ButtonMainFunction.Value && clCO.Name == "SendValue")
              lstDeletedCommunicationObjects.Add(clCO);
          }
          else if (strProperty == nameof(SubFunction))
          {
            if ((ButtonFunction)value != ButtonFunction.SceneRecall && clCO.Name == "SceneRecall")
              lstDeletedCommunicationObjects.Add(clCO);
            if ((ButtonFunction)value != ButtonFunction.SceneRecallSave && clCO.Name == "SceneRecallSave")
              lstDeletedCommunicationObjects.Add(clCO);
          }
          else if (strProperty == nameof(Lockable) && !((bool)value) && clCO.Name == "Lock")
          {
            // Only turning lock off can drop the Lock object's links.
            lstDeletedCommunicationObjects.Add(clCO);
          }

        }
      }
      // When nothing is collected, no prompt is shown and the change goes ahead.
      if (lstDeletedCommunicationObjects.Count > 0)
      {
        if (!OkToDeleteAssociations(this, strProperty, (CommunicationObject[])lstDeletedCommunicationObjects.ToArray(typeof(CommunicationObject))))
        {
          throw new OperationAbortedException();
        }
      }
    }

    #endregion

    #region structure serialization

    /// <summary>
    /// Writes the fields in a fixed order that LoadFromImage reads back one for one; adding,
    /// removing or reordering a field needs the same change there, and Create depends on where the
    /// SubFunction byte lies.
    /// </summary>
    public override void CreateImage(CreateImageContext ctxt)
    {
      InvalidateCommunicationObjectIndexes();
      ushort initt1 = ctxt.WriteElementHeader(0, ParamDesc.Button);
      ctxt.WriteElementData(this.Caption);
      ctxt.WriteElementData(this.Visible);
      // Size and position are written as fixed words, and LoadFromImage reads and discards them.
      ctxt.WriteElementData((ushort)0xFFFF);		// Dimensions
      ctxt.WriteElementData((ushort)0xFFFF);
      ctxt.WriteElementData((ushort)0xFFFF);		// Position
      ctxt.WriteElementData((ushort)0xFFFF);
      ctxt.WriteElementData(this.SymbolLeft);
      ctxt.WriteElementData(this.SymbolRight);
      ctxt.WriteElementData(this.MarkingLeft);
      ctxt.WriteElementData(this.MarkingRight);
      ctxt.WriteElementData((byte)ViewMode);
      ctxt.WriteElementData((byte)this.ControlPhilosophy);
      // Only SubFunction is stored; the main function is recovered from its high nibble, as in
      // Create.
      ctxt.WriteElementData((byte)this.SubFunction);
      ctxt.WriteElementData(this.Value);
      // The scene number is stored zero-based: scene 1 becomes 0 and scene 64 becomes 63.
      ctxt.WriteElementData((byte)(this.SceneNumber - 1));
      ctxt.WriteElementData(this.PageID);
      ctxt.WriteElementData(this.BrowserLink);
      ctxt.WriteElementData(m_boStateComObjectVisible);
      ctxt.WriteElementData(this.Lockable);
      ctxt.WriteElementData((ushort)0xFFFF);    // nächste PageID in Filemanager (wird zur Laufzeit im Gerät eingetragen)
      ctxt.WriteElementData((byte)this.LockBehavior);
      ctxt.WriteElementData(this.SendOnUnlock);

      ushort initGA1, initGA2;
      // Writes the currently visible communication objects and gets back two words, which are
      // stored after the fields; LoadFromImage reads these two words before it loads the objects.
      ctxt.CreateCommunicationObjects(this.VisibleCommunicationObjects, out initGA1, out initGA2);
      ctxt.WriteElementData(initGA1);
      ctxt.WriteElementData(initGA2);
      // Completes the header returned by WriteElementHeader now that all of the element's data has
      // been written.
      ctxt.PatchElementSize(initt1);
    }
    /// <summary>
    /// Restores the fields in CreateImage order through the public setters, so each change goes
    /// through the same checks and notifications as an edit.
    /// </summary>
    public override void LoadFromImage(LoadImageContext ctxt)
    {
      // Cleared for the whole load, so overrides of SetSymbolTextDefaultValues, reached through
      // the ViewMode setter, can tell that stored values are being set.
      m_boEnableSetSymbolTextDefaultValues = false;
      this.Caption = ctxt.ReadElementDataTextRef();
      this.Visible = ctxt.ReadElementDataBool();
      // Size and position are read and discarded.
      ctxt.ReadElementDataSize();
      ctxt.ReadElementDataPoint();
      this.SymbolLeft = ctxt.ReadElementDataSymbolRef();
      this.SymbolRight = ctxt.ReadElementDataSymbolRef();
      this.MarkingLeft = ctxt.ReadElementDataTextRef();
      this.MarkingRight = ctxt.ReadElementDataTextRef();
      this.ViewMode = (ViewMode)ctxt.ReadElementDataByte();
      this.ControlPhilosophy = (ButtonControlPhilosophy)ctxt.ReadElementDataByte();
      this.SubFunction = (ButtonFunction)ctxt.ReadElementDataByte();
      this.Value = ctxt.ReadElementDataByte();
      // Stored zero-based, so a stored 0 becomes scene 1.
      this.SceneNumber = (byte)(ctxt.ReadElementDataByte() + 1);
      this.PageID = ctxt.ReadElementDataPageRef();
      this.BrowserLink = ctxt.ReadElementDataTextRef();
      bool visState = ctxt.ReadElementDataBool();
      // Only FunctionButton exposes a setter for the status flag; for other buttons the value is
      // read and dropped.
      if (this is FunctionButton) ((FunctionButton)this).StateComObjectVisible = visState;
      this.Lockable = ctxt.ReadElementDataBool();
      // Skips the word that CreateImage writes for the next page ID.
      ctxt.ReadElementDataWord();
      this.LockBehavior = (LockBehavior)ctxt.ReadElementDataByte();
      this.SendOnUnlock = ctxt.ReadElementDataBool();

      ushort initGA1 = ctxt.ReadElementDataWord(), initGA2 = ctxt.ReadElementDataWord();
      // Must come last: which objects are read depends on MainFunction, SubFunction, Lockable and
      // the status flag restored above, and this set has to match the one that was written.
      ctxt.ReadCommunicationObjects(this.VisibleCommunicationObjects, initGA1, initGA2);
      m_boEnableSetSymbolTextDefaultValues = true;
    }

    #endregion

    #region Check
    /// <summary>
    /// Adds scene-related errors before the base checks; each message names the enclosing page and
    /// the caption of the container or of the button itself.
    /// </summary>
    public override void Check(ICheckResult clResult, Device.CheckOptions enOptions)
    {
      Element clPage = Parent;
      // Walks up the parents to the nearest Page; clPage stays null when there is none, and the
      // messages then use an empty page name.
      while (clPage != null && !(clPage is Page))
        clPage = clPage.Parent;
      // Inside a Container, the container's caption names the button in the messages.
      TextRef clName = ((this.Parent is Container) ? this.Parent.Caption : this.Caption);
      Root clRoot = this.Root;
      if (this.MainFunction == ButtonMainFunction.SceneOld)
      {
        if (clRoot.GeneralSettings.ScenePhilosophy != ScenePhilosophy.OldConcept)
          clResult.ReportError(CheckSeverity.Error, this, string.Format((string)ResFactory.ResourceManager.GetString("Check_ButtonWrongSceneConcept"), (clPage != null) ? clRoot.Device.TextResourceManager.GetText(clPage.Caption) : "", clRoot.Device.TextResourceManager.GetText(clName)));
        int iNumberOfSceneModules = 0;
        if (clRoot.NonVisualFunctionsPage != null)
        {
          SceneModule clModule = (SceneModule)clRoot.NonVisualFunctionsPage.Children[typeof(SceneModule)];
          if (clModule != null)
            iNumberOfSceneModules = clModule.Children.GetCountOfType(typeof(Scene));
        }
        // The scene index in the low nibble has to be below the number of defined scenes; the
        // message shows it one-based, so index 2 appears as scene 3.
        if (((byte)this.SubFunction & 0xF) >= iNumberOfSceneModules)
          clResult.ReportError(CheckSeverity.Error, this, string.Format((string)ResFactory.ResourceManager.GetString("Check_ButtonSceneNotDefined"), (clPage != null) ? clRoot.Device.TextResourceManager.GetText(clPage.Caption) : "", clRoot.Device.TextResourceManager.GetText(clName), (int)((byte)this.SubFunction & 0xF) + 1));
      }
      else if (this.MainFunction == ButtonMainFunction.SceneNew && (int)clRoot.GeneralSettings.ScenePhilosophy != (int)ScenePhilosophy.NewConcept)
        clResult.ReportError(CheckSeverity.Error, this, string.Format((string)ResFactory.ResourceManager.GetString("Check_ButtonWrongSceneConcept"), (clPage != null) ? clRoot.Device.TextResourceManager.GetText(clPage.Caption) : "", clRoot.Device.TextResourceManager.GetText(clName)));

      base.Check(clResult, enOptions);
    }

    /// <summary>
    /// Found by the designer through its ShouldSerialize naming convention: PageID is persisted
    /// only when it refers to a page.
    /// </summary>
    private bool ShouldSerializePageID()
    {
      return (this.PageID != null && !this.PageID.IsEmpty);
    }

    private void ResetPageID()
    {
      // Resets to an empty reference, which the PageID setter accepts without a page lookup.
      this.PageID = new PageRef();
    }

    #endregion

    #region symbol setter, getter, ResetSymbol, ShouldSerializeSymbol

    /// <summary>
    /// Derives default symbols and markings from MainFunction, ControlPhilosophy, SubFunction and
    /// ViewMode; all four outputs start empty, and only the sides and the kind, symbol or text,
    /// that are in use get a value. Main functions other than switch, dim and blinds leave all four
    /// empty.
    /// </summary>
    protected void GetDefaultSymbolMarking(out SymbolRef clSymbolLeft,out TextRef clMarkingLeft,out SymbolRef clSymbolRight,out TextRef clMarkingRight)
    {
      clSymbolLeft = new SymbolRef();
      clMarkingLeft = new TextRef();
      clSymbolRight = new SymbolRef();
      clMarkingRight = new TextRef();
      switch (this.MainFunction)
      {
        case ButtonMainFunction.Switch:
          if (ControlPhilosophy == ButtonControlPhilosophy.OneButton)
          {
            switch (this.SubFunction)
            {
              // In one-button switch mode only the left side gets a default, chosen by
              // SubFunction; toggle and push-on-release-off share their symbol and their text.
              case ButtonFunction.SwitchToggle:
                if (ViewMode == ViewMode.Symbol)
                  clSymbolLeft = new SymbolRef(0);
                else clMarkingLeft = GetLocalizedDefaultText("Default_MarkingOnOff");
                break;
              case ButtonFunction.SwitchOn:
                if (ViewMode == ViewMode.Symbol)
                  clSymbolLeft = new SymbolRef(1);
                else clMarkingLeft = GetLocalizedDefaultText("Default_MarkingOn");
                break;
              case ButtonFunction.SwitchOff:
                if (ViewMode == ViewMode.Symbol)
                  clSymbolLeft = new SymbolRef(2);
                else clMarkingLeft = GetLocalizedDefaultText("Default_MarkingOff");
                break;
              case ButtonFunction.PushOnReleaseOff:
                if (ViewMode == ViewMode.Symbol)
                  clSymbolLeft = new SymbolRef(0);
                else clMarkingLeft = GetLocalizedDefaultText("Default_MarkingOnOff");
                break;
              case ButtonFunction.PushOffReleaseOn:
                if (ViewMode == ViewMode.Symbol)
                  clSymbolLeft = new SymbolRef(0);
                else clMarkingLeft = GetLocalizedDefaultText("Default_MarkingOffOn");
                break;
            }
          }
          else // Zweipunktbedienung
          {
            // Two-button switch fills both sides, on at the left and off at the right.
            if (ViewMode == ViewMode.Symbol)
            {
              clSymbolLeft = new SymbolRef(1);
              clSymbolRight = new SymbolRef(2);
            }
            else
            {
              clMarkingLeft = GetLocalizedDefaultText("Default_MarkingOn");
              clMarkingRight = GetLocalizedDefaultText("Default_MarkingOff");
            }
          }
          break;
        case ButtonMainFunction.Dim:
          // Dim and blinds fill both sides whatever the control philosophy.
          if (ViewMode == ViewMode.Symbol)
          {
            clSymbolLeft = new SymbolRef(3);
            clSymbolRight = new SymbolRef(4);
          }
          else
          {
            clMarkingLeft = GetLocalizedDefaultText("Default_MarkingBrighter");
            clMarkingRight = GetLocalizedDefaultText("Default_MarkingDarker");
          }
          break;
        case ButtonMainFunction.Blinds:
          if (ViewMode == ViewMode.Symbol)
          {
            clSymbolLeft = new SymbolRef(5);
            clSymbolRight = new SymbolRef(6);
          }
          else
          {
            clMarkingLeft = GetLocalizedDefaultText("Default_MarkingUp");
            clMarkingRight = GetLocalizedDefaultText("Default_MarkingDown");
          }
          break;
      }
    }

    /// <summary>
    /// Each of the four default getters computes all outputs and returns only one of them.
    /// </summary>
    SymbolRef GetDefaultSymbolLeft()
    {
      SymbolRef symbolLeft;
      TextRef markingLeft;
      SymbolRef symbolRight;
      TextRef markingRight;
      
      GetDefaultSymbolMarking(out symbolLeft, out markingLeft, out symbolRight, out markingRight);

      return symbolLeft;
    }

    private bool ShouldSerializeSymbolLeft()
    {
      // SymbolLeft is serialized when null or when its numeric value differs from the default;
      // equal numeric values count as default even if the objects are different.
      return (this.SymbolLeft == null || this.SymbolLeft.ToUInt16() != GetDefaultSymbolLeft().ToUInt16());
    }

    private void ResetSymbolLeft()
    {
      // Reset stores the value that ShouldSerialize compares against, so after a reset the
      // property is no longer serialized.
      this.SymbolLeft = GetDefaultSymbolLeft();
    }

    TextRef GetDefaultMarkingLeft()
    {
      SymbolRef symbolLeft;
      TextRef markingLeft;
      SymbolRef symbolRight;
      TextRef markingRight;

      GetDefaultSymbolMarking(out symbolLeft, out markingLeft, out symbolRight, out markingRight);

      return markingLeft;
    }

    private bool ShouldSerializeMarkingLeft()
    {
      // Compares by numeric value, like the symbol variants.
      return (this.MarkingLeft.ToUInt16() != GetDefaultMarkingLeft().ToUInt16());
    }

    private void ResetMarkingLeft()
    {
      this.MarkingLeft = GetDefaultMarkingLeft();
    }

    SymbolRef GetDefaultSymbolRight()
    {
      SymbolRef symbolLeft;
      TextRef markingLeft;
      SymbolRef symbolRight;
      TextRef markingRight;

      GetDefaultSymbolMarking(out symbolLeft, out markingLeft, out symbolRight, out markingRight);

      return symbolRight;
    }

    private bool ShouldSerializeSymbolRight()
    {
      // Same rule as for SymbolLeft, against the right-hand default, which is empty in one-button
      // mode.
      return (this.SymbolRight == null || (this.SymbolRight.ToUInt16() != GetDefaultSymbolRight().ToUInt16()));
    }

    private void ResetSymbolRight()
    {
      this.SymbolRight = GetDefaultSymbolRight();
    }

    TextRef GetDefaultMarkingRight()
    {
      SymbolRef symbolLeft;
      TextRef markingLeft;
      SymbolRef symbolRight;
      TextRef markingRight;

      GetDefaultSymbolMarking(out symbolLeft, out markingLeft, out symbolRight, out markingRight);

      return markingRight;
    }

    private bool ShouldSerializeMarkingRight()
    {
      return (this.MarkingRight.ToUInt16() != GetDefaultMarkingRight().ToUInt16());
    }

    private void ResetMarkingRight()
    {
      this.MarkingRight = GetDefaultMarkingRight();
    }

    #endregion

    #region serialization

    /// <summary>
    /// Delegates to the base deserialization constructor; the defaults from the parameterless
    /// constructor are not set on this path, though the field initializer still sets
    /// m_boEnableSetSymbolTextDefaultValues to true.
    /// </summary>
    protected Button(SerializationInfo clInfo, StreamingContext clContext)
      : base(clInfo, clContext)
    {
    }

    #endregion

  }

  #endregion
}
