/*
 * Draws a summary of a selection on a canvas, with the first image in the middle and every further
 * image spaced evenly on a ring around it. A caption shows either the item's name or the number of
 * items. Visualize rebuilds the whole canvas on each call, and one shared drop shadow, configured
 * on Loaded, is applied to all the images. Left mouse presses raise Clicked, while mouse
 * double-clicks and double-tap gestures both raise DoubleClickDetected with the device that caused
 * them. Hovering plays the mouseEnter and mouseLeave storyboards on the canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

using Blake.NUI.WPF.Gestures;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    public partial class SelectedItemsVisualization : UserControl
    {
        public delegate void ClickedHandler(SelectedItemsVisualization sender);
        public delegate void DoubleClickDetectedEventHandler(SelectedItemsVisualization sender, InputDevice inputDevice);
        public event DoubleClickDetectedEventHandler DoubleClickDetected;
        public event ClickedHandler Clicked;

        public bool Selected { get; set; }

        private List<BitmapSource> m_images = new List<BitmapSource>();

        public List<BitmapSource> Images
        {
            get { return m_images; }
            set { m_images = value; }
        }

        public ObservableCollection<Guid> SelectedThings = new ObservableCollection<Guid>();
        public Point Center = new Point();
        /// <summary>
        /// One instance is shared by every image Visualize creates, so the settings made in the
        /// Loaded handler reach all of them, whether the images were added before or after loading.
        /// </summary>
        private DropShadowEffect m_effect = new DropShadowEffect();
        
        public SelectedItemsVisualization()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(SelectedItemsVisualization_Loaded);
            this.SelectedThings.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(SelectedThings_CollectionChanged);
            this.MouseDoubleClick += new MouseButtonEventHandler(SelectedItemsVisualization_MouseDoubleClick);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(SelectedItemsVisualization_MouseLeftButtonDown);
            this.MouseEnter += new MouseEventHandler(FisheyeItem_MouseEnter);
            this.MouseLeave += new MouseEventHandler(FisheyeItem_MouseLeave);

            Storyboard storyboard = this.FindResource("hoverTime") as Storyboard;
            Storyboard.SetTarget(storyboard, this.canvas);
            storyboard.Completed += new EventHandler((object s, EventArgs e) => { });
        }

        private void siv_DoubleTapGesture(object sender, GestureEventArgs e)
        {
            if (this.DoubleClickDetected != null)
            {
                this.DoubleClickDetected.Invoke(this, e.TouchDevice);
            }
        }

        private void SelectedItemsVisualization_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Fires on every left press, so each press of a double-click also raises Clicked.
            if (this.Clicked != null)
            {
                this.Clicked.Invoke(this);
            }
        }

        private void SelectedItemsVisualization_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.DoubleClickDetected != null)
            {
                this.DoubleClickDetected.Invoke(this, e.Device);
            }
        }

        private void FisheyeItem_MouseEnter(object sender, MouseEventArgs e)
        {
            Storyboard storyboard = this.FindResource("lens") as Storyboard;
            Storyboard.SetTarget(storyboard, this.canvas);
            Storyboard storyboardMouseEnter = this.FindResource("mouseEnter") as Storyboard;
            Storyboard.SetTarget(storyboardMouseEnter, this.canvas);
            storyboardMouseEnter.Begin();
        }

        private void FisheyeItem_MouseLeave(object sender, MouseEventArgs e)
        {
            Storyboard storyboard = this.FindResource("lens") as Storyboard;
            Storyboard.SetTarget(storyboard, this.canvas);
            Storyboard storyboardMouseLeave = this.FindResource("mouseLeave") as Storyboard;
            Storyboard.SetTarget(storyboardMouseLeave, this.canvas);
            storyboardMouseLeave.Begin();
        }

       
        private void SelectedThings_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// count drives only the caption and is independent of images.Count. With an empty list the
        /// canvas stays empty and the caption is unchanged.
        /// </summary>
        public void Visualize(List<BitmapSource> images, double count, string displayName)
        {
            this.canvas.Children.Clear();
            this.m_images = images;

            if (m_images.Count > 0)
            {
                // Each picture takes a third of the canvas in each direction. This needs the
                // canvas to have an explicit Width and Height, because otherwise both are NaN.
                double stackItemHeight = this.canvas.Height / 3;
                double stackItemWidth = this.canvas.Width / 3;

                Image center = new Image();
                center.BeginInit();
                center.Source = this.m_images[0];
                center.EndInit();
                center.Effect = m_effect;
                center.Stretch = Stretch.Fill;
                center.Height = stackItemHeight;
                center.Width = stackItemWidth;

                // Both left and top subtract this height-based half size, so a picture is centred
                // exactly only when its width equals its height. With a 300 by 300 canvas, each
                // picture is 100 by 100, the centre is at (150, 150), the centre picture is placed
                // at (100, 100) and the ring radius is 75.
                double centerPictureRadius = stackItemHeight/2;
                double ringPicturesRadii = centerPictureRadius * 1.5;

                double centerX = this.canvas.Width / 2;
                double centerY = this.canvas.Height / 2;
                double centerLeft = centerX - centerPictureRadius;
                double centerTop = centerY - centerPictureRadius;
                Canvas.SetLeft(center, centerLeft);
                Canvas.SetTop(center, centerTop);
                this.canvas.Children.Add(center);
                
                // A count of zero or less leaves the previous caption; a count of 3 gives "3
                // things selected".
                if (count == 1)
                {
                    this.majorText.Text = displayName;
                }
                else if (count > 1)
                {
                    this.majorText.Text = count + " things selected";
                }
                

                if (m_images.Count > 1)
                {
                    double degree = 0;
                    // With 4 images the increment is 120. Because degree grows before each
                    // placement, the three ring images sit at 120, 240 and 360 degrees.
                    double increment = 360.0 / (m_images.Count - 1);
                    for (int i = 1; i < m_images.Count; i++)
                    {
                        Image image = new Image();
                        image.BeginInit();
                        image.Source = m_images[i];
                        image.EndInit();
                        image.Effect = m_effect;
                        image.Stretch = Stretch.Fill;
                        image.Height = stackItemHeight;
                        image.Width = stackItemWidth;

                        degree += increment;

                        double x = centerX + ringPicturesRadii * Math.Cos(DegreeToRadian(degree));
                        // y is subtracted because canvas y grows downward, so rising angles go
                        // counterclockwise on screen. At 360 degrees with the numbers above, the
                        // picture lands at left 175, top 100.
                        double y = centerY - ringPicturesRadii * Math.Sin(DegreeToRadian(degree));

                        double left = x - centerPictureRadius;
                        double top = y - centerPictureRadius;

                        Canvas.SetLeft(image, left);
                        Canvas.SetTop(image, top);

                        Canvas.SetZIndex(image, i);

                        this.canvas.Children.Add(image);
                    }

                    // Only Image children are taken, in insertion order; since the canvas was
                    // cleared, that is the centre image followed by the ring images.
                    var children = (from c in this.canvas.Children.OfType<Image>() select c).ToList();

                    for (int j = 0; j < children.Count; j++)
                    {
                        // Reverses the stacking so earlier images sit on top. With 4 images the
                        // centre gets ZIndex 3 and the ring images get 2, 1 and 0, replacing the
                        // values set in the loop.
                        Canvas.SetZIndex(children[children.Count - j - 1], j);
                    }
                }
            }
        }

        private double DegreeToRadian(double angle)
        {
            return Math.PI * angle / 180.0;
        }

        private void SelectedItemsVisualization_Loaded(object sender, RoutedEventArgs e)
        {
            // A zero shadow depth with a blur of 15 turns the shadow into an even dark halo around
            // each picture.
            this.m_effect.BlurRadius = 15;
            this.m_effect.Color = Colors.Black;
            this.m_effect.ShadowDepth = 0;
        }
    }
}
