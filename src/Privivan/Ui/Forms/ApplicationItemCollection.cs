using Privivan.Collections;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The list holds no nulls and disposes its items when they are removed or cleared.
    /// </summary>
    public class ApplicationItemCollection : ListBase<ApplicationItem>
    {
        #region constructors (1)
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationItemCollection" /> class.
        /// </summary>
        /// <param name="objParent">The obj parent.</param>
        internal ApplicationItemCollection(object objParent)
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
