using Privivan.Collections;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Rows must not be null and are disposed with the list.
    /// </summary>
    public class ApplicationItemRowCollection : ListBase<ApplicationItemRow>
    {
        #region constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationItemRowCollection" /> class.
        /// </summary>
        /// <param name="objParent">The obj parent.</param>
        internal ApplicationItemRowCollection(object objParent)
        {
        }
        #endregion structors

        #region properties (2)

        /// <summary>
        /// Gets a value indicating whether [allow null].
        /// </summary>
        /// <value><c>true</c> if [allow null]; otherwise, <c>false</c>.</value>
        protected override bool AllowNull
        {
            get { return false; }
        }
        /// <summary>
        /// Gets a value indicating whether [clear items].
        /// </summary>
        /// <value><c>true</c> if [clear items]; otherwise, <c>false</c>.</value>
        protected override bool DisposeItems
        {
            get { return true; }
        }
        #endregion properties
    }

}
