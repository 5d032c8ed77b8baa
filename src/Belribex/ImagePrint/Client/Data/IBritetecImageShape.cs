namespace Belribex.ImagePrint.Client.Data;

/// <summary>
/// An image shape of the program (<see cref="EBritetecShapeSupportedTypes.ImageShape"/>).
/// </summary>
public interface IBritetecImageShape : IBritetecShape
{
}
