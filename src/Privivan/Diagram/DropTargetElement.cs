using System;
using System.Xml.XPath;
using System.Runtime.Serialization;
using System.ComponentModel;
using Privivan.Globalization;
using Privivan.Drawing;
using Privivan.Ui.Serialization;
using Privivan.Ui.Forms.Controls;

namespace Privivan.Diagram {
	#region DropTargetElement

	/// <summary>
	///		<para>
	///			A canvas element capable to manage drag and drop operations and handle them by using specific DropTargetElement callbacks.
	///		</para>
	/// </summary>
	[Serializable]
	public abstract class DropTargetElement : CanvasElement, IDropTargetElement {

		protected DropTargetElement() : base() { }
		protected DropTargetElement(SerializationInfo objInfo, StreamingContext objStreamingContext) : base(objInfo, objStreamingContext) { }

		#region Constants

		/// <summary>
		/// Keep this, the DefaultValue(false) attribute on AllowDrop and the field's default of
		/// false in step. Changing only the constant changes neither of the others.
		/// </summary>
		public const bool DefaultAllowDrop = false;

		#endregion

		private bool m_bAllowDrop;
		private bool m_bIsLocalDrag;

		#region Events

		public event DropTargetElementDragEventHandler DragEnter;
		public event DropTargetElementDragEventHandler DragOver;
		public event DropTargetElementGiveFeedbackEventHandler GiveFeedback;
		public event DropTargetElementDragEventHandler DragDrop;
		public event DropTargetElementEventHandler DragLeave;

		#endregion

		#region AllowDrop

		/// <summary>
		///		<para>
		///			Returns a value that indicates whether the element is allow to handle drag and drop operations.
		///		</para>
		///		<seealso cref="ICanvasElement.AllowDrop"/>
		///	</summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[UISerializableProperty(EUISerializationVisibility.Visible)]
		public virtual bool AllowDrop {
			get { return m_bAllowDrop; }
			set { m_bAllowDrop = value; }
		}

		/// <summary>
		///		<para>
		///			Query whether the element accept to accept the dropping of the given element as child element.
		///		</para>
		///		<para>
		///			This overload is called by the canvas in order to be able to control the child element which are allowed to be dropped.
		///			In order to interrupt a drag / drop operation, the element can throw <see cref="DropTargetElementDragCancelException"/> during the
		///			<see cref="ICanvasElement.DragEnter"/> or the <see cref="ICanvasElement.DragOver"/> events.
		///		</para>
		/// </summary>
		/// <param name="objNewChild">
		///		The element which is currently dragged events.
		/// </param>
		/// <returns>
		///		<c>true</c> if the element is allowed to be dragged as a child element, else <c>false</c>.
		///	</returns>
		/// <seealso cref="DropTargetElementDragCancelException"/>
		public virtual bool AllowDropFrom(ICanvasElement objNewChild) { return true; }

		#endregion
		#region IsLocalDrag

		/// <summary>
		/// The setter is private, so subclasses can read the flag but only the drag callbacks in
		/// this class set it.
		/// </summary>
		[Browsable(false)]
		protected bool IsLocalDrag {
			get { return m_bIsLocalDrag; }
			private set { m_bIsLocalDrag = value; }
		}

		#endregion

		#region DragEnter

		protected virtual void OnDragEnter(DropTargetElementDragEventArgs e) {
			// The flag is set before the DragEnter handlers run, so they and the later DragOver,
			// GiveFeedback and DragDrop calls already see whether this drag started inside the
			// element.
			this.IsLocalDrag = this.QueryLocalDrag(e);
			if (this.DragEnter != null) this.DragEnter(this, e);
		}

		#endregion
		#region DragOver

		/// <summary>
		/// Raised repeatedly while the pointer moves over the element. It does not recompute
		/// IsLocalDrag.
		/// </summary>
		protected virtual void OnDragOver(DropTargetElementDragEventArgs e) {
			if (this.DragOver != null) this.DragOver(this, e);
		}

		#endregion
		#region GiveFeedback

		protected virtual void OnGiveFeedback(DropTargetElementGiveFeedbackEventArgs e) {
			if (this.GiveFeedback != null) this.GiveFeedback(this, e);
		}

		#endregion
		#region DragDrop

		protected virtual void OnDragDrop(DropTargetElementDragEventArgs e) {
			if (this.DragDrop != null) this.DragDrop(this, e);
		}

		#endregion
		#region DragLeave

		protected virtual void OnDragLeave(DropTargetElementEventArgs e) {
			// Cleared before the DragLeave handlers run, so they see false. Only OnDragEnter and
			// OnDragLeave change the flag.
			this.IsLocalDrag = false;
			if (this.DragLeave != null) this.DragLeave(this, e);
		}

		#endregion
		#region QueryLocalDrag

		/// <summary>
		/// Returns false by default, so IsLocalDrag stays false unless a subclass overrides this.
		/// It is queried once per DragEnter, not on each DragOver.
		/// </summary>
		protected virtual bool QueryLocalDrag(DropTargetElementDragEventArgs e) { return false; }

		#endregion

		#region Events invocation

		/// <summary>
		///		<para>
		///			Invokes the <see cref="DragEnter"/> callback.
		///		</para>
		/// </summary>
		/// <param name="e">
		///		The event data.
		/// </param>
		void IDropTargetElement.FireOnDragEnter(DropTargetElementDragEventArgs e) { this.OnDragEnter(e); }

		/// <summary>
		///		<para>
		///			Invokes the <see cref="DragOver"/> callback.
		///		</para>
		/// </summary>
		/// <param name="e">
		///		The event data.
		/// </param>
		void IDropTargetElement.FireOnDragOver(DropTargetElementDragEventArgs e) { this.OnDragOver(e); }

		/// <summary>
		///		<para>
		///			Invokes the <see cref="GiveFeedback"/> callback.
		///		</para>
		/// </summary>
		/// <param name="e">
		///		The event data.
		/// </param>
		void IDropTargetElement.FireOnGiveFeedback(DropTargetElementGiveFeedbackEventArgs e) { this.OnGiveFeedback(e); }

		/// <summary>
		///		<para>
		///			Invokes the <see cref="DragDrop"/> callback.
		///		</para>
		/// </summary>
		/// <param name="e">
		///		The event data.
		/// </param>
		void IDropTargetElement.FireOnDragDrop(DropTargetElementDragEventArgs e) { this.OnDragDrop(e); }

		/// <summary>
		///		<para>
		///			Invokes the <see cref="DragLeave"/> callback.
		///		</para>
		/// </summary>
		/// <param name="e">
		///		The event data.
		/// </param>
		void IDropTargetElement.FireOnDragLeave(DropTargetElementEventArgs e) { this.OnDragLeave(e); }

		#endregion

		/// <summary>
		///		<para>
		///			Dispose the object.
		///		</para>
		///	</summary>
		///	<param name="bIsDisposing">
		///		Indicates whether the object is currently disposing.
		/// </param>
		protected override void Dispose(bool bIsDisposing) {
			// Handlers are dropped only on the first disposing call, which releases this element's
			// references to its subscribers. base.Dispose still runs on every call.
			if (!this.IsDisposed) {
				if (bIsDisposing) {
					this.DragEnter = null;
					this.DragOver = null;
					this.GiveFeedback = null;
					this.DragDrop = null;
					this.DragLeave = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}

	#endregion
}
