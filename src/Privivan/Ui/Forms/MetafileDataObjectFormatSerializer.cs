/*
 * Converts Metafile objects to and from data-object content for the enhanced metafile and Windows
 * metafile formats. Reading takes either a native handle from a storage medium (an enhanced
 * metafile handle, or an HGLOBAL holding a METAFILEPICT) or a stream. Writing produces a new GDI
 * handle for the medium, or saves into a stream. Every write path first goes through the
 * overridable TryGetMetafileFromData, which fills a MetafileDataObjectFormatArgs whose disposal
 * frees the metafile unless ShouldDispose is cleared. Formats or medium types this class does not
 * handle natively fall back to the base serializer.
 */
using Privivan.Drawing;
using Privivan.Io;
using Privivan.Windows.Win32;
using NativeMethods = Privivan.Windows.Win32.NativeMethods;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public class MetafileDataObjectFormatSerializer : DataObjectFormatSerializer
    {
        #region Constructors

        public MetafileDataObjectFormatSerializer()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the two metafile formats get a descriptor; any other format throws, so callers must
        /// restrict themselves to SupportedFormats.
        /// </summary>
        public override DataObjectFormatDescriptor GetFormatDescriptor(string strFormat, CultureInfo objCulture)
        {
            if (IsFormatEqual(strFormat, DataFormats.EnhancedMetafile))
                return new DataObjectFormatDescriptor { DisplayName = "Picture (Enhanced Metafile)", ResultName = "Enhanced Metafile" };
            if (IsFormatEqual(strFormat, DataFormats.MetafilePict))
                return new DataObjectFormatDescriptor { DisplayName = "Picture (Windows Metafile)", ResultName = "Windows Metafile" };
            throw new ArgumentOutOfRangeException(nameof(strFormat));
        }

        /// <summary>
        /// Gives the file extension used when the data is offered as an automatic virtual file: emf
        /// for the enhanced format and wmf for the Windows format. Any other format reports none.
        /// </summary>
        public sealed override bool TryGetAutoVirtualFileExtension(string strFormat, out string strOutFileExtension)
        {
            if (IsFormatEqual(strFormat, DataFormats.EnhancedMetafile))
            {
                strOutFileExtension = "emf";
                return true;
            }
            if (IsFormatEqual(strFormat, DataFormats.MetafilePict))
            {
                strOutFileExtension = "wmf";
                return true;
            }
            strOutFileExtension = null;
            return false;
        }

        /// <summary>
        /// Both formats offer the same memory, file and stream media for automatic virtual files;
        /// other formats throw.
        /// </summary>
        public override TYMED GetAutoVirtualSupportedMediumTypes(LocalDataStore objStore, string strFormat)
        {
            if (IsFormatEqual(strFormat, DataFormats.EnhancedMetafile))
                return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
            if (IsFormatEqual(strFormat, DataFormats.MetafilePict))
                return TYMED.TYMED_HGLOBAL | TYMED.TYMED_FILE | TYMED.TYMED_ISTREAM;
            throw new ArgumentOutOfRangeException(nameof(strFormat));
        }

        #endregion

        #region Properties

        public override string[] SupportedFormats => MetafileFormats;

        #endregion

        #region Methods

        /// <summary>
        /// Acceptance depends only on the object being a Metafile; the format and mode are ignored,
        /// so a Metafile is accepted for either metafile format.
        /// </summary>
        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            return objData is Metafile;
        }

        /// <summary>
        /// Native transfer uses the GDI handle medium that matches each format, and these are the
        /// types checked when reading and writing the storage medium below.
        /// </summary>
        public override TYMED GetSupportedMediumTypes(DataStore objStore, string strFormat, int intIndex, EDataObjectFormatSerializerMode intMode)
        {
            if (IsFormatEqual(strFormat, DataFormats.EnhancedMetafile))
                return TYMED.TYMED_ENHMF;
            if (IsFormatEqual(strFormat, DataFormats.MetafilePict))
                return TYMED.TYMED_MFPICT;
            throw new ArgumentOutOfRangeException(nameof(strFormat));
        }

        /// <summary>
        /// Handles only the matching native medium, enhanced handle for the enhanced format and
        /// METAFILEPICT for the Windows format. A failed conversion, a mismatched medium or another
        /// format all end in the base read.
        /// </summary>
        public sealed override bool TryReadDataFromStorageMedium(CustomDataObject objDataObject, DataStore objDataStore, in STGMEDIUM objInStorageMedium, string strFormat, int intIndex, out object objOutData)
        {
            objOutData = null;
            if (IsFormatEqual(strFormat, DataFormats.EnhancedMetafile))
            {
                if (objInStorageMedium.tymed == TYMED.TYMED_ENHMF)
                {
                    {
                        if (TryGetEnhancedMetafileFromStorageMedium(in objInStorageMedium, strFormat, out Metafile objResult))
                        {
                            objOutData = objResult;
                            return true;
                        }
                    }
                }
            }
            else
            {
                if (IsFormatEqual(strFormat, DataFormats.MetafilePict))
                    if (objInStorageMedium.tymed == TYMED.TYMED_MFPICT)
                    {
                        {
                            if (TryGetMetafilePictFromStorageMedium(in objInStorageMedium, strFormat, out Metafile objResult))
                            {
                                objOutData = objResult;
                                return true;
                            }
                        }
                    }
            }
            return base.TryReadDataFromStorageMedium(objDataObject, objDataStore, in objInStorageMedium, strFormat, intIndex, out objOutData);
        }

        /// <summary>
        /// Both formats load through the same image loader, and success means a non-null result.
        /// Other formats return false directly instead of calling the base.
        /// </summary>
        public sealed override bool TryReadDataFromStream(DataObjectFormatSerializerStreamReadArgs e)
        {
            if (IsFormatEqual(e.Format, DataFormats.EnhancedMetafile))
            {
                {
                    {
                        e.Data = ImageUtility.FromStream(e.Stream);
                        return e.Data != null;
                    }
                }
            }
            if (IsFormatEqual(e.Format, DataFormats.MetafilePict))
            {
                {
                    {
                        e.Data = ImageUtility.FromStream(e.Stream);
                        return e.Data != null;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the caller's data with a metafile produced by TryGetMetafileFromData. Clearing
        /// ShouldDispose before the using block ends hands ownership of that metafile to the
        /// caller, so disposing the args does not free it.
        /// </summary>
        public sealed override void InitializeTryGetData(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex, ref object objInOutData)
        {
            using (MetafileDataObjectFormatArgs e = new MetafileDataObjectFormatArgs(objDataObject, objStore, strFormat, objInOutData))
            {
                if (TryGetMetafileFromData(e))
                {
                    objInOutData = e.Metafile;
                    e.ShouldDispose = false;
                    return;
                }
                throw new InvalidOperationException("Unable to get the metafile!");
            }
        }

        /// <summary>
        /// The Metafile built here does not delete the handle it wraps, and it is cloned before it
        /// is disposed. The result is therefore independent of the medium, whose handle stays owned
        /// by the medium. Any exception becomes a false return with a null result.
        /// </summary>
        public static bool TryGetEnhancedMetafileFromStorageMedium(in STGMEDIUM objInStorageMedium, string strFormat, out Metafile objOutEnhancedMetafile)
        {
            objOutEnhancedMetafile = null;
            try
            {
                using (Metafile objMetafile = new Metafile(objInStorageMedium.unionmember, false))
                {
                    objOutEnhancedMetafile = MetafileUtility.Clone(objMetafile);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the METAFILEPICT structure out of the HGLOBAL and builds a Metafile from it. Any
        /// exception becomes a false return with a null result.
        /// </summary>
        public static bool TryGetMetafilePictFromStorageMedium(in STGMEDIUM objInStorageMedium, string strFormat, out Metafile objOutWindowsMetafile)
        {
            objOutWindowsMetafile = null;
            try
            {
                NativeMethods.METAFILEPICT objMetafilePict = NativeMethods.HGLOBALToStructure<NativeMethods.METAFILEPICT>(objInStorageMedium.unionmember);
                objOutWindowsMetafile = MetafileUtility.FromMETAFILEPICT(ref objMetafilePict);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Native writes put a new GDI handle into the storage medium. Each branch returns false
        /// itself when its format and medium match but no handle can be produced. Only other
        /// formats or medium types reach the base write.
        /// </summary>
        public sealed override bool TryWriteDataToStorageMedium(CustomDataObject objDataObject, DataStore objStore, in FORMATETC objInFormatEtc, ref STGMEDIUM objInOutStorageMedium, string strFormat, object objData, bool bAllocateNew)
        {
            if (IsFormatEqual(strFormat, DataFormats.EnhancedMetafile))
            {

                if (objInFormatEtc.tymed == TYMED.TYMED_ENHMF)
                {
                    using (MetafileDataObjectFormatArgs objArgs = new MetafileDataObjectFormatArgs(objDataObject, objStore, strFormat, objData))
                    {
                        if (TryGetMetafileFromData(objArgs))
                        {
                            // A copy is taken because GetHenhmetafile leaves the Metafile it is
                            // called on unusable. That keeps the args' metafile intact. The
                            // returned handle goes to the medium and the copy is disposed by the
                            // using block.
                            using (Metafile objCopyOfSourceMetafile = MetafileUtility.Clone(objArgs.Metafile))
                            {
                                IntPtr objHEnhMetafile = objCopyOfSourceMetafile.GetHenhmetafile();
                                try
                                {
                                    // A zero handle is not placed in the medium; control falls
                                    // through to the false return after the using blocks.
                                    if (objHEnhMetafile != IntPtr.Zero)
                                    {
                                        objInOutStorageMedium.tymed = TYMED.TYMED_ENHMF;
                                        objInOutStorageMedium.unionmember = objHEnhMetafile;
                                        return true;
                                    }
                                }
                                catch (Exception e)
                                {
                                    // If storing the handle throws, the handle is deleted here,
                                    // because the medium never received it and nothing else would
                                    // free it.
                                    if (objHEnhMetafile != IntPtr.Zero)
                                    {
                                        NativeMethods.DeleteEnhMetaFile(objHEnhMetafile);
                                        objHEnhMetafile = IntPtr.Zero;
                                    }
                                    throw ExceptionUtility.PreserveStackTrace(e);
                                }
                            }
                        }
                    }
                    // The enhanced format with a handle medium ends here on failure and does not
                    // try the base write.
                    return false;
                }
            }
            else
            {
                if (IsFormatEqual(strFormat, DataFormats.MetafilePict))
                    if (objInFormatEtc.tymed == TYMED.TYMED_MFPICT)
                    {
                        using (MetafileDataObjectFormatArgs objArgs = new MetafileDataObjectFormatArgs(objDataObject, objStore, strFormat, objData))
                        {
                            if (TryGetMetafileFromData(objArgs))
                            {
                                Metafile objMetafile = objArgs.Metafile;
                                // Holds the metafile's monitor while its size, resolution and
                                // handle are read, which keeps out other code that locks the same
                                // instance.
                                lock (objMetafile)
                                {
                                    Size objMetafileSize = objMetafile.Size;
                                    IntPtr objHMetafile = MetafileUtility.GetHMetafile(objMetafile);
                                    try
                                    {
                                        // Each extent is the pixel size times 2540 divided by the
                                        // DPI. For example, 960 pixels wide at 96 DPI gives 960 ×
                                        // 2540 / 96 = 25400, which is 254 mm.
                                        if (objHMetafile != IntPtr.Zero)
                                        {
                                            // MM_ANISOTROPIC lets the receiver scale freely; the
                                            // extents carry the metafile Size, in hundredths of a
                                            // millimetre, as the suggested dimensions.
                                            IntPtr objWindowsMetafile = NativeMethods.StructureToHGlobal(new NativeMethods.METAFILEPICT
                                            {
                                                hMF = objHMetafile,
                                                mm = NativeMethods.MM.MM_ANISOTROPIC,
                                                xExt = (int)Math.Round(objMetafileSize.Width * 2540.0 / objMetafile.HorizontalResolution),
                                                yExt = (int)Math.Round(objMetafileSize.Height * 2540.0 / objMetafile.VerticalResolution)
                                            }, false, 0);
                                            // The HGLOBAL holding the METAFILEPICT, and through it
                                            // the metafile handle, now belongs to the medium.
                                            objInOutStorageMedium.tymed = TYMED.TYMED_MFPICT;
                                            objInOutStorageMedium.unionmember = objWindowsMetafile;
                                            return true;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // On failure the metafile handle is deleted, because the
                                        // METAFILEPICT that would have carried it to the medium
                                        // was not delivered.
                                        if (objHMetafile != IntPtr.Zero)
                                        {
                                            NativeMethods.DeleteMetaFile(objHMetafile);
                                            objHMetafile = IntPtr.Zero;
                                        }
                                        throw ExceptionUtility.PreserveStackTrace(e);
                                    }
                                }
                            }
                        }
                        return false;
                    }
            }
            return base.TryWriteDataToStorageMedium(objDataObject, objStore, in objInFormatEtc, ref objInOutStorageMedium, strFormat, objData, bAllocateNew);
        }

        /// <summary>
        /// Overridable hook that turns the stored data into the metafile to write. By default it
        /// accepts only a Metafile and stores a clone in the args. Setting ShouldDispose makes
        /// disposing the args free that clone, so the caller's original object is never handed out
        /// or freed.
        /// </summary>
        public virtual bool TryGetMetafileFromData(MetafileDataObjectFormatArgs e)
        {
            if (e.Data is Metafile objMetafile)
            {
                e.Metafile = MetafileUtility.Clone(objMetafile);
                e.ShouldDispose = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stream writes save the metafile in the record type of the requested format. The args are
        /// disposed on every path, which frees the metafile whenever ShouldDispose is still set.
        /// </summary>
        public sealed override bool TryWriteDataToStream(DataObjectFormatSerializerStreamWriteArgs e)
        {
            using (MetafileDataObjectFormatArgs objArgs = new MetafileDataObjectFormatArgs(e.DataObject, e.Store, e.Format, e.Data))
            {
                if (TryGetMetafileFromData(objArgs))
                {
                    Metafile objMetafile = objArgs.Metafile;
                    {
                        // A format other than the two metafile formats writes nothing and falls
                        // through to return false.
                        if (IsFormatEqual(e.Format, DataFormats.EnhancedMetafile))
                        {
                            return MetafileUtility.Save(objMetafile, e.Stream, EMetafileType.EnhMetafile);
                        }
                        if (IsFormatEqual(e.Format, DataFormats.MetafilePict))
                        {
                            return MetafileUtility.Save(objMetafile, e.Stream, EMetafileType.MetafilePict);
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Shared instance with no per-instance state.
        /// </summary>
        public static readonly MetafileDataObjectFormatSerializer Default = new MetafileDataObjectFormatSerializer();

        /// <summary>
        /// The same array instance is returned by SupportedFormats, in enhanced-then-Windows order.
        /// </summary>
        public static readonly string[] MetafileFormats = new string[]
        {
            DataFormats.EnhancedMetafile,
            DataFormats.MetafilePict
        };

        #endregion
    }
}
