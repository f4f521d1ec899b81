using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Tests.Configuration
{
    /// <summary>
    /// Writes small configuration images as Config.Read() reads them: config.hex (Intel-HEX, header
    /// at 0x4800) and the text files txt\X&lt;lang&gt;\X&lt;ref&gt;.txt. Words are big-endian.
    /// </summary>
    internal static class ConfigImage
    {
        public const ushort cwNoText = 0xFFFF;

        /// <summary>
        /// A block: size word (counts all after itself), descriptor, caption reference, payload,
        /// then the child blocks.
        /// </summary>
        public static byte[] abBlock(byte bParamDesc, ushort wCaption, byte[] abPayload, params byte[][] aabChildren)
        {
            List<byte> clBytes = new List<byte>();
            clBytes.Add(bParamDesc);
            AddWord(clBytes, wCaption);
            clBytes.AddRange(abPayload);
            foreach (byte[] abChild in aabChildren)
            {
                clBytes.AddRange(abChild);
            }
            List<byte> clBlock = new List<byte>();
            AddWord(clBlock, (ushort)clBytes.Count);
            clBlock.AddRange(clBytes);
            return clBlock.ToArray();
        }

        /// <summary>Page: visible, id, parent id (none), no shortcut bar, no password.</summary>
        public static byte[] abPage(byte bParamDesc, ushort wCaption, ushort wPageID, params byte[][] aabChildren)
        {
            byte[] abPayload = { 1, (byte)(wPageID >> 8), (byte)wPageID, 0xFF, 0xFF, 0, 0, 0xFF, 0xFF };
            return abBlock(bParamDesc, wCaption, abPayload, aabChildren);
        }

        /// <summary>
        /// General settings (block size 486). Every text reference and the remaining bytes are
        /// 0xFF, so no text file is needed.
        /// </summary>
        public static byte[] abGeneralSettings(ushort wLanguageID, ushort wStandardPageID)
        {
            byte[] abPayload = new byte[483];
            for (int i = 0; i < abPayload.Length; i++)
            {
                abPayload[i] = 0xFF;
            }
            byte[] abHead = { (byte)(wStandardPageID >> 8), (byte)wStandardPageID, (byte)(wStandardPageID >> 8), (byte)wStandardPageID,
                0, 0, (byte)(wLanguageID >> 8), (byte)wLanguageID };
            Array.Copy(abHead, abPayload, abHead.Length);
            return abBlock(0x10, cwNoText, abPayload);
        }

        /// <summary>A one-button toggle switch (block size 39) on external object 0.</summary>
        public static byte[] abButton(ushort wCaption)
        {
            // Size and position 0xFFFF as the designer writes them; no symbols, markings, target page
            // or browser link.
            byte[] abPayload = { 1, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                0, 1, 0, 0, 0, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0xFF, 0xFF, 0, 0, 0, 0, 0xFF, 0xFF };
            return abBlock(0x30, wCaption, abPayload);
        }

        /// <summary>
        /// Writes config.hex: the start indicator at 0x4800 (its size word covers the whole
        /// configuration), then the blocks, in records of 16 bytes, then the end record.
        /// iSizeCorrection is added to the declared size.
        /// </summary>
        public static string strWrite(string strDirectory, ushort wVersion, int iSizeCorrection, params byte[][] aabBlocks)
        {
            List<byte> clBody = new List<byte>();
            clBody.Add(0x0F);
            AddWord(clBody, 0x0000);
            AddWord(clBody, wVersion);
            AddWord(clBody, 0x00C8); // manufacturer code
            AddWord(clBody, 0x1234); // application id
            foreach (byte[] abBlock in aabBlocks)
            {
                clBody.AddRange(abBlock);
            }
            List<byte> clImage = new List<byte>();
            AddWord(clImage, (ushort)(clBody.Count + iSizeCorrection));
            clImage.AddRange(clBody);

            StringBuilder clHex = new StringBuilder();
            for (int iOffset = 0; iOffset < clImage.Count; iOffset += 16)
            {
                int iLength = Math.Min(16, clImage.Count - iOffset);
                ushort wAddress = (ushort)(0x4800 + iOffset);
                int iSum = iLength + (wAddress >> 8) + (wAddress & 0xFF);
                clHex.Append(':').Append(iLength.ToString("X2")).Append(wAddress.ToString("X4")).Append("00");
                for (int i = 0; i < iLength; i++)
                {
                    clHex.Append(clImage[iOffset + i].ToString("X2"));
                    iSum += clImage[iOffset + i];
                }
                clHex.Append(((byte)-iSum).ToString("X2")).Append("\r\n");
            }
            clHex.Append(":00000001FF\r\n");

            Directory.CreateDirectory(strDirectory);
            string strFile = Path.Combine(strDirectory, "config.hex");
            File.WriteAllText(strFile, clHex.ToString());
            return strFile;
        }

        /// <summary>Writes txt\X&lt;lang&gt;\X&lt;ref&gt;.txt.</summary>
        public static void Text(string strDirectory, ushort wLanguageID, ushort wReference, string strText)
        {
            string strLanguageDirectory = Path.Combine(strDirectory, "txt", "X" + wLanguageID.ToString("X4"));
            Directory.CreateDirectory(strLanguageDirectory);
            File.WriteAllText(Path.Combine(strLanguageDirectory, "X" + wReference.ToString("X4") + ".txt"), strText + "\r\n");
        }

        /// <summary>The innermost exception's message: Config wraps every failure on each level.</summary>
        public static string strInnermostMessage(Exception clException)
        {
            while (clException.InnerException != null)
            {
                clException = clException.InnerException;
            }
            return clException.Message;
        }

        static void AddWord(List<byte> clBytes, ushort wValue)
        {
            clBytes.Add((byte)(wValue >> 8));
            clBytes.Add((byte)wValue);
        }
    }
}
