/*
 * Walks a fixed array of FORMATETC entries for COM callers of IEnumFORMATETC, using one cursor
 * into the array. Next copies entries out and advances the cursor, Skip moves it forward, Reset
 * rewinds it, and Clone makes a separate cursor over the same array.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
    public sealed class CustomDataObjectFormatEtcEnumerator
        : IEnumFORMATETC
    {
        /// <summary>
        /// The enumerator only reads this array, so clones can share it.
        /// </summary>
        private readonly FORMATETC[] m_arrFormats;
        /// <summary>
        /// The next position to hand out. It can pass the array length after Skip, and then Next
        /// fetches nothing.
        /// </summary>
        private int m_intCurrent = 0;

        public CustomDataObjectFormatEtcEnumerator(FORMATETC[] arrFormats)
        {
            m_arrFormats = arrFormats;
        }

        public CustomDataObjectFormatEtcEnumerator(CustomDataObjectFormatEtcEnumerator objSource)
        {
            m_intCurrent = objSource.m_intCurrent;
            m_arrFormats = objSource.m_arrFormats;
        }

        /// <summary>
        /// Copies up to celt entries starting at the cursor. With three formats, the cursor at 2
        /// and celt 5, one entry is copied, pceltFetched[0] becomes 1 and S_FALSE is returned
        /// because fewer than celt were fetched.
        /// </summary>
        public int Next(int celt, FORMATETC[] rgelt, int[] pceltFetched)
        {
            if (rgelt == null)
            {
                return unchecked((int)0x80070057); // E_INVALIDARG
            }
            int intFetched = 0;
            for (int i = 0; i < celt && m_intCurrent < m_arrFormats.Length; i++)
            {
                rgelt[i] = m_arrFormats[m_intCurrent];
                m_intCurrent++;
                intFetched++;
            }
            if (pceltFetched != null && pceltFetched.Length > 0)
            {
                pceltFetched[0] = intFetched;
            }
            if (intFetched != celt)
            {
                return NativeMethods.S_FALSE;
            }
            return NativeMethods.S_OK;
        }

        public int Skip(int celt)
        {
            // The Math.Min clamp keeps the addition from overflowing: from cursor 3,
            // Skip(int.MaxValue) adds int.MaxValue - 3 and leaves the cursor at int.MaxValue.
            m_intCurrent += Math.Min(celt, (int.MaxValue - m_intCurrent));
            if (m_intCurrent >= m_arrFormats.Length)
            {
                return NativeMethods.S_FALSE;
            }
            return NativeMethods.S_OK;
        }

        public int Reset()
        {
            m_intCurrent = 0;
            return NativeMethods.S_OK;
        }

        public void Clone(out IEnumFORMATETC ppenum)
        {
            ppenum = new CustomDataObjectFormatEtcEnumerator(this);
        }
    }
}
