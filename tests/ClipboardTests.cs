using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
    public class ClipboardTests
    {
        /// <summary>
        /// As the canvas copies shapes: data set for the remote side only is put on the clipboard
        /// without a copy and read back from it, as a paste reads it.
        /// </summary>
        [Fact]
        public void RemoteDataPlacedOnTheClipboardIsReadBack()
        {
            using (CustomDataObject objDataObject = new CustomDataObject())
            {
                objDataObject.SetData(DataObjectFormat.Text.FormatName, "copied", DataObjectFormat.Text.Serializer, false, ECustomDataObjectScope.Remote);
                ClipboardUtility.SetDataObject(objDataObject);

                Assert.True(ClipboardUtility.TryGetDataObject(out ICustomDataObject objRead));
                using (objRead)
                {
                    Assert.True(objRead.TryGetData(DataObjectFormat.Text, out object objText));
                    Assert.Equal("copied", objText);
                }
            }
        }
    }
}
