namespace Privivan.Collections.Paging
{
    using System;

    /// <summary>
    /// Class <see cref="DataPage{T}"/>.
    /// </summary>
    public class DataPage<T>
    {
        /// <summary>
        /// The number of items inside one data page.
        /// </summary>
        public const int PAGE_SIZE = 5;

        /// <summary>
        /// Holds the rows of one page in order; GetItem indexes it by row position modulo
        /// PAGE_SIZE, so it needs PAGE_SIZE entries for a full page.
        /// </summary>
        private T[] m_colItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPage{T}"/> class.
        /// </summary>
        /// <param name="objItems">Collection of items inside this page.</param>
        /// <param name="intRowIndex">The row index, this collection for inside this data page.</param>
        public DataPage(T[] objItems, int intRowIndex)
        {
            this.m_colItems = objItems;
            // A new page counts as freshly accessed, so its age starts when it is created.
            this.LastAccess = DateTime.Now;
            // Bounds come from the row index alone, not from the array length, e.g. row 12 gives
            // 10 to 14 even if fewer items were passed.
            this.LowestIndexValue = MapToLowerBound(intRowIndex);
            this.HighestIndexValue = MapToUpperBound(intRowIndex);
        }

        /// <summary>
        /// Gets the lowest index in the page.
        /// </summary>
        /// <value>The lowest index value.</value>
        public int LowestIndexValue { get; private set; }

        /// <summary>
        /// Gets the highest index in the page.
        /// </summary>
        /// <value>The highest index value.</value>
        public int HighestIndexValue { get; private set; }

        /// <summary>
        /// Last time that the data inside this data page was accessed.
        /// </summary>
        /// <value>The last access.</value>
        public DateTime LastAccess { get; private set; }

        /// <summary>
        /// Maps the lower bound.
        /// </summary>
        /// <param name="intRowIndex">Index to store inside this data page.</param>
        /// <returns>Lower bound of the page woirk index.</returns>
        public static int MapToLowerBound(int intRowIndex)
        {
            // Integer division rounds down to the page start for non-negative rows: 12 / 5 * 5 =
            // 10; a negative row rounds toward zero instead.
            return (intRowIndex / PAGE_SIZE) * PAGE_SIZE;
        }

        /// <summary>
        /// Maps the upper bound.
        /// </summary>
        /// <param name="intRowIndex">Index to store inside this data page.</param>
        /// <returns>Upper bound of the page woirk index.</returns>
        public static int MapToUpperBound(int intRowIndex)
        {
            // Inclusive last row of the page: 10 + 5 - 1 = 14.
            return (MapToLowerBound(intRowIndex) + PAGE_SIZE) - 1;
        }

        /// <summary>
        /// Gets the item at the <paramref name="intRowIndex"/>.
        /// </summary>
        /// <param name="intRowIndex">Index of the item to get the value for.</param>
        public T this[int intRowIndex]
        {
            get { return this.GetItem(intRowIndex); }
        }

        /// <summary>
        /// Gets the item at the <paramref name="intRowIndex"/>.
        /// </summary>
        /// <param name="intRowIndex">Index of the item to get the value for.</param>
        public T GetItem(int intRowIndex)
        {
            // Gives the offset within the page, e.g. row 12 reads slot 2; a row from another page
            // is not rejected and reads that page's same slot.
            int intPageIndex = intRowIndex % PAGE_SIZE;
            return this.m_colItems[intPageIndex];
        }

        /// <summary>
        /// Touches the page, to indicate that it was recently accessed.
        /// </summary>
        public void Touch()
        {
            // GetItem does not update LastAccess, so callers must call Touch to mark a page as
            // recently used.
            this.LastAccess = DateTime.Now;
        }
    }
}
