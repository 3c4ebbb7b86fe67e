using System;
using System.Drawing;
using System.Diagnostics;

namespace Fenlenia
{
    /// <summary>
    /// Mutable 2D vector with float components. The operators, Perp and the static RotatePoint
    /// return new instances, while Normalise, SetZero and RotatePoint(float) change this one.
    /// </summary>
    [DebuggerDisplay("X: {x}, Y: {y}")]
    public class CPointBase
    {
        #region Public Members

        public float x;

        public float y;

        #endregion

        #region Public Methods

        /// <summary>
        /// Initialises this point to the origin (0, 0)
        /// </summary>
        public CPointBase()
        {
            x = 0.0f;
            y = 0.0f;
        }

        /// <summary>
        /// Initialises this to a copy of the supplied point
        /// </summary>
        /// <param name="point">Point to copy</param>
        public CPointBase(CPointBase point)
        {
            x = point.x;
            y = point.y;
        }

        /// <summary>
        /// Initialises this to a supplied double sized point
        /// </summary>
        /// <param name="_x">X co-ordinate</param>
        /// <param name="_y">Y co-ordinate</param>
        public CPointBase(double _x, double _y)
        {
            // Narrowing to float keeps about 7 significant digits.
            x = (float)_x;
            y = (float)_y;
        }

        /// <summary>
        /// Initialises this to a supplied float sized point
        /// </summary>
        /// <param name="_x">X co-ordinate</param>
        /// <param name="_y">Y co-ordinate</param>
        public CPointBase(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        /// <summary>
        /// Initialises this to a supplied integer sized point
        /// </summary>
        /// <param name="_x">X co-ordinate</param>
        /// <param name="_y">Y co-ordinate</param>
        public CPointBase(int _x, int _y)
        {
            // Ints convert to float exactly only up to 2^24 in magnitude.
            x = _x;
            y = _y;
        }

        /// <summary>
        /// Normalises a vector, so that its length becomes 1 while its direction is kept.
        /// A zero vector is left unchanged.
        /// </summary>
        public void Normalise()
        {
            // Checks the squared length first, so a zero vector skips the square root and the
            // division by zero. For example (3, 4) gives l = 25 and invertSqrt = 0.2, which yields
            // (0.6, 0.8).
            float l = this.LengthSq();

	        if (l > 0)
	        {
		        float invertSqrt = 1 / (float)Math.Sqrt(l);
		        this.x *= invertSqrt;
		        this.y *= invertSqrt;
	        }
        }

        /// <summary>
        /// Calculates the length of a vector
        /// </summary>
        [Obsolete("Use LengthSq if possible, this is really slow.")]
        public float Length()
        {
            return (float)Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Returns the squared length of this vector
        /// </summary>
        public float LengthSq()
        {
            return x * x + y * y;
        }

        /// <summary>
        /// Converts the point to a System.Drawing.Point (which is a Int point)
        /// </summary>
        /// <param name="p">the point to convert</param>
        public static implicit operator Point(CPointBase p)
        {
            // The int casts truncate toward zero. (2.7, -2.7) becomes (2, -2).
            return new Point((int)p.x, (int)p.y);
        }

        /// <summary>
        /// Converts this point to a System.Drawing.PointF (a floating point point)
        /// </summary>
        /// <param name="p">the point to convert</param>
        public static implicit operator PointF(CPointBase p)
        {
            return new PointF(p.x, p.y);
        }

        /// <summary>
        /// Returns whether two points are identical
        /// </summary>
        /// <param name="a">the point to check</param>
        public bool Equals(CPointBase a)
        {
            // Exact float comparison, so values that differ only by rounding count as unequal.
            if (this.x == a.x && this.y == a.y)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Supports adding 2 points together
        /// </summary>
        public static CPointBase operator +(CPointBase a, CPointBase b)
        {
            return new CPointBase(a.x + b.x, a.y + b.y);
        }

        /// <summary>
        /// Supports subtracting one point from another
        /// </summary>
        public static CPointBase operator -(CPointBase a, CPointBase b)
        {
            return new CPointBase(a.x - b.x, a.y - b.y);
        }

        /// <summary>
        /// Supports multiplying a point by a scalar
        /// </summary>
        public static CPointBase operator *(CPointBase p, float s)
        {
            return new CPointBase(p.x * s, p.y * s);
        }

        /// <summary>
        /// Multiplies component by component, not a dot product. (2, 3) * (4, 5) gives (8, 15).
        /// </summary>
        public static CPointBase operator *(CPointBase p, CPointBase p2)
        {
            return new CPointBase(p.x * p2.x, p.y * p2.y);
        }

        /// <summary>
        /// Generates a vector (CPointBase) perpendicular of the supplied one.
        /// </summary>
        public static CPointBase Perp(CPointBase p)
        {
            // Swaps the components and negates one, so the dot product with p is zero. (1, 0)
            // becomes (0, 1).
            return new CPointBase(-p.y, p.x);
        }

        /// <summary>
        /// Generates a vector (CPointBase) perpendicular of this point.
        /// </summary>
        public CPointBase Perp()
        {
            return new CPointBase(-this.y, this.x);
        }

        /// <summary>
        /// Whether this point is the origin or not
        /// </summary>
        public bool IsZero()
        {
            return (x == 0 && y == 0);
        }

        /// <summary>
        /// Sets this point to the origin
        /// </summary>
        public void SetZero()
        {
            this.x = 0;
            this.y = 0;
        }

        /// <summary>
        /// Gets the distance between two points
        /// </summary>
        [Obsolete("GetDistance() is slow")]
        public static float GetDistance(CPointBase a, CPointBase b)
        {
            return (float)Math.Sqrt(GetDistanceSq(a, b));
        }

        /// <summary>
        /// Gets the squared distance between two points (for speed)
        /// </summary>
        public static float GetDistanceSq(CPointBase a, CPointBase b)
        {
            float dx = b.x - a.x;
            float dy = b.y - a.y;
            // The order of a and b does not matter because both differences are squared. (0, 0) to
            // (3, 4) gives 25.
            return (dx * dx + dy * dy);
        }

        /// <summary>
        /// Gets the dot product of a and b.
        /// </summary>
        /// <param name="a">the a.</param>
        /// <param name="b">the b.</param>
        /// <returns>the output value</returns>
        public static float DotProduct(CPointBase a, CPointBase b)
        {
            return (a.x * b.x + a.y * b.y);
        }

        /// <summary>
        /// Rotates this point by an angle
        /// </summary>
        /// <param name="angle">the angle in degrees</param>
        /// <returns>the coordinate of the point after rotation</returns>
        public CPointBase RotatePoint(float angle)
        {
            // 0.01745 is a truncated degrees-to-radians factor, so results are close to the ideal
            // but not exact. Rotating (1, 0) by 90 gives about (0.0003, 1.0), not (0, 1).
            angle *= 0.01745f;

            float f_cos = (float)Math.Cos(angle);
            float f_sin = (float)Math.Sin(angle);

            // Both results come from the original x and y. Writing x before computing the new y
            // would rotate y using the already rotated x.
            float temp = x * f_cos - y * f_sin;
            float temp2 = y * f_cos + x * f_sin;
            x = temp;
            y = temp2;

            // Returns this same instance, so chaining calls keeps rotating the caller's point.
            return this;
        }

        /// <summary>
        /// Static version of RotatePoint
        /// </summary>
        /// <param name="p">the point</param>
        /// <param name="angle">the angle in degrees</param>
        /// <returns>the rotated point</returns>
        public static CPointBase RotatePoint(CPointBase p, float angle)
        {
            // Same maths as the instance version, but p is left unchanged and a new point is
            // returned.
            angle *= 0.01745f;

            float f_cos = (float)Math.Cos(angle);
            float f_sin = (float)Math.Sin(angle);

            CPointBase returnPoint = new CPointBase();

            returnPoint.x = p.x * f_cos - p.y * f_sin;
            returnPoint.y = p.y * f_cos + p.x * f_sin;

            return returnPoint;
        }

        /// <summary>
        /// Supports cloning of this point
        /// </summary>
        public CPointBase Clone()
        {
            return new CPointBase(x, y);
        }

        #endregion
        #region Public Static Members

        public static CPointBase ZERO = new CPointBase(0f, 0f);

        public static CPointBase NORMALISED_NEG_1_Y = new CPointBase(0f, -1f);

        public static CPointBase NORMALISED_1_Y = new CPointBase(0f, 1f);

        public static CPointBase NORMALISED_1_X = new CPointBase(1f, 0f);

        public static CPointBase NORMALISED_NEG_1_X = new CPointBase(-1f, 0f);
        #endregion
    }
}
