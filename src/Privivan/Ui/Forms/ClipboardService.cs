using System;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Puts the data objects of one UI manager on the clipboard. A data object placed without a
	/// copy stays referenced by the clipboard, so the service keeps it until it is released: then
	/// the clipboard renders its data (it stays pasteable) and lets go of the object.
	/// </summary>
	public class ClipboardService : DisposableObject, IClipboardService
	{
		private UIManager m_objUIManager;
		private CustomDataObject m_objDataObject;

		[field: NonSerialized]
		public event EventHandler DataChanged;

		public ClipboardService(UIManager objUIManager)
		{
			m_objUIManager = objUIManager;
		}

		/// <summary>
		/// The UI manager whose data this service puts on the clipboard.
		/// </summary>
		public UIManager UIManager
		{
			get { return m_objUIManager; }
		}

		/// <summary>
		/// With bShouldCopy the clipboard gets its own copy and nothing is kept; otherwise the object
		/// is kept until ReleaseDataObject.
		/// </summary>
		public void SetDataObject(CustomDataObject objDataObject, bool bShouldCopy)
		{
			ClipboardUtility.SetDataObject(objDataObject, bShouldCopy);
			m_objDataObject = bShouldCopy ? null : objDataObject;
			OnDataChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Does nothing when the service holds no object; the clipboard is flushed only while it
		/// still holds that object (another program may have replaced it since).
		/// </summary>
		public void ReleaseDataObject()
		{
			CustomDataObject objDataObject = m_objDataObject;
			if (objDataObject != null)
			{
				m_objDataObject = null;
				if (ClipboardUtility.IsCurrent(objDataObject))
				{
					ClipboardUtility.Flush();
				}
				OnDataChanged(EventArgs.Empty);
			}
		}

		protected virtual void OnDataChanged(EventArgs e)
		{
			EventHandler objHandler = DataChanged;
			if (objHandler != null)
			{
				objHandler(this, e);
			}
		}

		/// <summary>
		/// Releases the data object still on the clipboard, so its data outlives the program.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (IsDisposed == false)
			{
				if (bIsDisposing)
				{
					ReleaseDataObject();
					DataChanged = null;
					m_objUIManager = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
