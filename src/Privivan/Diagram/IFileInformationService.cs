namespace Privivan.Diagram
{
	/// <summary>
	/// A service of a document that was loaded from or saved to a file: the canvas names the
	/// file in the text it gives the shapes it drags out of the document.
	/// </summary>
	public interface IFileInformationService
	{
		/// <summary>
		/// Gets the full name of the document's file, or null (or blank) while it has none.
		/// </summary>
		string Filename { get; }
	}
}
