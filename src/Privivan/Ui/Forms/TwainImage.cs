/*
 * Pairs an image taken from a TWAIN source with that source and owns the Image, so disposing the
 * wrapper disposes the image. GetImageInfo asks the same source for image information through its
 * Execute path and throws with the condition code if the call fails.
 */
using System;
using System.Drawing;
using Privivan.Collections;
using Privivan.Windows.Win32;
using Privivan.Ui.Forms.Twain.Api;
using static Privivan.Ui.Forms.Twain.Api.Twain32;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Implements a wrapper for a TWAIN image.
	/// </summary>
	public class TwainImage: DisposableObject
	{
		private TwainDataSource m_objDataSource;
		private Image m_objImage;

		internal TwainImage(TwainDataSource objDataSource, Image objImage)
		{
			if(objDataSource == null)
			{
				throw new ArgumentNullException("objDataSource");
			}

			if(objImage == null)
			{
				throw new ArgumentNullException("objImage");
			}

			m_objDataSource	= objDataSource;
			m_objImage		= objImage;
		}

		public Image Image
		{
			get { return m_objImage; }
		}

		/// <summary>
		/// Uses the same source that produced the image, so the source still has to be open when
		/// this is called.
		/// </summary>
		private TW_IMAGEINFO GetImageInfo()
		{
			TW_IMAGEINFO objImageInfo = new TW_IMAGEINFO();

			TW_ReturnCode intReturnCode	= m_objDataSource.Execute(
				TW_DataGroup.Image, 
				TW_DataArgumentType.ImageInfo, 
				TW_Message.Get, 
				objImageInfo);

			if(intReturnCode != TW_ReturnCode.Success)
			{
				TW_ConditionCode intConditionCode	= m_objDataSource.GetConditionCode();

				throw new TwainException("Unable to get the objImage objErrorInfo!", intReturnCode, intConditionCode);
			}

			return objImageInfo;
		}

		#region DisposableObject members

		/// <summary>
		/// Releases the underlying resources.
		/// </summary>
		/// <param name="bIsDisposing">Flags disposing state.</param>
		protected override void Dispose(bool bIsDisposing)
		{
			if(IsDisposed == false)
			{
				if(bIsDisposing)
				{
					m_objDataSource	= null;

					if(m_objImage != null)
					{
						// After disposal, any Image reference a caller kept points to a disposed
						// object.
						m_objImage.Dispose();
						m_objImage	= null;
					}
				}
			}

			base.Dispose(bIsDisposing);
		}

		#endregion
	}
}
