/*
 * FadeEffect changes a fade consumer's opacity by a fixed step on each application until it
 * reaches the configured bound. FadeInOutEffect chains a fade in, a wait and a fade out into one
 * pulse. Both are driven by the effect manager's timer, which calls Apply once per interval and
 * removes the effect when Apply returns true.
 */
using System;

namespace Privivan.Drawing.Effects
{
    public class FadeEffect : Effect
    {
        public enum FadeDirection
        {
            None = 0,
            In = 1,
            Out = 2
        }

        private FadeDirection m_intFadeDirection;
        private Int32 m_intMinOpacity;
        private Int32 m_intMaxOpacity;
        private Int32 m_intFadeOutStep;
        private Int32 m_intFadeInStep;

        public FadeEffect(FadeDirection intFadeDirection, Int32 intMinOpacity, Int32 intMaxOpacity, Int32 intFadeOutStep, Int32 intFadeInStep, Int32 intInterval)
            : base(intInterval)
        {
            m_intFadeDirection = intFadeDirection;
            m_intMinOpacity = intMinOpacity;
            m_intMaxOpacity = intMaxOpacity;
            m_intFadeOutStep = intFadeOutStep;
            m_intFadeInStep = intFadeInStep;
        }

        /// <summary>
        /// Changing the direction while the effect runs reverses the fade from the current opacity.
        /// </summary>
        public FadeDirection Fade
        {
            get { return m_intFadeDirection; }
            set { m_intFadeDirection = value; }
        }

        public override Boolean Apply(IEffectConsumer objItem)
        {
            // The consumer must implement IFadeEffectConsumer, because the In and Out branches use
            // the cast result directly.
            IFadeEffectConsumer objFadeConsumer = objItem as IFadeEffectConsumer;

            switch (m_intFadeDirection)
            {
                case FadeDirection.None:
                    {
                        return true;
                    }
                case FadeDirection.In:
                    {
                        // Fade in adds the step first, then clamps. With max 255 and step 20,
                        // opacity 240 becomes 260, is set to 255, and the effect finishes.
                        objFadeConsumer.SetOpacity(objFadeConsumer.Opacity + m_intFadeInStep, false);
                        if (objFadeConsumer.Opacity >= m_intMaxOpacity)
                        {
                            objFadeConsumer.SetOpacity(m_intMaxOpacity, false);
                            return true;
                        }
                        break;
                    }
                case FadeDirection.Out:
                    {
                        // Fade out checks before stepping, so it finishes one application after
                        // passing the minimum. With min 50 and step 20, opacity 60 drops to 40,
                        // and the next call sets 50 and finishes.
                        if (objFadeConsumer.Opacity <= m_intMinOpacity)
                        {
                            objFadeConsumer.SetOpacity(m_intMinOpacity, false);
                            return true;
                        }
                        objFadeConsumer.SetOpacity(objFadeConsumer.Opacity - m_intFadeOutStep, false);
                        break;
                    }
                default:
                    {
                        throw new ApplicationException("Unknown fade state!");
                    }
            }
            return false;
        }
    }

    public class FadeInOutEffect : ChainedEffect
    {
        public FadeInOutEffect(Int32 intWait, Int32 intMinOpacity, Int32 intMaxOpacity, Int32 intFadeOutStep, Int32 intFadeInStep, Int32 intInterval)
            : base(new Effect[] { new FadeEffect(FadeEffect.FadeDirection.In, intMinOpacity, intMaxOpacity, intFadeOutStep, intFadeInStep, intInterval),
                    new WaitEffect(intWait), 
                    new FadeEffect(FadeEffect.FadeDirection.Out, intMinOpacity, intMaxOpacity, intFadeOutStep, intFadeInStep, intInterval)})
        {
        }

        /// <summary>
        /// Jumps straight to the final fade-out child, skipping any remaining fade in or wait, so a
        /// stopped pulse still fades the item down before it finishes.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            this.Goto(this.Count - 1);
        }
    }
}
