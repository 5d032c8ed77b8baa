#region R# / Using Directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

using Privivan.Drawing;
using Privivan.Ui;
using Privivan.Ui.Forms.Controls;
using Privivan.Drawing.Transform;
using Privivan.Drawing.Geometry;
using Privivan.Ui.Design;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;
using Privivan.Ui.Serialization;

using Privivan.Diagram.Shapes.Design;
using Privivan.Resource;

using DrawingRectangle = System.Drawing.Rectangle;

#endregion

namespace Privivan.Diagram.Shapes
{
	/// <summary>
	///   <para>Defines a group of shapes.</para>
	/// </summary>
	[Serializable]
	[ShapeDesigner(typeof(GroupShapeDesigner))]
	[UIObjectName(typeof(GroupShape), "DisplayName", Default = true)]
	[UIObjectName(typeof(GroupShape), "DisplayNamePlural", Plural = true)]
	public class GroupShape : Shape, IGroupShape
	{
		#region Constructor

		/// <summary>
		///   <para>Initializes a new instance of the <see cref="GroupShape" /> class.</para>
		/// </summary>
		public GroupShape()
		{
		}


		/// <summary>
		///   <para>Called by binary serialization constructors of subclasses to deserialize the base class members.</para>
		/// </summary>
		/// <param name="objInfo">Object that gives all the information needed to serialize or deserialize an object. </param>
		/// <param name="objStreamingContext">The source and destination of a serialized stream associated with an object.</param>
		protected GroupShape( SerializationInfo objInfo, StreamingContext objStreamingContext )
			: base( objInfo, objStreamingContext )
		{
		}


		#endregion

		#region Private Members

		#region CONSTANTS

		/// <summary>The default value for the <see cref="AllowUngroup" /> property.</summary>
		public const bool DefaultAllowUngroup = true;

		#endregion

		/// <summary>
		/// Starts at DefaultAllowUngroup, so a new group can be ungrouped unless this is set to
		/// false. The field is not read or written by the serialization constructor here.
		/// </summary>
		bool m_bAllowUngroup = DefaultAllowUngroup;

		#endregion

		/// <summary>
		///   <para>
		///     Gets a <see cref="Boolean" /> that indicates whether a <see cref="Shape" /> supports scrolling. This
		///     is always <b>False</b> for a <b>GroupShape</b>.
		///   </para>
		/// </summary>
		public sealed override bool SupportsScrolling => false;


		/// <summary>
		///   <para>
		///     Gets a <see cref="Boolean" /> that indicates whether a <see cref="Shape" /> supports children. This
		///     is always set to <b>True</b> for a <b>GroupShape</b>.
		///   </para>
		/// </summary>
		public sealed override bool SupportsChildren => true;


		/// <summary>
		///   <para>
		///     Gets or sets the <see cref="SizeF" /> of a <b>GroupShape</b>.
		///   </para>
		/// </summary>
		[Browsable( false )]
		public sealed override SizeF Size
		{
			// The override only forwards to the base size. It exists so the property can be sealed
			// and hidden from the property grid with Browsable(false).
			get => base.Size;
			set => base.Size = value;
		}


		/// <summary>
		///   <para>
		///     Gets or sets a <see cref="Boolean" /> indicating whether or not a <see cref="Shape" /> supports the
		///     drop operation. This value is always <b>False</b> for a <b>GroupShape</b>.
		///   </para>
		/// </summary>
		[Browsable( false )]
		[EditorBrowsable( EditorBrowsableState.Never )]
		public sealed override bool AllowDrop
		{
			// Always reports false, whatever was assigned, so no group ever accepts a drop.
			get => false;
			// Assignments are discarded on purpose: a setter that threw would break callers that
			// set AllowDrop on every shape in turn.
			set { }
		}


		/// <summary>
		///   <para>
		///     Gets or sets a <see cref="Boolean" /> indicating whether the <b>GroupShape</b> represents a normal grouping
		///     of shapes or if its purpose is to define an ungroup scope or boundary.
		///   </para>
		/// </summary>
		[Browsable( false )]
		[DefaultValue( DefaultAllowUngroup )]
		[UISerializableProperty( EUISerializationVisibility.Hidden )]
		public bool AllowUngroup
		{
			// Hidden from the property grid and from UI serialization, so the value can only be
			// changed in code.
			get => m_bAllowUngroup;
			set => m_bAllowUngroup = value;
		}


		/// <summary>
		///   <para>
		///     Gets a <see cref="Boolean" /> indicating whether or not child shapes can be selected by the end-user. In a
		///     <b>GroupShape</b>, individual children cannot be selected. This property always returns <b>False</b>.
		///   </para>
		/// </summary>
		protected sealed override bool AreChildrenSelectable => false;


		/// <summary>
		///   <para>Creates a <see cref="RectangleGeometry2D" /> rectangle geometry instance.</para>
		/// </summary>
		protected override ElementGeometry2D CreateGeometryInstance(ElementTransform2D objTransform)
		{
			// Group geometry is always a plain rectangle. The Geometry property below casts to
			// RectangleGeometry2D, so a subclass that returns another geometry type will make that
			// cast throw.
			return new RectangleGeometry2D(this, objTransform);
		}


		/// <summary>
		///   <para>Gets the 2D-rectangle geometry handler of the <see cref="Shape" />.</para>
		/// </summary>
		protected new RectangleGeometry2D Geometry => (RectangleGeometry2D)base.Geometry;


		/// <summary>
		///   <para>Gets a boolean indicating whether the <see cref="ClientRectangle" /> is clipped.</para>
		/// </summary>
		public sealed override bool ShouldClipClientRectangle => false;


		/// <summary>
		/// Explicit implementation that forwards to the shape's own IsInside. The in-parameter is
		/// passed on as a normal argument.
		/// </summary>
		bool IVisualElement.IsInside(in RectangleF rcRectangle)
		{
			return IsInside(rcRectangle);
		}


		event UIElement.ParentChangeEventHandler IVisualElement.ParentAdded
		{
			// Forwards to the inherited ParentAdded event, so handlers attached through the
			// interface and through the class end up in the same list.
			add => ParentAdded += value;
			remove => ParentAdded -= value;
		}
    }
}
