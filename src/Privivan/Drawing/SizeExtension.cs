/*
 * Converts an integer Size to a SizeF with the same width and height; values beyond 2^24 in
 * magnitude may round.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Privivan.Drawing
{
    public static class SizeExtension
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SizeF ToSizeF(this in Size szSize)
        {
            return new SizeF(szSize.Width, szSize.Height);
        }
    }
}
