namespace Privivan.Diagram
{
	#region Using Directives

	using System;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// This class represents a object that controls the page settings
	/// of a canvas.
	/// </summary>
	/// <seealso cref="Canvas">Canvas Class</seealso>
	public class CanvasPageSettings : DisposableObject, INotifyPropertyChanged, IServiceProvider
	{
		#region Fields

		private IServiceProvider m_objServiceProvider;
		private Drawing.ScaleUnitManager m_objScaleUnitManager;

		private float m_fltMarginLeft;
		private float m_fltMarginTop;
		private float m_fltMarginRight;
		private float m_fltMarginBottom;

		private Drawing.EPaperOrientation m_intOrientation;

		private Drawing.PaperSizeF m_objPaperSize;
		private float m_fltPageWidth;
		private float m_fltPageHeight;

		#endregion

		#region Constants

		private const float MinimumPageSizeInInches = 0.5f;

		#endregion

		#region Events

		/// <summary>
		/// Is raised when a property has been changed.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Constructors and destructor

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="CanvasPageSettings"/> class.
		/// </summary>
		/// <param name="objServiceProvider"></param>
		public CanvasPageSettings(IServiceProvider objServiceProvider)
		{
			m_objServiceProvider = objServiceProvider;

			// The units are copied into this object's own manager, so changing DisplayUnit here
			// leaves the provider's manager untouched.
			Drawing.IScaleUnitManager objScaleUnitManager = Drawing.ScaleUnitManagerUtility.GetRequiredScaleUnitManager(objServiceProvider);
			this.ScaleUnitManager.SupportedUnits.AddRange(objScaleUnitManager.SupportedUnits);
			this.ScaleUnitManager.DisplayUnit = objScaleUnitManager.DisplayUnit;
			this.ScaleUnitManager.SystemUnit = objScaleUnitManager.SystemUnit;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the <see cref="IServiceProvider"/>.
		/// </summary>
		[Browsable(false)]
		public IServiceProvider ServiceProvider
		{
			get { return m_objServiceProvider; }
		}

		#region ScaleUnitManager

		/// <summary>
		/// Gets the <see cref="Privivan.Drawing.ScaleUnitManager"/>.
		/// </summary>
		[Browsable(false)]
		public Drawing.ScaleUnitManager ScaleUnitManager
		{
			get
			{
				// Created on first access, which is how the constructor fills it before copying
				// the units.
				if (m_objScaleUnitManager == null)
				{
					m_objScaleUnitManager = new Drawing.ScaleUnitManager();
				}
				return m_objScaleUnitManager;
			}
		}

		#endregion

		#region DisplayUnit

		/// <summary>
		/// Gets or sets the unit in which the values
		/// should be displayed in e.g. within a Property grid.
		/// </summary>
		/// <value>The <see cref="Privivan.Drawing.EScaleUnit"/> in which the values
		/// should be displayed in e.g. within a Property grid.</value>
		/// <seealso cref="Privivan.Drawing.EScaleUnit">EScaleUnit Enumeration</seealso>
		public Drawing.EScaleUnit DisplayUnit
		{
			get { return this.ScaleUnitManager.DisplayUnit; }
			set { this.ScaleUnitManager.DisplayUnit = value; }
		}

		#endregion

		#region Margin

		/// <summary>
		/// Gets the <see cref="Drawing.PaddingF"/> of the <see cref="MarginLeft" />,
		/// <see cref="MarginTop" />,
		/// <see cref="MarginRight" />
		/// and <see cref="MarginBottom" />
		/// in the specified <see cref="Drawing.EScaleUnit"/>.
		/// </summary>
		/// <param name="intUnit">The <see cref="Drawing.EScaleUnit"/> in which the
		/// margins are to be expressed.</param>
		/// <returns>The <see cref="Drawing.PaddingF"/> of the <see cref="MarginLeft" />,
		/// <see cref="MarginTop" />,
		/// <see cref="MarginRight" />
		/// and <see cref="MarginBottom" />
		/// in the specified <see cref="Drawing.EScaleUnit"/>.</returns>
		/// <seealso cref="Drawing.EScaleUnit">EScaleUnit Enumeration</seealso>
		public Drawing.PaddingF GetMargins(Drawing.EScaleUnit intUnit)
		{
			// Resolved through this object, so GetService returns this instance's own manager and
			// the stored values are read in its SystemUnit. With an inch system unit, a left
			// margin of 1 requested in millimetres comes back as 25.4.
			Drawing.IScaleUnitManager objScaleUnitManager = Drawing.ScaleUnitManagerUtility.GetRequiredScaleUnitManager(this);
			return new Drawing.PaddingF(
				Drawing.ScaleUnitUtility.Convert(this.MarginLeft, objScaleUnitManager.SystemUnit, intUnit),
				Drawing.ScaleUnitUtility.Convert(this.MarginTop, objScaleUnitManager.SystemUnit, intUnit),
				Drawing.ScaleUnitUtility.Convert(this.MarginRight, objScaleUnitManager.SystemUnit, intUnit),
				Drawing.ScaleUnitUtility.Convert(this.MarginBottom, objScaleUnitManager.SystemUnit, intUnit)
			);
		}

		#region MarginLeft

		private static float GetMaximumMarginLeftInternal(ITypeDescriptorContext objContext)
		{
			// The context instance must be a CanvasPageSettings. Any other instance makes this
			// cast throw InvalidCastException, and the same holds for every bound method in this
			// class.
			CanvasPageSettings objInstance = (CanvasPageSettings)objContext.Instance;
			Drawing.EScaleUnit intSystemUnit = objInstance.ScaleUnitManager.SystemUnit;
			float fltMinimumWidthInSystemUnit = Drawing.ScaleUnitUtility.Convert(0.5f, Drawing.EScaleUnit.Inch, intSystemUnit);
			// Keeps at least half an inch of printable width between the two horizontal margins.
			// With the system unit in inches, a page width of 8.5 and a right margin of 1 give a
			// left margin maximum of 8.5 - 0.5 - 1 = 7.
			return objInstance.PageWidth - fltMinimumWidthInSystemUnit - objInstance.MarginRight;
		}

		/// <summary>
		/// Gets or sets the left margin.
		/// </summary>
		/// <value>The left margin.</value>
		[DisplayName("Left Margin")]
		[TypeConverter(typeof(Diagram.Design.ScaleUnitFloatConverter))]
		[Privivan.ComponentModel.Required]
		[Privivan.ComponentModel.Range(typeof(CanvasPageSettings), Minimum = 0F, Maximum = nameof(GetMaximumMarginLeftInternal), MaximumType = Privivan.ComponentModel.ERangeValueSourceType.Method)]
		public float MarginLeft
		{
			get { return m_fltMarginLeft; }
			// The setter does not check the Range bounds. They are only evaluated through a type
			// descriptor context, so code that assigns the property directly can store a margin
			// outside them.
			set
			{
				// Raises PropertyChanged only when the value differs. NaN never equals itself, so
				// assigning NaN raises the event every time.
				if (value != m_fltMarginLeft)
				{
					m_fltMarginLeft = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.MarginLeft)));
				}
			}
		}

		#endregion

		#region MarginTop

		private static float GetMaximumMarginTopInternal(ITypeDescriptorContext objContext)
		{
			CanvasPageSettings objInstance = (CanvasPageSettings)objContext.Instance;
			Drawing.EScaleUnit intSystemUnit = objInstance.ScaleUnitManager.SystemUnit;
			float fltMinimumWidthInSystemUnit = Drawing.ScaleUnitUtility.Convert(0.5f, Drawing.EScaleUnit.Inch, intSystemUnit);
			// Same rule vertically: half an inch of printable height stays between the top and
			// bottom margins. In inches, a page height of 11 with a bottom margin of 1 allows a
			// top margin of at most 9.5.
			return objInstance.PageHeight - fltMinimumWidthInSystemUnit - objInstance.MarginBottom;
		}

		/// <summary>
		/// Gets or sets the Top margin.
		/// </summary>
		/// <value>The Top margin.</value>
		[DisplayName("Top Margin")]
		[TypeConverter(typeof(Diagram.Design.ScaleUnitFloatConverter))]
		[Privivan.ComponentModel.Required]
		[Privivan.ComponentModel.Range(typeof(CanvasPageSettings), Minimum = 0F, Maximum = nameof(GetMaximumMarginTopInternal), MaximumType = Privivan.ComponentModel.ERangeValueSourceType.Method)]
		public float MarginTop
		{
			get { return m_fltMarginTop; }
			set
			{
				if (value != m_fltMarginTop)
				{
					m_fltMarginTop = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.MarginTop)));
				}
			}
		}

		#endregion

		#region MarginRight

		private static float GetMaximumMarginRightInternal(ITypeDescriptorContext objContext)
		{
			CanvasPageSettings objInstance = (CanvasPageSettings)objContext.Instance;
			Drawing.EScaleUnit intSystemUnit = objInstance.ScaleUnitManager.SystemUnit;
			float fltMinimumWidthInSystemUnit = Drawing.ScaleUnitUtility.Convert(0.5f, Drawing.EScaleUnit.Inch, intSystemUnit);
			return objInstance.PageWidth - fltMinimumWidthInSystemUnit - objInstance.MarginLeft;
		}

		/// <summary>
		/// Gets or sets the Right margin.
		/// </summary>
		/// <value>The Right margin.</value>
		[DisplayName("Right Margin")]
		[TypeConverter(typeof(Diagram.Design.ScaleUnitFloatConverter))]
		[Privivan.ComponentModel.Required]
		[Privivan.ComponentModel.Range(typeof(CanvasPageSettings), Minimum = 0F, Maximum = nameof(GetMaximumMarginRightInternal), MaximumType = Privivan.ComponentModel.ERangeValueSourceType.Method)]
		public float MarginRight
		{
			get { return m_fltMarginRight; }
			set
			{
				if (value != m_fltMarginRight)
				{
					m_fltMarginRight = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.MarginRight)));
				}
			}
		}

		#endregion

		#region MarginBottom

		private static float GetMaximumMarginBottomInternal(ITypeDescriptorContext objContext)
		{
			CanvasPageSettings objInstance = (CanvasPageSettings)objContext.Instance;
			Drawing.EScaleUnit intSystemUnit = objInstance.ScaleUnitManager.SystemUnit;
			float fltMinimumWidthInSystemUnit = Drawing.ScaleUnitUtility.Convert(0.5f, Drawing.EScaleUnit.Inch, intSystemUnit);
			return objInstance.PageHeight - fltMinimumWidthInSystemUnit - objInstance.MarginTop;
		}

		/// <summary>
		/// Gets or sets the Bottom margin.
		/// </summary>
		/// <value>The Bottom margin.</value>
		[DisplayName("Bottom Margin")]
		[TypeConverter(typeof(Diagram.Design.ScaleUnitFloatConverter))]
		[Privivan.ComponentModel.Required]
		[Privivan.ComponentModel.Range(typeof(CanvasPageSettings), Minimum = 0F, Maximum = nameof(GetMaximumMarginBottomInternal), MaximumType = Privivan.ComponentModel.ERangeValueSourceType.Method)]
		public float MarginBottom
		{
			get { return m_fltMarginBottom; }
			set
			{
				if (value != m_fltMarginBottom)
				{
					m_fltMarginBottom = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.MarginBottom)));
				}
			}
		}

		#endregion

		#endregion

		#region Paper

		#region PaperSize

		/// <summary>
		/// Gets or sets the <see cref="Drawing.PaperSizeF"/>.
		/// </summary>
		/// <value>The <see cref="Drawing.PaperSizeF"/>.</value>
		public Drawing.PaperSizeF PaperSize
		{
			get { return m_objPaperSize; }
			set
			{
				if ((Drawing.ScaleUnitSizeF)value != m_objPaperSize)
				{
					m_objPaperSize = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(PaperSize)));
				}
			}
		}

		#endregion

		#region PageWidth

		private static float GetMinimumPageWidthInternal(ITypeDescriptorContext objContext)
		{
			CanvasPageSettings objInstance = (CanvasPageSettings)objContext.Instance;
			Drawing.EScaleUnit intSystemUnit = objInstance.ScaleUnitManager.SystemUnit;
			// The page must hold both horizontal margins plus half an inch. In inches, margins of
			// 1 and 1.25 give a minimum width of 0.5 + 2.25 = 2.75. Margin and page bounds read
			// each other's current values. So a smaller page with smaller margins has to be
			// entered margins first, or the page width falls below its minimum.
			return Drawing.ScaleUnitUtility.Convert(0.5f, Drawing.EScaleUnit.Inch, intSystemUnit) + (objInstance.MarginLeft + objInstance.MarginRight);
		}

		/// <summary>
		/// Gets or sets the width of the page.
		/// </summary>
		/// <value>The width of the page.</value>
		[DisplayName("Page Width")]
		[TypeConverter(typeof(Diagram.Design.ScaleUnitFloatConverter))]
		[Privivan.ComponentModel.Required]
		[Privivan.ComponentModel.Range(typeof(CanvasPageSettings), Minimum = nameof(GetMinimumPageWidthInternal), MinimumType = Privivan.ComponentModel.ERangeValueSourceType.Method)]
		public float PageWidth
		{
			get { return m_fltPageWidth; }
			set
			{
				if (value != m_fltPageWidth)
				{
					m_fltPageWidth = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.PageWidth)));
				}
			}
		}

		#endregion

		#region PageHeight

		private static float GetMinimumPageHeightInternal(ITypeDescriptorContext objContext)
		{
			CanvasPageSettings objInstance = (CanvasPageSettings)objContext.Instance;
			Drawing.EScaleUnit intSystemUnit = objInstance.ScaleUnitManager.SystemUnit;
			// The page must hold both vertical margins plus half an inch, so top and bottom
			// margins of 1 give a minimum height of 2.5 in inches.
			return Drawing.ScaleUnitUtility.Convert(0.5f, Drawing.EScaleUnit.Inch, intSystemUnit) + (objInstance.MarginTop + objInstance.MarginBottom);
		}

		/// <summary>
		/// Gets or sets the Height of the page.
		/// </summary>
		/// <value>The Height of the page.</value>
		[DisplayName("Page Height")]
		[TypeConverter(typeof(Diagram.Design.ScaleUnitFloatConverter))]
		[Privivan.ComponentModel.Required]
		[Privivan.ComponentModel.Range(typeof(CanvasPageSettings), Minimum = nameof(GetMinimumPageHeightInternal), MinimumType = Privivan.ComponentModel.ERangeValueSourceType.Method)]
		public float PageHeight
		{
			get { return m_fltPageHeight; }
			set
			{
				if (value != m_fltPageHeight)
				{
					m_fltPageHeight = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.PageHeight)));
				}
			}
		}

		#endregion

		#region Orientation

		/// <summary>
		/// Gets or sets the <see cref="Drawing.EPaperOrientation"/>.
		/// </summary>
		/// <value>The <see cref="Drawing.EPaperOrientation"/>.</value>
		public Drawing.EPaperOrientation Orientation
		{
			get { return m_intOrientation; }
			set
			{
				if (value != m_intOrientation)
				{
					// Only the stored orientation changes; PageWidth and PageHeight keep their
					// values.
					m_intOrientation = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Orientation)));
				}
			}
		}

		#endregion

		#endregion

		#endregion

		#region Methods

		#region OnPropertyChanged

		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, e);
			}
		}

		#endregion

		#region IServiceProvider Members

		/// <summary>
		/// Gets the service object of the specified type.
		/// </summary>
		/// <param name="objServiceType"></param>
		/// <returns>
		/// A service object of type <paramref name="objServiceType"/>.
		/// -or-
		/// null if there is no service object of type <paramref name="objServiceType"/>.
		/// </returns>
		public object GetService(Type objServiceType)
		{
			// Answers IScaleUnitManager with this instance's copy; every other service type is
			// passed on to the provider given to the constructor.
			if (typeof(Drawing.IScaleUnitManager) == objServiceType)
			{
				return this.ScaleUnitManager;
			}
			return this.ServiceProvider.GetService(objServiceType);
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Disposes all resources in use.
		/// </summary>
		/// <param name="bIsDisposing"></param>
		protected override void Dispose(bool bIsDisposing)
		{
			if (!this.IsDisposed)
			{
				if (bIsDisposing)
				{
					if (m_objScaleUnitManager != null)
					{
						m_objScaleUnitManager.Dispose();
						m_objScaleUnitManager = null;
					}
					m_objServiceProvider = null;
					m_objPaperSize = null;
					// Dropping the handlers keeps listeners from being referenced by a disposed
					// instance.
					this.PropertyChanged = null;
				}
			}
			base.Dispose(bIsDisposing);
		}

		#endregion

		#endregion
	}
}
