/*
 * Parses, formats and reads local dates, and formats seconds as a clock-style duration.
 */
using UnityEngine;
using System;

public static class DateHelper{	

	public const string format = "yyyy/MM/dd";
	public static DateTime ParseStringToDate (string date)
	{
		// Parsing uses the current culture and throws FormatException on bad input. .Date sets the
		// time to midnight.
		return DateTime.Parse (date).Date;
	}
	public static string ConvertDateTimeToString (DateTime dateTime, string format )
	{
		return dateTime.ToString (format);
	}
	public static string GetCurrentDateAsString (string format)
	{
		return DateTime.Now.ToString (format);
	}
	public static DateTime GetCurrentDateAsDateTime ()
	{
		return DateTime.Now.Date;
	}

	public static string GetTimeStringFromSeconds(int seconds){
      TimeSpan t = TimeSpan.FromSeconds( seconds );
      string answer;
      // The hours field appears only when nonzero: 3725 gives "01 : 02 : 05", and 125 gives "02 :
      // 05".
      if(t.Hours > 0) {
      	answer = string.Format( "{0:D2} : {1:D2} : {2:D2}", t.Hours, t.Minutes, t.Seconds);
      }else{
      	answer = string.Format( "{0:D2} : {1:D2}", t.Minutes, t.Seconds);
      }
      return answer;
	}
}
