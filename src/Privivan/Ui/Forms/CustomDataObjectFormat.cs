
namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Custom Stream Format.
    /// </summary>
    public sealed class CustomDataObjectFormat : DataObjectFormat
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomDataObjectFormat"/> class.
        /// </summary>
        public CustomDataObjectFormat(string strFormat, CustomStreamDataObjectFormatSerializeCallback objSerializeCallback, CustomStreamDataObjectFormatDeserializeCallback objDeserializeCallback)
        {
            // The name is used as given, and the paired callbacks do all saving and loading for
            // this format.
            this.FormatName = strFormat;
            this.Serializer = new CustomStreamDataObjectFormatSerializer(objSerializeCallback, objDeserializeCallback);
        }
    }
}
