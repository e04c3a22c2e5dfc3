// Stand-in for the movie-clip runtime: not its code; written from what the game's scripts call.
using System;

namespace BelmeZa
{
    /// <summary>
    /// 2D affine matrix in the a b c d tx ty layout: x' = a·x + c·y + tx, y' = b·x + d·y + ty.
    /// </summary>
    public struct Matrix3x2
    {
        public float a, b, c, d, tx, ty;

        public static Matrix3x2 identity { get { return new Matrix3x2 { a = 1f, d = 1f }; } }

        /// <summary>parent × child: the child's transform expressed in the parent's space.</summary>
        public static Matrix3x2 Multiply(ref Matrix3x2 parent, ref Matrix3x2 child)
        {
            return new Matrix3x2
            {
                a = parent.a * child.a + parent.c * child.b,
                b = parent.b * child.a + parent.d * child.b,
                c = parent.a * child.c + parent.c * child.d,
                d = parent.b * child.c + parent.d * child.d,
                tx = parent.a * child.tx + parent.c * child.ty + parent.tx,
                ty = parent.b * child.tx + parent.d * child.ty + parent.ty
            };
        }

        /// <summary>Splits the matrix into position, skews (radians) and scales; inverse of <see cref="Transform2D.ToMatrix"/>.</summary>
        public void ToTransform(out Transform2D t)
        {
            t.x = tx;
            t.y = ty;
            t.scaleX = (float)Math.Sqrt(a * a + b * b);
            t.scaleY = (float)Math.Sqrt(c * c + d * d);
            t.skewY = (float)Math.Atan2(b, a);
            t.skewX = (float)Math.Atan2(-c, d);
        }
    }

    /// <summary>A 2D transform as position, skews (radians) and scales.</summary>
    public struct Transform2D
    {
        public float x, y, skewX, skewY, scaleX, scaleY;

        public void ToMatrix(out Matrix3x2 m)
        {
            m.a = scaleX * (float)Math.Cos(skewY);
            m.b = scaleX * (float)Math.Sin(skewY);
            m.c = -scaleY * (float)Math.Sin(skewX);
            m.d = scaleY * (float)Math.Cos(skewX);
            m.tx = x;
            m.ty = y;
        }
    }
}
