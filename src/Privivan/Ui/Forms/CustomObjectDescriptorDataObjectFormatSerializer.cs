/*
 * Provides the Object Descriptor format from a callback instead of from the stored data. Every
 * descriptor lookup calls the callback given to the constructor, both when writing a stream and
 * when InitializeTryGetData prepares the data. A null callback means no descriptor is ever
 * available.
 */
using System;

namespace Privivan.Ui.Forms
{
    public sealed class CustomObjectDescriptorDataObjectFormatSerializer : ObjectDescriptorDataObjectFormatSerializer
    {
        private readonly CustomObjectDescriptorDataObjectFormatCallback m_objCallback;

        public CustomObjectDescriptorDataObjectFormatSerializer(CustomObjectDescriptorDataObjectFormatCallback objCallback)
        {
            m_objCallback = objCallback;
        }

        /// <summary>
        /// In COM write mode any data is accepted, because the descriptor that gets written comes
        /// from the callback and not from objData; other modes keep the base type check.
        /// </summary>
        public override bool IsSupportedData(string strFormat, object objData, EDataObjectFormatSerializerMode intMode)
        {
            if (intMode == EDataObjectFormatSerializerMode.WriteComData)
                return true;
            return base.IsSupportedData(strFormat, objData, intMode);
        }

        protected override bool TryGetObjectDescriptor(DataObjectFormatSerializerStreamWriteArgs e, out ObjectDescriptor objOutObjectDescriptor)
        {
            if (TryGetObjectDescriptorInternal(out objOutObjectDescriptor))
                return true;
            objOutObjectDescriptor = null;
            return false;
        }

        private bool TryGetObjectDescriptorInternal(out ObjectDescriptor objOutObjectDescriptor)
        {
            if (m_objCallback != null)
                return m_objCallback(out objOutObjectDescriptor);
            objOutObjectDescriptor = null;
            return false;
        }

        /// <summary>
        /// Replaces the caller's data with the callback's descriptor so later reads see that
        /// object, and throws when the callback is null or returns false.
        /// </summary>
        public override void InitializeTryGetData(CustomDataObject objDataObject, DataStore objStore, string strFormat, int intIndex, ref object objInOutData)
        {
            if (TryGetObjectDescriptorInternal(out ObjectDescriptor objObjectDescriptor))
            {
                objInOutData = objObjectDescriptor;
                return;
            }
            throw new InvalidOperationException("Unable to get the 'ObjectDescriptor!");
        }
    }
}
