// Stand-in for the oledlg function OleUIPasteSpecialA, the OLE paste special dialog that the paste
// special dialog of the program calls. Mono has no oledlg.dll, so this member of the project's
// Win32 class is written here in managed code: a Windows Forms dialog lists the paste entries whose
// format the source data object offers (QueryGetData, as OLE asks it), shows the result text of the
// chosen one and answers OK with its index in the entries, or CANCEL. It pastes only, as the
// program's entries ask (no links, no icons), and has no hook messages to send.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Privivan.Windows.Win32
{
	public static partial class NativeMethods
	{
		public static OLEUI OleUIPasteSpecialA(ref OLEUIPASTESPECIALA lpOleUIPasteSpecial)
		{
			// The entries the source offers, with their indexes in the caller's array.
			List<int> lstIndexes = new List<int>();
			List<OLEUIPASTEENTRYA> lstEntries = new List<OLEUIPASTEENTRYA>();
			int intEntrySize = Marshal.SizeOf<OLEUIPASTEENTRYA>();
			for (int intIndex = 0; intIndex < lpOleUIPasteSpecial.cPasteEntries; intIndex++)
			{
				OLEUIPASTEENTRYA objEntry = Marshal.PtrToStructure<OLEUIPASTEENTRYA>(lpOleUIPasteSpecial.arrPasteEntries + intIndex * intEntrySize);
				if (lpOleUIPasteSpecial.lpSrcDataObj.QueryGetData(ref objEntry.fmtetc) == S_OK)
				{
					lstIndexes.Add(intIndex);
					lstEntries.Add(objEntry);
				}
			}

			using (Form objForm = new Form())
			using (ListBox lstFormats = new ListBox())
			using (Label lblResult = new Label())
			using (Button btnOK = new Button())
			using (Button btnCancel = new Button())
			{
				objForm.Text = lpOleUIPasteSpecial.lpszCaption ?? "Paste Special";
				objForm.FormBorderStyle = FormBorderStyle.FixedDialog;
				objForm.MinimizeBox = false;
				objForm.MaximizeBox = false;
				objForm.ShowInTaskbar = false;
				objForm.StartPosition = FormStartPosition.CenterParent;
				objForm.ClientSize = new Size(400, 260);

				lstFormats.Name = "lstFormats";
				lstFormats.SetBounds(12, 12, 280, 160);
				foreach (OLEUIPASTEENTRYA objEntry in lstEntries)
					lstFormats.Items.Add(objEntry.lpstrFormatName);
				lstFormats.SelectedIndexChanged += (objSender, e) => lblResult.Text = lstFormats.SelectedIndex >= 0 ? lstEntries[lstFormats.SelectedIndex].lpstrResultText : string.Empty;
				lstFormats.DoubleClick += (objSender, e) => btnOK.PerformClick();

				lblResult.Name = "lblResult";
				lblResult.SetBounds(12, 184, 376, 64);

				btnOK.Name = "btnOK";
				btnOK.Text = "OK";
				btnOK.DialogResult = DialogResult.OK;
				btnOK.SetBounds(304, 12, 84, 26);

				btnCancel.Name = "btnCancel";
				btnCancel.Text = "Cancel";
				btnCancel.DialogResult = DialogResult.Cancel;
				btnCancel.SetBounds(304, 44, 84, 26);

				objForm.Controls.AddRange(new Control[] { lstFormats, lblResult, btnOK, btnCancel });
				objForm.AcceptButton = btnOK;
				objForm.CancelButton = btnCancel;

				lstFormats.SelectedIndex = Math.Max(0, lstIndexes.IndexOf(lpOleUIPasteSpecial.nSelectedIndex));

				if (objForm.ShowDialog(Control.FromHandle(lpOleUIPasteSpecial.hWndOwner)) != DialogResult.OK)
					return OLEUI.CANCEL;

				lpOleUIPasteSpecial.nSelectedIndex = lstIndexes[lstFormats.SelectedIndex];
				return OLEUI.OK;
			}
		}
	}
}
