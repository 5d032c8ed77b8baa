/*
 * Contract for any object that can report the scale unit it uses.
 */
namespace Privivan.Drawing
{
	public interface IScaleUnitProvider
	{
		EScaleUnit GetUnit();
	}
}
