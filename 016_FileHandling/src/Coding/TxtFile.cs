/*
 * Text line sizes: an address line takes 5 characters, a data line up to 32, two per data byte.
 */
namespace FileHandling.Coding
{
  public enum TxtFile : byte
  {
    LengthAddress                = 2,
    LengthDataMax                = 16,
    LengthAsciiAddressCharacter  = 1,
    LengthAsciiEndCharacter      = 1,
    LengthAsciiAddressLine       = 3 + 2,
    LengthAsciiDataLineMax       = 2 * LengthDataMax
  }
}
