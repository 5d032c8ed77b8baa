using System.ComponentModel;

using Privivan.Collections;
using Privivan.Globalization;


namespace Privivan.Diagram.Shapes.Tools
{
	/// <summary>
	///   <para>Provides strongly typed access to a list of <see cref="ToolboxItem" />s.</para>
	/// </summary>
	public class ToolboxItemCollection : ListBase<ToolboxItem>
	{
		/// <summary>
		///   <para>Initializes a new instance of the <see cref="ToolboxItemCollection" /> class.</para>
		/// </summary>
		public ToolboxItemCollection()
		{
		}


		/// <summary>
		///   <para>Initializes a new instance of the <see cref="ToolboxItemCollection" /> object with the specified initial capacity.</para>
		/// </summary>
		/// <param name="intCapacity">The initial capacity of the collection.</param>
		public ToolboxItemCollection( int intCapacity )
			: base( intCapacity )
		{
		}
	}
}
