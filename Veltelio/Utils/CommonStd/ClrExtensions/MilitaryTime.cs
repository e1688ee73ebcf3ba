using System;
using PrecisionEnum = Veltelio.Utils.CommonStd.ClrExtensions.MilitaryTime.Precision;

namespace Veltelio.Utils.CommonStd.ClrExtensions
{
    /// <summary>
    /// Extensions for converting DateTime objects to string fomats suitable for 
    /// MIL-STD-2500C XML encoding.
    /// </summary>
    public static class MilitaryTime
    {
        /// <summary>
        /// Each array holds, in order, the date separator, the date/time separator, the time
        /// separator and the millisecond separator, and the formatter indexes them 0 to 3.
        /// </summary>
        private static readonly char[] MilitaryDateTimeSeparators = new[] {'-',' ',':','.'},
                                       MilitaryDateTimeSeparatorsIso8601 = new[] { '-','T',':','.'},
                                       MilitaryDateTimeSeparatorsFileName = new[] {'-','_','-','-'},
                                       MilitaryDateTimeSeparatorsLog = new[] {'-','_',':','.'};
        
        /// <summary>
        /// Converts a DateTime to string format suitable for MIL-STD-2500C XML encoding.
        /// </summary>
        /// <param name="dt"> DateTime object to be converted.</param>
        /// <param name="precision">Extent of adherence to MIL-STD-2500C standard: if Date is specified, only the 10 character date string
        /// is returned. If Hour, then an 13 character string with date and hour is returned. If Minute, 16 character
        /// with date, hour and minutes. If Second, returns a 19 character length date. if Millisecond, the complete
        /// 23 character string is returned including milliseconds.
        /// </param>
        // Precision is voluntarily kept as an optional parameter for code readibility, and isn't expected to ever not have a value 
        public static string ToMilitaryDateTime(this DateTime? dt, Precision precision = Precision.Minute)
        {
            // A null date yields an empty string rather than throwing.
            return dt.HasValue ? dt.Value.ToMilitaryDateTime(precision) : "";
        }

        /// <summary>
        /// This is not really about MilitaryTime, but the methods were put in this file anyway because it's
        /// related to date/time conversion
        /// </summary>
        public static string ToIso8601Utc(this DateTime dt)
        {
			// No UTC conversion is done here; the "Z" is appended to whatever Kind the value has,
			// so callers must pass a UTC time.
			return dt.ToMilitaryDateTime(Precision.Second, MilitaryDateTimeSeparatorsIso8601)+"Z";
        }

        public static bool SameSecond(this DateTime dt, DateTime other)
        {
            // One tick is 100 ns, so a second is 10,000,000 ticks; integer division puts both
            // values in the same bucket only when they share the same whole second.
            const long secondTicks = 10000000;
            return dt.Ticks/secondTicks == other.Ticks/secondTicks;
        }
        
        public static bool SameHour(this DateTime dt, DateTime other)
        {
            // 3600 * 10,000,000 = 36,000,000,000, which needs the L suffix to avoid int overflow.
            const long hourTicks = 3600*10000000L;
            return dt.Ticks/hourTicks == other.Ticks/hourTicks;
        }
        
        public static bool SameDate(this DateTime dt, DateTime other)
        {
            // Buckets are whole days counted from DateTime.MinValue, ignoring Kind and time zone.
            const long dateTicks = 24*3600*10000000L;
            return dt.Ticks/dateTicks == other.Ticks/dateTicks;
        }
        
        public static bool SameMinute(this DateTime dt, DateTime other)
        {
            const long minuteTicks = 60*10000000L;
            return dt.Ticks/minuteTicks == other.Ticks/minuteTicks;
        }
        
        public static bool SameMillisecond(this DateTime dt, DateTime other)
        {
            const long millisecondTicks = 10000;
            return dt.Ticks/millisecondTicks == other.Ticks/millisecondTicks;
        }

        /// <summary>
        /// Writes exactly 'digits' characters, right-aligned and zero-padded; higher digits are
        /// dropped, e.g. value 12345 with 4 digits gives "2345".
        /// </summary>
        private static void WriteInt(char[] buffer, int offset, int digits, int value)
        {
            int mod = 1;
            for (int i = digits - 1; i >= 0; i--)
            {
                buffer[offset + i] = (char)('0' + value / mod % 10);
                mod *= 10;
            }
        }

        /// <summary>
        /// Fills a fixed 23-character layout "yyyy-MM-dd HH:mm:ss.fff" and returns a prefix of it:
        /// 10, 13, 16, 19 or 23 characters by precision.
        /// </summary>
        private static string ToMilitaryDateTime(this DateTime dt, Precision precision, char[] separators)
        {
            var buffer = new char[23];
            WriteInt(buffer, 0, 4, dt.Year);
            buffer[4] = separators[0];
            WriteInt(buffer, 5, 2, dt.Month);
            buffer[7] = separators[0];
            WriteInt(buffer, 8, 2, dt.Day);
            if (precision == PrecisionEnum.Date)
                return new string(buffer, 0, 10);
            buffer[10] = separators[1];
            WriteInt(buffer, 11, 2, dt.Hour);
            if (precision == PrecisionEnum.Hour)
                return new string(buffer, 0, 13);
            buffer[13] = separators[2];
            WriteInt(buffer, 14, 2, dt.Minute);
            if (precision == PrecisionEnum.Minute)
                return new string(buffer, 0, 16);
            // The minutes and seconds separators both come from index 2.
            buffer[16] = separators[2];
            WriteInt(buffer, 17, 2, dt.Second);
            if (precision == PrecisionEnum.Second)
                return new string(buffer, 0, 19);
            buffer[19] = separators[3];
            WriteInt(buffer, 20, 3, dt.Millisecond);
            return new string(buffer);
        }

        public static string ToMilitaryDateTime(this DateTime dt, Precision precision = Precision.Minute)
        {
            return dt.ToMilitaryDateTime(precision, MilitaryDateTimeSeparators);
        }

        public static string ToMilitaryDateTimeFileName(this DateTime dt, Precision precision = Precision.Minute)
        {
            return dt.ToMilitaryDateTime(precision, MilitaryDateTimeSeparatorsFileName);
        }

        public static string ToMilitaryDateTimeLog(this DateTime dt, Precision precision = Precision.Minute)
        {
            return dt.ToMilitaryDateTime(precision, MilitaryDateTimeSeparatorsLog);
        }

        /// <summary>
        /// Converts a DateTime to string format suitable for MIL-STD-2500C XML encoding.
        /// </summary>
        /// <param name="dt"> DateTime object to be converted.</param>
        public static string ToMilitaryDate(this DateTime? dt)
        {
            return dt.HasValue ? dt.Value.ToMilitaryDate() : "";
        }

        public static string ToMilitaryDate(this DateTime dt)
        {
            return dt.ToMilitaryDateTime(Precision.Date);
        }

        public enum Precision
        {
            Date = 0,
            Hour = 1,
            Minute = 2,
            Second = 3,
            Millisecond = 4,
            
        }
    }
}
