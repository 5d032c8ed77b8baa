using System;

namespace Privivan.Ui.EntityModel
{
	/// <summary>
	/// The file store of an entity service: it makes the transfers of files to and from the store.
	/// </summary>
	public class EntityFileManager : DisposableObject
	{
		private IEntityService m_objEntityService;

		public EntityFileManager(IEntityService objEntityService)
		{
			if (objEntityService == null)
			{
				throw new ArgumentNullException("objEntityService");
			}
			m_objEntityService = objEntityService;
		}

		public IEntityService EntityService
		{
			get { return m_objEntityService; }
		}

		/// <summary>
		/// Makes a transfer that stores a new file.
		/// </summary>
		public FileUpload CreateUpload()
		{
			return new FileUpload(m_objEntityService);
		}

		/// <summary>
		/// Makes a transfer that reads a stored file.
		/// </summary>
		public FileDownload CreateDownload()
		{
			return new FileDownload(m_objEntityService);
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if (!IsDisposed)
			{
				if (bIsDisposing)
				{
					m_objEntityService = null;
				}
			}
			base.Dispose(bIsDisposing);
		}
	}
}
