/*
 * Keeps the set of shapes a page view hides, together with what hangs off them. When a shape is
 * new, Add also inserts every connector attached at its connection points and, recursively, its
 * children, invalidating each so it is redrawn. Remove undoes this the same way. The lookup table
 * is created on first Add, so Contains and Count treat a missing table as empty.
 */
using System;
using System.Collections.Generic;

using Privivan.Collections;
using Privivan.Diagram.Shapes;
using Privivan.Ui;

namespace Privivan.Diagram
{
    /// <summary>
    ///  A list of system elements that are not displayed. This class contains shapes and their connectors.
    /// </summary>
    public class SystemHiddenShapeCollection
        : DisposableObject
    {
        private ShapePageView m_objOwner;
        /// <summary>
        /// Null until the first Add and again after dispose.
        /// </summary>
        private LookupTable<IShape> m_objItems;

        public SystemHiddenShapeCollection(ShapePageView objOwner)
        {
            m_objOwner = objOwner;
        }

        public ShapePageView Owner
        {
            get
            {
                return (m_objOwner);
            }
        }

        public void Add(IShape objShape)
        {
            if (m_objItems == null)
            {
                m_objItems = new LookupTable<IShape>();
            }

            // Only a newly added shape is walked, so adding a shape already present does nothing
            // and repeated children are not revisited.
            if (m_objItems.TryAdd(objShape) == true)
            {
                if (objShape.SupportsDesigner == true)
                {
                    Shapes.Design.IShapeDesigner objDesigner = objShape.Designer;
                    if (objDesigner.SupportsConnectionPoints == true)
                    {
                        // Connectors on both the source and sink side go straight into the table
                        // without Add, so their own children and connection points are not walked.
                        // Each is invalidated even if it was already present.
                        foreach (var objConnectionPoint in objDesigner.GetConnectionPoints(Shapes.Design.EConnectionPointDirection.Any, Shapes.Design.EConnectonPointMode.All))
                        {
                            for (Int32 intIndex = 0; intIndex < objConnectionPoint.Sources.Count; intIndex++)
                            {
                                IConnectorShape objConnector = objConnectionPoint.Sources[intIndex].ConnectorShape;
                                m_objItems.TryAdd(objConnector);
                                objConnector.Invalidate();
                            }
                            for (Int32 intIndex = 0; intIndex < objConnectionPoint.Sinks.Count; intIndex++)
                            {
                                IConnectorShape objConnector = objConnectionPoint.Sinks[intIndex].ConnectorShape;
                                m_objItems.TryAdd(objConnector);
                                objConnector.Invalidate();
                            }
                        }
                    }
                }

                // Children go through Add, so grandchildren and their connectors are taken in as
                // well.
                if ((objShape.SupportsChildren == true) && (objShape.HasChildren == true))
                {
                    for (Int32 intIndex = 0; intIndex < objShape.Children.Count; intIndex++)
                    {
                        IShape objChildShape = objShape.Children[intIndex];
                        this.Add(objChildShape);
                    }
                }
                // The shape itself is invalidated after its connectors and children.
                objShape.Invalidate();
            }
        }

        public void Remove(IShape objShape)
        {
            if (m_objItems != null)
            {
                // Removal walks the same graph, and a connector shared with another hidden shape
                // is removed too. With A and B joined by C and both hidden, removing A also
                // removes C while B stays.
                if (m_objItems.Remove(objShape) == true)
                {
                    if (objShape.SupportsDesigner == true)
                    {
                        Shapes.Design.IShapeDesigner objDesigner = objShape.Designer;
                        if (objDesigner.SupportsConnectionPoints == true)
                        {
                            foreach (var objConnectionPoint in objDesigner.GetConnectionPoints(Shapes.Design.EConnectionPointDirection.Any, Shapes.Design.EConnectonPointMode.All))
                            {
                                for (Int32 intIndex = 0; intIndex < objConnectionPoint.Sources.Count; intIndex++)
                                {
                                    IConnectorShape objConnector = objConnectionPoint.Sources[intIndex].ConnectorShape;
                                    m_objItems.Remove(objConnector);
                                    objConnector.Invalidate();
                                }
                                for (Int32 intIndex = 0; intIndex < objConnectionPoint.Sinks.Count; intIndex++)
                                {
                                    IConnectorShape objConnector = objConnectionPoint.Sinks[intIndex].ConnectorShape;
                                    m_objItems.Remove(objConnector);
                                    objConnector.Invalidate();
                                }
                            }
                        }
                    }

                    if ((objShape.SupportsChildren == true) && (objShape.HasChildren == true))
                    {
                        for (Int32 intIndex = 0; intIndex < objShape.Children.Count; intIndex++)
                        {
                            IShape objChildShape = objShape.Children[intIndex];
                            this.Remove(objChildShape);
                        }
                    }
                    objShape.Invalidate();
                }
            }
        }

        /// <summary>
        /// A table never created counts as empty, as in Count.
        /// </summary>
        public Boolean Contains(IShape objShape)
        {
            return ((m_objItems != null) && (m_objItems.Contains(objShape)));
        }

        public Int32 Count
        {
            get
            {
                if (m_objItems != null)
                {
                    return (m_objItems.Count);
                }
                return (0);
            }
        }

        /// <summary>
        /// Dispose empties the table and drops the owner without invalidating the shapes that were
        /// hidden.
        /// </summary>
        protected override void Dispose(Boolean bIsDisposing)
        {
            if (IsDisposed == false)
            {
                if (bIsDisposing == true)
                {
                    if (m_objItems != null)
                    {
                        m_objItems.Clear();
                        m_objItems = null;
                    }
                    m_objOwner = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
