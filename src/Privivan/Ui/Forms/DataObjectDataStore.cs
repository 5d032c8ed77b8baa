/*
 * Serves clipboard or drag-and-drop data read from a Windows Forms DataObject held by the
 * RemoteDataStore base. Well-known formats listed in StandardDataFormats are fetched straight from
 * the DataObject and passed to the serializer. Every other format, and any standard one that ends
 * up null, goes through the base class lookup.
 */
using System;
using System.Windows.Forms;
using Privivan.Windows.Win32;
using System.Runtime.InteropServices.ComTypes;
using Privivan.Io;
using System.Drawing;
using Privivan.Windows;
using Privivan.Text;

namespace Privivan.Ui.Forms
{
    public sealed class DataObjectDataStore
        : RemoteDataStore
    {
        /// <summary>
        /// Membership is tested with DataObjectFormatSerializer.DefaultFormatComparer, not by
        /// ordinal equality.
        /// </summary>
        private static readonly string[] StandardDataFormats = new string[]
        {
            DataFormats.WaveAudio,
            DataFormats.Bitmap,
            DataFormats.FileDrop,
            DataFormats.Text,
            DataFormats.StringFormat,
            DataFormats.OemText,
            DataFormats.Rtf,
            DataFormats.Html,
            DataFormats.CommaSeparatedValue,
            DataFormats.Serializable
        };

        public DataObjectDataStore(DataObject objDataObject, ECustomDataObjectSource intSource)
            : base(objDataObject, intSource)
        {
        }

        private DataObject DataObject
        {
            get
            {
                return (DataObject)ComDataObject;
            }
        }



        /// <summary>
        /// GetData is called with autoConvert true. The fallback call passes Local | Remote scope,
        /// whatever intAnyScope was given.
        /// </summary>
        public override bool TryGetData(CustomDataObject objDataObject, string strFormat, int intIndex, DataObjectFormatSerializer objSerializer, ECustomDataObjectScope intAnyScope, out object objOutData)
        {
            if (StringUtility.Contains(StandardDataFormats, strFormat, DataObjectFormatSerializer.DefaultFormatComparer))
            {
                objOutData = DataObject.GetData(strFormat, true);
                // Runs before the null check, so the serializer can replace the fetched value. A
                // null result then drops through to the base lookup.
                objSerializer.InitializeTryGetData(objDataObject, this, strFormat, intIndex, ref objOutData);
                if (objOutData != null)
                {
                    return true;
                }
            }
            return base.TryGetData(objDataObject, strFormat, intIndex, objSerializer, ECustomDataObjectScope.Local | ECustomDataObjectScope.Remote, out objOutData);
        }



        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
            }
            base.Dispose(bIsDisposing);
        }
    }
}
