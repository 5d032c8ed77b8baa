using System.Collections.Generic;

namespace Privivan.Ui.Forms.Excel
{
    /// <summary>
    /// Base class for collections of XssExcelObject objects.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class XssExcelObjectCollection<T> : List<T>
        where T : XssExcelObject
    {
        #region Custom Constructors

        /// <summary>
        /// Constructs the object.
        /// </summary>
        protected XssExcelObjectCollection()
        {
        }
        /// <summary>
        /// Constructs the object.
        /// </summary>
        /// <param name="intCapacity">Capacity of the list.</param>
        protected XssExcelObjectCollection(int intCapacity)
            : base(intCapacity)
        {
        }

        #endregion Custom Constructors
    }
}
