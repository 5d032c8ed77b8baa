/*
 * Declares an internal class whose only member is an empty parameterless constructor.
 */
namespace Privivan.Ui.Forms.Controls.Rich_Text_Box
{
    internal class RichTextArea
    {
        public RichTextArea()
        {
        }
    }
}
