/*
 * Interns grid cells: Get snaps a point to a square cell of side Precision on a floor and returns
 * the one shared CubeCoordinate for that cell, creating it on first use. Cells sit in lists keyed
 * by a hash of cell X, Y and floor, and all of them are guarded by the Store lock. A timer drops
 * zoneless cells whose expiry has passed, while cells created with a zone stay until Wipe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Veltelio.IndoorPositioning.Core;

namespace Veltelio.IndoorPositioning
{
    public class CubeCoordinate
    {
        private const long CubeLifeTimeTicks = TimeSpan.TicksPerMinute * 30; // 30 minutes

        /// <summary>
        /// Buckets are keyed by the combined hash, and a list holds every cell whose hash collides,
        /// so lookups must still compare X, Y and Floor.
        /// </summary>
        private static readonly SortedDictionary<int, List<CubeCoordinate>> Store = new();

        public readonly int X;
        public readonly int Y;
        public readonly int Floor;
        public readonly Position3D Position;

        /// <summary>
        /// Set to now plus thirty minutes on creation and whenever the single-cell path in Get
        /// returns the cell; cleanup removes a zoneless cell once this is at or before now.
        /// </summary>
        public long ExpiryTimeTicks;

        /// <summary>
        /// Raised once for each cell created in Get and zeroed by Wipe.
        /// </summary>
        public static int Count { get; private set; }
        public readonly Zone Zone;

        private static readonly Timer CleanupTimer;

        static CubeCoordinate()
        {
            CleanupTimer = new Timer(_ =>
            {
                lock (Store)
                {
                    long nowTicks = ServerTime.UtcNow.Ticks;

                    // ToList snapshots the entries so buckets can be removed from Store inside the
                    // loop; the inner loop runs backwards so RemoveAt does not skip the next cell.
                    foreach (var kvp in Store.ToList())
                    {
                        for (int i = kvp.Value.Count - 1; i >= 0; i--)
                        {
                            CubeCoordinate cubeCoordinate = kvp.Value[ i ];
                            if (cubeCoordinate.Zone != null) continue;


                            if (cubeCoordinate.ExpiryTimeTicks <= nowTicks)
                                kvp.Value.RemoveAt(i);
                        }

                        if (kvp.Value.Count == 0)
                            Store.Remove(kvp.Key);
                    }
                }
            }, null,
                TimeSpan.FromMinutes(1), // first run after 1 min
                TimeSpan.FromMinutes(1)  // then every 1 min
            );
        }

        public static void Stop()
        {
            // Stops future callbacks; a callback that is already running can still complete.
            CleanupTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }

        public static CubeCoordinate Get( double x, double y, int floor, Zone zone = null )
        {
            double coordinateSize = Program.Configuration.Settings.Precision;
            // Math.Floor rather than truncation, so negatives land in the lower cell: with
            // Precision 0.5, x 1.3 gives 2 and x -0.2 gives -1.
            int mapX = (int)Math.Floor( x / coordinateSize );
            int mapY = (int)Math.Floor( y / coordinateSize );

            int hashCode = GetHashCode( mapX, mapY, floor );

            List<CubeCoordinate> list;

            // The bucket is found or created and searched under the Store lock, which the cleanup
            // also holds, so it cannot drop the bucket or its cells meanwhile.
            lock (Store)
            {
                if ( !Store.TryGetValue( hashCode, out list ) )
                    Store[ hashCode ] = list = new List<CubeCoordinate>( 1 );

                lock (list)
                {
                    // A bucket with a single matching cell is the common case and skips the LINQ
                    // search.
                    if ( list.Count == 1 && list[ 0 ].Equals( mapX, mapY, floor ) )
                    {
                        list[ 0 ].ExpiryTimeTicks = ServerTime.UtcNow.Ticks + CubeLifeTimeTicks;
                        return list[ 0 ];
                    }

                    CubeCoordinate result = list.FirstOrDefault( m => m.Equals( mapX, mapY, floor ) );
                    if ( result == null )
                    {
                        // zone is used only when the cell is created; a later Get with another
                        // zone returns the existing cell unchanged.
                        result = new CubeCoordinate( mapX, mapY, floor, zone )
                        {
                            ExpiryTimeTicks = ServerTime.UtcNow.Ticks + CubeLifeTimeTicks
                        };

                        list.Add( result );

                        Count++;
                    }

                    return result;
                }
            }
        }

        private CubeCoordinate( int x, int y, int floor, Zone zone )
        {
            X = x;
            Y = y;
            Floor = floor;
            Zone = zone;

            // Position is the cell's low corner in world units, so cell 2 at Precision 0.5 gives
            // 1.0; the null-conditional keeps a zoneless cell from dereferencing a null zone for
            // Z.
            Position = new Position3D(X * Program.Configuration.Settings.Precision
                                    , Y * Program.Configuration.Settings.Precision
                                    , zone?.AvgZ);
        }

        protected bool Equals( CubeCoordinate other )
        {
            return X == other.X && Y == other.Y && Floor == other.Floor;
        }

        protected bool Equals( int x, int y, int floor )
        {
            return X == x && Y == y && Floor == floor;
        }

        public override bool Equals( object obj )
        {
            if ( ReferenceEquals( null, obj ) ) return false;
            if ( ReferenceEquals( this, obj ) ) return true;
            // Requires an exact type match, so an instance of a subclass never equals a base
            // instance.
            if ( obj.GetType() != GetType() ) return false;
            return Equals( (CubeCoordinate)obj );
        }

        public override int GetHashCode()
        {
            return GetHashCode( X, Y, Floor );
        }

        private static int GetHashCode( int x, int y, int floor )
        {
            // unchecked lets the multiply wrap on overflow instead of throwing in a checked build.
            unchecked
            {
                int hashCode = x;
                hashCode = ( hashCode * 397 ) ^ y;
                hashCode = ( hashCode * 397 ) ^ floor;
                return hashCode;
            }
        }

        public static void Wipe()
        {
            lock ( Store )
            {
                Store.Clear();
            }

            Count = 0;
        }
    }
}
