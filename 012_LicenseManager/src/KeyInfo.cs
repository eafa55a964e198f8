/*
 * Holds a key pair: FirstPart is used as the TripleDES Key and SecondPart as its IV.
 */
namespace LicenseManager
{
    public class KeyInfo
    {
        public byte[] FirstPart;
        public byte[] SecondPart;
    }
}
