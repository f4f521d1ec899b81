/*
 * Programs a target microcontroller through its serial bootstrap loader: flash primitives erase,
 * blank-check, write, read and verify address ranges, and three jobs are built on them,
 * programming new firmware with a given serial number, updating firmware while carrying data over
 * from the old image, and merging table data into flash. The public starters copy their arguments
 * into fields and start a thread; the worker takes m_clMspProgrammerAccessLock, so a firmware job
 * and a table job never run at the same time. Each worker calls Open (port setup, loader start,
 * password, device information, loader update, baud switch), then prepares temporary files,
 * erases, writes, resets the device and calls Close. Flash reads and writes go through BlockRead
 * and BlockWrite, which call PatchRamBsl first, and job errors are wrapped in BslProgException and
 * raised through ExceptionOccured instead of leaving the thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;

using UserExceptions;
using ConversionCollection;
using FileHandling.Coding;
using FileHandling.Logging;

using BslProg;
using BslProg.ProtocolHandler;

namespace BslProg
{
    public partial class Programmer
    {
        #region Methods

        #region Control methods

        /// <summary>
        /// Opens connection to target device.
        /// </summary>
        /// <param name="enDeviceType">Type of MCU.</param>
        private void Open(TargetMsp.MspType enDeviceType)
        {
            // Without a password file path, TransmitPassword skips its file step and offers only
            // the default password; the same value is handed on to UpdateBsl, which sends the
            // password again.
            const string strFilePassword = "";
            Open(enDeviceType, strFilePassword);
        } // end of Open


        /// <summary>
        /// Opens connection to target device.
        /// </summary>
        /// <param name="enDeviceType">Type of MCU.</param>
        private void Open(TargetMsp.MspType enDeviceType, string strFilePassword)
        {
            // Open runs its steps in a fixed order: the port is configured and opened, the loader
            // is started, a password is sent, device information is read and its address ranges
            // filled in, the RAM loader is updated, and the baud rate is raised last, because
            // ChangeBaudRate refuses a loader version below 0x0160 and UpdateBsl is what can raise
            // the stored version to 0x0160.
            m_clLogFile.WriteLine(ToString() + ".Open()", LogCategory.Information);

            // Every failure in the sequence, including the device-type checks, leaves through the
            // outer catch as one BslProgException about opening the target, with the original
            // error as inner exception.
            try
            {
                // intialize port and set communication parameters
                // -------------------------------------------------
                if (clSerialPort == null)
                {
                    // clSerialPort is static and shared by every instance; it is null after Close
                    // or Dispose, and in that case a new port and a new protocol handler are
                    // created together here.
                    clSerialPort = new SerialPort();
                    m_clProtocolHandler = new ProtocolHandler.ProtocolHandler();
                }

                // SerialPort does not allow PortName to change while the port is open, so a port
                // left open is closed before the settings are applied; this also drops any higher
                // rate set by an earlier ChangeBaudRate.
                if (clSerialPort.IsOpen == true)
                {
                    clSerialPort.Close();
                }

                // Every session starts at 9600 baud with even parity; ChangeBaudRate may raise the
                // rate at the end of Open once the loader version allows it.
                clSerialPort.BaudRate = 9600;
                clSerialPort.PortName = m_strSerialPortName;
                clSerialPort.Parity = Parity.Even;
                clSerialPort.ReadBufferSize = 1024;
                clSerialPort.WriteBufferSize = 1024;

                // open port and start bsl
                // ------------------------
                clSerialPort.Open();
                // StartBsl on m_clTargetMsp comes after the port is open; from here on every
                // exchange is a loader frame sent through m_clProtocolHandler.
                m_clTargetMsp.StartBsl();

                // transmit password (to get access to device)
                // --------------------------------------------
                try
                {
                    // The password is taken from the 32 bytes at 0xFFE0–0xFFFF of strFilePassword,
                    // with the default as fallback; a refusal of both is raised as
                    // BslProgExceptionPasswordDenied, wrapped once more by TransmitPassword's own
                    // catch.
                    TransmitPassword(strFilePassword);
                }
                catch (Exception clException)
                {
                    Exception clExceptionInner;
                    // Because PasswordDenied arrives wrapped inside an outer BslProgException, it
                    // is looked up by type among the inner exceptions instead of by testing
                    // clException itself.
                    if (UserException.boTryGetInnerException(clException, typeof(Exceptions.BslProgExceptionPasswordDenied), out clExceptionInner) == true)
                    {
                        m_clLogFile.WriteLine(ToString() + ".Open(); Device could not be accessed with provided password.", LogCategory.Warning);
                        m_clLogFile.WriteLine(ToString() + ".Open(); Flash memory must be erased to get access to device.", LogCategory.Warning);

                        // Fallback when no password is accepted: a mass erase followed by the
                        // default password. FlashErase runs before ReadDeviceInfo, so its
                        // repetition count (1 or 20) comes from whatever wBslVersion
                        // m_clDeviceInfo still holds from construction or an earlier Open. After
                        // this there is no old image left on the device for BcuFirmwareUpdate to
                        // back up.
                        FlashErase();
                        TransmitPassword();
                    }
                    else
                    {
                        // Errors other than a refused password, such as a port or protocol
                        // failure, are passed on to the outer catch.
                        throw clException;
                    }
                }

                // read and process device information
                // -------------------------------------
                ReadDeviceInfo(ref m_clDeviceInfo);
                // ReadDeviceInfo has just overwritten enDeviceType with the value read from the
                // chip. Only a chip reporting Msp430F149 is accepted; RAM start, the info block
                // 0x1000–0x10FF and flash end 0xFFFF are shared by all choices, while RAM end and
                // main-flash start come from the user's selection below.
                if (m_clDeviceInfo.enDeviceType == BslProg.TargetMsp.MspType.Msp430F149)
                {
                    // set ram area range
                    m_clDeviceInfo.wAddressRamStart = 0x0200;

                    // set info block area range
                    m_clDeviceInfo.wAddressFlashInfoStart = 0x1000;
                    m_clDeviceInfo.wAddressFlashInfoEnd = 0x10FF;

                    // set flash area range
                    m_clDeviceInfo.wAddressFlashMainEnd = 0xFFFF;

                    // set based on selected device
                    m_clDeviceInfo.enDeviceType = enDeviceType;
                    // The stored type is replaced by the user's selection, so later range checks
                    // and error messages use it. Example: Msp430F135 gives RAM 0x0200–0x03FF and
                    // main flash 0xC000–0xFFFF; Msp430F149 gives main flash from 0x1100, directly
                    // after the info block.
                    switch (enDeviceType)
                    {
                        case TargetMsp.MspType.Msp430F133:
                            m_clDeviceInfo.wAddressRamEnd = 0x02FF;
                            m_clDeviceInfo.wAddressFlashMainStart = 0xE000;
                            break;
                        case TargetMsp.MspType.Msp430F135:
                            m_clDeviceInfo.wAddressRamEnd = 0x03FF;
                            m_clDeviceInfo.wAddressFlashMainStart = 0xC000;
                            break;
                        case TargetMsp.MspType.Msp430F147:
                            m_clDeviceInfo.wAddressRamEnd = 0x05FF;
                            m_clDeviceInfo.wAddressFlashMainStart = 0x8000;
                            break;
                        case TargetMsp.MspType.Msp430F148:
                            m_clDeviceInfo.wAddressRamEnd = 0x09FF;
                            m_clDeviceInfo.wAddressFlashMainStart = 0x4000;
                            break;
                        case TargetMsp.MspType.Msp430F149:
                            m_clDeviceInfo.wAddressRamEnd = 0x09FF;
                            m_clDeviceInfo.wAddressFlashMainStart = 0x1100;
                            break;
                        // Any other selection fails here, after the port was opened and a password
                        // was accepted; the outer catch wraps this message.
                        default:
                            const string strMessage1 = "Unsupported device type. Device type was set by user.";
                            throw new Exceptions.BslProgException(strMessage1);
                            // no break
                    } // end of switch
                }
                else
                {
                    // A chip that reports any identifier other than Msp430F149 is rejected,
                    // whatever the user selected.
                    const string strMessage2 = "Unsupported device type. Device type was read directly from device.";
                    throw new Exceptions.BslProgException(strMessage2);
                }

                // update flash bsl
                // -----------------
                UpdateBsl(strFilePassword);

                // baud rate 38400
                // ----------------
                if (m_clDeviceInfo.wBslVersion >= 0x0160)
                {
                    // change to 38400
                    ChangeBaudRate(BslBaudRate.Baud38400);
                }
            }
            catch (Exception clException)
            {
                // The loader update and the baud switch that follow the range setup also report
                // their failures through this catch, under the same message.
                const string strMessage = "Opening target device failed.";
                throw new Exceptions.BslProgException(strMessage, clException);
            }
        } // end of Open


        /// <summary>
        /// Public entry that logs and delegates to m_clTargetMsp; the jobs also call it, inside the
        /// access lock and just before Close. It does not take the lock itself.
        /// </summary>
        public void ResetDevice()
        {
            m_clLogFile.WriteLine(ToString() + ".ResetDevice()", LogCategory.Information);
            m_clTargetMsp.ResetDevice();
        }
        #endregion


        #region BCU firmware update methods

        /// <summary>
        /// Starts the variant that writes new firmware with a new serial number. The arguments are
        /// stored in the Async fields and a new thread runs BcuFirmwareUpdateAsync, which passes
        /// them to the private BcuFirmwareUpdate. The call returns at once; progress, errors and
        /// completion arrive through OnBcuFirmwareProgressIndication, OnExceptionOccured and
        /// OnBcuFirmwareCompleted on the worker thread.
        /// </summary>
        public void BcuFirmwareProgram(TargetMsp.MspType enDeviceType, string strFileNewFirmwareData, string strFileNewFirmwareMap, byte[] abNewSerialNumber)
        {
            m_clLogFile.WriteLine("-------------------------------------------------");
            m_clLogFile.WriteLine(ToString() + ".BcuFirmwareProgram()", LogCategory.Information);

            // The fields are written before the thread is started, so the worker reads this call's
            // values. A non-null serial number makes the worker take the SET_NEW_S/N branch, and
            // on that branch the old-firmware paths only serve as Open's password source while
            // neither resume flag is read.
            m_enDeviceTypeAsyncBcuFirmware = enDeviceType;
            m_strFileNewFirmwareDataAsyncBcuFirmware = strFileNewFirmwareData;
            m_strFileNewFirmwareMapAsyncBcuFirmware = strFileNewFirmwareMap;
            m_abNewSerialNumberAsyncBcuFirmware = abNewSerialNumber;
            m_strFileOldFirmwareDataAsyncBcuFirmware = "";
            m_strFileOldFirmwareMapAsyncBcuFirmware = "";
            m_boResumeOldSerialNumberAsyncBcuFirmware = false;
            m_boResumeOldEtsConfigurationAsyncBcuFirmware = false;

            // The Thread object is kept in m_clBcuFirmwareProgramAsync; a later call replaces the
            // reference with a new thread.
            m_clBcuFirmwareProgramAsync = new Thread(new ThreadStart(BcuFirmwareUpdateAsync));
            m_clBcuFirmwareProgramAsync.Start();
        }

        /// <summary>
        /// Starts the variant that replaces firmware while carrying the serial number over from the
        /// old image; because no serial number is given, the worker requires the old data and map
        /// files.
        /// </summary>
        public void BcuFirmwareUpdate(TargetMsp.MspType enDeviceType, string strFileNewFirmwareData, string strFileNewFirmwareMap, string strFileOldFirmwareData, string strFileOldFirmwareMap)
        {
            m_clLogFile.WriteLine("-------------------------------------------------");
            m_clLogFile.WriteLine(ToString() + ".BcuFirmwareUpdate()", LogCategory.Information);

            m_enDeviceTypeAsyncBcuFirmware = enDeviceType;
            m_strFileNewFirmwareDataAsyncBcuFirmware = strFileNewFirmwareData;
            m_strFileNewFirmwareMapAsyncBcuFirmware = strFileNewFirmwareMap;
            m_abNewSerialNumberAsyncBcuFirmware = null;
            // The old data file also becomes Open's password file, so the 32 bytes at
            // 0xFFE0–0xFFFF of the old image are offered as device password before the default.
            m_strFileOldFirmwareDataAsyncBcuFirmware = strFileOldFirmwareData;
            m_strFileOldFirmwareMapAsyncBcuFirmware = strFileOldFirmwareMap;
            // Serial number resume is switched on and the old configuration resume flag is set
            // false for this entry point.
            m_boResumeOldSerialNumberAsyncBcuFirmware = true;
            m_boResumeOldEtsConfigurationAsyncBcuFirmware = false;

            // Same hand-off as in BcuFirmwareProgram: fields first, then a new thread running
            // BcuFirmwareUpdateAsync.
            m_clBcuFirmwareProgramAsync = new Thread(new ThreadStart(BcuFirmwareUpdateAsync));
            m_clBcuFirmwareProgramAsync.Start();
        }

        /// <summary>
        /// Thread entry point: ThreadStart passes no arguments, so the eight parameters are read
        /// back from the fields written by the public starter.
        /// </summary>
        private void BcuFirmwareUpdateAsync()
        {
            BcuFirmwareUpdate(m_enDeviceTypeAsyncBcuFirmware, m_strFileNewFirmwareDataAsyncBcuFirmware, m_strFileNewFirmwareMapAsyncBcuFirmware, m_abNewSerialNumberAsyncBcuFirmware, m_strFileOldFirmwareDataAsyncBcuFirmware, m_strFileOldFirmwareMapAsyncBcuFirmware, m_boResumeOldSerialNumberAsyncBcuFirmware, m_boResumeOldEtsConfigurationAsyncBcuFirmware);
        } // end of BcuFirmwareUpdateAsync

        /// <summary>
        /// Runs the firmware job on the worker thread inside m_clMspProgrammerAccessLock, so it
        /// waits while a table or firmware job holds the lock. Progress is reported in fixed steps:
        /// 1 before Open, 7 after it, 18 or 48/59/77 in the branches, then 77, 78, 99 and 100.
        /// Nothing is thrown out of the thread: the catch raises ExceptionOccured with a wrapped
        /// error, and the finally deletes the generated hex files and raises BcuFirmwareCompleted.
        /// </summary>
        private void BcuFirmwareUpdate(TargetMsp.MspType enDeviceType, string strFileNewFirmwareData, string strFileNewFirmwareMap, byte[] abNewSerialNumber, string strFileOldFirmwareData, string strFileOldFirmwareMap, bool boResumeOldSerialNumber, bool boResumeOldEtsConfiguration)
        {
            // thread BEGIN
            lock (m_clMspProgrammerAccessLock)
            {
                // declare local variables
                // ------------------------
                // error variables
                UInt16 wEntry = 0;
                // wEntry receives the first non-blank address from boFlashBlankCheck and wVerify
                // the first failing address from boFlashWriteVerify; both feed only the error
                // messages below.
                UInt16 wVerify = 0;

                // file name variables
                string strFileOldFirmwareData_Backup = "";
                // The backup paths are filled by BackupOldFirmware; unlike the generated hex files
                // below they are not deleted in the finally, so the backup pair stays in the
                // Backup folder after the job.
                string strFileOldFirmwareMap_Backup = "";
                // Paths of the patched copies of the new firmware; each is assigned by the step
                // that creates the file, and the finally removes any of them that exists.
                string strFileNewFirmwareData_SerialNumberSet = "";
                string strFileNewFirmwareData_SerialNumberResumed = "";
                string strFileNewFirmwareData_EtsResumed = "";

                // report variables
                uint nJobBeginTime = (UInt32)Environment.TickCount;

                // Environment.TickCount counts milliseconds; the start is stored as uint so that
                // end minus start, computed in unsigned arithmetic, still gives the elapsed time
                // when the counter wraps during the job.
                try
                {
                    // check input parameters
                    // -----------------------
                    // enDeviceType
                    if (enDeviceType == 0)
                    {
                        // An MspType value of 0 is rejected before the port is touched; other
                        // unsupported values are only caught in Open, after the password exchange.
                        const string strMessage = "Invalid device type.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // strFileNewFirmwareData
                    if (strFileNewFirmwareData == null
                        || strFileNewFirmwareData == "")
                    {
                        // Both new-firmware files are checked on every path; the data file is what
                        // gets written to flash, and the map is read by the serial number and
                        // configuration steps.
                        const string strMessage = "Missing data file of new firmware.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // strFileNewFirmwareMap
                    if (strFileNewFirmwareMap == null
                        || strFileNewFirmwareMap == "")
                    {
                        const string strMessage = "Missing map file of new firmware.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // abNewSerialNumber
                    // strFileOldFirmwareData
                    // strFileOldFirmwareMap
                    if (abNewSerialNumber == null)
                    {
                        // The old firmware files are required only when no serial number is given;
                        // the data file is the password source and the map names the backup pair.
                        if (strFileOldFirmwareData == null
                            || strFileOldFirmwareData == "")
                        {
                            const string strMessage = "Missing data file of old firmware.";
                            throw new BslProg.Exceptions.BslProgException(strMessage);
                        }

                        if (strFileOldFirmwareMap == null
                            || strFileOldFirmwareMap == "")
                        {
                            const string strMessage = "Missing map file of old firmware.";
                            throw new BslProg.Exceptions.BslProgException(strMessage);
                        }
                    }

                    // start update process
                    // ---------------------

                    // try to open connection to target
                    BcuFirmwareIndicateProgress(1);
                    // Device errors here abort the job before the job itself changes flash; the
                    // only erase that can happen inside Open is the mass erase when no password is
                    // accepted.
                    Open(enDeviceType, strFileOldFirmwareData);

                    BcuFirmwareIndicateProgress(7);

                    // check which variant SET_NEW_S/N or RESURRECT is used
                    // -----------------------------------------------------
                    if (abNewSerialNumber != null)
                    {
                        // variante SET_NEW_S/N
                        // ---------------------
                        SetNewSerialNumber(strFileNewFirmwareData, strFileNewFirmwareMap, abNewSerialNumber, ref strFileNewFirmwareData_SerialNumberSet);
                        // From here on strFileNewFirmwareData names the patched copy
                        // <name>_SerialNumberSet.hex, so the erase-and-write steps below flash the
                        // copy rather than the original file.
                        strFileNewFirmwareData = strFileNewFirmwareData_SerialNumberSet;
                        // Without a serial number the next branch is taken only when
                        // boFlashBlankCheck finds a non-blank byte in 0x1000–0xFFFF; on blank
                        // flash there is no old image to back up, and the job continues with the
                        // unmodified new file.
                        BcuFirmwareIndicateProgress(18);
                    }
                    else if (boFlashBlankCheck(ref wEntry) != true)
                    {
                        // variante RESURRECT
                        // --------------------
                        BackupOldFirmware(strFileOldFirmwareMap, ref strFileOldFirmwareData_Backup, ref strFileOldFirmwareMap_Backup);
                        // BackupOldFirmware has read the whole flash into Backup\<old map
                        // name>.hex next to a copy of the old map; the resume steps below read
                        // this backup pair, not the old data file passed in.
                        BcuFirmwareIndicateProgress(48);

                        if (boResumeOldSerialNumber == true)
                        {
                            // The serial bytes are copied from the backup into <new
                            // name>_SerialNumberResumed.hex and the data path is switched to it,
                            // so a following configuration step patches this copy in turn.
                            ResumeOldSerialNumber(strFileNewFirmwareData, strFileNewFirmwareMap, strFileOldFirmwareData_Backup, strFileOldFirmwareMap_Backup, ref strFileNewFirmwareData_SerialNumberResumed);
                            strFileNewFirmwareData = strFileNewFirmwareData_SerialNumberResumed;
                        }
                        BcuFirmwareIndicateProgress(59);

                        if (boResumeOldEtsConfiguration == true)
                        {
                            // Reads whatever strFileNewFirmwareData currently names, so with both
                            // flags set the patches add up: new.hex becomes
                            // new_SerialNumberResumed.hex and then
                            // new_SerialNumberResumed_EtsResumed.hex.
                            ResumeOldEtsConfiguration(strFileNewFirmwareData, strFileNewFirmwareMap, strFileOldFirmwareData_Backup, strFileOldFirmwareMap_Backup, ref strFileNewFirmwareData_EtsResumed);
                            strFileNewFirmwareData = strFileNewFirmwareData_EtsResumed;
                        }
                        BcuFirmwareIndicateProgress(77);
                    }
                    else
                    {
                        // Blank flash and no serial number: the new file is written unchanged and
                        // nothing is carried over.
                        m_clLogFile.WriteLine(ToString() + ".BcuFirmwareUpdate(); There is nothing to resume. No old firmware loaded.", LogCategory.Information);
                    }
                    // Reported on every path, so the progress value reaches 77 even when the
                    // resume steps were skipped.
                    BcuFirmwareIndicateProgress(77);

                    // erase flash
                    // ------------
                    FlashErase();
                    // The mass erase is verified over 0x1000–0xFFFF; a non-blank byte aborts the
                    // job before anything is written, and wEntry names its address in the message.
                    if (boFlashBlankCheck(ref wEntry) != true)
                    {
                        string strMessage = "Erasing memory not successful.\nFlash memory is not blank at address = 0x" + wEntry.ToString("X4");
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                    BcuFirmwareIndicateProgress(78);

                    // write and verify new firmware
                    // ------------------------------
                    if (boFlashWriteVerify(strFileNewFirmwareData, ref wVerify) != true)
                    {
                        // wVerify holds the first failing address, taken from the loader's error
                        // buffer on loaders that verify during the write, or found by a read-back
                        // comparison otherwise.
                        string strMessage = "Verification of new firmware failed.\nError occured at address = 0x" + wVerify.ToString("X4");
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                    BcuFirmwareIndicateProgress(99);

                    // reset device
                    // -------------
                    ResetDevice();
                    // Close disposes the static port and sets it to null, so the next job's Open
                    // builds a new port and protocol handler.
                    Close();
                    BcuFirmwareIndicateProgress(100);

                    // log to file
                    // ------------
                    uint nJobEndTime = (UInt32)Environment.TickCount;
                    // TimeSpan ticks are 100 ns, so milliseconds are multiplied by 10000. Example:
                    // 83500 ms gives 1 minute(s) 23 second(s) 500 millisecond(s); only these three
                    // fields are printed.
                    TimeSpan clJobDuration = new TimeSpan((nJobEndTime - nJobBeginTime) * 10000);
                    m_clLogFile.WriteLine("job done in: "
                                            + clJobDuration.Minutes.ToString() + " minute(s) "
                                            + clJobDuration.Seconds.ToString() + " second(s) "
                                            + clJobDuration.Milliseconds.ToString() + " millisecond(s)",
                                            LogCategory.Information);
                }
                catch (Exception clException)
                {
                    const string strMessage = "Updating BCU firmware failed.";
                    // The error is not rethrown on the worker thread; it is handed to
                    // OnExceptionOccured subscribers, and with none attached nothing else reports
                    // it.
                    ExceptionOccured(new Exceptions.BslProgException(strMessage, clException));
                }
                finally
                {
                    #region Remove generated files

                    // The finally runs on success and failure alike, so the patched copies beside
                    // the new firmware file are removed either way.
                    if (File.Exists(strFileNewFirmwareData_SerialNumberSet))
                    {
                        File.Delete(strFileNewFirmwareData_SerialNumberSet);
                    }

                    if (File.Exists(strFileNewFirmwareData_SerialNumberResumed))
                    {
                        File.Delete(strFileNewFirmwareData_SerialNumberResumed);
                    }

                    if (File.Exists(strFileNewFirmwareData_EtsResumed))
                    {
                        File.Delete(strFileNewFirmwareData_EtsResumed);
                    }
                    #endregion

                    // Completion is raised after the cleanup and, on failure, after
                    // ExceptionOccured, so a subscriber sees the error before the completion.
                    BcuFirmwareCompleted();
                } // end of try-catch-finally
            } // thread END
        } // end of BcuFirmwareUpdate


        /// <summary>
        /// Backs up complete old firmware.
        /// </summary>
        private void BackupOldFirmware(string strFileOldFirmwareMap, ref string strFileBackupData, ref string strFileBackupMap)
        {
            // Creates a backup pair in a Backup folder next to the old map: the map is copied and
            // the flash from 0x1000 to 0xFFFF is read into a hex file of the same base name.
            // Example: fw\app.map gives fw\Backup\app.map and fw\Backup\app.hex. On any error the
            // pair is deleted and the error is rethrown wrapped.
            try
            {
                m_clLogFile.WriteLine(ToString() + ".BackupOldFirmware()", LogCategory.Information);

                // create backup folder and file names
                // ------------------------------------
                string strDirectoryBackup = Path.GetFullPath(Path.GetDirectoryName(strFileOldFirmwareMap)) + @"\Backup";
                string strFileNameBackup = Path.GetFileNameWithoutExtension(strFileOldFirmwareMap);

                // The ref paths are assigned before any file is touched, so the catch below can
                // delete whatever was created.
                strFileBackupData = strDirectoryBackup + @"\" + strFileNameBackup + ".hex";
                strFileBackupMap = strDirectoryBackup + @"\" + strFileNameBackup + ".map";

                // An existing Backup folder is deleted with all its contents, so only the latest
                // backup remains and File.Copy below can run with overwrite set to false.
                if (Directory.Exists(strDirectoryBackup))
                {
                    Directory.Delete(strDirectoryBackup, true);
                }
                Directory.CreateDirectory(strDirectoryBackup);

                // check firmware map file
                // ------------------------
                if (File.Exists(strFileOldFirmwareMap) == true)
                {
                    // copy firmware map file
                    File.Copy(strFileOldFirmwareMap, strFileBackupMap, false);
                }
                else
                {
                    // The map copy is required because the resume steps look up labels in the
                    // backup map, not in the old map passed by the caller.
                    string strMessage = "Missing map file to create complete backup file pair: " + strFileOldFirmwareMap;
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // read flash to backup file
                // --------------------------
                FlashRead(strFileBackupData);

                // verify flash to backup file (optional)
                if (m_boBackupOldFirmwareAdditionalVerification == true)
                {
                    // Extra read-back comparison, switched by
                    // m_boBackupOldFirmwareAdditionalVerification, which the constructor sets to
                    // false.
                    UInt16 wAddressVerifyFailed = 0;
                    if (boFlashVerify(strFileBackupData, ref wAddressVerifyFailed) != true)
                    {
                        string strMessage = "Verification of firmware backup failed.\nError occured at address = 0x" + wAddressVerifyFailed.ToString("X4");
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                }
            }
            catch (Exception clException)
            {
                // delete file (if exist)
                // ------------------------
                if (File.Exists(strFileBackupData))
                {
                    // Partial backup files are removed so a failed backup leaves no half-written
                    // pair behind.
                    File.Delete(strFileBackupData);
                }

                if (File.Exists(strFileBackupMap))
                {
                    File.Delete(strFileBackupMap);
                }

                // throw up high
                const string strMessage = "Backup of old BCU firmware failed.";
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        }


        /// <summary>
        /// Resuming old ETS configuration.
        /// </summary>
        private void ResumeOldEtsConfiguration(string strFileNewFirmwareData, string strFileNewFirmwareMap, string strFileOldFirmwareData, string strFileOldFirmwareMap, ref string strFileNewFirmwareData_EtsResumed)
        {
            // Moves configuration tables from the old image into a copy of the new image. The old
            // map gives eight label addresses; a first pass over the old hex reads three 16-bit
            // pointers stored at the pointer labels; a second pass copies the tables, sized from
            // their first byte, plus the memory control block range between the Rec00 and Rec02
            // labels. The new map then gives the pointer labels of the new build, and a pass over
            // the new hex writes the old table bytes at their old addresses and the old pointer
            // values into the new pointer labels, producing <name>_EtsResumed.hex.
            m_clLogFile.WriteLine(ToString() + ".ResumeOldEtsConfiguration()", LogCategory.Information);

            try
            {
                // check for valid file types
                // ---------------------------
                if (Path.GetExtension(strFileNewFirmwareData).ToLower() != ".hex")
                {
                    const string strMessage = "Unsupported file type.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                if (Path.GetExtension(strFileOldFirmwareData).ToLower() != ".hex")
                {
                    const string strMessage = "Unsupported file type.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }


                // parse old and new firmware map data
                // ------------------------------------
                FileRecordMap[] aclFileRecordsMapOldNew = new FileRecordMap[8];
                // Each slot needs its own FileRecordMap because ParseMapFileData fills the array
                // in place. The label order fixes the indices used later: 0 to 2 are the pointer
                // properties, 3 the communication object table, 6 and 7 the start and end of the
                // memory control blocks.
                for (byte i = 0; i < aclFileRecordsMapOldNew.Length; i++)
                {
                    aclFileRecordsMapOldNew[i] = new FileRecordMap();
                }

                // parse map file
                // ---------------
                using (StreamReader clStreamReader = File.OpenText(strFileOldFirmwareMap))
                {
                    aclFileRecordsMapOldNew[0].strLabel = m_cstrMapFileLabel_AddressTablePointerProperty;
                    aclFileRecordsMapOldNew[1].strLabel = m_cstrMapFileLabel_AssociationTablePointerProperty;
                    aclFileRecordsMapOldNew[2].strLabel = m_cstrMapFileLabel_InterfaceObjectTablePointerProperty;
                    aclFileRecordsMapOldNew[3].strLabel = m_cstrMapFileLabel_CommunicationObjectTablePointer;
                    aclFileRecordsMapOldNew[4].strLabel = m_cstrMapFileLabel_ParameterPointerStart;
                    aclFileRecordsMapOldNew[5].strLabel = m_cstrMapFileLabel_ParameterPointerEnd;
                    aclFileRecordsMapOldNew[6].strLabel = m_cstrMapFileLabel_MemoryControlBlockPointerStart;
                    aclFileRecordsMapOldNew[7].strLabel = m_cstrMapFileLabel_MemoryControlBlockPointerEnd;
                    // The whole map is scanned by repeated calls until the stream ends; a label
                    // counts as found when its wAddress is no longer 0 afterwards.
                    while (clStreamReader.EndOfStream == false)
                    {
                        FileCoder.ParseMapFileData(clStreamReader, ref aclFileRecordsMapOldNew);
                    }
                }

                // check if all table address could be found
                for (byte i = 0; i < aclFileRecordsMapOldNew.Length; i++)
                {
                    // An entry with a label whose address is still 0 after the whole map was read
                    // was not found, and the method stops before touching any hex data.
                    if ((aclFileRecordsMapOldNew[i].strLabel != "")
                        && (aclFileRecordsMapOldNew[i].wAddress == 0))
                    {
                        string strMessage = "Searched label could not be resolved: " + aclFileRecordsMapOldNew[i].strLabel;
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                }
                // get addresses (range between them are not needed)
                EtsData clEtsData = new EtsData();
                // The communication object table and the memory control blocks are used at their
                // map addresses, while the address, association and interface object tables are
                // located through pointers stored in the image itself.
                clEtsData.clCommunicationObjectTable.wAddress = aclFileRecordsMapOldNew[3].wAddress;
                clEtsData.clMemoryControlBlocks.wAddress = aclFileRecordsMapOldNew[6].wAddress;
                // The memory control block length is the distance between the start and end
                // labels, end label excluded. Example: start 0x1200 and end 0x1230 copy 0x30
                // bytes.
                clEtsData.clMemoryControlBlocks.abData = new byte[aclFileRecordsMapOldNew[7].wAddress - aclFileRecordsMapOldNew[6].wAddress];


                // parse firmware hex data to get size of tables
                // -----------------------------------------------
                UInt16 nIndexAddressTable = 0;
                // Write positions into each table buffer; they advance once per copied byte, so a
                // table spread over several hex records fills in address order.
                UInt16 nIndexAssociationTable = 0;
                UInt16 nIndexCommunicationObjectTable = 0;
                UInt16 nIndexMemoryControlBlocksTable = 0;

                // parse hex file
                // ---------------
                FileRecordHex clFileRecordHex = new FileRecordHex();
                // First pass over the old data: each pointer is stored high byte first at its
                // label address and low byte at label plus 1, and both bytes are OR-ed into
                // wAddress. Example: 0x12 at the label and 0x34 after it give 0x1234, even when
                // the two bytes sit in different records.
                using (StreamReader clStreamReader = File.OpenText(strFileOldFirmwareData))
                {
                    while (clStreamReader.EndOfStream == false)
                    {
                        FileCoder.ParseHexFileData(clStreamReader, ref clFileRecordHex);

                        // determine addresses of each table
                        for (UInt32 nAddress = clFileRecordHex.wAddress; nAddress < clFileRecordHex.wAddress + clFileRecordHex.bDataLength; nAddress++)
                        {
                            // address MSB (and LSB)
                            if (nAddress == aclFileRecordsMapOldNew[0].wAddress)
                            {
                                // abData is indexed by the offset inside the record, the address
                                // minus the record's start address.
                                clEtsData.clAddressTable.wAddress |= (UInt16)(clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] << 8);
                            }
                            if (nAddress == aclFileRecordsMapOldNew[0].wAddress + 1)
                            {
                                clEtsData.clAddressTable.wAddress |= (UInt16)(clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] << 0);
                            }

                            // association MSB (and LSB)
                            if (nAddress == aclFileRecordsMapOldNew[1].wAddress)
                            {
                                clEtsData.clAssociationTable.wAddress |= (UInt16)(clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] << 8);
                            }
                            if (nAddress == aclFileRecordsMapOldNew[1].wAddress + 1)
                            {
                                clEtsData.clAssociationTable.wAddress |= (UInt16)(clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] << 0);
                            }

                            // interface object MSB (and LSB)
                            if (nAddress == aclFileRecordsMapOldNew[2].wAddress)
                            {
                                clEtsData.clInterfaceObjectTable.wAddress |= (UInt16)(clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] << 8);
                            }
                            if (nAddress == aclFileRecordsMapOldNew[2].wAddress + 1)
                            {
                                clEtsData.clInterfaceObjectTable.wAddress |= (UInt16)(clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] << 0);
                            }
                        }
                    }
                }

                // read old ets config data
                // -------------------------
                using (StreamReader clStreamReader = File.OpenText(strFileOldFirmwareData))
                {
                    // Second pass over the old data with the table addresses now known: at a
                    // table's start address the byte there is taken as its entry count and sizes
                    // the buffer, then every byte in the table's range, count byte included, is
                    // copied. Example: a count of 5 in the address table gives 1 + 2 × 5 = 11
                    // bytes.
                    while (clStreamReader.EndOfStream == false)
                    {
                        FileCoder.ParseHexFileData(clStreamReader, ref clFileRecordHex);

                        for (UInt32 nAddress = clFileRecordHex.wAddress; nAddress < clFileRecordHex.wAddress + clFileRecordHex.bDataLength; nAddress++)
                        {
                            if (nAddress == clEtsData.clAddressTable.wAddress)
                            {
                                clEtsData.clAddressTable.abData = new byte[1 + 2 * clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress]];      // add length byte (1 byte) and address width (2 bytes per entry)
                            }
                            // The range test starts at the table address itself, so abData[0]
                            // holds the count byte that sized the buffer.
                            if ((nAddress >= clEtsData.clAddressTable.wAddress)
                                && (nAddress < clEtsData.clAddressTable.wAddress + clEtsData.clAddressTable.abData.Length))
                            {
                                clEtsData.clAddressTable.abData[nIndexAddressTable] = clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress];
                                nIndexAddressTable++;
                            }

                            if (nAddress == clEtsData.clAssociationTable.wAddress)
                            {
                                clEtsData.clAssociationTable.abData = new byte[1 + 2 * clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress]];     // add length byte (1 byte) and address width (2 bytes per entry)
                            }
                            if ((nAddress >= clEtsData.clAssociationTable.wAddress)
                                && (nAddress < clEtsData.clAssociationTable.wAddress + clEtsData.clAssociationTable.abData.Length))
                            {
                                clEtsData.clAssociationTable.abData[nIndexAssociationTable] = clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress];
                                nIndexAssociationTable++;
                            }

                            if (nAddress == clEtsData.clCommunicationObjectTable.wAddress)
                            {
                                // Example: a count of 4 gives 3 + 4 × 4 = 19 bytes for the
                                // communication object table.
                                clEtsData.clCommunicationObjectTable.abData = new byte[3 + 4 * clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress]]; // add length byte (1 byte) and descriptor plus flags (2 bytes)
                            }
                            if ((nAddress >= clEtsData.clCommunicationObjectTable.wAddress)
                                && (nAddress < clEtsData.clCommunicationObjectTable.wAddress + clEtsData.clCommunicationObjectTable.abData.Length))
                            {
                                clEtsData.clCommunicationObjectTable.abData[nIndexCommunicationObjectTable] = clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress];
                                nIndexCommunicationObjectTable++;
                            }

                            // This buffer was sized from the map labels, so its bytes are copied
                            // without reading a count from the image.
                            if ((nAddress >= clEtsData.clMemoryControlBlocks.wAddress)
                                && (nAddress < clEtsData.clMemoryControlBlocks.wAddress + clEtsData.clMemoryControlBlocks.abData.Length))
                            {
                                clEtsData.clMemoryControlBlocks.abData[nIndexMemoryControlBlocksTable] = clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress];
                                nIndexMemoryControlBlocksTable++;
                            }
                        }
                    }
                }


                // set new ets config data
                // ------------------------
                FileRecordMap[] aclFileRecordsMapNew = new FileRecordMap[3];
                // Only the three pointer labels are resolved in the new map: the tables are
                // written back at their old addresses, and the new image's pointers are set to
                // those addresses.
                for (byte i = 0; i < aclFileRecordsMapNew.Length; i++)
                {
                    aclFileRecordsMapNew[i] = new FileRecordMap();
                }

                // parse map file
                // ---------------
                using (StreamReader clStreamReader = File.OpenText(strFileNewFirmwareMap))
                {
                    aclFileRecordsMapNew[0].strLabel = m_cstrMapFileLabel_AddressTablePointerProperty;
                    aclFileRecordsMapNew[1].strLabel = m_cstrMapFileLabel_AssociationTablePointerProperty;
                    aclFileRecordsMapNew[2].strLabel = m_cstrMapFileLabel_InterfaceObjectTablePointerProperty;
                    while (clStreamReader.EndOfStream == false)
                    {
                        FileCoder.ParseMapFileData(clStreamReader, ref aclFileRecordsMapNew);
                    }
                }

                // check if all table address could be found
                for (byte i = 0; i < aclFileRecordsMapNew.Length; i++)
                {
                    if ((aclFileRecordsMapNew[i].strLabel != "")
                        && (aclFileRecordsMapNew[i].wAddress == 0))
                    {
                        string strMessage = "Searched label could not be resolved: " + aclFileRecordsMapNew[i].strLabel;
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                }

                // reset indices
                nIndexAddressTable = 0;
                // The indices restart at 0 so the final pass replays each table buffer from its
                // first byte.
                nIndexAssociationTable = 0;
                nIndexCommunicationObjectTable = 0;
                nIndexMemoryControlBlocksTable = 0;

                // create new file
                strFileNewFirmwareData_EtsResumed = Path.ChangeExtension(strFileNewFirmwareData, null) + "_EtsResumed.hex";
                // The output name is the new data path without extension plus _EtsResumed.hex,
                // e.g. fw\new.hex gives fw\new_EtsResumed.hex; a file left from an earlier run is
                // deleted first.
                if (File.Exists(strFileNewFirmwareData_EtsResumed))
                {
                    File.Delete(strFileNewFirmwareData_EtsResumed);
                }

                // parse hex data
                // ---------------
                using (StreamWriter clStreamWriter = File.CreateText(strFileNewFirmwareData_EtsResumed))
                {
                    // Every record of the new image is read, patched where it overlaps a table or
                    // pointer, and written out, so the output keeps the new file's record layout.
                    using (StreamReader clStreamReader = File.OpenText(strFileNewFirmwareData))
                    {
                        while (clStreamReader.EndOfStream == false)
                        {
                            FileCoder.ParseHexFileData(clStreamReader, ref clFileRecordHex);

                            for (UInt32 nAddress = clFileRecordHex.wAddress; nAddress < clFileRecordHex.wAddress + clFileRecordHex.bDataLength; nAddress++)
                            {
                                // resume old ets config data
                                // ----------------------------
                                if ((nAddress >= clEtsData.clAddressTable.wAddress)
                                    && (nAddress < clEtsData.clAddressTable.wAddress + clEtsData.clAddressTable.abData.Length))
                                {
                                    // Table bytes are placed at their old addresses into whichever
                                    // new records cover them; table bytes at addresses no new
                                    // record covers do not reach the output.
                                    clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = clEtsData.clAddressTable.abData[nIndexAddressTable];
                                    nIndexAddressTable++;
                                }
                                if ((nAddress >= clEtsData.clAssociationTable.wAddress)
                                    && (nAddress < clEtsData.clAssociationTable.wAddress + clEtsData.clAssociationTable.abData.Length))
                                {
                                    clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = clEtsData.clAssociationTable.abData[nIndexAssociationTable];
                                    nIndexAssociationTable++;
                                }

                                if ((nAddress >= clEtsData.clCommunicationObjectTable.wAddress)
                                    && (nAddress < clEtsData.clCommunicationObjectTable.wAddress + clEtsData.clCommunicationObjectTable.abData.Length))
                                {
                                    clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = clEtsData.clCommunicationObjectTable.abData[nIndexCommunicationObjectTable];
                                    nIndexCommunicationObjectTable++;
                                }

                                if ((nAddress >= clEtsData.clMemoryControlBlocks.wAddress)
                                    && (nAddress < clEtsData.clMemoryControlBlocks.wAddress + clEtsData.clMemoryControlBlocks.abData.Length))
                                {
                                    clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = clEtsData.clMemoryControlBlocks.abData[nIndexMemoryControlBlocksTable];
                                    nIndexMemoryControlBlocksTable++;
                                }

                                // resume new firmware addresses
                                // -------------------------------
                                // old firmware addresses could be different
                                if (nAddress == aclFileRecordsMapNew[0].wAddress)
                                {
                                    // The new image's pointer properties are set to the old table
                                    // addresses, high byte first as they were read; e.g. 0x1234
                                    // writes 0x12 at the label and 0x34 at label plus 1.
                                    clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = (byte)((clEtsData.clAddressTable.wAddress & 0xFF00) >> 8);
                                }
                                if (nAddress == aclFileRecordsMapNew[0].wAddress + 1)
                                {
                                    clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = (byte)((clEtsData.clAddressTable.wAddress & 0x00FF) >> 0);
                                }

                                if (nAddress == aclFileRecordsMapNew[1].wAddress)
                                {
                                    clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = (byte)((clEtsData.clAssociationTable.wAddress & 0xFF00) >> 8);
                                }
                                if (nAddress == aclFileRecordsMapNew[1].wAddress + 1)
                                {
                                    clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = (byte)((clEtsData.clAssociationTable.wAddress & 0x00FF) >> 0);
                                }

                                if (nAddress == aclFileRecordsMapNew[2].wAddress)
                                {
                                    clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = (byte)((clEtsData.clInterfaceObjectTable.wAddress & 0xFF00) >> 8);
                                }
                                if (nAddress == aclFileRecordsMapNew[2].wAddress + 1)
                                {
                                    clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = (byte)((clEtsData.clInterfaceObjectTable.wAddress & 0x00FF) >> 0);
                                }
                            }

                            // Written after all patches for the record's address range have been
                            // applied.
                            FileCoder.WriteHexFileData(clStreamWriter, clFileRecordHex);
                        }
                    }
                }
            }
            catch (Exception clException)
            {
                // throw up high
                const string strMessage = "Resuming old ETS configuration failed.";
                // Wrapped so the caller sees which step failed, with the file or parse error kept
                // as inner exception.
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        } // end of ResumeOldEtsConfiguration


        /// <summary>
        /// Resuming old serial number.
        /// </summary>
        private void ResumeOldSerialNumber(string strFileNewFirmwareData, string strFileNewFirmwareMap, string strFileOldFirmwareData, string strFileOldFirmwareMap, ref string strFileNewFirmwareData_SerialNumberResumed)
        {
            // Carries the serial number from the old image into a copy of the new one. The two
            // serial labels are resolved in the old map, six bytes are read at each of those
            // addresses from the old hex data, the same labels are resolved in the new map, and
            // the new hex is copied into <name>_SerialNumberResumed.hex with serial bytes written
            // at the new addresses. The two maps are read separately, so old and new builds may
            // place the fields at different addresses.
            try
            {
                // check for valid file types
                // ---------------------------
                if (Path.GetExtension(strFileNewFirmwareData).ToLower() != ".hex")
                {
                    const string strMessage = "Unsupported file type.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                if (Path.GetExtension(strFileOldFirmwareData).ToLower() != ".hex")
                {
                    const string strMessage = "Unsupported file type.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }


                // parse old firmware map data
                // ----------------------------
                FileRecordMap[] aclFileRecordsMapRecoveryPage = new FileRecordMap[2];
                // Index 0 holds the master reset serial label and index 1 the serial property
                // label, both looked up in the old map.
                for (byte i = 0; i < aclFileRecordsMapRecoveryPage.Length; i++)
                {
                    aclFileRecordsMapRecoveryPage[i] = new FileRecordMap();
                }

                // parse map file
                // ---------------
                using (StreamReader clStreamReader = File.OpenText(strFileOldFirmwareMap))
                {
                    aclFileRecordsMapRecoveryPage[0].strLabel = m_cstrMapFileLabel_SerialNumberMasterReset;
                    aclFileRecordsMapRecoveryPage[1].strLabel = m_cstrMapFileLabel_SerialNumberProperty;
                    while (clStreamReader.EndOfStream == false)
                    {
                        FileCoder.ParseMapFileData(clStreamReader, ref aclFileRecordsMapRecoveryPage);
                    }
                }
                // check if all table address could be found
                for (byte i = 0; i < aclFileRecordsMapRecoveryPage.Length; i++)
                {
                    if ((aclFileRecordsMapRecoveryPage[i].strLabel != "")
                        && (aclFileRecordsMapRecoveryPage[i].wAddress == 0))
                    {
                        string strMessage = "Searched label could not be resolved: " + aclFileRecordsMapRecoveryPage[i].strLabel;
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                }

                // parse old firmware hex data to get serial numbers
                SerialNumberData clSerialNumberData = new SerialNumberData();

                clSerialNumberData.clSerialNumberMasterReset.wAddress = aclFileRecordsMapRecoveryPage[0].wAddress;
                // Both fields are six bytes, the length SetNewSerialNumber also requires for a new
                // serial number.
                clSerialNumberData.clSerialNumberMasterReset.abData = new byte[6];

                clSerialNumberData.clSerialNumberProperty.wAddress = aclFileRecordsMapRecoveryPage[1].wAddress;
                clSerialNumberData.clSerialNumberProperty.abData = new byte[6];

                // find addresses
                UInt16 nIndexSerialNumberMasterReset = 0;
                UInt16 nIndexSerialNumberProperty = 0;
                FileRecordHex clFileRecordHex = new FileRecordHex();
                // Bytes are gathered with running indices, so a field split across two records
                // still fills in address order; a byte no record covers keeps the zero it got when
                // the array was created.
                using (StreamReader clStreamReader = File.OpenText(strFileOldFirmwareData))
                {
                    while (clStreamReader.EndOfStream == false)
                    {
                        FileCoder.ParseHexFileData(clStreamReader, ref clFileRecordHex);

                        for (UInt32 nAddress = clFileRecordHex.wAddress; nAddress < clFileRecordHex.wAddress + clFileRecordHex.bDataLength; nAddress++)
                        {
                            if ((nAddress >= clSerialNumberData.clSerialNumberMasterReset.wAddress)
                                && (nAddress < clSerialNumberData.clSerialNumberMasterReset.wAddress + clSerialNumberData.clSerialNumberMasterReset.abData.Length))
                            {
                                clSerialNumberData.clSerialNumberMasterReset.abData[nIndexSerialNumberMasterReset] = clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress];
                                nIndexSerialNumberMasterReset++;
                            }

                            if ((nAddress >= clSerialNumberData.clSerialNumberProperty.wAddress)
                                && (nAddress < clSerialNumberData.clSerialNumberProperty.wAddress + clSerialNumberData.clSerialNumberProperty.abData.Length))
                            {
                                clSerialNumberData.clSerialNumberProperty.abData[nIndexSerialNumberProperty] = clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress];
                                nIndexSerialNumberProperty++;
                            }
                        }
                    }
                }


                // parse new firmware map data
                // ----------------------------
                // parse map file
                FileRecordMap[] aclFileRecordsMapNew = new FileRecordMap[2];
                // The new map is parsed into its own array so the write pass can use the new
                // build's addresses while the values come from the old build.
                for (byte i = 0; i < aclFileRecordsMapNew.Length; i++)
                {
                    aclFileRecordsMapNew[i] = new FileRecordMap();
                }
                using (StreamReader clStreamReader = File.OpenText(strFileNewFirmwareMap))
                {
                    aclFileRecordsMapNew[0].strLabel = m_cstrMapFileLabel_SerialNumberMasterReset;
                    aclFileRecordsMapNew[1].strLabel = m_cstrMapFileLabel_SerialNumberProperty;
                    while (clStreamReader.EndOfStream == false)
                    {
                        FileCoder.ParseMapFileData(clStreamReader, ref aclFileRecordsMapNew);
                    }
                }
                // check if all table address could be found
                for (byte i = 0; i < aclFileRecordsMapNew.Length; i++)
                {
                    if ((aclFileRecordsMapNew[i].strLabel != "")
                        && (aclFileRecordsMapNew[i].wAddress == 0))
                    {
                        string strMessage = "Searched label could not be resolved: " + aclFileRecordsMapNew[i].strLabel;
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                }

                // overwrite new firmware file
                // -----------------------------
                {
                    // find addresses
                    SerialNumberData clSerialNumberDataNew = new SerialNumberData();

                    clSerialNumberDataNew.clSerialNumberMasterReset.wAddress = aclFileRecordsMapNew[0].wAddress;
                    clSerialNumberDataNew.clSerialNumberProperty.wAddress = aclFileRecordsMapNew[1].wAddress;

                    // overwrite
                    nIndexSerialNumberMasterReset = 0;
                    nIndexSerialNumberProperty = 0;

                    // create new file
                    strFileNewFirmwareData_SerialNumberResumed = Path.ChangeExtension(strFileNewFirmwareData, null) + "_SerialNumberResumed.hex";
                    // The output name is the new data path without extension plus
                    // _SerialNumberResumed.hex, e.g. fw\new.hex gives
                    // fw\new_SerialNumberResumed.hex; a leftover copy is deleted first.
                    if (File.Exists(strFileNewFirmwareData_SerialNumberResumed))
                    {
                        File.Delete(strFileNewFirmwareData_SerialNumberResumed);
                    }

                    using (StreamWriter clStreamWriter = File.CreateText(strFileNewFirmwareData_SerialNumberResumed))
                    {
                        // Every record of the new image is written to the output, patched or not.
                        using (StreamReader clStreamReader = File.OpenText(strFileNewFirmwareData))
                        {
                            while (clStreamReader.EndOfStream == false)
                            {
                                FileCoder.ParseHexFileData(clStreamReader, ref clFileRecordHex);

                                for (UInt32 nAddress = clFileRecordHex.wAddress; nAddress < clFileRecordHex.wAddress + clFileRecordHex.bDataLength; nAddress++)
                                {
                                    // Same address-window test as on the read side, but against
                                    // the new build's addresses, with the window length taken from
                                    // the six-byte buffer.
                                    if ((nAddress >= clSerialNumberDataNew.clSerialNumberMasterReset.wAddress)
                                        && (nAddress < clSerialNumberDataNew.clSerialNumberMasterReset.wAddress + clSerialNumberData.clSerialNumberMasterReset.abData.Length))
                                    {
                                        clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = clSerialNumberData.clSerialNumberMasterReset.abData[nIndexSerialNumberMasterReset];
                                        nIndexSerialNumberMasterReset++;
                                    }

                                    if ((nAddress >= clSerialNumberDataNew.clSerialNumberProperty.wAddress)
                                        && (nAddress < clSerialNumberDataNew.clSerialNumberProperty.wAddress + clSerialNumberData.clSerialNumberMasterReset.abData.Length))
                                    {
                                        clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = clSerialNumberData.clSerialNumberMasterReset.abData[nIndexSerialNumberProperty];
                                        nIndexSerialNumberProperty++;
                                    }
                                }

                                FileCoder.WriteHexFileData(clStreamWriter, clFileRecordHex);
                            }
                        }
                    }

                    // log progress to file
                    {
                        // The resumed serial bytes are logged as text converted by TypeConversion.
                        string strSerialNumber = TypeConversion.strByteArrayToString(clSerialNumberData.clSerialNumberMasterReset.abData);
                        m_clLogFile.WriteLine(ToString() + ".ResumeOldSerialNumber(); serial number: " + strSerialNumber, LogCategory.Information);
                    }
                }
            }
            catch (Exception clException)
            {
                // throw up high
                const string strMessage = "Resuming old serial number failed.";
                // Wrapped with the step name; the job's own catch adds its message on top.
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        }


        /// <summary>
        /// Sets new serial number in firmware file.
        /// </summary>
        private void SetNewSerialNumber(string strFileNewFirmwareData, string strFileNewFirmwareMap, byte[] abNewSerialNumber, ref string strFileNewFirmwareData_SerialNumberSet)
        {
            // Writes a given six-byte serial number into both serial number fields of a copy of
            // the new image, <name>_SerialNumberSet.hex, at the addresses of the two serial labels
            // in the new map. The caller passes a non-null array; only its length is checked here.
            try
            {
                // check for valid file types
                // ---------------------------
                if (Path.GetExtension(strFileNewFirmwareData).ToLower() != ".hex")
                {
                    const string strMessage = "Unsupported file type.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // Exactly six bytes are required; the window tests below use this length, so each
                // field receives all six bytes in address order.
                if (abNewSerialNumber.Length != 6)
                {
                    const string strMessage = "Invalid length of new serial number.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // parse firmware map to get serial number addresses
                FileRecordMap[] aclFileRecordsMapRecoveryPage = new FileRecordMap[2];
                for (byte i = 0; i < aclFileRecordsMapRecoveryPage.Length; i++)
                {
                    aclFileRecordsMapRecoveryPage[i] = new FileRecordMap();
                }

                using (StreamReader clStreamReader = File.OpenText(strFileNewFirmwareMap))
                {
                    aclFileRecordsMapRecoveryPage[0].strLabel = m_cstrMapFileLabel_SerialNumberMasterReset;
                    aclFileRecordsMapRecoveryPage[1].strLabel = m_cstrMapFileLabel_SerialNumberProperty;
                    while (clStreamReader.EndOfStream == false)
                    {
                        FileCoder.ParseMapFileData(clStreamReader, ref aclFileRecordsMapRecoveryPage);
                    }
                }

                // check if all table address could be found
                for (byte i = 0; i < aclFileRecordsMapRecoveryPage.Length; i++)
                {
                    if ((aclFileRecordsMapRecoveryPage[i].strLabel != "")
                        && (aclFileRecordsMapRecoveryPage[i].wAddress == 0))
                    {
                        string strMessage = "Searched label could not be resolved: " + aclFileRecordsMapRecoveryPage[i].strLabel;
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                }

                // set new serial number in new firmware file
                SerialNumberData clSerialNumberData = new SerialNumberData();

                // Only the addresses are needed here; the bytes come straight from
                // abNewSerialNumber.
                clSerialNumberData.clSerialNumberMasterReset.wAddress = aclFileRecordsMapRecoveryPage[0].wAddress;
                clSerialNumberData.clSerialNumberProperty.wAddress = aclFileRecordsMapRecoveryPage[1].wAddress;

                // Separate indices because the two fields are filled independently and may both
                // fall inside one record.
                UInt16 nIndexSerialNumberMasterReset = 0;
                UInt16 nIndexSerialNumberProperty = 0;

                // parse firmware hex data
                FileRecordHex clFileRecordHex = new FileRecordHex();

                // The output name is the new data path without extension plus
                // _SerialNumberSet.hex, e.g. fw\new.hex gives fw\new_SerialNumberSet.hex; a
                // leftover copy is deleted first.
                strFileNewFirmwareData_SerialNumberSet = Path.ChangeExtension(strFileNewFirmwareData, null) + "_SerialNumberSet.hex";
                if (File.Exists(strFileNewFirmwareData_SerialNumberSet))
                {
                    File.Delete(strFileNewFirmwareData_SerialNumberSet);
                }

                using (StreamWriter clStreamWriter = File.CreateText(strFileNewFirmwareData_SerialNumberSet))
                {
                    using (StreamReader clStreamReader = File.OpenText(strFileNewFirmwareData))
                    {
                        while (clStreamReader.EndOfStream == false)
                        {
                            FileCoder.ParseHexFileData(clStreamReader, ref clFileRecordHex);
                            for (UInt32 nAddress = clFileRecordHex.wAddress; nAddress < clFileRecordHex.wAddress + clFileRecordHex.bDataLength; nAddress++)
                            {
                                // Example: a field at 0x1F02 inside a record covering
                                // 0x1F00–0x1F0F gets offsets 2 to 7 of that record set to bytes 0
                                // to 5 of the new serial number.
                                if ((nAddress >= clSerialNumberData.clSerialNumberMasterReset.wAddress)
                                    && (nAddress < clSerialNumberData.clSerialNumberMasterReset.wAddress + abNewSerialNumber.Length))
                                {
                                    clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = abNewSerialNumber[nIndexSerialNumberMasterReset];
                                    nIndexSerialNumberMasterReset++;
                                }

                                if ((nAddress >= clSerialNumberData.clSerialNumberProperty.wAddress)
                                    && (nAddress < clSerialNumberData.clSerialNumberProperty.wAddress + abNewSerialNumber.Length))
                                {
                                    clFileRecordHex.abData[nAddress - clFileRecordHex.wAddress] = abNewSerialNumber[nIndexSerialNumberProperty];
                                    nIndexSerialNumberProperty++;
                                }
                            }

                            // Every record is copied to the output whether patched or not.
                            FileCoder.WriteHexFileData(clStreamWriter, clFileRecordHex);
                        }
                    }
                }

                // log progress to file
                {
                    // The new serial number is logged only after the file was written completely.
                    string strSerialNumber = TypeConversion.strByteArrayToString(abNewSerialNumber);
                    m_clLogFile.WriteLine(ToString() + ".SetNewSerialNumber(); serial number: " + strSerialNumber, LogCategory.Information);
                }
            }
            catch (Exception clException)
            {
                // throw up high
                const string strMessage = "Setting new serial number failed.";
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        } // end of SetNewSerialNumber

        #endregion


        #region BCU tables write methods

        /// <summary>
        /// Starts the table job on its own thread with the arguments stored in the tables Async
        /// fields; it returns at once, and progress, errors and completion are reported through
        /// OnBcuTablesProgressIndication, OnExceptionOccured and OnBcuTablesCompleted.
        /// </summary>
        public void BcuTablesWrite(string strFileTables, TargetMsp.MspType enDeviceType, string strFileLoadedFirmwareData, string strFileLoadedFirmwareMap)
        {
            m_strFileTablesAsyncBcuTables = strFileTables;
            m_enDeviceTypeAsyncBcuTables = enDeviceType;
            m_strFileFirmwareDataAsyncBcuTables = strFileLoadedFirmwareData;
            m_strFileFirmwareMapAsyncBcuTables = strFileLoadedFirmwareMap;

            // The fields are written before Start, so the worker reads this call's values.
            m_clBcuTablesWriteAsync = new Thread(new ThreadStart(BcuTablesWriteAsync));
            m_clBcuTablesWriteAsync.Start();
        }

        /// <summary>
        /// Thread entry; the trailing true only selects the private overload, whose last parameter
        /// is not read.
        /// </summary>
        private void BcuTablesWriteAsync()
        {
            BcuTablesWrite(m_strFileTablesAsyncBcuTables, m_enDeviceTypeAsyncBcuTables, m_strFileFirmwareDataAsyncBcuTables, m_strFileFirmwareMapAsyncBcuTables, true);
        } // end of BcuTablesWriteAsync

        /// <summary>
        /// Writes tables to flash device.
        /// </summary>
        /// <param name="strFileTables">File name and path of the tables.</param>
        /// <param name="strFileLoadedFirmwareData">Data file of the firmware loaded on the device.</param>
        /// <param name="strFileLoadedFirmwareMap">Map file of the firmware loaded on the device.</param>
        private void BcuTablesWrite(string strFileTables, TargetMsp.MspType enDeviceType, string strFileLoadedFirmwareData, string strFileLoadedFirmwareMap, bool boIsAsyncDummy)
        {
            // thread BEGIN
            lock (m_clMspProgrammerAccessLock)
            {
                // Runs the table job inside the same lock as the firmware job. Steps: find
                // contiguous blocks in the tables file, widen them to erase segments and drop
                // blocks with repeated starts, open the device, read those blocks into <name>_old,
                // overlay the new bytes into <name>_new, add a block for the record table pointer,
                // erase all blocks and write <name>_new. The two temporary files are deleted in
                // the finally and BcuTablesCompleted is raised in every case.
                m_clLogFile.WriteLine("-------------------------------------------------");
                m_clLogFile.WriteLine(ToString() + ".BcuTablesWrite()", LogCategory.Information);

                // file name variables
                // --------------------
                string strFileTablesOld = Path.GetDirectoryName(strFileTables) + @"\" + Path.GetFileNameWithoutExtension(strFileTables) + "_old" + Path.GetExtension(strFileTables);
                // Temporary names sit beside the tables file with _old and _new before the
                // extension, e.g. t\tab.hex gives t\tab_old.hex and t\tab_new.hex; the extension
                // also selects the read and write format.
                string strFileTablesNew = Path.GetDirectoryName(strFileTables) + @"\" + Path.GetFileNameWithoutExtension(strFileTables) + "_new" + Path.GetExtension(strFileTables);

                // report variables
                // -----------------
                uint nJobBeginTime = (UInt32)Environment.TickCount;

                // list for address blocks
                List<AddressBlock> clAddressBlocks = new List<AddressBlock>();

                try
                {
                    // check input parameters
                    // -----------------------

                    // strFileTables
                    if (strFileTables == null
                        || strFileTables == "")
                    {
                        // Parameter checks run before any file is read or the port is opened.
                        const string strMessage = "Missing data file of tables.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // enDeviceType
                    if (enDeviceType == 0)
                    {
                        // Same rule as in the firmware job: 0 is rejected here, other unsupported
                        // values in Open.
                        const string strMessage = "Invalid device type.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // strFileLoadedFirmwareData
                    if (strFileLoadedFirmwareData == null
                        || strFileLoadedFirmwareData == "")
                    {
                        const string strMessage = "Missing data file of loaded firmware.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // strFileLoadedFirmwareMap
                    if (strFileLoadedFirmwareMap == null
                        || strFileLoadedFirmwareMap == "")
                    {
                        const string strMessage = "Missing map file of loaded firmware.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }


                    // start update process
                    // ---------------------
                    BcuTablesIndicateProgress(1);

                    // search table blocks
                    // --------------------
                    SearchTableBlocks(strFileTables, clAddressBlocks);
                    // Each block is widened in place to whole erase segments, e.g. 0x1234–0x1240
                    // becomes 0x1200–0x13FF, so the read-back below covers every byte the erase
                    // step will clear.
                    foreach (AddressBlock clAddressBlock in clAddressBlocks)
                    {
                        CalculateEraseAddressRange(ref clAddressBlock.wAddressStart, ref clAddressBlock.wAddressEnd);
                    }
                    // Widening can give several blocks the same start; RemoveDuplicateTableBlocks
                    // keeps one block per start so the same range is not read and erased twice.
                    RemoveDuplicateTableBlocks(clAddressBlocks);

                    // open connection to device
                    // --------------------------
                    Open(enDeviceType, strFileLoadedFirmwareData);
                    // Open got the loaded firmware data file as password source, and on a refused
                    // password it mass-erases the device before going on.
                    BcuTablesIndicateProgress(61);


                    // read data of all tables blocks
                    // -------------------------------
                    if (File.Exists(strFileTablesOld))
                    {
                        // The old file is built by appending one read per block, so a file left
                        // from an earlier run is deleted first.
                        File.Delete(strFileTablesOld);
                    }

                    foreach (AddressBlock clAddressBlock in clAddressBlocks)
                    {
                        // Each read appends the block's records followed by an end-of-file record;
                        // CombineTables drops all of those and writes one at the end.
                        FlashRead(strFileTablesOld, clAddressBlock.wAddressStart, clAddressBlock.wAddressEnd, false);
                    }
                    // Next, CombineTables writes <name>_new: the read-back records, with every
                    // byte the tables file covers replaced by its new value.
                    BcuTablesIndicateProgress(72);

                    // combine old and new tables
                    // ---------------------------
                    // merges tables of old and new file
                    CombineTables(strFileTables, strFileTablesOld, strFileTablesNew);

                    // clean up record sub table
                    // --------------------------
                    // to save size/space of flash
                    CleanUpRecordTable(clAddressBlocks, strFileLoadedFirmwareMap);
                    // CleanUpRecordTable has appended a block whose start and end are the record
                    // table pointer address. It is added after the combine, so FlashErase clears
                    // the whole segment holding that address while the write restores only bytes
                    // present in <name>_new.
                    BcuTablesIndicateProgress(83);

                    // erase flash
                    // ------------
                    foreach (AddressBlock clAddressBlock in clAddressBlocks)
                    {
                        // FlashErase widens each block again, which leaves the already aligned
                        // blocks unchanged and stretches the record table block to its segment,
                        // then blank-checks the range when the loader is 0x0160 or newer.
                        FlashErase(ref clAddressBlock.wAddressStart, ref clAddressBlock.wAddressEnd);
                    }
                    BcuTablesIndicateProgress(85);

                    // write new tables
                    // -----------------
                    FlashWrite(strFileTablesNew);
                    // FlashWrite picks the writer from the extension of <name>_new, which is that
                    // of the tables file.
                    BcuTablesIndicateProgress(99);

                    // reset device
                    // -------------
                    ResetDevice();
                    // Reset and Close end the session; Close nulls the static port so the next job
                    // starts with a new one.
                    Close();
                    BcuTablesIndicateProgress(100);

                    // log to file
                    // ------------
                    uint nJobEndTime = (UInt32)Environment.TickCount;
                    // Same elapsed-time formatting as in the firmware job.
                    TimeSpan clJobDuration = new TimeSpan((nJobEndTime - nJobBeginTime) * 10000);
                    m_clLogFile.WriteLine("job done in: "
                                            + clJobDuration.Minutes.ToString() + " minute(s) "
                                            + clJobDuration.Seconds.ToString() + " second(s) "
                                            + clJobDuration.Milliseconds.ToString() + " millisecond(s)",
                                            LogCategory.Information);
                }
                catch (Exception clException)
                {
                    const string strMessage = "Writing BCU tables failed.";
                    // As in the firmware job, the error goes to OnExceptionOccured instead of
                    // being rethrown on the worker thread.
                    ExceptionOccured(new BslProg.Exceptions.BslProgException(strMessage, clException));
                }
                finally
                {
                    // remove temporary files
                    if (File.Exists(strFileTablesOld))
                    {
                        // Both temporary files are deleted whether the job succeeded or not.
                        File.Delete(strFileTablesOld);
                    }

                    if (File.Exists(strFileTablesNew))
                    {
                        File.Delete(strFileTablesNew);
                    }

                    // Raised after the cleanup and after any error event.
                    BcuTablesCompleted();
                } // end of try-catch-finally
            }
            // thread END
        } // end of BcuTablesWrite


        /// <summary>
        /// Searches the tables file for address blocks.
        /// </summary>
        private void SearchTableBlocks(string strFileTables, List<AddressBlock> clAddressBlocks)
        {
            // Splits the tables file into runs of adjacent records: a record that does not start
            // where the previous one ended closes the current block one byte before that end and
            // starts a new block. Example: records 0x1200 (16 bytes), 0x1210 (16) and 0x1800 (8)
            // give 0x1200–0x121F and a block starting at 0x1800. A block is added only when a
            // following record breaks the run, such as an end-of-file record at another address.
            m_clLogFile.WriteLine(ToString() + ".SearchTableBlocks()", LogCategory.Information);

            try
            {
                using (StreamReader clStreamReader = File.OpenText(strFileTables))
                {
                    FileRecordHex clFileRecord = new FileRecordHex();
                    // Expected address of the next record if it continues the current run;
                    // starting at 0 makes the first record with a nonzero address open the first
                    // block.
                    UInt16 nAddressNextRecord = 0;
                    AddressBlock clAddressBlocks_Entry = new AddressBlock();

                    while (clStreamReader.EndOfStream != true)
                    {
                        FileCoder.ParseHexFileData(clStreamReader, ref clFileRecord);
                        if (clFileRecord.wAddress != nAddressNextRecord)
                        {
                            // check for first address value of block
                            if (clAddressBlocks_Entry.wAddressStart == 0)
                            {
                                clAddressBlocks_Entry.wAddressStart = clFileRecord.wAddress;
                            }
                            else
                            {
                                // save last address value of block
                                clAddressBlocks_Entry.wAddressEnd = (UInt16)(nAddressNextRecord - 1);
                                // The list stores the object reference, so a fresh AddressBlock is
                                // created for the next run instead of reusing this one.
                                clAddressBlocks.Add(clAddressBlocks_Entry);

                                clAddressBlocks_Entry = new AddressBlock();
                                clAddressBlocks_Entry.wAddressStart = clFileRecord.wAddress;
                            }
                        }

                        // save next expected address
                        nAddressNextRecord = (UInt16)(clFileRecord.wAddress + clFileRecord.bDataLength);
                    }
                }
            }
            catch (Exception clException)
            {
                const string strMessage = "Searching table blocks failed.";
                throw new Exceptions.BslProgException(strMessage, clException);
            }
        } // end of SearchTableBlocks


        /// <summary>
        /// Removes duplicate address entries of the tables file.
        /// </summary>
        private void RemoveDuplicateTableBlocks(List<AddressBlock> clAddressBlocks)
        {
            // Works on an array copy so entries can be set to null while scanning, then refills
            // the list with the survivors in their original order. For each remaining block i,
            // another block j with the same start is removed when
            // aclAddressBlocks[i].Equals(aclAddressBlocks[j]) is false; Equals holds for i == j,
            // so a block does not remove itself. Example with distinct blocks: starts 0x1200,
            // 0x1400, 0x1200 keep the first two.
            m_clLogFile.WriteLine(ToString() + ".RemoveDuplicateTableBlocks()", LogCategory.Information);

            try
            {
                AddressBlock[] aclAddressBlocks = clAddressBlocks.ToArray();

                for (int i = 0; i < aclAddressBlocks.Length; i++)
                {
                    if (aclAddressBlocks[i] != null)
                    {
                        for (int j = 0; j < aclAddressBlocks.Length; j++)
                        {
                            if (aclAddressBlocks[j] != null)
                            {
                                if ((aclAddressBlocks[i].wAddressStart == aclAddressBlocks[j].wAddressStart)
                                    && (aclAddressBlocks[i].Equals(aclAddressBlocks[j]) != true))
                                {
                                    aclAddressBlocks[j] = null;
                                }
                            }
                        }
                    }
                }

                clAddressBlocks.Clear();
                for (int i = 0; i < aclAddressBlocks.Length; i++)
                {
                    if (aclAddressBlocks[i] != null)
                    {
                        clAddressBlocks.Add(aclAddressBlocks[i]);
                    }
                }
            }
            catch (Exception clException)
            {
                const string strMessage = "Removing duplicate table blocks failed.";
                throw new Exceptions.BslProgException(strMessage, clException);
            }
        } // end of RemoveDuplicateTableBlocks


        /// <summary>
        /// Combines old and new table files.
        /// </summary>
        private void CombineTables(string strFileTables, string strFileTablesOld, string strFileTablesNew)
        {
            // Writes <name>_new by streaming the read-back and the tables file side by side. For
            // each read-back record, bytes whose address the current new record covers are
            // replaced, then the record is written. New records are consumed only forward, so both
            // files must list addresses in ascending order; new bytes at addresses no read-back
            // record covers are not carried over. The read-back's end-of-file records are dropped
            // and a single one closes the output.
            m_clLogFile.WriteLine(ToString() + ".CombineTables()", LogCategory.Information);

            try
            {
                using (StreamWriter clStreamWriter = File.CreateText(strFileTablesNew))
                {
                    using (StreamReader clStreamReaderOld = File.OpenText(strFileTablesOld))
                    {
                        using (StreamReader clStreamReaderNew = File.OpenText(strFileTables))
                        {
                            FileRecordHex clFileRecordOld = new FileRecordHex();
                            FileRecordHex clFileRecordNew = new FileRecordHex();
                            // nAddressNew is the next new byte to place, inside the current new
                            // record until that record is used up.
                            UInt16 nAddressNew = 0;
                            // get first new table record
                            if (clStreamReaderNew.EndOfStream != true)
                            {
                                FileCoder.ParseHexFileData(clStreamReaderNew, ref clFileRecordNew);
                                nAddressNew = clFileRecordNew.wAddress;
                            }

                            while (clStreamReaderOld.EndOfStream != true)
                            {
                                FileCoder.ParseHexFileData(clStreamReaderOld, ref clFileRecordOld);

                                // Only when the next new byte lies inside this read-back record;
                                // otherwise the record is written unchanged.
                                if (nAddressNew >= clFileRecordOld.wAddress
                                    && nAddressNew < clFileRecordOld.wAddress + clFileRecordOld.bDataLength)
                                {
                                    while (nAddressNew < clFileRecordOld.wAddress + clFileRecordOld.bDataLength)
                                    {
                                        // Example: a read-back record at 0x1200 of 16 bytes and a
                                        // new record at 0x1204 of 4 bytes: bytes 0x1204–0x1207 are
                                        // replaced, then the next new record is read.
                                        clFileRecordOld.abData[nAddressNew - clFileRecordOld.wAddress] = clFileRecordNew.abData[nAddressNew - clFileRecordNew.wAddress];
                                        nAddressNew++;

                                        // When the current new record is used up, the next one is
                                        // read; if it starts outside this read-back record the
                                        // loop stops and the test is repeated for the next
                                        // read-back record.
                                        if (nAddressNew >= clFileRecordNew.wAddress + clFileRecordNew.bDataLength)
                                        {
                                            if (clStreamReaderNew.EndOfStream != true)
                                            {
                                                FileCoder.ParseHexFileData(clStreamReaderNew, ref clFileRecordNew);
                                                nAddressNew = clFileRecordNew.wAddress;
                                                if (nAddressNew < clFileRecordOld.wAddress
                                                    || nAddressNew >= clFileRecordOld.wAddress + clFileRecordOld.bDataLength)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // The read-back file carries an end-of-file record after every
                                // block; all are left out here.
                                if (clFileRecordOld.enRecordType != HexRecordType.EndOfFile)
                                {
                                    FileCoder.WriteHexFileData(clStreamWriter, clFileRecordOld);
                                }
                            }

                            // end of hex file
                            clFileRecordOld.bDataLength = 0;
                            // A single end-of-file record with length 0 at address 0 closes the
                            // output.
                            clFileRecordOld.wAddress = 0;
                            clFileRecordOld.enRecordType = HexRecordType.EndOfFile;
                            clFileRecordOld.bCheckSum = 0;
                            FileCoder.WriteHexFileData(clStreamWriter, clFileRecordOld);
                        }
                    }
                }
            }
            catch (Exception clException)
            {
                const string strMessage = "Combining tables failed.";
                throw new Exceptions.BslProgException(strMessage, clException);
            }
        } // end of CombineTables


        private void CleanUpRecordTable(List<AddressBlock> clAddressBlocks, string strFileLoadedFirmwareMap)
        {
            // Resolves the record table pointer label in the loaded firmware's map and appends a
            // block whose start and end are both that address; nothing is read from or written to
            // the device here. The block makes the erase step clear the segment holding the
            // address.
            m_clLogFile.WriteLine(ToString() + ".CleanUpRecordTable()", LogCategory.Information);

            try
            {
                // parse old firmware map data
                // ----------------------------
                FileRecordMap[] aclFileRecordsMapRecordTable = new FileRecordMap[1];
                for (byte i = 0; i < aclFileRecordsMapRecordTable.Length; i++)
                {
                    aclFileRecordsMapRecordTable[i] = new FileRecordMap();
                }

                // parse map file
                // ---------------
                using (StreamReader clStreamReader = File.OpenText(strFileLoadedFirmwareMap))
                {
                    // Only one label is searched; the check below stops the job if the map does
                    // not contain it.
                    aclFileRecordsMapRecordTable[0].strLabel = m_cstrMapFileLabel_RecordTablePointer;
                    while (clStreamReader.EndOfStream == false)
                    {
                        FileCoder.ParseMapFileData(clStreamReader, ref aclFileRecordsMapRecordTable);
                    }
                }
                // check if all table address could be found
                for (byte i = 0; i < aclFileRecordsMapRecordTable.Length; i++)
                {
                    if ((aclFileRecordsMapRecordTable[i].strLabel != "")
                        && (aclFileRecordsMapRecordTable[i].wAddress == 0))
                    {
                        string strMessage = "Searched label could not be resolved: " + aclFileRecordsMapRecordTable[i].strLabel;
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                }

                // add to list
                {
                    AddressBlock clAddressBlocks_Entry = new AddressBlock();
                    // Start equals end here; FlashErase widens it later, e.g. 0x1F42 becomes the
                    // segment 0x1E00–0x1FFF.
                    clAddressBlocks_Entry.wAddressStart = aclFileRecordsMapRecordTable[0].wAddress;
                    clAddressBlocks_Entry.wAddressEnd = aclFileRecordsMapRecordTable[0].wAddress;
                    clAddressBlocks.Add(clAddressBlocks_Entry);
                }
            }
            catch (Exception clException)
            {
                const string strMessage = "Cleaning up record table failed.";
                throw new Exceptions.BslProgException(strMessage, clException);
            }
        }


        #endregion


        #region BSL Commands

        /// <summary>
        /// Transmits patch command to enable writing to RAM area. (OPTIONAL)
        /// </summary>
        private void PatchRamBsl()
        {
            // additional ram bsl update if needed
            // ------------------------------------
            if (m_clDeviceInfo.boRamBslPatchNeeded == true)
            {
                // add patch
                // ----------
                UInt16 wAddress = 0;
                // Called before every BlockRead and BlockWrite. With boRamBslPatchNeeded set,
                // which UpdateBsl does when it loads the V110 patch driver, a RxDataBlockFast
                // frame is sent to an address chosen by version (0x0220 for 0x0110, 0x0224 for
                // 0x0160) ahead of the actual frame; any other version with the flag set is an
                // error. With the flag clear nothing is sent.
                if (m_clDeviceInfo.wBslVersion == 0x0110)
                {
                    wAddress = 0x0220;
                }
                else if (m_clDeviceInfo.wBslVersion == 0x0160)
                {
                    wAddress = 0x0224;
                }
                else
                {
                    throw new BslProg.Exceptions.BslProgException("Unkown RAM BSL version to be patched.");
                }

                // jump to patched methode
                // ------------------------
                if (wAddress != 0)
                {
                    m_clProtocolHandler.TransmitBslFrame(BslCommand.RxDataBlockFast, wAddress, 0x0000);
                }
            }
        } // end of PatchRamBsl


        // BSL ACKS
        // ---------
        /// <summary>
        /// Gets error buffer.
        /// </summary>
        /// <returns>Address where the error occured.</returns>
        private UInt16 wReadErrorBuffer()
        {
            // Reads two bytes at 0x0200 with a direct TxDataBlock frame, without PatchRamBsl, and
            // combines them with the first byte as the low byte. Callers subtract 1 (blank check,
            // segment erase) or 3 (write verify) from the value to get the failing address.
            byte[] abReceiveData = new byte[2];

            // transmit and receive frame
            // ---------------------------
            try
            {
                m_clProtocolHandler.TransmitBslFrame(BslCommand.TxDataBlock, 0x0200, 2, ref abReceiveData);

                // Example: bytes 0x34 and 0x12 give 0x1234.
                return (UInt16)(abReceiveData[0] | (abReceiveData[1] << 8));
            }
            catch (Exception clException)
            {
                const string strMessage = "Reading error buffer failed.";
                throw new Exceptions.BslProgException(strMessage, clException);
            }
        } // end of wReadErrorBuffer


        /// <summary>
        /// Reads device information from MCU.
        /// </summary>
        private void ReadDeviceInfo(ref BslProg.TargetMsp.DeviceInformation clDeviceInfo)
        {
            // Reads 16 bytes from 0x0FF0 through BlockRead and decodes three fields, each high
            // byte first: bytes 0–1 the device type, 2–3 the process value and 10–11 the loader
            // version. Example: bytes 10 and 11 of 0x01 and 0x60 give version 0x0160.
            byte[] abReceiveData = new byte[16];

            // read device info from device information rom (16 adjacent bytes)
            // -----------------------------------------------------------------
            try
            {
                this.BlockRead(0x0FF0, (byte)abReceiveData.Length, ref abReceiveData);
            }
            catch (Exception clException)
            {
                const string strMessage = "Reading device information failed.";
                throw new Exceptions.BslProgException(strMessage, clException);
            }

            // The raw 16-bit value is cast to MspType; Open then compares it with Msp430F149.
            clDeviceInfo.enDeviceType = (TargetMsp.MspType)(UInt16)((abReceiveData[0] << 8) | abReceiveData[1]);
            clDeviceInfo.wDeviceProcess = (UInt16)((abReceiveData[2] << 8) | abReceiveData[3]);
            // unkown data
            // unkown data
            // unkown data
            // unkown data
            // unkown data
            // unkown data
            clDeviceInfo.wBslVersion = (UInt16)((abReceiveData[10] << 8) | abReceiveData[11]);
            // unkown data
        } // end of ReadDeviceInfo


        /// <summary>
        /// Transmits password data to MCU.
        /// </summary>
        private void TransmitPassword()
        {
            // Default password only; Open uses it after the mass erase.
            const string strFilePassword = "";
            TransmitPassword(strFilePassword);
        }

        /// <summary>
        /// Transmits password data to MCU.
        /// </summary>
        private void TransmitPassword(string strFilePassword)
        {
            // default password
            // -----------------
            byte[] abFilePassword = new byte[32];
            // Builds two 32-byte passwords: the default, every byte 0xFF, and a file password that
            // starts as a copy of the default and takes the bytes at 0xFFE0–0xFFFF from the given
            // file. With a path given, the file password is sent first and the method returns if
            // it is accepted; a NACK falls through to the default, and a refused default is raised
            // as BslProgExceptionPasswordDenied, wrapped once more by the outer catch.
            for (byte i = 0; i < abFilePassword.Length; i++)
            {
                abFilePassword[i] = 0xFF;
            }

            // normal password
            // ----------------
            byte[] abFlashPassword = new byte[32];
            // Copied so that addresses the file does not cover keep the default 0xFF.
            Array.Copy(abFilePassword, abFlashPassword, abFilePassword.Length);

            // Collects the note about a refused file password so the final error message names
            // both refusals.
            string strMessageError = "";
            try
            {
                try
                {
                    // if a password file is provided
                    // -------------------------------
                    if (strFilePassword != "")
                    {
                        // check if file exists
                        if (File.Exists(strFilePassword) == false)
                        {
                            // A missing file is not a NACK, so it skips the default attempt and
                            // fails the whole call.
                            string strMessage = "File does not exist: " + strFilePassword;
                            throw new BslProg.Exceptions.BslProgException(strMessage);
                        }

                        // get data of main memory within password address range
                        // ------------------------------------------------------
                        if (Path.GetExtension(strFilePassword).ToLower() == ".hex")
                        {
                            FileRecordHex clFileRecord = new FileRecordHex();
                            using (StreamReader streamReader = File.OpenText(strFilePassword))
                            {
                                while (streamReader.EndOfStream != true)
                                {
                                    // choose data within test range
                                    FileCoder.ParseHexFileData(streamReader, ref clFileRecord);
                                    for (UInt32 nAddress = clFileRecord.wAddress; nAddress < clFileRecord.wAddress + clFileRecord.bDataLength; nAddress++)
                                    {
                                        // Only the 32 bytes at 0xFFE0–0xFFFF are taken; e.g. a
                                        // byte at 0xFFE5 goes to index 5, and a later record for
                                        // the same address overwrites an earlier one.
                                        if (nAddress >= 0xFFE0 && nAddress <= 0xFFFF)
                                        {
                                            abFlashPassword[nAddress - 0xFFE0] = clFileRecord.abData[nAddress - clFileRecord.wAddress];
                                        }
                                    }
                                }
                            }
                        }
                        else if (Path.GetExtension(strFilePassword).ToLower() == ".txt")
                        {
                            FileRecordTxt clFileRecord = new FileRecordTxt();
                            using (StreamReader streamReader = File.OpenText(strFilePassword))
                            {
                                while (streamReader.EndOfStream != true)
                                {
                                    // choose data within test range
                                    FileCoder.ParseTxtFileData(streamReader, ref clFileRecord);
                                    // Same selection for the text format, read with
                                    // ParseTxtFileData.
                                    for (UInt32 nAddress = clFileRecord.wAddress; nAddress < clFileRecord.wAddress + clFileRecord.bDataLength; nAddress++)
                                    {
                                        if (nAddress >= 0xFFE0 && nAddress <= 0xFFFF)
                                        {
                                            abFlashPassword[nAddress - 0xFFE0] = clFileRecord.abData[nAddress - clFileRecord.wAddress];
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other extensions fail before any password is sent and are not
                            // retried with the default.
                            const string strMessage = "Unsupported file type.";
                            throw new BslProg.Exceptions.BslProgException(strMessage);
                        }

                        // transmit flash password
                        m_clProtocolHandler.TransmitBslFrame(BslCommand.RxPassword, 0xFFE0, (UInt16)abFlashPassword.Length, abFlashPassword);
                        m_clLogFile.WriteLine(ToString() + ".TransmitPassword(); File password accepted.");
                        // Accepted: the default password is not sent.
                        return;
                    }
                }
                catch (Exception clException)
                {
                    Exception clExceptionInner;
                    // Only a NACK from the device leads to the default password; any other
                    // exception is passed to the outer catch.
                    if (UserException.boTryGetInnerException(clException, typeof(Exceptions.BslProgExceptionNackReceived), out clExceptionInner) == true)
                    {
                        // give standard password try case
                        strMessageError = "File password denied.\n";
                    }
                    else
                    {
                        throw clException;
                    }
                }

                // try to get access to device
                try
                {
                    // transmit standard password
                    m_clProtocolHandler.TransmitBslFrame(BslCommand.RxPassword, 0xFFE0, (UInt16)abFilePassword.Length, abFilePassword);
                    // This log line is written only when the device accepted the default.
                    m_clLogFile.WriteLine(ToString() + ".TransmitPassword(); Standard password accepted.");
                }
                catch (Exception clException)
                {
                    // Case : wrong password

                    // FlashErase() nessesary to get access

                    string strMessage = strMessageError + "Standard password denied.";
                    // The outer catch wraps this once more as 'Transmitting password failed.', so
                    // Open looks for PasswordDenied among the inner exceptions.
                    throw new BslProg.Exceptions.BslProgExceptionPasswordDenied(strMessage, clException);
                }
            }
            catch (Exception clException)
            {
                const string strMessage = "Transmitting password failed.";
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        } // end of TransmitPassword



        /// <summary>
        /// Updates flash BSL to reserved ram area.
        /// </summary>
        private void UpdateBsl()
        {
            // Delegates with no password file.
            const string strFilePassword = "";

            UpdateBsl(strFilePassword);
        }

        /// <summary>
        /// Updates flash BSL to reserved ram area.
        /// </summary>
        private void UpdateBsl(string strFilePassword)
        {
            // Works on a copy of m_clDeviceInfo and stores it back only after the new driver was
            // written and verified, so an error leaves the stored version and patch flag
            // unchanged. Loaders of version 0x0160 or newer skip the whole update, so a second
            // Open on the same session does not load the driver again.
            m_clLogFile.WriteLine(ToString() + ".UpdateBsl()", LogCategory.Information);

            // local variables
            TargetMsp.DeviceInformation clDeviceInfoNew = new TargetMsp.DeviceInformation(m_clDeviceInfo);
            string strFileBsl = null;
            UInt16 wAddressPatch = 0;
            UInt16 wAddressVerifyFailed = 0;

            try
            {
                // avoid multiple updates
                // -----------------------
                if (clDeviceInfoNew.wBslVersion < 0x0160)
                {
                    // unlock ram area
                    m_clProtocolHandler.TransmitBslFrame(BslCommand.RxDataBlockFast, 0x0C22, 0);
                    // A RxDataBlockFast frame to 0x0C22 with length 0 comes first, then the
                    // password is sent again, with the same file as in Open, before the driver is
                    // written.
                    TransmitPassword(strFilePassword);

                    // Choice by RAM size of the copied device info: at least 0x0446 loads the
                    // complete V160 driver and later jumps to 0x0224; at least 0x00E2 with a
                    // 0x0110 loader loads the V110 patch, makes no jump and sets
                    // boRamBslPatchNeeded so PatchRamBsl runs before later frames.
                    if (clDeviceInfoNew.wGetSizeRam() >= 0x0446)
                    {
                        clDeviceInfoNew.wBslVersion = 0x0160;
                        clDeviceInfoNew.boRamBslPatchNeeded = false;

                        strFileBsl = m_strFileBslDriverV160Complete;
                        wAddressPatch = 0x0224;
                    }
                    else if (clDeviceInfoNew.wGetSizeRam() >= 0x00E2
                             && clDeviceInfoNew.wBslVersion == 0x0110)
                    {
                        clDeviceInfoNew.wBslVersion = 0x0110;
                        clDeviceInfoNew.boRamBslPatchNeeded = true;

                        strFileBsl = m_strFileBslDriverV110Patch;
                        wAddressPatch = 0x0000;
                    }
                    else
                    {
                        // Devices below 0x0446 whose loader is not 0x0110, or with less than
                        // 0x00E2, cannot be updated and Open fails.
                        const string strMessage = "Unable to update BSL for this device.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // write and verify new bsl
                    if (boFlashWriteVerify(strFileBsl, ref wAddressVerifyFailed) != true)
                    {
                        string strMessage = "Verification of RAM BSL failed."
                                            + "\nError occured at address = 0x" + wAddressVerifyFailed.ToString("X4");
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // boFlashWriteVerify above still read the old version from m_clDeviceInfo,
                    // because the copy is stored only afterwards; a 0x0110 loader therefore gets a
                    // write followed by a read-back comparison. The jump frame is sent only for
                    // the V160 driver, whose wAddressPatch is nonzero.
                    if (wAddressPatch != 0)
                    {
                        // jump to bsl,i.e. ram area where the loaded driver file run
                        m_clProtocolHandler.TransmitBslFrame(BslCommand.RxDataBlockFast, wAddressPatch, 0x0000);
                    }

                    // set main device info with new bsl version
                    m_clDeviceInfo = new TargetMsp.DeviceInformation(clDeviceInfoNew);
                }
            }
            catch (Exception clException)
            {
                const string strMessage = "Updating BSL failed.";
                throw new Exceptions.BslProgException(strMessage, clException);
            }
        } // end of UpdateBsl

        /// <summary>
        /// Updates baud rate to higher speed.
        /// </summary>
        /// <param name="enBaudRate">Desired baud rate.</param>
        private void ChangeBaudRate(BslBaudRate enBaudRate)
        {
            // Tells the loader to change rate, then switches the host port to match and waits 10
            // ms. The three per-rate bytes are packed into the frame as address (byte 1 high, byte
            // 0 low) and length (byte 2); the host rate is the enum value cast to int.
            try
            {
                // check bsl version to get access to selected baud rate
                // ------------------------------------------------------
                if (m_clDeviceInfo.wBslVersion < 0x0160)
                {
                    string strMessage = "This BSL command is not supported for the current BSL version = 0x" + m_clDeviceInfo.wBslVersion.ToString("X4");
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // get speed value depending on baud rate
                // --------------------------------------
                byte[] abBaudRate = new byte[3];
                // The byte values are sent as they are, without further conversion.
                switch (enBaudRate)
                {
                    case BslBaudRate.Baud9600:
                        abBaudRate[0] = 0x80;
                        abBaudRate[1] = 0x85;
                        abBaudRate[2] = 0x00;
                        break;
                    case BslBaudRate.Baud19200:
                        abBaudRate[0] = 0xE0;
                        abBaudRate[1] = 0x86;
                        abBaudRate[2] = 0x01;
                        break;
                    case BslBaudRate.Baud38400:
                        abBaudRate[0] = 0xE0;
                        abBaudRate[1] = 0x87;
                        abBaudRate[2] = 0x02;
                        break;
                    default:
                        const string strMessage = "Invalid baud rate";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                        // no break
                }

                // transmit baudrate command to change baud rate
                // ----------------------------------------------
                m_clProtocolHandler.TransmitBslFrame(BslCommand.ConfigurationFrecuency, (UInt16)(((UInt16)abBaudRate[1] << 8) | (UInt16)abBaudRate[0]), (UInt16)abBaudRate[2]);

                // wait until slaves fsm changed to higher baud rate
                clSerialPort.BaudRate = (int)enBaudRate;
                // Example of the packing: Baud38400 sends address 0x87E0 with length 0x0002. The
                // log line reports the new host rate.
                m_clLogFile.WriteLine(ToString() + ".ChangeBaudRate(); baud rate: " + clSerialPort.BaudRate);
                Thread.Sleep(10);

            }
            catch (Exception clException)
            {
                const string strMessage = "Changing baud rate failed.";
                throw new Exceptions.BslProgException(strMessage, clException);
            }
        } // end of ChangeBaudRate
        #endregion


        #region Flash Methods

        // ERASE
        // ------
        private bool boFlashBlankCheck(ref UInt16 wAddressNotBlank)
        {
            // Default range from the info block start to the top of memory, 0x1000–0xFFFF;
            // BcuFirmwareUpdate uses it before and after the mass erase.
            UInt16 wAddressStart = 0x1000;
            UInt16 wAddressEnd = 0xFFFF;

            return boFlashBlankCheck(ref wAddressNotBlank, wAddressStart, wAddressEnd);
        }

        /// <summary>
        /// Checks if flash memory is blank.
        /// </summary>
        /// <param name="wAddressNotBlank">Address where first not blank flash byte detected.</param>
        /// <returns>Result of flash check [true:flash blank / false:flash not blank].</returns>
        private bool boFlashBlankCheck(ref UInt16 wAddressNotBlank, UInt16 wAddressStart, UInt16 wAddressEnd)
        {
            // Blank-checks a range with RxBslVersion frames, one per memory area, after splitting
            // the range between info block and main flash. All frames acknowledged means blank and
            // returns true with address 0; a NACK means a non-blank byte, returns false and
            // reports the error buffer value minus 1. Loaders below 0x0160 are refused, and any
            // other error is rethrown wrapped.
            UInt16 wAddressStartFlashInfoSegment = 0x0000;
            UInt16 wAddressEndFlashInfoSegment = 0x0000;
            UInt16 wAddressStartFlashMainSegment = 0x0000;
            UInt16 wAddressEndFlashMainSegment = 0x0000;

            try
            {
                // command select depending on device info
                // -----------------------------------------
                if (m_clDeviceInfo.wBslVersion < 0x0160)
                {
                    string strMessage = "This BSL command is not supported for the current BSL version = 0x" + m_clDeviceInfo.wBslVersion.ToString("X4");
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // check arguments for lower bounds
                // ---------------------------------
                // start address valid?
                if (wAddressStart < 0x1000)
                {
                    // The checks mirror FlashRead: start at least 0x1000, start not above end, and
                    // each end inside the info block or inside the device's main flash.
                    const string strMessage = "Start address out of range.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // end address valid?
                if (wAddressEnd > 0xFFFF)
                {
                    const string strMessage = "End address out of range.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // range of start and end address valid?
                if (wAddressStart > wAddressEnd)
                {
                    const string strMessage = "Start address bigger than end address.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // start address inside flash info / flash main memory?
                if (wAddressStart < 0x1000 || wAddressStart > 0x10FF)
                {
                    // An address outside the info block must lie in main flash of the selected
                    // device; e.g. on Msp430F135 0x8000 fails because main flash starts at 0xC000,
                    // and 0x1100 fails for every selectable type except Msp430F149.
                    if (wAddressStart < m_clDeviceInfo.wAddressFlashMainStart || wAddressStart > 0xFFFF)
                    {
                        string strMessage = "Start address is not valid for the device = 0x" + ((UInt16)m_clDeviceInfo.enDeviceType).ToString("X4");
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                }

                // end address inside flash info / flash main memory?
                if (wAddressEnd < 0x1000 || wAddressEnd > 0x10FF)
                {
                    if (wAddressEnd < m_clDeviceInfo.wAddressFlashMainStart || wAddressEnd > 0xFFFF)
                    {
                        string strMessage = "End address is not valid for the device = 0x" + ((UInt16)m_clDeviceInfo.enDeviceType).ToString("X4");
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                }

                // calculate flash address ranges for flash info and flash main area since command works within one memory area only
                // -----------------------------------------------------------------------------------------------------------------
                if (wAddressStart >= 0x1000 && wAddressStart <= 0x10FF
                    && wAddressEnd >= m_clDeviceInfo.wAddressFlashMainStart && wAddressEnd <= 0xFFFF)
                {
                    // A range reaching from the info block into main flash is split in two and the
                    // addresses between 0x1100 and main start are skipped. Example: 0x1000–0xFFFF
                    // on Msp430F135 becomes 0x1000–0x10FF and 0xC000–0xFFFF.
                    wAddressStartFlashInfoSegment = wAddressStart;
                    wAddressEndFlashInfoSegment = 0x10FF;
                    wAddressStartFlashMainSegment = m_clDeviceInfo.wAddressFlashMainStart;
                    wAddressEndFlashMainSegment = wAddressEnd;
                }
                else
                {
                    // Otherwise the whole range goes as one frame, e.g. 0xC000–0xFFFF, and the
                    // main pair stays 0 so its frame is skipped.
                    wAddressStartFlashInfoSegment = wAddressStart;
                    wAddressEndFlashInfoSegment = wAddressEnd;
                    wAddressStartFlashMainSegment = 0;
                    wAddressEndFlashMainSegment = 0;
                }

                try
                {
                    if (wAddressStartFlashInfoSegment != 0 && wAddressEndFlashInfoSegment != 0)
                    {
                        // The length is inclusive: 0x1000–0x10FF gives 0x100.
                        m_clProtocolHandler.TransmitBslFrame(BslCommand.RxBslVersion, wAddressStartFlashInfoSegment, (UInt16)(wAddressEndFlashInfoSegment - wAddressStartFlashInfoSegment + 1));
                    }

                    if (wAddressStartFlashMainSegment != 0 && wAddressEndFlashMainSegment != 0)
                    {
                        m_clProtocolHandler.TransmitBslFrame(BslCommand.RxBslVersion, wAddressStartFlashMainSegment, (UInt16)(wAddressEndFlashMainSegment - wAddressStartFlashMainSegment + 1));
                    }

                    // white box testing log
                    m_clLogFile.WriteLine(ToString() + ".boFlashBlankCheck(); Flash memory is blank.", LogCategory.Information);

                    wAddressNotBlank = 0;
                    return true;
                }
                catch (Exception clException)
                {
                    Exception clExceptionInner;
                    if (UserException.boTryGetInnerException(clException, typeof(Exceptions.BslProgExceptionNackReceived), out clExceptionInner) == true)
                    {
                        // get entry with (unerased/unblank flash :)) address
                        wAddressNotBlank = (UInt16)(wReadErrorBuffer() - 1);
                        m_clLogFile.WriteLine(ToString() + ".boFlashBlankCheck(); Flash memory is not blank at address: 0x" + wAddressNotBlank.ToString("X4"), LogCategory.Error);
                        return false; // flash is not blank/erased
                    }
                    else
                    {
                        // Other errors reach the outer catch and are wrapped as a failed blank
                        // check.
                        throw clException;
                    }
                }
            }
            catch (Exception clException)
            {
                const string strMessage = "Flash blank check failed.";
                throw new Exceptions.BslProgException(strMessage, clException);
            }
        } // end of boFlashBlankCheck

        /// <summary>
        /// Calculates the closest address range that have to be passed to the device.
        /// </summary>
        private void CalculateEraseAddressRange(ref UInt16 wAddressStart, ref UInt16 wAddressEnd)
        {
            // Widens a range outward to whole erase segments. The segment size depends on where
            // each end lies: 0x80 in 0x1000–0x10FF, 0x100 in 0x1100–0x11FF and 0x200 above. The
            // start is rounded down and the end up to the last byte of its segment. Example:
            // 0x1040–0x1150 gives 0x1000–0x11FF.
            try
            {
                // wAddressStart must be a valid memory address
                if (wAddressStart < 0x1000)
                {
                    const string strMessage = "Start address out of range.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // wAddressEnd must be a valid memory address
                if (wAddressEnd > 0xFFFF)
                {
                    const string strMessage = "End address out of range.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // ranges of start and end address valid?
                if (wAddressStart > wAddressEnd)
                {
                    const string strMessage = "Start address bigger than end address.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // get segment size depending on start address
                UInt16 wSizeSegment_ADDR_Start;
                if (wAddressStart >= 0x1000 && wAddressStart <= 0x10FF)
                {
                    wSizeSegment_ADDR_Start = 0x80;
                }
                else if (wAddressStart >= 0x1100 && wAddressStart <= 0x11FF)
                {
                    wSizeSegment_ADDR_Start = 0x100;
                }
                else
                {
                    wSizeSegment_ADDR_Start = 0x200;
                }

                // get segment size depending on end address
                UInt16 wSizeSegment_ADDR_End;
                if (wAddressEnd >= 0x1000 && wAddressEnd <= 0x10FF)
                {
                    wSizeSegment_ADDR_End = 0x80;
                }
                else if (wAddressEnd >= 0x1100 && wAddressEnd <= 0x11FF)
                {
                    wSizeSegment_ADDR_End = 0x100;
                }
                else
                {
                    // The arithmetic below runs in int: an end in the top segment gives (127 + 1)
                    // × 0x200 − 1 = 0xFFFF, which fits the UInt16 cast.
                    wSizeSegment_ADDR_End = 0x200;
                }

                // calculate address start depending on segment size
                wAddressStart = (UInt16)(wAddressStart / wSizeSegment_ADDR_Start * wSizeSegment_ADDR_Start);

                // calculate address end depending on segment size			
                wAddressEnd = (UInt16)(((wAddressEnd / wSizeSegment_ADDR_End) + 1) * wSizeSegment_ADDR_End - 1);
            }
            catch (Exception clException)
            {
                const string strMessage = "Calculating erase address range failed.";
                throw new Exceptions.BslProgException(strMessage, clException);
            }
        } // end of CalculateEraseAddressRange

        /// <summary>
        /// Extracts single address values of the erase segments.
        /// </summary>
        private UInt16[] ExtractSingleEraseSegments(UInt16 wAddressStart, UInt16 wAddressEnd)
        {
            // Lists the start address of each erase segment from wAddressStart while below
            // wAddressEnd, stepping 0x80, 0x100 or 0x200 by area as in CalculateEraseAddressRange;
            // it expects a start already aligned by that method. Example: 0x1000–0x11FF gives
            // 0x1000, 0x1080 and 0x1100.
            List<UInt16> clAddressSegments = new List<UInt16>();

            while (wAddressStart < wAddressEnd
                && wAddressStart >= 0x1000)
            {
                clAddressSegments.Add(wAddressStart);

                if (wAddressStart >= 0x1000 && wAddressStart <= 0x10FF)
                {
                    wAddressStart += 0x80;
                }
                else if (wAddressStart >= 0x1100 && wAddressStart <= 0x11FF)
                {
                    wAddressStart += 0x100;
                }
                else
                {
                    // At 0xFE00 the UInt16 addition wraps to 0x0000, and the >= 0x1000 test in the
                    // loop condition then ends the loop for a range reaching 0xFFFF.
                    wAddressStart += 0x200;
                }
            }

            return clAddressSegments.ToArray();
        } // end of ExtractSingleEraseSegments

        /// <summary>
        /// Erases flash segments of selected address range.
        /// </summary>
        private void FlashErase(ref UInt16 wAddressStart, ref UInt16 wAddressEnd)
        {
            // Erases segment by segment: the range is widened in place, so the caller's variables
            // change too, one EraseSegment frame is sent per segment start, and with loader 0x0160
            // or newer the widened range is blank-checked afterwards. Any failure is rethrown
            // wrapped.
            m_clLogFile.WriteLine(ToString() + ".FlashErase()", LogCategory.Information);

            try
            {
                // calculate address range depending on segment size near address start and end
                CalculateEraseAddressRange(ref wAddressStart, ref wAddressEnd);

                // get all single tag addresses between start and end tag address
                UInt16[] aclTAGs = ExtractSingleEraseSegments(wAddressStart, wAddressEnd);

                // clear resulted tags
                // --------------------
                foreach (UInt16 wTag in aclTAGs)
                {
                    try
                    {
                        // The value 0xA502 is passed as the frame's length field, the same for
                        // every segment.
                        m_clProtocolHandler.TransmitBslFrame(BslCommand.EraseSegment, wTag, 0xA502);
                    }
                    catch (Exception clException)
                    {
                        Exception clExceptionInner;
                        // A NACK for a segment is reported with the error buffer value minus 1 as
                        // address; other errors are rethrown as they are.
                        if (UserException.boTryGetInnerException(clException, typeof(Exceptions.BslProgExceptionNackReceived), out clExceptionInner) == true)
                        {
                            // get entry with (unerased/unblank flash :)) address
                            UInt16 wAddressNotBlank = (UInt16)(wReadErrorBuffer() - 1);
                            string strMessage = "flash memory is not blank after erasing at address = 0x" + wAddressNotBlank.ToString("X4");
                            throw new BslProg.Exceptions.BslProgException(strMessage);
                        }

                        // if exception is different pass it up high
                        throw clException;
                    }
                }

                // check erased area with command Rx_BSL_VERSION (only with bsl version 1.60)

                if (m_clDeviceInfo.wBslVersion >= 0x0160)
                {
                    // Only the widened range is checked, not the whole flash.
                    UInt16 wAddressNotBlank = 0;
                    if (boFlashBlankCheck(ref wAddressNotBlank, wAddressStart, wAddressEnd) != true)
                    {
                        string strMessage = "flash memory is not blank after erasing at address = 0x" + wAddressNotBlank.ToString("X4");
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                }
            }
            catch (Exception clException)
            {
                const string strMessage = "Erasing flash segment failed.";
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        } // end of FlashErase

        /// <summary>
        /// Erases whole flash memory.
        /// </summary>
        private void FlashErase()
        {
            // Mass-erases flash with MassErase frames: one when the loader is 0x0160 or newer, 20
            // in a row otherwise. No blank check follows inside this method; BcuFirmwareUpdate
            // runs its own after calling it.
            m_clLogFile.WriteLine(ToString() + ".FlashErase()", LogCategory.Information);

            // repeat erase commands for old firmware
            // ---------------------------------------
            byte bRepetition;
            if (m_clDeviceInfo.wBslVersion >= 0x0160)
            {
                bRepetition = 1;
            }
            else
            {
                bRepetition = 20;
            }

            try
            {
                // execute flash mass erase
                for (byte i = 0; i < bRepetition; i++)
                {
                    m_clProtocolHandler.TransmitBslFrame(BslCommand.MassErase, 0xFFFE, 0xA506);
                }
            }
            catch (Exception clException)
            {
                const string strMessage = "Mass erasing flash failed.";
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        } // end of FlashErase



        // WRITE
        // ------

        /// <summary>
        /// Writes data to selected address range.
        /// </summary>
        /// <param name="wAddress">Start address in byte steps (word steps).</param>
        /// <param name="wLength">number of bytes (must be even).</param>
        /// <param name="abTransmitData">Data to be written.</param>
        private void BlockWrite(UInt16 wAddress, UInt16 wLength, byte[] abTransmitData)
        {
            // Each write frame is preceded by PatchRamBsl, which adds a frame only when the loaded
            // patch driver needs it.
            PatchRamBsl();
            m_clProtocolHandler.TransmitBslFrame(BslCommand.RxDataBlock, wAddress, wLength, abTransmitData);
        }


        /// <summary>
        /// Writes *.hex-file to selected flash memory range.
        /// </summary>
        /// <param name="strFileData">File name of flash data in *.hex-file format.</param>
        private void FlashWriteHexFile(string strFileData)
        {
            // Packs hex records into blocks of adjacent bytes and sends each with BlockWrite. The
            // buffer's wAddress doubles as an empty marker: 0 means no block is pending, which
            // relies on written addresses being nonzero. After a flush, the record that triggered
            // it starts the next block.
            FileRecordHex clFileRecord = new FileRecordHex();
            BslDataBuffer clDataBuffer = new BslDataBuffer();

            using (StreamReader clStreamReader = File.OpenText(strFileData))
            {
                while (clStreamReader.EndOfStream != true)
                {
                    // get next file record
                    FileCoder.ParseHexFileData(clStreamReader, ref clFileRecord);

                    // check each connection breakdown condition
                    if (clDataBuffer.wAddress != 0
                        && clDataBuffer.bDataLength != 0)
                    {
                        // A block is sent before the next record would take it past 250 bytes,
                        // when the next record is not adjacent, or at end of file; the end of file
                        // record carries the last block out.
                        if (clDataBuffer.bDataLength + clFileRecord.bDataLength > (254 - 4)												// max. number of data bytes
                            || ((clDataBuffer.wAddress + clDataBuffer.bDataLength) != clFileRecord.wAddress)	// outside of page
                            || clFileRecord.enRecordType == HexRecordType.EndOfFile)							// end of file
                        {
                            // transmit data record
                            BlockWrite(clDataBuffer.wAddress, clDataBuffer.bDataLength, clDataBuffer.abData);
                            // Example: with 16-byte records from 0x1000, after 15 records the
                            // buffer holds 240 bytes; the 16th would make 256, so 240 bytes go to
                            // 0x1000 and the 16th record starts a new block at 0x10F0.
                            clDataBuffer.wAddress = 0;
                            clDataBuffer.bDataLength = 0;
                        }
                    }

                    // reconstruct destination address
                    if (clDataBuffer.wAddress == 0)
                    {
                        // A new block takes its target address from the first record placed in it;
                        // an end-of-file record adds no bytes.
                        clDataBuffer.wAddress = clFileRecord.wAddress;
                    }

                    // add data bytes to buffer
                    if (clDataBuffer.bDataLength + clFileRecord.bDataLength > clDataBuffer.abData.Length)
                    {
                        // Stops before Array.Copy would run past the end of abData.
                        const string strMessage = "Transmit data buffer overflow.";
                        BslProg.Exceptions.BslProgException clException = new Exceptions.BslProgException(strMessage);
                        throw clException;
                    }
                    Array.Copy(clFileRecord.abData, 0, clDataBuffer.abData, clDataBuffer.bDataLength, clFileRecord.bDataLength);
                    // bDataLength is a byte; the flush rule keeps a pending block plus the next
                    // record at 250 or below, so the sum fits.
                    clDataBuffer.bDataLength += clFileRecord.bDataLength;
                }
            }
        } // end of FlashWriteHexFile


        /// <summary>
        /// Writes *.txt file to selected flash memory range.
        /// </summary>
        /// <param name="strFileData">File name of flash data in *.txt-file format.</param>
        private void FlashWriteTxtFile(string strFileData)
        {
            // Same packing as FlashWriteHexFile for the text format: records come from
            // ParseTxtFileData and the end of file is flagged by boEndOfFile instead of a record
            // type.
            FileRecordTxt clFileRecord = new FileRecordTxt();
            BslDataBuffer clDataBuffer = new BslDataBuffer();

            using (StreamReader clStreamReader = File.OpenText(strFileData))
            {
                while (clStreamReader.EndOfStream != true)
                {
                    // get next file record
                    FileCoder.ParseTxtFileData(clStreamReader, ref clFileRecord);

                    // check each connection breakdown condition
                    if (clDataBuffer.wAddress != 0
                        && clDataBuffer.bDataLength != 0)
                    {
                        // Same three flush conditions as for hex files: over 250 bytes, not
                        // adjacent, or end of file.
                        if (clDataBuffer.bDataLength + clFileRecord.bDataLength > (254 - 4)												// max. number of data bytes
                            || ((clDataBuffer.wAddress + clDataBuffer.bDataLength) != clFileRecord.wAddress)	// outside of page
                            || clFileRecord.boEndOfFile == true)												// end of file
                        {
                            // transmit data record
                            BlockWrite(clDataBuffer.wAddress, clDataBuffer.bDataLength, clDataBuffer.abData);
                            clDataBuffer.wAddress = 0;
                            clDataBuffer.bDataLength = 0;
                        }
                    }

                    // reconstruct destination address
                    if (clDataBuffer.wAddress == 0)
                    {
                        clDataBuffer.wAddress = clFileRecord.wAddress;
                    }

                    // add data bytes to buffer
                    if (clDataBuffer.bDataLength + clFileRecord.bDataLength > clDataBuffer.abData.Length)
                    {
                        const string strMessage = "Transmit data buffer overflow.";
                        BslProg.Exceptions.BslProgException clException = new Exceptions.BslProgException(strMessage);
                        throw clException;
                    }
                    Array.Copy(clFileRecord.abData, 0, clDataBuffer.abData, clDataBuffer.bDataLength, clFileRecord.bDataLength);
                    clDataBuffer.bDataLength += clFileRecord.bDataLength;
                }
            }
        } // end of FlashWriteTxtFile


        /// <summary>
        /// Writes *.hex or *.txt-file to selected flash memory range.
        /// </summary>
        /// <param name="strFileData">File name and path of data.</param>
        private void FlashWrite(string strFileData)
        {
            // Picks the writer by extension, ignoring case: .hex or .txt. A missing file or any
            // other extension fails before a frame is sent.
            m_clLogFile.WriteLine(ToString() + ".FlashWrite()", LogCategory.Information);

            try
            {
                // check if file exists
                if (File.Exists(strFileData) == false)
                {
                    string strMessage = "File does not exist: " + strFileData;
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // differentiate between file types
                if (Path.GetExtension(strFileData).ToLower() == ".hex")
                {
                    FlashWriteHexFile(strFileData);
                }
                else if (Path.GetExtension(strFileData).ToLower() == ".txt")
                {
                    FlashWriteTxtFile(strFileData);
                }
                else
                {
                    const string strMessage = "Unsupported file type.";
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }
            } // end of try
            catch (Exception clException)
            {
                const string strMessage = "Writing flash file failed.";
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        } // end of FlashWrite



        // READ
        // -----------------

        /// <summary>
        /// Transmits read frame and reads data frame.
        /// </summary>
        /// <param name="wAddress">Software destination address for transmit command.</param>
        /// <param name="wLength">Number of bytes to be read.</param>
        /// <param name="abReceiveData">Reference to receive data array.</param>
        private void BlockRead(UInt16 wAddress, UInt16 wLength, ref byte[] abReceiveData)
        {
            // Reads wLength bytes at wAddress into abReceiveData after PatchRamBsl;
            // ReadDeviceInfo, the read methods and the verify methods all use it.
            PatchRamBsl();
            m_clProtocolHandler.TransmitBslFrame(BslCommand.TxDataBlock, wAddress, wLength, ref abReceiveData);
        } // end of BlockRead


        /// <summary>
        /// Reads data of selected address range and writes data to *.hex-file.
        /// </summary>
        /// <param name="strFileData">Return file name of read flash data in *.hex-file format.</param>
        private void FlashReadHexFile(string strFileData, UInt16 wAddressStart, UInt16 wAddressEnd)
        {
            // Reads a range in chunks and appends hex records to the file; File.AppendText keeps
            // earlier content, and an end-of-file record closes this call's output. The chunk
            // length is 250 rounded down to a multiple of the record buffer length so chunks split
            // evenly into records; the last chunk is cut to end at wAddressEnd. Example with a
            // 16-byte record buffer: 0x1000–0x10FF reads 240 bytes at 0x1000 and then 16 bytes at
            // 0x10F0.
            FileRecordHex clFileRecord = new FileRecordHex();
            BslDataBuffer clDataBuffer = new BslDataBuffer();

            try
            {
                using (StreamWriter streamWriter = File.AppendText(strFileData))
                {
                    clDataBuffer.wAddress = wAddressStart;
                    // The >= wAddressStart test ends the loop when the UInt16 address wraps past
                    // 0xFFFF to 0 after the top chunk.
                    while (clDataBuffer.wAddress >= wAddressStart
                            && clDataBuffer.wAddress <= wAddressEnd)
                    {
                        // data length = divisible by record length
                        clDataBuffer.bDataLength = (byte)(250 / clFileRecord.abData.Length * clFileRecord.abData.Length);

                        // data length = less equal address range
                        if ((clDataBuffer.wAddress + clDataBuffer.bDataLength) > wAddressEnd)
                        {
                            // Example: 0x10F0 with end 0x10FF gives 0x10FF − 0x10F0 + 1 = 16
                            // bytes.
                            clDataBuffer.bDataLength = (byte)(wAddressEnd - clDataBuffer.wAddress + 1);
                        }

                        // receive data
                        BlockRead(clDataBuffer.wAddress, clDataBuffer.bDataLength, ref clDataBuffer.abData);

                        clFileRecord.wAddress = clDataBuffer.wAddress;
                        // Splits the chunk into records of the record buffer's length; the last
                        // record is shortened to end at the chunk's last address.
                        while (clFileRecord.wAddress >= clDataBuffer.wAddress
                               && clFileRecord.wAddress <= clDataBuffer.wAddress + clDataBuffer.bDataLength - 1)
                        {
                            // write data
                            clFileRecord.enRecordType = HexRecordType.Data;
                            clFileRecord.bCheckSum = 0;
                            clFileRecord.bDataLength = (byte)clFileRecord.abData.Length;

                            // data length = less equal address range
                            if ((clFileRecord.wAddress + clFileRecord.bDataLength) > (clDataBuffer.wAddress + clDataBuffer.bDataLength - 1))
                            {
                                // Shortened length is chunk end minus record start plus one, e.g.
                                // a chunk ending at 0x10FF and a 16-byte record slot at 0x10F8
                                // give 8.
                                clFileRecord.bDataLength = (byte)(clDataBuffer.wAddress + clDataBuffer.bDataLength - 1 - clFileRecord.wAddress + 1);
                            }
                            // Copies from the chunk at the record's offset within it.
                            Array.Copy(clDataBuffer.abData, clFileRecord.wAddress - clDataBuffer.wAddress, clFileRecord.abData, 0, clFileRecord.bDataLength);
                            FileCoder.WriteHexFileData(streamWriter, clFileRecord);

                            clFileRecord.wAddress += clFileRecord.bDataLength;
                        }

                        // The next chunk starts right after this one.
                        clDataBuffer.wAddress += clDataBuffer.bDataLength;
                    }

                    // end of file
                    clFileRecord.bDataLength = 0;
                    // Each call ends with its own end-of-file record, also when appending to a
                    // file that already has one; FlashRead and CombineTables drop the extra ones.
                    clFileRecord.wAddress = 0;
                    clFileRecord.enRecordType = HexRecordType.EndOfFile;
                    clFileRecord.bCheckSum = 0;
                    FileCoder.WriteHexFileData(streamWriter, clFileRecord);
                }
            }
            catch (Exception clException)
            {
                const string strMessage = "Writing to *.hex file failed.";
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        }


        /// <summary>
        /// Reads data of selected address range and writes data to *.txt-file.
        /// </summary>
        /// <param name="strFileData">Return file name of read flash data in *.txt-file format.</param>
        private void FlashReadTxtFile(string strFileData, UInt16 wAddressStart, UInt16 wAddressEnd)
        {
            // Text-format twin of FlashReadHexFile: same chunking and record split, records
            // written with WriteTxtFileData and the output closed by a record with boEndOfFile
            // set.
            FileRecordTxt clFileRecord = new FileRecordTxt();
            BslDataBuffer clDataBuffer = new BslDataBuffer();

            try
            {
                using (StreamWriter streamWriter = File.AppendText(strFileData))
                {
                    clDataBuffer.wAddress = wAddressStart;
                    // Same stop at the top of memory as in FlashReadHexFile when the address wraps
                    // to 0.
                    while (clDataBuffer.wAddress >= wAddressStart
                           && clDataBuffer.wAddress <= wAddressEnd)
                    {
                        // data length = divisible by record length
                        clDataBuffer.bDataLength = (byte)(250 / clFileRecord.abData.Length * clFileRecord.abData.Length);

                        // data length = less equal address range
                        if ((clDataBuffer.wAddress + clDataBuffer.bDataLength) > wAddressEnd)
                        {
                            clDataBuffer.bDataLength = (byte)(wAddressEnd - clDataBuffer.wAddress + 1);
                        }

                        // receive data
                        BlockRead(clDataBuffer.wAddress, clDataBuffer.bDataLength, ref clDataBuffer.abData);

                        clFileRecord.wAddress = clDataBuffer.wAddress;
                        while (clFileRecord.wAddress >= clDataBuffer.wAddress
                               && clFileRecord.wAddress <= clDataBuffer.wAddress + clDataBuffer.bDataLength - 1)
                        {
                            // write data
                            clFileRecord.boEndOfFile = false;
                            clFileRecord.bDataLength = (byte)clFileRecord.abData.Length;

                            // data length = less equal address range
                            if ((clFileRecord.wAddress + clFileRecord.bDataLength) > (clDataBuffer.wAddress + clDataBuffer.bDataLength - 1))
                            {
                                clFileRecord.bDataLength = (byte)(clDataBuffer.wAddress + clDataBuffer.bDataLength - 1 - clFileRecord.wAddress + 1);
                            }
                            Array.Copy(clDataBuffer.abData, clFileRecord.wAddress - clDataBuffer.wAddress, clFileRecord.abData, 0, clFileRecord.bDataLength);
                            FileCoder.WriteTxtFileData(streamWriter, clFileRecord);

                            clFileRecord.wAddress += clFileRecord.bDataLength;
                        }

                        clDataBuffer.wAddress += clDataBuffer.bDataLength;
                    }

                    // end of file
                    clFileRecord.bDataLength = 0;
                    clFileRecord.wAddress = 0;
                    clFileRecord.boEndOfFile = true;
                    FileCoder.WriteTxtFileData(streamWriter, clFileRecord);
                }
            }
            catch (Exception clException)
            {
                const string strMessage = "Writing to *.txt file failed.";
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        }


        /// <summary>
        /// Reads data of flash address range and writes data to *.hex- or *.txt-file.
        /// </summary>
        private void FlashRead(string strFileData)
        {
            // Reads all flash, 0x1000–0xFFFF, into a fresh file; BackupOldFirmware uses this form.
            UInt16 wAddressStart = 0x1000;
            UInt16 wAddressEnd = 0xFFFF;

            FlashRead(strFileData, wAddressStart, wAddressEnd);
        }

        /// <summary>
        /// Reads data of selected address range and writes data to *.hex- or *.txt-file.
        /// </summary>
        /// <param name="strFileData">Return file name of read flash data in *.hex-/ or *.txt-file format.</param>
        private void FlashRead(string strFileData, UInt16 wAddressStart, UInt16 wAddressEnd)
        {
            // Replaces an existing file; BcuTablesWrite uses the four-argument form with false to
            // append one block after another.
            FlashRead(strFileData, wAddressStart, wAddressEnd, true);
        }

        /// <summary>
        /// Reads data of selected address range and writes data to *.hex- or *.txt-file.
        /// </summary>
        /// <param name="strFileData">Return file name of read flash data in *.hex-/ or *.txt-file format.</param>
        private void FlashRead(string strFileData, UInt16 wAddressStart, UInt16 wAddressEnd, bool boOverwriteFile)
        {
            // Validates the range, splits it into info block and main flash parts as
            // boFlashBlankCheck does, and reads each part into the file in the format chosen by
            // the extension. When both parts go into one file, the end-of-file records written so
            // far are stripped through a temporary copy before the main part is appended, so the
            // file ends with a single one. The temporary copy is deleted in the finally, also
            // after a failure.
            m_clLogFile.WriteLine(ToString() + ".FlashRead()", LogCategory.Information);

            UInt16 wAddressStartFlashInfoSegment = 0x0000;
            UInt16 wAddressEndFlashInfoSegment = 0x0000;
            UInt16 wAddressStartFlashMainSegment = 0x0000;
            UInt16 wAddressEndFlashMainSegment = 0x0000;
            // Declared outside the try so the finally can delete the copy.
            string strFileTemp = "";

            try // finally
            {
                try
                {
                    // check arguments for lower bounds
                    // ---------------------------------
                    // start address valid?
                    if (wAddressStart < 0x1000)
                    {
                        const string strMessage = "Start address out of range.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // end address valid?
                    if (wAddressEnd > 0xFFFF)
                    {
                        const string strMessage = "End address out of range.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // range of start and end address valid?
                    if (wAddressStart > wAddressEnd)
                    {
                        const string strMessage = "Start address bigger than end address.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // address of even/odd value?
                    if (wAddressStart % 2 != 0)
                    {
                        // Reads cover whole 16-bit words: the start must be even and the end odd,
                        // e.g. 0x1000–0x10FF passes while a start of 0x1001 fails.
                        const string strMessage = "Start address is not even.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // address of even/odd value?
                    if (wAddressEnd % 2 != 1)
                    {
                        const string strMessage = "End address is not odd.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // address length of even/odd value?
                    if ((wAddressEnd - wAddressStart + 1) % 2 != 0)
                    {
                        // With an even start and an odd end the length is always even, e.g.
                        // 0x1000–0x10FF is 0x100 bytes; this check restates that rule.
                        const string strMessage = "Length is not even.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }

                    // start address inside flash info / flash main memory?
                    if (wAddressStart < 0x1000 || wAddressStart > 0x10FF)
                    {
                        // Same device check as in boFlashBlankCheck: outside the info block an
                        // address must lie in main flash of the selected type.
                        if (wAddressStart < m_clDeviceInfo.wAddressFlashMainStart || wAddressStart > 0xFFFF)
                        {
                            string strMessage = "Start address is not valid for the device = 0x" + ((UInt16)m_clDeviceInfo.enDeviceType).ToString("X4");
                            throw new BslProg.Exceptions.BslProgException(strMessage);
                        }
                    }

                    // end address inside flash info / flash main memory?
                    if (wAddressEnd < 0x1000 || wAddressEnd > 0x10FF)
                    {
                        if (wAddressEnd < m_clDeviceInfo.wAddressFlashMainStart || wAddressEnd > 0xFFFF)
                        {
                            string strMessage = "End address is not valid for the device = 0x" + ((UInt16)m_clDeviceInfo.enDeviceType).ToString("X4");
                            throw new BslProg.Exceptions.BslProgException(strMessage);
                        }
                    }

                    // calculate flash address ranges for flash info and flash main area since command works within one memory area only
                    // ------------------------------------------------------------------------------------------------------
                    if (wAddressStart >= 0x1000 && wAddressStart <= 0x10FF
                        && wAddressEnd >= m_clDeviceInfo.wAddressFlashMainStart && wAddressEnd <= 0xFFFF)
                    {
                        // Example: 0x1000–0xFFFF on Msp430F149 gives 0x1000–0x10FF and
                        // 0x1100–0xFFFF, which together cover the whole range.
                        wAddressStartFlashInfoSegment = wAddressStart;
                        wAddressEndFlashInfoSegment = 0x10FF;
                        wAddressStartFlashMainSegment = m_clDeviceInfo.wAddressFlashMainStart;
                        wAddressEndFlashMainSegment = wAddressEnd;
                    }
                    else
                    {
                        wAddressStartFlashInfoSegment = wAddressStart;
                        wAddressEndFlashInfoSegment = wAddressEnd;
                        wAddressStartFlashMainSegment = 0;
                        wAddressEndFlashMainSegment = 0;
                    }

                    // delete file (if exist)
                    if (File.Exists(strFileData) == true)
                    {
                        // With boOverwriteFile false the file is kept and this call's records are
                        // appended after its content, as BcuTablesWrite does block by block.
                        if (boOverwriteFile == true)
                        {
                            File.Delete(strFileData);
                        }
                    }

                    // differentiate between file type extensions
                    if (Path.GetExtension(strFileData).ToLower() == ".hex")
                    {
                        // flash info area
                        if (wAddressStartFlashInfoSegment != 0 && wAddressEndFlashInfoSegment != 0)
                        {
                            FlashReadHexFile(strFileData, wAddressStartFlashInfoSegment, wAddressEndFlashInfoSegment);
                        }

                        // flash main area/completed address range
                        if (wAddressStartFlashMainSegment != 0 && wAddressEndFlashMainSegment != 0)
                        {
                            // if there is already flash info data, remove the complete temporarily created record in the file => ugly!
                            if (wAddressStartFlashInfoSegment != 0 && wAddressEndFlashInfoSegment != 0)
                            {
                                // Extra .tmp suffixes are added until the name is free, e.g.
                                // a.hex.tmp then a.hex.tmp.tmp, so no existing file is taken as
                                // the copy.
                                strFileTemp = strFileData + ".tmp";
                                while (File.Exists(strFileTemp) == true)
                                {
                                    strFileTemp += ".tmp";
                                }

                                // The file is copied aside and rewritten without its end-of-file
                                // records, so after the main part is appended only that part's
                                // closing record remains.
                                File.Copy(strFileData, strFileTemp, false);

                                // open streams for file based operations
                                using (StreamWriter streamWriter = File.CreateText(strFileData))
                                {
                                    using (StreamReader streamReader = File.OpenText(strFileTemp))
                                    {
                                        FileRecordHex clFileRecord = new FileRecordHex();
                                        while (streamReader.EndOfStream != true)
                                        {
                                            FileCoder.ParseHexFileData(streamReader, ref clFileRecord);
                                            if (clFileRecord.enRecordType != HexRecordType.EndOfFile)
                                            {
                                                FileCoder.WriteHexFileData(streamWriter, clFileRecord);
                                            }
                                        }
                                    }
                                }
                            }

                            // create read-back file based on actual and new data
                            FlashReadHexFile(strFileData, wAddressStartFlashMainSegment, wAddressEndFlashMainSegment);
                        }
                    }
                    // differentiate between file type extensions
                    else if (Path.GetExtension(strFileData).ToLower() == ".txt")
                    {
                        // flash info area
                        if (wAddressStartFlashInfoSegment != 0 && wAddressEndFlashInfoSegment != 0)
                        {
                            // The text format follows the same steps with FlashReadTxtFile.
                            FlashReadTxtFile(strFileData, wAddressStartFlashInfoSegment, wAddressEndFlashInfoSegment);
                        }

                        // flash main area/completed address range
                        if (wAddressStartFlashMainSegment != 0 && wAddressEndFlashMainSegment != 0)
                        {
                            // if there is already flash info data, remove the complete temporarily created record in the file
                            if (wAddressStartFlashInfoSegment != 0 && wAddressEndFlashInfoSegment != 0)
                            {
                                // even if the actual firmware map file could contain LINE CONCATINATIONS (single record
                                // is divided into 2 or more physical lines) this can actually **not** be happen, since 16 or
                                // sometimes even 32 bytes is the max. record length of a *.txt file which implies NO LINE
                                // concatination (physical lien length (256) is greater as max. record length (94)

                                // create copy file and create read back file without entry to be deleted
                                strFileTemp = strFileData + ".tmp";
                                while (File.Exists(strFileTemp) == true)
                                {
                                    strFileTemp += ".tmp";
                                }

                                File.Copy(strFileData, strFileTemp, false);

                                // open streams for file based operations
                                using (StreamWriter streamWriter = File.CreateText(strFileData))
                                {
                                    using (StreamReader streamReader = File.OpenText(strFileTemp))
                                    {
                                        while (streamReader.EndOfStream != true)
                                        {
                                            string strLine = streamReader.ReadLine();
                                            // A line reading exactly q is treated as the end
                                            // marker of the text format and dropped; every other
                                            // line is copied unchanged.
                                            if (strLine != "q")
                                            {
                                                streamWriter.WriteLine(strLine);
                                            }
                                        }
                                    }
                                }
                            }

                            // create read-back file based on actual and new data
                            FlashReadTxtFile(strFileData, wAddressStartFlashMainSegment, wAddressEndFlashMainSegment);
                        }
                    }
                    else
                    {
                        const string strMessage = "Unsupported file type.";
                        throw new BslProg.Exceptions.BslProgException(strMessage);
                    }
                }
                catch (Exception clException)
                {
                    const string strMessage = "Reading flash file failed.";
                    throw new BslProg.Exceptions.BslProgException(strMessage, clException);
                }
            }
            finally
            {
                // delete temporary file
                if (File.Exists(strFileTemp) == true)
                {
                    // Runs after success or failure; a copy exists only when both parts were read
                    // into the same file.
                    File.Delete(strFileTemp);
                }
            }
        }



        // VERIFY
        // -----------------------
        /// <summary>
        /// Verifies *.hex-file with flash data.
        /// </summary>
        /// <param name="strFileData">File name of flash data in *.hex-file format.</param>
        /// <param name="wAddressVerifyFailed">Return address where the verification failed otherwise 0x0000.</param>
        /// <returns>Result of comparison.</returns>
        private bool boFlashVerifyHexFile(string strFileData, ref UInt16 wAddressVerifyFailed)
        {
            // parse flash file
            FileRecordHex clFileRecord = new FileRecordHex();
            // Groups file data into blocks with the same flush rules as FlashWriteHexFile, reads
            // each block back with BlockRead and compares it byte by byte. The first difference
            // returns false with its address; reaching the end returns true with 0.
            BslDataBuffer clDataBuffer = new BslDataBuffer();
            BslDataBuffer clDataBuffer_Verify = new BslDataBuffer();

            // parse *.hex file
            using (StreamReader clStreamReader = File.OpenText(strFileData))
            {
                while (clStreamReader.EndOfStream != true)
                {
                    // get next file record
                    FileCoder.ParseHexFileData(clStreamReader, ref clFileRecord);

                    // check each connection breakdown condition
                    if (clDataBuffer.wAddress != 0
                        && clDataBuffer.bDataLength != 0)
                    {
                        if (clDataBuffer.bDataLength + clFileRecord.bDataLength > (254 - 4)														// max. number of data bytes
                            || ((clDataBuffer.wAddress + clDataBuffer.bDataLength) != clFileRecord.wAddress)			// outside of page
                            || clFileRecord.enRecordType == HexRecordType.EndOfFile)									// end of file
                        {
                            // verify data record
                            clDataBuffer_Verify.wAddress = clDataBuffer.wAddress;
                            clDataBuffer_Verify.bDataLength = clDataBuffer.bDataLength;
                            // Reads exactly the block's length into the second buffer so both
                            // arrays line up index by index.
                            BlockRead(clDataBuffer_Verify.wAddress, clDataBuffer_Verify.bDataLength, ref clDataBuffer_Verify.abData);
                            for (byte i = 0; i < clDataBuffer.bDataLength; ++i)
                            {
                                if (clDataBuffer.abData[i] != clDataBuffer_Verify.abData[i])
                                {
                                    // Example: a block at 0x1200 with the first difference at
                                    // index 5 reports 0x1205.
                                    wAddressVerifyFailed = (UInt16)(clDataBuffer.wAddress + i);
                                    m_clLogFile.WriteLine(ToString() + ".boFlashVerifyHexFile(); Verifying memory failed at address: 0x" + wAddressVerifyFailed.ToString("X4"), LogCategory.Warning);
                                    return false;
                                }
                            }

                            // clear entries
                            clDataBuffer.wAddress = 0;
                            // Both buffers are emptied so the record that triggered the flush
                            // starts a fresh block.
                            clDataBuffer.bDataLength = 0;
                            clDataBuffer_Verify.wAddress = 0;
                            clDataBuffer_Verify.bDataLength = 0;
                        }
                    }

                    // reconstruct destination address
                    if (clDataBuffer.wAddress == 0)
                    {
                        clDataBuffer.wAddress = clFileRecord.wAddress;
                    }

                    // add data bytes to buffer
                    if (clDataBuffer.bDataLength + clFileRecord.bDataLength > clDataBuffer.abData.Length)
                    {
                        const string strMessage = "Verify data buffer overflow.";
                        BslProg.Exceptions.BslProgException clException = new Exceptions.BslProgException(strMessage);
                        throw clException;
                    }
                    Array.Copy(clFileRecord.abData, 0, clDataBuffer.abData, clDataBuffer.bDataLength, clFileRecord.bDataLength);
                    clDataBuffer.bDataLength += clFileRecord.bDataLength;
                }
            }

            // verify was successfull
            // ----------------------
            m_clLogFile.WriteLine(ToString() + ".boFlashVerifyHexFile(); Memory verified successfully.", LogCategory.Information);
            wAddressVerifyFailed = 0x0000;

            return true;
        } // end of boFlashVerifyHexFile


        /// <summary>
        /// Verifies *.txt-file with flash data.
        /// </summary>
        /// <param name="strFileData">File name of flash data in *.txt-file format.</param>
        /// <param name="wAddressVerifyFailed">Return address where the verification failed otherwise 0x0000.</param>
        /// <returns>Result of comparison.</returns>
        private bool boFlashVerifyTxtFile(string strFileData, ref UInt16 wAddressVerifyFailed)
        {
            // parse flash file
            FileRecordTxt clFileRecord = new FileRecordTxt();
            // Text-format twin of boFlashVerifyHexFile; the end of file is taken from boEndOfFile.
            BslDataBuffer clDataBuffer = new BslDataBuffer();
            BslDataBuffer clDataBuffer_Verify = new BslDataBuffer();

            // parse *.txt file
            using (StreamReader clStreamReader = File.OpenText(strFileData))
            {
                while (clStreamReader.EndOfStream != true)
                {
                    // get next file record
                    FileCoder.ParseTxtFileData(clStreamReader, ref clFileRecord);

                    // check each connection breakdown condition
                    if (clDataBuffer.wAddress != 0
                        && clDataBuffer.bDataLength != 0)
                    {
                        if (clDataBuffer.bDataLength + clFileRecord.bDataLength > (254 - 4)														// max. number of data bytes
                            || ((clDataBuffer.wAddress + clDataBuffer.bDataLength) != clFileRecord.wAddress)			// outside of page
                            || clFileRecord.boEndOfFile == true)														// end of file
                        {
                            // verify data record
                            clDataBuffer_Verify.wAddress = clDataBuffer.wAddress;
                            clDataBuffer_Verify.bDataLength = clDataBuffer.bDataLength;
                            BlockRead(clDataBuffer_Verify.wAddress, clDataBuffer_Verify.bDataLength, ref clDataBuffer_Verify.abData);
                            for (byte i = 0; i < clDataBuffer.bDataLength; ++i)
                            {
                                if (clDataBuffer.abData[i] != clDataBuffer_Verify.abData[i])
                                {
                                    wAddressVerifyFailed = (UInt16)(clDataBuffer.wAddress + i);
                                    m_clLogFile.WriteLine(ToString() + ".boFlashVerifyTxtFile(); Verifying memory failed at address: 0x" + wAddressVerifyFailed.ToString("X4"), LogCategory.Warning);
                                    return false;
                                }
                            }

                            // clear entries
                            clDataBuffer.wAddress = 0;
                            clDataBuffer.bDataLength = 0;
                            clDataBuffer_Verify.wAddress = 0;
                            clDataBuffer_Verify.bDataLength = 0;
                        }
                    }

                    // reconstruct destination address
                    if (clDataBuffer.wAddress == 0)
                    {
                        clDataBuffer.wAddress = clFileRecord.wAddress;
                    }

                    // add data bytes to buffer
                    if (clDataBuffer.bDataLength + clFileRecord.bDataLength > clDataBuffer.abData.Length)
                    {
                        const string strMessage = "Verify data buffer overflow.";
                        BslProg.Exceptions.BslProgException clException = new Exceptions.BslProgException(strMessage);
                        throw clException;
                    }
                    Array.Copy(clFileRecord.abData, 0, clDataBuffer.abData, clDataBuffer.bDataLength, clFileRecord.bDataLength);
                    clDataBuffer.bDataLength += clFileRecord.bDataLength;
                }
            }

            // verify was successfull
            // ----------------------
            m_clLogFile.WriteLine(ToString() + ".boFlashVerifyTxtFile(); Memory verified successfully.", LogCategory.Information);
            wAddressVerifyFailed = 0x0000;

            return true;
        } // end of boFlashVerifyTxtFile


        /// <summary>
        /// Verifies *.txt-file or *.hex-file with flash data.
        /// </summary>
        /// <param name="strFileData">File name and path of flash data.</param>
        /// <param name="wAddressVerifyFailed">Return address where the verification failed otherwise 0x0000.</param>
        /// <returns>Result of comparison.</returns>
        private bool boFlashVerify(string strFileData, ref UInt16 wAddressVerifyFailed)
        {
            // Same dispatch as FlashWrite but returns the comparison result: a missing file or
            // unknown extension is thrown, a data difference returns false.
            m_clLogFile.WriteLine(ToString() + ".boFlashVerify()", LogCategory.Information);

            try
            {
                // check if file exists
                if (File.Exists(strFileData) == false)
                {
                    string strMessage = "File does not exist: " + strFileData;
                    throw new BslProg.Exceptions.BslProgException(strMessage);
                }

                // differentiate between file types
                if (Path.GetExtension(strFileData).ToLower() == ".hex")
                {
                    return boFlashVerifyHexFile(strFileData, ref wAddressVerifyFailed);
                }
                // else =>
                if (Path.GetExtension(strFileData).ToLower() == ".txt")
                {
                    return boFlashVerifyTxtFile(strFileData, ref wAddressVerifyFailed);
                }
                // else =>
                const string strMessage2 = "Unsupported file type.";
                throw new BslProg.Exceptions.BslProgException(strMessage2);
            } // end of try
            catch (Exception clException)
            {
                const string strMessage = "Verifying flash file failed.";
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        } // end of boFlashVerify



        // WRITE/VERIFY
        // -----------------------
        /// <summary>
        /// Writes data and verifys it afterwards on the fly if possible.
        /// </summary>
        /// <param name="strFileData">File name and path of flash data.</param>
        /// <param name="wAddressVerifyFailed">Return address where the verification failed otherwise 0x0000.</param>
        /// <returns>Result of comparison.</returns>
        private bool boFlashWriteVerify(string strFileData, ref UInt16 wAddressVerifyFailed)
        {
            // With loader 0x0140 or newer a FlashWrite without error counts as verified, and a
            // NACK during it is read as a verify failure at the error buffer value minus 3; older
            // loaders get a full write followed by a read-back comparison with boFlashVerify.
            // False is returned only for a data difference; other errors are thrown wrapped.
            m_clLogFile.WriteLine(ToString() + ".boFlashWriteVerify()", LogCategory.Information);

            try
            {
                // with bsl ver >= 1.40 verify the written flash data on the fly
                // --------------------------------------------------------------
                if (m_clDeviceInfo.wBslVersion >= 0x0140)
                {
                    try
                    {
                        FlashWrite(strFileData);
                        m_clLogFile.WriteLine(ToString() + ".boFlashWriteVerify(); Memory verified successfully.", LogCategory.Information);
                        wAddressVerifyFailed = 0x0000;
                        return true;
                    }
                    catch (Exception clException)
                    {
                        Exception clExceptionInner;
                        if (UserException.boTryGetInnerException(clException, typeof(Exceptions.BslProgExceptionNackReceived), out clExceptionInner) == true)
                        {
                            // Example: an error buffer value of 0xC123 reports 0xC120.
                            wAddressVerifyFailed = (UInt16)(wReadErrorBuffer() - 3);
                            m_clLogFile.WriteLine(ToString() + ".boFlashWriteVerify(); Verifying memory failed at address: 0x" + wAddressVerifyFailed.ToString("X4"), LogCategory.Warning);
                            return false;
                        }
                        else
                        {
                            throw clException;
                        }
                    }
                }

                // if bsl ver < 1.40, write flash first / verify flash afterwards
                FlashWrite(strFileData);
                // Write and read-back are separate passes here, so the whole file is sent before
                // the first byte is compared.
                return boFlashVerify(strFileData, ref wAddressVerifyFailed);
            } // end of try
            catch (Exception clException)
            {
                const string strMessage = "Writing/Verifying flash file failed.";
                throw new BslProg.Exceptions.BslProgException(strMessage, clException);
            }
        } // end of boFlashWriteVerify
        #endregion

        #endregion
    }
}
