/*
 * RichEditOle wraps the IRichEditOle COM interface of one RichTextBox. The interface is requested
 * from the box's window handle on first use by ComRichEditOle and kept until Release. After a
 * release the next call requests it again, so a recreated handle gets a fresh interface. Insert
 * embeds an OLE object at a character index, and UpdateObjects repaints the area each listed
 * object covers.
 */
using Win32 = Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
	public class RichEditOle : Privivan.DisposableObject
	{
		private System.Windows.Forms.RichTextBox m_objTextbox = null;
		private Win32.NativeMethods.IRichEditOle m_objRichEditOle = null;

		public RichEditOle (System.Windows.Forms.RichTextBox objTextbox)
		{
			m_objTextbox = objTextbox;
		}

		public System.Windows.Forms.RichTextBox Textbox
		{
			get
			{
				return m_objTextbox;
			}
		}

		public void UpdateObjects ()
		{
			// For each object the flags return, the area starting at the object's character
			// position and sized by sizel is invalidated; child controls are not repainted.
			Win32.NativeMethods.REOBJECT[] arrObjects = Win32.NativeMethods.IRichEditOle_GetObjects(ComRichEditOle, (Win32.NativeMethods.GETOBJECTOPTIONS.SELECTED | Win32.NativeMethods.GETOBJECTOPTIONS.INPLACE | Win32.NativeMethods.GETOBJECTOPTIONS.OPEN));
			foreach ( Win32.NativeMethods.REOBJECT objObject in arrObjects )
			{
				System.Drawing.Rectangle rReplacement = new System.Drawing.Rectangle(Textbox.GetPositionFromCharIndex(objObject.cp), objObject.sizel.ToSize());
				Textbox.Invalidate(rReplacement, false);
			}
		}

		public void Release ()
		{
			if ( m_objRichEditOle != null )
			{
				// ReleaseComObject is only called on a runtime COM wrapper; the field is cleared
				// either way.
				if ( System.Runtime.InteropServices.Marshal.IsComObject(m_objRichEditOle) )
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objRichEditOle);
				}
				m_objRichEditOle = null;
			}
		}

		private Win32.NativeMethods.IRichEditOle ComRichEditOle
		{
			get
			{
				if ( m_objRichEditOle == null )
				{
					m_objRichEditOle = Win32.NativeMethods.IRichEditOle_GetInterface(m_objTextbox.GetSafeHandle());
				}
				return m_objRichEditOle;
			}
		}
		
		public void Insert(object objOleObject, int intCharacterIndex)
		{
			Win32.NativeMethods.IRichEditOle_InsertOleObject(ComRichEditOle, objOleObject, intCharacterIndex, (Win32.NativeMethods.REOOBJECTFLAGS.ALLOWLINKBREAK | Win32.NativeMethods.REOOBJECTFLAGS.USE_IMAGE_WHEN_NO_VERB), 0);
		}

		/// <summary>
		/// The wrapped RichTextBox is only dereferenced here, not disposed.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if ( !this.IsDisposed )
			{
				if ( bIsDisposing )
				{
					this.Release();
					m_objTextbox = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
