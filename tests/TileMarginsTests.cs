/*
 * Tests the tile margins value type and the converter that turns it into text and back. Text is
 * read in the display unit (millimetres here) and stored in the system unit (centimetres), and
 * written back the other way. The converter finds the scale unit manager by asking the descriptor
 * context's instance for a service; with no context it yields empty margins and empty text.
 * Further tests check the paddings derived for painting and hit testing, and the shortest instance
 * descriptor chosen to rebuild a value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using Belribex.ImagePrint.Client.Data;
using Privivan.Drawing;
using Xunit;

namespace ImagePrint.Tests
{
    public class TileMarginsTests
    {
        /// <summary>
        /// A property grid context whose object gives the scale unit manager (and no culture
        /// manager, so the culture given to the converter is used).
        /// </summary>
        private sealed class UnitContext : ITypeDescriptorContext, IServiceProvider
        {
            private readonly ScaleUnitManager m_objScaleUnitManager;

            public UnitContext(ScaleUnitManager objScaleUnitManager)
            {
                m_objScaleUnitManager = objScaleUnitManager;
            }

            public object GetService(Type objServiceType)
            {
                // Only the interface type is served; a request for the concrete ScaleUnitManager
                // type or for any other service gets null.
                return objServiceType == typeof(IScaleUnitManager) ? m_objScaleUnitManager : null;
            }

            public IContainer Container => null;
            /// <summary>
            /// Instance is the context itself, so a service lookup on the edited object lands in
            /// GetService above.
            /// </summary>
            public object Instance => this;
            public PropertyDescriptor PropertyDescriptor => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }

        /// <summary>
        /// Centimetres as system unit and millimetres as display unit mean every 10 units of text
        /// become 1 stored unit.
        /// </summary>
        private static ScaleUnitManager CreateMetricManager()
        {
            ScaleUnitManager objManager = new ScaleUnitManager();
            objManager.SupportedUnits.AddRange(ScaleUnitManager.DefaultSupportedMetricUnits);
            objManager.SystemUnit = EScaleUnit.Centimeter;
            objManager.DisplayUnit = EScaleUnit.Millimeter;
            return objManager;
        }

        [Fact]
        public void TextInDisplayUnitsIsStoredInTheSystemUnit()
        {
            using (ScaleUnitManager objManager = CreateMetricManager())
            {
                ScaleUnitTileMarginsFConverter objConverter = new ScaleUnitTileMarginsFConverter();
                UnitContext objContext = new UnitContext(objManager);
                CultureInfo objCulture = CultureInfo.InvariantCulture;

                // The first entry carries no unit and is read in millimetres: 20 mm is stored as 2
                // cm. The second names inches: 1 in is stored as 2.54 cm. The horizontal value
                // comes first.
                TileMarginsF objBoth = (TileMarginsF)objConverter.ConvertFrom(objContext, objCulture, "20, 1 in");
                // "7" is read as 7 mm and stored as 0.7 cm.
                TileMarginsF objOne = (TileMarginsF)objConverter.ConvertFrom(objContext, objCulture, "7");
                // Only the second entry of "x, 10" is a number: 10 mm is stored as 1 cm
                // vertically.
                TileMarginsF objBad = (TileMarginsF)objConverter.ConvertFrom(objContext, objCulture, "x, 10");

                Assert.Equal(2f, objBoth.Horizontal, 3);
                Assert.Equal(2.54f, objBoth.Vertical, 3);
                // One value sets both sides; an entry that does not parse counts as zero.
                Assert.Equal(new TileMarginsF(0.7f), objOne);
                Assert.Equal(0f, objBad.Horizontal);
                Assert.Equal(1f, objBad.Vertical, 3);
                // Writing reverses the conversion: 2 cm and 2.54 cm become 20 mm and 25.4 mm, each
                // followed by its unit and joined by a comma.
                Assert.Equal("20 mm, 25.4 mm", objConverter.ConvertTo(objContext, objCulture, new TileMarginsF(2f, 2.54f), typeof(string)));
            }
        }

        [Fact]
        public void TextWithoutAUnitContextIsEmpty()
        {
            ScaleUnitTileMarginsFConverter objConverter = new ScaleUnitTileMarginsFConverter();

            // A null context gives no unit manager. The text therefore converts to empty margins
            // rather than to 5 and 3, and the margins convert to an empty string.
            Assert.Equal(TileMarginsF.Empty, objConverter.ConvertFrom(null, CultureInfo.InvariantCulture, "5, 3"));
            Assert.Equal(string.Empty, objConverter.ConvertTo(null, CultureInfo.InvariantCulture, new TileMarginsF(5f, 3f), typeof(string)));
        }

        [Fact]
        public void MarginsPaddingsTakeNoNegativeValues()
        {
            // Painting spaces the tiles after each tile (right and bottom), hit testing widens
            // each tile before it (left and top); negative margins count as none.
            PaddingF objPaint = new TileMarginsF(-1f, 2f).ToPaintPaddingF();
            // The paint padding keeps only the vertical 2, because the horizontal -1 drops to 0.
            // The hit test padding keeps only the horizontal 3, because the vertical -4 drops to
            // 0.
            PaddingF objHitTest = new TileMarginsF(3f, -4f).ToHitTestPaddingF();

            Assert.Equal(new PaddingF(0f, 0f, 0f, 2f), objPaint);
            Assert.Equal(new PaddingF(3f, 0f, 0f, 0f), objHitTest);
            // A negative vertical of -4 is enough for IsPositive to be false.
            Assert.False(new TileMarginsF(3f, -4f).IsPositive);
        }

        [Fact]
        public void MarginsDescribeThemselvesWithTheShortestForm()
        {
            // All gives the shared value when both sides match, and -1 when they differ.
            Assert.Equal(4f, new TileMarginsF(4f).All);
            Assert.Equal(-1f, new TileMarginsF(4f, 6f).All);

            // Empty is described by its static member, equal sides by the one-argument constructor
            // and different sides by the two-argument one. Invoking a descriptor rebuilds an equal
            // value.
            TileMarginsF.Empty.TryGetInstanceDescriptor(out InstanceDescriptor objEmpty);
            new TileMarginsF(4f).TryGetInstanceDescriptor(out InstanceDescriptor objAll);
            new TileMarginsF(4f, 6f).TryGetInstanceDescriptor(out InstanceDescriptor objBoth);

            Assert.Equal("Empty", objEmpty.MemberInfo.Name);
            Assert.Equal(new object[] { 4f }, objAll.Arguments.Cast<object>().ToArray());
            Assert.Equal(new object[] { 4f, 6f }, objBoth.Arguments.Cast<object>().ToArray());
            Assert.Equal(new TileMarginsF(4f, 6f), (TileMarginsF)objBoth.Invoke());
        }
    }
}
