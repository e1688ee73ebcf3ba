/*
 * Value-type box given by a position X, Y, Z and extents Width, Height, Depth; as a struct,
 * assignment copies it, so a property set changes only that copy.
 */
namespace Veltelio.IndoorPositioning
{
    public struct Cube
    {
        public Cube( float x, float y, float z, float width, float height, float depth )
        {
            X = x;
            Y = y;
            Z = z;
            Width = width;
            Height = height;
            Depth = depth;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Depth { get; set; }
    }
}
