using System.Drawing;


namespace Privivan.Drawing
{
	/// <summary>
	/// Defines minimum requirements for a 2D arc.
	/// </summary>
	public interface IArc2D
	{
		/// <summary>
		/// Specifies the rectangular bounds of the arc.
		/// </summary>
		RectangleF Bounds
		{
            // Angles are measured within this rectangle; an empty rectangle gives a degenerate
            // arc.
            get;
            set;
		}
		
		/// <summary>
		/// The angle (in degrees) at which the arc starts.
		/// </summary>
		float StartAngle
		{
			get;
			set;
		}
		
		/// <summary>
		/// The angle (in degrees) at which the arc is swept (clockwise).
		/// </summary>
		float SweepAngle
		{
			// Positive values sweep clockwise and negative values counterclockwise, starting from
			// StartAngle.
			get;
			set;
		}
	}
}
