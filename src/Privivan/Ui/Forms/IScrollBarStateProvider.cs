namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A control whose scroll bar values are kept by the control itself.
    /// </summary>
    public interface IScrollBarStateProvider
    {
        /// <summary>The value of the scroll bar.</summary>
        float GetScrollBarControlValue(EScrollBarType intScrollBarType);

        /// <summary>Sets the value of the scroll bar.</summary>
        void SetScrollBarControlValue(EScrollBarType intScrollBarType, float fltValue);
    }
}
