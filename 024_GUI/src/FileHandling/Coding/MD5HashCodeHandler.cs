/*
 * Adds an MD5 line to a batch file and checks it again. clBatchFileEncode writes a copy whose
 * first line is "rem" plus the hex MD5 of the original bytes. clBatchFileDecode strips that first
 * line into a second copy, hashes the copy and compares the two values, and deletes the copy if
 * any step fails. boBatchFileIsEncoded runs a decode only as a test and removes its output. Each
 * public method wraps its failures in MD5HashCodeHandlerException.
 */
using System;
using System.Text;
using ConversionCollection;
using FileHandling.Coding.Exceptions;
using System.Security.Cryptography;
using System.IO;

namespace FileHandling.Coding
{
    public static class MD5HashCodeHandler
    {
        public const string cstrBatchFileExtension = ".bat";
        public const string cstrBatchFileCommentIndicator = "rem";
        public const string cstrBatchFileNameMarkingEncoded = "_Encoded";
        public const string cstrBatchFileNameMarkingDecoded = "_Decoded";

        /// <summary>
        /// Chunk size, in characters, for copying file content between the reader and the writer in
        /// both encode and decode.
        /// </summary>
        private const uint cdwStreamBufferSizeReading = 1*1024;

        /// <summary>
        /// Hashes the raw bytes of the file on disk, not its decoded text, so the result depends on
        /// the exact bytes written. For MD5 the result is 16 bytes.
        /// </summary>
        public static byte[] abGetHashCode(FileInfo clFile)
        {
            try
            {
                byte[] abMD5Hash;
                using (FileStream fs = new FileStream(clFile.FullName, FileMode.Open, FileAccess.Read))
                {
                    MD5CryptoServiceProvider clMD5 = new MD5CryptoServiceProvider();
                    abMD5Hash = clMD5.ComputeHash(fs);
                }

                return abMD5Hash;
            }
            catch (Exception ex)
            {
                string message = "Getting hash code failed.";
                throw new MD5HashCodeHandlerException(message, ex);
            }
        }

        public static FileInfo clBatchFileEncode(FileInfo clFile)
        {
            try
            {
                // Check file parameter -------------------------------------------
                if (clFile == null)
                {
                    throw new MD5HashCodeHandlerException("File is a null reference");
                }

                // Check if the file exists ---------------------------------------
                if (clFile.Exists == false)
                {
                    throw new MD5HashCodeHandlerException("File does not exist: " + clFile.FullName);
                }
                // Check if it is a batch file ------------------------------------
                if (clFile.Extension.ToLower() != cstrBatchFileExtension)
                {
                    throw new MD5HashCodeHandlerException("File is no batch file: " + clFile.FullName);
                }

                // Calculate hash code of file according to .net framework --------
                byte[] abMD5Hash = abGetHashCode(clFile);

                // Prepare new batch file for encoded reading ---------------------
                string strHashCodeLine = cstrBatchFileCommentIndicator + " " + TypeConversion.strByteArrayToString(abMD5Hash, "X2", "", "");

                // For example "start.BAT" becomes "start_Encoded.BAT" in the same directory. The
                // original extension, with its case, is kept even though the check above compared
                // it in lower case.
                string strFileName = Path.GetFileNameWithoutExtension(clFile.Name) + cstrBatchFileNameMarkingEncoded + clFile.Extension;
                string strFilePath = Path.Combine(clFile.DirectoryName, strFileName);
                FileInfo clEncodedFile = new FileInfo(strFilePath);



                // ISO-8859-1 maps each byte to exactly one char and back, so the copied content
                // keeps its original bytes. Decoding relies on this to hash the same bytes. The
                // false argument overwrites any existing file of that name.
                using (StreamWriter sw = new StreamWriter(clEncodedFile.FullName, false, Encoding.GetEncoding("iso-8859-1")))
                {
                    using (StreamReader sr = new StreamReader(clFile.FullName, Encoding.GetEncoding("iso-8859-1"), false))
                    {
                        // The hash line must be written before the content. Decoding treats the
                        // first line as the hash and hashes only what follows.
                        sw.WriteLine(strHashCodeLine);
                        char[] acBuffer = new char[cdwStreamBufferSizeReading];
                        while (sr.EndOfStream == false)
                        {
                            // Read may return fewer characters than the buffer holds, so only
                            // iCharCountRead characters are written.
                            int iCharCountRead = sr.Read(acBuffer, 0, acBuffer.Length);
                            sw.Write(acBuffer, 0, iCharCountRead);
                        }
                    }
                }
                return clEncodedFile;
            }
            catch (Exception ex)
            {
                string message = "Encoding batch file failed.";
                throw new MD5HashCodeHandlerException(message, ex);
            }
        }

        public static FileInfo clBatchFileDecode(FileInfo clFile)
        {
            FileInfo clDecodedFile = null;
            try
            {
                // Check file parameter -------------------------------------------
                if (clFile == null)
                {
                    throw new MD5HashCodeHandlerException("File is a null reference");
                }

                // Check if the file exists ---------------------------------------
                if (clFile.Exists == false)
                {
                    throw new MD5HashCodeHandlerException("File does not exist: " + clFile.FullName);
                }
                // Check if it is a batch file ------------------------------------
                if (clFile.Extension.ToLower() != cstrBatchFileExtension)
                {
                    throw new MD5HashCodeHandlerException("File is no batch file: " + clFile.FullName);
                }

                // Prepare new batch file for decoded reading ---------------------
                string strHashCodeLine = "";

                string strFileName = Path.GetFileNameWithoutExtension(clFile.Name) + cstrBatchFileNameMarkingDecoded + clFile.Extension;
                string strFilePath = Path.Combine(clFile.DirectoryName, strFileName);
                clDecodedFile = new FileInfo(strFilePath);

                using (StreamWriter sw = new StreamWriter(clDecodedFile.FullName, false, Encoding.GetEncoding("iso-8859-1")))
                {
                    using (StreamReader sr = new StreamReader(clFile.FullName, Encoding.GetEncoding("iso-8859-1"), false))
                    {
                        // An empty file leaves strHashCodeLine empty, and the line check below
                        // then rejects it.
                        if (sr.EndOfStream == false)
                        {
                            // ReadLine consumes the line terminator written by WriteLine during
                            // encoding, so the remaining copy starts at the first byte of the
                            // original content.
                            strHashCodeLine = sr.ReadLine();
                        }
                        char[] acBuffer = new char[cdwStreamBufferSizeReading];
                        while (sr.EndOfStream == false)
                        {
                            int iCharCountRead = sr.Read(acBuffer, 0, acBuffer.Length);
                            sw.Write(acBuffer, 0, iCharCountRead);
                        }
                    }
                }

                // A valid line such as "rem 0a1b..." gives exactly two items. Extra spaces between
                // the words produce empty items and are rejected.
                string[] acHashCodeLineItems = strHashCodeLine.Trim().Split(' ');
                if (acHashCodeLineItems.Length != 2)
                {
                    throw new MD5HashCodeHandlerException("Invalid hash code line: " + strHashCodeLine);
                }
                if (acHashCodeLineItems[0].ToLower() != cstrBatchFileCommentIndicator)
                {
                    throw new MD5HashCodeHandlerException("Invalid hash code line: " + strHashCodeLine);
                }
                // Both hash strings are lowered before comparing, so hex case in the file does not
                // matter.
                string strHashCodeInFile = acHashCodeLineItems[1].ToLower();

                // Calculate hash code of file according to .net framework --------
                byte[] abMD5Hash = abGetHashCode(clDecodedFile);
                // The decoded copy is hashed after its writer has been disposed, so all of its
                // content has been flushed to disk.
                string strHashCodeToCompare = TypeConversion.strByteArrayToString(abMD5Hash, "X2", "", "").ToLower();
                if (strHashCodeInFile != strHashCodeToCompare)
                {
                    throw new MD5HashCodeHandlerException("The MD5 hash code stored in the file does not match with the content of the file.");
                }

                return clDecodedFile;
            }
            catch (Exception ex)
            {
                // Any failure after the copy was created deletes it, including a hash mismatch, so
                // no unverified decoded file is left behind.
                if ((clDecodedFile != null) && (clDecodedFile.Exists))
                {
                    clDecodedFile.Delete();
                }
                string message = "Decoding batch file failed.";
                throw new MD5HashCodeHandlerException(message, ex);
            }
        }

        public static Boolean boBatchFileIsEncoded(FileInfo clFile)
        {
            try
            {
                // Decoding writes a "_Decoded" file next to the input, so this check overwrites
                // any existing file of that name.
                FileInfo clTestFile = null;
                try
                {
                    clTestFile = clBatchFileDecode(clFile);
                }
                catch (Exception ex)
                {
                    Exception exInnerFileHandlerException;
                    // A failure that carries an MD5HashCodeHandlerException, as found by
                    // boTryGetInnerException, means the file is not encoded. Since
                    // clBatchFileDecode wraps its errors in that type, most decode failures end
                    // here.
                    if (UserExceptions.UserException.boTryGetInnerException(ex, typeof(MD5HashCodeHandlerException), out exInnerFileHandlerException))
                    {
                        return false;
                    }
                    else
                    {
                        // Any other failure is rethrown and then wrapped by the outer catch.
                        throw ex;
                    }
                }
                // The decoded copy is only a by-product of the test, so it is removed once
                // decoding has succeeded.
                if ((clTestFile != null) && (clTestFile.Exists))
                {
                    clTestFile.Delete();
                }
                return true;
            }
            catch (Exception ex)
            {
                string message = "Checking batch file encoding failed.";
                throw new MD5HashCodeHandlerException(message, ex);
            }
        }
    }
}
