/*
 * Translates an Exchange Web Services DayOfTheWeek value into the program's own WeekDays enum for
 * the Office 365 mail reader, falling back to Sunday for anything unmatched.
 */
using System;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.Reader;
using Microsoft.Exchange.WebServices.Data;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Office365Reader
{
	partial class Office365MailReader : ICloudReader
	{
		#region private Methods
		/// <summary>
		/// NoInlining stops the JIT from inlining this method, so it keeps its own frame in stack
		/// traces.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private WeekDays getWeekDays(Microsoft.Exchange.WebServices.Data.DayOfTheWeek p_WeekDays)
		{
			// Sunday is preset so the method still returns a value if the switch throws.
			WeekDays l_RetVal = WeekDays.Sunday;
			try
			{
				switch (p_WeekDays)
				{
					case DayOfTheWeek.Sunday: l_RetVal = WeekDays.Sunday; break;
					case DayOfTheWeek.Monday: l_RetVal = WeekDays.Monday; break;
					case DayOfTheWeek.Tuesday: l_RetVal = WeekDays.Tuesday; break;
					case DayOfTheWeek.Wednesday: l_RetVal = WeekDays.Wednesday; break;
					case DayOfTheWeek.Thursday: l_RetVal = WeekDays.Thursday; break;
					case DayOfTheWeek.Friday: l_RetVal = WeekDays.Friday; break;
					case DayOfTheWeek.Saturday: l_RetVal = WeekDays.Saturday; break;
					// Day, Weekday and WeekendDay stand for groups of days rather than one day,
					// and pass through by matching name.
					case DayOfTheWeek.Day: l_RetVal = WeekDays.Day; break;
					case DayOfTheWeek.Weekday: l_RetVal = WeekDays.Weekday; break;
					case DayOfTheWeek.WeekendDay: l_RetVal = WeekDays.WeekendDay; break;
					// Any value outside the ten named cases, such as an out-of-range cast integer,
					// maps to Sunday.
					default: l_RetVal = WeekDays.Sunday; break;
				}

			}
			catch (Exception Ex)
			{
				// The error is logged and not rethrown, so the caller gets the preset value.
				ExceptionLogger.logError("Class-> " + this.m_ClassName + "->getWeekDays()::",Ex);
			}
			return l_RetVal;
		}
		#endregion
	}
}
