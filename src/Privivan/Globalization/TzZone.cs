using System;
namespace Privivan.Globalization
{
	/// <summary>
	/// One zone line or continuation line; a zone with several periods appears as several entries
	/// sharing a name.
	/// </summary>
	public class TzZone :
		TzItem
	{
		#region Constants/Member Variables/Constructors/Destructors/Operators

		/// <summary>
		/// Creates a new instance of TzZone
		/// </summary>
		public TzZone()
		{
		}


		/// <summary>
		/// The name of the zone.
		/// </summary>
		private string			m_strZoneName;


		/// <summary>
		/// The offset from GMT.
		/// </summary>
		private TimeSpan		m_objGmtOffset;


		/// <summary>
		/// The time adjustment rule to use, if any.
		/// </summary>
		private string			m_strRule;


		/// <summary>
		/// The display name format to use.
		/// </summary>
		private string			m_strFormat;


		/// <summary>
		/// Contains the definition for the effective until date for this zone, if supplied.
		/// </summary>
		private TzRule			m_objUntilRule;


		/// <summary>
		/// Contains the date time representation of <see cref="m_objUntilRule"/> for convenience.
		/// </summary>
		private DateTime		m_objUntilTime						= DateTime.MinValue;
		#endregion

		#region Methods

		/// <summary>
		/// The name of the zone.
		/// </summary>
		public string ZoneName
		{
			get { return(m_strZoneName); }
			set { m_strZoneName=value; }
		}


		/// <summary>
		/// The offset from GMT.
		/// </summary>
		public TimeSpan GmtOffset
		{
			get { return(m_objGmtOffset); }
			set { m_objGmtOffset=value; }
		}


		/// <summary>
		/// The time adjustment rule to use, if any.
		/// </summary>
		public string Rule
		{
			get { return(m_strRule); }
			set { m_strRule=value; }
		}


		/// <summary>
		/// The display name format to use.
		/// </summary>
		public string Format
		{
			get { return(m_strFormat); }
			set { m_strFormat=value; }
		}


		/// <summary>
		/// Contains the definition for the effective until date for this zone, if supplied.
		/// </summary>
		public TzRule UntilRule
		{
			get { return(m_objUntilRule); }
			set { m_objUntilRule=value; }
		}


		/// <summary>
		/// Contains the date time representation of <see cref="UntilRule"/> for convenience.
		/// </summary>
		public DateTime UntilTime
		{
			// Stays DateTime.MinValue when the line has no until date, so MinValue means "no end"
			// here, not an early end.
			get { return(m_objUntilTime); }
			set { m_objUntilTime=value; }
		}
		#endregion
	}
}
