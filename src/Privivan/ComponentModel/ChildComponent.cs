/*
 * Keeps a reference to a TParent component and lets subclasses attach to and detach from the
 * parent's events through two virtual hooks. Assigning a different parent unsubscribes from the
 * old one and subscribes to the new one. On a design surface the parent is taken from the designer
 * host's root component when a site is assigned, or at EndInit if still unset. Disposing
 * unsubscribes and drops the reference.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;

namespace Privivan.ComponentModel
{
	public class ChildComponent<TParent> : DisposableComponent, ISupportInitialize where TParent : class, IComponent
	{
		private TParent m_objParentComponent;

		protected ChildComponent()
		{
		}

		public ChildComponent(IContainer objContainer)
		  : base(objContainer)
		{
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public TParent ParentComponent
		{
			get
			{
				return m_objParentComponent;
			}
			set
			{
				// Reference comparison, so assigning the current parent again raises no change.
				// Assigning null only unsubscribes the old parent.
				if (object.ReferenceEquals(value, m_objParentComponent) == false)
				{
					var objOldComponent = m_objParentComponent as IComponent;

					m_objParentComponent = value;

					OnParentComponentChanged(new ParentComponentChangedEventArgs(objOldComponent, value));
				}
			}
		}

		protected virtual void OnParentComponentChanged(ParentComponentChangedEventArgs e)
		{
			// The old parent is unsubscribed before the new one is subscribed, so handlers are not
			// left attached to both.
			var objOldParentComponent = e.OldParent as TParent;

			if (objOldParentComponent != null)
			{
				OnUnsubscribeParentComponentEvents(objOldParentComponent);
			}

			var objNewParentComponent = e.NewParent as TParent;

			if (objNewParentComponent != null)
			{
				OnSubscribeParentComponentEvents(objNewParentComponent);
			}
		}

		protected virtual void OnSubscribeParentComponentEvents(TParent objParentComponent)
		{
		}

		protected virtual void OnUnsubscribeParentComponentEvents(TParent objParentComponent)
		{
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ISite Site
		{
			get
			{
				return base.Site;
			}
			set
			{
				if (object.ReferenceEquals(value, Site) == false)
				{
					base.Site = value;

					if (value != null)
					{
						AttachContainerControlFromSiteInternal(value);
					}
				}
			}
		}

		private void AttachContainerControlFromSiteInternal(ISite objSite)
		{
			// Only a root component of type TParent is adopted, and it replaces any parent already
			// set.
			if (objSite.TryGetService(out IDesignerHost objDesignerHost) == true)
			{
				var objRootComponent = objDesignerHost.RootComponent;

				if (objRootComponent != null)
				{
					var objOwnerControl = objRootComponent as TParent;

					if (objOwnerControl != null)
					{
						ParentComponent = objOwnerControl;
					}
				}
			}
		}

		protected override void Dispose(Boolean bIsDisposing)
		{
			if (this.IsDisposed == false)
			{
				if (bIsDisposing == true)
				{
					// Managed disposal only: the reference is cleared without raising a parent
					// change. The finalizer path, which passes false, skips this.
					if (m_objParentComponent != null)
					{
						OnUnsubscribeParentComponentEvents(m_objParentComponent);

						m_objParentComponent = null;
					}
				}
			}

			base.Dispose(bIsDisposing);
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
			if (m_objParentComponent == null)
			{
				var objSite = this.Site;

				if (objSite != null)
				{
					AttachContainerControlFromSiteInternal(objSite);
				}
			}
		}
	}
}
