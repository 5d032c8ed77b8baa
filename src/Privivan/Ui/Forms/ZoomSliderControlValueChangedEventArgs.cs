/*
 * Holds one integer, assigned by the constructor and read-only to other code.
 */
namespace Privivan.Ui.Forms
{
    public class ZoomSliderControlValueChangedEventArgs
    {
        public ZoomSliderControlValueChangedEventArgs(int intValue)
        {
            Value = intValue;
        }

        public int Value { get; private set; }
    };
}
