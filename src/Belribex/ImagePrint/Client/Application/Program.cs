using System;
using Privivan.Ui.EntityModel.Forms;
using Belribex.ImagePrint.Client.Data;

namespace Belribex.ImagePrint.Client.Application
{
    /// <summary>
    /// The program's start: the UI service creates and initializes the main form and runs it.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            ProgramUtility.Run<BritetecUiService, MainForm>();
        }
    }
}
