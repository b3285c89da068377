/*
 * Reads a 3x3 matrix from text and applies it to 2D points as a projective transform. Rows in the
 * text are separated by ';', elements by ',', and numbers use '.' as the decimal separator. Values
 * are kept row-major in a nine-element array. Invert builds the adjugate, divides it by the
 * determinant and writes the result back out in the same text format.
 */
namespace Client.Configuration.Cameras.MotionDetection.Vmd2.Private
{
    using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

    internal class Matrix
    {
        /// <summary>
        /// One tolerance serves both checks: a determinant treated as singular and w treated as
        /// zero or one.
        /// </summary>
        private const double Epsilon = .0000001;
        private const string IdentityMatrix = "1,0,0;0,1,0;0,0,1";
        private readonly double[] elements;
        /// <summary>
        /// Parsing uses '.' as the decimal separator whatever the current culture is.
        /// </summary>
        private static readonly NumberFormatInfo FormatProvider = new NumberFormatInfo { NumberDecimalSeparator = "." };

        /// <summary>
        /// Instances come only from the factories and Invert, so elements always holds nine values.
        /// </summary>
        private Matrix(string matrixText, double[] elements)
        {
            MatrixText = matrixText;
            this.elements = elements;
        }

        public string MatrixText { get; private set; }

        public static Matrix CreateVideoTransformationMatrix(string matrix)
        {
            var elements = GetElements(matrix);
            return new Matrix(matrix, elements);
        }

        public static Matrix CreateIdentityMatrix()
        {
            var elements = GetElements(IdentityMatrix);
            return new Matrix(IdentityMatrix, elements);
        }

        public Matrix Invert()
        {
            var determinant = Determinant();

            // A near-singular matrix has no usable inverse, so callers must be ready for null.
            if (Math.Abs(determinant) < Epsilon)
            {
                return null;
            }

            var invDeterminant = 1d / determinant;

            // Each entry is a 2x2 cofactor scaled by 1/determinant. For "2,0,0;0,2,0;0,0,1" the
            // determinant is 4 and the first entry is 0.25*(2*1-0*0)=0.5, so the inverse is
            // "0.5,0,0;0,0.5,0;0,0,1".
            var values = new[]
                     {
                            invDeterminant*( this.elements[4]*this.elements[8]-this.elements[5]*this.elements[7]), 
                                invDeterminant*(this.elements[2]*this.elements[7]-this.elements[1]*this.elements[8]), 
                                invDeterminant*(this.elements[1]*this.elements[5]-this.elements[2]*this.elements[4]), 
                                invDeterminant*(this.elements[5]*this.elements[6]-this.elements[3]*this.elements[8]), 
                                invDeterminant*(this.elements[0]*this.elements[8]-this.elements[2]*this.elements[6]), 
                                invDeterminant*(this.elements[2]*this.elements[3]-this.elements[0]*this.elements[5]), 
                                invDeterminant*(this.elements[3]*this.elements[7]-this.elements[4]*this.elements[6]), 
                                invDeterminant*(this.elements[1]*this.elements[6]-this.elements[0]*this.elements[7]), 
                                invDeterminant*(this.elements[0]*this.elements[4]-this.elements[1]*this.elements[3]),
                     };

            return new Matrix(GetString(values), values);
        }

        public double Determinant()
        {
            // This is the rule of Sarrus on row-major indices 0..8.
            return this.elements[0] * this.elements[4] * this.elements[8] + this.elements[1] * this.elements[5] * this.elements[6] + this.elements[2] * this.elements[3] * this.elements[7] - this.elements[2] * this.elements[4] * this.elements[6] - this.elements[1] * this.elements[3] * this.elements[8] - this.elements[0] * this.elements[5] * this.elements[7];
        }

        public IEnumerable<Point> TransformPoints(IEnumerable<Point> points)
        {
            // Select is deferred, so the points are transformed, and InvalidOperationException is
            // thrown, only when the result is enumerated.
            return points.Select(TransformPoint);
        }

        public Point TransformPoint(Point point)
        {
            // The point is treated as (X, Y, 1); the third row gives the homogeneous weight w.
            var x = this.elements[0] * point.X + this.elements[1] * point.Y + this.elements[2];
            var y = this.elements[3] * point.X + this.elements[4] * point.Y + this.elements[5];
            var w = this.elements[6] * point.X + this.elements[7] * point.Y + this.elements[8];

            // When w is zero, the point maps to infinity and has no 2D image.
            if (Math.Abs(w - 0) < Epsilon)
            {
                throw new InvalidOperationException("Illegal transformation. " + this.MatrixText);
            }

            //// If w is one, it means that no transformation occurred
            if (Math.Abs(w - 1) > Epsilon)
            {
                // For rows "1,0,0;0,1,0;0,0,2", the point (4,6) gives w=2 and becomes (2,3).
                x = x / w;
                y = y / w;
            }

            return new Point(x, y);
        }

        private static double[] GetElements(string matrix)
        {
            // The shape is checked before parsing, so "1,0;0,1" fails on its row count rather than
            // producing fewer than nine values.
            var rows = matrix.Split(';');
            if (rows.Length != 3)
            {
                throw new InvalidOperationException("Matrix does not contain 3 rows. " + matrix);
            }

            if (rows.Any(row => row.Split(',').Length != 3))
            {
                throw new InvalidOperationException("Matrix does not contain 3 elements per row. " + matrix);
            }

            var values = matrix.Split(new[] { ',', ';' });
            return Array.ConvertAll(values, value => Convert.ToDouble(value, FormatProvider));
        }

        private static string GetString(double[] matrix)
        {
            if (matrix.Length != 9)
            {
                throw new InvalidOperationException("Matrix does not contain 9 elements. " + matrix);
            }

            // Invariant culture writes '.' decimals, so GetElements can parse the returned text
            // again.
            var culture = CultureInfo.InvariantCulture;
            var list = matrix.Select(d => d.ToString(culture)).ToArray();
            var split = new[] { string.Join(",", list, 0, 3), string.Join(",", list, 3, 3), string.Join(",", list, 6, 3) };
            return string.Join(";", split);
        }
    }
}
