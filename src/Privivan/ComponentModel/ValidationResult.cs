/*
 * Base class of the validation result tree, whose list, object and property results nest in one
 * another. Each subclass defines Succeeded, and AppendExceptions collects failures while extending
 * a path. GetFirstException and ToString use ValidationUtility to flatten the tree and take its
 * first entry.
 */
using System.Text;
using System.Globalization;

namespace Privivan.ComponentModel
{
	public abstract class ValidationResult
	{
		protected ValidationResult()
		{
		}
		
		public abstract bool Succeeded
		{
			get;
		}
		
		public virtual bool Failed
		{
			get
			{
				return !this.Succeeded;
			}
		}

		/// <summary>
		/// Returns true when at least one entry was appended; each subclass adds its own part to
		/// strPath before recursing.
		/// </summary>
		public abstract bool AppendExceptions(ExceptionValidationResultCollection objResult, string strPath);

		protected void AppendIndent(StringBuilder objString, int intIndent)
		{
			for (int i = 0; i < intIndent; i++)
			{
				objString.Append("\t");
			}
		}

        public System.Exception GetFirstException()
        {
            return GetFirstExceptionValidationResult().ValidatorResult.Exception;
        }

        public ExceptionValidationResult GetFirstExceptionValidationResult()
        {
            var result = ComponentModel.ValidationUtility.GetExceptionValidationResults(this);
            
            if (result.Count > 0)
                return result[0];

            // Reached when flattening yields no entries, for example when this is called on a
            // result that succeeded.
            throw new System.ApplicationException("Weird, failed!");
        }

        /// <summary>
        /// Sealed, so subclasses change the text through the culture overload.
        /// </summary>
        public sealed override string ToString()
        {
            return this.ToString(CultureInfo.CurrentUICulture);
        }

		public virtual string ToString(CultureInfo objCulture)
		{
            if (this.Failed)
            {
                return GetFirstExceptionValidationResult().ToString(objCulture);
            }
            
            // A result that succeeded falls back to object.ToString, which gives the type name.
            return base.ToString();
		}
	}
}
