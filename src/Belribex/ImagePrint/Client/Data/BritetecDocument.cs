/*
 * Holds the single open image diagram and runs its lifecycle: New, Open, Close and Save, together
 * with the file dialogs that supply the paths. The diagram is created lazily by the Diagram
 * property; Close disposes it, so the next access builds a fresh one. Loading and saving go
 * through a BritetecFileDocument that is XML-serialized. OpenShapes and SaveShapes map each shape
 * to or from its file form by its ShapeType. DocumentState carries the Loading and Saving flags
 * only while that work runs, and FileState and Filename record where the content came from and
 * where it was last saved. Callers run OpenDialogPrompt before Open and SaveDialogPrompt before
 * Save.
 */
namespace Belribex.ImagePrint.Client.Data
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using Belribex.ImagePrint.Client.Data.File;
    using Privivan;
    using Privivan.Collections;
    using Privivan.Diagram;
    using Privivan.Diagram.Shapes;
    using Privivan.Drawing;
    using Privivan.Ui;
    using Privivan.Ui.Forms;
    using Privivan.Reflection;
    using Privivan.Io;
    using Privivan.Runtime.Serialization;
    using Privivan.Runtime;
    using Privivan.Api.Microsoft.Store;

    [UIObjectName(typeof(BritetecDocument), "DisplayName", Default = true)]
    [UIObjectName(typeof(BritetecDocument), "DisplayNamePlural", Plural = true)]
    public class BritetecDocument : BritetecObject
    {
        #region Constants

        /// <summary>
        /// Provides the default document state.
        /// </summary>
        public const EBritetecDocumentState DefaultDocumentState = EBritetecDocumentState.None;

        #endregion

        #region Methods

        /// <summary>
        /// Only asks for a path and loads nothing. It returns false, with strOutFileName left null,
        /// when the user does not confirm with OK. objUIManager is not used by this body.
        /// </summary>
        public bool OpenDialogPrompt(UIManager objUIManager, IWin32Window objOwner, out string strOutFileName)
        {
            strOutFileName = null;

            using (OpenFileDialog objOpenFileDialog = new OpenFileDialog())
            {
                objOpenFileDialog.AddExtension = true;
                objOpenFileDialog.DefaultExt = BritetecFileDocument.FILE_EXTENSION;
                objOpenFileDialog.Filter = string.Format("Brirazo XML (*{0})|*{0}", BritetecFileDocument.FILE_EXTENSION);
                objOpenFileDialog.FilterIndex = 0;
                // The file name box starts as a wildcard of the document extension.
                objOpenFileDialog.FileName = string.Format("*{0}", BritetecFileDocument.FILE_EXTENSION);
                objOpenFileDialog.AutoUpgradeEnabled = true;

                if (objOpenFileDialog.ShowDialog(objOwner) != DialogResult.OK)
                {
                    return false;
                }

                strOutFileName = objOpenFileDialog.FileName;
                return true;
            }
        }

        /// <summary>
        /// Deserializes the whole file before the canvas is touched. A null result returns false
        /// and leaves the current diagram open; exceptions from opening or reading the file
        /// propagate.
        /// </summary>
        public bool Open(UIManager objUIManager, ShapeCanvasControl objCanvasControl, string strFilename)
        {
            // Deserialize...
            BritetecFileDocument objFileDocument = null;

            using (FileStream objStream = System.IO.File.OpenRead(strFilename))
            {
                objFileDocument = XmlSerializationUtility.DeserializeFromStream<BritetecFileDocument>(objStream);
            }

            if (objFileDocument == null)
            {
                return false;
            }

            // Layout suspension and update batching are nested and undone in reverse order in the
            // finally blocks, so the canvas is restored even when loading throws.
            objCanvasControl.SuspendLayout();

            try
            {
                objCanvasControl.BeginUpdate();

                try
                {
                    // Close active diagram...
                    Close(objUIManager, objCanvasControl);

                    // Set document flag...
                    DocumentState |= EBritetecDocumentState.Loading;

                    // Load...
                    try
                    {
                        // The context binds the UI manager and this document for the file objects'
                        // ApplyTo calls.
                        BritetecFileDataSourceContext objContext = new BritetecFileDataSourceContext(objUIManager, this);

                        // The undo engine is suspended only around ApplyTo and resumed in a
                        // finally, so an exception cannot leave it disabled.
                        objUIManager.UndoEngine.SuspendEnabled();

                        try
                        {
                            objFileDocument.ApplyTo(objContext, this);
                        }
                        finally
                        {
                            objUIManager.UndoEngine.ResumeEnabled();
                        }

                        // Load completed...
                        objContext.FireLoadCompleted(EventArgs.Empty);
                    }
                    finally
                    {
                        // The Loading flag is cleared even when ApplyTo or the load-completed
                        // event throws. The file state and filename below are then not updated.
                        DocumentState &= ~EBritetecDocumentState.Loading;
                    }

                    // Close has already reset FileState to None, so after a successful open it
                    // holds exactly LoadedFromFile.
                    FileState |= EBritetecFileState.LoadedFromFile;
                    Filename = FileUtility.GetSystemFileName(strFilename);

                    // I am done!
                    objCanvasControl.Document = Diagram;

                    return true;
                }
                finally
                {
                    objCanvasControl.EndUpdate();
                }
            }
            finally
            {
                objCanvasControl.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Rebuilds live shapes from file shapes in order, adding each to objShapes as soon as it
        /// is built. An exception stops the loop and leaves the shapes added so far in place.
        /// </summary>
        public static void OpenShapes(BritetecFileDataSourceShapeContext objContext, ShapeCollection objShapes, BritetecFileShapeCollection objFileShapes)
        {
            ShapePage objPage = objContext.Page;
            UIManager objUIManager = objContext.UIManager;
            IUniqueIdProvider objIdBuilder = objContext.GetUniqueIdProvider();

            foreach (BritetecFileShape objFileShape in objFileShapes)
            {
                EBritetecShapeSupportedTypes intShapeType = objFileShape.ShapeType;

                // The type must be fully contained in the supported mask. For example, with a mask
                // of GroupShape|ImageShape a TilesShape gives an AND of 0, which differs from
                // TilesShape and throws. A value carrying two flags can pass this test but then
                // reaches the default case.
                if ((objContext.SupportedShapeTypes & intShapeType) != intShapeType)
                {
                    throw new ApplicationException(string.Format("The shape of type '{0}/{1}' is not supported!", objFileShape.GetType().FullName, intShapeType));
                }

                switch (intShapeType)
                {
                    case EBritetecShapeSupportedTypes.GroupShape:
                        {
                            // Each supported file shape must be a BritetecFileShapeWithBounds, or
                            // this cast throws. The bounds create a default shape on the page, and
                            // ApplyTo then copies the remaining file data onto it.
                            RectangleF rcBounds = ((BritetecFileShapeWithBounds)objFileShape).Bounds.ToRectangleF();
                            BritetecGroupShape objShape = BritetecGroupShape.CreateDefault(objPage, rcBounds, EBritetecShapeCreateOptions.None);
                            objFileShape.ApplyTo(objContext, objShape);
                            objShapes.Add(objShape);
                        }
                        break;

                    case EBritetecShapeSupportedTypes.ImageShape:
                        {
                            RectangleF rcBounds = ((BritetecFileShapeWithBounds)objFileShape).Bounds.ToRectangleF();
                            BritetecImageShape objShape = BritetecImageShape.CreateDefault(objPage, rcBounds, EBritetecShapeCreateOptions.None);
                            objFileShape.ApplyTo(objContext, objShape);
                            objShapes.Add(objShape);
                        }
                        break;

                    case EBritetecShapeSupportedTypes.TilesShape:
                        {
                            RectangleF rcBounds = ((BritetecFileShapeWithBounds)objFileShape).Bounds.ToRectangleF();
                            BritetecTilesShape objShape = BritetecTilesShape.CreateDefault(objPage, rcBounds, EBritetecShapeCreateOptions.None);
                            objFileShape.ApplyTo(objContext, objShape);
                            objShapes.Add(objShape);
                        }
                        break;

                    default:
                        {
                            throw new ApplicationException(string.Format("Unknown shape type '{0}/{1}'!", objFileShape.GetType().FullName, objFileShape.ShapeType));
                        }
                }
            }
        }

        /// <summary>
        /// Tears down everything tied to the current diagram: the clipboard data object, the
        /// property grid selection, the canvas document, the unique ids and the undo history. It
        /// then disposes the diagram and forgets the file. It is safe to call with no diagram, and
        /// New and Open both call it first.
        /// </summary>
        public void Close(UIManager objUIManager, ShapeCanvasControl objCanvasControl)
        {
            IClipboardService objClipboardService = objUIManager.GetRequiredService<IClipboardService>();
            objClipboardService.ReleaseDataObject();

            IUIPropertyGridService objPropertyGridService = objUIManager.GetRequiredService<IUIPropertyGridService>();
            objPropertyGridService.SelectedObjects = null;

            // The canvas is detached before the diagram is disposed below.
            objCanvasControl.Document = null;

            UniqueIdProviderUtility.ResetUniqueId(objUIManager);

            objUIManager.UndoController.Clear();

            if (m_objDiagram != null)
            {
                m_objDiagram.Dispose();
                m_objDiagram = null;
            }

            Filename = null;
            FileState = EBritetecFileState.None;
        }

        /// <summary>
        /// Always returns true. Close clears m_objDiagram, so the Diagram access below builds a new
        /// diagram, and it then gets one page with the default options, so path finder support is
        /// off.
        /// </summary>
        public bool New(UIManager objUIManager, ShapeCanvasControl objCanvasControl)
        {
            objCanvasControl.SuspendLayout();

            try
            {
                objCanvasControl.BeginUpdate();

                try
                {
                    // Close active diagram...
                    Close(objUIManager, objCanvasControl);

                    BritetecDiagram objDiagram = Diagram;
                    BritetecShapePage objPage = objDiagram.CreatePage<BritetecShapePage, BritetecShapePageLayer>(objUIManager);

                    objDiagram.Pages.Add(objPage);

                    objCanvasControl.Document = Diagram;

                    // A new document has no file, so CanSave is true and SaveDialogPrompt will
                    // show a dialog.
                    FileState = EBritetecFileState.None;
                }
                finally
                {
                    objCanvasControl.EndUpdate();
                }
            }
            finally
            {
                objCanvasControl.ResumeLayout(true);
            }

            return true;
        }

        /// <summary>
        /// True only when neither LoadedFromFile nor Saved is set. It is true after New, and false
        /// after Open or any successful Save.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if ((FileState & (EBritetecFileState.LoadedFromFile | EBritetecFileState.Saved)) == 0)
                {
                    return true;
                }

                return false;
            }
        }

        public bool CanSaveAs
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Decides which path Save should use. If the stored file's directory no longer exists, the
        /// call is forced into save-as. A dialog is shown only for a document with FileState None
        /// or for save-as; otherwise it returns true with the current Filename.
        /// </summary>
        public bool SaveDialogPrompt(IWin32Window objOwner, EBritetecFileSaveOptions intOptions, out string strOutFileName)
        {
            strOutFileName = Filename;
            bool bIsSaveAs = ((intOptions & EBritetecFileSaveOptions.SaveAs) == EBritetecFileSaveOptions.SaveAs);

            if (!string.IsNullOrEmpty(strOutFileName))
            {
                string strDirectoryName = Path.GetDirectoryName(strOutFileName);

                if ((!string.IsNullOrEmpty(strDirectoryName)) && (!Directory.Exists(strDirectoryName)))
                {
                    bIsSaveAs = true;
                }
            }

            // FileState is compared to None as a whole value, so any flag, such as LoadedFromFile,
            // skips the dialog on a plain save.
            if ((FileState == EBritetecFileState.None) || bIsSaveAs)
            {
                using (SaveFileDialog objSaveFileDialog = new SaveFileDialog
                {
                    OverwritePrompt = true,
                    Title = bIsSaveAs ? "Save As" : "Save",
                    AddExtension = true,
                    DefaultExt = BritetecFileDocument.FILE_EXTENSION,
                    Filter = string.Format("ImagePrint Document (*{0})|*{0}", BritetecFileDocument.FILE_EXTENSION),
                    FilterIndex = 0,
                    AutoUpgradeEnabled = true,
                })
                {
                    // Save-as on a named document pre-fills its name and folder. Otherwise the
                    // name box shows the extension wildcard.
                    if (bIsSaveAs && !string.IsNullOrEmpty(Filename))
                    {
                        objSaveFileDialog.FileName = Path.GetFileName(Filename);
                        objSaveFileDialog.InitialDirectory = Path.GetDirectoryName(Filename);
                    }
                    else
                    {
                        objSaveFileDialog.FileName = string.Format("*{0}", BritetecFileDocument.FILE_EXTENSION);
                    }

                    // Cancel, or an empty chosen name, returns false. strOutFileName may already
                    // hold the old Filename at that point.
                    if (objSaveFileDialog.ShowDialog(objOwner) != DialogResult.OK)
                    {
                        return false;
                    }

                    strOutFileName = objSaveFileDialog.FileName;

                    if (string.IsNullOrEmpty(strOutFileName))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Converts the diagram into a file document while the Saving flag is set, then writes it.
        /// The XML goes first to a temporary file in the target folder, which is then copied over
        /// the target and deleted. A failure during serialization leaves the target file, FileState
        /// and Filename as they were.
        /// </summary>
        public bool Save(UIManager objUIManager, string strFileName)
        {
            // Create serializable file document...
            BritetecFileDataSourceContext objContext = new BritetecFileDataSourceContext(objUIManager, this);
            BritetecFileDocument objFileDocument = new BritetecFileDocument();

            // Set document flag...
            DocumentState |= EBritetecDocumentState.Saving;

            try
            {
                objFileDocument.ApplyFrom(objContext, this);
            }
            finally
            {
                DocumentState &= ~EBritetecDocumentState.Saving;
            }

            // Save completed...
            objContext.FireLoadCompleted(EventArgs.Empty);

            // Serialize to disk...
            string strFileNameWithoutExtension = Path.GetFileNameWithoutExtension(strFileName);
            string strDirectoryName = Path.GetDirectoryName(strFileName);
            // For a target such as "plan.ext" the temporary name is "plan_" followed by a random
            // file name, placed in the same directory.
            string strTempFilename = string.Format("{0}_{1}", strFileNameWithoutExtension, Path.GetRandomFileName());
            string strTempFullPath = Path.Combine(strDirectoryName, strTempFilename);

            try
            {
                using (FileStream objStream = System.IO.File.Create(strTempFullPath))
                {
                    XmlSerializationUtility.SerializeToStream(objStream, objFileDocument, true);
                }

                // Copy overwrites an existing target; the finally deletes the temporary file
                // whether the copy succeeds or throws.
                System.IO.File.Copy(strTempFullPath, strFileName, true);
            }
            finally
            {
                if (!string.IsNullOrEmpty(strTempFullPath))
                {
                    FileUtility.DeleteIfExists(strTempFullPath);
                }
            }

            // Commit saving to disk...
            FileState |= EBritetecFileState.Saved;
            Filename = strFileName;

            return true;
        }

        /// <summary>
        /// Mirror of OpenShapes: each live shape is checked against the same supported mask and
        /// converted to a new file shape of the matching class. An unsupported or unknown type
        /// throws and leaves the file shapes added so far.
        /// </summary>
        public static void SaveShapes(BritetecFileDataSourceShapeContext objContext, BritetecFileShapeCollection objFileShapes, ShapeCollection objShapes)
        {
            foreach (IBritetecShape objShape in objShapes)
            {
                EBritetecShapeSupportedTypes intShapeType = objShape.ShapeType;

                if ((objContext.SupportedShapeTypes & intShapeType) != intShapeType)
                {
                    throw new ApplicationException(string.Format("The shape of type '{0}/{1}' is not supported!", objShape.GetType().FullName, intShapeType));
                }

                switch (intShapeType)
                {
                    case EBritetecShapeSupportedTypes.GroupShape:
                        {
                            BritetecFileGroupShape objFileShape = new BritetecFileGroupShape();
                            objFileShape.ApplyFrom(objContext, objShape);
                            objFileShapes.Add(objFileShape);
                        }
                        break;

                    case EBritetecShapeSupportedTypes.ImageShape:
                        {
                            BritetecFileImageShape objFileShape = new BritetecFileImageShape();
                            objFileShape.ApplyFrom(objContext, objShape);
                            objFileShapes.Add(objFileShape);
                        }
                        break;

                    case EBritetecShapeSupportedTypes.TilesShape:
                        {
                            BritetecFileTilesShape objFileShape = new BritetecFileTilesShape();
                            objFileShape.ApplyFrom(objContext, objShape);
                            objFileShapes.Add(objFileShape);
                        }
                        break;

                    default:
                        {
                            throw new ApplicationException("Unknown shape type!");
                        }
                }
            }
        }

        #endregion

        #region Constructors & Destructors

        public BritetecDocument()
        {
        }

        #endregion

        #region Properties

        public EBritetecDocumentState DocumentState
        {
            get
            {
                return m_intDocumentState;
            }

            private set
            {
                m_intDocumentState = value;
            }
        }

        public EBritetecFileState FileState
        {
            get
            {
                return m_intFileState;
            }

            private set
            {
                m_intFileState = value;
            }
        }

        public string Filename
        {
            get
            {
                return m_strFileName;
            }

            private set
            {
                m_strFileName = value;
            }
        }

        /// <summary>
        /// Returns only the file name part of Filename, or null when the document has never been
        /// opened or saved.
        /// </summary>
        public string GetTitle()
        {
            string strFilename = Filename;

            if (!string.IsNullOrEmpty(strFilename))
            {
                return Path.GetFileName(strFilename);
            }

            return null;
        }

        /// <summary>
        /// Returns the file name only when the document was loaded from or saved to a file with a
        /// non-blank name; otherwise it returns the product name. For example, a new document shows
        /// the product name, and after saving it shows the saved file's name.
        /// </summary>
        public string GetDocumentName()
        {
            StringBuilder objTextBuilder = new StringBuilder();

            if ((FileState & (EBritetecFileState.LoadedFromFile | EBritetecFileState.Saved)) != 0)
            {
                string strFilename = Filename;

                if (!string.IsNullOrWhiteSpace(strFilename))
                {
                    if (objTextBuilder.Length > 0)
                    {
                        objTextBuilder.Append(": ");
                    }

                    objTextBuilder.Append(Path.GetFileName(strFilename));
                }
            }

            if (objTextBuilder.Length == 0)
            {
                objTextBuilder.Append(ApplicationUtility.ProductName);
            }

            return objTextBuilder.ToString();
        }

        /// <summary>
        /// Created on first access and kept until Dispose, so it is never null to callers.
        /// </summary>
        [Browsable(false)]
        public UniqueIdService UniqueIdService
        {
            get
            {
                if (m_objUniqueIdService == null)
                {
                    m_objUniqueIdService = new UniqueIdService();
                }

                return m_objUniqueIdService;
            }
        }

        /// <summary>
        /// Lets callers test for a diagram without the Diagram getter creating one.
        /// </summary>
        [Browsable(false)]
        public bool HasDiagram
        {
            get
            {
                return (m_objDiagram != null);
            }
        }

        /// <summary>
        /// Created on first access with page margins and ruler shown, then initialized through the
        /// UI manager found from this document. After Close or Dispose the next access builds a
        /// new, empty diagram.
        /// </summary>
        [Browsable(false)]
        public BritetecDiagram Diagram
        {
            get
            {
                if (m_objDiagram == null)
                {
                    m_objDiagram = new BritetecDiagram
                    {
                        ShowPageMargins = true,
                        ShowRuler = true,
                    };

                    this.GetRequiredUIManager().InitializeObject(m_objDiagram);
                    m_objDiagram.Name = "Diagram";
                }

                return m_objDiagram;
            }
        }

        #endregion

        #region Methods: Dispose

        /// <summary>
        /// Frees any allocated resources.
        /// </summary>
        /// <param name="bIsDisposing">A <see cref="System.Boolean"/> value indicating whether it is currently being disposed.</param>
        protected override void Dispose(bool bIsDisposing)
        {
            // The IsDisposed check keeps a second Dispose from disposing the diagram and id
            // service again; base.Dispose is called in every case.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objDiagram != null)
                    {
                        m_objDiagram.Dispose();
                        m_objDiagram = null;
                    }

                    if (m_objUniqueIdService != null)
                    {
                        m_objUniqueIdService.Dispose();
                        m_objUniqueIdService = null;
                    }

                    m_strFileName = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Holds Loading or Saving only while Open or Save is running; both are cleared in finally
        /// blocks.
        /// </summary>
        private EBritetecDocumentState m_intDocumentState;
        /// <summary>
        /// None for a new document, LoadedFromFile after Open, and Saved added by Save; Close
        /// resets it to None.
        /// </summary>
        private EBritetecFileState m_intFileState;
        private string m_strFileName;
        /// <summary>
        /// Null until Diagram is first read, and again after Close or Dispose.
        /// </summary>
        private BritetecDiagram m_objDiagram;
        private UniqueIdService m_objUniqueIdService;

        #endregion
    }
}
