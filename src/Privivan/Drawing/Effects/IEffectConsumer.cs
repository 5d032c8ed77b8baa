namespace Privivan.Drawing.Effects
{
	/// <summary>Describes a consumer of effects.</summary>
	public interface IEffectConsumer
	{
		/// <summary>Gets the effects that have been added to this effect.</summary>
		EffectCollection Effects { get; }

		/// <summary>Invalidates the drawing surface so that it can be rendered with the new effect.</summary>
		void Invalidate();
	}
}
