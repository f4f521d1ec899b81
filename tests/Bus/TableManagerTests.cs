/*
 * Checks how TableManager reads its tables from an Intel HEX file and passes written values
 * between objects of one group. clInit writes a fresh tables_i.hex with strRecord into a per-test
 * folder and initialises the manager on it. The tests then set, write and read object values,
 * watch OnObjectUpdated, and append bytes beyond a table's declared length to show that only
 * declared entries count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileHandling.Logging;
using TableManagement;
using TableManagement.Exceptions;
using Xunit;

namespace Tests.Bus
{
  /// <summary>
  /// 020 TableManager: internal communication objects from a tables_i.hex.
  /// </summary>
  public class TableManagerTests : IDisposable
  {
    /// <summary>
    /// One folder per instance keeps tests apart; clInit creates it and Dispose deletes it.
    /// </summary>
    private readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
      Directory.Delete(m_strDirectory, true);
    }

    /// <summary>
    /// Builds one Intel HEX data record: byte count, big-endian address, type 00, data, and a
    /// checksum that makes all bytes sum to zero modulo 256. Example: strRecord(0x0800, 0x08, 0x10)
    /// has bytes 02 08 00 00 08 10 summing to 0x22, so the checksum is 0xDE and the result is
    /// ":020800000810DE".
    /// </summary>
    private static string strRecord(ushort wAddress, params byte[] abData)
    {
      byte[] abRecord = new byte[] { (byte)abData.Length, (byte)(wAddress >> 8), (byte)wAddress, 0x00 }.Concat(abData).ToArray();
      byte bChecksum = (byte)(-abRecord.Sum(b => b));
      return ":" + string.Concat(abRecord.Select(b => b.ToString("X2"))) + bChecksum.ToString("X2");
    }

    /// <summary>
    /// Group 0x0901 joins objects 256 (transmits) and 257; group 0x0902 holds object 258 (2 bytes).
    /// abAddressTail follows the address table in its record; strObjectTable replaces the object table's record.
    /// </summary>
    private TableManager clInit(byte[] abAddressTail = null, string strObjectTable = null)
    {
      Directory.CreateDirectory(m_strDirectory);
      string strFile = Path.Combine(m_strDirectory, "tables_i.hex");
      // The first three records hold 0x0810, 0x0820 and 0x0830, the addresses of the records that
      // follow; the last line is the end-of-file record.
      File.WriteAllLines(strFile, new[]
      {
        strRecord(0x0800, 0x08, 0x10),
        strRecord(0x0802, 0x08, 0x20),
        strRecord(0x0804, 0x08, 0x30),
        // Address table: length, group addresses.
        strRecord(0x0810, new byte[] { 0x00, 0x02, 0x09, 0x01, 0x09, 0x02 }.Concat(abAddressTail ?? new byte[0]).ToArray()),
        // Association table: length, (group address index, object number).
        strRecord(0x0820, 0x00, 0x03, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x01, 0x00, 0x01, 0x01, 0x02),
        // Object table: length, RAM flags pointer, (RAM pointer, flags, type): 0x54 = comm, write, transmit.
        strObjectTable ?? strRecord(0x0830, 0x00, 0x03, 0x02, 0x00, 0x02, 0x10, 0x54, 0x00, 0x02, 0x11, 0x14, 0x00, 0x02, 0x12, 0x54, 0x08),
        ":00000001FF",
      });
      TableManager clManager = new TableManager(strFile, Path.Combine(m_strDirectory, "log"), LogLevel.Off);
      clManager.Init();
      return clManager;
    }

    [Fact]
    public void WriteObjectValue_UpdatesObjectsOfSameGroup()
    {
      TableManager clManager = clInit();
      List<string> clUpdates = new List<string>();
      clManager.OnObjectUpdated += (n, v) => clUpdates.Add(n + ":" + BitConverter.ToString(v));

      // Setting a value directly raises no update, and 258 accepts two bytes.
      clManager.SetObjectValue(258, new byte[] { 0x01, 0x02 });
      Assert.Equal(new byte[] { 0x01, 0x02 }, clManager.abGetObjectValue(258));

      // Writing 256 passes the value on to 257, which shares group 0x0901, and raises the event
      // for 257 only, neither for the writer itself nor for 258.
      clManager.WriteObjectValue(256, new byte[] { 0x01 });
      Assert.Equal(new[] { "257:01" }, clUpdates);
      Assert.Equal(new byte[] { 0x01 }, clManager.abGetObjectValue(257));
      Assert.Equal(new byte[] { 0x01 }, clManager.abGetObjectValue(256));
    }

    [Fact]
    public void AddressTableEndingInsideItsRecord_TakesOnlyItsDeclaredAddresses()
    {
      // The tail would read as a third group address 0x0A01 if the declared count of 2 were
      // ignored; the same single update shows it is not.
      TableManager clManager = clInit(new byte[] { 0x0A, 0x01 });
      List<string> clUpdates = new List<string>();
      clManager.OnObjectUpdated += (n, v) => clUpdates.Add(n + ":" + BitConverter.ToString(v));

      clManager.WriteObjectValue(256, new byte[] { 0x01 });
      Assert.Equal(new[] { "257:01" }, clUpdates);
    }

    [Fact]
    public void ObjectTableRecordWithBytesBeyondItsEnd_TakesOnlyItsDeclaredObjects()
    {
      // The first record ends at 0x083B after the second entry; the second, at 0x083C, completes
      // the third entry and carries four 0xFF bytes beyond the declared count of 3.
      TableManager clManager = clInit(strObjectTable: strRecord(0x0830, 0x00, 0x03, 0x02, 0x00, 0x02, 0x10, 0x54, 0x00, 0x02, 0x11, 0x14, 0x00)
        + "\n" + strRecord(0x083C, 0x02, 0x12, 0x54, 0x08, 0xFF, 0xFF, 0xFF, 0xFF));

      Assert.Throws<TableManagerException>(() => clManager.abGetObjectValue(259));
      // The third entry is still read across the record boundary, so 258 exists and starts as two
      // zero bytes.
      Assert.Equal(new byte[2], clManager.abGetObjectValue(258));
    }

    [Fact]
    public void ObjectOutsideTablesOrWrongWidth_IsRefused()
    {
      TableManager clManager = clInit();

      // Objects run from 256 (0x0100 in the association table) to 258, so 255 and 259 are refused;
      // 258 is also refused a one-byte value.
      Assert.Throws<TableManagerException>(() => clManager.abGetObjectValue(259));
      Assert.Throws<TableManagerException>(() => clManager.abGetObjectValue(255));
      Assert.Throws<TableManagerException>(() => clManager.SetObjectValue(259, new byte[] { 0x01 }));
      Assert.Throws<TableManagerException>(() => clManager.SetObjectValue(258, new byte[] { 0x01 }));
    }
  }
}
