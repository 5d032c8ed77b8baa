/*
 * Write arguments for a serializer that add the item index and the AllocateNew flag passed at
 * construction to the base write arguments; both are read-only afterwards.
 */
namespace Privivan.Ui.Forms
{
    public abstract class DataObjectFormatSerializerWriteArgs : DataObjectFormatWriteArgs
    {
        private bool m_bAllocateNew;
        private int m_intIndex = -1;

        protected DataObjectFormatSerializerWriteArgs(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex, object objData, bool bAllocateNew) : base(objDataObject, objStore, strFormat, objData)
        {
            m_intIndex = intIndex;
            m_bAllocateNew = bAllocateNew;
        }

        public int Index => m_intIndex;

        public bool AllocateNew => m_bAllocateNew;
    }
}
