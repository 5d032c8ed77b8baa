/*
 * Writes an object graph into an XmlUIObjectDocument, turns that document into XML text with
 * XmlSerializer, reads it back and rebuilds the objects for comparison. Node carries a plain, an
 * enum, a color, a default-valued, a reference, two content and a hidden property, and Bag is a
 * list type with a property of its own. A document with no supported assemblies rejects the graph,
 * so the writing and the reading documents are both given the same three assemblies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using Privivan.Ui.Serialization;
using Xunit;

namespace ImagePrint.Tests
{
    public class RoundTripTests
    {
        public enum EKind { A, B, C }

        public class Settings
        {
            public int Level { get; set; }
        }

        public class Bag : List<string>
        {
            /// <summary>
            /// Get-only and marked Content, so its items are expected to come back in the list the
            /// object already holds.
            /// </summary>
            [UISerializableProperty(EUISerializationVisibility.Content)] public List<string> Extra { get; } = new List<string>();
        }

        public class Node
        {
            public string Name { get; set; }
            public EKind Kind { get; set; }
            public Color Fill { get; set; }
            /// <summary>
            /// The initializer equals the DefaultValue, so an unchanged value is expected to be
            /// left out of the XML.
            /// </summary>
            [DefaultValue(7)] public int Seven { get; set; } = 7;
            public Node Partner { get; set; }
            [UISerializableProperty(EUISerializationVisibility.Content)] public List<Node> Children { get; } = new List<Node>();
            [UISerializableProperty(EUISerializationVisibility.Content)] public Settings Settings { get; } = new Settings();
            /// <summary>
            /// Hidden: the value must neither be written nor come back.
            /// </summary>
            [UISerializableProperty(EUISerializationVisibility.Hidden)] public string Secret { get; set; }
            public Bag Bag { get; set; }
        }

        private class Context : IUISerializationContext
        {
            public object GetService(Type objServiceType) { return null; }
        }

        private static XmlUIObjectDocument NewDocument()
        {
            var objDocument = new XmlUIObjectDocument();
            // The test's own types, the core library for int and System.Drawing for Color.
            objDocument.SupportedAssemblies.Add(typeof(Node).Assembly);
            objDocument.SupportedAssemblies.Add(typeof(int).Assembly);
            objDocument.SupportedAssemblies.Add(typeof(Color).Assembly);
            return objDocument;
        }

        private static Node RoundTrip(Node objNode, out string strXml)
        {
            var objDocument = NewDocument();
            objDocument.Serialize(new Context(), objNode);
            var objSerializer = new XmlSerializer(typeof(XmlUIObjectDocument));
            var objWriter = new StringWriter();
            objSerializer.Serialize(objWriter, objDocument);
            strXml = objWriter.ToString();

            var objRead = (XmlUIObjectDocument)objSerializer.Deserialize(new StringReader(strXml));
            // The read document gets the same assemblies before Deserialize, so the rebuilding
            // side accepts the same types as the writing side.
            foreach (var objAssembly in NewDocument().SupportedAssemblies)
                objRead.SupportedAssemblies.Add(objAssembly);
            var objItems = objRead.Deserialize(new Context());
            // One root object was written, so exactly one item must come back.
            Assert.Equal(1, objItems.Count);
            return (Node)objItems[0];
        }

        [Fact]
        public void ObjectsComeBackWithValuesSharedReferencesAndContent()
        {
            var objB = new Node { Name = "b" };
            // Secret is set only so the test can prove a Hidden property is dropped.
            var objA = new Node { Name = "a", Kind = EKind.C, Fill = Color.Red, Partner = objB, Secret = "s" };
            objA.Children.Add(objB);
            // Child "c" points back to the root, closing a cycle in the graph.
            objA.Children.Add(new Node { Name = "c", Partner = objA });
            objA.Settings.Level = 5;

            var objCopy = RoundTrip(objA, out string strXml);

            Assert.Equal("a", objCopy.Name);
            Assert.Equal(EKind.C, objCopy.Kind);
            Assert.Equal(Color.Red, objCopy.Fill);
            Assert.Equal(5, objCopy.Settings.Level);
            Assert.Equal(2, objCopy.Children.Count);
            // One object written once and referred to twice comes back as one object; a cycle
            // back to the root closes on the root.
            Assert.Same(objCopy.Partner, objCopy.Children[0]);
            Assert.Same(objCopy, objCopy.Children[1].Partner);
            // Hidden properties and default values are not written.
            Assert.Null(objCopy.Secret);
            Assert.DoesNotContain("Secret", strXml);
            Assert.DoesNotContain("\"Seven\"", strXml);
        }

        [Fact]
        public void ListWrittenByValueGetsItsItemsAndPropertiesOnce()
        {
            // "x" is a list item and "y" sits in Extra, so each of the two must come back once and
            // in its own place.
            var objNode = new Node { Bag = new Bag { "x" } };
            objNode.Bag.Extra.Add("y");

            var objCopy = RoundTrip(objNode, out _);

            Assert.Equal(new[] { "x" }, objCopy.Bag);
            Assert.Equal(new[] { "y" }, objCopy.Bag.Extra);
        }

        [Fact]
        public void TypesOfAssembliesNotSupportedAreRejected()
        {
            var objDocument = new XmlUIObjectDocument();
            // A fresh document has no supported assemblies, so even a simple Node is refused with
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => objDocument.Serialize(new Context(), new Node { Name = "x" }));
        }
    }
}
