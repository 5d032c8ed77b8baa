using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Privivan.Collections
{
    /// <summary>
    /// List of Strings
    /// </summary>
    [DebuggerDisplay("{GetType().Name}, Count = {Count}")]
    public class StringList : List<String>, IValidatable
    {
        #region Constructors

        /// <summary>
        /// Create a new StringList object.
        /// </summary>
        public StringList()
        {
        }

        /// <summary>
        /// Create a new StringList object.
        /// </summary>
        public StringList(int intCapacity)
            : base (intCapacity)
        {
        }

        /// <summary>
        /// Create a new StringList object.
        /// </summary>
        /// <param name="objItems">The items.</param>
        public StringList(IEnumerable<String> objItems)
            : base (objItems)
        {
        }

        #endregion
        #region IValidatable Members

        /// <summary>
        /// Validate object. Throw exception if not valid.
        /// </summary>
        public virtual void Validate(
            IValidateContext objContext)
        {
            for (Int32 intIndex = 0; intIndex < this.Count; intIndex++)
            {
                String strText = this [intIndex];
                // Empty and whitespace-only entries are rejected as well as null. The first
                // offending entry stops the check.
                if (String.IsNullOrWhiteSpace(strText) == true)
                {
                    throw new ApplicationException("The string value is null!");
                }
            }
        }
        #endregion
    }
}
