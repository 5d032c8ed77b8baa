/*
 * Round-trips a tree of UI elements through the XML object document. The document is filled from
 * the live objects, written and read back with the standard XmlSerializer, and then turned back
 * into objects through a context that hands out the UI manager's services. Before the read
 * document rebuilds the objects, the test adds the supported assemblies to it again. The checks
 * compare values, child order, the parent link and the site of the copy.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Privivan.Ui;
using Privivan.Ui.Serialization;
using Xunit;

namespace ImagePrint.Tests
{
    public class UIObjectRoundTripTests
    {
        /// <summary>
        /// Accepts children and carries one string property, which is enough to see that values and
        /// child lists survive the trip.
        /// </summary>
        public class Shape : UIElement
        {
            private string m_strCaption;

            public override bool SupportsChildren
            {
                get { return true; }
            }

            public string Caption
            {
                get { return m_strCaption; }
                set { m_strCaption = value; }
            }
        }

        private sealed class Context : IUISerializationContext
        {
            private readonly UIManager m_objManager;
            public Context(UIManager objManager) { m_objManager = objManager; }
            /// <summary>
            /// Every service request is forwarded to the UI manager.
            /// </summary>
            public object GetService(Type objServiceType) { return m_objManager.GetService(objServiceType); }
        }

        /// <summary>
        /// Lists the assemblies the document may resolve types from: the test assembly for Shape,
        /// the UI library for UIElement and the core library for string.
        /// </summary>
        private static XmlUIObjectDocument NewDocument()
        {
            var objDocument = new XmlUIObjectDocument();
            objDocument.SupportedAssemblies.Add(typeof(Shape).Assembly);
            objDocument.SupportedAssemblies.Add(typeof(UIElement).Assembly);
            objDocument.SupportedAssemblies.Add(typeof(string).Assembly);
            return objDocument;
        }

        [Fact]
        public void ElementComesBackWithItsChildrenSitedAndParented()
        {
            using (var objManager = new UIManager())
            {
                var objContext = new Context(objManager);
                var objRoot = new Shape { Caption = "root" };
                objRoot.Children.Add(new Shape { Caption = "first" });
                objRoot.Children.Add(new Shape { Caption = "second" });

                var objDocument = NewDocument();
                objDocument.Serialize(objContext, objRoot);
                var objSerializer = new XmlSerializer(typeof(XmlUIObjectDocument));
                var objWriter = new StringWriter();
                // The second stage: the document object itself is written as XML text.
                objSerializer.Serialize(objWriter, objDocument);

                var objRead = (XmlUIObjectDocument)objSerializer.Deserialize(new StringReader(objWriter.ToString()));
                foreach (var objAssembly in NewDocument().SupportedAssemblies)
                    objRead.SupportedAssemblies.Add(objAssembly);
                // Deserialize returns the top-level objects, and the root is the first of them.
                var objCopy = (Shape)objRead.Deserialize(objContext)[0];

                Assert.NotSame(objRoot, objCopy);
                Assert.Equal("root", objCopy.Caption);
                Assert.Equal(2, objCopy.Children.Count);
                Assert.Equal("second", ((Shape)objCopy.Children[1]).Caption);
                // The children are the copy's own, and the copies are sited by the context's manager.
                Assert.Same(objCopy, ((Shape)objCopy.Children[0]).Parent);
                Assert.NotNull(objCopy.Site);
            }
        }
    }
}
