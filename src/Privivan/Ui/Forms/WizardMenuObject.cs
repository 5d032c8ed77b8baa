/*
 * Base for wizard menu elements in the UIElement tree, holding bounds, icon index, title,
 * description, opacity and a lazily created effect collection. The Opacity and Bounds setters go
 * through SetOpacity and SetBounds with invalidation on, and these call the abstract Invalidate,
 * while layout code can pass false to skip repainting. Initialize may run only once and places the
 * object. Children live in a WizardMenuItemCollection and are located by HitTestItems.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Drawing.Effects;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
	public abstract class WizardMenuObject : UIElement, IEffectConsumer, IFadeEffectConsumer
	{
		private RectangleF					m_rcBounds = new RectangleF( 0, 0, 0, 0 );
		private bool						m_bInitialized = false;

		private System.Int32				m_intIcon;
		private System.String				m_strTitle;
		private System.String				m_strDescription;
		private EffectCollection					m_colEffects = null;
		private System.Int32				m_intOpacity = 255;

		public abstract void Invalidate();

		public System.Int32 Icon
		{
			get
			{
				return m_intIcon;			
			}
			set
			{
				m_intIcon = value;			
			}
		}

		public WizardMenuObject()
		{
			
		}
		public System.String Title 
		{
			get 
			{
				return this.m_strTitle;
			}
			set 
			{
				SetTitle( value );
			}
		}
		private void SetTitle( System.String value )
		{
			m_strTitle = value;
		}

		public System.String Description 
		{
			get 
			{
				return this.m_strDescription;
			}
			set 
			{
				SetDescription( value );
			}
		}
		private void SetDescription( System.String value )
		{
			m_strDescription = value;
		}

		protected override UIElementChildCollection CreateChildrenInstance()
		{
			return new WizardMenuItemCollection( this );
		}

		public WizardMenuItemCollection Items 
		{
			get
			{
				return (WizardMenuItemCollection)this.Children;
			}
		}
		/// <summary>
		/// The point is in this object's coordinates, the same space as the children's Bounds; the
		/// first child in collection order that contains it wins, and null means no hit.
		/// </summary>
		public WizardMenuItem HitTestItems( Point pntLocation ) 
		{
			PointF pntPoint = new PointF( pntLocation.X, pntLocation.Y );

			// The foreach cast throws if a child is not a WizardMenuItem.
			foreach( WizardMenuItem objItem in this.Items ) 
			{
				RectangleF rcArea = objItem.Bounds;

				if( rcArea.Contains( pntPoint ) ) 
				{
					// Converts the point to child-local coordinates for HitTest, and restores it
					// afterwards so the next child is tested against the original point.
					pntPoint.X -= rcArea.X;
					pntPoint.Y -= rcArea.Y;
					if( objItem.HitTest( pntPoint ) )
					{
						return objItem;
					}
					pntPoint.X += rcArea.X;
					pntPoint.Y += rcArea.Y;
				}
			}

			return null;
		}

		internal virtual void Initialize( RectangleF rcBounds, WizardMenu.PaintInfo piPaint )
		{
			// A second call throws, so the owner must initialize each object exactly once.
			if( m_bInitialized )
				throw new System.ApplicationException( "Can only be initialized once!" );

			// The bounds are set before the flag, with no invalidation, so no repaint is requested
			// during setup.
			this.SetBounds( rcBounds, false );

			m_bInitialized = true;
		}

		protected bool IsInitialized 
		{
			get
			{
				return m_bInitialized;
			}
		}

		public EffectCollection Effects 
		{
			get 
			{
				return this.GetEffects();
			}
		}
		private EffectCollection GetEffects() 
		{
			// Created on first access, so objects without effects allocate no collection.
			if( this.m_colEffects == null )
				m_colEffects = new EffectCollection();

			return m_colEffects;
		}

		public System.Int32 Opacity
		{
			get
			{
				return m_intOpacity;
			}
			set
			{
				SetOpacity( value, true );
			}
		}
		public void SetOpacity( System.Int32 intOpacity, System.Boolean bInvalidate )
		{
			// The value is stored as given; item painting feeds it to Color.FromArgb, so callers
			// keep it within 0–255.
			m_intOpacity = intOpacity;

			if( bInvalidate )
				this.Invalidate();
		}

		public RectangleF Bounds
		{
			get
			{
				return m_rcBounds;
			}
			set
			{
				SetBounds( value, true );
			}
		}
		public void SetBounds( RectangleF rcBounds, bool bInvalidate )
		{
			m_rcBounds = rcBounds;

			// OnResize fires on every bounds change, even when no repaint is requested.
			OnResize( EventArgs.Empty );

			if( bInvalidate )
				this.Invalidate();
		}

		public RectangleF ClientRectangle 
		{
			get 
			{
				RectangleF rcClient = this.Bounds;
				// Moves the bounds to the origin, so bounds of (0, 90, 340, 90) give (0, 0, 340,
				// 90).
				rcClient.Offset( -rcClient.X, -rcClient.Y );
				return rcClient;
			}
		}
		public SizeF ClientSize 
		{
			get 
			{
				return this.ClientRectangle.Size;
			}
		}

		protected WizardMenu GetWizardMenu() 
		{
			return null;
		}
		protected EffectManager GetEffectManager() 
		{
			WizardMenu menu = GetWizardMenu();
			if( menu != null ) 
			{
				return menu.EffectManager;
			}

			return null;
		}

		public virtual void Refresh()
		{

		}

		internal virtual void OnPaint( System.Drawing.Graphics gDraw, WizardMenu.PaintInfo piPaint ) 
		{

		}

		#region WinForms

		protected internal virtual void OnResize( EventArgs e ) 
		{
		}

		protected internal virtual void OnMouseMove( MouseEventArgs e ) 
		{
		}
		protected internal virtual void OnMouseDown( MouseEventArgs e ) 
		{
		}
		protected internal virtual void OnMouseLeave( EventArgs e ) 
		{
		}

		protected internal virtual void OnKeyDown( KeyEventArgs e ) 
		{
		}		
		#endregion
	}
}
