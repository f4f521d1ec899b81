using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests.StateMachine
{
    using global::Configuration;
    using BcuInterfacing;
    using FileHandling.Logging;
    using TableManagement;
    using Tests.Bus;
    using Tests.Configuration;
    using VisualStateInterface;
    using VisualStateInterface.Definitions.InteractionUnit;

    /// <summary>
    /// 025 StateMachine as the device program joins it (022 Program.cs): Config from an image with
    /// buttons, BcuInterface on the BCU stand-in, TableManager on an internal objects table; the
    /// native engine is the managed stand-in in stubs/StateMachineInteractionUnit.
    /// </summary>
    public class StateMachineTests : IDisposable
    {
        /// <summary>
        /// abButton writes this as the default internal object reference, which comes out as FF FF.
        /// </summary>
        const ushort cwNone = 0xFFFF;
        /// <summary>
        /// The lock test writes this object through TableManager; the button itself references
        /// cwLockObject.
        /// </summary>
        const ushort cwLockSource = 0x100;
        const ushort cwLockObject = 0x101;

        readonly string m_strDirectory;
        readonly string m_strEtsPlugIn;
        BcuStandInFixture m_clBcu;
        BcuInterface m_clBcuInterface;
        TableManager m_clTableManager;
        Config m_clConfiguration;
        StateMachine m_clStateMachine;
        /// <summary>
        /// Filled from state machine event handlers, which may run on other threads, so every
        /// access locks the list.
        /// </summary>
        readonly List<Exception> m_clExceptions = new List<Exception>();
        readonly List<string> m_clIndications = new List<string>();
        /// <summary>
        /// Incremented with Interlocked in OnHeartBeat and polled by the init test.
        /// </summary>
        int m_sdwHeartBeats;

        public StateMachineTests()
        {
            // A fresh GUID for each instance keeps runs from sharing files, and putting every
            // component directory under it lets Dispose remove them all in one delete.
            m_strDirectory = Path.Combine(Path.GetTempPath(), "StateMachineTests" + Guid.NewGuid().ToString("N"));
            m_strEtsPlugIn = Path.Combine(m_strDirectory, "EtsPlugIn");
        }

        public void Dispose()
        {
            if (m_clStateMachine != null)
            {
                m_clStateMachine.HeartBeat -= OnHeartBeat;
            }
            if (m_clBcuInterface != null)
            {
                m_clBcuInterface.Dispose();
            }
            if (m_clBcu != null)
            {
                m_clBcu.Dispose();
            }
            try
            {
                // DirectoryNotFoundException derives from IOException, so a directory that was
                // never created is ignored along with files still held open, and cleanup does not
                // hide the test's own result.
                Directory.Delete(m_strDirectory, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>A button block (size 39) as Config.Read() reads it; a two-button one takes two instances.</summary>
        static byte[] abButton(ButtonFunction enFunction, ushort wExternal, byte bValue = 0, byte bSceneNumber = 0,
            bool boLockable = false, LockBehavior enLockBehavior = LockBehavior.KeepStateAndLock, bool boSendOnUnlock = false, ushort wInternal = cwNone,
            ButtonControlPhilosophy enPhilosophy = ButtonControlPhilosophy.OneButton)
        {
            // The payload is 36 bytes: a leading 1, sixteen 0xFF bytes, then nineteen function
            // fields.
            List<byte> clPayload = new List<byte> { 1 };
            for (int i = 0; i < 16; i++)
            {
                clPayload.Add(0xFF);
            }
            // Object references go high byte first, so wExternal 5 becomes 00 05 and the default
            // wInternal cwNone becomes FF FF; booleans become 1 or 0.
            clPayload.AddRange(new byte[] { 0, (byte)enPhilosophy, (byte)enFunction, bValue, bSceneNumber, 0xFF, 0xFF, 0xFF, 0xFF, 0,
                (byte)(boLockable ? 1 : 0), 0xFF, 0xFF, (byte)enLockBehavior, (byte)(boSendOnUnlock ? 1 : 0),
                (byte)(wExternal >> 8), (byte)wExternal, (byte)(wInternal >> 8), (byte)wInternal });
            return ConfigImage.abBlock((byte)ParamDesc.Button, ConfigImage.cwNoText, clPayload.ToArray());
        }

        /// <summary>Scene configuration with 1-bit value objects from wExternal on, and scene 1's values.</summary>
        static byte[] abScenes(SceneMode enMode, ushort wExternal, params SceneValue1Bit[] aenScene1)
        {
            // Types get one Width1Bit per value, then wExternal high byte first and FF FF; values
            // start with 1. Example: (mode, 40, Deleted, OnDown) gives types W, W, 00, 28, FF, FF
            // and values 1, Deleted, OnDown.
            List<byte> clTypes = new List<byte>();
            List<byte> clValues = new List<byte> { 1 };
            foreach (SceneValue1Bit enValue in aenScene1)
            {
                clTypes.Add((byte)SceneValueType.Width1Bit);
                clValues.Add((byte)enValue);
            }
            clTypes.AddRange(new byte[] { (byte)(wExternal >> 8), (byte)wExternal, 0xFF, 0xFF });
            // Both lists become child blocks nested inside the scene configuration block; the
            // storage test expects its two values on objects 40 and 41, consecutive from
            // wExternal.
            return ConfigImage.abBlock((byte)ParamDesc.SceneConfiguration, ConfigImage.cwNoText, new byte[] { (byte)enMode, 25, 0 },
                ConfigImage.abBlock((byte)ParamDesc.SceneDatatypeValue, ConfigImage.cwNoText, clTypes.ToArray()),
                ConfigImage.abBlock((byte)ParamDesc.SceneValue, ConfigImage.cwNoText, clValues.ToArray()));
        }

        /// <summary>
        /// tables_i.hex: one group address that joins internal object 0x100 (the lock source) to the
        /// button's lock object 0x101, both 1 bit, communication/write/transmit enabled.
        /// </summary>
        void WriteTables(string strFile)
        {
            // HexRecord computes each record's checksum, and the file is closed with the standard
            // Intel HEX end-of-file record.
            StringBuilder clHex = new StringBuilder();
            HexRecord(clHex, 0x0800, 0x09, 0x00);
            HexRecord(clHex, 0x0802, 0x0A, 0x00);
            HexRecord(clHex, 0x0804, 0x0B, 0x00);
            HexRecord(clHex, 0x0900, 0x00, 0x01, 0x08, 0x01);
            HexRecord(clHex, 0x0A00, 0x00, 0x02, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x01);
            HexRecord(clHex, 0x0B00, 0x00, 0x02, 0x0C, 0x00, 0x0C, 0x01, 0x5C, 0x00, 0x0C, 0x02, 0x5C, 0x00);
            clHex.Append(":00000001FF\r\n");
            File.WriteAllText(strFile, clHex.ToString());
        }

        /// <summary>
        /// Appends one Intel HEX data record (type 00): byte count, four-digit address, type, data,
        /// checksum and CRLF.
        /// </summary>
        static void HexRecord(StringBuilder clHex, ushort wAddress, params byte[] abData)
        {
            // The sum is seeded with the count and both address bytes; record type 00 adds
            // nothing.
            int iSum = abData.Length + (wAddress >> 8) + (wAddress & 0xFF);
            clHex.Append(':').Append(abData.Length.ToString("X2")).Append(wAddress.ToString("X4")).Append("00");
            foreach (byte bData in abData)
            {
                clHex.Append(bData.ToString("X2"));
                iSum += bData;
            }
            // The checksum is the low byte of the negated sum, so all bytes of the record add up
            // to zero modulo 256. Example: address 0x0800 with data 09 00 sums 02+08+00+09+00 =
            // 0x13, which gives ED and the line :020800000900ED.
            clHex.Append(((byte)-iSum).ToString("X2")).Append("\r\n");
        }

        /// <summary>
        /// Writes the image (general settings page, then a function page with the blocks), joins the
        /// parts as 022 Program.cs does and starts the state machine.
        /// </summary>
        void Start(params byte[][] aabFunctionPage)
        {
            // The image must be on disk before Config is created; the storage test later reads the
            // same directory back.
            ConfigImage.strWrite(m_strEtsPlugIn, 0x0202, 0,
                ConfigImage.abPage((byte)ParamDesc.PageGeneric, ConfigImage.cwNoText, 1, ConfigImage.abGeneralSettings(1, 2)),
                ConfigImage.abPage((byte)ParamDesc.PageFunction, ConfigImage.cwNoText, 2, aabFunctionPage));
            ConfigImage.Text(m_strEtsPlugIn, 1, 0x0000, "en=English");
            string strTables = Path.Combine(m_strEtsPlugIn, "tables_i.hex");
            WriteTables(strTables);

            m_clConfiguration = new Config(m_strEtsPlugIn, Path.Combine(m_strDirectory, "Configuration"), LogLevel.Off);
            m_clConfiguration.Read();
            m_clBcu = new BcuStandInFixture();
            foreach (Page clPage in m_clConfiguration.clPages)
            {
                foreach (InteractionUnit clUnit in clPage.clInteractionUnits)
                {
                    // the BCU holds every object the image uses, at 0
                    if (clUnit is TButton) m_clBcu.Command("set " + clUnit.wObjectReferenceExternal + " 00");
                    // Scene value objects are also set to 00; the storage test relies on object 41
                    // still being 00 when the scene is stored.
                    if (clUnit is SceneConfiguration)
                    {
                        foreach (SceneConfiguration.SceneValueObject clObject in ((SceneConfiguration)clUnit).aclSceneValueObjects)
                        {
                            m_clBcu.Command("set " + clObject.wObjectReferenceExternal + " 00");
                        }
                    }
                }
            }
            m_clBcuInterface = new BcuInterface(m_clBcu.PortName, 115200, Path.Combine(m_strDirectory, "BcuInterface"), LogLevel.Off);
            m_clBcuInterface.Open();
            m_clTableManager = new TableManager(strTables, Path.Combine(m_strDirectory, "TableManagement"), LogLevel.Off);

            // Verbose logging is required, because the init and bus-update tests search this log
            // for event lines.
            m_clStateMachine = new StateMachine(m_clConfiguration, m_clBcuInterface, m_clTableManager, Path.Combine(m_strDirectory, "VisualStateInterface"), LogLevel.Verbose);
            // The handlers are attached before Init so that anything raised during initialisation
            // is caught. Indications are stored as "instance event", for example "3 Locked".
            m_clStateMachine.OnExceptionOccured += e => { lock (m_clExceptions) m_clExceptions.Add(e); };
            m_clStateMachine.OnLockingIndication += (b, e) => { lock (m_clIndications) m_clIndications.Add(b + " " + e); };
            m_clStateMachine.OnStoringSceneIndication += (b, e) => { lock (m_clIndications) m_clIndications.Add(b + " " + e); };
            m_clStateMachine.HeartBeat += OnHeartBeat;
            m_clStateMachine.Init();
            m_clTableManager.Init();
        }

        void OnHeartBeat(int sdwTicks)
        {
            Interlocked.Increment(ref m_sdwHeartBeats);
        }

        /// <summary>The instance Config gave the button on wExternal.</summary>
        byte bInstance(ushort wExternal)
        {
            // Only TButton units are searched and the first match wins. An object with no button
            // throws, so a mistyped test fails at once.
            foreach (Page clPage in m_clConfiguration.clPages)
            {
                foreach (InteractionUnit clUnit in clPage.clInteractionUnits)
                {
                    if (clUnit is TButton && clUnit.wObjectReferenceExternal == wExternal)
                    {
                        return (byte)clUnit.wStateMachineInstance;
                    }
                }
            }
            throw new ArgumentException("no button on object " + wExternal);
        }

        /// <summary>A touch as 022 BusinessLogic sends it: Push, then Release after iHoldMs.</summary>
        void Touch(ushort wExternal, int iHoldMs = 0)
        {
            // Push and Release each repeat the instance lookup. Without a hold time the two events
            // are queued back to back as a short touch; the scene tests use 1500 ms for a long
            // touch.
            m_clStateMachine.AddEvent(new StateMachineEventInteractionUnit(bInstance(wExternal), Events.Push));
            if (iHoldMs > 0)
            {
                Thread.Sleep(iHoldMs);
            }
            m_clStateMachine.AddEvent(new StateMachineEventInteractionUnit(bInstance(wExternal), Events.Release));
        }

        void AssertBus(string strLine)
        {
            Assert.True(m_clBcu.WaitForLine(s => s.StartsWith("bus "), 3000) == strLine, "expected " + strLine);
        }

        static bool boWait(Func<bool> clCondition)
        {
            // Polls every 10 ms for up to 3 s. The condition is tested before the deadline, so a
            // condition that already holds returns at once.
            DateTime stEnd = DateTime.UtcNow.AddSeconds(3);
            while (!clCondition())
            {
                if (DateTime.UtcNow > stEnd)
                {
                    return false;
                }
                Thread.Sleep(10);
            }
            return true;
        }

        bool boIndicated(string strIndication)
        {
            return boWait(() => { lock (m_clIndications) return m_clIndications.Contains(strIndication); });
        }

        string strLog()
        {
            string strFile = Path.Combine(m_strDirectory, "VisualStateInterface", "LogFile.txt");
            // FileShare.ReadWrite lets the log be opened while the state machine still has it open
            // for writing.
            using (FileStream clStream = new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader clReader = new StreamReader(clStream))
            {
                return clReader.ReadToEnd();
            }
        }

        string strExceptions()
        {
            StringBuilder clText = new StringBuilder();
            lock (m_clExceptions)
            {
                foreach (Exception clException in m_clExceptions)
                {
                    // Each exception and its inner exceptions become one line joined by " | ". An
                    // empty list gives "", which the init test asserts.
                    for (Exception e = clException; e != null; e = e.InnerException)
                    {
                        clText.Append(e.Message).Append(" | ");
                    }
                    clText.Append("\n");
                }
            }
            return clText.ToString();
        }

        [Fact]
        public void Init_ResetsEachConfiguredButtonAndStartsTheHeartBeat()
        {
            Start(abButton(ButtonFunction.SwitchTwoButton, 8, enPhilosophy: ButtonControlPhilosophy.TwoButton),
                abButton(ButtonFunction.SwitchToggle, 5), abButton(ButtonFunction.SendValue8bit, 6, 0x7B), abButton(ButtonFunction.Navigation, 7));

            // Three heartbeats show the engine is running before the log is read. Only the resets
            // of the toggle and 8-bit value buttons are checked.
            Assert.True(boWait(() => m_sdwHeartBeats >= 3));
            string strText = strLog();
            Assert.Contains("event: SE_RESET; instance: " + bInstance(5), strText);
            Assert.Contains("event: SE_RESET; instance: " + bInstance(6), strText);
            Assert.Equal("", strExceptions());
        }

        [Fact]
        public void ToggleButton_EachTouchWritesTheInvertedValue()
        {
            Start(abButton(ButtonFunction.SwitchToggle, 5));

            // Start set object 5 to 00, so the first touch writes 01 and the second inverts it
            // back to 00.
            Touch(5);
            AssertBus("bus 5 01");
            Touch(5);
            AssertBus("bus 5 00");
        }

        [Fact]
        public void SwitchAndValueButtons_WriteWhatTheirFunctionSays()
        {
            Start(abButton(ButtonFunction.SwitchOn, 10), abButton(ButtonFunction.SwitchOff, 11), abButton(ButtonFunction.PushOnReleaseOff, 12),
                abButton(ButtonFunction.PushOffReleaseOn, 13), abButton(ButtonFunction.SendValue8bit, 14, 0x7B));

            Touch(10);
            AssertBus("bus 10 01");
            Touch(11);
            AssertBus("bus 11 00");
            // Push-on/release-off yields two bus lines, the push value first and then the release
            // value; AssertBus reads them in that order.
            Touch(12);
            AssertBus("bus 12 01");
            AssertBus("bus 12 00");
            Touch(13);
            AssertBus("bus 13 00");
            AssertBus("bus 13 01");
            Touch(14);
            AssertBus("bus 14 7B");
        }

        [Fact]
        public void SceneButton_WritesItsSceneNumberAndOnALongTouchTheStoreRequest()
        {
            Start(abButton(ButtonFunction.SceneRecallSave, 20, 0, 5));

            // bValue is 0 and the scene number is 5, so a short touch sends 05.
            Touch(20);
            AssertBus("bus 20 05");
            // 0x85 is scene 5 with bit 7 set (0x80 + 0x05), the store request this test expects.
            Touch(20, 1500);
            AssertBus("bus 20 85");
        }

        [Fact]
        public void BusUpdateOfTheButtonsObject_ReachesTheStateMachine()
        {
            Start(abButton(ButtonFunction.SwitchToggle, 5));

            m_clBcu.Command("update 5 01");

            Assert.True(boWait(() => strLog().Contains("event: E_OBJECT_00_UNIVERSAL; instance: " + bInstance(5))));
        }

        [Fact]
        public void LockObject_LocksTheButtonAndReleasesIt()
        {
            Start(abButton(ButtonFunction.SwitchToggle, 5, boLockable: true, enLockBehavior: LockBehavior.OnDownThenLock, boSendOnUnlock: true, wInternal: cwLockObject));
            byte bButton = bInstance(5);

            // Writing 1 to the lock source locks the button; with OnDownThenLock the button first
            // writes 01 to its own object.
            m_clTableManager.WriteObjectValue(cwLockSource, new byte[] { 1 });
            Assert.True(boIndicated(bButton + " Locked"));
            AssertBus("bus 5 01");

            // locked: the touch does nothing; released: the value is sent again, not toggled
            Touch(5);
            m_clTableManager.WriteObjectValue(cwLockSource, new byte[] { 0 });
            Assert.True(boIndicated(bButton + " Released"));
            // Had the locked touch been processed, it would have toggled to 00 and produced a bus
            // line before this one.
            AssertBus("bus 5 01");
        }

        [Fact]
        public void SceneButton_LongTouchStoresTheBusValuesIntoTheConfigurationAndATouchRecallsThem()
        {
            // Scene 1 starts with object 40 deleted and object 41 OnDown; the update puts 01 on
            // object 40, while 41 stays at the 00 that Start set.
            Start(abScenes(SceneMode.StorageTakeOver, 40, SceneValue1Bit.SceneValueDeleted, SceneValue1Bit.OnDown), abButton(ButtonFunction.Scene1, 30));
            byte bButton = bInstance(30);
            m_clBcu.Command("update 40 01");

            Touch(30, 1500);
            Assert.True(boIndicated(bButton + " StoringStart"));
            Assert.True(boIndicated(bButton + " StoringEnd"));
            // A second Config with its own log directory re-reads the image files, so the
            // assertion sees what storing wrote to disk rather than in-memory state.
            Config clWritten = new Config(m_strEtsPlugIn, Path.Combine(m_strDirectory, "Written"), LogLevel.Off);
            clWritten.Read();
            SceneConfiguration clScenes = null;
            foreach (Page clPage in clWritten.clPages)
            {
                foreach (InteractionUnit clUnit in clPage.clInteractionUnits)
                {
                    if (clUnit is SceneConfiguration) clScenes = (SceneConfiguration)clUnit;
                }
            }
            Assert.Equal(SceneValue1Bit.OnDown, clScenes.aclScenes[0][0].enSceneValue1Bit);

            // The recall writes the values taken at storing time in object order: 01 for object 40
            // and 00 for object 41.
            Touch(30);
            AssertBus("bus 40 01");
            AssertBus("bus 41 00");
        }

        [Fact]
        public void EventForAnInstanceNotConfigured_IsReportedAndWritesNothing()
        {
            Start(abButton(ButtonFunction.SwitchToggle, 5));

            // No unit has instance 77. The following touch must still be processed, and its line
            // must be the first bus line, which shows instance 77 wrote nothing.
            m_clStateMachine.AddEvent(new StateMachineEventInteractionUnit(77, Events.Push));
            Touch(5);

            AssertBus("bus 5 01");
            Assert.Contains("Instance: 77 not found", strExceptions());
        }

        [Fact]
        public void EventTheEngineRefuses_IsReportedAndTheEventsQueuedBehindItStillRun()
        {
            Start(abButton(ButtonFunction.SwitchToggle, 5));

            // A raw code is cast to Events. The engine's range error has to be reported without
            // stopping the queue, which the touch reaching the bus then confirms.
            m_clStateMachine.AddEvent(new StateMachineEventInteractionUnit(bInstance(5), (Events)0x7F));
            Touch(5);

            AssertBus("bus 5 01");
            Assert.Contains("Visual state error code: SES_RANGE_ERR", strExceptions());
        }
    }
}
