namespace Privivan.Text
{
    /// <summary>
    /// Provides the interface to format an error when string formatter is active
    /// and a keyword is unknown or missing.
    /// </summary>
    public interface IStringFormatterErrorFormatter
    {
        /// <summary>
        /// Called when a keyword in a template is missing or unknown.
        /// </summary>
        void OnFormatError(StringFormatterErrorEventArgs e);
    }
}
