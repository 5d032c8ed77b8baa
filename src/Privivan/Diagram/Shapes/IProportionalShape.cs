using System.Drawing;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// ProportionalShape.
	/// </summary>
	public interface IProportionalShape : 
		IShape
	{
		#region Methods
		/// <summary>
		/// Gets the proportional default size.
		/// </summary>
		/// <returns>The proportional size.</returns>
		SizeF GetProportionalSize();
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets a value indicating if it supports proportional size.
		/// </summary>
		/// <value><c>true</c> if it supports; 
		/// otherwise, <c>false</c>.</value>
		bool SupportsProportionalSize
		{
			// When false, GetProportionalSize and UseProportionalSize are not meant to be used.
			get;
		}

		/// <summary>
		/// Gets or sets a value indicating if it uses the proportional size.
		/// </summary>
		/// <value><c>true</c> if UseProportionalSize; 
		/// otherwise, <c>false</c>.</value>
		bool UseProportionalSize
		{
			// Turns sizing to GetProportionalSize on or off; it only has meaning when
			// SupportsProportionalSize is true.
			get;
			set;
		}
		#endregion
	}
}
