using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms.Controls
{
    /// <summary>
    /// Extension methods for PictureBox.
    /// </summary>
    public static class PictureBoxExtensions
    {
        /// <summary>
        /// Sets the current image and disposes the old image.
        /// </summary>
        /// <param name="objPictureBox">PictureBox.</param>
        /// <param name="objNewImage">Image.</param>
        public static void SetAndDisposeOldImage(this PictureBox objPictureBox, Image objNewImage)
        {
            // The old image is captured before the new one is assigned so the control no longer
            // references it when it is disposed.
            Image myOldImage = objPictureBox.Image;
            // Assigning first matters: disposing an image still shown by the control would leave
            // it painting a disposed image.
            objPictureBox.Image = objNewImage;
            // The box may have had no image; passing the same image that is already shown would
            // dispose the image now displayed.
            if (myOldImage != null)
            {
                myOldImage.Dispose();
                myOldImage = null;
            }
        }
        /// <summary>
        /// Clears the current image and disposes it.
        /// </summary>
        /// <param name="objPictureBox">PictureBox.</param>
        public static void ClearAndDisposeOldImage(this PictureBox objPictureBox)
        {
            objPictureBox.SetAndDisposeOldImage(null);
        }
    }
}
