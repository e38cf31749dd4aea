using System;

namespace DateUtil
{
	public static class DateConv
	{
		/// <summary>
		/// The query's local date and time less its zone offset; west is true for a zone behind UT.
		/// </summary>
		public static DateTime LocalToUT(DateTime date, DateTime time, DateTime zone, bool west)
		{
			TimeSpan offset = zone.TimeOfDay;
			return date.Date + time.TimeOfDay - (west ? offset.Negate() : offset);
		}

		// OLE automation dates count days from 1899-12-30 0h, Julian day 2415018.5.
		public static double ToJulianDay(DateTime ut)
		{
			return ut.ToOADate() + 2415018.5;
		}

		public static DateTime FromJulianDay(double jd)
		{
			return DateTime.FromOADate(jd - 2415018.5);
		}
	}
}
