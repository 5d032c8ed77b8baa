/*
 * Keeps the connection points of one shape designer and answers lookups on them. The points live
 * in a collection that is created on first access through ConnectionPoints and disposed with the
 * manager. GetConnectionPoints filters that collection by direction, and the Id lookups search
 * whatever GetConnectionPoints returns. The rectangle methods turn the abstract
 * GetConnectionPointLocation into a hit square. The nested PlaceholderConnectionPoint passes its
 * connect, disconnect and index-change notifications to the protected On hooks of its owning
 * manager, so a subclass can react to all its points in one place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Privivan.Drawing;
using Privivan.Ui;

namespace Privivan.Diagram.Shapes.Design
{
	public abstract class ConnectionPointManager : DisposableObject
	{
		#region Fields

		private IShapeDesigner m_objDesigner;
		private ConnectionPointCollection m_objConnectionPoints;

		#endregion
		#region Constructors

		public ConnectionPointManager(IShapeDesigner objDesigner)
		{
			m_objDesigner = objDesigner;
		}

		#endregion
		#region Properties

		public IShapeDesigner Designer
		{
			[DebuggerStepThrough]
			get { return m_objDesigner; }
		}

		#endregion
		#region Methods
		#region OnConnectongChanged

		/// <summary>
		/// PlaceholderConnectionPoint calls these hooks after its own base handling. They are empty
		/// here, so a subclass overrides only the ones it needs.
		/// </summary>
		protected virtual void OnConnecting(IConnectionPoint objConnectionPoint, ConnectionPointConnectedEventArgs e)
		{
		}

		protected virtual void OnConnected(IConnectionPoint objConnectionPoint, ConnectionPointConnectedEventArgs e)
		{
		}

		protected virtual void OnDisconnecting(IConnectionPoint objConnectionPoint, ConnectionPointDisconnectedEventArgs e)
		{
		}

		protected virtual void OnDisconnected(IConnectionPoint objConnectionPoint, ConnectionPointDisconnectedEventArgs e)
		{
		}

		protected virtual void OnConnectorShapeIndexChanged(IConnectionPoint objConnectionPoint, IConnector objConnector)
		{
		}

		#endregion
		#region Support ConnectionPoints

		/// <summary>
		/// TryGetConnectionPointById checks this first; when it is false, the lookup reports no
		/// match without enumerating anything.
		/// </summary>
		public virtual bool SupportsConnectionPoints
		{
			get { return true; }
		}

		#endregion
		#region ConnectionPoints

		/// <summary>
		/// Created lazily, so a manager whose points are never asked for allocates no collection.
		/// Dispose reads the field directly so that it never creates a collection only to dispose
		/// it.
		/// </summary>
		protected ConnectionPointCollection ConnectionPoints
		{
			get
			{
				if (m_objConnectionPoints == null)
				{
					m_objConnectionPoints = new ConnectionPointCollection();
				}

				return m_objConnectionPoints;
			}
		}

		#endregion
		#region GetConnectionPoints

		/// <summary>
		/// The mode argument is ignored here; only the direction flags decide which points come
		/// back.
		/// </summary>
		public virtual IEnumerable<IConnectionPoint> GetConnectionPoints(EConnectionPointDirection intDirection, EConnectonPointMode intMode)
		{
			return this.ConnectionPoints.Filter(intDirection);
		}

		#endregion
		#region TryGetConnectionPointById

		/// <summary>
		/// Linear search using object.Equals, so boxed ids match by value and a null id matches a
		/// point whose Id is null. It goes through the virtual GetConnectionPoints, so overrides
		/// that populate points on demand still apply. The out value is null whenever false is
		/// returned.
		/// </summary>
		public virtual bool TryGetConnectionPointById(EConnectionPointDirection intDirection, object objConnectionPointId, out IConnectionPoint objOutConnectionPoint)
		{
			objOutConnectionPoint = null;

			if (this.SupportsConnectionPoints)
			{
				IEnumerable<IConnectionPoint> objConnectionPointEnumerable = this.GetConnectionPoints(intDirection, EConnectonPointMode.All);
				if (objConnectionPointEnumerable != null)
				{
					foreach (IConnectionPoint objConnectionPoint in objConnectionPointEnumerable)
					{
						if (object.Equals(objConnectionPoint.Id, objConnectionPointId))
						{
							objOutConnectionPoint = objConnectionPoint;
							return true;
						}
					}
				}
			}

			return false;
		}

		#endregion
		#region GetConnectionPointById

		/// <summary>
		/// Throwing form of TryGetConnectionPointById, for callers that treat an unknown id as an
		/// error.
		/// </summary>
		public virtual IConnectionPoint GetConnectionPointById(EConnectionPointDirection intDirection, object objConnectionPointId)
		{
			IConnectionPoint objConnectionPoint;
			if (this.TryGetConnectionPointById(intDirection, objConnectionPointId, out objConnectionPoint))
			{
				return objConnectionPoint;
			}

			throw new ArgumentOutOfRangeException(nameof(objConnectionPointId));
		}

		#endregion
		#region GetConnectionPointRectangleF

		public abstract PointF GetConnectionPointLocation(ShapePage objPage, IConnectionPoint objConnectionPoint, EConnectonPointMode intMode);

		public virtual RectangleF GetConnectionPointRectangleF(ShapePageView objPageView, System.Drawing.Graphics objGraphics, IConnectionPoint objConnectionPoint, EConnectonPointMode intMode)
		{
			return this.GetConnectionPointRectangleFDefault(objPageView, objGraphics, objConnectionPoint, intMode);
		}

		/// <summary>
		/// Builds a square centred on the point's location. Its side is 10 screen pixels converted
		/// to zoomed page units, so the hit area keeps the same on-screen size at any zoom. For
		/// example, a conversion of 2.5 units at (100, 50) gives (98.75, 48.75, 2.5, 2.5).
		/// </summary>
		public RectangleF GetConnectionPointRectangleFDefault(ShapePageView objPageView, System.Drawing.Graphics objGraphics, IConnectionPoint objConnectionPoint, EConnectonPointMode intMode)
		{
			ShapePage objPage = objPageView.Page;
			PointF ptLocation = this.GetConnectionPointLocation(objPage, objConnectionPoint, intMode);

			float fltSize = 10;
			float fltWidth = objPageView.GetZoomedScaleUnitsFrom(EScaleUnit.Pixel, fltSize, new GraphicsDpiProvider(objGraphics));

			return new RectangleF(ptLocation.X - (fltWidth / 2), ptLocation.Y - (fltWidth / 2), fltWidth, fltWidth);
		}

		#endregion
		#region Dispose

		/// <summary>
		/// The points collection is released and the designer reference dropped only on explicit
		/// disposal, and only the first time.
		/// </summary>
		protected override void Dispose(bool bIsDisposing)
		{
			if (this.IsDisposed == false)
			{
				if (bIsDisposing)
				{
					if (m_objConnectionPoints != null)
					{
						m_objConnectionPoints.Dispose();
						m_objConnectionPoints = null;
					}

					m_objDesigner = null;
				}
			}

			base.Dispose(bIsDisposing);
		}

		#endregion
		#endregion
		#region Nested Classes

		/// <summary>
		/// Collection type for placeholder points, with the same dispose-items and no-null settings
		/// as the base.
		/// </summary>
		public sealed class PlaceholderConnectionPointCollection : ConnectionPointBaseCollection<PlaceholderConnectionPoint>
		{
			#region Constructors

			public PlaceholderConnectionPointCollection()
			{
			}

			#endregion
		}

		/// <summary>
		/// Connection point whose shape is read through its owning manager's designer on each
		/// access, and whose notifications are passed on to that manager.
		/// </summary>
		public abstract class PlaceholderConnectionPoint : ConnectionPoint
		{
			#region Fields

			private ConnectionPointManager m_objOwner;

			#endregion
			#region Constructors

			protected PlaceholderConnectionPoint(ConnectionPointManager objOwner, EConnectionPointDirection intDirection, object objId, object objGroupId, EPathFinderDirections intAllowedPathFinderDirections)
				: base(intDirection, objId, objGroupId, intAllowedPathFinderDirections)
			{
				m_objOwner = objOwner;
			}

			#endregion
			#region Properties

			protected ConnectionPointManager Owner
			{
				[DebuggerStepThrough]
				get { return m_objOwner; }
			}

			protected IShapeDesigner Designer
			{
				[DebuggerStepThrough]
				get { return this.Owner.Designer; }
			}

			public sealed override IShape Shape
			{
				[DebuggerStepThrough]
				get { return this.Designer.Shape; }
			}

			#endregion
			#region Methods

			#region OnConnectongChanged

			protected override void OnConnecting(ConnectionPointConnectedEventArgs e)
			{
				base.OnConnecting(e);
				this.Owner.OnConnecting(this, e);
			}

			protected override void OnConnected(ConnectionPointConnectedEventArgs e)
			{
				base.OnConnected(e);
				this.Owner.OnConnected(this, e);
			}

			protected override void OnDisconnecting(ConnectionPointDisconnectedEventArgs e)
			{
				base.OnDisconnecting(e);
				this.Owner.OnDisconnecting(this, e);
			}

			protected override void OnDisconnected(ConnectionPointDisconnectedEventArgs e)
			{
				base.OnDisconnected(e);
				this.Owner.OnDisconnected(this, e);
			}

			/// <summary>
			/// Unlike the other notifications, this one does not call the base implementation
			/// before forwarding to the owner.
			/// </summary>
			protected override void OnConnectorShapeIndexChanged(IConnector objConnector)
			{
				this.Owner.OnConnectorShapeIndexChanged(this, objConnector);
			}

			#endregion
			#region Dispose

			protected override void Dispose(bool bIsDisposing)
			{
				if (this.IsDisposed == false)
				{
					if (bIsDisposing)
					{
						m_objOwner = null;
					}
				}

				base.Dispose(bIsDisposing);
			}

			#endregion

			#endregion
		}

		#endregion
	}
}
