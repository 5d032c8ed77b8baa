namespace Privivan.Diagram.Shapes
{
	using System.ComponentModel;

	using Privivan;
	using Privivan.ComponentModel;
	using Privivan.ComponentModel.Design;

	/// <summary>
	/// Indicates the shape header with the text.
	/// EN: Indicates the shape header with the text.
	/// </summary>
	[DefaultProperty("Text")]
	public abstract class ShapeHeaderWithText : ShapeHeaderStyle
	{
		private string m_strText;

		/// <summary>
		/// Initializes a ShapeHeaderWithText instance.
		/// EN: Initializes a ShapeHeaderWithText instance.
		/// </summary>
		protected ShapeHeaderWithText()
		{
		}

		/// <summary>
		/// Initializes a ShapeHeaderWithText instance.
		/// EN: Initializes a ShapeHeaderWithText instance.
		/// </summary>
		/// <param name="objOwner">Indicates the shape object.</param>
		protected ShapeHeaderWithText(IShape objOwner)
			: base(objOwner)
		{
		}

		/// <summary>
		/// Gets or sets the text of the shape.
		/// EN: Gets or sets the text of the shape.
		/// </summary>
		[Category("Appearance")]
		[PropertyOrder(-1)]
		[Editor(typeof(SinglelineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Text
		{
			get
			{
				return this.m_strText;
			}

			set
			{
				// Setting the same text returns early and raises no notifications or layout.
				if (value != this.m_strText)
				{
					// EN: Notify the underlying elements that the text of this header is about to change.
					this.OnPropertyChanging("Text", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);

					// The field is set between Changing and Changed so handlers see old text in
					// Changing and new text in Changed.
					this.m_strText = value;

					// EN: Update the size of the containing shape to accomodate the new size of the text.
					this.PerformLayout();

					// EN: Notify the underlying elements that the text of this header has changed.
					this.OnPropertyChanged("Text", ECanvasElementChangeOptions.ElementInvalidate, ECanvasElementChangeType.Changed);
				}
			}
		}

		public override string ToString()
		{
			// May return null when Text has never been set or after Dispose.
			return this.Text;
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (base.IsDisposed == false)
			{
				if (bIsDisposing)
				{
					this.m_strText = null;
				}
			}

			base.Dispose(bIsDisposing);
		}
	}
}
