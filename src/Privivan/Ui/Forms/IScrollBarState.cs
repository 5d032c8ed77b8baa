namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The state of a scroll bar: its range, steps, value and visibility.
    /// </summary>
    public interface IScrollBarState
    {
        bool Visible { get; set; }

        float Minimum { get; set; }

        float Maximum { get; set; }

        float SmallChange { get; set; }

        float LargeChange { get; set; }

        float Value { get; set; }
    }
}
