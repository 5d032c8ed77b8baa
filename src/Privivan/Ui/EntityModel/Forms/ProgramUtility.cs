/*
 * Drives a WinForms application's startup: it sets the UI culture, creates the UI service, and
 * initializes the windowing and deployment layers. An optional handler then decides whether to
 * exit, log in, or skip login, and the main form's message loop runs. The two Run overloads differ
 * only in the login step, which DoLogin performs with a modal dialog. The service lives until the
 * message loop ends, and WindowsApplicationUtility.Uninitialize runs in every case, even when
 * initialization returns false or throws.
 */
using System.Windows.Forms;

using Privivan.Ui.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
    public static class ProgramUtility
    {
        public static void Run<TUiService, TLoginDialog, TMainForm>(BeforeLoginEventHandler<TUiService> objBeforeLoginHandler = null)
        where TUiService    : UiService, new()
        where TLoginDialog  : Form, ILoadableControl, IUiServiceConsumer, new()
        where TMainForm     : Form, ILoadableControl, IUiServiceConsumer, new()
        {
            try
            {
                // The culture is set first so that the service and every form created afterwards
                // on this thread see it.
                System.Threading.Thread.CurrentThread.CurrentUICulture = WindowsApplicationUtility.DefaultUICulture;
                using (var objService = new TUiService())
                {
                    // The && short-circuits, so deployment initialization runs only if windowing
                    // initialization returned true; a false from either ends Run without showing
                    // any form.
                    if (WindowsApplicationUtility.Initialize() &&
                        Deployment.DeploymentUtility.Initialize(true))
                    {
                        // Without a handler the default is LoginRequired; a handler returning any
                        // value other than ExitApplication or LoginRequired skips the login dialog
                        // and goes straight to the main form.
                        EProgramLoginResult eLoginResult = EProgramLoginResult.LoginRequired;
                        if (objBeforeLoginHandler != null)
                        {
                            eLoginResult = objBeforeLoginHandler(objService);
                        }

                        if (eLoginResult != EProgramLoginResult.ExitApplication)
                        {
                            var bLoginOk = true;
                            if (eLoginResult == EProgramLoginResult.LoginRequired)
                            {
                                bLoginOk = DoLogin<TLoginDialog>(objService);
                            }

                            if (bLoginOk)
                            {
                                using ( var objMainForm = objService.CreateInstance<TMainForm>() )
                                {
                                    // Loading is started before Application.Run so it can proceed
                                    // while the message loop shows the form; the returned value is
                                    // discarded.
                                    objMainForm.LoadDataAsync();
                                    Application.Run( objMainForm );
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                WindowsApplicationUtility.Uninitialize();
            }
        }

        public static void Run<TUiService, TMainForm>(BeforeLoginEventHandler<TUiService> objBeforeLoginHandler = null)
        where TUiService    : UiService, new()
        where TMainForm     : Form, ILoadableControl, IUiServiceConsumer, new()
        {
            try
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = WindowsApplicationUtility.DefaultUICulture;
                using (var objService = new TUiService())
                {
                    if (WindowsApplicationUtility.Initialize() &&
                        Deployment.DeploymentUtility.Initialize(true))
                    {
                        EProgramLoginResult eLoginResult = EProgramLoginResult.LoginRequired;
                        if (objBeforeLoginHandler != null)
                        {
                            eLoginResult = objBeforeLoginHandler(objService);
                        }

                        // This overload has no login step, so a LoginRequired result from the
                        // handler still opens the main form; only ExitApplication stops startup.
                        if (eLoginResult != EProgramLoginResult.ExitApplication)
                        {
                            using ( var objMainForm = objService.CreateInstance<TMainForm>() )
                            {
                                objMainForm.LoadDataAsync();
                                Application.Run( objMainForm );
                            }
                        }
                    }
                }
            }
            finally
            {
                WindowsApplicationUtility.Uninitialize();
            }
         }

        /// <summary>
        /// Returns true only when the dialog closes with DialogResult.OK; Cancel or any other
        /// result stops startup, and the using block disposes the dialog on both paths.
        /// </summary>
        private static bool DoLogin<TLoginDialog>(UiService objService)
        where TLoginDialog  : Form, ILoadableControl, IUiServiceConsumer, new()
        {
            using (var objLoginDialog = objService.CreateInstance<TLoginDialog>())
            {
                if ( objLoginDialog.ShowDialog() != DialogResult.OK )
                {
                    return false;
                }
            }

            return true;
        }
    }
}
