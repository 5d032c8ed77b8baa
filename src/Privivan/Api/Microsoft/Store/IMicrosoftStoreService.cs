using System.Threading.Tasks;
using System.Windows.Forms;
using Privivan.Ui;

namespace Privivan.Api.Microsoft.Store {
    /// <summary>
    /// The app's licence and rating in the Microsoft Store.
    /// </summary>
    public interface IMicrosoftStoreService : IUIService {
        /// <summary>
        /// The window that owns the store's dialogs; null until the main form is loaded.
        /// </summary>
        Form MainForm { get; set; }

        /// <summary>
        /// True when the app runs with a store to ask.
        /// </summary>
        bool IsSupported { get; }

        bool IsActiveLicense { get; }

        bool IsTrialLicense { get; }

        /// <summary>
        /// True while the user has not been asked to rate the app.
        /// </summary>
        bool ShouldPromptUserToRateAndReviewApp { get; }

        /// <summary>
        /// Asks the store for the licence again without blocking the caller.
        /// </summary>
        void BeginValidateLicense();

        /// <summary>
        /// Opens the store's rating prompt; null when there is no store to ask.
        /// </summary>
        Task PromptUserToRateAndReviewAppAsync();
    }
}
