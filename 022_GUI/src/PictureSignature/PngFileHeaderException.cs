/*
 * Thrown when the first chunk after the PNG signature is not IHDR; each constructor passes
 * straight to UserException.
 */
using System;
using UserExceptions;

namespace PictureSignature {
	/// <summary>
	/// Exception for PictureSignature - PNG-Header Error
	/// </summary>
	public class PngFileHeaderException : UserException {
		public PngFileHeaderException ()
			: base () {
		}

		public PngFileHeaderException (string strMessage)
			: base (strMessage) {
		}

		public PngFileHeaderException (string strMessage, Exception clInnerException)
			: base (strMessage, clInnerException) {
		}
	}
}
