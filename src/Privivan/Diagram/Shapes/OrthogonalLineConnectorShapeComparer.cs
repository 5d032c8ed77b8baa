using Privivan.Collections;
using Privivan.Drawing;

namespace Privivan.Diagram.Shapes
{
    /// <summary>
    /// Provides a type-safe default comparer for ordering and sorting operations on IOrthogonalLineConnectorShape elements.
    /// </summary>
    public sealed class OrthogonalLineConnectorShapeComparer : ComparerBase<IOrthogonalLineConnectorShape>
    {
        // constructors

        /// <summary>
        /// Initializes a new instance of the OrthogonalLineConnectorShapeComparer class.
        /// </summary>
        /// <param name="objPage">The page of the shapes.</param>
        public OrthogonalLineConnectorShapeComparer(ShapePage objPage, System.ComponentModel.ListSortDirection intDirection = System.ComponentModel.ListSortDirection.Ascending)
            : base(intDirection)
        {
            Page = objPage;
        }

        // properties

        /// <summary>
        /// Gets the page of the shapes.
        /// </summary>
        public ShapePage Page { get; private set; }

        // methods

        /// <summary>
        /// Compares two <see cref="IOrthogonalLineConnectorShape"/> instances and returns a value indicating whether one is less than, equal to, or greater than the other for ascending order.
        /// </summary>
        /// <param name="x">The first instance to compare.</param>
        /// <param name="y">The second instance to compare.</param>
        /// <returns>A value that indicates the relative order of the instances being compared.</returns>
        protected override ECompareResult CompareAscending(IOrthogonalLineConnectorShape x, IOrthogonalLineConnectorShape y)
        {
            // Nulls sort before any shape; two nulls or the same instance compare equal.
            if (ReferenceEquals(x, y))
                return ECompareResult.Equal;

            if (x == null)
                return ECompareResult.Smallest1;

            if (y == null)
                return ECompareResult.Smallest2;

            IConnector connectorX = x.Connector;
            IConnector connectorY = y.Connector;

            // Orders by the squared distance between each connector's source and sink on Page,
            // which keeps the same order as the length without a square root; for example vectors
            // (3,4) and (6,8) compare as 25 against 100.
            Vector2D xX = ConnectorUtility.GetSourceSinkVector(connectorX, Page);
            Vector2D xY = ConnectorUtility.GetSourceSinkVector(connectorY, Page);

            return CompareUtility.Compare(xX.LengthSquared, xY.LengthSquared);
        }
    }
}
