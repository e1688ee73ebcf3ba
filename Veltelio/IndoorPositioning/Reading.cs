using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltelio.IndoorPositioning
{
    /// <summary>
    /// One signal a tracker got from a beacon. The distance follows the log-distance path loss
    /// model: a signal of ReferenceSignal dBm is one metre away, every 10 * PathLossExponent dB
    /// weaker is ten times farther.
    /// </summary>
    public class Reading
    {
        public const double ReferenceSignal = -59;
        public const double PathLossExponent = 2;

        public Reading(Beacon beacon, double signalStrength, DateTime time)
        {
            Beacon = beacon;
            SignalStrength = signalStrength;
            Time = time;
        }

        public Beacon Beacon { get; }

        /// <summary>
        /// dBm, with the beacon's calibration added.
        /// </summary>
        public double SignalStrength { get; }

        public DateTime Time { get; }

        /// <summary>
        /// Metres from the beacon, never below 0.1.
        /// </summary>
        public double DistanceFromBeacon => Math.Max(0.1, Math.Pow(10, (ReferenceSignal - SignalStrength) / (10 * PathLossExponent)));

        /// <summary>
        /// The radius the positioning searches around the beacon for this reading.
        /// </summary>
        public double DistanceFromBeaconInPositioningLevel => Utils.GetMaxNonZeroRadius(DistanceFromBeacon);

        public override string ToString()
        {
            return $"{Beacon?.Name} {SignalStrength} dBm";
        }
    }

    public class ReadingList : List<Reading>
    {
        public ReadingList()
        {
        }

        public ReadingList(IEnumerable<Reading> readings) : base(readings)
        {
        }

        /// <summary>
        /// The reading with the highest signal; null when the list is empty.
        /// </summary>
        public Reading Strongest => this.OrderByDescending(r => r.SignalStrength).FirstOrDefault();
    }
}
