#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using Ixlavik.TouchPanel2V20.ResourceFactory;

#endregion /* Using Directives */

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// Ist das Element zur Parametrierung der Szenenwerte eines Kanalaktors/ -treibers für eine Szenentaste.
    /// </summary>
    [Serializable]
    [LocalizedText("ElementClass_SceneModule")]
    [UIImage(UIElementImageIndex.SceneModule)]
    public class SceneModule : FunctionElement
    {
        #region private Attributes

        /// <summary>
        /// Defaults set in the constructor are kept equal to the DefaultValue attributes of
        /// SceneMode, SceneDelay and SceneCallRemote.
        /// </summary>
        private SceneMode m_enSceneMode;
        private byte m_bSceneDelay;
        private SceneCallRemote m_enSceneCallRemote;
        private TextRef m_clChannelsCaption;

        #endregion /* private Attributes */

        #region Konstruktoren

        /// <summary>
        /// Initialisiert das Element SceneModule.
        /// </summary>
        public SceneModule()
        {
            m_enSceneMode = SceneMode.All;
            m_bSceneDelay = 50;
            m_enSceneCallRemote = SceneCallRemote.PlayIdle;
        }

        #endregion /* Konstruktoren */

        #region Eigenschaften

        /// <summary>
        /// Liefert oder setzt die Eigenschaft SceneMode.
        /// </summary>
        [LocalizedText("ElementSceneModule_SceneMode", "2|PropCategory_Function")]
        [DisplayOrder(200)]
        [DefaultValue(SceneMode.All)]
        public SceneMode SceneMode
        {
            get
            {
                return m_enSceneMode;
            }
            set
            {
                // PropertyChanged fires only on a real change, so assigning an equal value raises
                // no notification.
                if (value != m_enSceneMode)
                {
                    SceneMode enOldValue = m_enSceneMode;
                    m_enSceneMode = value;
                    PropertyChanged("SceneMode", enOldValue, m_enSceneMode);
                }
            }
        }

        /// <summary>
        /// Liefert oder setzt die Eigenschaft SceneDelay.
        /// </summary>
        [LocalizedText("ElementSceneModule_SceneDelay", "2|PropCategory_Function")]
        [Range((byte)25, (byte)100)]
        [DisplayOrder(210)]
        [DefaultValue((byte)50)]
        public byte SceneDelay
        {
            get
            {
                return m_bSceneDelay;
            }
            set
            {
                // Valid delays are 25 to 100, matching the Range attribute; the default of 50 lies
                // inside.
                if ((value < 25) || (value > 100))
                {
                    ReportPropertyOutOfRange("SceneDelay", value);
                }
                if (value != m_bSceneDelay)
                {
                    byte bOldValue = m_bSceneDelay;
                    m_bSceneDelay = value;
                    PropertyChanged("SceneDelay", bOldValue, m_bSceneDelay);
                }
            }
        }

        /// <summary>
        /// Liefert oder setzt die Eigenschaft SceneCallRemote.
        /// </summary>
        [LocalizedText("ElementSceneModule_SceneCallRemote", "2|PropCategory_Function")]
        [DisplayOrder(220)]
        [ReadOnly(true)]
        [DefaultValue(SceneCallRemote.PlayIdle)]
        public SceneCallRemote SceneCallRemote
        {
            get
            {
                return m_enSceneCallRemote;
            }
            set
            {
                if (value != m_enSceneCallRemote)
                {
                    SceneCallRemote enOldValue = m_enSceneCallRemote;
                    m_enSceneCallRemote = value;
                    PropertyChanged("SceneCallRemote", enOldValue, m_enSceneCallRemote);
                }
            }
        }

        /// <summary>
        /// Built on first read and cached, e.g. "&lt;channel label&gt; 1-4" for four channels;
        /// building it needs Root.Device.
        /// </summary>
        [Browsable(false)]
        public TextRef ChannelsCaption
        {
            get
            {
                if (m_clChannelsCaption == null)
                {
                    ushort wChildCount = (ushort)Children.GetCountOfType(typeof(SceneChannel));
                    TextResourceManager clTextMgr = Root.Device.TextResourceManager;
                    string sChannelsCaption = string.Format("{0} 1-{1}", ResFactory.ResourceManager.GetString("ElementClass_SceneChannel"), wChildCount);
                    m_clChannelsCaption =
                        clTextMgr.FindOrAddTextResource(sChannelsCaption);
                }
                return m_clChannelsCaption;
            }
            set
            {
                m_clChannelsCaption = value;
            }
        }

        #endregion /* Eigenschaften */

        #region Methoden

        public override void InitializeCaption()
        {
            var root = Root;
            // Without a root, a device or a text resource manager the caption is left unchanged.
            if (root == null) return;
            if (root.Device == null) return;
            var textResManager = root.Device.TextResourceManager;
            if (textResManager == null) return;
            var caption = GetStdCaption(textResManager, UniquenessRule.None);
            Caption = textResManager.FindOrAddTextResource(caption);
        }

        /// <summary>
        /// Teilt mit, welche Unterelement von diesem Element bei als neue Unterelement akzeptiert werden.
        /// </summary>
        public override Type[] PossibleChildTypes
        {
            get
            {
                return new Type[] { typeof(SceneChannel), typeof(Scene) };
            }
        }

        /// <summary>
        /// Sagt, wieviele Exemplare eines bestimmten Typs von Unterelementen bei diesem Element zugefügt werden können.
        /// </summary>
        /// <param name="clType">
        /// Typ, von dem ein weiteres Exemplar zugefügt werden soll; muss von <see cref="PossibleChildTypes"/> geliefert worden sein.
        /// </param>
        /// <returns>
        /// Die Anzahl der Exemplare, die theoretisch zugefügt werden können; 
        /// muss 0 sein bei ungültigem <paramref name="clType"/>.
        /// </returns>
        public override int CanAddChildren(Type clType)
        {
            // A base result of 0 for an unsupported type is returned as is.
            int nCanChildren = base.CanAddChildren(clType);
            if (nCanChildren != 0)
            {
                if (clType == typeof(SceneChannel))
                {
                    // At most 15 channels; the difference is clamped at 0 in case more already
                    // exist.
                    nCanChildren = (15 - Children.GetCountOfType(clType));
                    if (nCanChildren < 0)
                    {
                        nCanChildren = 0;
                    }
                }
                else if (clType == typeof(Scene))
                {
                    // Each scene holds one value per channel, so no scene can be added before the
                    // first channel; at most 8 scenes.
                    if (Children[typeof(SceneChannel)] == null)
                    {
                        nCanChildren = 0;
                    }
                    else
                    {
                        nCanChildren = (8 - Children.GetCountOfType(clType));
                        if (nCanChildren < 0)
                        {
                            nCanChildren = 0;
                        }
                    }
                }
            }
            return nCanChildren;
        }

        /// <summary>
        /// Liefert für den Standardstrukturknoten den Standardeinfügeindex des gegebenen Sortierabschnitts.
        /// </summary>
        /// <param name="clChild">das Unterelement (passend zum Sortierabschnitt), das den Knoten darstellt.</param>
        /// <returns>der Strukturkonten</returns>
        protected override int GetChildDefaultPosition(Element clChild)
        {
            // Channels are inserted before the first Scene so that all channels precede all
            // scenes, the order CreateImage and LoadFromImage rely on.
            if (clChild is SceneChannel)
            {
                return Children.IndexOf(typeof(Scene));
            }
            else if (clChild is Scene)
            {
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Prüft, ob das angegebene Element an die gewünschte Stelle verschoben werden darf.
        /// </summary>
        /// <param name="clElement">das zu verschiebende Element</param>
        /// <param name="sdwIndex">
        /// der gewünschte Index, an den das Element verschoben werden soll; darf -1 sein als Hinweis, 
        /// dass das Element nur an eine andere Stelle in seiner gegenwärtigen Eltern-Element verschoben werden soll.
        /// </param>
        /// <returns>
        /// <c>false</c> falls das ELement nie an diese Stelle verschoben werden darf.
        /// </returns>
        public override bool CanMoveElement(Element clElement, int sdwIndex)
        {
            // Children never move: scene values are stored by channel position, so reordering
            // channels would pair values with other channels.
            return false;
        }

        /// <summary>
        /// Entscheidet, ob die Struktur unterhalb dieses Element ein Exemplar mit den gegebenen Typ und der 
        /// gegebenen Caption einfügen darf. 
        /// </summary>
        /// <param name="clOriginal">das Element, von dem eine Kopie zugefügt werden soll.</param> 
        /// <param name="sdwIndex">
        /// der Index der Position der Struktur, an den das Exemplar eingefügt werden soll 
        /// (-1 für voranstellen, <see cref="Children"/>.<see cref="ElementCollection.Count"/> für anfügen).
        /// </param>
        public override bool CanAddCopyOf(Element clOriginal, int sdwIndex)
        {
            if (!base.CanAddCopyOf(clOriginal, sdwIndex))
            {
                return false;
            }
            else if (sdwIndex == -1)
            {
                // Once the base check passes, index -1 is always accepted.
                return true;
            }
            else if (clOriginal is SceneChannel)
            {
                // A channel copy is accepted only at the boundary, before the first Scene or at
                // the end when there is none; e.g. with 3 channels and 2 scenes only index 3.
                int nBeginSceneIndex = Children.IndexOf(typeof(Scene));
                if (sdwIndex == (nBeginSceneIndex == -1 ? Children.Count : nBeginSceneIndex))
                {
                    return true;
                }
            }
            else if (clOriginal is Scene)
            {
                // Scene copies are accepted only at the end.
                if (sdwIndex == Children.Count)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Bestimmt, ob das gegebenene Unterelement von diesem Element gelöscht werden darf.
        /// </summary>
        /// <param name="clChild">das Element, das gelöscht werden soll.</param> 
        /// <returns><c>true</c> falls das ein Element nie gelöscht werden darf.</returns>
        public override bool CanDeleteChild(Element clChild)
        {
            if (!base.CanDeleteChild(clChild))
            {
                return false;
            }

            // Only the last child of a run of equal type may be deleted, so the remaining channels
            // keep their positions and the scene values bound to them stay aligned.
            int nIndexChild = Children.IndexOf(clChild);
            if ((nIndexChild == Children.Count - 1)
                || (Children[nIndexChild + 1].GetType() != clChild.GetType()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Erzeugt ein Byte-für-Byte-Abbild für dieses Element und seinen Unterbaum in einen Datenstrom. 
        /// </summary>
        /// <param name="ctxt">modul-internes Kontext-Objekt, von wo der Datenstrom bezogen werden kann.</param>
        public override void CreateImage(CreateImageContext ctxt)
        {
            InvalidateCommunicationObjectIndexes();

            // Layout: SceneConfiguration holds caption, mode, delay and remote-call bytes, then
            // one SceneDatatypeValue element, then one SceneValue element per scene. LoadFromImage
            // reads the same order.
            ushort wOffsHALSceneConfig = ctxt.WriteElementHeader(0, ParamDesc.SceneConfiguration);

            ctxt.WriteElementData(Caption);
            ctxt.WriteElementData((byte)SceneMode);
            ctxt.WriteElementData(SceneDelay);
            ctxt.WriteElementData((byte)SceneCallRemote);

            // 0xFFFF marks no object index yet; the first index obtained, from the module and then
            // from its channels in order, is kept.
            ushort wObjIndex = 0xFFFF;
            ushort wDefaultObjIndex = 0xFFFF;
            // With fix-up data present no objects are created here; the two words stay 0xFFFF and
            // are patched later through FixUpCommunicationObjects.
            if (ctxt.m_astRegisterFixUpCommunicationObjectsData == null)
            {
                ctxt.CreateCommunicationObjects(VisibleCommunicationObjects,
                    out wObjIndex, out wDefaultObjIndex);
            }

            ushort wChildCount = (ushort)Children.GetCountOfType(typeof(SceneChannel));
            // Types in channel order, used below to decide per value whether 1-byte rounding
            // applies.
            SceneValueType[] aclSceneValueTypes = new SceneValueType[wChildCount];

            ushort wOffsHALDatatypeValue = ctxt.WriteElementHeader(0, ParamDesc.SceneDatatypeValue);

            // The cached caption is cleared so it reflects the current channel count.
            m_clChannelsCaption = null;
            ctxt.WriteElementData(ChannelsCaption);
            int iChildCount = 0;
            foreach (Element clChild in Children)
            {
                if (clChild is SceneChannel)
                {
                    SceneChannel clChannel = (SceneChannel)clChild;
                    ctxt.WriteElementData((byte)clChannel.SceneValueType);
                    aclSceneValueTypes[iChildCount++] = ((SceneChannel)clChild).SceneValueType;

                    if (ctxt.m_astRegisterFixUpCommunicationObjectsData == null)
                    {
                        ushort wOject;
                        ushort wDefaultObject;
                        ctxt.CreateCommunicationObjects(clChannel.VisibleCommunicationObjects,
                            out wOject, out wDefaultObject);
                        if (wObjIndex == 65535)
                        {
                            wObjIndex = wOject;
                        }
                        if (wDefaultObjIndex == 65535)
                        {
                            wDefaultObjIndex = wDefaultObject;
                        }
                    }

                }
            }
            if (ctxt.m_astRegisterFixUpCommunicationObjectsData != null)
            {
                // The registered offset is where the two object index words are written next.
                ctxt.RegisterFixUpCommunicationObjects(this, ctxt.GetCurrentSize());
            }

            // These two words must stay last in SceneDatatypeValue: LoadFromImage reads channel
            // type bytes while more than 4 bytes remain.
            ctxt.WriteElementData(wObjIndex);
            ctxt.WriteElementData(wDefaultObjIndex);

            ctxt.PatchElementSize(wOffsHALDatatypeValue);

            byte bSceneCount = 0;
            foreach (Element clChild in Children)
            {
                if (clChild is Scene)
                {
                    Scene clScene = (Scene)clChild;
                    ushort wOffsHALChannelValue = ctxt.WriteElementHeader(0, ParamDesc.SceneValue);

                    ctxt.WriteElementData(clScene.Caption);
                    // Sequence number of the scene, 0 to 7 given the limit of 8 scenes;
                    // LoadFromImage skips it.
                    ctxt.WriteElementData(bSceneCount);
                    byte[] abyChannelValues = clScene.SceneValues;
                    byte[] abyChannelValuesFromImage = clScene.SceneValuesFromImage;
                    // Precondition: each scene's SceneValues has at least one entry per channel.
                    for (int i = 0; i < wChildCount; i++)
                    {
                        byte byValue = abyChannelValues[i];
                        // If a loaded 1-byte value was changed only by the rounding in
                        // LoadFromImage, the raw loaded byte is written back, so loading and
                        // saving leaves the device value as it was; any other edit is written as
                        // edited.
                        if ((abyChannelValuesFromImage != null)
                            && (aclSceneValueTypes[i] == SceneValueType.Size1Byte)
                            && (abyChannelValuesFromImage[i] != byValue))
                        {
                            byte byRounded = GetRounded1ByteValue(abyChannelValuesFromImage[i]);
                            if (byValue == byRounded)
                            {
                                // der geladene Wert wird gesichert, weil er sonst bei nächsten Ladung
                                // auf den gerundeten Wert gesetzt wird.
                                byValue = abyChannelValuesFromImage[i];
                            }
                        }
                        ctxt.WriteElementData(byValue);
                    }

                    ctxt.PatchElementSize(wOffsHALChannelValue);

                    bSceneCount++;
                }
            }

            // Patched last so the outer size covers all nested elements.
            ctxt.PatchElementSize(wOffsHALSceneConfig);
        }

        /// <summary>
        /// Aktualisiert das Byte-für-Byte-Abbild, um die Werte der Kommunikationsobjekte zu korrigieren.
        /// </summary>
        /// <param name="ctxt">Kontextobjekt, in dem das Byte-für-Byte-Abbild gespeichert ist</param>
        /// <param name="wOffsObjIndex">der Index des Elements im Knoten- bzw. Elementstrom für Kommunikationsobjekte</param> 
        public override void FixUpCommunicationObjects(CreateImageContext ctxt, ushort wOffsObjIndex)
        {
            // Objects are created in the same order as in CreateImage and LoadFromImage: the
            // module's own first, then each channel's in child order. All three must stay in step.
            ushort wObject;
            ushort wDefaultObject;
            ctxt.CreateCommunicationObjects(VisibleCommunicationObjects,
                    out wObject, out wDefaultObject);
            foreach (Element clChild in Children)
            {
                if (clChild is SceneChannel)
                {
                    SceneChannel clChannel = (SceneChannel)clChild;
                    ushort wTmpObject = 0xFFFF;
                    ushort wTmpDefaultObject = 0xFFFF;
                    ctxt.CreateCommunicationObjects(clChannel.VisibleCommunicationObjects,
                            out wTmpObject, out wTmpDefaultObject);
                    if (wObject == 65535)
                    {
                        wObject = wTmpObject;
                    }
                    if (wDefaultObject == 65535)
                    {
                        wDefaultObject = wTmpDefaultObject;
                    }
                }
            }
            ctxt.PatchObjectIndexes(wOffsObjIndex, wObject, wDefaultObject);
        }

        /// <summary>
        /// Lädt in diesem Element und seinen Unterbaum (Unterelemente) von einem Datenstrom.
        /// </summary>
        /// <param name="ctxt">modul-internes Kontext-Objekt, wo der Datenstrom entnommen werden kann.</param>
        public override void LoadFromImage(LoadImageContext ctxt)
        {
            // Setters are used, so each loaded value raises PropertyChanged when it differs, and
            // SceneDelay passes through its range check.
            Caption = ctxt.ReadElementDataTextRef();
            SceneMode = (SceneMode)ctxt.ReadElementDataByte();
            SceneDelay = ctxt.ReadElementDataByte();
            SceneCallRemote = (SceneCallRemote)ctxt.ReadElementDataByte();
            ushort wObject = 0xFFFF;
            ushort wDefaultObject = 0xFFFF;
            LoadImageContext ctxtDatatypeValues = ctxt.ReadElementHeader();
            // Without SceneDatatypeValue only the four scalar settings are loaded; no channels,
            // scenes or communication objects.
            if (ctxtDatatypeValues == null)
            {
                Trace.WriteLine("W#SceneModule.LoadFromImage: Missing SceneDatatypeValue");
                return;
            }
            if (ctxtDatatypeValues.CurrentParamDesc != ParamDesc.SceneDatatypeValue)
            {
                Trace.WriteLine(string.Format("W#SceneModule.LoadFromImage: unexpected child {0} (expected SceneDatatypeValue)", ctxtDatatypeValues.CurrentParamDesc));
                throw new LoadImageException(ctxt.CurrentParamDesc, LoadImageException.Reason.UnexpectedParamDesc, ParamDesc.SceneDatatypeValue);
            }
            ctxtDatatypeValues.ReadElementDataTextRef();
            // Every byte before the final 4 is a channel type; e.g. 7 bytes left after the caption
            // give 3 channels plus two words.
            while (ctxtDatatypeValues.ElementDataBytesLeft > 4)
            {
                SceneChannel clChild = new SceneChannel();
                clChild.SceneValueType = (SceneValueType)ctxtDatatypeValues.ReadElementDataByte();
                AddChild(clChild);
            }
            wObject = ctxtDatatypeValues.ReadElementDataWord();
            wDefaultObject = ctxtDatatypeValues.ReadElementDataWord();

            // Counts all channels, including any present before loading.
            ushort wChildCount = (ushort)Children.GetCountOfType(typeof(SceneChannel));
            SceneValueType[] aclSceneValueTypes = new SceneValueType[wChildCount];
            int iChildCount = 0;
            foreach (Element clChild in Children)
            {
                if (clChild is SceneChannel)
                {
                    aclSceneValueTypes[iChildCount++] = ((SceneChannel)clChild).SceneValueType;
                }
            }

            // All remaining nested elements must be SceneValue; any other type throws.
            while (!ctxt.IsElementDataConsumed)
            {
                LoadImageContext ctxtChannelValue = ctxt.ReadElementHeader();
                if (ctxtChannelValue == null)
                {
                    Trace.WriteLine("W#SceneModule.LoadFromImage: Missing SceneValue");
                    return;
                }
                if (ctxtChannelValue.CurrentParamDesc != ParamDesc.SceneValue)
                {
                    Trace.WriteLine(string.Format("W#SceneModule.LoadFromImage: unexpected child {0} (expected SceneValue)", ctxtChannelValue.CurrentParamDesc));
                    throw new LoadImageException(ctxt.CurrentParamDesc, LoadImageException.Reason.UnexpectedParamDesc, ParamDesc.SceneValue);
                }
                Scene clChild = new Scene();
                clChild.Caption = ctxtChannelValue.ReadElementDataTextRef();
                // The stored scene number is ignored; scenes are numbered by position.
                ctxtChannelValue.ReadElementDataByte();
                // Reads exactly one byte per channel.
                byte[] abyChannelValues = ctxtChannelValue.ReadElementData(wChildCount);
                byte[] abyValues = new byte[wChildCount];
                for (int i = 0; i < wChildCount; i++)
                {
                    // 1-byte values are kept rounded in SceneValues, while the raw bytes go to
                    // SceneValuesFromImage so CreateImage can write them back unchanged.
                    if (aclSceneValueTypes[i] == SceneValueType.Size1Byte)
                    {
                        abyValues[i] = GetRounded1ByteValue(abyChannelValues[i]);
                    }
                    else
                    {
                        abyValues[i] = abyChannelValues[i];
                    }
                }
                clChild.SceneValues = abyValues;
                clChild.SceneValuesFromImage = abyChannelValues;
                AddChild(clChild);
            }

            // Same order as in CreateImage: the module's objects first, then each channel's.
            ArrayList clObjects = new ArrayList();
            clObjects.AddRange(VisibleCommunicationObjects);
            foreach (Element clChild in Children)
            {
                if (clChild is SceneChannel)
                {
                    clObjects.AddRange(clChild.VisibleCommunicationObjects);
                }
            }
            ctxt.ReadCommunicationObjects((CommunicationObject[])clObjects.ToArray(typeof(CommunicationObject)),
                wObject, wDefaultObject);
        }

        /// <summary>
        /// Rundet den 16-Bit-Wert auf den entsprechenden 8-Bit-Wert.
        /// </summary>
        /// <param name="value">der aufzurundende Wert.</param> 
        /// <returns>der gerundete Wert</returns>
        private byte GetRounded1ByteValue(byte value)
        {
            // 2, 3 and 4 pass through unchanged.
            if ((value == 2) ||
                (value == 3) ||
                (value == 4))
                return value;

            // Picks the nearest SceneValue8Bit member, skipping Locked, Reserved3 and Reserved4.
            // Because the comparison is strict, on a tie the member found first is kept, starting
            // with Val0Percent; a value equally far from Val0Percent and another member stays at
            // Val0Percent.
            SceneValue8Bit eRoundedValue = SceneValue8Bit.Val0Percent;
            Type clType = typeof(SceneValue8Bit);
            System.Reflection.FieldInfo[] aclFields = clType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            foreach (System.Reflection.FieldInfo clField in aclFields)
            {
                SceneValue8Bit eAct = (SceneValue8Bit)clField.GetValue(null);
                
                // Die folgenden Werte dürfen nicht gerundet werden.
                if( (eAct == SceneValue8Bit.Locked) ||
                    (eAct == SceneValue8Bit.Reserved3) ||
                    (eAct == SceneValue8Bit.Reserved4) )
                    continue;
                
                if (Math.Abs(value - (byte)eAct) < Math.Abs(value - (byte)eRoundedValue))
                {
                    eRoundedValue = eAct;
                }
            }
            return (byte)eRoundedValue;
        }

        #endregion /* Methoden */

        #region Serialisierung

        /// <summary>
        /// Initialisiert das SceneModul aus der gegebenen Serialisierungsinformation
        /// </summary>
        /// <param name="clInfo">Serialisierungsinformation, aus der das SceneModul initialisiert wird.</param> 
        /// <param name="clContext">Details zum Serialisierungskontext, ignoriert.</param> 
        protected SceneModule(SerializationInfo clInfo, StreamingContext clContext)
            : base(clInfo, clContext)
        {
        }

        #endregion /* Serialisierung */
    }
}
