/*
 * Data store wrapping a Windows Forms data object that lives in this process. It forwards presence
 * checks, reads and writes to that object with automatic conversion turned off. GetFormats builds
 * COM format descriptors from the wrapped object's format names, so callers get the same shape as
 * from a remote store. After disposal the wrapped reference is cleared, and presence, read and
 * write calls report false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using IDataObject = System.Windows.Forms.IDataObject;

namespace Privivan.Ui.Forms
{
	public sealed class OtherLocalDataStore : DataStore
	{
		private IDataObject m_objDataObject;

		public OtherLocalDataStore(IDataObject objDataObject, ECustomDataObjectSource intSource) : base(intSource)
		{
			m_objDataObject = objDataObject;
		}

		private IDataObject DataObject
		{
			get { return m_objDataObject; }
		}

		public override bool IsLocal
		{
			get { return true; }
		}

		/// <summary>
		/// The medium is chosen from the format name: Bitmap maps to GDI, enhanced metafile to
		/// ENHMF, metafile picture to MFPICT, and anything else to HGLOBAL. An empty name leaves a
		/// default slot at its index, so positions match the source array.
		/// </summary>
		public override IList<FORMATETC> GetFormats(CustomDataObject objDataObject, ECustomDataObjectScope intAnyScope)
		{
			string[] rgFormats = DataObject.GetFormats(false);
			if (rgFormats != null && rgFormats.Length > 0)
			{
				FORMATETC[] rgFormatEtc = new FORMATETC[rgFormats.Length];
				for (int i = 0; i < rgFormats.Length; i++)
				{
					string strFormat = rgFormats[i];
					if (!string.IsNullOrEmpty(strFormat))
					{
						TYMED intTymed = TYMED.TYMED_HGLOBAL;
						if (DataObjectFormatSerializer.IsFormatEqual(strFormat, DataFormats.Bitmap))
							intTymed = TYMED.TYMED_GDI;
						else if (DataObjectFormatSerializer.IsFormatEqual(strFormat, DataFormats.EnhancedMetafile))
							intTymed = TYMED.TYMED_ENHMF;
						else if (DataObjectFormatSerializer.IsFormatEqual(strFormat, DataFormats.MetafilePict))
							intTymed = TYMED.TYMED_MFPICT;

						FORMATETC objFormatEtc = new FORMATETC
						{
							cfFormat = (short)DataFormats.GetFormat(strFormat).Id,
							dwAspect = DVASPECT.DVASPECT_CONTENT,
							lindex = -1,
							tymed = intTymed,
							ptd = IntPtr.Zero,
						};

						rgFormatEtc[i] = objFormatEtc;
					}
				}

				return rgFormatEtc;
			}

			return new FORMATETC[] {};
		}

		public override bool GetDataPresent(CustomDataObject objDataObject, string strFormat, int intIndex, ECustomDataObjectScope intAnyScope, TYMED intAnyMediumStorage)
		{
			return m_objDataObject != null && m_objDataObject.GetDataPresent(strFormat, false);
		}

		public override bool TryGetData(CustomDataObject objDataObject, string strFormat, int intIndex, DataObjectFormatSerializer objSerializer, ECustomDataObjectScope intAnyScope, out object objOutData)
		{
			if (m_objDataObject != null)
			{
				// A null result counts as absent, so a format stored with a null value is reported
				// as missing.
				objOutData = m_objDataObject.GetData(strFormat, false);
				return objOutData != null;
			}
			objOutData = null;
			return false;
		}

		public override bool SetData(CustomDataObject objDataObject, string strFormat, int intFormatId, object objData, DataObjectFormatSerializer objSerializer, bool bShouldDispose, ECustomDataObjectScope intScope)
		{
			if (m_objDataObject != null)
			{
				m_objDataObject.SetData(strFormat, false, objData);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only the reference is dropped; the wrapped object itself is not disposed here.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objDataObject = null;
				}
			}
			base.Dispose(bIsDisposing: bIsDisposing);
		}
	}
}
