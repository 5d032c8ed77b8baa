namespace Belribex.ImagePrint.Client.Data;

/// <summary>
/// A tiles shape of the program (<see cref="EBritetecShapeSupportedTypes.TilesShape"/>): its
/// images repeated in rows over its area.
/// </summary>
public interface IBritetecTilesShape : IBritetecShape
{
}
