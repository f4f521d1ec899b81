/*
 * Resize block sizes as percentages, from 20 to 80 in steps of 20.
 */
namespace FileHandling.Logging
{
  public enum ResizeBlock : byte
  {
    Percentage020 = 20,
    Percentage040 = 40,
    Percentage060 = 60,
    Percentage080 = 80
  }
}
