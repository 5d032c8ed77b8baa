namespace Belribex.ImagePrint.Client.Data;

/// <summary>
/// A group of shapes of the program (<see cref="EBritetecShapeSupportedTypes.GroupShape"/>).
/// </summary>
public interface IBritetecGroupShape : IBritetecShape
{
}
