/*
 * Drives a native image transfer from an open data source once the manager reaches TransferReady.
 * TransferImages repeatedly fetches one image through ImageNativeXfer, converts the returned DIB
 * handle to a Bitmap and frees it, then sends EndXfer, which updates the pending count that
 * controls the loop. Any failure resets the pending transfers, closes the source and rethrows.
 * Abort and Dispose reset transfers only while the state is still TransferReady.
 */
using System;
using Privivan.Collections;
using Privivan.Windows.Win32;
using Privivan.Ui.Forms.Twain.Api;
using static Privivan.Ui.Forms.Twain.Api.Twain32;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Transfers the scanned images from a data source.
	/// </summary>
	public class TwainDataSourceTransfer: DisposableObject
	{
		private TwainDataSource m_objDataSource;

		public TwainDataSourceTransfer(TwainDataSource objDataSource)
		{
			if(objDataSource == null)
			{
				throw new ArgumentNullException("objDataSource");
			}

			m_objDataSource	= objDataSource;
		}

		public TwainDataSource DataSource
		{
			get { return m_objDataSource; }
		}

		/// <summary>
		/// EndXfer runs in the finally block, so it is sent whether the fetch succeeds, is
		/// cancelled or throws, and it keeps objPending.Count current. A cancelled image returns
		/// null.
		/// </summary>
		private TwainImage TransferImage(TW_PENDINGXFERS objPending)
		{
			if(objPending == null)
			{
				throw new ArgumentNullException("objPending");
			}

			// Sanity check
			if (m_objDataSource.DataSourceManager.State != TW_State.TransferReady)
			{
				throw new TwainException("Invalid state!\nExpected: '" + TW_State.TransferReady.ToString() + "'\nActual: '" + m_objDataSource.DataSourceManager.State.ToString() + "'!");
			}

			System.Drawing.Image objImage	= null;

			try
			{
				objImage	= GetNativeTransferImage(objPending);
			}
			finally
			{
				EndTransfer(objPending);
			}

			if(objImage != null)
			{
				return new TwainImage(m_objDataSource, objImage);
			}

			return null;
		}

		public TwainImage[] TransferImages()
		{
			using(ListBase<TwainImage> objTwainImages	= new ListBase<TwainImage>())
			{

				try
				{
					TW_PENDINGXFERS objPending	= new TW_PENDINGXFERS();

					// The do-while fetches at least once and then continues while the manager
					// reports pages pending; for example, three pages give counts 2, 1, 0, which
					// means three iterations.
					do
					{
						TwainImage objImage = TransferImage(objPending);
			
						if(objImage != null)
						{
							objTwainImages.Add(objImage);
						}
			
					} while(objPending.Count != 0);
				}
				catch(System.Exception e)
				{
					// Any failure resets the pending transfers and closes the source before
					// rethrowing; images collected so far are not returned.
					Abort();
					m_objDataSource.Close();
					throw ExceptionUtility.PreserveStackTrace(e);
				}

				return objTwainImages.ToArray();
			}
		}

		private System.Drawing.Image GetNativeTransferImage(TW_PENDINGXFERS objPending)
		{
			if(objPending == null)
			{
				throw new ArgumentNullException("objPending");
			}

			TW_IMAGE_NATIVE_XFER objImageNativeXfer	= new TW_IMAGE_NATIVE_XFER();

			TW_ReturnCode intReturnCode	= m_objDataSource.Execute(
				TW_DataGroup.Image, 
				TW_DataArgumentType.ImageNativeXfer, 
				TW_Message.Get, 
				objImageNativeXfer);

			// Only XferDone carries an image. Cancel yields null, and every other code throws with
			// its condition code.
			if(intReturnCode != TW_ReturnCode.XferDone)
			{
				if (intReturnCode == TW_ReturnCode.Cancel)
				{
					return null;
				}

				TW_ConditionCode intConditionCode	= m_objDataSource.GetConditionCode();

				throw new TwainException(
					"Unable to transfer objImage!",
					intReturnCode, 
					intConditionCode);
			}

			// The handle is a global memory DIB; it is freed after conversion whether or not the
			// conversion succeeds.
			nint ptrBitMapHandle	= objImageNativeXfer.Handle;

			// Construct the native image from the memory handle...
			try
			{
				return NativeMethods.CreateBitmapFromDib(ptrBitMapHandle);
			}
			finally
			{	
				NativeMethods.GlobalFree(ptrBitMapHandle);
			}
		}

		private void EndTransfer(TW_PENDINGXFERS objPending)
		{
			if(objPending == null)
			{
				throw new ArgumentNullException("objPending");
			}

			// Request transition back to source enabled...
			TW_ReturnCode intReturnCode	= m_objDataSource.Execute(
				TW_DataGroup.Control,
				TW_DataArgumentType.PendingXfers, 
				TW_Message.EndXfer, 
				objPending);

			if(intReturnCode != TW_ReturnCode.Success)
			{
				TW_ConditionCode intConditionCode	= m_objDataSource.GetConditionCode();

				throw new TwainException(
					"Unable to end transfer!",
					intReturnCode, 
					intConditionCode);
			}
		}

		/// <summary>
		/// Uses a fresh pending-transfers structure; the reset is sent only when the state is
		/// TransferReady, and otherwise nothing happens.
		/// </summary>
		public void Abort()
		{
			TW_PENDINGXFERS objPending	= new TW_PENDINGXFERS();

			ResetPendingTransfers(objPending);
		}

		private void ResetPendingTransfers(TW_PENDINGXFERS objPending)
		{
			if(objPending == null)
			{
				throw new ArgumentNullException("objPending");
			}

			// Make sure we need to do this...
			if (m_objDataSource.DataSourceManager.State == TW_State.TransferReady) 
			{
				// Request the reset of the pending transfers...
				TW_ReturnCode intReturnCode	= m_objDataSource.Execute(
					TW_DataGroup.Control,
					TW_DataArgumentType.PendingXfers, 
					TW_Message.Reset, 
					objPending);

				if(intReturnCode != TW_ReturnCode.Success)
				{
					TW_ConditionCode intConditionCode	= m_objDataSource.GetConditionCode();

					throw new TwainException(
						"Unable to reset pending transfers!",
						intReturnCode, 
						intConditionCode);
				}
			}
		}

		#region DisposableObject members

		/// <summary>
		/// Releases the underlying resources.
		/// </summary>
		/// <param name="bIsDisposing">Flags disposing state.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			// Disposing calls Abort, so pending pages are reset if the manager is still
			// TransferReady.
			if (bIsDisposing) 
			{
				Abort();

				m_objDataSource = null;
			}

			base.Dispose(bIsDisposing);
		}

		#endregion
	}

	/// <summary>
	/// Provides data for the event raised when a transfer is ready.
	/// </summary>
	public class TwainDataSourceTransferEventArgs : System.EventArgs 
	{
		private TwainDataSourceTransfer m_objTransfer;

		public TwainDataSourceTransferEventArgs(TwainDataSourceTransfer objTransfer) 
		{
			if(objTransfer == null)
			{
				throw new ArgumentNullException("objTransfer");
			}

			m_objTransfer	= objTransfer;
		}

		public TwainDataSourceTransfer Transfer 
		{
			get { return m_objTransfer; }
		}
	}
}
