/*
 * Round-trips page documents through XmlSerializer and checks what the written XML holds. Write
 * serializes a document to a string and Read turns such a string back into a document, so each
 * test builds a document and either passes it through both or parses Write's output with LINQ to
 * XML. The tests cover nested tiles and image shapes, a custom paper size in centimetres, the
 * default values left out of the file, and when a document has anything to write at all.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using Belribex.ImagePrint.Client.Data;
using Belribex.ImagePrint.Client.Data.File;
using Privivan.Drawing;
using Xunit;

namespace ImagePrint.Tests
{
    public class FileFormatTests
    {
        /// <summary>
        /// Element names in the written XML are in this namespace, so element lookups qualify them
        /// with it, while attributes such as showRuler are looked up without it.
        /// </summary>
        private static readonly XNamespace s_objNamespace = BritetecFileObject.Namespace;

        private static string Write(BritetecFileDocument objDocument)
        {
            using (StringWriter objWriter = new StringWriter())
            {
                // A new serializer for the document type is made on each call; the writer's text
                // is then the whole XML document.
                new XmlSerializer(typeof(BritetecFileDocument)).Serialize(objWriter, objDocument);
                return objWriter.ToString();
            }
        }

        private static BritetecFileDocument Read(string strXml)
        {
            return (BritetecFileDocument)new XmlSerializer(typeof(BritetecFileDocument)).Deserialize(new StringReader(strXml));
        }

        [Fact]
        public void DocumentWithTilesAndImageRoundTrips()
        {
            BritetecFileDocument objDocument = new BritetecFileDocument
            {
                Version = new BritetecFileVersion { Major = BritetecFileDocument.FILE_VERSION_MAJOR, Minor = BritetecFileDocument.FILE_VERSION_MINOR },
                Name = "Page",
                ShowGrid = true,
            };
            // Tiles at x 1, y 2, width 3, height 4, with margins built from TileMarginsF(0.5f,
            // 0f), and one image shape as their child.
            BritetecFileTilesShape objTiles = new BritetecFileTilesShape
            {
                Bounds = new BritetecFileRectangleF(1f, 2f, 3f, 4f),
                Margins = BritetecFileTileMarginsF.FromTileMarginsF(new TileMarginsF(0.5f, 0f)),
            };
            objTiles.Shapes.Add(new BritetecFileImageShape
            {
                Bounds = new BritetecFileRectangleF(0f, 0f, 1f, 1.5f),
                LockAspectRatio = true,
                CropShapeType = EBritetecFileImageCropShapeType.Heart,
            });
            objDocument.Shapes.Add(objTiles);

            BritetecFileDocument objRead = Read(Write(objDocument));

            Assert.Equal("Page", objRead.Name);
            Assert.Equal(BritetecFileDocument.FILE_VERSION_MAJOR, objRead.Version.Major);
            Assert.True(objRead.ShowGrid);
            // ShowRuler was never set, so it reads back as false.
            Assert.False(objRead.ShowRuler);
            // The image comes back as a child of the tiles, not of the document.
            BritetecFileTilesShape objReadTiles = Assert.IsType<BritetecFileTilesShape>(Assert.Single(objRead.Shapes));
            Assert.Equal(new RectangleF(1f, 2f, 3f, 4f), objReadTiles.Bounds.ToRectangleF());
            Assert.Equal(new TileMarginsF(0.5f, 0f), objReadTiles.Margins.ToTileMarginsF());
            BritetecFileImageShape objReadImage = Assert.IsType<BritetecFileImageShape>(Assert.Single(objReadTiles.Shapes));
            Assert.Equal(new RectangleF(0f, 0f, 1f, 1.5f), objReadImage.Bounds.ToRectangleF());
            Assert.True(objReadImage.LockAspectRatio);
            Assert.Equal(EBritetecFileImageCropShapeType.Heart, objReadImage.CropShapeType);
        }

        [Fact]
        public void CustomPaperInCentimetresLoadsAtItsSize()
        {
            BritetecFileDocument objDocument = new BritetecFileDocument { PageLayout = new BritetecFilePageLayoutSettings { PaperSize = BritetecFilePaperSizeF.FromPaperSize(new CustomPaperSizeF(20f, 25f, EScaleUnit.Centimeter)) } };

            // The size is read back by matching it against the standard printer paper sizes in
            // centimetres; a 20 by 25 cm paper comes back at 20 by 25 to three decimal places.
            StandardPaperSizeF objPaper = Read(Write(objDocument)).PageLayout.PaperSize.ToStandardPaperSizeF(StandardPaperSizeF.StandardPrinterPaperSizes, EScaleUnit.Centimeter);

            Assert.Equal(20f, objPaper.Width, 3);
            Assert.Equal(25f, objPaper.Height, 3);
        }

        [Fact]
        public void DefaultValuesAreLeftOutOfTheFile()
        {
            // The name is only blanks, so it counts as blank and is not written.
            BritetecFileDocument objDocument = new BritetecFileDocument { Name = "  ", ShowRuler = true };
            // Bounds of x 0, y 5, width 2, height 0: the two zero values are left out and y is
            // written as the text 5.
            BritetecFileImageShape objImage = new BritetecFileImageShape { Bounds = new BritetecFileRectangleF(0f, 5f, 2f, 0f) };
            objDocument.Shapes.Add(objImage);

            XElement objRoot = XDocument.Parse(Write(objDocument)).Root;

            // Flags are written only when set, a blank name not at all.
            Assert.Equal("true", (string)objRoot.Attribute("showRuler"));
            Assert.Null(objRoot.Attribute("showGrid"));
            Assert.Null(objRoot.Element(s_objNamespace + "name"));
            // Zero coordinates, the rectangle outline, no lock and shape ids are not written.
            XElement objImageElement = objRoot.Element(s_objNamespace + "shapes").Element(s_objNamespace + "imageShape");
            XElement objBounds = objImageElement.Element(s_objNamespace + "bounds");
            Assert.Null(objBounds.Element(s_objNamespace + "x"));
            Assert.Equal("5", (string)objBounds.Element(s_objNamespace + "y"));
            Assert.Null(objBounds.Element(s_objNamespace + "height"));
            Assert.Null(objImageElement.Attribute("shape"));
            Assert.Null(objImageElement.Attribute("lockAspectRatio"));
            Assert.Null(objImageElement.Attribute("id"));
        }

        [Fact]
        public void EmptyDocumentHasNothingToWrite()
        {
            BritetecFileDocument objDocument = new BritetecFileDocument();
            // ShouldWrite tells whether the document holds anything that would be written.
            Assert.False(objDocument.ShouldWrite);

            objDocument.Shapes.Add(new BritetecFileGroupShape());
            // A group with nothing of its own set is still nothing to write.
            Assert.False(objDocument.ShouldWrite);

            // Setting ShowGuides alone is enough to give the document something to write.
            objDocument.ShowGuides = true;
            Assert.True(objDocument.ShouldWrite);
        }
    }
}
