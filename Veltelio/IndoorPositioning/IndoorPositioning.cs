using System;

namespace Veltelio.IndoorPositioning
{

    /// <summary>
    /// Represents a 3D position (X,Y,Z)
    /// </summary>
    public class Position3D
    {
        /// <summary>
        /// 2D position (X,Y)
        /// </summary>
        private readonly Position _2D;

        public readonly double? X;
        public readonly double? Y;
        public readonly double? Z;

        
        /// <summary>
        /// Returns just the X,Y
        /// </summary>
        /// <returns></returns>
        public Position Get2D()
        {
            return _2D;
        }

        public Position3D(double? x, double? y, double?z)
        {
            X = x;
            Y = y;
            Z = z;
            // Built once from the constructor arguments and shared by every Get2D call. Its timing
            // fields start at their defaults.
            _2D = new Position(x,y);
        }

        /// <summary>
        /// Shortcut method to know if X,Y,Z are all available.
        /// </summary>
        public bool IsValid =>
            X.HasValue && !double.IsNaN(X.Value)
                       && Y.HasValue && !double.IsNaN(Y.Value)
                       && Z.HasValue && !double.IsNaN(Z.Value);

        /// <summary>
        /// Returns the distance between 2 points `this` and `other`
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public Delta GetDelta(Position3D other)
        {
            // Any null component on either side yields a null component in the Delta, because
            // nullable subtraction propagates null. The result is other minus this: this (1,2,3)
            // and other (4,6,3) give (3,4,0), with Length 5.
            return new Delta(other.X - X, other.Y - Y, other.Z - Z);
        }
        /// <summary>
        /// Returns the distance between 2 points `this` and `other`
        /// NOTE: `other` Z is a single value
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public Delta GetDelta(Position other, double otherZ)
        {
            // Only X and Y come from other, so a Z stored on other is ignored in favour of otherZ.
            return new Delta(other.X - X, other.Y - Y, otherZ - Z);
        }


        public override string ToString()
        {
            // Each value is printed with one decimal place, and a null value prints as empty text.
            return $"{X:F1},{Y:F1},{Z:F1}";
        }
    }

    /// <summary>
    /// Represents a 2D position (X,Y)
    /// </summary>
    public class Position
    {
        /// <summary>
        /// Represents the last calculation time in mili-seconds
        /// </summary>
        public int CalcTimeMs;

        /// <summary>
        /// Represents the session (idle, msa, fmp) avg calculation time in mili-seconds
        /// </summary>
        public double CalcTimeMsAvg;

        /// <summary>
        /// Represents whether a fallback is used when fmp or gts fails or timeout
        /// </summary>
        public bool Fallback;

        /// <summary>
        /// The setter is protected, so only derived types can move a position after construction.
        /// </summary>
        public double? X { get; protected set; }
        public double? Y { get; protected set; }

        public Position(double? x, double? y)
        {
            X = x;
            Y = y;
        }

        public Position Clone()
        {
            return new Position(X, Y);
        }

        /// <summary>
        /// Shortcut method to know if both X and Y are available.
        /// </summary>
        public bool IsValid => 
            X.HasValue && !double.IsNaN(X.Value) 
            && Y.HasValue && !double.IsNaN(Y.Value);

        public override string ToString()
        {
            return $"{X}, {Y}";
        }

        /// <summary>
        /// Returns the distance between 2 points `this` and `other`
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public Delta GetDelta(Position other)
        {
            // Z is fixed at 0, so Length and Squared measure planar distance only: (0,0) to (3,4)
            // gives 5.
            return new Delta(other.X - X, other.Y - Y, 0);
        }
    }

    /// <summary>
    /// Represents a distance = delta
    /// </summary>
    public class Delta
    {
        public readonly double? X;
        public readonly double? Y;
        public readonly double? Z;

        public Delta(double? x, double? y, double? z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// A null or NaN component makes Length and Squared return null rather than throw.
        /// </summary>
        public bool IsValid =>
            X.HasValue && !double.IsNaN(X.Value)
                       && Y.HasValue && !double.IsNaN(Y.Value)
                       && Z.HasValue && !double.IsNaN(Z.Value);

        /// <summary>
        /// The 3D delta Length
        /// </summary>
        public double? Length => IsValid ? Math.Sqrt(Squared.Value) : default(double?);

        /// <summary>
        /// The 3D delta Squared length 
        /// uses when calcuating the length.
        /// </summary>
        public double? Squared => !IsValid ? default(double?) : 
            X.Value * X.Value + Y.Value * Y.Value + Z.Value * Z.Value;
    }

    /// <summary>
    /// Represents a 2D position (X,Y) with Z value from containing zone
    /// </summary>
    public class ZonePosition : Position
    {
        public ZonePosition(double? x, double? y, Zone zone) : base(x, y)
        {
            Zone = zone;
            // A null zone leaves Z null, which makes this position unusable for 3D deltas.
            Z = zone?.AvgZ;
        }

        /// <summary>
        /// This hides the base Clone rather than overriding it. A call through a Position reference
        /// returns a plain Position.
        /// </summary>
        new public ZonePosition Clone()
        {
            // Z is recomputed from the zone's current AvgZ instead of being copied. Timing and
            // fallback fields are not carried over.
            return new ZonePosition(X, Y, Zone);
        }

        /// <summary>
        /// Z from containing zone
        /// </summary>
        public double? Z { get; protected set; }
        
        public Zone Zone { get; set; }

        public override string ToString()
        {
            return $"{X}, {Y} ({Zone})";
        }
    }

    /// <summary>
    /// Represents a 2D position (X,Y) with Z value from containing zone
    /// </summary>
    public class ProbableZonePosition : ZonePosition
    {
        public readonly double? Probability;

        public DateTime? Time;

        public ProbableZonePosition(double? x, double? y, double? probability, Zone zone) : base(x, y, zone)
        {
            Probability = probability;
        }

        public ProbableZonePosition(double? x, double? y, double? probability,
            Zone zone, int calcTimeMs, double calcTimeMsAvg, bool fallback) : this(x, y, probability, zone)
        {
            CalcTimeMs = calcTimeMs;
            CalcTimeMsAvg = calcTimeMsAvg;
            Fallback = fallback;
        }

        new public ProbableZonePosition Clone()
        {
            // Time, CalcTimeMs, CalcTimeMsAvg and Fallback are not copied into the clone.
            return new ProbableZonePosition(X, Y, Probability, Zone);
        }

        public override string ToString()
        {
            // A missing probability prints as N/A.
            return $"{X}, {Y}, {Z} ({Zone}) (probability:{Probability?.ToString() ?? "N/A"})";
        }
    }
}
