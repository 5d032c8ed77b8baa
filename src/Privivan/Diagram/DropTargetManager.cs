/*
 * Base class for drag-and-drop handling on one element, tracking whether its owner is currently an
 * active drop target. Drag enter and drag over set that flag from whether the event's Effect is
 * non-zero, and drag leave clears it. Subclasses supply painting and may override the other
 * callbacks, and disposing drops the owner reference.
 */
using System.ComponentModel;

namespace Privivan.Diagram {
	public abstract class DropTargetManager : DisposableObject {
		public abstract void OnPaint( CanvasElementPaintEventArgs e );

		protected DropTargetManager( IDropTargetElement objOwner ) {
			m_objOwner = objOwner;
		}

		[Browsable( false )]
		public IDropTargetElement Owner => m_objOwner;

		public bool IsDropTargetElement => m_bIsDropTargetElement;

		public virtual void OnDragEnter( DropTargetElementDragEventArgs e ) {
			m_bIsDropTargetElement = e.Effect != 0;
		}

		public virtual void OnDragOver( DropTargetElementDragEventArgs e ) {
			m_bIsDropTargetElement = e.Effect != 0;
		}

		public virtual void OnDragLeave( DropTargetElementEventArgs e ) {
			m_bIsDropTargetElement = false;
		}

		public virtual void OnGiveFeedback( DropTargetElementGiveFeedbackEventArgs e ) {
		}

		public virtual void OnDragDrop( DropTargetElementDragEventArgs e ) {
		}

		protected override void Dispose( bool bIsDisposing ) {
			if ( IsDisposed == false ) {
				if ( bIsDisposing == true ) {
					if ( m_objOwner != null ) {
						m_objOwner = null;
					}
				}
			}

			base.Dispose( bIsDisposing );
		}

		private IDropTargetElement m_objOwner;
		private bool m_bIsDropTargetElement;
	}
}
