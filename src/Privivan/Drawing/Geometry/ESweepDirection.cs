/*
 * Gives an arc's turning direction; Counterclockwise is 0, the enum's default value.
 */
namespace Privivan.Drawing.Geometry
{
	public enum ESweepDirection : byte
	{
		Counterclockwise = 0,
		Clockwise = 1
	}
}
