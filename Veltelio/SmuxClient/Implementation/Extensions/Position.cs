/*
 * Immutable point whose coordinates may each be null; device state reports compare and copy it per
 * axis.
 */
namespace Veltelio.SmuxClient.Implementation.Extensions
{
    public class Position
    {
        public double? X { get; }
        public double? Y { get; }
        public double? Z { get; }

        public Position(double? x, double? y, double? z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
