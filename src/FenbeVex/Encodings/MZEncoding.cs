/*
 * Hands out one shared UTF-8 encoding that writes no byte order mark, created on first access.
 */
using System.Text;

namespace FenbeVex.Encodings
{
    public static class MZEncoding
    {
        private static Encoding encoding;

        public static Encoding Encoding
        {
            get
            {
                if (encoding == null)
                {
                    encoding = new UTF8Encoding(false);
                }
                return encoding;
            }
        }
    }
}
