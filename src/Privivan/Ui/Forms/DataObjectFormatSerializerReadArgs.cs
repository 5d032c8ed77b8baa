/*
 * Read arguments for a serializer that add the item index passed at construction; the constructor
 * always replaces the -1 field default.
 */
using System;

namespace Privivan.Ui.Forms
{
    public abstract class DataObjectFormatSerializerReadArgs : DataObjectFormatReadArgs
    {
        private int m_intIndex = -1;

        protected DataObjectFormatSerializerReadArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex) : base(objDataObject, objStore, strFormat)
        {
            m_intIndex = intIndex;
        }

        public int Index => m_intIndex;
    }
}
