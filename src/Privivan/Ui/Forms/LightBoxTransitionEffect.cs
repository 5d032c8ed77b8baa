using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Describes the transition effect in the light box display.</summary>
	[Serializable]
	public enum LightBoxTransitionEffect : byte
	{
		/// <summary>No effect.</summary>
		None = 0,

		/// <summary>Fade in effect.</summary>
		FadeIn = 1,

		/// <summary>Fade out effect.</summary>
		FadeOut = 2
	}
}
