namespace Privivan.Ui.Forms
{
	/// <summary>
	/// An object that carries one item of type <typeparamref name="TItem"/>, for example a token
	/// showing a data object.
	/// </summary>
	public interface IObjectWithItem<TItem>
	{
		/// <summary>Gets the item; null when the object carries none.</summary>
		TItem Item { get; }
	}
}
