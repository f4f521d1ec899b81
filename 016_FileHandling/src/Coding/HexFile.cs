/*
 * Byte sizes of hex line fields; at two ASCII characters per byte, 43 minus 2*16 data characters
 * leaves 11.
 */
namespace FileHandling.Coding
{
  public enum HexFile : byte
  {
    LengthData               = 1,
    LengthAddress            = 2,
    LengthRecordType         = 1,
    LengthDataMax            = 16,
    LengthChecksum           = 1,
    LengthAsciiStartCharacter= 1,
    LengthAsciiLineMax       = 43,
    LengthAsciiLineWithoutData = LengthAsciiLineMax - 2 * LengthDataMax
  }
}
