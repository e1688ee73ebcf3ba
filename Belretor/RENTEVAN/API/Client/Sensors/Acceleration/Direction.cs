/*
 * Immutable value holding three signed bytes, one per axis, each in the range -128 to 127.
 */
namespace Belretor.RENTEVAN.API.Client.Sensors.Acceleration
{
    public struct Direction
    {
        public sbyte X { get; }
        public sbyte Y { get; }
        public sbyte Z { get; }

        internal Direction(sbyte x, sbyte y, sbyte z)
        {
            X = x;
            Y = y;
            Z = z;
        }

    }
}
