/*
 * Describes a scale that converts from a chosen unit (centimetres by default) to device pixels.
 * The matrix depends on DPI, so it is computed on each call from an IDpiProvider rather than
 * cached. The parameterless overrides refuse to run. Only a non-default ScaleMode is written by
 * designer serialization.
 */
using System;

using Privivan.Ui.Serialization;

namespace Privivan.Drawing.Transform
{
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("{GetType().Name}, ScaleMode = {ScaleMode}")]
	public class ScaleModeTransform2D : Transform2D
	{
		#region Constants

		public const EScaleUnit DefaultScaleMode = EScaleUnit.Centimeter;

		#endregion

		#region Properties

		public EScaleUnit ScaleMode { get; set; } = DefaultScaleMode;

		#endregion

		#region ScaleModeTransform2D()

		public ScaleModeTransform2D()
		{
		}

		#endregion


		#region Methods

		public bool ShouldSerializeScaleMode()
		{
			return (this.ScaleMode != DefaultScaleMode);
		}

		/// <summary>
		/// Both parameterless overrides always throw; callers must use the overloads that take an
		/// IDpiProvider.
		/// </summary>
		public sealed override Matrix2D GetInverse()
		{
			throw new System.NotSupportedException();
		}
		public sealed override Matrix2D GetValue()
		{
			throw new NotSupportedException();
		}
		public Matrix2D GetInverse(IDpiProvider objDpiProvider)
		{
			Matrix2D mxInverse = GetValue(objDpiProvider);
			mxInverse.Invert();
			return mxInverse;
		}
		public Matrix2D GetValue(IDpiProvider objDpiProvider)
		{
			Matrix2D matOutMatrix = new Matrix2D();
			// Stays identity when ScaleMode is already Pixel or no conversion ratio is available,
			// so an unknown conversion does not rescale the drawing.
			if (this.ScaleMode != EScaleUnit.Pixel && ScaleUnitUtility.TryGetConversionRatio(objDpiProvider, this.ScaleMode, EScaleUnit.Pixel, out var szScale))
				matOutMatrix.ScaleAppend(szScale);
			return matOutMatrix;
		}

		#endregion

		#region CloneCore()

		public override Transform.Transform2D CloneCore()
		{
			return new ScaleModeTransform2D()
			{
				ScaleMode = this.ScaleMode
			};
		}

		#endregion
	}
}
