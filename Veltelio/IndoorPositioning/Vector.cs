/*
 * A Position whose X and Y are exposed as non-nullable doubles.
 */
using System;

namespace Veltelio.IndoorPositioning
{
	public class Vector : Position
	{
		public Vector(double x, double y)
			: base(x, y)
		{
		}

		public new Double X
		{
			get => base.X.Value;
			set => base.X = value;
		}

		public new Double Y
		{
			get => base.Y.Value;
			set => base.Y = value;
		}
	}
}
