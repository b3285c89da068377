namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// A 2D affine transform (x' = M11*x + M21*y + OffsetX, y' = M12*x + M22*y + OffsetY), e.g. from
    /// metadata coordinates to video pixels.
    /// </summary>
    public struct TransformationMatrix
    {
        public TransformationMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        public double M11 { get; }

        public double M12 { get; }

        public double M21 { get; }

        public double M22 { get; }

        public double OffsetX { get; }

        public double OffsetY { get; }
    }
}
