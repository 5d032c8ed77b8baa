/*
 * Plain holder for a drop feedback image type, message text and insert text.
 */
namespace Privivan.Ui.Forms
{
    public class DropDescription
    {
        public DropDescription()
        {
        }

        public EDropImageType ImageType
        {
            get;
            set;
        }
        public string Message
        {
            get;
            set;
        }
        public string Insert
        {
            get;
            set;
        }
    }
}
