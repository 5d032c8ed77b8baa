namespace Privivan.Ui.Forms
{
	/// <summary>Represents a DataTokenItem that displays a custom object of type T.</summary>
	public interface IDataTokenItem<T> : ITokenItem, IObjectWithItem<T>
	{
		/// <summary>Gets or sets the data to display in the token item.</summary>
		T Data { get; set; }
	}
}
