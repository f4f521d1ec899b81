/*
 * Converts between address/byte blocks and Intel-hex text. Write cuts each block into data
 * records, formats each with strRecord and closes with the end record. abRead takes only data
 * records back into a 64 KiB image.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Tests.Programming
{
    /// <summary>Writes Intel-hex files (16 data bytes a record, end record) from address/bytes blocks.</summary>
    internal static class HexImage
    {
        public static void Write(string strPath, IEnumerable<KeyValuePair<ushort, byte[]>> aclBlocks)
        {
            StringBuilder clText = new StringBuilder();
            foreach (KeyValuePair<ushort, byte[]> clBlock in aclBlocks)
            {
                // The record address is the block start plus the offset. For example, a 40-byte
                // block at 0x0100 gives records at 0x0100, 0x0110 and 0x0120 of 16, 16 and 8
                // bytes.
                for (int iOffset = 0; iOffset < clBlock.Value.Length; iOffset += 16)
                {
                    int iLength = System.Math.Min(16, clBlock.Value.Length - iOffset);
                    byte[] abRecord = new byte[iLength];
                    System.Array.Copy(clBlock.Value, iOffset, abRecord, 0, iLength);
                    clText.Append(strRecord((ushort)(clBlock.Key + iOffset), 0, abRecord)).Append("\r\n");
                }
            }
            clText.Append(":00000001FF\r\n");
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            File.WriteAllText(strPath, clText.ToString());
        }

        public static string strRecord(ushort wAddress, byte bType, byte[] abData)
        {
            // The checksum starts as the byte sum of length, both address bytes and type, then
            // adds each data byte. Its two's complement makes the whole record sum to zero modulo
            // 256. For example, address 0, type 1 and no data give sum 1 and checksum FF, which is
            // the end record written by Write.
            byte bSum = (byte)(abData.Length + (wAddress >> 8) + (wAddress & 0xFF) + bType);
            StringBuilder clLine = new StringBuilder(":" + abData.Length.ToString("X2") + wAddress.ToString("X4") + bType.ToString("X2"));
            foreach (byte bData in abData)
            {
                clLine.Append(bData.ToString("X2"));
                bSum += bData;
            }
            return clLine.Append(((byte)(0 - bSum)).ToString("X2")).ToString();
        }

        /// <summary>Reads an Intel-hex file back into a 64 KiB image (0xFF where nothing is given).</summary>
        public static byte[] abRead(string strPath)
        {
            byte[] abImage = new byte[0x10000];
            for (int i = 0; i < abImage.Length; i++) abImage[i] = 0xFF;
            foreach (string strLine in File.ReadAllLines(strPath))
            {
                string strRecordLine = strLine.Trim();
                // Lines shorter than a colon plus ten hex digits are skipped, as is any type other
                // than 00, so the end record is ignored.
                if (strRecordLine.Length < 11 || strRecordLine.Substring(7, 2) != "00") continue;
                int iLength = System.Convert.ToInt32(strRecordLine.Substring(1, 2), 16);
                int iAddress = System.Convert.ToInt32(strRecordLine.Substring(3, 4), 16);
                for (int i = 0; i < iLength; i++)
                    abImage[iAddress + i] = System.Convert.ToByte(strRecordLine.Substring(9 + 2 * i, 2), 16);
            }
            return abImage;
        }
    }
}
