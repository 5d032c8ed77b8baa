namespace Privivan.Globalization
{
	/// <summary>
	/// Alias entry mapping one zone name to another, as read from a Link line.
	/// </summary>
	public class TzLink :
		TzItem
	{
		#region Constants/Member Variables/Constructors/Destructors/Operators

		/// <summary>
		/// The source time zone name for the link.
		/// </summary>
		private string			m_strFrom;


		/// <summary>
		/// The destination time zone name for the link.
		/// </summary>
		private string			m_strTo;
		#endregion

		#region Methods

		/// <summary>
		/// The source time zone name for the link.
		/// </summary>
		public string From
		{
			get { return(m_strFrom); }
			set { m_strFrom=value; }
		}


		/// <summary>
		/// The destination time zone name for the link.
		/// </summary>
		public string To
		{
			get { return(m_strTo); }
			set { m_strTo=value; }
		}

		#endregion
	}
}
