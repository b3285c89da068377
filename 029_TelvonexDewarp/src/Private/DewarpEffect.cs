/*
 * Applies dewarping on the GPU as a WPF pixel shader effect, with each dewarp parameter held in a
 * dependency property that feeds a shader constant register, and the element's rendered content
 * sampled through Input. SetDewarpData runs once from the constructor and again on each change,
 * and pushes a DewarpData into those properties. Rotation and zoom are animated over 150 ms, while
 * the remaining values are set at once. The private RotationData and TangentOfFieldOfView getters
 * return the current, possibly mid-animation, values, so a new animation starts from wherever the
 * previous one had reached.
 */
namespace Telvonex.Dewarp.Private
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;

    internal class DewarpEffect : ShaderEffect
    {
        #region Private Fields

        /// <summary>
        /// Start value for the first zoom animation, used through its tangent while
        /// TangentOfFieldOfView still holds its default of 0.
        /// </summary>
        private const double AnimateFromFieldOfView = 0.8490790955648089;
        /// <summary>
        /// 270 degrees in radians, about 4.712, used to rebase pan start points in
        /// GetNewPanStartPoint.
        /// </summary>
        private const double TwoHundredSeventyDegrees = 270 * Math.PI / 180;
        /// <summary>
        /// Both animations accelerate over the first 10% of their 150 ms and decelerate over the
        /// remaining 90%; WPF requires the two ratios to sum to at most 1.
        /// </summary>
        private const double AnimationAccelerationRatio = 0.1;
        private const double AnimationDecelerationRatio = 0.9;

        #endregion

        #region Static Fields

        private static readonly Uri DewarpEffectPackUri =
            new Uri("pack://application:,,,/Telvonex.Dewarp;component/ShaderEffect/DewarpEffect.ps");

        /// <summary>
        /// One PixelShader instance is shared by every DewarpEffect.
        /// </summary>
        private static readonly PixelShader Shader = new PixelShader { UriSource = DewarpEffectPackUri };
        /// <summary>
        /// Sampler register 0 is the brush the shader reads pixels from, filtered bilinearly.
        /// </summary>
        private static readonly DependencyProperty InputProperty =
            RegisterPixelShaderSamplerProperty("Input", typeof(DewarpEffect), 0, SamplingMode.Bilinear);
        /// <summary>
        /// PixelShaderConstantCallback(n) copies the property into shader constant register n
        /// whenever it changes, so Size, TangentOfFieldOfView, LambdaOffset, ImageCenter,
        /// RotationData and LensProfile occupy registers 0 to 5 in that order.
        /// </summary>
        private static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(Size), typeof(DewarpEffect), new UIPropertyMetadata(PixelShaderConstantCallback(0)));
        private static readonly DependencyProperty TangentOfFieldOfViewProperty =
            DependencyProperty.Register("TangentOfFieldOfView", typeof(double), typeof(DewarpEffect), new UIPropertyMetadata(PixelShaderConstantCallback(1)));
        private static readonly DependencyProperty LambdaOffsetProperty =
            DependencyProperty.Register("LambdaOffset", typeof(double), typeof(DewarpEffect), new UIPropertyMetadata(PixelShaderConstantCallback(2)));
        private static readonly DependencyProperty ImageCenterProperty =
            DependencyProperty.Register("ImageCenter", typeof(Point), typeof(DewarpEffect), new UIPropertyMetadata(PixelShaderConstantCallback(3)));
        private static readonly DependencyProperty RotationDataProperty =
            DependencyProperty.Register("RotationData", typeof(Vector3D), typeof(DewarpEffect), new UIPropertyMetadata(PixelShaderConstantCallback(4)));
        private static readonly DependencyProperty LensProfileProperty =
            DependencyProperty.Register("LensProfile", typeof(Vector3D), typeof(DewarpEffect), new UIPropertyMetadata(PixelShaderConstantCallback(5)));

        #endregion

        #region Constructors

        public DewarpEffect(DewarpData dewarpData)
        {
            this.PixelShader = Shader;
            // Pushes the current default of each property into its register, so the shader has
            // defined inputs before any value changes.
            this.UpdateShaderValue(InputProperty);
            this.UpdateShaderValue(SizeProperty);
            this.UpdateShaderValue(RotationDataProperty);
            this.UpdateShaderValue(TangentOfFieldOfViewProperty);
            this.UpdateShaderValue(LambdaOffsetProperty);
            this.UpdateShaderValue(ImageCenterProperty);
            this.UpdateShaderValue(LensProfileProperty);
            this.SetDewarpData(dewarpData);
        }

        #endregion

        #region Public Properties

        public Brush Input
        {
            get { return (Brush)this.GetValue(InputProperty); }
            set { this.SetValue(InputProperty, value); }
        }

        private Vector3D RotationData
        {
            get { return (Vector3D)this.GetValue(RotationDataProperty); }
        }

        private double TangentOfFieldOfView
        {
            get { return (double)this.GetValue(TangentOfFieldOfViewProperty); }
        }

        #endregion

        /// <summary>
        /// Set the new dewarpData to the shader
        /// The first time data is being set, the rotation data is set immediately.
        /// Otherwise the pan and tilt change is animated.
        /// The zoom level is always animated.
        /// </summary>
        /// <param name="newDewarpData">The dewarp data.</param>
        internal void SetDewarpData(DewarpData newDewarpData)
        {
            // RotationData equals the zero vector before any data has been set, and also whenever
            // the current rotation is exactly (0, 0, 0), so such a position is jumped to rather
            // than animated.
            if (this.RotationData == default(Vector3D))
            {
                // An active animation would override the local value, so it is removed before
                // SetValue.
                this.BeginAnimation(RotationDataProperty, null);
                this.SetValue(RotationDataProperty, newDewarpData.RotationData);
            }
            else
            {
                AnimationTimeline panTiltAnimation = GetPanTiltAnimation(newDewarpData.RotationData);
                this.BeginAnimation(RotationDataProperty, panTiltAnimation);
            }

            AnimationTimeline zoomAnimation = this.GetZoomAnimation(newDewarpData.TangentOfFieldOfView);
            this.BeginAnimation(TangentOfFieldOfViewProperty, zoomAnimation);

            // Center, size, lambda offset and lens profile change immediately, without animation.
            this.SetValue(ImageCenterProperty, newDewarpData.ImageCenter);
            this.SetValue(SizeProperty, newDewarpData.ImageSize);
            this.SetValue(LambdaOffsetProperty, newDewarpData.LambdaOffset);
            this.SetValue(LensProfileProperty, newDewarpData.LensProfile);
        }

        private DoubleAnimation GetZoomAnimation(double newTangentOfFieldOfView)
        {
            // On the first call TangentOfFieldOfView is still 0, so the zoom starts from the
            // tangent of AnimateFromFieldOfView.
            var animation = new DoubleAnimation(
                                this.TangentOfFieldOfView > 0 ? this.TangentOfFieldOfView : Math.Tan(AnimateFromFieldOfView), 
                                newTangentOfFieldOfView, 
                                new Duration(TimeSpan.FromMilliseconds(150))) { AccelerationRatio = AnimationAccelerationRatio, DecelerationRatio = AnimationDecelerationRatio };
            // Freezing makes the timeline immutable and usable across threads.
            animation.Freeze();
            return animation;
        }

        private Vector3DAnimation GetPanTiltAnimation(Vector3D newRotationData)
        {
            Vector3D animationFromPoint = this.RotationData;
            // Z holds the pan; when the old and new pan differ by more than pi, for example -3 and
            // 3 radians, the animation starts from a rebased point instead, with its X component
            // starting from 0.
            if ((newRotationData.Z - this.RotationData.Z) > Math.PI || (this.RotationData.Z - newRotationData.Z) > Math.PI)
            {
                animationFromPoint = new Vector3D(0, this.RotationData.Y, this.GetNewPanStartPoint(newRotationData.Z));
            }

            var animation = new Vector3DAnimation(
                                animationFromPoint,
                                newRotationData,
                                new Duration(TimeSpan.FromMilliseconds(150))) { AccelerationRatio = AnimationAccelerationRatio, DecelerationRatio = AnimationDecelerationRatio };
            animation.Freeze();
            return animation;
        }

        /// <summary>
        /// Get a new pan start point for an animation that goes over the limits. 
        /// Make the animation go the "shortest" way.
        /// </summary>
        /// <param name="newPan">The new pan</param>
        /// <returns>The start point.</returns>
        private double GetNewPanStartPoint(double newPan)
        {
            double twoHundredSeventyDegreePan;
            // With current pan -3 and new pan 3, this branch gives 3 - 3 + 4.712 = 4.712, and
            // since 4.712 - 3 is not above pi the animation runs from 4.712 to 3; with current pan
            // 3 and new pan -3, the lower path gives -1.571, and since -1.571 + 3 is not above
            // 4.712 it runs from -1.571 to -3.
            if (this.RotationData.Z < 0)
            {
                twoHundredSeventyDegreePan = newPan + this.RotationData.Z + TwoHundredSeventyDegrees;
                return twoHundredSeventyDegreePan - newPan > Math.PI ? newPan + this.RotationData.Z + (Math.PI / 2) : twoHundredSeventyDegreePan;
            }
            
            var ninetyDegreePan = newPan + this.RotationData.Z - (Math.PI / 2);
            return ninetyDegreePan + this.RotationData.Z > TwoHundredSeventyDegrees ? newPan + this.RotationData.Z - TwoHundredSeventyDegrees : ninetyDegreePan;
        }
    }
}
