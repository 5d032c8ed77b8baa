/*
 * Checks the serialization visibility that TypeDescriptor reports for marked and unmarked
 * properties. It also checks that XmlTypeInfoCollection lookups by Type only find entries whose
 * TypeObject is set.
 */
using System;
using System.ComponentModel;
using Privivan.Ui.Serialization;
using Xunit;

namespace ImagePrint.Tests
{
    public class SerializationTests
    {
        private class Sample
        {
            public int Plain { get; set; }

            [UISerializableProperty(EUISerializationVisibility.Hidden)]
            public int Skipped { get; set; }

            [UISerializableProperty(EUISerializationVisibility.Content)]
            public object Inner { get; } = new object();
        }

        /// <summary>
        /// Plain has no UISerializableProperty attribute, yet the test expects a non-null result
        /// reporting Visible and ByReference. The AttributeCollection indexer falls back to a
        /// default instance of the attribute type when none is applied.
        /// </summary>
        private static UISerializablePropertyAttribute VisibilityOf(string strProperty)
        {
            // The serializer reads the attribute from the descriptor without a null check.
            return (UISerializablePropertyAttribute)TypeDescriptor.GetProperties(typeof(Sample))[strProperty].Attributes[typeof(UISerializablePropertyAttribute)];
        }

        [Fact]
        public void UnmarkedPropertyIsWrittenAndMarkedOnesKeepTheirVisibility()
        {
            Assert.Equal(EUISerializationVisibility.Visible, VisibilityOf("Plain").Visibility);
            Assert.Equal(EUISerializationVisibility.Hidden, VisibilityOf("Skipped").Visibility);
            Assert.Equal(EUISerializationVisibility.Content, VisibilityOf("Inner").Visibility);
            Assert.Equal(EUISerializationAssignment.ByReference, VisibilityOf("Plain").Assignment);
        }

        [Fact]
        public void TypeTableFindsTypesByTheirResolvedType()
        {
            // Only the string entry has TypeObject set. The int entry carries just its name.
            var colTypes = new XmlTypeInfoCollection
            {
                new XmlTypeInfo { FullName = typeof(string).FullName, TypeObject = typeof(string) },
                new XmlTypeInfo { FullName = typeof(int).FullName },
            };

            Assert.Equal(0, colTypes.IndexOf(typeof(string)));
            // An entry read from XML has no resolved type yet, so it is not found by type.
            Assert.Equal(-1, colTypes.IndexOf(typeof(int)));
            Assert.False(colTypes.TryGetItem(typeof(int), out _));
        }
    }
}
