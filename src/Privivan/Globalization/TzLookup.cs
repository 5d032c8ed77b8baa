using System;
namespace Privivan.Globalization
{
	/// <summary>
	/// One entry of a keyword table of a zoneinfo file: a keyword (e.g. "Rule", "January",
	/// "lastSunday") and the value it stands for. A table ends with an entry whose name is null;
	/// its value is the one returned by <see cref="Get"/> when no keyword matches.
	/// </summary>
	/// <typeparam name="T">The type of the value, usually an enumeration.</typeparam>
	public sealed class TzLookup<T>
		where T : struct
	{
		#region Constants/Member Variables/Constructors/Destructors/Operators

		/// <summary>
		/// The keyword; null for the entry that ends a table.
		/// </summary>
		private readonly string		m_strName;


		/// <summary>
		/// The value the keyword stands for.
		/// </summary>
		private readonly T			m_objValue;


		/// <summary>
		/// Creates a new instance of TzLookup.
		/// </summary>
		/// <param name="strName">The keyword; null for the entry that ends a table.</param>
		/// <param name="objValue">The value the keyword stands for.</param>
		public TzLookup(string strName,T objValue)
		{
			m_strName=strName;
			m_objValue=objValue;
		}
		#endregion

		#region Methods

		/// <summary>
		/// The keyword; null for the entry that ends a table.
		/// </summary>
		public string Name
		{
			get { return(m_strName); }
		}


		/// <summary>
		/// The value the keyword stands for.
		/// </summary>
		public T Value
		{
			get { return(m_objValue); }
		}


		/// <summary>
		/// Finds the value of a word in a table. As in zoneinfo files, case does not matter and a
		/// word may be an abbreviation of the keyword ("Apr" for "April", "lastSun" for
		/// "lastSunday"); a full match wins over abbreviations, and an abbreviation that fits
		/// more than one keyword (e.g. "Ma" for "March" and "May") matches none.
		/// </summary>
		/// <param name="strWord">The word read from the file. Might be null.</param>
		/// <param name="arrTable">The table to search.</param>
		/// <returns>The value of the matching keyword, or null if no keyword matches.</returns>
		/// <exception cref="ArgumentNullException">Thrown if arrTable is null.</exception>
		public static T? Find(string strWord,TzLookup<T>[] arrTable)
		{
			if(arrTable==null)
			{
				throw(new System.ArgumentNullException("arrTable"));
			}

			if(String.IsNullOrEmpty(strWord))
			{
				return(null);
			}

			T?					objFound		= null;
			int					intFoundCount	= 0;

			foreach(TzLookup<T> objEntry in arrTable)
			{
				// The entry that ends a table has no name and never matches a word.
				if(objEntry==null||objEntry.Name==null)
				{
					continue;
				}

				if(String.Equals(objEntry.Name,strWord,StringComparison.OrdinalIgnoreCase))
				{
					return(objEntry.Value);
				}

				if(objEntry.Name.StartsWith(strWord,StringComparison.OrdinalIgnoreCase))
				{
					objFound=objEntry.Value;
					intFoundCount++;
				}
			}

			return(intFoundCount==1?objFound:null);
		}


		/// <summary>
		/// Gets the value of a word in a table like <see cref="Find"/>, but returns the value of
		/// the entry that ends the table (the one without a name) if no keyword matches.
		/// </summary>
		/// <param name="strWord">The word read from the file. Might be null.</param>
		/// <param name="arrTable">The table to search.</param>
		/// <returns>
		/// The value of the matching keyword, else the value of the entry without a name, else the
		/// default value of <typeparamref name="T"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException">Thrown if arrTable is null.</exception>
		public static T Get(string strWord,TzLookup<T>[] arrTable)
		{
			T?					objFound		= Find(strWord,arrTable);

			if(objFound!=null)
			{
				return(objFound.Value);
			}

			foreach(TzLookup<T> objEntry in arrTable)
			{
				if(objEntry!=null&&objEntry.Name==null)
				{
					return(objEntry.Value);
				}
			}

			return(default(T));
		}
		#endregion
	}
}
