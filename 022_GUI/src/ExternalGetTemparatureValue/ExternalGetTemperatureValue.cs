using FileHandling.Logging;

namespace ExternalGetTemparatureValue{
	/// <summary>
	/// Content of OVERLAPPED from winbase.h
	/// </summary>
	internal struct OVERLAPPED  {
		uint Internal;
		uint InternalHigh;
		uint Offset;
		uint OffsetHigh;
		uint hEvent;
	}

	/// <summary>
	/// Content of SECURITY_ATTRIBUTES from winbase.h
	/// </summary>
	internal struct SECURITY_ATTRIBUTES {
		uint nLength;
		uint lpSecurityDescriptor;
		bool bInheritHandle;
	}
}
