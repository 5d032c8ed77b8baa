namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The range and value a progress bar shows.
    /// </summary>
    public interface IProgressBar
    {
        int Minimum { get; }

        int Maximum { get; }

        int Value { get; }
    }
}
