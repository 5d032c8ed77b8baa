using System;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Represents a command that changes the parent of a shape.
    /// </summary>
    public class ShapeNewParentCommand : UIElementNewParentCommand
    {
        /// <summary>
        /// Initializes a new instance of the ShapeNewParentCommand class.
        /// </summary>
        /// <param name="objItem">An IShape instance whose parent has changed.</param>
        /// <param name="objNewParent">The new parent.</param>
        public ShapeNewParentCommand(IServiceProvider objServiceProvider, IShape objItem, ICanvasElement objNewParent)
            : base(objServiceProvider, objItem, objNewParent)
        {
        }

        /// <summary>
        /// Gets the item whose parent has changed.
        /// </summary>
        protected new IShape Item
        {
            get
            {
                return (IShape)base.Item;
            }
        }

        /// <summary>
        /// Gets the old parent.
        /// </summary>
        protected new ICanvasElement OldParent
        {
            get
            {
                return (ICanvasElement)base.OldParent;
            }
        }

        /// <summary>
        /// Gets the new parent.
        /// </summary>
        protected new IUIElement NewParent
        {
            get
            {
                return (ICanvasElement)base.NewParent;
            }
        }

        private ShapePage m_objSuspendedPage;

        /// <summary>
        /// Suspends the connector bounds updating.
        /// </summary>
        protected void SuspendUpdateConnectorBounds()
        {
            // A shape not on a page has nothing to suspend, so both helpers do nothing then.
            ShapePage page = ShapeUtility.GetPage(Item);
            m_objSuspendedPage = page;
            if (page != null)
                page.SuspendUpdateConnectorBounds();
        }

        /// <summary>
        /// Resumes the connector bounds updating.
        /// </summary>
        protected void ResumeUpdateConnectorBounds()
        {
            ShapePage page = m_objSuspendedPage;
            m_objSuspendedPage = null;
            if (page != null)
                page.ResumeUpdateConnectorBounds();
        }

        #region Inheritance

        /// <summary>
        /// Raises the BeforeExecute event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnBeforeExecute(EventArgs e)
        {
            // Layout and connector updates are suspended before the base moves the shape, so
            // connectors are recomputed once rather than at each intermediate state.
            Item.SuspendLayout();
            SuspendUpdateConnectorBounds();

            base.OnBeforeExecute(e);
        }

        /// <summary>
        /// Raises the AfterExecute event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnAfterExecute(EventArgs e)
        {
            // Resumed in reverse order of suspension; ResumeLayout(true) then performs the layout
            // that was held back.
            ResumeUpdateConnectorBounds();
            Item.ResumeLayout(true);

            base.OnAfterExecute(e);
        }


        /// <summary>
        /// Raises the BeforeRollback event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnBeforeRollback(EventArgs e)
        {
            // Rollback moves the shape back, so it gets the same suspend and resume pairing as
            // execution.
            Item.SuspendLayout();
            SuspendUpdateConnectorBounds();

            base.OnBeforeRollback(e);
        }

        /// <summary>
        /// Raises the AfterRollback event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnAfterRollback(EventArgs e)
        {
            ResumeUpdateConnectorBounds();
            Item.ResumeLayout(true);

            base.OnAfterRollback(e);
        }

        #endregion
    }
}
