/*
 * UI service that registers itself, the document's unique id service, a scale unit manager and a
 * store service with the service collection. It creates each of these objects lazily on first
 * access. The document is initialized with the UI manager when it is created, and ApplyChanges
 * saves it to the file path passed as state. Dispose releases only the objects that were actually
 * created.
 */
using Privivan.Api.Microsoft.Store;
using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;
using System.Collections.Generic;

namespace Belribex.ImagePrint.Client.Data
{
	public class BritetecUiService : UiService
	{
		private ScaleUnitManager m_objScaleUnitManager;
		private BritetecDocument m_objDocument;
		private BritetecAppSettings m_objAppSettings;
		private MicrosoftStoreService m_objMicrosoftStoreService;

		public BritetecUiService()
		{
		}

		protected override void OnRegisterServices(UIServiceCollection objServices)
		{
			base.OnRegisterServices(objServices);

			objServices.Add<BritetecUiService>(this);
			// These are passed as delegates, so the properties below, and the lazy creation inside
			// them, run only when a delegate is invoked.
			objServices.Add<IUniqueIdProvider>(() => Document.UniqueIdService);
			objServices.Add<IScaleUnitManager>(() => ScaleUnitManager);
			objServices.Add<IMicrosoftStoreService>(() => MicrosoftStoreService);
		}

		public MicrosoftStoreService MicrosoftStoreService
		{
			get
			{
				if(m_objMicrosoftStoreService == null)
				{
					m_objMicrosoftStoreService = new MicrosoftStoreService();
				}
				return m_objMicrosoftStoreService;
			}
		}

		public ScaleUnitManager ScaleUnitManager
		{
			get
			{
				if(m_objScaleUnitManager == null)
				{
					m_objScaleUnitManager = new ScaleUnitManager();
					// Only metric units are offered; the system unit is centimeters, while the
					// display unit follows the system default.
					m_objScaleUnitManager.SupportedUnits.AddRange(ScaleUnitManager.DefaultSupportedMetricUnits);
					m_objScaleUnitManager.SystemUnit = EScaleUnit.Centimeter;
					m_objScaleUnitManager.DisplayUnit = SystemScaleUnitUtility.DefaultScaleUnit;
				}

				return m_objScaleUnitManager;
			}
		}

		public BritetecAppSettings AppSettings
		{
			get
			{
				if(m_objAppSettings == null)
				{
					m_objAppSettings = new BritetecAppSettings(this);
				}

				return m_objAppSettings;
			}
		}

		public bool HasDocument
		{
			get
			{
				// Lets callers test for a document without the Document getter creating one.
				return m_objDocument != null;
			}
		}

		public BritetecDocument Document
		{
			get
			{
				if(m_objDocument == null)
				{
					m_objDocument = new BritetecDocument();
					UISiteManagerUtility.InitializeObject(UIManager, m_objDocument);
				}

				return m_objDocument;
			}
		}

		public override void ApplyChanges(object objState)
		{
			// The state must be a string file path; any other type makes the cast throw
			// InvalidCastException, and null passes through to Save.
			string strFilePath = (string)objState;

			Document.Save(UIManager, strFilePath);
		}

		protected override void Dispose(bool bIsDisposing)
		{
			if(IsDisposed == false)
			{
				if(bIsDisposing)
				{
					if(m_objDocument != null)
					{
						m_objDocument.Dispose();
						m_objDocument = null;
					}

					if(m_objAppSettings != null)
					{
						m_objAppSettings.Dispose();
						m_objAppSettings = null;
					}

					if(m_objScaleUnitManager != null)
					{
						m_objScaleUnitManager.Dispose();
						m_objScaleUnitManager = null;
					}

					if(m_objMicrosoftStoreService != null)
					{
						m_objMicrosoftStoreService.Dispose();
						m_objMicrosoftStoreService = null;
					}
				}
			}

			base.Dispose(bIsDisposing);
		}

		protected override UiProfessionalColorTable CreateColorTableInstance()
		{
			return new BritetecProfessionalColorTable();
		}
	}
}
