/*
 * Record types: 0 marks a data record and 1 the end, also named EndOfFile.
 */
namespace FileHandling.Coding
{
  public enum HexRecordType : byte
  {
    Data = 0,  End,
    EndOfFile = End
  }
}
