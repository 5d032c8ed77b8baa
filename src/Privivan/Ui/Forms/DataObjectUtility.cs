/*
 * Extension helpers that ask a Windows Forms IDataObject three things: whether it came from a
 * given control, whether it offers any format at all, and whether it offers one of the three
 * formats in ImageFormats.
 */
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Io;
using System.Drawing;

namespace Privivan.Ui.Forms
{
    public static class DataObjectUtility
    {
        public static readonly string[] ImageFormats = new string[]
        {
            DataFormats.Bitmap,
            DataFormats.EnhancedMetafile,
            DataFormats.MetafilePict
        };



        /// <summary>
        /// Any object that is not a CustomDataObject, null included, yields false.
        /// </summary>
        public static bool IsOwnerControl(this IDataObject objDataObject, Control objOwnerControl)
        {
            CustomDataObject objCustomDataObject = objDataObject as CustomDataObject;
            if (objCustomDataObject != null)
            {
                return CustomDataObjectUtility.IsOwnerControl(objCustomDataObject, objOwnerControl);
            }
            return false;
        }

        public static object ContainsData(this IDataObject objDataObject)
        {
            string[] arrFormats = objDataObject.GetFormats();
            // True when GetFormats reports at least one format; a null array counts as empty.
            return arrFormats != null && arrFormats.Length > 0;
        }


        /// <summary>
        /// Returns at the first image format that GetDataPresent reports.
        /// </summary>
        public static bool ContainsImage(this IDataObject objDataObject)
        {
            string[] arrImageFormats = ImageFormats;
            if (arrImageFormats != null)
            {
                for (int i = 0; i < arrImageFormats.Length; i++)
                {
                    string strImageFormat = arrImageFormats[i];
                    if (objDataObject.GetDataPresent(strImageFormat) == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
