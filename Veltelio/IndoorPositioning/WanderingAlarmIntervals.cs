/*
 * Holds one wandering-alarm rule: a time-of-day window with an inclusive start and an exclusive
 * end, the weekdays it applies to, the zones allowed during it and an activation delay.
 */
using Veltelio.UnityWebService.Client;
using System;
using System.Collections.Generic;

namespace Veltelio.IndoorPositioning
{
	public class WanderingAlarmIntervals
	{
		public TimeSpan FromInclusive;
		public TimeSpan ToNotInclusive;
		public WeekDays WeekDays;
		public ISet<Zone> AllowedZones;

		public TimeSpan ActivationDelay;

		public WanderingAlarmIntervals()
		{
		}
		public WanderingAlarmIntervals(TimeSpan fromInclusive, TimeSpan toNotInclusive, WeekDays weekDays, ISet<Zone> allowedZones, TimeSpan activationDelay)
		{
			this.FromInclusive = fromInclusive;
			this.ToNotInclusive = toNotInclusive;
			this.WeekDays = weekDays;
			this.AllowedZones = allowedZones;
			this.ActivationDelay = activationDelay;
		}
	}
}
