using System;

using Privivan.Diagram.Shapes.Design;


namespace Privivan.Diagram.Shapes
{
	/// <summary>
	///   <para>Annotates a <see cref="Shape" /> to specify its <see cref="ShapeDesigner" />.</para>
	/// </summary>
	[Serializable]
	[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Interface,
		             AllowMultiple = false, Inherited = true )]
	public class ShapeDesignerAttribute : Attribute
	{
		/// <summary>
		///   <para>Initializes an new instance of the <see cref="ShapeDesignerAttribute" /> class.</para>
		/// </summary>
		public ShapeDesignerAttribute() { }


		/// <summary>
		///   <para>Initializes an new instance of the <see cref="ShapeDesignerAttribute" /> class.</para>
		/// </summary>
		/// <param name="objDesignerType">Shape designer type.</param>
		public ShapeDesignerAttribute( Type objDesignerType )
		{
			// Only the assembly-qualified name is stored, not the Type. A null type throws
			// NullReferenceException here.
			ShapeDesignerTypeName = objDesignerType.AssemblyQualifiedName;
		}


		/// <summary>
		///   <para>Initializes an new instance of the <see cref="ShapeDesignerAttribute" /> class.</para>
		/// </summary>
		/// <param name="strDesignerTypeName">Assembly-qualified Name of the shape designer type.</param>
		public ShapeDesignerAttribute( string strDesignerTypeName )
		{
			// The name is not checked at this point. A bad name only fails later, when
			// ShapeDesignerType is read.
			ShapeDesignerTypeName = strDesignerTypeName;
		}

		/// <summary>
		///   <para>Gets or sets the Assembly-qualified type name of the shape designer.</para>
		/// </summary>
		public string ShapeDesignerTypeName { get; set; }


		/// <summary>
		///   <para> Gets the <see cref="Type"/> of shape designer.</para>
		/// </summary>
		public Type ShapeDesignerType => Type.GetType( ShapeDesignerTypeName, true, true );


		/// <summary>
		///   <para>Creates an instance of a shape designer for a specific <see cref="Shape" />.</para>
		/// </summary>
		public static ShapeDesigner CreateInstance( Type objShapeDesignerType, Shape objShape )
		{
			// The designer type needs a public constructor that takes the shape. If there is none,
			// Activator throws MissingMethodException. A type that does not derive from
			// ShapeDesigner fails the cast.
			return (ShapeDesigner)Activator.CreateInstance( objShapeDesignerType, objShape );
		}
	}
}
