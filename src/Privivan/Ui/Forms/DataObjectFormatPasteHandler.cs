/*
 * Base for handlers that paste one of several formats into a control: subclasses supply TryGetData
 * to extract the object and PasteData to insert it. Paste tries the handler's formats in list
 * order, skipping null slots and formats that are not present. When the data object supports
 * remote asynchronous operation, extraction runs on a new STA thread while the control is disabled
 * and shows a wait cursor and optional progress. The insert is then marshalled back to the
 * control's thread; otherwise both steps run synchronously.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Privivan.Runtime;
using Privivan.Windows.Win32;

namespace Privivan.Ui.Forms
{
	public abstract class DataObjectFormatPasteHandler
	{
		private DataObjectFormatCollection m_objFormats;

		protected abstract Boolean TryGetData(Control objControl, ICustomDataObject objDataObject, DataObjectFormat objFormat, out Object objOutData);

		protected abstract Boolean PasteData(Control objControl, ICustomDataObject objDataObject, DataObjectFormatPasteSettings objSettings, DataObjectFormat objFormat, Object objData);

		protected DataObjectFormatPasteHandler(DataObjectFormat objFormat)
		{
			Formats.Add(objFormat);
		}

		protected DataObjectFormatPasteHandler(IList<DataObjectFormat> objFormats)
		{
			Formats.AddRange(objFormats);
		}

		/// <summary>
		/// Created lazily so the constructors can add to it; never returns null.
		/// </summary>
		public DataObjectFormatCollection Formats
		{
			get
			{
				if (m_objFormats == null)
					m_objFormats = new DataObjectFormatCollection();
				return m_objFormats;
			}
		}

		/// <summary>
		/// The result is stored on the data object under a key built from the concrete handler
		/// type's full name. Later calls for the same handler type and data object read it back
		/// instead of rerunning CanPasteCore.
		/// </summary>
		public Boolean CanPaste(ICustomDataObject objDataObject)
		{
			String strKey = GetType().FullName + "::CanPaste";

			Boolean bCanPaste;
			if (CustomDataObjectUtility.TryGetCustomState(objDataObject, strKey, out bCanPaste))
				return bCanPaste;

			bCanPaste = CanPasteCore(objDataObject);
			objDataObject.SetCustomState(strKey, bCanPaste);

			return bCanPaste;
		}

		protected virtual Boolean CanPasteCore(ICustomDataObject objDataObject)
		{
			for (Int32 i = 0; i < Formats.Count; i++)
			{
				DataObjectFormat objFormat = Formats[i];
				if (objFormat != null)
				{
					if (CustomDataObjectUtility.GetDataPresent(objDataObject, objFormat))
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true at the first format whose paste succeeds. In async mode, success means the
		/// work was queued, not that it finished.
		/// </summary>
		public Boolean Paste(Control objControl, ICustomDataObject objDataObject, DataObjectFormatPasteSettings objSettings)
		{
			for (Int32 i = 0; i < Formats.Count; i++)
			{
				DataObjectFormat objFormat = Formats[i];
				if (objFormat != null)
				{
					if (CustomDataObjectUtility.GetDataPresent(objDataObject, objFormat))
					{
						if (Paste(objControl, objDataObject, objSettings, objFormat))
							return true;
					}
				}
			}

			return false;
		}

		public Boolean Paste(Control objControl, ICustomDataObject objDataObject, DataObjectFormatPasteSettings objSettings, DataObjectFormat objFormat)
		{
			// Async path: the UI is locked before background work starts, and the method returns
			// true immediately, before any data has been read.
			if (objDataObject.SupportsRemoteAsyncOperation)
			{
				WaitCursor objWaitCursor = WaitCursor.Show(objControl);
				IDisposable objEnabledState = ControlUtility.Disable(objControl);
				IProgressState objProgressState = null;
				{
					IProgressStateProvider objProgressProvider = objControl as IProgressStateProvider;
					if (objProgressProvider != null)
					{
						objProgressState = objProgressProvider.BeginProgress();

						if (objDataObject.Source == ECustomDataObjectSource.OleClipboard)
							objProgressState.Description = "Waiting for paste to complete...";
						else
							objProgressState.Description = "Waiting for drop to complete...";

						objProgressState.Update();
					}
				}

				// Held open until the background work ends, and disposed in the finally block even
				// if extraction throws.
				IDisposable objAsyncOperationState = objDataObject.BeginRemoteAsyncOperation();
				AsyncInvokeFactory.Current.BeginInvoke(() =>
					{
						try
						{
							Object objData;
							if (TryGetData(objControl, objDataObject, objFormat, out objData))
							{
								// The control may have been closed while data was being fetched,
								// so it is checked here and again inside the invoked delegate.
								if (DisposeUtility.IsDisposingOrDisposed(objControl))
									return;
								
								ControlUtility.Invoke(objControl, () =>
									{
										if (DisposeUtility.IsDisposingOrDisposed(objControl))
											return;

										PasteData(objControl, objDataObject, objSettings, objFormat, objData);
									}, EInvokeOptions.Blocking | EInvokeOptions.AbortAsync);
							}
						}
						catch (Exception ex)
						{
							throw ExceptionUtility.PreserveStackTrace(ex);
						}
						finally
						{
							if (objAsyncOperationState != null)
							{
								objAsyncOperationState.Dispose();
								objAsyncOperationState = null;
							}

							// Cleanup runs on the control's thread and releases progress, enabled
							// state and the wait cursor in that order. If the control is already
							// disposing or disposed, they are left untouched.
							if (!DisposeUtility.IsDisposingOrDisposed(objControl))
							{
								ControlUtility.Invoke(objControl, () =>
									{
										if (DisposeUtility.IsDisposingOrDisposed(objControl))
											return;
										
										if (objProgressState != null)
										{
											objProgressState.Dispose();
											objProgressState = null;
										}
										if (objEnabledState != null)
										{
											objEnabledState.Dispose();
											objEnabledState = null;
										}
										if (objWaitCursor != null)
										{
											objWaitCursor.Dispose();
											objWaitCursor = null;
										}
									}, EInvokeOptions.Blocking | EInvokeOptions.AbortAsync);
							}
						}
					},
					() => AsyncInvokeContext.Current.EndInvokeIgnoreAbort(),
					EAsyncInvokeMode.NewThreadSTA);

				return true;
			}
			else
			{
				// Sync path: the wait cursor covers both extraction and insert, and the method
				// returns false if no data could be extracted.
				using (WaitCursor.Show(objControl))
				{
					Object objData;
					if (TryGetData(objControl, objDataObject, objFormat, out objData))
						return PasteData(objControl, objDataObject, objSettings, objFormat, objData);
				}
				return false;
			}
		}
	}
}
