using System.ComponentModel;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	/// Indicates a style object for a shape or shape element.
	/// EN: Indicates a style object for a shape or shape element.
	/// </summary>
	[TypeConverter(typeof(ShapeStyleConverter))]
	public abstract class ShapeStyle : UIObjectWithOwner
	{
		/// <summary>
		/// Initializes a ShapeStyle instance.
		/// EN: Initializes a ShapeStyle instance.
		/// </summary>
		protected ShapeStyle()
		{
		}

		/// <summary>
		/// Initializes a ShapeStyle instance.
		/// EN: Initializes a ShapeStyle instance.
		/// </summary>
		/// <param name="objOwner">Indicates the owner.</param>
		protected ShapeStyle(IShape objOwner)
			: base(objOwner)
		{
		}

		/// <summary>
		/// Gets the owner of this object.
		/// EN: Gets the owner of this object.
		/// </summary>
		[Browsable(false)]
		public new IShape Owner
		{
			get
			{
				// The owner passed in through the constructor is an IShape, so this cast holds for
				// styles built with an owner; otherwise it is null.
				return ((IShape)(base.Owner));
			}
		}

		/// <summary>
		/// The owning shape is told about the change only when the style is not initializing and
		/// has an owner, so loading values does not reach the shape.
		/// </summary>
		protected void OnPropertyChanging(string strPropertyName, ECanvasElementChangeOptions intOptions, ECanvasElementChangeType intChangeType)
		{
			base.OnPropertyChanging(new PropertyChangingEventArgs(strPropertyName));

			if (this.IsInitializing == false)
			{
				IShape objOwner = this.Owner;

				if (objOwner != null)
				{
					// The owning shape gets the change options and type so it can decide how far
					// to invalidate.
					objOwner.ElementChanging(new CanvasElementChangingEventArgs(intOptions, intChangeType));
				}
			}
		}

		protected void OnPropertyChanged(string strPropertyName, ECanvasElementChangeOptions intOptions, ECanvasElementChangeType intChangeType)
		{
			base.OnPropertyChanged(new PropertyChangedEventArgs(strPropertyName));

			if (this.IsInitializing == false)
			{
				IShape objOwner = this.Owner;

				if (objOwner != null)
				{
					objOwner.ElementChanged(new CanvasElementChangedEventArgs(intOptions, intChangeType));
				}
			}
		}

		/// <summary>
		/// While initializing, layout is skipped; the owner must lay itself out once initialization
		/// ends.
		/// </summary>
		protected void PerformLayout()
		{
			if (this.IsInitializing == false)
			{
				IShape objOwner = this.Owner;

				if (objOwner != null)
				{
					objOwner.PerformLayout();
				}
			}
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!base.IsDisposed)
			{
			}

			base.Dispose(bIsDisposing);
		}
	}
}
