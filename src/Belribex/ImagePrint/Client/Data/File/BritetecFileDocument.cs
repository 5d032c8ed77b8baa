/*
 * Maps an in-memory BritetecDocument to and from an object that XmlSerializer can write. ApplyFrom
 * copies the diagram's view flags, stamps the file version, and saves the shapes, page layout and
 * printer setup of the first layer of the first page. ApplyTo writes the flags back, creates a new
 * page, applies the stored printer and layout settings, loads the shapes into the page's shape
 * layer and then adds the page to the diagram. Each member has a paired ...Specified property that
 * XmlSerializer consults, so null, blank, false or empty values are left out of the file;
 * ShouldWrite ORs these together.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
//
using Privivan;
using Privivan.Ui;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using Privivan.Security;
using Privivan.Diagram;
//
using Belribex.ImagePrint.Client.Data.File;
//
namespace Belribex.ImagePrint.Client.Data.File
{
	//******************************************************************
	/// <summary>Provides an editor document for a <see cref="BritetecFileObject"/> type.</summary>
	/// <date>09/08/2022</date>
	[Serializable()]
	[XmlRoot(ElementName = "document", Namespace = BritetecFileObject.Namespace, IsNullable = false), XmlType(TypeName = "document", Namespace = BritetecFileObject.Namespace)]
	public class BritetecFileDocument : BritetecFileObject
	{
		//******************************************************************
		public const string FILE_EXTENSION = ".cipx";
		/// <summary>
		/// ApplyFrom writes the version as these two constants, giving 1.0; ApplyTo does not read
		/// Version back.
		/// </summary>
		public const int FILE_VERSION_MAJOR = 01;
		public const int FILE_VERSION_MINOR = 00;
		//
		public const EBritetecShapeSupportedTypes SupportedShapes = (EBritetecShapeSupportedTypes.ImageShape | EBritetecShapeSupportedTypes.TilesShape | EBritetecShapeSupportedTypes.GroupShape);
		//
		private BritetecFileShapeCollection m_objShapes = null;
		//******************************************************************
		public BritetecFileDocument()
		{
		}
		//******************************************************************
		[XmlElement(ElementName = "version")]
		public BritetecFileVersion Version { get; set; }

		/// <summary>
		/// XmlSerializer writes Version only when this returns true, so a document that was never
		/// filled by ApplyFrom has no version element.
		/// </summary>
		[XmlIgnore()]
		public bool VersionSpecified
		{
			get
			{
				return (Version != null);
			}
		}

		//
		[XmlElement(ElementName = "name")]
		public string Name { get; set; } = null;

		/// <summary>
		/// A whitespace-only name counts as absent, so a name of "  " is not written and reads back
		/// as the default null.
		/// </summary>
		[XmlIgnore()]
		public bool NameSpecified
		{
			get
			{
				return !string.IsNullOrWhiteSpace(((string)Name));
			}
		}

		//
		[XmlElement(ElementName = "description")]
		public string Description { get; set; } = null;

		[XmlIgnore()]
		public bool DescriptionSpecified
		{
			get
			{
				return !string.IsNullOrWhiteSpace(((string)Description));
			}
		}

		//		
		[XmlElement(ElementName = "layout")]
		public BritetecFilePageLayoutSettings PageLayout { get; set; }

		[XmlIgnore()]
		public bool PageLayoutSpecified
		{
			get
			{
				// A non-null layout is still skipped when its own ShouldWrite is false, so on read
				// the element is missing and PageLayout stays null.
				return ((PageLayout != null) && PageLayout.ShouldWrite);
			}
		}

		//
		[XmlElement(ElementName = "printer")]
		public BritetecFilePagePrinterSettings PrinterSettings { get; set; }

		[XmlIgnore()]
		public bool PrinterSettingsSpecified
		{
			get
			{
				return ((PrinterSettings != null) && PrinterSettings.ShouldWrite);
			}
		}

		//
		[XmlAttribute(AttributeName = "floatingText")]
		public bool FloatingText { get; set; } = false;

		[XmlIgnore()]
		public bool FloatingTextSpecified
		{
			get
			{
				// Returns the flag itself, so false is omitted and true is written; on read a
				// missing attribute leaves the default false, which gives the same value back. The
				// other five view flags below follow the same rule.
				return FloatingText;
			}
		}

		//
		[XmlAttribute(AttributeName = "autoScaleText")]
		public bool AutoScaleText { get; set; } = false;

		[XmlIgnore()]
		public bool AutoScaleTextSpecified
		{
			get
			{
				return AutoScaleText;
			}
		}

		//
		[XmlAttribute(AttributeName = "showGrid")]
		public bool ShowGrid { get; set; } = false;

		[XmlIgnore()]
		public bool ShowGridSpecified
		{
			get
			{
				return ShowGrid;
			}
		}

		//
		[XmlAttribute(AttributeName = "showRuler")]
		public bool ShowRuler { get; set; } = false;

		[XmlIgnore()]
		public bool ShowRulerSpecified
		{
			get
			{
				return ShowRuler;
			}
		}

		//
		[XmlAttribute(AttributeName = "showPageMargins")]
		public bool ShowPageMargins { get; set; } = false;

		[XmlIgnore()]
		public bool ShowPageMarginsSpecified
		{
			get
			{
				return ShowPageMargins;
			}
		}

		//
		[XmlAttribute(AttributeName = "showGuides")]
		public bool ShowGuides { get; set; } = false;

		[XmlIgnore()]
		public bool ShowGuidesSpecified
		{
			get
			{
				return ShowGuides;
			}
		}

		//
		[XmlArray("shapes"), XmlArrayItem(typeof(BritetecFileImageShape)), XmlArrayItem(typeof(BritetecFileGroupShape)), XmlArrayItem(typeof(BritetecFileTilesShape))]
		public BritetecFileShapeCollection Shapes
		{
			get
			{
				// Created on first access so XmlSerializer can add deserialized shapes to the
				// collection returned by this get-only property.
				if (m_objShapes == null)
				{
					m_objShapes = new BritetecFileShapeCollection();
				}
				return (m_objShapes);
			}
		}

		[XmlIgnore()]
		public bool ShapesSpecified
		{
			get
			{
				// Checks the field rather than Shapes, so asking whether to write does not create
				// an empty collection.
				return (m_objShapes != null) && m_objShapes.ShouldWrite;
			}
		}

		//
		[XmlIgnore()]
		public override bool ShouldWrite
		{
			get
			{
				// The document is written if the base or any single member has something to store.
				return base.ShouldWrite ||
					VersionSpecified ||
					NameSpecified ||
					DescriptionSpecified ||
					PageLayoutSpecified ||
					PrinterSettingsSpecified ||
					FloatingTextSpecified ||
					AutoScaleTextSpecified ||
					ShowGridSpecified ||
					ShowRulerSpecified ||
					ShowPageMarginsSpecified ||
					ShowGuidesSpecified ||
					ShapesSpecified;
			}
		}
		//******************************************************************
		public override void ApplyFrom(IBritetecFileDataSourceContext objContext, object objObject)
		{
			// Runs the base mapping first, then casts the source; a source that is not a
			// BritetecDocument throws InvalidCastException.
			base.ApplyFrom(objContext, objObject);
			//
			BritetecDocument objDocument = ((BritetecDocument)(objObject));
			//
			Version = new BritetecFileVersion();
			// Version is replaced on every call with the current format constants.
			Version.Major = BritetecFileDocument.FILE_VERSION_MAJOR;
			Version.Minor = BritetecFileDocument.FILE_VERSION_MINOR;
			//
			if (objDocument.HasDiagram)
			{
				BritetecDiagram objDiagram = ((BritetecDiagram)(objDocument.Diagram));
				//
				FloatingText = objDiagram.FloatingText;
				AutoScaleText = objDiagram.AutoScaleText;
				ShowGrid = objDiagram.ShowGrid;
				ShowRuler = objDiagram.ShowRuler;
				ShowPageMargins = objDiagram.ShowPageMargins;
				ShowGuides = objDiagram.ShowGuides;
				//
				if (objDiagram.HasPages)
				{
					// Only the first page is saved, and below only its first layer; any further
					// pages or layers are not written.
					ShapePage objPage = (ShapePage)(objDiagram.Pages[0]);
					if (objPage.SupportsChildren)
					{
						if (((CanvasPage)(objPage)).HasLayers)
						{
							// The shape context limits conversion to the kinds in SupportedShapes:
							// image, tiles and group shapes.
							BritetecFileDataSourceShapeContext objShapeContext = new BritetecFileDataSourceShapeContext(objContext, objDiagram, objPage, BritetecFileDocument.SupportedShapes);

							ShapePageLayer objShapeLayer = ((ShapePageLayer)(objPage.Layers[0]));

							BritetecDocument.SaveShapes(objShapeContext, Shapes, objShapeLayer.Shapes);

							// Layout and printer setup are saved only on this path, so a page
							// without child support or without layers leaves PageLayout and
							// PrinterSettings as they were.
							SavePageLayoutAndPrinterSetup(objPage);
						}
					}
				}
			}
		}
		//******************************************************************
		public override void ApplyTo(IBritetecFileDataSourceContext objContext, object objObject)
		{
			base.ApplyTo(objContext, objObject);
			//
			BritetecDocument objDocument = ((BritetecDocument)(objObject));
			BritetecDiagram objDiagram = ((BritetecDiagram)(objDocument.Diagram));
			//
			objDiagram.FloatingText = FloatingText;
			objDiagram.AutoScaleText = AutoScaleText;
			objDiagram.ShowGrid = ShowGrid;
			objDiagram.ShowRuler = ShowRuler;
			objDiagram.ShowPageMargins = ShowPageMargins;
			objDiagram.ShowGuides = ShowGuides;
			//
			UIManager objUIManager = objContext.UIManager;
			//
			BritetecShapePage objPage = ((BritetecShapePage)(objDiagram.CreatePage<BritetecShapePage, BritetecShapePageLayer>(objUIManager, EBritetecCreateShapePageOptions.None)));
			//
			LoadPageLayoutAndPrinterSetup(objContext, objPage);
			//
			BritetecShapePageLayer objLayer = ((BritetecShapePageLayer)(objPage.Layers.GetLayerByType<BritetecShapePageLayer>()));
			//
			BritetecFileDataSourceShapeContext objShapeContext = new BritetecFileDataSourceShapeContext(objContext, objDiagram, objPage, BritetecFileDocument.SupportedShapes);
			//
			objPage.SuspendUpdateConnectorBounds();
			try
			{
				if (ShapesSpecified)
				{
					// Page layout change events are suppressed during the bulk open and resumed in
					// finally whether or not OpenShapes succeeds.
					objLayer.SuspendPageLayoutChangedEvent();
					try
					{
						BritetecDocument.OpenShapes(objShapeContext, objLayer.Shapes, this.Shapes);
					}
					finally
					{
						objLayer.ResumePageLayoutChangedEvent(true);
					}
				}
				// The page is added only after its shapes are in place, and it is added even when
				// the file held no shapes.
				objDiagram.Pages.Add(objPage);
			}
			finally
			{
				objPage.ResumeUpdateConnectorBounds();
			}
		}
		//******************************************************************
		protected void SavePageLayoutAndPrinterSetup(CanvasPage objPage)
		{
			// PageLayout is replaced on every call; PrinterSettings is replaced only when the page
			// has a print document, otherwise any earlier value is kept.
			PageLayout = BritetecFilePageLayoutSettings.FromPage(objPage);
			//
			if (objPage.HasPrintDocument)
			{
				PrinterSettings = BritetecFilePagePrinterSettings.FromPrintDocument(objPage.PrintDocument);
			}
		}
		//******************************************************************
		protected void LoadPageLayoutAndPrinterSetup(IBritetecFileDataSourceContext objContext, CanvasPage objPage)
		{
			// Printer settings go to the page's print document before the layout is applied to the
			// page; each is skipped when its ...Specified check is false.
			if (PrinterSettingsSpecified)
			{
				PrinterSettings.ApplyPrinterSettings(objContext, objPage.PrintDocument);
			}
			//
			if (PageLayoutSpecified)
			{
				PageLayout.ApplyPageLayout(objContext, objPage);
			}
		}
		//******************************************************************
	}
	//******************************************************************
}
