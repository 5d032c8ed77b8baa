using System;

namespace Privivan.Drawing.Effects
{
	/// <summary>Describes a consumer of the <see cref="FadeEffect"/>.</summary>
	public interface IFadeEffectConsumer : IEffectConsumer
	{
		/// <summary>Gets the current opacity of the fade effect.</summary>
		int Opacity { get; }

		/// <summary>Sets the opacity to change to.</summary>
		void SetOpacity(int intOpacity, Boolean bInvalidate);
	}
}
