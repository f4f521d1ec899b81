/*
 * Thrown by the PNG signature code when a file does not start with the PNG signature, ends early,
 * or declares an oversized chunk.
 */
using System;
using UserExceptions;

namespace PictureSignature {
	/// <summary>
	/// Exception for PictureSignature - wrong File Signature
	/// </summary>
	public class FileSignatureException : UserException {
		public FileSignatureException ()
			: base () {
		}

		public FileSignatureException (string strMessage)
			: base (strMessage) {
		}

		public FileSignatureException (string strMessage, Exception clInnerException)
			: base (strMessage, clInnerException) {
		}
	}
}
