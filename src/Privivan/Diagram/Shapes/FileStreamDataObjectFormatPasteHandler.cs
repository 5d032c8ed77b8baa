/*
 * Turns dropped or pasted file streams into canvas content in two stages, leaving subclasses only
 * the three abstract per-file methods. CanPasteCore walks every format in Formats and every file
 * in that format's drop list, and reports true at the first file IsValidFile accepts. The sealed
 * TryGetData opens each accepted file's stream, lets the subclass convert it, and gathers the
 * results into an ObjectList. The sealed PasteData then hands each list item to the subclass
 * PasteData with its list index and its own settings copy, whose ZOrder rises by one per item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Privivan.Collections;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Shapes
{
    public abstract class FileStreamDataObjectFormatPasteHandler : CanvasDataObjectFormatPasteHandler
    {
        /// <summary>
        /// Called from both CanPasteCore and TryGetData, with intIndex set to the file's position
        /// in the drop list.
        /// </summary>
        protected abstract bool IsValidFile(ICustomDataObject objDataObject, DataObjectFormat objFormat, IFileStreamDrop objFile, int intIndex);
        /// <summary>
        /// The stream is disposed as soon as this returns, so an implementation must read what it
        /// needs before returning and must not keep the stream.
        /// </summary>
        protected abstract bool TryGetData(System.Windows.Forms.Control objControl, ICustomDataObject objDataObject, DataObjectFormat objFormat, IFileStreamDrop objFile, int intIndex, Stream objStream, out object objOutData);
        /// <summary>
        /// intIndex is the position in the list of converted results, not in the drop list. If the
        /// second of three files is rejected, the third file arrives here with index 1.
        /// </summary>
        protected abstract bool PasteData(CanvasDataObjectFormatPasteArgs e, int intIndex);

        public FileStreamDataObjectFormatPasteHandler(IList<DataObjectFormat> objFormats) : base(objFormats)
        {
        }

        /// <summary>
        /// Uses the shared DataObjectFormat.FileStreamFormats list as the accepted formats.
        /// </summary>
        public FileStreamDataObjectFormatPasteHandler() : this(DataObjectFormat.FileStreamFormats)
        {
        }

        protected override bool CanPasteCore(ICustomDataObject objDataObject)
        {
            for (int i = 0; i < Formats.Count; i++)
            {
                DataObjectFormat objFormat = Formats[i];
                if (CustomDataObjectUtility.TryGetFileStreamDrop(objDataObject, objFormat, out IList<IFileStreamDrop> objFiles))
                {
                    for (int j = 0; j < objFiles.Count; j++)
                    {
                        IFileStreamDrop objFile = objFiles[j];
                        if (IsValidFile(objDataObject, objFormat, objFile, j)) return true;
                    }
                }
            }
            return false;
        }

        protected sealed override bool TryGetData(System.Windows.Forms.Control objControl, ICustomDataObject objDataObject, DataObjectFormat objFormat, out object objOutData)
        {
            if (CustomDataObjectUtility.TryGetFileStreamDrop(objDataObject, objFormat, out IList<IFileStreamDrop> objFiles))
            {
                // The capacity is the file count, but rejected or unconverted files are skipped,
                // so the list can end up shorter.
                ObjectList objOutList = new ObjectList(objFiles.Count);
                for (int i = 0; i < objFiles.Count; i++)
                {
                    IFileStreamDrop objFile = objFiles[i];
                    if (IsValidFile(objDataObject, objFormat, objFile, i))
                    {
                        // The using block disposes each stream before the next file is opened,
                        // even when the conversion throws.
                        using (Stream objStream = objFile.GetStream())
                        {
                            if (TryGetData(objControl, objDataObject, objFormat, objFile, i, objStream, out object objOutData2)) objOutList.Add(objOutData2);
                        }
                    }
                }
                // An empty list is reported as failure, so PasteData never receives an empty
                // ObjectList from here.
                if (objOutList.Count > 0)
                {
                    objOutData = objOutList;
                    return true;
                }
            }
            objOutData = null;
            return false;
        }

        protected sealed override bool PasteData(CanvasDataObjectFormatPasteArgs e)
        {
            if (e.Data is ObjectList objList)
            {
                bool blnResult = false;
                for (int i = 0; i < objList.Count; i++)
                {
                    object objData = objList[i];
                    // Clone the settings so that we can correctly modify the ZOrder.
                    DataObjectFormatPasteSettings objSettings = e.Settings.Clone();
                    // Negative ZOrder values are clamped to 0 before adding the index. A ZOrder of
                    // -1 with three items gives 0, 1 and 2; a ZOrder of 4 gives 4, 5 and 6.
                    objSettings.ZOrder = Math.Max(e.Settings.ZOrder, 0) + i;
                    using (CanvasDataObjectFormatPasteArgs args = new CanvasDataObjectFormatPasteArgs(e.DataObject, objSettings, e.Format, objData, e.PageView, e.DropTarget))
                    {
                        // The |= operator does not short-circuit, so every item is pasted even
                        // after one succeeds. The result is true if any item succeeded.
                        blnResult |= PasteData(args, i);
                    }
                }
                return blnResult;
            }
            return false;
        }
    }
}
