/*
 * Effects are timed steps applied to a consumer. The base Effect holds an interval and a countdown
 * step that an outside timer decrements, and Apply returns true when the effect has finished.
 * ChainedEffect runs its child effects one after another. It takes on the current child's interval
 * so the timer paces each child at that child's own rate, and it reports finished only after the
 * last child finishes.
 */
using System;

namespace Privivan.Drawing.Effects
{
    public class ChainedEffect : Effect
    {
        /// <summary>
        /// Index of the running child. A value equal to or past the array length means the chain is
        /// done.
        /// </summary>
        private Int32 m_intCurrentEffect;
        private Effect[] m_arrEffects;

        public ChainedEffect(params Effect[] arrEffects)
            : base(0)
        {
            if (arrEffects == null) throw new ArgumentNullException("arrEffects");
            if (arrEffects.Length == 0) return;

            m_arrEffects = arrEffects;
            this.Interval = arrEffects[0].Interval;
        }

        public override Boolean Apply(IEffectConsumer objItem)
        {
            if (m_intCurrentEffect >= m_arrEffects.Length) return true;

            if (m_arrEffects[m_intCurrentEffect].Apply(objItem))
            {
                // When the current child finishes, the chain advances. Running off the end makes
                // Goto return false, so the chain finishes too: with three children, finishing
                // child 2 calls Goto(3), which sets Interval to 0 and makes this method return
                // true.
                if (!this.Goto(m_intCurrentEffect + 1)) return true;
            }
            return false;
        }

        public Boolean Goto(Int32 intEffectIndex)
        {
            m_intCurrentEffect = intEffectIndex;
            if (m_intCurrentEffect >= 0 && m_intCurrentEffect < m_arrEffects.Length)
            {
                // Setting Interval also resets the countdown step, so the newly selected child
                // starts with a full interval.
                this.Interval = m_arrEffects[m_intCurrentEffect].Interval;
                return true;
            }
            this.Interval = 0;
            return false;
        }

        public int Count
        {
            get
            {
                if (m_arrEffects != null)
                {
                    return m_arrEffects.Length;
                }
                return 0;
            }
        }
    }

    public abstract class Effect
    {
        private Int32 m_intInterval;
        private Int32 m_intIntervalStep;

        public Effect(Int32 intInterval)
        {
            if (intInterval < 0) throw new ApplicationException("Invalid interval!");

            m_intInterval = intInterval;
            // The countdown starts full, and Reset and the Interval setter restore it to the
            // interval.
            m_intIntervalStep = intInterval;
        }

        public Int32 Interval
        {
            get { return m_intInterval; }
            set
            {
                m_intInterval = value;
                this.Reset();
            }
        }

        internal Int32 IntervalStep
        {
            get { return m_intIntervalStep; }
            set { m_intIntervalStep = value; }
        }

        public virtual void Reset()
        {
            m_intIntervalStep = m_intInterval;
        }

        public virtual Boolean Apply(IEffectConsumer objItem)
        {
            return true;
        }

        public virtual void Stop()
        {
        }
    }
}
