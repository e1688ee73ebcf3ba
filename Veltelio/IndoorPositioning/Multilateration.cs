/*
 * Estimates a tracker's 2D position on a floor from beacon readings by scoring a grid of cubes
 * whose side is CubeSize. The main method sweeps cubes around each beacon whose signal reaches the
 * tracker's threshold, adds a distance-based score to each cube and counts how often it was hit,
 * then takes the score-weighted centroid of the most-hit cubes. Results are cached per tracker
 * against the exact readings and floor, and calculation times feed a rolling average. A fallback
 * uses an inverse-square weighted centroid of beacon positions instead, and zone setup only
 * detects and logs overlapping zones.
 */
using Microsoft.Extensions.Caching.Memory;
using Polly;
using Veltelio.IndoorPositioning.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Drawing.Imaging;
using System.IO;

using Color = System.Drawing.Color;

namespace Veltelio.IndoorPositioning
{
    public class Multilateration
    {
        /// <summary>
        /// Read from configuration on every access, so snapping and sweep step sizes follow the
        /// current setting.
        /// </summary>
        public double CubeSize => Program.Configuration.Settings.Precision;

        /// <summary>
        /// Steps through each zone's map rectangles in CubeSize increments, starting snapped down
        /// to a multiple of CubeSize; with CubeSize 0.5 and X 1.3 the cells start at 1.0 and
        /// continue while below X + Width. The first zone to claim a cell keeps it; any later zone
        /// on that cell records an overlap. The dictionary is local, so the only outcome is the
        /// logging.
        /// </summary>
        protected void InitializeMapFromZones(IEnumerable<Zone> zones)
        {
            var cubes = new Dictionary<CubeCoordinate, Zone>();
            var overlappingZones = new HashSet<Tuple<Zone, Zone>>();
            foreach (var zone in zones)
            {
                foreach (var cube in zone.Map)
                {
                    for (var x = cube.X - cube.X % CubeSize; x < cube.X + cube.Width; x += CubeSize)
                    {
                        for (var y = cube.Y - cube.Y % CubeSize; y < cube.Y + cube.Height; y += CubeSize)
                        {
                            var cubeCoordinate = CubeCoordinate.Get(x, y, zone.Floor, zone);
                            if (cubes.TryGetValue(cubeCoordinate, out var existing))
                            {
                                if (existing != zone)
                                {
                                    // Puts the zone with the smaller Id first so that the same
                                    // pair met from either side yields one structurally equal
                                    // tuple, and the HashSet keeps it once.
                                    if (existing.Id.CompareTo(zone.Id) >= 0)
                                    {
                                        overlappingZones.Add(Tuple.Create(zone, existing));
                                    }
                                    else
                                    {
                                        overlappingZones.Add(Tuple.Create(existing, zone));
                                    }
                                }
                            }
                            else
                            {
                                cubes[cubeCoordinate] = zone;
                            }
                        }
                    }

                }
            }

            // Each distinct pair is reported once, however many cells it shares.
            foreach (var overlappingZone in overlappingZones)
            {
                Logging.LogError($"Cubes in {overlappingZone.Item1} overlaps with {overlappingZone.Item2}");
                Program.LogToApi(ApiLogLevel.Error, "Overlapping cubes",
                    $"Cubes in {overlappingZone.Item1} overlaps with {overlappingZone.Item2} using precision {CubeSize}");
            }
        }

        /// <summary>
        /// Rolling window of the last 50 calculation times, shared by calls on this instance and
        /// guarded by a lock.
        /// </summary>
        private readonly List<int> _posTimeTracker = new List<int>();


        /// <summary>
        /// Optimized for strong signals from beacons on different floors and floor elevators.
        /// </summary>
        public ProbableZonePosition TryGetPositionUsingProbabilityDistribution(Tracker tracker, ReadingList signals, int? floor)
        {
            var stopWatch = Stopwatch.StartNew();
            ProbableZonePosition result = null;
            try
            {
                // No readings gives null, and since result stays null the finally block records no
                // timing.
                if (!signals.Any())
                    return null;

                var strongestSignals = signals
                    .OrderByDescending(b => b.SignalStrength)
                    .ToList();

                // The key covers every reading, including those later dropped by the threshold,
                // plus the floor as passed in (empty when null); two calls match only if every
                // beacon and strength is identical.
                var cacheKey = string.Join("|", strongestSignals.Select(s => $"{s.Beacon.Id}|{s.SignalStrength}")) + $"|{floor}";

                // A cache hit returns the stored instance without updating its timing, because
                // result is still null when finally runs.
                if (PositionCalculationCache.TryGetValue(tracker.Id, out var cacheValue) && cacheValue.Item1 == cacheKey)
                {
                    Logging.Log($"USED CACHED POSITION FOR TRACKER {tracker.Id}: {cacheValue.Item2} - {cacheValue.Item1}");
                    return cacheValue.Item2;
                }

                // The anchor beacon and its radius come from the unfiltered list, so they are used
                // even if that signal is below the tracker's threshold.
                var strongestSignal = strongestSignals[0];
                var strongestBeacon = strongestSignal.Beacon;
                var rStrongestBeacon = Utils.GetMaxNonZeroRadius(strongestSignal.DistanceFromBeacon);

                strongestSignals = strongestSignals
                    .Where(b => b.SignalStrength >= tracker.SignalThresholdForPositioning)
                    .OrderByDescending(b => b.SignalStrength)
                    .ToList();

                var cubeScores = new Dictionary<CubeCoordinate, double>(1000);
                var cubeSignalCounts = new Dictionary<CubeCoordinate, int>(1000);

                // Without a requested floor, the strongest beacon's floor is used for every cube
                // lookup below.
                floor ??= strongestSignal.Beacon.Floor;
                var maxSignalCount = 0;

                var directions = DirectionMatrix.GetLength(0);

                // Iterate beacons with the strongest signals
                foreach (var reading in strongestSignals)
                {
                    var beacon = reading.Beacon;
                    var rBeacon = Utils.GetMaxNonZeroRadius(reading.DistanceFromBeacon);
                    // Makes the index below equal distanceToBeacon *
                    // (ProbabilityDistributionDistanceIndex + 1) / DistanceFromBeacon; with index
                    // setting 4 and a 3 m reading, a cube 1.5 m away maps to index 2 and one 3 m
                    // away to index 5.
                    var distanceWeight = reading.DistanceFromBeacon * Program.Configuration.Settings.ProbabilityDistribution.Length /
                                         (Program.Configuration.Settings.ProbabilityDistributionDistanceIndex + 1);
                    var distanceFromBeacons = (double)beacon.Position.GetDelta(strongestBeacon.Position).Length;
                    // Beacons more than 75 from the anchor beacon are skipped with a warning
                    // instead of spreading scores far away.
                    if (distanceFromBeacons > 75)
                    {
                        // Possible user mistake or it's just an abbandoned beacon
                        Logging.LogWarning($"Possible misconfiguration. {tracker} got signals from very distant ({Math.Abs(distanceFromBeacons):F1} m) beacons: (1: {strongestBeacon.Name}@{strongestBeacon.Position}) (2: {beacon.Name}@{beacon.Position})");
                        continue;
                    }

                    // Determine how far from the distance between the beacons we should search
                    var minSearchRadius = Math.Max(0, distanceFromBeacons - (rBeacon + rStrongestBeacon));
                    // With beacons 10 apart and radii 3 and 4, the gap is 10 - 7 = 3, so the
                    // search extends to 4 + 3 = 7; overlapping circles give a gap of 0 and a reach
                    // of rBeacon.
                    var maxSearchRadius = rBeacon + minSearchRadius;

                    // Every time we shift the center of a circle, calculate the probability for that zone and add it to the cube
                    for (var r = CubeSize / 2; r <= maxSearchRadius; r += CubeSize)
                    {
                        var cos = r / maxSearchRadius;
                        var sin = Math.Sqrt(1 - cos * cos);

                        double maxScanCos = sin * maxSearchRadius;
                        for (var scanCos = CubeSize / 2; scanCos <= maxScanCos; scanCos += CubeSize)
                        {
                            for (var d = 0; d < directions; d++)
                            {
                                var x = r * DirectionMatrix[d, 0] + beacon.Position.X.Value;
                                var y = scanCos * DirectionMatrix[d, 1] + beacon.Position.Y.Value;

                                // No zone is passed here, and height falls back from the cube to
                                // the beacon's zone average to the beacon's own Z.
                                var currentCubeCoordinate = CubeCoordinate.Get(x, y, (int)floor);
                                var fallbackZ = currentCubeCoordinate.Position.Z ?? (double?)beacon.Zone?.AvgZ ?? beacon.Position.Z;

                                if (!fallbackZ.HasValue)
                                {
                                    Logging.LogWarning($"None of the fallbacks were non-null when positioning cube related to beacon {beacon}");
                                    continue;
                                }

                                // Distance is measured from the beacon to the cube's 2D point
                                // placed at the fallback height.
                                var distanceToBeacon =
                                    beacon.Position.GetDelta(currentCubeCoordinate.Position.Get2D(), fallbackZ.Value).Length;

                                // Indexes past the end of the distribution are clamped to its last
                                // entry; negative ones are skipped.
                                var probabilityDistributionIndex = (int)Math.Min(
                                    distanceToBeacon.Value * Program.Configuration.Settings.ProbabilityDistribution.Length / distanceWeight,
                                    Program.Configuration.Settings.ProbabilityDistribution.Length - 1);

                                if (probabilityDistributionIndex < 0)
                                    continue;

                                // Dividing by the squared reading distance weakens far readings; a
                                // distribution value of 0.8 with a 2 m reading adds 0.2.
                                var score = Program.Configuration.Settings.ProbabilityDistribution[probabilityDistributionIndex] /
                                            (reading.DistanceFromBeacon * reading.DistanceFromBeacon);

                                // Only positive scores are stored, which keeps every kept cube's
                                // score, and so the centroid's divisor, above zero.
                                if (score <= 0)
                                    continue;

                                cubeScores.TryGetValue(currentCubeCoordinate, out var currentScore);
                                cubeScores[currentCubeCoordinate] = currentScore + score;
                                cubeSignalCounts.TryGetValue(currentCubeCoordinate, out var currentCount);
                                // Counts every scoring contribution to the cube; maxSignalCount
                                // tracks the highest count over all cubes.
                                cubeSignalCounts[currentCubeCoordinate] = currentCount += 1;

                                // Counting the number of signals the cube got.
                                maxSignalCount = Math.Max(maxSignalCount, currentCount);
                            }
                        }
                    }
                }

                if (cubeScores.Count == 0)
                {
                    return null;
                }

                // Only keep the cubes with the amount of signals equal to the maxSignalCount.
                double sumX = 0;
                double sumY = 0;
                double sumProbabilities = 0;

                // Cubes with fewer hits than the best are ignored. Cubes at x 1 with score 1 and x
                // 3 with score 3 give x = (1 + 9) / 4 = 2.5.
                foreach (var scores in cubeSignalCounts)
                {
                    if (scores.Value == maxSignalCount)
                    {
                        var cubeCoordinate = scores.Key;
                        var probability = cubeScores[cubeCoordinate];

                        var cubePosition = cubeCoordinate.Position;

                        sumX += cubePosition.X.Value * probability;
                        sumY += cubePosition.Y.Value * probability;
                        sumProbabilities += probability;
                    }
                }

                sumX /= sumProbabilities;
                sumY /= sumProbabilities;

                // The zone is looked up at the centroid, so it may be null if the centroid falls
                // outside every zone.
                var cube = CubeCoordinate.Get(sumX, sumY, (int)floor);

                // Probability is the raw sum of the kept scores, not normalised.
                result = new ProbableZonePosition(sumX, sumY, sumProbabilities, cube.Zone);

                var value = (cacheKey, result);
                // The cache is static, so one entry per tracker Id is shared by all instances and
                // replaced on each fresh calculation.
                PositionCalculationCache.AddOrUpdate(tracker.Id, value, (_, _) => value);

                // Whether the heat folder exists is checked once per instance and then remembered.
                if (_writeHeatMap ?? (_writeHeatMap = new bool?(Directory.Exists(HeatFolder))).Value)
                {
                    WriteHeatMap(result, strongestSignals, cubeSignalCounts, cubeScores, maxSignalCount, tracker.Id);
                }

                return result;
            }
            finally
            {
                // Timing runs for every exit but is recorded only for freshly computed results.
                stopWatch.Stop();
                if (result != null)
                {
                    result.CalcTimeMs = (int)stopWatch.ElapsedMilliseconds;

                    lock (_posTimeTracker)
                    {
                        _posTimeTracker.Add((int) stopWatch.ElapsedMilliseconds);
                        // Keeps only the latest 50 times, so the average reflects recent calls.
                        while (_posTimeTracker.Count > 50)
                        {
                            _posTimeTracker.RemoveAt(0);
                        }

                        result.CalcTimeMsAvg = (double) _posTimeTracker.Sum() / _posTimeTracker.Count;
                    }
                }
            }
        }

        /// <summary>
        /// Sign pairs for the four quadrants used to mirror each sweep offset.
        /// </summary>
        private static readonly int[,] DirectionMatrix = {
                { 1, 1 },
                { 1, -1 },
                { -1, 1 },
                { -1, -1 },
        };
        private static readonly ConcurrentDictionary<string, (string, ProbableZonePosition)> PositionCalculationCache = new ConcurrentDictionary<string, (string, ProbableZonePosition)>();
        private static readonly string HeatFolder = "Data/Heat";

        private bool? _writeHeatMap;
        /// <summary>
        /// Renders one pixel per half unit, as coordinates are doubled, over bounds that cover the
        /// beacons and all scored cubes. Beacons get blue 150; cubes get red when below the best
        /// hit count and green otherwise, with 255 - 150 * score / maxScore so higher scores are
        /// darker (105 to 255); the result pixel gets blue 254. The file name carries a UTC
        /// timestamp, tracker, zone and position.
        /// </summary>
        private void WriteHeatMap(ProbableZonePosition position, List<Reading> strongestSignals,
            Dictionary<CubeCoordinate, int> cubeSignalCounts, Dictionary<CubeCoordinate, double> cubeScores, 
            int maxSignalCount, string trackerId)
        {
            var beaconPositions = strongestSignals.Select(x => x.Beacon.Position).ToList();

            // Beacon coordinates are nullable; if all are null the int bounds let the cube
            // coordinates decide.
            var minX = Math.Min(beaconPositions.Min(x => x.X) ?? int.MaxValue, cubeSignalCounts.Keys.Min(x => x.Position.X.Value)) * 2;
            var minY = Math.Min(beaconPositions.Min(x => x.Y) ?? int.MaxValue, cubeSignalCounts.Keys.Min(x => x.Position.Y.Value)) * 2;
            var maxX = Math.Max(beaconPositions.Max(x => x.X) ?? int.MinValue, cubeSignalCounts.Keys.Max(x => x.Position.X.Value)) * 2;
            var maxY = Math.Max(beaconPositions.Max(x => x.Y) ?? int.MinValue, cubeSignalCounts.Keys.Max(x => x.Position.Y.Value)) * 2;

            var width = (int)(maxX - minX);
            var height = (int)(maxY - minY);

            var bitmap = new Bitmap(width + 1, height + 1);
            foreach (var beaconPosition in beaconPositions)
            {
                var x = (int)((beaconPosition.X * 2 - minX)!.Value);
                var y = (int)((beaconPosition.Y * 2 - minY)!.Value);
                var old = bitmap.GetPixel(x, y);
                bitmap.SetPixel(x, y, Color.FromArgb(255, old.R, old.G, 150));
            }

            var maxScore = cubeScores.Values.Max();

            foreach (var item in cubeSignalCounts)
            {
                var x = (int) (item.Key.Position.X.Value * 2 - minX);
                var y = (int) (item.Key.Position.Y.Value * 2 - minY);

                var old = bitmap.GetPixel(x, y);

                var r = (byte)0;
                var g = (byte)0;
                var cubeCoordinate = item.Key;
                var score = cubeScores[cubeCoordinate];

                if (item.Value != maxSignalCount)
                {
                    r = (byte)(255 - score * 150 / maxScore);
                }
                else
                {
                    g = (byte) (255 - score * 150 / maxScore);
                }

                bitmap.SetPixel(x, y, Color.FromArgb(255, r, g, old.B));
            }

            var positionX = (int) (position.X * 2 - minX);
            var positionY = (int) (position.Y * 2 - minY);
            var positionPixel = bitmap.GetPixel(positionX, positionY);
            bitmap.SetPixel(positionX, positionY, Color.FromArgb(255, positionPixel.R, positionPixel.G, 254));
            bitmap.Save($"{HeatFolder}/{ServerTime.UtcNow.ToString("yyyyMMddHHmmss")}_{trackerId.Replace(" ", "")}_{position.Zone?.Name.Replace(" ", "")}_{position.X}_{position.Y}_{position.Probability}.png", ImageFormat.Png);
        }

        public bool TryGetPositionFallback(ReadingList signals, out ProbableZonePosition position, Tracker tracker, int? floor)
        {
            var stopWatch = Stopwatch.StartNew();
            // Without a requested floor, the strongest reading's floor is used.
            if (floor == null)
            {
                floor = signals.Strongest.Beacon.Floor;
            }

            // Only readings from beacons on that floor are kept.
            signals = new ReadingList(signals.Where(s => s.Beacon.Floor == floor));

            var strongestSignals = signals
                .OrderByDescending(b => b.SignalStrength)
                .ToList();

            // Round i drops the i strongest readings and averages the rest with weights 1 / d²;
            // beacons at x 0 (1 m) and x 4 (2 m) weigh 1 and 0.25, giving x = 1 / 1.25 = 0.8. The
            // first centroid that lands in a zone wins.
            for (var i = 0; i < strongestSignals.Count; i++)
            {
                var cubeSignalProbabilityTotal = 0.0;
                var total2dCubeSignalProbability = 0.0;
                var totalCubeSignalWeight = 0.0;

                for (var j = i; j < strongestSignals.Count; j++)
                {
                    var reading = strongestSignals[j];
                    var beacon = reading.Beacon;
                    var weight = 1 / (reading.DistanceFromBeacon * reading.DistanceFromBeacon);

                    cubeSignalProbabilityTotal += beacon.Position.X.Value * weight;
                    total2dCubeSignalProbability += beacon.Position.Y.Value * weight;
                    totalCubeSignalWeight += weight;
                }

                cubeSignalProbabilityTotal /= totalCubeSignalWeight;
                total2dCubeSignalProbability /= totalCubeSignalWeight;

                var cube = CubeCoordinate.Get(cubeSignalProbabilityTotal, total2dCubeSignalProbability, floor.Value);

                // The final round, using only the weakest reading, is accepted even outside any
                // zone, so false comes back only when no reading is on the floor.
                if (cube.Zone != null || i == strongestSignals.Count - 1)
                {
                    stopWatch.Stop();

                    // Probability is null here and Fallback marks the result as coming from this
                    // path.
                    position = new ProbableZonePosition(cubeSignalProbabilityTotal, total2dCubeSignalProbability, null, cube.Zone)
                    {
                        CalcTimeMs = (int)stopWatch.ElapsedMilliseconds,
                        Fallback = true
                    };

                    return true;
                }
            }

            position = null;
            return false;
        }

        /// <summary>
        /// Converts probabilities to 2d probabilities.
        /// Only useful to determine the 2d probability of a floor elevator
        /// </summary>
        public static Dictionary<ulong, double> ConvertCubeProbabilitiesTo2d(Dictionary<ulong, double> cubeProbabilities)
        {
            // Average the percentages over a 2d layer. Finding averages per z is inaccurate.
            // It gives an average which doesn't take into account that the signal might have a stronger gradient (causing an endResult.ScorePerSignal towards one side) on one side compared to the other side. Clear example is a floor elevator since they are very thin.
            // Important lesson: Don't trust the "majority". A signal may be to one side despite the majority of z-percentages are closer on its mirrored side. For 3d this needs to be compensated for where necessary or focus is solely on Y
            var twoDimensionCubeProbabilities = new Dictionary<ulong, List<double>>();

            foreach (var item in cubeProbabilities)
            {
                // The mask clears the low 21 bits, so keys that differ only in those bits share
                // one group.
                var twoDimensionKey = item.Key & 0xFFFFFFFFFFE00000UL;

                if (!twoDimensionCubeProbabilities.TryGetValue(twoDimensionKey, out var list))
                {
                    twoDimensionCubeProbabilities[twoDimensionKey] = list = new List<double>();
                }

                list.Add(item.Value);
            }

            // Each group's value is an unweighted mean; 0.2 and 0.4 give 0.3.
            return twoDimensionCubeProbabilities
                .ToDictionary(p => p.Key, p => p.Value.Average());
        }
    }
}
