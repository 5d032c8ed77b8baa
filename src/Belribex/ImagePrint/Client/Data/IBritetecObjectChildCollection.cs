using Privivan.Ui;

namespace Belribex.ImagePrint.Client.Data;

/// <summary>
/// The child collection of a data object, which a file object collection fills from or copies to.
/// </summary>
public interface IBritetecObjectChildCollection : IUIObjectChildCollection
{
}
