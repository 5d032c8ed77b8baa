/*
 * Round-trips points and rectangles through text with the invariant culture and rebuilds a point
 * from its instance descriptor. It also checks a paper source collection that only AddReadOnly
 * fills.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using Privivan.Drawing;
using Privivan.Drawing.Printing;
using Xunit;

namespace ImagePrint.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void PointAndRectangleTextRoundTrips()
        {
            var objPointConverter = new PointFConverter();
            var objRectangleConverter = new RectangleFConverter();
            CultureInfo objCulture = CultureInfo.InvariantCulture;

            string strPoint = objPointConverter.ConvertToString(null, objCulture, new PointF(1.5f, -2f));
            Assert.Equal(new PointF(1.5f, -2f), objPointConverter.ConvertFromString(null, objCulture, strPoint));
            // A single number is used for both coordinates, so "3" gives (3, 3).
            Assert.Equal(new PointF(3, 3), objPointConverter.ConvertFromString(null, objCulture, "3"));

            var rcValue = new RectangleF(1, 2, 30, 40);
            string strRectangle = objRectangleConverter.ConvertToString(null, objCulture, rcValue);
            Assert.Equal(rcValue, objRectangleConverter.ConvertFromString(null, objCulture, strRectangle));
            // Two numbers don't describe a rectangle, so parsing them throws instead of filling
            // the missing values.
            Assert.Throws<ArgumentException>(() => objRectangleConverter.ConvertFromString(null, objCulture, "1, 2"));
        }

        [Fact]
        public void PointDescribesItsConstructor()
        {
            var objDescriptor = (InstanceDescriptor)new PointFConverter().ConvertTo(new PointF(4, 5), typeof(InstanceDescriptor));

            // Invoke calls the constructor named by the descriptor with its stored arguments and
            // gives back an equal point.
            Assert.Equal(new PointF(4, 5), objDescriptor.Invoke());
        }

        [Fact]
        public void ReadOnlyCollectionsAreFilledByTheirOwnerOnly()
        {
            var objSources = new PrinterPaperSourceCollection();
            objSources.AddReadOnly(new PrinterPaperSource(PaperSourceKind.Upper, "Upper tray"));

            // Lookups go by paper source kind: Upper is found, while Lower was never added.
            Assert.True(objSources.TryGetValue(PaperSourceKind.Upper, out PrinterPaperSource objSource));
            Assert.Equal("Upper tray", objSource.SourceName);
            Assert.False(objSources.TryGetValue(PaperSourceKind.Lower, out _));
            // Adding through the IList interface is refused, so callers can't fill the collection
            // past AddReadOnly.
            Assert.Throws<NotSupportedException>(() => ((IList<PrinterPaperSource>)objSources).Add(objSource));
        }
    }
}
