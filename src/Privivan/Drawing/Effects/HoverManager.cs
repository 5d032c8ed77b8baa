/*
 * Coordinates opacity effects for a hovered item and a selected item through the shared
 * EffectManager. Hovering fades an item in, leaving fades it out, and selecting an item gives it a
 * fade in, wait, fade out pulse. Because effects are stored per type, an item carries at most one
 * FadeEffect, so moving the hover reverses an item's running fade instead of adding a second one.
 * The hover fade and the pulse are kept apart: the selected item loses its pulse while hovered,
 * and no pulse is started for an item that is already hovered.
 */
using System;

namespace Privivan.Drawing.Effects
{
    public class HoverManager
    {
        /// <summary>
        /// Every alpha, step and interval argument must be positive. The relation between the
        /// minimum and maximum is not checked.
        /// </summary>
        public HoverManager(EffectManager objEffectManager, Int32 intMinAlpha, Int32 intMaxAlpha, Int32 intStepOutAlpha, Int32 intStepInAlpha, Int32 intInterval)
        {
            if (objEffectManager == null) throw new ArgumentNullException("objEffectManager");
            if (intMinAlpha <= 0) throw new ArgumentOutOfRangeException("intMinAlpha");
            if (intMaxAlpha <= 0) throw new ArgumentOutOfRangeException("intMaxAlpha");
            if (intStepOutAlpha <= 0) throw new ArgumentOutOfRangeException("intStepOutAlpha");
            if (intStepInAlpha <= 0) throw new ArgumentOutOfRangeException("intStepInAlpha");
            if (intInterval <= 0) throw new ArgumentOutOfRangeException("intInterval");

            m_objEffectManager = objEffectManager;
            m_intMinAlpha = intMinAlpha;
            m_intMaxAlpha = intMaxAlpha;
            m_intStepOutAlpha = intStepOutAlpha;
            m_intStepInAlpha = intStepInAlpha;
            m_intInterval = intInterval;
        }

        private EffectManager m_objEffectManager;
        private IFadeEffectConsumer m_objHoverItem;
        private IFadeEffectConsumer m_objSelectedItem;
        private Int32 m_intMinAlpha;
        private Int32 m_intMaxAlpha;
        private Int32 m_intStepOutAlpha;
        private Int32 m_intStepInAlpha;
        private Int32 m_intInterval;

        public IFadeEffectConsumer HoverItem
        {
            get { return m_objHoverItem; }
        }

        public IFadeEffectConsumer SelectedItem
        {
            get { return m_objSelectedItem; }
        }

        /// <summary>
        /// Returns true while an item is hovered and false when null clears the hover. Moving onto
        /// the item that is already hovered returns at once, so its fade is not restarted.
        /// </summary>
        public Boolean OnMouseMove(IFadeEffectConsumer objItem)
        {
            // check if hover item is given
            if (objItem != null && objItem == m_objHoverItem)
            {
                return true;
            }

            // check if there is an existing hover item
            if (m_objHoverItem != null)
            {
                // The previous item fades out before the new one fades in.
                this.DoHover(m_objHoverItem, FadeEffect.FadeDirection.Out);
            }

            // set new hover item
            m_objHoverItem = objItem;
            if (m_objHoverItem != null)
            {
                this.DoHover(m_objHoverItem, FadeEffect.FadeDirection.In);
                return true;
            }
            return false;
        }

        public void OnMouseLeave()
        {
            // check if hover item exists
            if (m_objHoverItem != null)
            {
                this.DoHover(m_objHoverItem, FadeEffect.FadeDirection.Out);
                m_objHoverItem = null;
            }
        }

        private void StopFadeInOutEffect()
        {
            // check if a selected item exists
            if (m_objSelectedItem != null)
            {
                // Stop moves the pulse to its fade-out phase rather than removing it. The
                // previously selected item therefore fades down, and the manager removes the pulse
                // when it finishes.
                FadeInOutEffect objFadeInOut = (FadeInOutEffect)m_objEffectManager.GetEffect(m_objSelectedItem, typeof(FadeInOutEffect), false);
                if (objFadeInOut != null)
                {
                    objFadeInOut.Stop();
                }
                m_objSelectedItem.Invalidate();
            }
        }

        private void DoHover(IFadeEffectConsumer objItem, FadeEffect.FadeDirection intFadeDirection)
        {
            if (objItem == null) throw new ArgumentNullException("objItem");

            // Hovering the selected item removes its pulse so the hover fade is not fighting it; a
            // stopped pulse would still run its fade-out step.
            if (objItem != null && m_objSelectedItem == objItem)
            {
                m_objEffectManager.RemoveEffect(objItem, typeof(FadeInOutEffect), false);
            }

            // check if the item already has a fade effect
            FadeEffect objFade = (FadeEffect)m_objEffectManager.GetEffect(objItem, typeof(FadeEffect), false);
            if (objFade == null)
            {
                // create new effect
                objFade = new FadeEffect(intFadeDirection, m_intMinAlpha, m_intMaxAlpha, m_intStepOutAlpha, m_intStepInAlpha, m_intInterval);
                m_objEffectManager.AddEffect(objItem, objFade);
            }
            else
            {
                // A running fade in the requested direction throws ArgumentException. A fade in
                // the opposite direction is reversed in place, keeping the current opacity.
                if (objFade.Fade == intFadeDirection)
                {
                    throw new ArgumentException("Invalid fade direction", "intFadeDirection");
                }
                else
                {
                    // update existing effect
                    objFade.Fade = intFadeDirection;
                }
            }
            objItem.Invalidate();
        }

        public void SetSelectedItem(IFadeEffectConsumer objItem)
        {
            // is there an existing selected item
            if (m_objSelectedItem != null && m_objSelectedItem != m_objHoverItem)
            {
                // replace selected item
                this.StopFadeInOutEffect();
            }

            // set new selected item
            m_objSelectedItem = objItem;
            // A hovered item gets no pulse on selection, so the hover fade alone controls its
            // opacity.
            if (m_objSelectedItem != null && m_objSelectedItem != m_objHoverItem)
            {
                FadeInOutEffect objFadeInOut = (FadeInOutEffect)m_objEffectManager.GetEffect(m_objSelectedItem, typeof(FadeInOutEffect), false);
                if (objFadeInOut == null)
                {
                    // A wait of 0 gives the middle WaitEffect a zero interval. It therefore
                    // finishes on the tick after the fade in completes, and the fade out follows
                    // at once.
                    objFadeInOut = new FadeInOutEffect(0, m_intMinAlpha, m_intMaxAlpha, m_intStepOutAlpha, m_intStepOutAlpha, m_intInterval);
                    m_objEffectManager.AddEffect(m_objSelectedItem, objFadeInOut);
                    m_objSelectedItem.Invalidate();
                }
            }
        }
    }
}
