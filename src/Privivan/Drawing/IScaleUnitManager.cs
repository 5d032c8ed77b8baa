/*
 * Service contract for tracking the system and display scale units and the supported units, with
 * an event raised when the display unit changes. EnsureValidUnit takes the unit by ref together
 * with a default, so an implementation can replace it in place.
 */
using System;
using System.CodeDom;
using Privivan.Resource;
using Privivan.Ui;


namespace Privivan.Drawing
{
	public interface IScaleUnitManager : IDisposable, IUIService
	{
		event EventHandler DisplayUnitChanged;

		EScaleUnit SystemUnit { get; }
		EScaleUnit DisplayUnit { get; set; }
		void EnsureValidUnit(ref EScaleUnit intInOutUnit, EScaleUnit intDefaultUnit);

		ScaleUnitCollection SupportedUnits { get; }
	}
}
