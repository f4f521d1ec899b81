/*
 * Models an alarm page that holds alarm messages and the settings for how many entries are kept,
 * which sound plays and at what volume. It is written to and read from the device image as a
 * predefined function page element that wraps a nested AlarmGeneral element, and LoadFromImage
 * must read the fields and child messages in the same order CreateImage writes them. A custom
 * sound is kept twice: as a text reference naming the file, and as wave data written as an
 * external file under an alarm folder in the image. In the property grid the sound file is shown
 * only for the custom sound type.
 */
using System;
using System.Drawing.Design;
using System.Runtime.Serialization;
using Ixlavik.TouchPanel2V20.ResourceFactory;
using Ixlavik.TouchPanel2V20.UIControls;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;

namespace Ixlavik.TouchPanel2V20.BusinessLogic {
  [Serializable]
  [LocalizedText ("ElementClass_AlarmModule")]
  [UIImage (UIElementImageIndex.AlarmMessage)]
  public class AlarmModule : PredefinedFunctionPage {

    /// <summary>
    /// Stored as a byte but written to the image as a 16-bit word; the constructor's default is 20.
    /// </summary>
    byte m_bMaxEntryCount;
    AlarmSoundType m_enAlarmSound;
    TextRef m_clSoundFile;
    /// <summary>
    /// Raw wave data for a custom sound, kept next to m_clSoundFile, which holds only the name; it
    /// is filled from the image on load and written as an external file by CreateImage.
    /// </summary>
    ExternalFileData m_clWaveFileData;
    Volume m_enVolume;

    public AlarmModule () : base () {
      this.m_bMaxEntryCount = 20;
      this.m_enVolume = Volume.Volume80;
      this.m_enAlarmSound = AlarmSoundType.Standard;
    }

    [DefaultValue ((byte)20)]
    [Range ((byte)1, (byte)100)]
    [LocalizedText ("ElementAlarmModule_MaxEntryCount", "2|PropCategory_Function")]
    [DisplayOrder (510)]
    public byte MaxEntryCount {
      get { return this.m_bMaxEntryCount; }
      set {
        // Values outside the 1..100 range declared by the Range attribute are reported before the
        // usual change check and notification.
        if (value < 1 || value > 100) {
          ReportPropertyOutOfRange ("MaxEntryCount", value);
        }
        if (!Object.Equals (value, this.m_bMaxEntryCount)) {
          byte bValueOld = this.m_bMaxEntryCount;
          this.m_bMaxEntryCount = value;
          PropertyChanged ("MaxEntryCount", bValueOld, this.m_bMaxEntryCount);
        }
      }
    }

    [DefaultValue (AlarmSoundType.Standard)]
    [LocalizedText ("ElementAlarmModule_AlarmSound", "2|PropCategory_Function")]
    [DisplayOrder (520)]
    [AffectsPropertyVisibility]
    public AlarmSoundType AlarmSound {
      get { return this.m_enAlarmSound; }
      set {
        if (!Object.Equals (value, this.m_enAlarmSound)) {
          // The sound change and the visibility refresh run in one undo transaction; on an
          // exception the transaction is ended without commit and the exception is rethrown.
          ParentUndoUnit clParentUndoUnit = this.StartUndoTransaction (false);
          try {
            AlarmSoundType enValueOld = this.m_enAlarmSound;
            this.m_enAlarmSound = value;
            PropertyChanged ("AlarmSound", enValueOld, this.m_enAlarmSound);
            // Needed because IsPropertyVisible hides SoundFile unless the sound type is Custom, so
            // the grid must query visibility again.
            PropertyVisibilityChanged ();
            this.EndUndoTransaction (clParentUndoUnit, true);
          } catch (Exception e) {
            EndUndoTransaction (clParentUndoUnit, false /*commit*/);
            throw;
          }
        }
      }
    }

    [LocalizedText (">ElementAlarmModule_SoundFile", "2|PropCategory_Function")]
    [DisplayOrder (530)]
    [ReadOnly (true)]
    [Editor (typeof (SelectFileEditor), typeof (UITypeEditor))]
    [SelectFileEditorFilter ("Filter_WaveFiles")]
    [SelectFileEditorData ("WaveFileData")]
    public TextRef SoundFile {
      get { return this.m_clSoundFile; }
      set {
        if (!Object.Equals (value, this.m_clSoundFile)) {
          TextRef clValueOld = this.m_clSoundFile;
          this.m_clSoundFile = value;
          PropertyChanged ("SoundFile", clValueOld, this.m_clSoundFile);
        }
      }
    }

    /// <summary>
    /// Hidden from the grid and set without PropertyChanged or undo; it is the property named by
    /// SoundFile's SelectFileEditorData attribute and is also filled by LoadFromImage.
    /// </summary>
    [Browsable (false)]
    public ExternalFileData WaveFileData {
      get { return this.m_clWaveFileData; }
      set { this.m_clWaveFileData = value; }
    }

    [LocalizedText ("ElementAlarmModule_Volume", "2|PropCategory_Function")]
    [DisplayOrder (540)]
    [DefaultValue (Volume.Volume80)]
    public Volume Volume {
      get { return this.m_enVolume; }
      set {
        if (!Object.Equals (value, this.m_enVolume)) {
          Volume enValueOld = this.m_enVolume;
          this.m_enVolume = value;
          PropertyChanged ("Volume", enValueOld, this.m_enVolume);
        }
      }
    }

    /// <summary>
    /// Narrows the empty child list of PredefinedFunctionPage so that only AlarmMessage elements
    /// can be added.
    /// </summary>
    public override Type[] PossibleChildTypes {
      get { return new Type[] { typeof (AlarmMessage) }; }
    }

    /// <summary>
    /// Unlike the empty base in PredefinedFunctionPage, this gives the module a standard caption
    /// with no uniqueness rule; it does nothing while there is no root, device or text resource
    /// manager.
    /// </summary>
    public override void InitializeCaption () {
      Root clRoot = this.Root;
      if (clRoot == null) {
        return;
      }
      if (clRoot.Device == null) {
        return;
      }
      TextResourceManager clTextResourceManager = clRoot.Device.TextResourceManager;
      if (clTextResourceManager == null) {
        return;
      }
      string sBaseText = GetStdCaption (clTextResourceManager, UniquenessRule.None);
      Caption = clTextResourceManager.FindOrAddTextResource (sBaseText);
    }

    protected override bool IsPropertyVisible (PropertyDescriptor prop) {
      if (!base.IsPropertyVisible (prop)) {
        return false;
      }
      return !(prop.Name == "SoundFile" && AlarmSound != AlarmSoundType.Custom);
    }

    public override void CreateImage (CreateImageContext ctxt) {
      // Outer element: the generic page fields under the predefined page tag, with no parent page
      // and no shortcut bar; LoadFromImage reads these values back and discards them.
      ushort usSavePos = ctxt.WriteElementHeader (0, ParamDesc.PageFunctionPredefined);
      ctxt.WriteElementData (Caption);
      ctxt.WriteElementData (Visible);
      ctxt.WriteElementData (PageID);
      ctxt.WriteElementData ((ushort)65535);    // No parent page
      ctxt.WriteElementData (false);    // No shortcut bar
      ctxt.WriteElementData (PasswordProtection);
      ctxt.WriteElementData (PasswordUser);
      // Nested AlarmGeneral element inside the page element; the caption is written a second time
      // here.
      ushort usSavePos2 = ctxt.WriteElementHeader (0, ParamDesc.AlarmGeneral);
      ctxt.WriteElementData (Caption);
      ctxt.WriteElementData ((ushort)MaxEntryCount);
      ctxt.WriteElementData ((byte)AlarmSound);
      if (AlarmSound == AlarmSoundType.Custom) {
        if (this.SoundFile != null && !SoundFile.IsEmpty) {
          Root clRoot = Root;
          // The file name is looked up in the text resources, and a leading $Invisible$ marker is
          // removed, so a text of $Invisible$bell.wav is stored as alarm\bell.wav.
          string sFileName = clRoot.Device.TextResourceManager.GetText (SoundFile, 0);
          if (sFileName.StartsWith ("$Invisible$")) {
            sFileName = sFileName.Substring ("$Invisible$".Length);
          }
          ctxt.CreateExternalFile ("alarm\\" + sFileName, m_clWaveFileData);
        }
        // Written even when SoundFile is null or empty, so every custom sound writes the same
        // number of fields.
        ctxt.WriteElementData (this.SoundFile);
      } else {
        ctxt.WriteElementData ((ushort)65535);    // No sound file
      }
      ctxt.WriteElementData ((byte)Volume);
      // Alarm messages are nested inside AlarmGeneral, so its size is patched before the outer
      // page's; each patch covers everything written after its own header.
      foreach (Element el in this.Children) {
        el.CreateImage (ctxt);
      }
      ctxt.PatchElementSize (usSavePos2);
      ctxt.PatchElementSize (usSavePos);
    }

    public override void LoadFromImage (LoadImageContext ctxt) {
      // Reads the page fields in the order CreateImage writes them; the parent page and shortcut
      // bar values are read only to move past them.
      this.Caption = ctxt.ReadElementDataTextRef ();
      this.Visible = ctxt.ReadElementDataBool ();
      this.m_clPageID = ctxt.ReadElementDataPageRef ();
      ctxt.ReadElementDataPageRef ();
      ctxt.ReadElementDataBool ();
      this.PasswordProtection = ctxt.ReadElementDataBool ();
      this.PasswordUser = ctxt.ReadElementDataUserRef ();

      LoadImageContext clAlarmGeneralCtxt = ctxt.ReadElementHeader ();
      // Overwrites the caption just read from the page fields with the one from AlarmGeneral.
      this.Caption = clAlarmGeneralCtxt.ReadElementDataTextRef ();
      this.MaxEntryCount = (byte)clAlarmGeneralCtxt.ReadElementDataWord ();
      // Sound type and file exist only in elements of version 512 or later; older images keep the
      // constructor defaults of a standard sound and no file.
      if (clAlarmGeneralCtxt.Version >= 512) {
        this.AlarmSound = (AlarmSoundType)clAlarmGeneralCtxt.ReadElementDataByte ();
        this.SoundFile = clAlarmGeneralCtxt.ReadElementDataTextRef ();
        if (this.AlarmSound == AlarmSoundType.Custom && this.SoundFile != null && !SoundFile.IsEmpty) {
          string sFileName = ctxt.Root.Device.TextResourceManager.GetText (SoundFile, 0);
          if (sFileName.StartsWith ("$Invisible$")) {
            sFileName = sFileName.Substring ("$Invisible$".Length);
          }
          // The wave data is read through the outer context, using the same alarm\ path that
          // CreateImage builds.
          this.WaveFileData = ctxt.ReadExternalFile ("alarm\\" + sFileName);
        }
      }
      this.Volume = (Volume)clAlarmGeneralCtxt.ReadElementDataByte ();
      LoadImageContext clChildContext;
      // Reads child headers until none are left; only AlarmMessage children are created, and
      // anything else is traced and skipped.
      while ((clChildContext = clAlarmGeneralCtxt.ReadElementHeader ()) != null) {
        Element el = null;
        switch (clChildContext.CurrentParamDesc) {
        case ParamDesc.AlarmMessage:
          el = new AlarmMessage ();
          break;
        default:
          Trace.WriteLine (String.Format ("W#Timer.LoadFromImage: ignoring unexpected child {0}", clChildContext.CurrentParamDesc));
          break;
        }
        if (el != null) {
          el.LoadFromImage (clChildContext);
          this.AddChild (el);
        }
      }
    }


    protected AlarmModule (SerializationInfo clInfo, StreamingContext clContext) : base (clInfo, clContext) {
    }

    /// <summary>
    /// Data serialized with a version below 5 has no sound fields, so they get a standard sound and
    /// no file or wave data; every other field, and all newer data, goes to the base class.
    /// </summary>
    protected override object LoadFieldValueFromOldData (SerializationInfo clInfo, byte bSerializeVersion, FieldInfo clField) {
      if (bSerializeVersion < 5) {
        if (clField.Name == "m_enAlarmSound") {
          return AlarmSoundType.Standard;
        } else if (clField.Name == "m_clSoundFile") {
          return null;
        } else if (clField.Name == "m_clWaveFileData") {
          return null;
        }
      }
      return base.LoadFieldValueFromOldData (clInfo, bSerializeVersion, clField);
    }
  }
}
