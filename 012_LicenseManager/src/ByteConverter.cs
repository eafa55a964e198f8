/*
 * Converts between strings, byte arrays and uppercase hex text, and folds each hex nibble above 9
 * back into the range 0-9, so that a byte's hex form is made only of decimal digits.
 * StrHexBytesToBytes reads two characters per byte and BytesToStrHexBytes writes two per byte, so
 * each undoes the other. StrHexToTrimHexBytes runs hex text through both, with the fold in
 * between.
 */
using System.Text;
using System.Globalization;
namespace LicenseManager
{
    public class ByteConverter
    {
        /// <summary>
        /// Copies the first size bytes of the UTF-8 encoding of str. size must not exceed that byte
        /// count, or the indexing throws.
        /// </summary>
        public static byte[] StringToBytes(string str, int size)
        {
            byte[] hashBytes = Encoding.UTF8.GetBytes(str);
            byte[] buff = hashBytes;
            byte[] res = new byte[size];
            for (int i = 0; i < res.Length; i++)
                res[i] = buff[i];
            return res;
        }

        public static string StrHexToTrimHexBytes(string sourceHex)
        {
            byte[] sourceBytes = StrHexBytesToBytes(sourceHex);
            byte[] resBytes = BytesToTrimBytes(sourceBytes);
            return BytesToStrHexBytes(resBytes);
        }
        /// <summary>
        /// Each nibble n above 9 becomes 16 - n. For example, 0xAB has low nibble B (11), which
        /// gives 5, and high nibble A (10), which gives 6, so the result is 0x65. The output array
        /// has the same length as the input.
        /// </summary>
        public static byte[] BytesToTrimBytes(byte[] sourceBytes)
        {
            byte left_nibble = 0;
            byte right_nibble = 0;
            byte high_nibble = 0;

            byte[] res = new byte[sourceBytes.Length];
            for (int i = 0; i < sourceBytes.Length; i++)
            {
                left_nibble = (byte)(sourceBytes[i] & 0x0F);
                right_nibble = (byte)(sourceBytes[i] >> 4);

                // if lower nibble is > 0x09, invert it

                if (left_nibble > 9)
                    left_nibble = (byte)((16 - left_nibble));

                // if upper nibble is > 0x90, invert it
                if (right_nibble > 9) right_nibble = (byte)((16 - right_nibble));

                high_nibble = (byte)(right_nibble << 4);
                high_nibble |= left_nibble;
                res[i] = high_nibble;

            }
            return res;
        }

        /// <summary>
        /// Writes two uppercase characters per byte. An empty array gives an empty string.
        /// </summary>
        public static string BytesToStrHexBytes(byte[] hb)
        {
            string str = "";
            int i;

            for (i = 0; i < hb.Length; i++)
            {
                str += hb[i].ToString("X2");
            }
            return str;
        }

        public static byte[] StrHexBytesToBytes(string value)
        {
            return StrHexBytesToBytes(value, -1);
        }
        /// <summary>
        /// A maxLen of -1 means value.Length / 2, so an odd trailing character is ignored. A maxLen
        /// larger than the text can supply makes Substring throw. Both upper and lower case hex
        /// digits parse.
        /// </summary>
        public static byte[] StrHexBytesToBytes(string value, int maxLen)
        {
            Encoding ascii = Encoding.UTF8;
            if (maxLen == -1)
                maxLen = value.Length / 2;
            byte[] valHashData = new byte[maxLen];
            NumberStyles hexstyle = NumberStyles.HexNumber;

            for (int i = 0; i < valHashData.Length; i++)
            {
                string hexval = value.Substring(i * 2, 2);
                valHashData[i] = byte.Parse(hexval, hexstyle);
            }
            return valHashData;
        }

    }
}
