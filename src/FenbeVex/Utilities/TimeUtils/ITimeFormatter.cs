/*
 * Formats a time as text from a DateTime, a TimeSpan, seconds, or separate day-to-second parts,
 * each with an optional hideZero flag; formatTimeShort takes seconds only.
 */
using System;

namespace FenbeVex.Utilities.TimeUtils
{
	public interface ITimeFormatter
	{
		string formatTime(DateTime time, bool hideZero = false);
		string formatTime(TimeSpan timeSpan, bool hideZero = false);
		string formatTime(int seconds, bool hideZero = false);
		string formatTime(int days, int hours, int minutes, int seconds, bool hideZero = false);
		string formatTimeShort(int seconds);
	}
}
