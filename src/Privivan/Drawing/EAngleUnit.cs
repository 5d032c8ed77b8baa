namespace Privivan.Drawing
{
	/// <summary>
	/// The unit an angle is given in.
	/// </summary>
	public enum EAngleUnit : byte
	{
		Degree = 0,
		Radian = 1
	}
}
