using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Privivan.Io
{
    /// <summary>
    /// Reads and writes values, structures and strings on streams in their native (marshalled)
    /// form, as clipboard and OLE formats lay them out. The methods are extension methods, so
    /// they are called on a stream or through this class alike.
    /// </summary>
    public static class StreamUtility
    {
        #region Reading

        /// <summary>Reads exactly the count of bytes into the buffer; fewer bytes left in the stream throw.</summary>
        public static void ReadExactly(this Stream objStream, byte[] arrBuffer, int intOffset, int intCount)
        {
            while (intCount > 0)
            {
                int intRead = objStream.Read(arrBuffer, intOffset, intCount);
                if (intRead <= 0)
                {
                    throw new EndOfStreamException();
                }
                intOffset += intRead;
                intCount -= intRead;
            }
        }

        /// <summary>Reads up to the count of bytes into native memory; returns the bytes read (fewer at the end of the stream).</summary>
        public static long Read(this Stream objStream, IntPtr pBuffer, int intOffset, int intCount)
        {
            byte[] arrBuffer = new byte[intCount];
            int intTotal = 0;
            while (intTotal < intCount)
            {
                int intRead = objStream.Read(arrBuffer, intTotal, intCount - intTotal);
                if (intRead <= 0)
                {
                    break;
                }
                intTotal += intRead;
            }
            Marshal.Copy(arrBuffer, 0, IntPtr.Add(pBuffer, intOffset), intTotal);
            return intTotal;
        }

        /// <summary>Reads the value or structure in its native form; returns the bytes read.</summary>
        public static int Read<T>(this Stream objStream, out T objOutValue) where T : struct
        {
            int intSize = SizeOf<T>();
            byte[] arrBuffer = new byte[intSize];
            objStream.ReadExactly(arrBuffer, 0, intSize);
            objOutValue = FromBytes<T>(arrBuffer);
            return intSize;
        }

        /// <summary>Reads the value or structure in its native form.</summary>
        public static T Read<T>(this Stream objStream) where T : struct
        {
            objStream.Read(out T objValue);
            return objValue;
        }

        /// <summary>Reads the structure in its marshalled form; returns the bytes read.</summary>
        public static int ReadStruct<T>(this Stream objStream, out T objOutValue) where T : struct
        {
            return objStream.Read(out objOutValue);
        }

        /// <summary>Reads a 32 bit integer (little endian).</summary>
        public static int ReadInt32(this Stream objStream)
        {
            return objStream.Read<int>();
        }

        /// <summary>Reads a null-terminated string in the encoding; the terminator is consumed, and the end of the stream ends the string as well.</summary>
        public static string ReadString(this Stream objStream, Encoding objEncoding)
        {
            int intCharWidth = EncodingUtility.GetNullCharWidthInBytes(objEncoding);
            byte[] arrChar = new byte[intCharWidth];
            using (MemoryStream objBytes = new MemoryStream())
            {
                while (true)
                {
                    int intRead = 0;
                    while (intRead < intCharWidth)
                    {
                        int intCount = objStream.Read(arrChar, intRead, intCharWidth - intRead);
                        if (intCount <= 0)
                        {
                            break;
                        }
                        intRead += intCount;
                    }
                    if (intRead < intCharWidth || Array.TrueForAll(arrChar, b => b == 0))
                    {
                        break;
                    }
                    objBytes.Write(arrChar, 0, intCharWidth);
                }
                return objEncoding.GetString(objBytes.GetBuffer(), 0, (int)objBytes.Length);
            }
        }

        /// <summary>Reads exactly the count of bytes.</summary>
        public static byte[] ToArray(this Stream objStream, int intCount)
        {
            byte[] arrBuffer = new byte[intCount];
            objStream.ReadExactly(arrBuffer, 0, intCount);
            return arrBuffer;
        }

        /// <summary>Copies the rest of the stream, from its position, into a new memory stream positioned at its start.</summary>
        public static MemoryStream ToMemoryStream(this Stream objStream)
        {
            MemoryStream objResult = new MemoryStream();
            objStream.CopyTo(objResult);
            objResult.Position = 0;
            return objResult;
        }

        /// <summary>Copies exactly the count of bytes to the target stream; fewer bytes left throw.</summary>
        public static void CopyDataTo(this Stream objSource, Stream objTarget, long lngCount)
        {
            byte[] arrBuffer = new byte[(int)Math.Min(81920L, Math.Max(1L, lngCount))];
            while (lngCount > 0)
            {
                int intRead = objSource.Read(arrBuffer, 0, (int)Math.Min(arrBuffer.Length, lngCount));
                if (intRead <= 0)
                {
                    throw new EndOfStreamException();
                }
                objTarget.Write(arrBuffer, 0, intRead);
                lngCount -= intRead;
            }
        }

        /// <summary>A reader of the rest of the stream in the encoding; the stream stays open when the reader is disposed.</summary>
        public static StreamReader CreateReader(this Stream objStream, Encoding objEncoding)
        {
            return new StreamReader(objStream, objEncoding, false, 1024, true);
        }

        #endregion

        #region Writing

        /// <summary>Writes the bytes from native memory.</summary>
        public static void Write(this Stream objStream, IntPtr pBuffer, int intOffset, int intCount)
        {
            byte[] arrBuffer = new byte[intCount];
            Marshal.Copy(IntPtr.Add(pBuffer, intOffset), arrBuffer, 0, intCount);
            objStream.Write(arrBuffer, 0, intCount);
        }

        /// <summary>Writes the value or structure in its native form.</summary>
        public static void Write<T>(this Stream objStream, T objValue) where T : struct
        {
            byte[] arrBuffer = ToBytes(ref objValue);
            objStream.Write(arrBuffer, 0, arrBuffer.Length);
        }

        /// <summary>Writes the value or structure in its native form.</summary>
        public static void Write<T>(this Stream objStream, ref T objValue) where T : struct
        {
            byte[] arrBuffer = ToBytes(ref objValue);
            objStream.Write(arrBuffer, 0, arrBuffer.Length);
        }

        /// <summary>Writes the structure in its marshalled form.</summary>
        public static void WriteStruct<T>(this Stream objStream, T objValue) where T : struct
        {
            objStream.Write(ref objValue);
        }

        /// <summary>Writes the count of structures from the index of the array, one after another.</summary>
        public static void WriteStructs<T>(this Stream objStream, T[] arrValues, int intIndex, int intCount) where T : struct
        {
            for (int i = intIndex; i < intIndex + intCount; i++)
            {
                objStream.Write(ref arrValues[i]);
            }
        }

        /// <summary>Writes the string in the encoding, followed by a null character of the encoding.</summary>
        public static void Write(this Stream objStream, string strValue, Encoding objEncoding)
        {
            objStream.Write(strValue, objEncoding, true);
        }

        /// <summary>Writes the string in the encoding, with a null character of the encoding after it when asked; no byte order mark.</summary>
        public static void Write(this Stream objStream, string strValue, Encoding objEncoding, bool bNullTerminated)
        {
            byte[] arrBuffer = objEncoding.GetBytes(strValue ?? string.Empty);
            objStream.Write(arrBuffer, 0, arrBuffer.Length);
            if (bNullTerminated)
            {
                objStream.Write(new byte[EncodingUtility.GetNullCharWidthInBytes(objEncoding)], 0, EncodingUtility.GetNullCharWidthInBytes(objEncoding));
            }
        }

        #endregion

        #region Native form

        /// <summary>The size of the native form: primitives by their memory size (a char is two bytes), structures by their marshalled size.</summary>
        private static int SizeOf<T>() where T : struct
        {
            Type objType = typeof(T);
            if (objType.IsEnum)
            {
                objType = Enum.GetUnderlyingType(objType);
            }
            if (objType == typeof(char))
            {
                return sizeof(char);
            }
            if (objType == typeof(bool))
            {
                return sizeof(bool);
            }
            return Marshal.SizeOf(objType);
        }

        private static byte[] ToBytes<T>(ref T objValue) where T : struct
        {
            Type objType = typeof(T);
            if (objType.IsEnum)
            {
                objType = Enum.GetUnderlyingType(objType);
            }
            object objBoxed = objType == typeof(T) ? (object)objValue : Convert.ChangeType(objValue, objType, System.Globalization.CultureInfo.InvariantCulture);
            if (objType == typeof(char)) return BitConverter.GetBytes((char)objBoxed);
            if (objType == typeof(bool)) return BitConverter.GetBytes((bool)objBoxed);
            int intSize = Marshal.SizeOf(objType);
            byte[] arrBuffer = new byte[intSize];
            IntPtr pBuffer = Marshal.AllocHGlobal(intSize);
            try
            {
                Marshal.StructureToPtr(objBoxed, pBuffer, false);
                Marshal.Copy(pBuffer, arrBuffer, 0, intSize);
                Marshal.DestroyStructure(pBuffer, objType);
            }
            finally
            {
                Marshal.FreeHGlobal(pBuffer);
            }
            return arrBuffer;
        }

        private static T FromBytes<T>(byte[] arrBuffer) where T : struct
        {
            Type objType = typeof(T);
            Type objStorageType = objType.IsEnum ? Enum.GetUnderlyingType(objType) : objType;
            object objValue;
            if (objStorageType == typeof(char))
            {
                objValue = BitConverter.ToChar(arrBuffer, 0);
            }
            else if (objStorageType == typeof(bool))
            {
                objValue = BitConverter.ToBoolean(arrBuffer, 0);
            }
            else
            {
                GCHandle hPinned = GCHandle.Alloc(arrBuffer, GCHandleType.Pinned);
                try
                {
                    objValue = Marshal.PtrToStructure(hPinned.AddrOfPinnedObject(), objStorageType);
                }
                finally
                {
                    hPinned.Free();
                }
            }
            return objType.IsEnum ? (T)Enum.ToObject(objType, objValue) : (T)objValue;
        }

        #endregion
    }
}
