/*
 * Collects the per-property validation results for one component and succeeds when none of them
 * failed. AppendExceptions walks the failed properties. For each one it adds the component's
 * runtime type name to the path and then delegates to that property result.
 */
using System;
using System.Text;

namespace Privivan.ComponentModel
{
	public sealed class ObjectValidationResult : ValidationResult
	{
		private PropertyValidationResultCollection m_objProperties;

		public ObjectValidationResult(object objComponent)
		{
			this.Component = objComponent;
		}

		public object Component
		{
			get;
			private set;
		}

		public PropertyValidationResultCollection Properties
		{
			get
			{
				if (m_objProperties == null)
				{
					m_objProperties = new PropertyValidationResultCollection();
				}

				return m_objProperties;
			}
		}

		/// <summary>
		/// Settable only inside the assembly; the path building in this class does not read it.
		/// </summary>
		public int Index
		{
			get; 
			internal set;
		}

		public override bool Succeeded
		{
			get
			{
				return this.Properties.Succeeded;
			}
		}
				
		public override bool AppendExceptions(ExceptionValidationResultCollection objResult, string strPath)
		{
			bool bAppended = false;
			
			// With a null component nothing is reported and false is returned, even when property
			// results failed.
			if (this.Component != null)
			{
				string strType = this.Component.GetType().Name;

				for (int iProperty = 0; iProperty < this.Properties.Count; iProperty++)
				{
					PropertyValidationResult objProperty = this.Properties[iProperty];

					if (objProperty.Failed)
					{
						StringBuilder objPathBuilder = new StringBuilder();

						if (!string.IsNullOrEmpty(strPath))
							objPathBuilder.Append(strPath);

						// Example: a Customer component under the path "List`1[0]." produces
						// "List`1[0].(type: 'Customer').".
						objPathBuilder.AppendFormat("(type: '{0}')", strType);
						objPathBuilder.Append(".");

						bAppended |= objProperty.AppendExceptions(objResult, objPathBuilder.ToString());
					}
				}
			}

			return bAppended;
		}
	}
}
