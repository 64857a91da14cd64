using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Starcrossed
{
    /// <summary>
    /// A 2D rotation stored as the cosine and sine of half its angle, like a unit complex number;
    /// multiplying two adds their angles.
    /// </summary>
    public struct Spinor
    {
        //we only have 2d motion, 
        //x is a 'complex' component on the Spinor
        float real, complex;
        
        //angle constructor:
        public Spinor(float angle)
        {
            // Halved here and doubled back in Angle: an angle of π/2 stores (0.707, 0.707).
            angle = angle * 0.5f;
            real = (float)Math.Cos(angle);
            complex = (float)Math.Sin(angle);
        }

        //full constructor
        public Spinor(float realpart, float complexpart)
        {
            complex = complexpart;
            real = realpart;
        }
        //scale up
        public Spinor GetScale(float t)
        {
            return new Spinor(real * t, complex * t);
        }

        //inverse - make the vector backwards
        public Spinor GetInvert
        {
            get
            {
                Spinor result = new Spinor(real, -complex);
                // Conjugate divided by squared length; a zero spinor yields infinite or NaN parts.
                return result.GetScale(1 / result.LengthSquared);
            }
        }

        //SpinorAdd
        public static Spinor operator +(Spinor a, Spinor b)
        {
            return new Spinor(a.real + b.real, a.complex + b.complex);
        }

        //Multiply!
        public static Spinor operator *(Spinor a, Spinor b)
        {
            return new Spinor(a.real * b.real - a.complex * b.complex, a.real * b.complex + a.complex * b.real);
        }

        //Length (if 1 its normalized)
        public float Length
        {
            get { return (float)Math.Sqrt(real * real + complex * complex); }
        }

        //Squared length
        public float LengthSquared
        {
            get { return (real * real + complex * complex); }
        }

        //normalize, simple!
        public void Normalize()
        {
            float len = Length;
            real /= len;
            complex /= len;
        }

        public Spinor Normalized
        {
            get
            {
                float len = Length;
                return new Spinor(real / len, complex / len);
            }
        }
        //Finally, the Angle :D
        public float Angle
        {
            // Atan2 ignores length, so an unnormalized spinor still gives the right angle; the
            // result lies in (-2π, 2π].
            get { return (float)(Math.Atan2(complex, real) * 2); }
        }

        //lerp and slerp are useful, so let's do them
        public static Spinor Lerp(Spinor startVal, Spinor endVal, float t)
        {
            // Opposite inputs at t = 0.5 sum to zero, and normalizing zero gives NaN.
            return (startVal.GetScale(1 - t) + endVal.GetScale(t)).Normalized;

        }

        //This is what you'll use the most
        public static Spinor Slerp(Spinor from, Spinor dest, float t)
        {
            float to1;
            float to2;
            float omega;
            float cosom;
            float sinom;
            float scale0;
            float scale1;
            // calc cosine
            cosom = from.real * dest.real + from.complex * dest.complex;
            // With half angles, dest and its negation stand for the same rotation; flipping it
            // when the dot product is negative takes the shorter way round.
            if (cosom < 0)
            {
                // adjust signs (if necessary)
                cosom = -cosom;
                to2 = -dest.complex;
                to1 = -dest.real;
            }
            else
            {
                to2 = dest.complex;
                to1 = dest.real;
            }

            // Near-identical inputs make sinom close to zero, so a linear blend replaces the
            // division.
            if ((1.0f - cosom) > 0.001f)
            {
                // standard case (slerp)
                omega = (float)Math.Acos(cosom);
                sinom = (float)Math.Sin(omega);
                scale0 = (float)Math.Sin((1 - t) * omega) / sinom;
                scale1 = (float)Math.Sin(t * omega) / sinom;
            }
            else
            {
                scale0 = 1.0f - t;
                scale1 = t;
            }
            return new Spinor(
                    (scale0 * from.real + scale1 * to1),
                     scale0 * from.complex + scale1 * to2);

        }

        //do a Spinor Slerp of two 2d vector angles. :)
        public static float Slerp2D(float fromAngle, float toAngle, float t)
        {
            Spinor from = new Spinor(fromAngle); //convert from angle, t is the interpolation step
            Spinor dest = new Spinor(toAngle); //convert to angle
            return Slerp(from, dest, t).Angle; //give us the calculated position at intervening point t
        }

    }
}
