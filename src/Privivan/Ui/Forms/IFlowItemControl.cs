namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A control that arranges flow items; items call back into it when they change.
    /// </summary>
    public interface IFlowItemControl
    {
        /// <summary>The space, in pixels, between items and lines.</summary>
        int Space { get; }

        /// <summary>Whether the control is enabled, so items paint themselves enabled.</summary>
        bool Enabled { get; }

        /// <summary>Lays the items out again after the item changed its size.</summary>
        void AdjustSize(IFlowItem objItem);

        /// <summary>Repaints the area of the item.</summary>
        void Invalidate(IFlowItem objItem);
    }
}
