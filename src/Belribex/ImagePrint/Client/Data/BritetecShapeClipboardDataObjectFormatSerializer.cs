/*
 * Configures the XML clipboard serializer for shapes by naming the assemblies whose types it
 * supports. A shared Default instance is provided, and the class is sealed, so this assembly list
 * is fixed.
 */
namespace Belribex.ImagePrint.Client.Data
{
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using Privivan.Diagram.Shapes;
    using Privivan.Drawing;
    using Privivan.Reflection;

    public sealed class BritetecShapeClipboardDataObjectFormatSerializer : XmlShapeClipboardDataObjectFormatSerializer
    {
        #region Constructors & Destructors

        public BritetecShapeClipboardDataObjectFormatSerializer()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds six assemblies to the supported set: the shape library, the one holding
        /// IBritetecShape, the one with Brush2D, the core library of int, System.Drawing through
        /// Point, and Windows Forms through Control.
        /// </summary>
        protected sealed override void PopulateSupportedAssemblies(AssemblyCollection objSupportedAssemblies)
        {
            objSupportedAssemblies.AddRange(new Assembly[] 
            {
                typeof(Privivan.Diagram.Shapes.IShape).Assembly,
                typeof(IBritetecShape).Assembly,
                typeof(Brush2D).Assembly,
                typeof(int).Assembly,
                typeof(Point).Assembly,
                typeof(Control).Assembly
            });
        }

        #endregion

        #region Fields

        public static readonly BritetecShapeClipboardDataObjectFormatSerializer Default = new BritetecShapeClipboardDataObjectFormatSerializer();

        #endregion
    }
}
