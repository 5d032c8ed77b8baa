/*
 * Flags for the two parts of a transform state, value and inverse, with None as the default.
 */
using System;
using System.ComponentModel;


namespace Privivan.Drawing.Transform
{
	[Serializable]
	[Flags]
	[DefaultValue(ETransform2DState.None)]
	public enum ETransform2DState : byte
	{
		None    = 0,
		Value   = 1 << 0,
		Inverse = 1 << 1
	}
}
