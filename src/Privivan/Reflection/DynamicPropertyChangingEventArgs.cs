using System;
using System.ComponentModel;

namespace Privivan.Reflection
{
	/// <summary>
	/// Provides data for a dynamic property changing event.
	/// </summary>
	public sealed class DynamicPropertyChangingEventArgs : PropertyChangingEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicPropertyChangingEventArgs"/> class.
		/// </summary>
		/// <param name="objProperty">The property.</param>
		public DynamicPropertyChangingEventArgs(DynamicProperty objProperty)
			: base(String.Empty)
		{
			// The base gets an empty name because PropertyName is overridden to read the name from
			// the property.
			this.Property = objProperty;
		}

		/// <summary>
		/// Gets the property.
		/// </summary>
		/// <value>The property.</value>
		public DynamicProperty Property { get; private set; }

		/// <summary>
		/// Gets the name of the changing property.
		/// </summary>
		public override String PropertyName
		{
			// Reads the name on each call, so a property renamed after the event was raised
			// reports its new name; a null property throws here.
			get { return this.Property.Name; }
		}
	}
}
