/*
 * Shapes that report a single EBritetecShapeSupportedTypes value. The enum's single-bit values let
 * several shape types be combined as flags.
 */
using System;
using Privivan.Diagram.Shapes;

namespace Belribex.ImagePrint.Client.Data;

public interface IBritetecShape : IShape, IBritetecObject
{
    EBritetecShapeSupportedTypes ShapeType { get; }
}

[Flags]
public enum EBritetecShapeSupportedTypes : byte
{
    None = 0x00,
    GroupShape = 0x01,
    ImageShape = 0x02,
    TilesShape = 0x04
}
