/*
 * Converts a culture's .NET short date and time patterns into the format strings used by
 * client-side date pickers and date libraries. Each converter walks the pattern one character at a
 * time. It replaces the first occurrence of each of the letters d, M, y, H and m with a target
 * token, drops any later occurrence of that letter, and copies every other character as is. The
 * picker and moment conversions are cached per culture in concurrent dictionaries, while the
 * calendar and DateTimeFormat conversions are recomputed on each call.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

using System;

namespace QuaraNo.Cms
{
	public static class CultureInfoExtension
	{
		/// <summary>
		/// Holds the target tokens for FormatToMomentFormat, one per pattern letter. The static
		/// instances below choose between padded, unpadded and two-digit forms.
		/// </summary>
		public class FormatIndentifier
		{
			public string Day { get; set; }
			public string Month { get; set; }
			public string Year { get; set; }
			public string Hour { get; set; }
			public string Minute { get; set; }
		}

		/// <summary>
		/// Entries are never removed, so the first conversion for a culture is returned for the
		/// life of the process.
		/// </summary>
		static ConcurrentDictionary<CultureInfo, string> _TimePickerFormat = new ConcurrentDictionary<CultureInfo, string>();

		public static string TimePickerFormat(this CultureInfo culture)
		{
			return _TimePickerFormat.GetOrAdd(culture, c =>
			{
				var datePickerFormat = culture.DateTimeFormat.ShortTimePattern;
				return FormatToDateTimePickerFormat(datePickerFormat);
			});
		}

		static ConcurrentDictionary<CultureInfo, string> _dateTimePickerWithTimeFormat = new ConcurrentDictionary<CultureInfo, string>();
		/// <summary>
		/// Joins the date and time patterns with one space and converts them together. Month is M
		/// and minute is m, so each half still gets its own token.
		/// </summary>
		public static string DateTimePickerWithTimeFormat(this CultureInfo culture)
		{
			return _dateTimePickerWithTimeFormat.GetOrAdd(culture, c =>
			{
				var datePickerFormat = culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.ShortTimePattern;
				return FormatToDateTimePickerFormat(datePickerFormat);
			});
		}

		static ConcurrentDictionary<CultureInfo, string> _dateTimePickerFormat = new ConcurrentDictionary<CultureInfo, string>();
		public static string DateTimePickerFormat(this CultureInfo culture)
		{
			return _dateTimePickerFormat.GetOrAdd(culture, c =>
			{
				var datePickerFormat = culture.DateTimeFormat.ShortDatePattern;
				return FormatToDateTimePickerFormat(datePickerFormat);
			});
		}

		static ConcurrentDictionary<CultureInfo, string> _datetimeMomentFormat = new ConcurrentDictionary<CultureInfo, string>();
		public static string DateTimeMomentFormat(this CultureInfo culture)
		{
			return _datetimeMomentFormat.GetOrAdd(culture, c =>
			{
				var momentFormat = culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.ShortTimePattern;
				return FormatToMomentFormat(momentFormat);
			});
		}

		static ConcurrentDictionary<CultureInfo, string> _DateMomentFormat = new ConcurrentDictionary<CultureInfo, string>();
		public static string DateMomentFormat(this CultureInfo culture)
		{
			return _DateMomentFormat.GetOrAdd(culture, c =>
			{
				var momentFormat = culture.DateTimeFormat.ShortDatePattern;
				return FormatToMomentFormat(momentFormat);
			});
		}

		static ConcurrentDictionary<CultureInfo, string> _TimeMomentFormat = new ConcurrentDictionary<CultureInfo, string>();
		public static string TimeMomentFormat(this CultureInfo culture)
		{
			return _TimeMomentFormat.GetOrAdd(culture, c =>
			{
				var momentFormat = culture.DateTimeFormat.ShortTimePattern;
				return FormatToMomentFormat(momentFormat);
			});
		}

		static ConcurrentDictionary<CultureInfo, List<string>> _dayjsParseFormats = new ConcurrentDictionary<CultureInfo, List<string>>();
		/// <summary>
		/// Returns four parse formats in this order: padded with a four-digit year, unpadded with a
		/// four-digit year, unpadded with a two-digit year, and unpadded with the year replaced by
		/// literal digits. For dd.MM.yyyy that gives DD.MM.YYYY, D.M.YYYY, D.M.YY, and D.M.
		/// followed by the year digits. The same cached List instance is returned on every call for
		/// a culture, so callers must not modify it.
		/// </summary>
		public static List<string> DayjsParseFormats(this CultureInfo culture)
		{
			return _dayjsParseFormats.GetOrAdd(culture, c =>
			{
				var result = new List<string>();
				string momentFormat = culture.DateTimeFormat.ShortDatePattern;
				result.Add(FormatToMomentFormat(momentFormat, LongDateFormat));
				result.Add(FormatToMomentFormat(momentFormat, ShortWithLongYearDateFormat));
				result.Add(FormatToMomentFormat(momentFormat, ShortDateFormat));
				result.Add(FormatToMomentFormat(momentFormat, DateWithoutYearFormat));
				return result;
			});
		}

		/// <summary>
		/// Maps to the picker tokens d, m, Y, H and i. For example, dd.MM.yyyy becomes d.m.Y and
		/// HH:mm becomes H:i. Letters such as h, s or t are copied unchanged.
		/// </summary>
		static string FormatToDateTimePickerFormat(string format)
		{
			var result = "";
			bool d = false, M = false, y = false, H = false, m = false;
			for (int i = 0; i < format.Length; i++)
			{
				if (format[i] == 'd')
				{
					if (!d)
						result += 'd';
					d = true;
				}
				else if (format[i] == 'M')
				{
					if (!M)
						result += 'm';
					M = true;
				}
				else if (format[i] == 'y')
				{
					if (!y)
						result += 'Y';
					y = true;
				}
				else if (format[i] == 'H')
				{
					if (!H)
						result += 'H';
					H = true;
				}
				else if (format[i] == 'm')
				{
					if (!m)
						result += 'i';
					m = true;
				}
				else
					result += format[i];
			}
			return result;
		}

		static string FormatToMomentFormat(string format)
		{
			return FormatToMomentFormat(format, LongDateFormat);
		}

		/// <summary>
		/// With LongDateFormat, dd.MM.yyyy HH:mm becomes DD.MM.YYYY HH:mm. With ShortDateFormat the
		/// same date part becomes D.M.YY.
		/// </summary>
		static string FormatToMomentFormat(string format, FormatIndentifier indentifier)
		{
			var result = new StringBuilder();
			bool d = false, M = false, y = false, H = false, m = false;
			for (int i = 0; i < format.Length; i++)
			{
				char c = format[i];
				if (c == 'd')
				{
					if (!d)
						result.Append(indentifier.Day);
					d = true;
				}
				else if (c == 'M')
				{
					if (!M)
						result.Append(indentifier.Month);
					M = true;
				}
				else if (c == 'y')
				{
					if (!y)
						result.Append(indentifier.Year);
					y = true;
				}
				else if (c == 'H')
				{
					if (!H)
						result.Append(indentifier.Hour);
					H = true;
				}
				else if (c == 'm')
				{
					if (!m)
						result.Append(indentifier.Minute);
					m = true;
				}
				else
					result.Append(c);
			}
			return result.ToString();
		}

		public static readonly FormatIndentifier LongDateFormat = new FormatIndentifier { Day = "DD", Month = "MM", Year = "YYYY", Hour = "HH", Minute = "mm" };
		public static readonly FormatIndentifier ShortWithLongYearDateFormat = new FormatIndentifier { Day = "D", Month = "M", Year = "YYYY", Hour = "HH", Minute = "mm" };
		public static readonly FormatIndentifier ShortDateFormat = new FormatIndentifier { Day = "D", Month = "M", Year = "YY", Hour = "HH", Minute = "mm" };
		/// <summary>
		/// The year literal is computed once, when the class is initialised rather than on each
		/// call, and the cached parse formats keep that value.
		/// </summary>
		public static readonly FormatIndentifier DateWithoutYearFormat = new FormatIndentifier { Day = "D", Month = "M", Year = DateTime.Now.Year.ToString(), Hour = "HH", Minute = "mm" };

		public static string CalendarTimeFormat(this CultureInfo culture)
		{
			var momentFormat = culture.DateTimeFormat.ShortTimePattern;
			return CalendarFormatDescription(momentFormat);
		}

		public static string CalendarWithTimeFormat(this CultureInfo culture)
		{
			var momentFormat = culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.ShortTimePattern;
			return CalendarFormatDescription(momentFormat);
		}

		public static string CalendarFormat(this CultureInfo culture)
		{
			var momentFormat = culture.DateTimeFormat.ShortDatePattern;
			return CalendarFormatDescription(momentFormat);
		}

		/// <summary>
		/// Produces percent tokens, so dd.MM.yyyy HH:mm becomes %d.%m.%Y %h:%M. Unlike
		/// DateTimeFormat below, hour maps to %h and no seconds token is produced.
		/// </summary>
		static string CalendarFormatDescription(string format)
		{
			var result = "";
			bool d = false, M = false, y = false, H = false, m = false;
			for (int i = 0; i < format.Length; i++)
			{
				if (format[i] == 'd')
				{
					if (!d)
						result += "%d";
					d = true;
				}
				else if (format[i] == 'M')
				{
					if (!M)
						result += "%m";
					M = true;
				}
				else if (format[i] == 'y')
				{
					if (!y)
						result += "%Y";
					y = true;
				}
				else if (format[i] == 'H')
				{
					if (!H)
						result += "%h";
					H = true;
				}
				else if (format[i] == 'm')
				{
					if (!m)
						result += "%M";
					m = true;
				}
				else
					result += format[i];
			}
			return result;
		}

		/// <summary>
		/// Uses the long time pattern so that seconds are included: dd.MM.yyyy HH:mm:ss becomes
		/// %d.%m.%Y %H:%M:%S. The string is rebuilt by concatenation on every call.
		/// </summary>
		public static string DateTimeFormat(this CultureInfo culture)
		{
			var momentFormat = culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.LongTimePattern;
			int length = momentFormat.Length;
			var result = string.Empty;
			bool d = false, M = false, y = false, H = false, m = false, s = false;
			for (int i = 0; i < length; i++)
			{
				switch (momentFormat[i])
				{
					case 'H':
						if (!H)
							result += "%H";
						H = true;
						break;
					case 'm':
						if (!m)
							result += "%M";
						m = true;
						break;
					case 's':
						if (!s)
							result += "%S";
						s = true;
						break;
					case 'd':
						if (!d)
							result += "%d";
						d = true;
						break;
					case 'M':
						if (!M)
							result += "%m";
						M = true;
						break;
					case 'y':
						if (!y)
							result += "%Y";
						y = true;
						break;
					default:
						result += momentFormat[i];
						break;
				}
			}
			return result;
		}

	}
}
