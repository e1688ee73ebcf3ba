/*
 * Mutable box with position X, Y, Z and extents Width, Height, Depth, held by reference.
 */
namespace Veltelio.IndoorPositioning
{
    public class CubeMetadata
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Depth { get; set; }
    }
}
