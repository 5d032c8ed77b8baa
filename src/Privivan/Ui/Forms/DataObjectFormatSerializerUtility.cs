/*
 * Helpers that read clipboard or drag-and-drop data from a COM IDataObject and pick serializers
 * for format names. GetRemoteFormats lists the remote FORMATETC entries, which are turned into
 * format names or searched for one format's medium flags. TryGetDataRemote intersects those flags
 * with what a serializer accepts and tries each medium type in AllowedMediumTypes order until the
 * serializer reads data. The serializer lists are searched first-match-first, and anything the
 * standard list doesn't claim falls back to the serializable serializer.
 */
using Privivan.Collections;
using Privivan.Windows.Win32;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public static class DataObjectFormatSerializerUtility
	{
		private const int DV_E_FORMATETC = unchecked((int)0x80040064);
		private const int CLIPBRD_E_CANT_OPEN = unchecked((int)0x800401D0);

		/// <summary>
		/// Fixes the order in which medium types are tried, so richer image media such as enhanced
		/// metafiles come before HGLOBAL, streams, storages and files.
		/// </summary>
		public static readonly TYMED[] AllowedMediumTypes = new TYMED[]
		{
			TYMED.TYMED_ENHMF, TYMED.TYMED_MFPICT, TYMED.TYMED_GDI, TYMED.TYMED_HGLOBAL,
			TYMED.TYMED_ISTREAM, TYMED.TYMED_ISTORAGE, TYMED.TYMED_FILE
		};
		private static readonly DataObjectFormatSerializer[] ImageSerializers = new DataObjectFormatSerializer[] { MetafileDataObjectFormatSerializer.Default };
		private static readonly DataObjectFormatSerializer[] StandardSerializers = new DataObjectFormatSerializer[]
		{
			TextDataObjectFormatSerializer.Default,
			BitmapDataObjectFormatSerializer.Default,
			MetafileDataObjectFormatSerializer.Default
		};
        /// <summary>
        /// Yields each allowed type whose bit is fully set in the mask, in array order rather than
        /// numeric order: a mask of TYMED_HGLOBAL|TYMED_ISTREAM (1|4) yields HGLOBAL, then ISTREAM,
        /// and TYMED_NULL yields nothing.
        /// </summary>
        public static IEnumerable<TYMED> GetSupportedMediumTypesEnumerator(TYMED intSupportedMediumTypes)
        {
            TYMED[] arrAllowedMediumTypes = AllowedMediumTypes;
            if (arrAllowedMediumTypes != null)
            {
                for (int i = 0; i < arrAllowedMediumTypes.Length; i++)
                {
                    TYMED intMediumType = arrAllowedMediumTypes[i];
                    if ((intSupportedMediumTypes & intMediumType) == intMediumType)
                    {
                        yield return intMediumType;
                    }
                }
            }
        }
        /// <summary>
        /// Returns an empty list, not null, when the remote object refuses to enumerate, because
        /// the EnumFormatEtc failure is swallowed.
        /// </summary>
        public static IList<FORMATETC> GetRemoteFormats(System.Runtime.InteropServices.ComTypes.IDataObject objComDataObject)
        {
			List<FORMATETC> objFormats = new List<FORMATETC>();
			IEnumFORMATETC objFormatEnum = null;
			try
			{
                objFormatEnum = objComDataObject.EnumFormatEtc(DATADIR.DATADIR_GET);
			}
			catch
			{
			}
            if (objFormatEnum != null)
            {
				try
				{
					objFormatEnum.Reset();
					FORMATETC[] arrFormats = new FORMATETC[1];
					// Starts at 1 only so the loop body runs once.
					int[] arrFetched = new int[] { 1 };

					while (arrFetched[0] > 0)
					{
						// Cleared before each call so that a failed call cannot leave the previous
						// count and re-add the old entry.
						arrFetched[0] = 0;
						int intResult = NativeMethods.S_FALSE;
						try
						{
							intResult = objFormatEnum.Next(1, arrFormats, arrFetched);
						}
						catch
						{
							break;
						}
						if (intResult == NativeMethods.S_OK)
						{
							int intFetched = arrFetched[0];
							if (intFetched > 0)
							{
								for (int i = 0; i < intFetched; i++)
								{
									objFormats.Add(arrFormats[i]);
								}
							}
						}
						else if (intResult == NativeMethods.S_FALSE)
						{
							break;
						}
						else
						{
							break;
						}
					}
				}
				finally
				{
					// Releases the enumerator's runtime callable wrapper even if adding to the
					// list throws.
					if (Marshal.IsComObject(objFormatEnum))
					{
						Marshal.ReleaseComObject(objFormatEnum);
					}
					objFormatEnum = null;
				}
            }
			return objFormats;
        }
        /// <summary>
        /// The FORMATETC entries are handed to NativeMethods.FreeFORMATETC after their names are
        /// read, even if reading throws.
        /// </summary>
        public static IList<string> GetRemoteFormatStrings(System.Runtime.InteropServices.ComTypes.IDataObject objComDataObject)
        {
			LookupTable<string> objStrings = new LookupTable<string>(DataObjectFormatSerializer.DefaultFormatComparer);
            IList<FORMATETC> objFormats = GetRemoteFormats(objComDataObject);
            try
            {
                return GetRemoteFormatStrings(objFormats);
            }
            finally
            {
                if (objFormats != null)
                {
                    NativeMethods.FreeFORMATETC(objFormats);
                }
            }
        }
        /// <summary>
        /// Keeps the first occurrence of each name in remote order, with duplicates judged by
        /// DefaultFormatComparer, and skips empty names.
        /// </summary>
        public static IList<string> GetRemoteFormatStrings(IList<FORMATETC> objComFormats)
        {
            LookupTable<string> objStrings = new LookupTable<string>(DataObjectFormatSerializer.DefaultFormatComparer);
            StringList objOutList = new StringList(objComFormats.Count);
            for (int i = 0; i < objComFormats.Count; i++)
            {
                string strName = DataFormats.GetFormat(objComFormats[i].cfFormat).Name;
                if (!string.IsNullOrEmpty(strName) && objStrings.TryAdd(strName))
                {
                    objOutList.Add(strName);
                }
            }
            return objOutList;
        }
		
        /// <summary>
        /// Uses the first remote entry whose clipboard id matches, so only its tymed flags count if
        /// a format is listed more than once.
        /// </summary>
        public static bool TryGetRemoteSupportedMediumTypes(System.Runtime.InteropServices.ComTypes.IDataObject objComDataObject, string strFormat, out TYMED intOutSupportedMediumTypes)
        {
            short intFormatId = (short)DataFormats.GetFormat(strFormat).Id;
            IList<FORMATETC> objFormats = GetRemoteFormats(objComDataObject);
            try
            {
                for (int i = 0; i < objFormats.Count; i++)
                {
                    FORMATETC objFormat = objFormats[i];
                    string strName = DataFormats.GetFormat(objFormat.cfFormat).Name;
                    if (objFormat.cfFormat == intFormatId)
                    {
                        intOutSupportedMediumTypes = objFormat.tymed;
                        return true;
                    }
                }
                intOutSupportedMediumTypes = TYMED.TYMED_NULL;
            }
            finally
            {
                if (objFormats != null)
                {
                    NativeMethods.FreeFORMATETC(objFormats);
                }
            }
            return false;
        }

        /// <summary>
        /// Example: serializer flags TYMED_HGLOBAL|TYMED_ISTREAM and remote flags
        /// TYMED_ISTREAM|TYMED_HGLOBAL|TYMED_FILE give HGLOBAL|ISTREAM, so HGLOBAL is tried first
        /// and ISTREAM only if that fetch or read fails. False is returned if the format isn't
        /// listed, no flags overlap, or every medium fails.
        /// </summary>
        public static bool TryGetDataRemote(CustomDataObject objDataObject, DataStore objStore, DataObjectFormatSerializer objSerializer, System.Runtime.InteropServices.ComTypes.IDataObject objComDataObject, string strFormat, DVASPECT intAspect, int intIndex, out object objOutData)
        {
            objOutData = null;
            TYMED intMediumTypes = objSerializer.GetSupportedMediumTypes(objStore, strFormat, intIndex, EDataObjectFormatSerializerMode.ReadComData);
            if (TryGetRemoteSupportedMediumTypes(objComDataObject, strFormat, out TYMED intRemoteMediumTypes))
            {
                TYMED intAllowedMediumTypes = intMediumTypes & intRemoteMediumTypes;
                if (intAllowedMediumTypes == TYMED.TYMED_NULL)
                {
                    return false;
                }
                int intFormatId = DataFormats.GetFormat(strFormat).Id;
                foreach(TYMED intMediumType in GetSupportedMediumTypesEnumerator(intAllowedMediumTypes))
                {
                    STGMEDIUM objStorageMedium;
                    if (TryGetStorageMediumRemoteInternal(objSerializer, objComDataObject, intFormatId, intAspect, intIndex, intMediumType, out objStorageMedium))
                    {
                        try
                        {
                            if (objSerializer.TryReadDataFromStorageMedium(objDataObject, objStore, in objStorageMedium, strFormat, intIndex, out objOutData))
                            {
                                objSerializer.InitializeTryGetData(objDataObject, objStore, strFormat, intIndex, ref objOutData);
                                return true;
                            }
                        }
                        finally
                        {
                            // The medium is released as soon as the read returns, so the data the
                            // serializer produces must not depend on the medium's memory, stream
                            // or storage.
                            NativeMethods.ReleaseStgMedium(ref objStorageMedium);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Asks for one specific medium type, using the index as lindex and a null target device.
        /// True is returned only when GetData hands back that same medium type with a non-null
        /// handle.
        /// </summary>
        private static bool TryGetStorageMediumRemoteInternal(DataObjectFormatSerializer objSerializer, System.Runtime.InteropServices.ComTypes.IDataObject objComDataObject, int intFormatId, DVASPECT intAspect, int intIndex, TYMED intStorageMediumType, out STGMEDIUM objOutStorageMedium)
        {
            objOutStorageMedium = default;
            FORMATETC objFormatEtc = new FORMATETC()
            {
                cfFormat = (short)intFormatId,
                dwAspect = intAspect,
                lindex = intIndex,
                tymed = intStorageMediumType,
                ptd = System.IntPtr.Zero
            };
            if (objComDataObject.QueryGetData(ref objFormatEtc) == NativeMethods.S_OK)
            {
                try
                {
                    objComDataObject.GetData(ref objFormatEtc, out objOutStorageMedium);
                    if (objOutStorageMedium.tymed == intStorageMediumType && objOutStorageMedium.unionmember != System.IntPtr.Zero)
                    {
                        return true;
                    }
                }
                catch (System.Runtime.InteropServices.COMException e)
                    when (e.ErrorCode == DV_E_FORMATETC || e.ErrorCode == CLIPBRD_E_CANT_OPEN)
                {
                }
                catch (System.Exception e)
                {
                    throw Privivan.ExceptionUtility.PreserveStackTrace(e);
                }
                // Reached on a mismatched or empty medium or on a swallowed error, and frees
                // whatever GetData may have filled in before returning false.
                NativeMethods.ReleaseStgMedium(ref objOutStorageMedium);
            }
            return false;
        }

        public static bool TryGetImageSerializer(string strFormat, out DataObjectFormatSerializer objOutSerializer)
            => TryGetFormatSerializer(ImageSerializers, strFormat, out objOutSerializer);

		/// <summary>
		/// The first serializer that accepts the format wins, so list order decides between
		/// serializers that claim the same format.
		/// </summary>
		public static bool TryGetFormatSerializer(this IList<DataObjectFormatSerializer> objSerializers, string strFormat, out DataObjectFormatSerializer objOutSerializer)
        {
			objOutSerializer = null;
			for (int i = 0; i < objSerializers.Count; i++)
			{
				DataObjectFormatSerializer objSerializer = objSerializers[i];
				if(objSerializer.IsSupportedFormat(strFormat))
				{
					objOutSerializer = objSerializer;
					return true;
				}
			}
			return false;
		}
        /// <summary>
        /// Never returns null, since unmatched formats fall back to
        /// SerializableDataObjectFormatSerializer.Default.
        /// </summary>
        public static DataObjectFormatSerializer GetStandardSerializer(string strFormat)
        {
            if(TryGetFormatSerializer(StandardSerializers, strFormat, out DataObjectFormatSerializer objSerializer))
            {
                return objSerializer;
            }
            return SerializableDataObjectFormatSerializer.Default;
        }
    }
}
