/*
 * Extends the file data source context with the diagram, the page and the allowed shape kinds that
 * shape loading works against. Both constructors set the same fields; the first copies the UI
 * manager and document out of an existing context.
 */
using Privivan.Diagram;
using Privivan.Ui;

namespace Belribex.ImagePrint.Client.Data
{
	public class BritetecFileDataSourceShapeContext : BritetecFileDataSourceContext
	{
		/// <summary>
		/// The chained call reads UIManager and Document from objDocumentContext, so a null context
		/// throws NullReferenceException before any field is set.
		/// </summary>
		public BritetecFileDataSourceShapeContext(IBritetecFileDataSourceContext objDocumentContext, BritetecDiagram objDiagram, ShapePage objPage, EBritetecShapeSupportedTypes intSupportedShapeTypes)
			: this(objDocumentContext.UIManager, objDocumentContext.Document, objDiagram, objPage, intSupportedShapeTypes)
		{
		}

		public BritetecFileDataSourceShapeContext(UIManager objUIManager, BritetecDocument objDocument, BritetecDiagram objDiagram, ShapePage objPage, EBritetecShapeSupportedTypes intSupportedShapeTypes)
			: base(objUIManager, objDocument)
		{
			Diagram = objDiagram;
			Page = objPage;
			SupportedShapeTypes = intSupportedShapeTypes;
		}


		public BritetecDiagram Diagram { get; private set; }

		public ShapePage Page { get; private set; }
		public EBritetecShapeSupportedTypes SupportedShapeTypes { get; private set; }
	}
}
