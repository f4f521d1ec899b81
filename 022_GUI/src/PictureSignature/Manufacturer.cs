/*
 * Numbers the picture signature manufacturers, plus NotFound.
 */
namespace PictureSignature
{
    public enum Manufacturer : int
    {
        Ixlavik = 0,
        Zallanex = 1,
        Briritor = 2,
        NotFound = 3
    }
}
