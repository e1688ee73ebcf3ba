/*
 * Decides whether a moment falls inside weekly timers, each covering a time-of-day range on a set
 * of weekdays. GetSchedule turns the timers into concrete dated intervals around a given moment
 * and sorts them by start. IsInsideBusinessHours, TryGetEarliestWanderingInterval,
 * TryGetEarliestChange and GetApplicableIntervals each query that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltelio.Utils.CommonStd.EventSettings
{
  public class EventSettings
  {
    public EventSettings()
    {
      EventEnabled = true;
    }

    public TimeSpan? ActivationDelay { get; set; }
    public bool EventEnabled { get; set; }
    public List<ActiveTimer> Timers { get; set; }

    /// <summary>
    /// The default value, returned when no interval is found, has both ends at DateTime.MinValue.
    /// </summary>
    public struct TimeInterval
    {
      public DateTime From;
      public DateTime To;

      public TimeInterval(DateTime from, DateTime to)
      {
        From = from;
        To = to;
      }
    }

    /// <summary>
    /// Pairs a dated interval with the timer it came from, so GetApplicableIntervals can return
    /// that timer.
    /// </summary>
    private class Interval
    {
      public Interval(ActiveTimer source, DateTime from, DateTime to)
      {
        Source = source;
        From = from;
        To = to;
      }

      public DateTime From { get; }
      public DateTime To { get; set; }
      public ActiveTimer Source { get; }
    }

    public bool IsInsideBusinessHours(DateTime timestamp)
    {
      // A null Timers list counts as always inside, while an empty list counts as never inside.
      if (Timers == null)
        return true;

      TimeInterval interval;
      if (TryGetEarliestWanderingInterval(Timers, timestamp, out interval))
        if (interval.From <= timestamp && timestamp < interval.To)
          return true;

      return false;
    }

    public static bool TryGetEarliestWanderingInterval(IEnumerable<ActiveTimer> intervals, DateTime now,
                                                       out TimeInterval result)
    {
      // Every interval in the schedule ends at or after now, so this returns false only when the
      // schedule is empty or holds nothing but zero-length intervals at now.
      Interval interval = GetSchedule(intervals, now).FirstOrDefault(i => i.To > now);
      if (interval == null)
      {
        result = new TimeInterval();
        return false;
      }

      result = new TimeInterval(interval.From, interval.To);
      return true;
    }

    public static DateTime? TryGetEarliestChange(IEnumerable<ActiveTimer> intervals, DateTime now)
    {
      // Sorted by start only, so an end that is listed before a later start may be skipped.
      // Returns null when nothing lies ahead, since the candidates are nullable and
      // FirstOrDefault then gives null.
      return GetSchedule(intervals, now)
        .SelectMany(i => new DateTime?[] {i.From, i.To})
        .FirstOrDefault(d => d >= now);
    }

    public static IEnumerable<ActiveTimer> GetApplicableIntervals(IEnumerable<ActiveTimer> intervals, DateTime now)
    {
      // Returns the timers whose dated interval contains now, in start order.
      return GetSchedule(intervals, now).Where(i => i.From <= now && now < i.To).Select(i => i.Source);
    }

    private static IEnumerable<Interval> GetSchedule(IEnumerable<ActiveTimer> intervals, DateTime now)
    {
      List<Interval> timeIntervals = intervals
        .SelectMany(i => GetDaysOfWeek(i.Days).Select(day =>
                    {
                      // Steps forward a day at a time from today's start time to the first start
                      // on the wanted weekday that is not before now, so a start is never more
                      // than seven days after today's. Example: a Monday 22:00 to 06:00 timer
                      // checked on Monday at 23:00 gets next Monday 22:00 to Tuesday 06:00.
                      DateTime start = now.Date.Add(i.FromInclusive);
                      while (start < now || start.DayOfWeek != day)
                        start = start.AddDays(1);

                      DateTime end = start.Date.Add(i.ToNotInclusive);
                      // An end earlier than the start means the range crosses midnight and ends
                      // the next day; equal start and end times give a zero-length interval.
                      if (end < start)
                        end = end.AddDays(1);

                      return new Interval(i, start, end);
                    }))
        .OrderBy(interval => interval.From)
        .ToList();

      if (timeIntervals.Count == 0)
        return timeIntervals;

      // Adds the previous week's copy of any interval that is still running, because the forward
      // search above skips starts before now. Walks a copy backwards so the copies inserted at
      // index 0 keep the list sorted and no interval is skipped.
      foreach (Interval curr in Enumerable.Reverse(timeIntervals.ToList()))
      {
        // In the Monday example, the copy from a week earlier, this Monday 22:00 to Tuesday 06:00,
        // still ends after 23:00, so it is inserted.
        if (curr.To.AddDays(-7) > now)
          timeIntervals.Insert(0, new Interval(curr.Source, curr.From.AddDays(-7), curr.To.AddDays(-7)));
      }

      return timeIntervals;
    }

    private static IEnumerable<DayOfWeek> GetDaysOfWeek(ActiveTimer.TimerDays weekDays)
    {
      // Yields weekdays from Sunday to Saturday; None yields nothing.
      if (weekDays.HasFlag(ActiveTimer.TimerDays.Sunday))
        yield return DayOfWeek.Sunday;
      if (weekDays.HasFlag(ActiveTimer.TimerDays.Monday))
        yield return DayOfWeek.Monday;
      if (weekDays.HasFlag(ActiveTimer.TimerDays.Tuesday))
        yield return DayOfWeek.Tuesday;
      if (weekDays.HasFlag(ActiveTimer.TimerDays.Wednesday))
        yield return DayOfWeek.Wednesday;
      if (weekDays.HasFlag(ActiveTimer.TimerDays.Thursday))
        yield return DayOfWeek.Thursday;
      if (weekDays.HasFlag(ActiveTimer.TimerDays.Friday))
        yield return DayOfWeek.Friday;
      if (weekDays.HasFlag(ActiveTimer.TimerDays.Saturday))
        yield return DayOfWeek.Saturday;
    }

    /// <summary>
    /// One weekly rule: the flagged days, a time-of-day range with an exclusive end, and the zones
    /// and device sets it carries.
    /// </summary>
    public class ActiveTimer
    {
      public ActiveTimer(TimerDays days, TimeSpan fromInclusive, TimeSpan toNotInclusive,
                         IEnumerable<Guid> zones, IList<Guid>[] deviceSets)
      {
        Days = days;
        FromInclusive = fromInclusive;
        ToNotInclusive = toNotInclusive;
        Zones = zones;
        DeviceSets = deviceSets;

        // An end time given as hh:59:59 is rounded up to the next full hour.
        if (toNotInclusive.Minutes == 59 && toNotInclusive.Seconds == 59)
          ToNotInclusive = ToNotInclusive.Add(TimeSpan.FromSeconds(1));
      }

      /// <summary>
      /// One bit per day, so days combine with '|'; All sets the low seven bits.
      /// </summary>
      [Flags]
      public enum TimerDays
      {
        None = 0,
        Sunday = 1 << 0,
        Monday = 1 << 1,
        Tuesday = 1 << 2,
        Wednesday = 1 << 3,
        Thursday = 1 << 4,
        Friday = 1 << 5,
        Saturday = 1 << 6,
        All = Sunday | Monday | Tuesday | Wednesday | Thursday | Friday | Saturday
      }

      public TimerDays Days { get; set; }
      public TimeSpan FromInclusive { get; set; }
      public TimeSpan ToNotInclusive { get; set; }
      public IEnumerable<Guid> Zones { get; set; }
      public IList<Guid>[] DeviceSets { get; set; }
    }
  }
}
