using System.Text;

namespace Privivan.Io
{
    /// <summary>
    /// Facts about text encodings needed to lay out null-terminated strings.
    /// </summary>
    public static class EncodingUtility
    {
        /// <summary>The width in bytes of the null character in the encoding: 2 for UTF-16, 4 for UTF-32, 1 for single and multi byte code pages.</summary>
        public static int GetNullCharWidthInBytes(Encoding objEncoding)
        {
            return objEncoding.GetByteCount("\0");
        }
    }
}
