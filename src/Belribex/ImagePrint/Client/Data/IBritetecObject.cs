using Privivan.ComponentModel;
using Privivan.Ui;

namespace Belribex.ImagePrint.Client.Data;

/// <summary>
/// A data object of the program: a UI object in use (sited in a UI manager) that can describe how
/// it is created. Documents and shapes are such objects.
/// </summary>
public interface IBritetecObject : IUIObjectInUse, IInstanceDescriptorProvider
{
}
