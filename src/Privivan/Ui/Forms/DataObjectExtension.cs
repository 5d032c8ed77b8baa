/*
 * Extension storing a bitmap on a data object under the Bitmap format, without auto-conversion.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
	public static class DataObjectExtension
	{
		public static void SetBitmap(this IDataObject objDataObject, Bitmap objBitmap)
		{
			objDataObject.SetData(DataFormats.Bitmap, autoConvert: false, data: objBitmap);
		}
	}
}
