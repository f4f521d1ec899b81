#region Usings

using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using FileHandling.Coding.Exceptions;
using ConversionCollection;
using UserExceptions;

#endregion


namespace FileHandling.Coding
{
	/// <summary>
	/// An encoded batch file is one line "rem &lt;32 hex digits&gt;" followed by the original bytes
	/// unchanged. Decoding strips that line and checks the MD5 of the rest. Output always goes to a
	/// sibling file with the _Encoded or _Decoded marker, and an existing file of that name is
	/// overwritten.
	/// </summary>
	public static class MD5HashCodeHandler
	{
		#region Constants

		/// <summary>
		/// Extenstion of file.
		/// </summary>
		public const string cstrBatchFileExtension = ".bat";

		/// <summary>
		/// Indicator for MD5HashCode line.
		/// </summary>
		public const string cstrBatchFileCommentIndicator = "rem";

		/// <summary>
		/// Marks files name of encoded batch files.
		/// </summary>
		public const string cstrBatchFileNameMarkingEncoded = "_Encoded";
		
		/// <summary>
		/// Marks files name of decoded batch files.
		/// </summary>
		public const string cstrBatchFileNameMarkingDecoded = "_Decoded";
		
		/// <summary>
		/// File buffer size used for reading.
		/// </summary>
		private const uint cdwStreamBufferSizeReading = 1024;

		#endregion

		#region Public_functions

		/// <summary>
		/// Get MD5 hash code of file.
		/// </summary>
		/// <param name="clFile">File to calculate MD5 hash code for.</param>
		/// <returns>Returns MD5 hash code as byte array.</returns>
		public static byte[] abGetHashCode(FileInfo clFile)
		{
			// Buffer hash code.
			byte[] abHashCode;

			// Try to handle exceptions.
			try
			{
				// The raw bytes are hashed, so line endings and text encoding change the result. A
				// null clFile throws here and is wrapped.
				using (FileStream clInputStream = new FileStream(clFile.FullName, FileMode.Open, FileAccess.Read))
				{
					// Create MD5 object.
					MD5CryptoServiceProvider clMD5 = new MD5CryptoServiceProvider();
		
					// Create hash-value from text
					abHashCode = clMD5.ComputeHash(clInputStream);
				}
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Getting hash code failed.";
				MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}

			// Return hash code.
			return abHashCode;
		}

		/// <summary>
		/// Append MD5 hash code at top of batch file. Encoding method.
		/// </summary>
		/// <param name="clFile">Batch file to encode.</param>
		/// <returns>Returns reference on encoded batch file.</returns>
		public static FileInfo clBatchFileEncode(FileInfo clFile)
		{
			// Try to handle exceptions.
			try
			{
				// Check for wrong instance of file.
				if (clFile == null)
				{
					MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException("File is a null reference");
					throw clNewException;
				}
				else if (clFile.Exists == false)
				{
					MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException("File does not exist: " + clFile.FullName);
					throw clNewException;
				}
				else if (clFile.Extension.ToLower() != cstrBatchFileExtension)
				{
					// The comparison is lower-cased, so ".BAT" is accepted, while every other
					// extension is rejected.
					MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException("File is no batch file: " + clFile.FullName);
					throw clNewException;
				}
				
				// Calculate hash code.
				byte[] abHashCode = abGetHashCode(clFile);
				
				// Build hash code line.
				// Add command indicator behind that hash code will not be interpreted.
				string strHashCodeLine = cstrBatchFileCommentIndicator + " " + ConversionCollection.TypeConversion.strByteArrayToString(abHashCode, "X2", "", "");

				// Build file name for encoded version of batch file.
				string strEncodedFilename = Path.GetFileNameWithoutExtension(clFile.Name) + cstrBatchFileNameMarkingEncoded + clFile.Extension;
				// For example, "run.bat" becomes "run_Encoded.bat" in the same directory. The
				// original extension keeps its case.
				string strEncodedFilepath = Path.Combine(clFile.DirectoryName, strEncodedFilename);
				FileInfo clEncodedFile = new FileInfo(strEncodedFilepath);

				// Write hash code line and original content into encoded batch file.
				// Open new batch file to write into.
				using (FileStream clEncodedFileWriter = new FileStream(clEncodedFile.FullName, FileMode.Create, FileAccess.Write))
				{
					// Open original batch file with original content to append hash code line and original batch file stream afterwards.
					using (FileStream clOriginalFileReader = new FileStream(clFile.FullName, FileMode.Open, FileAccess.Read))
					{
						// Append hash code.
						byte[] abHashCodeLine = Encoding.ASCII.GetBytes(strHashCodeLine + Environment.NewLine);
						// The hash line ends with Environment.NewLine. Decoding reads up to '\n',
						// and a trailing '\r' is removed there by Trim.
						clEncodedFileWriter.Write(abHashCodeLine, 0, abHashCodeLine.Length);
							
						// Copy original batch file content into new file.
						byte[] abFileContent = new byte[cdwStreamBufferSizeReading];
						int iRealReadReturnValue;
						while ((iRealReadReturnValue = clOriginalFileReader.Read(abFileContent, 0, abFileContent.Length)) > 0)
						{
							// Read may return fewer bytes than the buffer holds, so only the count
							// actually read is written.
							clEncodedFileWriter.Write(abFileContent, 0, iRealReadReturnValue);
						}
					}
				}

				// Return reference of new file.
				return clEncodedFile;
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Encoding batch file failed.";
				MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		/// <summary>
		/// For a MD5 hash code at top of passed batch file, compare it with batch file contents (after hash code).
		/// </summary>
		/// <param name="clFile">Batch file to check for.</param>
		/// <returns>Returns reference on decoded batch file.</returns>
		public static FileInfo clBatchFileDecode(FileInfo clFile)
		{
			// Declared outside try so that the catch can delete a partly written or unverified
			// output.
			FileInfo clDecodedFile = null;
			// Try to handle exceptions.
			try
			{
				// Check for wrong instance of file.
				if (clFile == null)
				{
					MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException("File is a null reference");
					throw clNewException;
				}
				else if (clFile.Exists == false)
				{
					MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException("File does not exist: " + clFile.FullName);
					throw clNewException;
				}
				else if (clFile.Extension.ToLower() != cstrBatchFileExtension)
				{
					MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException("File is no batch file: " + clFile.FullName);
					throw clNewException;
				}

				// Extract hash code line and remove it later.
				string strHashCodeLine = "";

				// Build file name for decoded version of batch file.
				string strDecodedFilename = Path.GetFileNameWithoutExtension(clFile.Name) + cstrBatchFileNameMarkingDecoded + clFile.Extension;
				string strDecodedFilepath = Path.Combine(clFile.DirectoryName, strDecodedFilename);
				clDecodedFile = new FileInfo(strDecodedFilepath);

				// Write content without hash code line into decoded batch file.
				// Open new batch file to write into.
				using (FileStream clDecodedFileWriter = new FileStream(clDecodedFile.FullName, FileMode.Create, FileAccess.Write))
				{
					using (FileStream clEncodedFileReader = new FileStream(clFile.FullName, FileMode.Open, FileAccess.Read))
					{
						// Extract embedded MD5 hash code.
						StringBuilder clHashCodeLine = new StringBuilder();
						int iByte;
						// Bytes are read one at a time up to the first '\n', which is consumed and
						// not copied. Each byte becomes one char. Without any '\n', the whole file
						// becomes the hash line and the decoded file is empty.
						while ((iByte = clEncodedFileReader.ReadByte()) >= 0 && iByte != '\n')
						{
							clHashCodeLine.Append((char)iByte);
						}
						strHashCodeLine = clHashCodeLine.ToString();
						
						// Copy decoded batch file content into new file.
						byte[] abFileContent = new byte[cdwStreamBufferSizeReading];
						int iRealReadReturnValue;
						while ((iRealReadReturnValue = clEncodedFileReader.Read(abFileContent, 0, abFileContent.Length)) > 0)
						{
							clDecodedFileWriter.Write(abFileContent, 0, iRealReadReturnValue);
						}
					}
				}

				// Split embedded line to get embedded MD5 hash code.
				string[] astrHashCodeLine = (strHashCodeLine.Trim()).Split(new char[] {' '});	// Squelch whitespaces and split at
																								// remaining whitespace.
				if (astrHashCodeLine.Length != 2)
				{
					// Trim removes '\r' and the outer spaces. The split uses single spaces, so two
					// spaces between "rem" and the hash give three parts and are rejected.
					MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException("Invalid hash code line: " + strHashCodeLine);
					throw clNewException;
				}
				else if (astrHashCodeLine[0].ToLower() != cstrBatchFileCommentIndicator)
				{
					// "rem" is matched regardless of case.
					MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException("Invalid hash code line: " + strHashCodeLine);
					throw clNewException;
				}
					
				// Get embedded MD5 hash code.
				string strEmbeddedHashCode = astrHashCodeLine[1].ToLower();

				// Build MD5 hash code of new file
				byte[] abHashCode = abGetHashCode(clDecodedFile);

				// Build MD5 string of buffer and new one from just extracted batch file.
				string strMD5Hash = ConversionCollection.TypeConversion.strByteArrayToString(abHashCode, "X2", "", "").ToLower();
				
				// Compare both hash codes and delete decoded file in case they do not match.
				if (strEmbeddedHashCode != strMD5Hash)
				{
					// Both hashes are compared in lower case. The decoded file already exists at
					// this point, and the catch deletes it.
					MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException("The MD5 hash code stored in the file does not match with the content of the file.");
					throw clNewException;
				}

				// Return file reference.
				return clDecodedFile;
			}
			catch (Exception clException)
			{
				// Delete file if it was generated.
				if (clDecodedFile != null)
				{
					if (clDecodedFile.Exists)
					{
						// On any failure, the decoded output is removed so that no unverified copy
						// remains.
						clDecodedFile.Delete();
					}
				}

				// Create information for major exception.
				string strVerbose = "Decoding batch file failed.";
				MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException(strVerbose, clException);
				
				// Throw new exception to next level.
				throw clNewException;
			}
		}

		/// <summary>
		/// Check if batch file is encoded.
		/// </summary>
		/// <param name="clFile">Batch file to check for.</param>
		/// <returns>Returns true if batch file is encoded.</returns>
		public static bool boBatchFileIsEncoded(FileInfo clFile)
		{
			// Try to handle exceptions.
			try
			{
				FileInfo clDecodedFile = null;
				try
				{
					// This decodes for real, so a "_Decoded" file next to clFile is written and
					// then deleted, replacing any file of that name.
					clDecodedFile = clBatchFileDecode(clFile);
				}
				catch (Exception clLocalException)
				{
					// Try to get inner exception.
					Exception clInnerException;
					// clBatchFileDecode wraps every failure in MD5HashCodeHandlerException. When
					// the helper finds that type, the file is reported as not encoded.
					if (UserException.boTryGetInnerException(clLocalException, typeof(MD5HashCodeHandlerException), out clInnerException) == true)
					{
						// Return false.
						return false;
					}
					else
					{
						// Re-throw 
						throw clLocalException;
					}
				}

				// Delete decoded file.
				if (clDecodedFile != null)
				{
					if (clDecodedFile.Exists)
					{
						clDecodedFile.Delete();
					}
				}

				// true is returned only when a hash line was present and matched the content.
				return true;
			}
			catch (Exception clException)
			{
				// Create information for major exception.
				string strVerbose = "Checking batch file encoding failed.";
				MD5HashCodeHandlerException clNewException = new MD5HashCodeHandlerException(strVerbose, clException);

				// Throw new exception to next level.
				throw clNewException;
			}
		}

		#endregion
	}
}
