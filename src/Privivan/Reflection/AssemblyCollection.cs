using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace Privivan.Reflection
{
	/// <summary>
	/// A set of assemblies, found by their full name: the assemblies whose types a serialized
	/// document may hold (see the supported assemblies of the XML UI object document). An assembly
	/// is held once; adding it again changes nothing, since callers list the assemblies of several
	/// types, and these can be one and the same assembly.
	/// </summary>
	[Serializable]
	public class AssemblyCollection : KeyedCollection<string, Assembly>
	{
		#region Constructor

		public AssemblyCollection()
			: base(StringComparer.Ordinal)
		{
		}

		#endregion Constructor
		#region Methods

		/// <summary>
		/// Adds each assembly that the collection does not hold yet, in the given order.
		/// </summary>
		public void AddRange(IEnumerable<Assembly> objAssemblies)
		{
			if (objAssemblies == null)
				throw new ArgumentNullException(nameof(objAssemblies));

			foreach (Assembly objAssembly in objAssemblies)
			{
				Add(objAssembly);
			}
		}

		/// <summary>
		/// Gets the assembly with the full name strFullName; false, with null, when the collection
		/// does not hold it.
		/// </summary>
		public bool TryGetItem(string strFullName, out Assembly objOutAssembly)
		{
			if (strFullName != null && Dictionary != null)
				return Dictionary.TryGetValue(strFullName, out objOutAssembly);

			// Without a dictionary (nothing added yet) the items are searched one by one.
			foreach (Assembly objAssembly in Items)
			{
				if (string.Equals(objAssembly.FullName, strFullName, StringComparison.Ordinal))
				{
					objOutAssembly = objAssembly;
					return true;
				}
			}

			objOutAssembly = null;
			return false;
		}

		#endregion Methods
		#region KeyedCollection

		protected override string GetKeyForItem(Assembly objAssembly)
		{
			return objAssembly.FullName;
		}

		/// <summary>
		/// A null assembly is refused; an assembly the collection already holds is not added again.
		/// </summary>
		protected override void InsertItem(int intIndex, Assembly objAssembly)
		{
			if (objAssembly == null)
				throw new ArgumentNullException(nameof(objAssembly));

			if (Contains(objAssembly.FullName))
				return;

			base.InsertItem(intIndex, objAssembly);
		}

		protected override void SetItem(int intIndex, Assembly objAssembly)
		{
			if (objAssembly == null)
				throw new ArgumentNullException(nameof(objAssembly));

			base.SetItem(intIndex, objAssembly);
		}

		#endregion KeyedCollection
	}
}
