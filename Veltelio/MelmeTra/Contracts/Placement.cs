using System;

namespace Veltelio.MelmeTra.Contracts
{
    /// <summary>
    /// Placement of a device within a site.
    /// </summary>
    public class Placement
    {
        /// <summary>
        /// Both members are nullable references, so a placement may carry a zone, a position,
        /// either or neither.
        /// </summary>
        public Guid? ZoneId { get; set; }
        public IpsPosition Position { get; set; }
    }

    /// <summary>
    /// Each axis is nullable on its own, so a position may omit any coordinate.
    /// </summary>
    public class IpsPosition
    {
        public double? X { get; set; }
        public double? Y { get; set; }
        public double? Z { get; set; }
    }
}
