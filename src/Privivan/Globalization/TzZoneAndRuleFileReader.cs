using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Privivan.Collections;
namespace Privivan.Globalization
{
	/// <summary>
	/// Reads (parses) an IANA zoneinfo file.
	/// </summary>
	public class TzZoneAndRuleFileReader :
		TzFileReader
	{
		#region Constants/Member Variables/Constructors/Destructors/Operators

		/// <summary>
		/// "localtime"
		/// </summary>
		private const string TZDEFAULT						= "localtime";


		/// <summary>
		/// 12
		/// </summary>
		private const int MONTHS_PER_YEAR					= 12;


		/// <summary>
		/// An enumeration of the limits of time values.
		/// </summary>
		private enum ETzTimeLimit : long
		{
			Minimum										= Int64.MinValue,
			Maximum										= Int64.MaxValue
		};


		/// <summary>
		/// An enumeration of days-per-year for normal years and leap years.
		/// </summary>
		private enum ETzDaysPrYear
		{
			NormalYear									= 365,
			LeapYear									= 366
		};


		/// <summary>
		/// An enumeration of year-types supported in zoneinfo files.
		/// </summary>
		private enum ETzYearType
		{
			None										= 0,
			Minimum										= 1,
			Maximum										= 2,
			Only										= 3
		};


		/// <summary>
		/// An enumeration of the line types used in zoneinfo files.
		/// </summary>
		private enum ETzLineType
		{
			None										= 0,
			Rule										= 1,
			Zone										= 2,
			Link										= 3,
			Leap										= 4,
			Comment										= 5
		};


		/// <summary>
		/// An enumeration of leap-types supported in zoneinfo files.
		/// </summary>
		private enum ETzLeapType
		{
			None										= 0,
			Rolling										= 1,
			Stationary									= 2
		};


		/// <summary>
		/// The number of days per month. The first array dimension
		/// is for leap and normal years. The second array dimension is
		/// for enumeration value of each month.
		/// </summary>
		private static readonly int[,] m_arrDaysPerMonth=
		{
			{31,28,31,30,31,30,31,31,30,31,30,31},
			{31,29,31,30,31,30,31,31,30,31,30,31}
		};


		/// <summary>
		/// A map of line-types to their corresponding types in EtzLineType.
		/// </summary>
		private static readonly TzLookup<ETzLineType>[] m_arrLineTypes=
		{
			new TzLookup<ETzLineType>("Rule",ETzLineType.Rule),
			new TzLookup<ETzLineType>("Zone",ETzLineType.Zone),
			new TzLookup<ETzLineType>("Link",ETzLineType.Link),
			new TzLookup<ETzLineType>("Leap",ETzLineType.Leap),
			new TzLookup<ETzLineType>("#",ETzLineType.Comment),
			new TzLookup<ETzLineType>(null,ETzLineType.None)
		};


		/// <summary>
		/// A mapping of month names to values of type <see cref="ETzMonth"/>.
		/// </summary>
		private static readonly TzLookup<ETzMonth>[] m_arrMonthNames=
		{
			new TzLookup<ETzMonth>("January",ETzMonth.January),
			new TzLookup<ETzMonth>("February",ETzMonth.February),
			new TzLookup<ETzMonth>("March",ETzMonth.March),
			new TzLookup<ETzMonth>("April",ETzMonth.April),
			new TzLookup<ETzMonth>("May",ETzMonth.May),
			new TzLookup<ETzMonth>("June",ETzMonth.June),
			new TzLookup<ETzMonth>("July",ETzMonth.July),
			new TzLookup<ETzMonth>("August",ETzMonth.August),
			new TzLookup<ETzMonth>("September",ETzMonth.September),
			new TzLookup<ETzMonth>("October",ETzMonth.October),
			new TzLookup<ETzMonth>("November",ETzMonth.November),
			new TzLookup<ETzMonth>("December",ETzMonth.December),
			new TzLookup<ETzMonth>(null,ETzMonth.None)
		};


		/// <summary>
		/// A mapping of names of weekdays to values of type <see cref="ETzDayOfWeek"/>.
		/// </summary>
		private static readonly TzLookup<ETzDayOfWeek>[] m_arrWeekdayNames=
		{
			new TzLookup<ETzDayOfWeek>("Sunday",ETzDayOfWeek.Sunday),
			new TzLookup<ETzDayOfWeek>("Monday",ETzDayOfWeek.Monday),
			new TzLookup<ETzDayOfWeek>("Tuesday",ETzDayOfWeek.Tuesday),
			new TzLookup<ETzDayOfWeek>("Wednesday",ETzDayOfWeek.Wednesday),
			new TzLookup<ETzDayOfWeek>("Thursday",ETzDayOfWeek.Thursday),
			new TzLookup<ETzDayOfWeek>("Friday",ETzDayOfWeek.Friday),
			new TzLookup<ETzDayOfWeek>("Saturday",ETzDayOfWeek.Saturday),
			new TzLookup<ETzDayOfWeek>(null,ETzDayOfWeek.None)
		};


		/// <summary>
		/// A mapping of last weekday names to values of type <see cref="ETzDayOfWeek"/>.
		/// </summary>
		private static readonly TzLookup<ETzDayOfWeek>[] m_arrLastWeekdayNames=
		{
			new TzLookup<ETzDayOfWeek>("lastSunday",ETzDayOfWeek.Sunday),
			new TzLookup<ETzDayOfWeek>("lastMonday",ETzDayOfWeek.Monday),
			new TzLookup<ETzDayOfWeek>("lastTuesday",ETzDayOfWeek.Tuesday),
			new TzLookup<ETzDayOfWeek>("lastWednesday",ETzDayOfWeek.Wednesday),
			new TzLookup<ETzDayOfWeek>("lastThursday",ETzDayOfWeek.Thursday),
			new TzLookup<ETzDayOfWeek>("lastFriday",ETzDayOfWeek.Friday),
			new TzLookup<ETzDayOfWeek>("lastSaturday",ETzDayOfWeek.Saturday),
			new TzLookup<ETzDayOfWeek>(null,ETzDayOfWeek.None)
		};


		/// <summary>
		/// A mapping of begin-year names to values of type <see cref="ETzYearType"/>.
		/// </summary>
		private static readonly TzLookup<ETzYearType>[] m_arrBeginYears=
		{
			new TzLookup<ETzYearType>("minimum",ETzYearType.Minimum),
			new TzLookup<ETzYearType>("maximum",ETzYearType.Maximum),
			new TzLookup<ETzYearType>(null,ETzYearType.None)
		};


		/// <summary>
		/// A mapping of end-year names to values of type <see cref="ETzYearType"/>.
		/// </summary>
		private static readonly TzLookup<ETzYearType>[] m_arrEndYears=
		{
			new TzLookup<ETzYearType>("minimum",ETzYearType.Minimum),
			new TzLookup<ETzYearType>("maximum",ETzYearType.Maximum),
			new TzLookup<ETzYearType>("only",ETzYearType.Only),
			new TzLookup<ETzYearType>(null,ETzYearType.None)
		};


		/// <summary>
		/// A mapping of leap types to their corresponding <see cref="ETzLeapType"/>
		/// enumeration types.
		/// </summary>
		private static readonly TzLookup<ETzLeapType>[] m_arrLeapTypes=
		{
			new TzLookup<ETzLeapType>("Rolling",ETzLeapType.Rolling),
			new TzLookup<ETzLeapType>("Stationary",ETzLeapType.Stationary),
			new TzLookup<ETzLeapType>(null,ETzLeapType.None)
		};
		#endregion

		#region Methods

		/// <summary>
		/// The constructor of <c>TzZoneAndRuleFileReader</c> reads the zoneinfo data from
		/// a stream in the constructor.
		/// </summary>
		/// <param name="objReader">The reader holding the information.</param>
		/// <exception cref="ArgumentNullException">Thrown if any of the arguments are null.</exception>
		/// <exception cref="ArgumentException">
		/// Thrown if a line holds an invalid number of fields or a value that cannot be parsed.
		/// </exception>
		public TzZoneAndRuleFileReader(System.IO.TextReader objReader)
		{
			// The reader is required; every parsed line below is read from it.
			if(objReader==null)
			{
				throw new System.ArgumentNullException("objReader");
			}

			string						strLine				= null;
			bool						bContinueZone		= false;
			int							intLineNumber		= 0;
			string						strName				= null;
			TzZoneCollection			objZones			= new TzZoneCollection();
			TzRuleCollection			objRules			= new TzRuleCollection();
			TzLinkCollection			objLinks			= new TzLinkCollection();
			TzLeapCollection			objLeaps			= new TzLeapCollection();
			StringBuilder				objComment			= new StringBuilder();

			// Lines are read until the reader returns null; the collections built here are kept
			// in Zones, Rules, Links and Leaps once the last line is read.
			while((strLine=objReader.ReadLine())!=null)
			{
				// Counts every physical line, blank and comment lines included, so stored line
				// numbers match the file.
				intLineNumber++;
				string[]				arrFieldValues		= SplitFields(strLine);

				// Blank lines give null from SplitFields and are skipped without touching the
				// continuation state.
				if(arrFieldValues!=null&&arrFieldValues.Length>0)
				{
					for(int intIndex=0;intIndex<arrFieldValues.Length;intIndex++)
					{
						// A lone "-" means an empty field in zoneinfo syntax, so it becomes null
						// before any field is parsed.
						if(arrFieldValues[intIndex]=="-")
						{
							arrFieldValues[intIndex]=null;
						}
					}

					// After a zone line with an until date, the next line that is not a keyword is
					// a continuation of that zone.
					if(bContinueZone)
					{
						// Find returns null for a field that matches no keyword, which is what
						// marks a continuation line.
						ETzLineType?		objType		= TzLookup<ETzLineType>.Find(arrFieldValues[0],m_arrLineTypes);

						if(objType==null)
						{
							// The previous zone is always the last one added, because only zone
							// lines set the continuation flag.
							TzZone		objLastZone	= objZones[objZones.Count-1];
							TzZone		objZone		= new TzZone();

							// Continuation lines carry no name field, so the name is copied from
							// the zone they continue.
							objZone.ZoneName=objLastZone.ZoneName;

							// The flag stays set only while each continuation line also has an
							// until date.
							bContinueZone=InitializeZone(strName,intLineNumber,objZones,
								objZone,arrFieldValues,true);
						}
						else if(objType.Value!=ETzLineType.Comment)
						{
							// A Rule, Link or Leap line while a zone is still open is rejected;
							// comment lines are passed over and keep the zone open.
							throw(new System.ApplicationException("Invalid line type!"));
						}
					}
					else
					{
						switch(TzLookup<ETzLineType>.Get(arrFieldValues[0],m_arrLineTypes))
						{
							case ETzLineType.Comment:
								// A bare "#" line has only one field, so there is no comment text
								// to keep.
								if(arrFieldValues.Length>1)
								{
									objComment.AppendLine(arrFieldValues[1]);
								}
								// Skips the reset below so consecutive comment lines accumulate.
								continue;

							case ETzLineType.Rule:
								ParseRule(strName,intLineNumber,objRules,arrFieldValues);
								bContinueZone=false;
								break;

							case ETzLineType.Zone:
								bContinueZone=ParseZone(strName,intLineNumber,objZones,arrFieldValues);
								break;

							case ETzLineType.Link:
								ParseLink(strName,intLineNumber,objLinks,arrFieldValues);
								bContinueZone=false;
								break;

							case ETzLineType.Leap:
								ParseLeap(strName,intLineNumber,objLeaps,arrFieldValues);
								bContinueZone=false;
								break;

							default:
								throw(new System.ApplicationException("Unknown line type: '"+
									TzLookup<ETzLineType>.Get(arrFieldValues[0],m_arrLineTypes).ToString()+"'!"));
						}

						// Comment text collected so far is dropped after each non-comment line.
						objComment=new StringBuilder();
					}
				}
			}

			Zones=objZones;
			Rules=objRules;
			Links=objLinks;
			Leaps=objLeaps;
		}


		/// <summary>
		/// The zone entries read, continuation lines included, in file order.
		/// </summary>
		public TzZoneCollection Zones { get; }


		/// <summary>
		/// The rule entries read, in file order.
		/// </summary>
		public TzRuleCollection Rules { get; }


		/// <summary>
		/// The link entries read, in file order.
		/// </summary>
		public TzLinkCollection Links { get; }


		/// <summary>
		/// The leap entries read, in file order.
		/// </summary>
		public TzLeapCollection Leaps { get; }


		/// <summary>
		/// Splits the string into whitespace delimited items (fields). A line that starts with a
		/// comment yields "#" followed by the rest of the line; a comment after other fields is ignored.
		/// </summary>
		/// <param name="strLine">The line from the file.</param>
		/// <returns>The items from the line divided into fields.</returns>
		/// <exception cref="ApplicationException">Thrown if missing a closing quote.</exception>
		private static string[] SplitFields(string strLine)
		{
			// Returns null, not an empty array, for an empty line.
			if(String.IsNullOrEmpty(strLine))
			{
				return(null);
			}

			StringList					objFields		= new StringList();
			char[]						arrCharacters	= strLine.ToCharArray();
			int							intFieldStart	= 0;
			int							intLineIndex	= 0;

			while(true)
			{
				// Skips leading whitespace before each field.
				for(	;
						intLineIndex<arrCharacters.Length&&Char.IsWhiteSpace(arrCharacters[intLineIndex]);
						intLineIndex++)
				{
				}

				intFieldStart=intLineIndex;

				// Whitespace up to the end of the line ends the split with no trailing field.
				if(intLineIndex>=arrCharacters.Length)
				{
					break;
				}

				// Starts with a comment which means that the rest of the line is a single item.
				if(arrCharacters[intLineIndex]=='#')
				{
					// Only a "#" in the first field position makes the rest a comment item; a "#"
					// after other fields ends the line and discards the rest.
					if(objFields.Count==0)
					{
						objFields.Add("#");
						// The comment item starts after the "#" and runs to the end, so it is
						// added by the check after the loop. Example: "# abc" yields "#" and "
						// abc".
						intFieldStart=intLineIndex+1;
						intLineIndex=arrCharacters.Length;
					}

					break;
				}

				// Quote was found?
				if(arrCharacters[intLineIndex]=='"')
				{
					// Scans to the closing quote; whitespace inside quotes does not split the
					// field.
					for(	intLineIndex++;
							intLineIndex<arrCharacters.Length&&arrCharacters[intLineIndex]!='"';
							intLineIndex++)
					{
					}

					// An unclosed quote aborts parsing of the whole file.
					if(intLineIndex==arrCharacters.Length||arrCharacters[intLineIndex]!='"')
					{
						throw(new ApplicationException("Matching end quote not found!"));
					}

					// Steps past the closing quote, so the stored field still includes both quote
					// characters.
					intLineIndex++;
				}
				else
				{
					while(intLineIndex<arrCharacters.Length&&!Char.IsWhiteSpace(arrCharacters[intLineIndex]))
					{
						intLineIndex++;
					}
				}

				string					strItem=new string(arrCharacters,intFieldStart,intLineIndex-intFieldStart);

				objFields.Add(strItem);
			}

			// Only true when a comment item was started; normal fields were already added inside
			// the loop.
			if(intFieldStart<intLineIndex)
			{
				string					strItem=new string(arrCharacters,intFieldStart,intLineIndex-intFieldStart);

				objFields.Add(strItem);
			}

			return(objFields.ToArray());
		}


		/// <summary>
		/// Parses a rule line (e.g. Rule...) and adds it to <paramref name="objRules"/>.
		/// </summary>
		/// <param name="strFilename">The name of the file being parsed.</param>
		/// <param name="intLineNumber">The line number of the line being parsed.</param>
		/// <param name="objRules">The collection of rules to add the rule defined on this line to.</param>
		/// <param name="arrFieldValues">The values from the line broken into individual fields.</param>
		private void ParseRule(string strFilename,int intLineNumber,TzRuleCollection objRules,string[] arrFieldValues)
		{
			if(arrFieldValues==null)
			{
				throw(new System.ArgumentNullException("arrFieldValues"));
			}

			// A rule line has exactly ten fields: keyword, name, from, to, type, month, day, time,
			// save and letter.
			if(arrFieldValues.Length!=10)
			{
				throw(new System.ArgumentException("Invalid number of items!"));
			}

			// Field 8 is the save amount, parsed as an interval so negative values are allowed.
			TimeSpan?					objStandardTimeOffset=Privivan.Globalization.TimeUtility.ParseTimeSpan(arrFieldValues[8],
				CultureManagerUtility.DefaultCulture,(ETimeFormatOptions.HoursMinutesSeconds|
				ETimeFormatOptions.MinimumOptionalDigits|ETimeFormatOptions.Intervals));

			if(objStandardTimeOffset==null)
			{
				throw(new System.ArgumentException("Invalid standard time offset: '"+
					arrFieldValues[8]+"'!"));
			}

			TzRule						objRule				= new TzRule();

			objRule.Filename=strFilename;
			objRule.LineNumber=intLineNumber;
			objRule.RuleName=arrFieldValues[1];
			// Field 9 is the letter field, stored as the abbreviation; "-" reaches here as null.
			objRule.Abbreviation=arrFieldValues[9];
			objRule.StandardTimeOffset=objStandardTimeOffset.Value;
			InitializeRule(objRule,arrFieldValues[2],arrFieldValues[3],arrFieldValues[4],
				arrFieldValues[5],arrFieldValues[6],arrFieldValues[7]);

			objRules.Add(objRule);
		}


		/// <summary>
		/// Initializes a rule with the passed in values.
		/// </summary>
		/// <param name="objRule">Contains the rule on return.</param>
		/// <param name="strFromYear">The first year the rule applies. Can also be <c>minimum</c> or <c>maximum</c>.</param>
		/// <param name="strToYear">The last year the rule applies. Can also be <c>minimum</c>, <c>maximum</c>, or <c>only</c>.</param>
		/// <param name="strYearType">Stored in <see cref="TzRule.YearType"/>; not otherwise used.</param>
		/// <param name="strMonth">The month the rule applies to.</param>
		/// <param name="strDay">
		/// The day of the month the rule applies to. If contains a number, then it
		/// is the day of the month. If contains <c>Sun[<=]Num</c>, then there must
		/// be an equals sign and the rule is for the last Sunday before or on the date.
		/// This can also be used with Mon, Tue, Wed, Thu, Fri, and Sat.
		/// </param>
		/// <param name="strTimeOfDay">The time of the day for this rule.</param>
		/// <exception cref="ArgumentNullException">Thrown if objRule is null.</exception>
		/// <exception cref="ArgumentException">
		/// Thrown if the time of day, a year or the day cannot be parsed.
		/// </exception>
		private void InitializeRule(TzRule objRule,string strFromYear,string strToYear,
			string strYearType,string strMonth,string strDay,string strTimeOfDay)
		{
			if(objRule==null)
			{
				throw(new System.ArgumentNullException("objRule"));
			}

			// Initialize the month.
			ETzMonth		intMonth			= TzLookup<ETzMonth>.Get(strMonth,m_arrMonthNames);

			objRule.Month=intMonth;
			objRule.TimeKind=ETzTimeKind.None;

			// Read the time kind - adjust time to account for possible wall/standard/universal time below.
			if(String.IsNullOrEmpty(strTimeOfDay))
			{
				throw(new System.ArgumentException("Invalid time of day!","strTimeOfDay"));
			}

			// The last character may be a time-kind suffix; the time string must be non-empty for
			// this to work.
			string			strLastSymbol		= strTimeOfDay.Substring(strTimeOfDay.Length-1);
			bool			bHasTimeKindChar	= false;
			TimeSpan?		objTimeOfDay		= null;
			int				intFromYear			= 0;
			int				intToYear			= 0;

			switch(strLastSymbol.ToLower())
			{
				case "s":
					objRule.TimeKind=ETzTimeKind.LocalStandardTime;
					bHasTimeKindChar=true;
					break;

				case "w":
					objRule.TimeKind=ETzTimeKind.LocalWallTime;
					bHasTimeKindChar=true;
					break;

				// g, u and z all mean universal time; matching is case-insensitive.
				case "g":
				case "u":
				case "z":
					objRule.TimeKind=ETzTimeKind.UniversalTime;
					bHasTimeKindChar=true;
					break;

				// A time with no suffix defaults to local wall time and is parsed as written.
				default:
					objRule.TimeKind=ETzTimeKind.LocalWallTime;
					bHasTimeKindChar=false;
					break;
			}

			if(bHasTimeKindChar)
			{
				// The suffix is removed before parsing, so "2:00s" is parsed as "2:00".
				strTimeOfDay=strTimeOfDay.Substring(0,strTimeOfDay.Length-1);
			}

			// Read the time of day.
			objTimeOfDay=Privivan.Globalization.TimeUtility.ParseTimeSpan(strTimeOfDay,
				CultureManagerUtility.DefaultCulture,(ETimeFormatOptions.HoursMinutesSeconds|
				ETimeFormatOptions.MinimumOptionalDigits));

			if(objTimeOfDay==null)
			{
				throw(new System.ArgumentException("Unable to parse the time of day!","strTimeOfDay"));
			}

			objRule.TimeOfDay=objTimeOfDay.Value;

			intFromYear=0;
			intToYear=0;

			// Read in the year types.
			if(Int32.TryParse(strFromYear,System.Globalization.NumberStyles.Integer,
				System.Globalization.NumberFormatInfo.InvariantInfo,out intFromYear))
			{
				objRule.FromYear=intFromYear;
			}
			else
			{
				ETzYearType			objType=TzLookup<ETzYearType>.Get(strFromYear,m_arrBeginYears);

				switch(objType)
				{
					case ETzYearType.Minimum:
						// Int32.MinValue and Int32.MaxValue stand for open-ended years, which
						// GetUntilDateTime turns into DateTime.MinValue and DateTime.MaxValue.
						objRule.FromYear=Int32.MinValue;
						break;

					case ETzYearType.Maximum:
						objRule.FromYear=Int32.MaxValue;
						break;

					default:
						throw(new System.ArgumentException("Invalid from year type!","strFromYear"));
				}
			}

			if(Int32.TryParse(strToYear,System.Globalization.NumberStyles.Integer,
				System.Globalization.NumberFormatInfo.InvariantInfo,out intToYear))
			{
				objRule.ToYear=intToYear;
			}
			else
			{
				switch(TzLookup<ETzYearType>.Get(strToYear,m_arrEndYears))
				{
					case ETzYearType.Minimum:
						objRule.ToYear=Int32.MinValue;
						break;

					case ETzYearType.Maximum:
						objRule.ToYear=Int32.MaxValue;
						break;

					case ETzYearType.Only:
						// "only" copies the from year, so the from year must be parsed first.
						objRule.ToYear=objRule.FromYear;
						break;

					default:
						throw(new System.ArgumentException("Invalid from year type!","strToYear"));
				}
			}

			// Equal years are allowed; only a from year after the to year is rejected.
			if(objRule.FromYear>objRule.ToYear)
			{
				throw(new System.ArgumentException("The from year must be less than the to year!","strFromYear"));
			}

			objRule.YearType=strYearType;

			// See if we can read in a last-weekday type first.
			ETzDayOfWeek?			intLastDayOfWeek	= TzLookup<ETzDayOfWeek>.Find(strDay,m_arrLastWeekdayNames);

			if(intLastDayOfWeek!=null)
			{
				// It is a last-weekday type.
				objRule.DayType=ETzDayType.DayOfWeekLessOrEqual;
				objRule.DayOfWeek=intLastDayOfWeek.Value;
				// Uses the leap-year month length as the search start, so February starts at 29;
				// GetUntilDateTime clamps it to the real month length.
				objRule.DayOfMonth=m_arrDaysPerMonth[1,TzItem.GetMonth(objRule.Month)-1];
			}
			else
			{
				int					intIndex=0;

				// A '<' means "on or before", a '>' means "on or after"; the day number follows
				// the operator.
				if((intIndex=strDay.IndexOf('<'))>=0)
				{
					objRule.DayType=ETzDayType.DayOfWeekLessOrEqual;
				}
				else if((intIndex=strDay.IndexOf('>'))>=0)
				{
					objRule.DayType=ETzDayType.DayOfWeekGreaterOrEqual;
				}
				else
				{
					objRule.DayType=ETzDayType.DayOfMonth;
					// A plain day number is parsed with the current culture and throws if it is
					// not a number.
					objRule.DayOfMonth=System.Int32.Parse(strDay);
				}

				if(objRule.DayType!=ETzDayType.DayOfMonth)
				{
					// The character after '<' or '>' must be '='; "Sun<=25" passes, "Sun<25" does
					// not.
					if(strDay.Substring(intIndex+1,1)!="=")
					{
						throw(new System.ArgumentException("Invalid day of month!","strDay"));
					}

					string				strDayOfWeek=strDay.Substring(0,intIndex);

					objRule.DayOfWeek=TzLookup<ETzDayOfWeek>.Get(strDayOfWeek,m_arrWeekdayNames);

					// The day number starts two characters after the operator. Example: "Sun>=8"
					// gives Sunday and day 8.
					string				strDayOfMonth=strDay.Substring(intIndex+2);

					objRule.DayOfMonth=Int32.Parse(strDayOfMonth);
					
					// The upper bound uses the leap-year length, so "Sun<=29" is accepted for
					// February.
					if(objRule.DayOfMonth<0||objRule.DayOfMonth>m_arrDaysPerMonth[1,TzItem.GetMonth(objRule.Month)-1])
					{
						throw(new System.ApplicationException("Invalid day of month!"));
					}
				}
			}
		}


		/// <summary>
		/// Reads the fields from a zone line.
		/// </summary>
		/// <param name="strFilename">The name of the file being parsed.</param>
		/// <param name="intLineNumber">The line number of the line being parsed.</param>
		/// <param name="objZones">The collection of zones to add the newly created zone entry to.</param>
		/// <param name="arrFieldValues">The value of the fields from the file line.</param>
		private bool ParseZone(string strFilename,int intLineNumber,TzZoneCollection objZones,string[] arrFieldValues)
		{
			// A zone line has from five fields (no until date) up to nine (full until date and
			// time).
			if(arrFieldValues.Length<5||arrFieldValues.Length>9)
			{
				throw(new System.ArgumentException("Invalid number of fields for the ZONE!","arrFieldValues"));
			}

			TzZone			objZone				= new TzZone();

			return(InitializeZone(strFilename,intLineNumber,objZones,objZone,arrFieldValues,false));
		}


		/// <summary>
		/// Reads the fields from a zone line.
		/// </summary>
		/// <param name="strFilename">The name of the file being parsed.</param>
		/// <param name="intLineNumber">The line number of the line being parsed.</param>
		/// <param name="objZones">The collection of zones to add the newly created zone entry to.</param>
		/// <param name="objZone">Contains the parsed zone on return.</param>
		/// <param name="arrFieldValues">The value of the fields from the file line.</param>
		/// <param name="bIsContinuation">True if this is a continuation line.</param>
		private bool InitializeZone(string strFilename,int intLineNumber,TzZoneCollection objZones,TzZone objZone,string[] arrFieldValues,bool bIsContinuation)
		{
			int				intGmtOffsetIndex			= 0;
			int				intRuleIndex				= 0;
			int				intFormatIndex				= 0;
			int				intUntilYearIndex			= 0;
			int				intUntilMonthIndex			= 0;
			int				intUntilDayOfMonthIndex		= 0;
			int				intUntilTimeIndex			= 0;

			objZone.Filename=strFilename;
			objZone.LineNumber=intLineNumber;

			if(bIsContinuation)
			{
				// Continuation lines lack the keyword and name, so each field sits two positions
				// earlier than on a zone line.
				intGmtOffsetIndex=0;
				intRuleIndex=1;
				intFormatIndex=2;
				intUntilYearIndex=3;
				intUntilMonthIndex=4;
				intUntilDayOfMonthIndex=5;
				intUntilTimeIndex=6;
			}
			else
			{
				intGmtOffsetIndex=2;
				intRuleIndex=3;
				intFormatIndex=4;
				intUntilYearIndex=5;
				intUntilMonthIndex=6;
				intUntilDayOfMonthIndex=7;
				intUntilTimeIndex=8;

				objZone.ZoneName=arrFieldValues[1];
			}

			TimeSpan?			objGmtOffset		= Privivan.Globalization.TimeUtility.ParseTimeSpan(arrFieldValues[intGmtOffsetIndex],
				CultureManagerUtility.DefaultCulture,(ETimeFormatOptions.HoursMinutesSeconds|
				ETimeFormatOptions.MinimumOptionalDigits|ETimeFormatOptions.Intervals));

			if(objGmtOffset==null)
			{
				throw(new System.ApplicationException("Unable to parse the GMT offset for the zone!"));
			}

			objZone.GmtOffset=objGmtOffset.Value;
			objZone.Rule=arrFieldValues[intRuleIndex];
			objZone.Format=arrFieldValues[intFormatIndex];

			// An until year is present exactly when there is a field at the until-year index, and
			// only then can the next line continue this zone.
			bool				bFollowZoneOnNextLine		= arrFieldValues.Length>intUntilYearIndex;

			if(bFollowZoneOnNextLine)
			{
				objZone.UntilRule=new TzRule();
				objZone.UntilRule.Filename=strFilename;
				objZone.UntilRule.LineNumber=intLineNumber;

				// The until date is stored as a one-year rule; missing month, day or time default
				// to January, the 1st and midnight.
				InitializeRule(objZone.UntilRule,arrFieldValues[intUntilYearIndex],"only","",
					(arrFieldValues.Length>intUntilMonthIndex?arrFieldValues[intUntilMonthIndex]:"Jan"),
					(arrFieldValues.Length>intUntilDayOfMonthIndex?arrFieldValues[intUntilDayOfMonthIndex]:"1"),
					(arrFieldValues.Length>intUntilTimeIndex?arrFieldValues[intUntilTimeIndex]:"0"));

				// The until time is computed once here as local time for the rule's single year.
				objZone.UntilTime=objZone.UntilRule.GetUntilDateTime(objZone.UntilRule.FromYear,DateTimeKind.Local);
			}

			objZones.Add(objZone);

			return(bFollowZoneOnNextLine);
		}


		/// <summary>
		/// Reads a link file line.
		/// </summary>
		/// <param name="strFilename">The name of the file being parsed.</param>
		/// <param name="intLineNumber">The line number of the line being parsed.</param>
		/// <param name="objLinks">The collection of links to add the newly created link entry to.</param>
		/// <param name="arrFieldValues">The value of the fields from the file line.</param>
		private void ParseLink(string strFilename,int intLineNumber,TzLinkCollection objLinks,string[] arrFieldValues)
		{
			// A link line is exactly the keyword, the source name and the alias name.
			if(arrFieldValues.Length!=3)
			{
				throw(new System.ArgumentException("Invalid number of fields for link!","arrFieldValues"));
			}

			TzLink			objLink				= new TzLink();

			objLink.Filename=strFilename;
			objLink.LineNumber=intLineNumber;
			objLink.From=arrFieldValues[1];
			objLink.To=arrFieldValues[2];

			objLinks.Add(objLink);
		}


		/// <summary>
		/// Reads a leap-file line.
		/// </summary>
		/// <param name="strFilename">The name of the file being parsed.</param>
		/// <param name="intLineNumber">The line number of the line being parsed.</param>
		/// <param name="objLeaps">The collection of leaps to add the newly created link entry to.</param>
		/// <param name="arrFieldValues">The value of the fields from the file line.</param>
		private void ParseLeap(string strFilename,int intLineNumber,TzLeapCollection objLeaps,string[] arrFieldValues)
		{
			// A leap line has seven fields: keyword, year, month, day, time, correction and type.
			if(arrFieldValues.Length!=7)
			{
				throw(new System.ArgumentException("Invalid number of fields for LEAP!"));
			}

			int					intYear				= Int32.Parse(arrFieldValues[1]);
			ETzMonth			intMonth			= TzLookup<ETzMonth>.Get(arrFieldValues[2],m_arrMonthNames);
			int					intDayOfMonth		= Int32.Parse(arrFieldValues[3]);
			TimeSpan?			objTime				= Privivan.Globalization.TimeUtility.ParseTimeSpan(arrFieldValues[4],
				CultureManagerUtility.DefaultCulture,(ETimeFormatOptions.HoursMinutesSeconds|
				ETimeFormatOptions.MinimumOptionalDigits));

			if(objTime==null)
			{
				throw(new System.ApplicationException("Invalid time!"));
			}

			// The correction field must be one of the listed forms; any other value rejects the
			// file.
			switch(arrFieldValues[5])
			{
				case null:
				case "":
				case "--":
				case "+":
				case "++":
					break;

				default:
					throw(new System.ArgumentException("Unknown LEAP correction!"));
			}

			ETzLeapType			intType				= TzLookup<ETzLeapType>.Get(arrFieldValues[6],m_arrLeapTypes);
			TzLeap				objLeap				= new TzLeap();

			objLeap.Filename=strFilename;
			objLeap.LineNumber=intLineNumber;

			objLeaps.Add(objLeap);
		}
		#endregion
	}
}
