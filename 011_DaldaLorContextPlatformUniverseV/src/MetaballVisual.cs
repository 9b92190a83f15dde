/*
 * Draws a metaball layer for information entity controls. Each attached
 * InformationEntityViewControl gets an ElliWrap ellipse on an offscreen, blurred canvas laid out
 * at one tenth of the display size. Ellipse centers and base radii come from each control's
 * render-transform offset, translated into the space element and shifted by the view offset.
 * Changes only set updateNecessary. On the next CompositionTarget.Rendering tick the radii are
 * recomputed pairwise, and the blurred canvas is rendered into a small bitmap that a full-size
 * Image shows through MetaBallEffect. AttachEllipses must run before SetViewOffset or
 * SetScaleAndOffset, since only it sets attachedChildren.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using DaldaLor.ContextPlatform.Universe.Controls;
using DaldaLor.ContextPlatform.Universe.Utils;

namespace DaldaLor.ContextPlatform.Universe.Visualizations
{
    public class MetaballVisual : Canvas
    {
        /// <summary>
        /// realSize is the full display size of the layer, and renderSize is realSize times scale.
        /// </summary>
        private Size realSize;
        private Size renderSize;

        private BlurEffect blur;
        private MetaBallEffect metaEffect;

        private Canvas metaBalls;
        private Image metaBallImg;
        private VisualBrush metaBallVb;

        private RenderTargetBitmap bmpRender;

        private Rect renderRect;
        private Rect realRect;
        private DrawingVisual drawingVisual;

        private UIElement m_space;
        private UIElement m_spaceCanvas;
        private Vector viewOffset;
        /// <summary>
        /// Holds one ellipse per attached control. The key is the control whose position drives
        /// that ellipse.
        /// </summary>
        private Dictionary<InformationEntityViewControl, ElliWrap> ellipses;

        private UIElementCollection attachedChildren;

        /// <summary>
        /// The per-frame handler reads and clears this flag, so several changes within one frame
        /// cause a single redraw.
        /// </summary>
        private bool updateNecessary;
        private int lastChildCount;
        private bool updateChildren;

        #region Scale Properties

        /// <summary>
        /// ZoomLevel only stores the multiplier. Positions use it on the next transformation
        /// update.
        /// </summary>
        public double ZoomLevel
        {
            get { return scale1; }
            set { scale1 = value; }
        }

        public Double AspectRatio = 1.5;
        public Double BaseWidth = 1400;

        /// <summary>
        /// This is the default radius for new ellipses, and twice this value sizes the blur.
        /// </summary>
        private double ellipseRadius = 7.5;
        /// <summary>
        /// Factor from display to offscreen coordinates. With 0.1, a width of 1400 becomes 140.
        /// </summary>
        private double scale = .1;
        private double scale1 = 1;
        /// <summary>
        /// The half-step zoom bucket for which the caches were last built; see CheckScales.
        /// </summary>
        public double scaleStep = 1;

        #endregion

        public MetaballVisual(double width, double height, bool useDefaultValues, UIElement space, UIElement spaceCanvas)
        {
            if (!useDefaultValues)
            {
                AspectRatio = width / height;
                BaseWidth = width;
            }

            ClipToBounds = true;
            drawingVisual = new DrawingVisual();

            //Blur effect
            blur = new BlurEffect();
            blur.Radius = ellipseRadius * 2;
            blur.KernelType = KernelType.Gaussian;
            blur.RenderingBias = RenderingBias.Performance;

            // Add all ellipsis here
            metaBalls = new Canvas();
            metaBalls.ClipToBounds = true;
            // The blur covers the whole ellipse canvas, so nearby ellipses bleed into each other
            // before the shader processes the captured image.
            metaBalls.Effect = blur;

            //MetaBall effect
            metaEffect = new MetaBallEffect();

            m_space = space;
            m_spaceCanvas = spaceCanvas;

            InitCaches(BaseWidth);

            ellipses = new Dictionary<InformationEntityViewControl, ElliWrap>();
            // The WPF per-frame event drives redraws, and the handler only works when
            // updateNecessary is set.
            CompositionTarget.Rendering += new EventHandler(VisualTarget_Rendering);

        }

        /// <summary>
        /// Rebuilds the bitmap, brush and image for a given display width and replaces the old
        /// image on this canvas. With width 1400 and AspectRatio 1.5, realSize is 1400 × 2100 and
        /// renderSize is 140 × 210, so the image stretches a 140 × 210 pixel bitmap back to full
        /// size. Ellipses already on metaBalls are kept.
        /// </summary>
        public void InitCaches(Double width)
        {
            Children.Remove(metaBallImg);

            realSize = new Size(width, width * AspectRatio);
            renderSize = new Size(realSize.Width * scale, realSize.Height * scale);

            bmpRender = new RenderTargetBitmap((int)renderSize.Width, (int)renderSize.Height, 96, 96, PixelFormats.Pbgra32);

            renderRect = new Rect(new Point(0, 0), renderSize);
            realRect = new Rect(new Point(0, 0), realSize);

            metaBalls.Width = renderSize.Width;
            metaBalls.Height = renderSize.Height;

            /* INIT: metaBallVB */
            //this brush must be instantiated like this, so it doesn't get linked to the actual canvas
            metaBallVb = new VisualBrush(metaBalls);
            // The absolute viewbox limits the brush to renderRect of the offscreen canvas, and
            // Stretch.None keeps it unscaled.
            metaBallVb.Viewbox = renderRect;
            metaBallVb.ViewboxUnits = BrushMappingMode.Absolute;
            metaBallVb.Stretch = Stretch.None;

            /* INIT: metaBallImg */
            metaBallImg = new Image();
            metaBallImg.Effect = metaEffect;

            metaBallImg.Width = realSize.Width;
            metaBallImg.Height = realSize.Height;

            metaBallImg.Source = bmpRender;
            Children.Add(metaBallImg);

            // This visual's own size is the full-size layer. Scale later applies a ScaleTransform
            // on top of it.
            Width = realSize.Width;
            Height = realSize.Height;

        }

        /// <summary>
        /// Ran whenever childen have been added to base class Canvas
        /// </summary>
        public void AttachEllipses(UIElementCollection children, UIElement space)
        {
            // The collection is kept so that UpdateChildrenTransformation can revisit the same
            // children later.
            attachedChildren = children;

            ellipses.Clear(); //No more ellipses from last set of children
            metaBalls.Children.Clear(); //Clear up that Canvas

            foreach (UIElement element in attachedChildren)
            {
                //Add all the Informational entities to a dictionary, for checking/updating purposes
                if (element.GetType() == typeof(InformationEntityViewControl))
                {
                    InformationEntityViewControl informChild = element as InformationEntityViewControl;
                    if (informChild != null)
                    {
                        //Create a new ellipse and add to the *metaBalls*
                        ElliWrap ellipseWrapper = new ElliWrap(metaBalls);
                        // The chain assigns Radius first, while BaseRadius is still 1, so the
                        // stored radius is clamped to 1.5. CalculateEllipseSizes resets it to
                        // BaseRadius before any capture.
                        ellipseWrapper.BaseRadius = ellipseWrapper.Radius = ellipseRadius;
                        ellipses.Add(informChild, ellipseWrapper);
                        //Force ellipse to be a part of the rendering
                        element_TransformationChanged(element, new EventArgs());
                    }
                }
            }
        }

        public void AttachEllipse(InformationEntityViewControl element)
        {
            // An ellipse is created only for an unseen control. Calling again for a known control
            // just refreshes its position.
            if (ellipses.Where(e1 => e1.Key == element).Count() == 0)
            {
                //Create a new ellipse and add to the *metaBalls*
                ElliWrap ellipseWrapper = new ElliWrap(metaBalls);
                ellipseWrapper.BaseRadius = ellipseWrapper.Radius = ellipseRadius;
                ellipses.Add(element, ellipseWrapper);
            }

            //Force ellipse to be a part of the rendering
            element_TransformationChanged(element, new EventArgs());
        }

        public void DetachEllipse(InformationEntityViewControl element)
        {
            // At most one entry can match, since dictionary keys are unique. An unknown control
            // leaves the dictionary unchanged but still triggers a redraw.
            var v = ellipses.Where(e => e.Key == element).ToList();
            if (v.Count > 0)
            {
                var i = v.First();
                ElliWrap ell = i.Value;
                ell.DetachEllipse(); //removes it from the parent, aka metaballs
                ellipses.Remove(i.Key);
            }
            updateNecessary = true;

        }

        /// <summary>
        /// Recomputes one control's ellipse center and base radius. Senders that are not tracked
        /// controls are ignored.
        /// </summary>
        private void element_TransformationChanged(Object sender, EventArgs e)
        {
            InformationEntityViewControl element = sender as InformationEntityViewControl;
            if (element == null)
                return;

            if (ellipses.ContainsKey(element))
            {
                //Get the offset of matrix from *element*
                double elementOffsetX = element.RenderTransform.Value.OffsetX;
                double elementOffsetY = element.RenderTransform.Value.OffsetY;

                //Get the absolute location for *element* offset
                var elementOffset = new Point(elementOffsetX, elementOffsetY);
                // Maps the offset from the spaceCanvas coordinate system into that of space.
                var elementOffsetAbsolute = m_spaceCanvas.TranslatePoint(elementOffset, m_space);
                double elementLeftAbsolute = elementOffsetAbsolute.X;
                double elementTopAbsolute = elementOffsetAbsolute.Y;

                // Forces layout so that ActualWidth and ActualHeight are current before they size
                // the ellipse.
                element.UpdateLayout();

                // This is the control's center in offscreen units. With absolute left 500,
                // ActualWidth 100, scale1 1 and view offset 0, X is (500 + 50) × 0.1 = 55.
                var ellipsePosition = new Point(
                    ((elementLeftAbsolute + element.ActualWidth * scale1 * 0.5) - viewOffset.X) * scale,
                    ((elementTopAbsolute + element.ActualHeight * scale1 * 0.5) - viewOffset.Y) * scale);

                ellipses[element].Position = ellipsePosition;
                // The base radius is 0.8 of the scaled width: 100 × 0.1 × 0.8 × 1 = 8. The current
                // radius stays as it is until CalculateEllipseSizes resets it on the next frame.
                ellipses[element].BaseRadius = (element.ActualWidth * scale * 0.8) * scale1;

                updateNecessary = true;
            }

        }

        private void VisualTarget_Rendering(object sender, EventArgs e)
        {
            if (updateNecessary)
            {
                // Radii are settled before capture so that the bitmap shows the merged sizes.
                CalculateEllipseSizes();
                CaptureImage();
                updateNecessary = false;
            }
        }

        /// <summary>
        /// Marks visual as dirty, necessitating being redrawn
        /// </summary>
        public void UpdateVisual()
        {
            updateNecessary = true;
        }

        /// <summary>
        /// First resets every radius to its base, so growth from the previous frame does not
        /// accumulate. Then each unordered pair is tested once. Later pairs see radii already grown
        /// by earlier ones, so the result depends on dictionary order, but each radius stays within
        /// 1.5 times its base.
        /// </summary>
        private void CalculateEllipseSizes()
        {
            ElliWrap[] ellipseWrapperArray = ellipses.Values.ToArray();

            for (int i = 0; i < ellipseWrapperArray.Length; i++)
            {
                ellipseWrapperArray[i].Radius = ellipseWrapperArray[i].BaseRadius;
            }

            for (int i = 0; i < ellipseWrapperArray.Length - 1; i++)
            {
                for (int j = i + 1; j < ellipseWrapperArray.Length; j++)
                {
                    ellipseWrapperArray[i].Intersects(ellipseWrapperArray[j]);
                }
            }
        }

        private void CaptureImage()
        {
            //clear bmp
            bmpRender.Clear();

            // Get render meta balls image
            using (DrawingContext context = drawingVisual.RenderOpen())
            {
                //this brush must be instantiated like this, so it doesn't get linked to the actual canvas
                metaBallVb = new VisualBrush(metaBalls);
                metaBallVb.Viewbox = renderRect;
                metaBallVb.ViewboxUnits = BrushMappingMode.Absolute;
                metaBallVb.Stretch = Stretch.None;

                //this will always apply the update
                context.DrawRectangle(metaBallVb, null, renderRect);
            }

            // Rasterizes the blurred offscreen canvas into the small bitmap that the
            // shader-affected image displays.
            bmpRender.Render(drawingVisual);
            metaBallImg.Source = bmpRender;
        }

        public void SetViewOffset(Vector viewOffset)
        {
            // Moves this layer to the offset and recomputes every ellipse center, which subtracts
            // the same offset.
            this.viewOffset = viewOffset;
            UpdateViewOffset();
        }

        public void SetViewOffset(Point point)
        {
            viewOffset.X = point.X;
            viewOffset.Y = point.Y;
            UpdateViewOffset();
        }

        /// <summary>
        /// Updates the offset
        /// </summary>
        private void UpdateViewOffset()
        {
            SetLeft(this, viewOffset.X);
            SetTop(this, viewOffset.Y);

            UpdateChildrenTransformation();
        }

        /// <summary>
        /// Applies the offset and scale together, so the ellipses are recomputed only once.
        /// </summary>
        public void SetScaleAndOffset(double scale, Point offset)
        {
            viewOffset.X = offset.X;
            viewOffset.Y = offset.Y;
            SetLeft(this, viewOffset.X);
            SetTop(this, viewOffset.Y);
            this.Scale = scale;

            UpdateChildrenTransformation();
        }

        /// <summary>
        /// Write-only. It may rebuild the caches for a new zoom bucket before scaling the whole
        /// layer.
        /// </summary>
        public double Scale
        {
            set
            {
                CheckScales(value);
                RenderTransform = new ScaleTransform(value, value);
            }
        }

        /// <summary>
        /// Keeps the cached width matched to the zoom in half steps. A value strictly between
        /// scaleStep and scaleStep + 0.5 keeps the caches. Otherwise the largest half step below
        /// the value becomes the new bucket. With scaleStep 1 and value 2.3, i = 2.0 is chosen, and
        /// InitCaches(1400 / 2) builds a 700-wide layer that the 2.3 ScaleTransform shows about
        /// 1610 wide. Values of 0.5 or less find no step and change nothing.
        /// </summary>
        private void CheckScales(double value)
        {
            if (value > scaleStep && value < scaleStep + .5)
                return;

            for (double i = 10; i > 0; i -= .5)
                if (value > i && scaleStep != i)
                {
                    InitCaches(BaseWidth * (1 / i));
                    scaleStep = i;
                    return;
                }
        }

        // Tell ellipses to update if the VisualTree was updated
        private void UpdateChildrenTransformation()
        {
            // Inform the ellipses to get their transform updated
            foreach (UIElement child in attachedChildren)
            {
                // Only FrameworkElements are passed on. The handler then ignores any that are not
                // tracked controls.
                if (child is FrameworkElement)
                {
                    element_TransformationChanged(child, null);
                }
            }
        }

        /// <summary>
        /// Refreshes a single control's ellipse, for callers that know which control moved.
        /// </summary>
        public void Update(FrameworkElement e)
        {
            element_TransformationChanged(e, null);
        }
    }
}
