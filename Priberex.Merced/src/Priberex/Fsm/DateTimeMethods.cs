using System;

namespace Priberex.Fsm {
	/// <summary> Functions used with Finite State Machine scripting to manipulate DateTime values.
	/// </summary>
	public static class DateTimeMethods {

		/// <summary> Cleans a date time string.
		/// </summary>
		public static bool TryPostProcess( ref String tag, ref string match ) {
			// Always returns true; the tag is never read and the cleaned string replaces match.
			match = PostProcess( match );
			return true;
		}

		/// <summary> Cleans a date time string.
		/// </summary>
		public static string PostProcess( string match ) {

			int pos;
			String day = null;
			String month = null;
			String year = null;
			String time = null;
			String zone = null;
			bool pm = false;

			// parse day
			pos = match.IndexOf( 'D' );
			// A marker is read only when enough characters follow it: 2 for D and M, 4 for Y, 8
			// for T. With a shorter tail the part stays null.
			if( pos > -1 && match.Length >= pos + 1 + 2 ) {
				day = match.Substring( pos + 1, 2 );
			}

			// parse month
			pos = match.IndexOf( 'M' );
			if( pos > -1 && match.Length >= pos + 1 + 2 ) {
				month = match.Substring( pos + 1, 2 );
			}

			// parse year
			pos = match.IndexOf( 'Y' );
			if( pos > -1 && match.Length >= pos + 1 + 4 ) {
				year = match.Substring( pos + 1, 4 );
			}


			// parse time
			pos = match.IndexOf( 'T' );
			if( pos > -1 ) {

				if( match.Length >= pos + 1 + 8 ) {
					time = match.Substring( pos + 1, 8 );
				}

				// Anything after the 8 time characters is checked for a leading 'P' to detect p.m.
				var tempString = match.Substring( pos + 1 );
				if( tempString.Length > 8 ) {
					var timePost = tempString.Substring( 8 );
					if( timePost[ 0 ] == 'P' ) {

						// p.m.
						pm = true;
					}
				}
			}

			// parse time zone - 5 positions
			pos = match.IndexOf( 'z' );
			if( pos > -1 ) {
				// A lowercase z that is second to last can only be followed by 'Z'; anywhere else
				// five characters are taken, for example "+0100".
				if( match.Length == pos + 2 ) {
					string tempZone = match.Substring( pos + 1, 1 );
					if( string.Equals( tempZone, "Z" ) == true ) {
						zone = tempZone;
					}
				}
				else {
					if( match.Length >= pos + 1 + 5 ) {
						zone = match.Substring( pos + 1, 5 );
					}
				}
			}

			// if a time was found, try to fix it for pm.
			if( time != null && time.Length > 2 ) {

				string timeStart = time.Substring( 0, 2 );

				if( timeStart != null ) {
					int timeInteger;
					// Hours below 12 with p.m. get 12 added, so "03:15:00" becomes "15:15:00". A
					// non-numeric hour drops the time entirely.
					if( int.TryParse( timeStart, out timeInteger ) ) {

						if( pm ) {
							// convert to 24 hour notation, 12 p.m. stays 12
							if( timeInteger < 12 ) {
								timeInteger += 12;
								time = timeInteger.ToString() + time.Substring( 2 );
							}
						}
					}
					else {
						time = null;
					}
				}
			}

			// If day, month or year is missing, the input comes back unchanged. Otherwise the
			// result looks like "2001-02-03T15:15:00+0100", with time and zone optional.
			if( day == null || month == null || year == null ) 
				return match;

			if( time != null ) {

				if( zone != null ) {
					return year + "-" + month + "-" + day + "T" + time + zone;
				}

				return year + "-" + month + "-" + day + "T" + time;
			}

			return year + "-" + month + "-" + day;
		}
	}
}
