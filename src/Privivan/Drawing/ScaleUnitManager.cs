/*
 * Holds a system unit and a display unit, both Inch by default, and raises the matching changed
 * event only when a setter receives a different value. A lazily created SupportedUnits list drives
 * EnsureValidUnit, and disposing drops the list and all event subscribers.
 */
using System;
using System.ComponentModel;

namespace Privivan.Drawing
{
	public class ScaleUnitManager : DisposableObject, IScaleUnitManager
	{
		#region Fields
		private EScaleUnit m_intSystemUnit = EScaleUnit.Inch;
		private EScaleUnit m_intDisplayUnit = EScaleUnit.Inch;
		private ScaleUnitCollection m_objSupportedUnits;
		#endregion


		#region Properties


		[DefaultValue(EScaleUnit.Inch)]
		public EScaleUnit SystemUnit
		{
			get { return m_intSystemUnit; }
			set
			{
				if (value != m_intSystemUnit)
				{
					m_intSystemUnit = value;
					OnSystemUnitChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// NonSerialized on the backing field keeps subscribers out of serialized state.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler SystemUnitChanged;

		protected virtual void OnSystemUnitChanged(EventArgs e)
		{
			SystemUnitChanged?.Invoke(this, e);
		}

		[DefaultValue(EScaleUnit.Inch)]
		public EScaleUnit DisplayUnit
		{
			get { return m_intDisplayUnit; }
			set
			{
				if (value != m_intDisplayUnit)
				{
					m_intDisplayUnit = value;
					OnDisplayUnitChanged(EventArgs.Empty);
				}
			}
		}

		[field: NonSerialized]
		public event EventHandler DisplayUnitChanged;

		protected virtual void OnDisplayUnitChanged(EventArgs e)
		{
			DisplayUnitChanged?.Invoke(this, e);
		}
		#endregion


		#region SupportedUnits


		public ScaleUnitCollection SupportedUnits
		{
			get
			{
				if (m_objSupportedUnits == null)
				{
					m_objSupportedUnits = new ScaleUnitCollection();
				}
				return m_objSupportedUnits;
			}
		}

		/// <summary>
		/// Replaces the unit with intDefaultUnit when it is not listed; SupportedUnits starts empty
		/// and nothing here fills it from DefaultSupportedMetricUnits, so while the list is empty
		/// every unit is replaced.
		/// </summary>
		public void EnsureValidUnit(ref EScaleUnit intInOutUnit, EScaleUnit intDefaultUnit)
		{
			if (!this.SupportedUnits.Contains(intInOutUnit))
			{
				intInOutUnit = intDefaultUnit;
			}
		}


		public static readonly EScaleUnit[] DefaultSupportedMetricUnits = new EScaleUnit[]
		{
			EScaleUnit.Inch,
			EScaleUnit.Centimeter,
			EScaleUnit.Millimeter
		};


		#endregion


		#region Dispose


		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					// A later SupportedUnits read creates a new empty list.
					m_objSupportedUnits = null;

					SystemUnitChanged = null;
					DisplayUnitChanged = null;
				}
			}

			// Runs even when already disposed, leaving repeat calls to the base class.
			base.Dispose(bIsDisposing);
		}
		#endregion
	}
}
