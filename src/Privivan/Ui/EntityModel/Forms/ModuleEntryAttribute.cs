using System;
using System.ComponentModel;

namespace Privivan.Ui.EntityModel.Forms
{
    /// <summary>
    /// Custom attribute class.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class ModuleEntryAttribute : Attribute
    {
        #region Init / Term

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="strApplicationId">Unique application ID to identify this module entry point in the Service operator declarations.</param>
        public ModuleEntryAttribute ( string strApplicationId )
        {
            // Stored as given; matching against it in ModuleEntryDescriptor ignores case, so IDs
            // differing only in case cannot be told apart.
            ApplicationId = strApplicationId;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Unique application ID to identify this module entry point in the Service operator declarations.
        /// </summary>
        [Description ( "Unique Application ID in assembly!" )]
        public string ApplicationId { get; private set; }

        #endregion
    }
}
