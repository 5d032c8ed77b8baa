/*
 * Wraps the StoreContext from StoreContext.GetDefault. IsSupported is true while that context is
 * not null, and each store call is skipped when it is null. The License property fetches the
 * licence on demand by handing the store task to a wait dialog owned by MainForm, then caches the
 * result. BeginValidateLicense refreshes the same cache in the background. A per-user registry
 * flag makes ShouldPromptUserToRateAndReviewApp turn false after the first request, and Dispose
 * clears the context, licence and form, after which IsSupported reports false.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Privivan.Api.Microsoft.Store.Forms;
using Privivan.Ui.Forms;
using Windows.Services.Store;

namespace Privivan.Api.Microsoft.Store {
    /// <summary>
    /// Asks the store for the app's licence and for its rating. The licence is read once, on first
    /// use, and again by <see cref="BeginValidateLicense"/>.
    /// </summary>
    public class MicrosoftStoreService : DisposableObject, IMicrosoftStoreService {
        public const string RateAndReviewPromptedFieldName = "MicrosoftStoreRateAndReviewPrompted";

        private StoreContext m_objStoreContext;
        private StoreAppLicense m_objLicense;

        public MicrosoftStoreService() {
            m_objStoreContext = StoreContext.GetDefault();
        }

        public Form MainForm { get; set; }

        public bool IsSupported => m_objStoreContext != null;

        /// <summary>
        /// A null licence, whether from an unsupported store or an unfinished fetch, gives false
        /// instead of throwing.
        /// </summary>
        public bool IsActiveLicense => this.License?.IsActive == true;

        public bool IsTrialLicense => this.License?.IsTrial == true;

        public bool ShouldPromptUserToRateAndReviewApp =>
            this.IsSupported && WindowsApplicationUtility.GetUserRegistryValue<bool>(RateAndReviewPromptedFieldName, false) == false;

        /// <summary>
        /// The licence, read on first use; while the store answers, a wait window is shown over the
        /// main form.
        /// </summary>
        private StoreAppLicense License {
            get {
                if(m_objLicense == null && this.IsSupported) {
                    Task<StoreAppLicense> objTask = m_objStoreContext.GetAppLicenseAsync();
                    using(var objDialog = new MicrosoftStoreAsyncTaskWaitDialog()) {
                        objDialog.ShowDialog(this.MainForm, objTask, "Validating the license...");
                    }
                    // GetResult throws on a faulted task and gives null on any other unfinished
                    // one. A null leaves the cache empty, so the next read asks the store again.
                    m_objLicense = this.GetResult(objTask);
                }
                return m_objLicense;
            }
        }

        public void BeginValidateLicense() {
            if(this.IsSupported) {
                m_objStoreContext.GetAppLicenseAsync().ContinueWith(delegate (Task<StoreAppLicense> objTask) {
                    // A failed or cancelled call leaves the cached licence as it was.
                    if(objTask.Status == TaskStatus.RanToCompletion) {
                        m_objLicense = objTask.Result;
                    }
                });
            }
        }

        public Task PromptUserToRateAndReviewAppAsync() {
            if(this.IsSupported == false) {
                // Returns null rather than a task, so callers must check before awaiting.
                return null;
            }
            // The user is asked once, whatever the answer.
            WindowsApplicationUtility.SetUserRegistryValue<bool>(RateAndReviewPromptedFieldName, true);
            return m_objStoreContext.RequestRateAndReviewAppAsync();
        }

        private T GetResult<T>(Task<T> objTask) {
            if(objTask.IsFaulted) {
                // GetBaseException unwraps the AggregateException down to the store's own error.
                throw new MicrosoftStoreException("The Microsoft Store did not answer.", objTask.Exception.GetBaseException());
            }
            return objTask.Status == TaskStatus.RanToCompletion ? objTask.Result : default(T);
        }

        protected override void Dispose(bool bIsDisposing) {
            if(this.IsDisposed == false && bIsDisposing) {
                m_objStoreContext = null;
                m_objLicense = null;
                this.MainForm = null;
            }
            base.Dispose(bIsDisposing);
        }
    }
}
