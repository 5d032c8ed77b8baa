/*
 * A group shape that reports its kind as GroupShape, so the document's shape mapping and the
 * supported-type mask can recognize it. BritetecDocument.OpenShapes builds one through
 * CreateDefault before applying file data to it.
 */
namespace Belribex.ImagePrint.Client.Data
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Privivan.Collections;
    using Privivan.Diagram;
    using Privivan.Diagram.Shapes;
    using Privivan.Drawing;
    using Privivan.Ui;
    using Privivan.Ui.Forms;

    public class BritetecGroupShape : GroupShape, IBritetecGroupShape
    {
        #region Constructors & Destructors

        public BritetecGroupShape()
        {
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public EBritetecShapeSupportedTypes ShapeType
        {
            get
            {
                return EBritetecShapeSupportedTypes.GroupShape;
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
            // The shape holds no resources of its own, so only the base class releases anything.
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                }
            }

            base.Dispose(bIsDisposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The page must resolve a UI manager. Drag, grouping and bounds are set before
        /// InitializeObject, and the shape is returned without being added to any collection; the
        /// caller adds it.
        /// </summary>
        public static BritetecGroupShape CreateDefault(ShapePage objPage, in RectangleF rcBounds, EBritetecShapeCreateOptions intOptions)
        {
            UIManager objUIManager = objPage.GetRequiredUIManager();

            BritetecGroupShape objShape = new BritetecGroupShape
            {
                AllowDrag = true,
                AllowGroup = true,
                Bounds = rcBounds,
            };

            objUIManager.InitializeObject(objShape);

            return objShape;
        }

        #endregion
    }
}
