/*
 * Declares an empty type with only a parameterless constructor and no state.
 */
namespace Privivan.Drawing.Effects
{
    public class TransitionEffect
    {
        public TransitionEffect()
        {
        }
    }
}
