/*
 * Wraps one WPF Ellipse on a parent panel so it can be placed by its center and sized by a radius
 * kept between a base radius and 1.5 times that base. Setting Position or Radius moves the ellipse
 * through Canvas.Left and Canvas.Top so its center stays at Position, which a Canvas parent
 * honors. Intersects lets two overlapping wrappers grow each other, so nearby blobs merge.
 */
using System;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Media;
using DaldaLor.ContextPlatform.Universe.Utils;

namespace DaldaLor.ContextPlatform.Universe.Visualizations
{
    public class ElliWrap
    {
        private Ellipse ellipse;

        private Panel m_parent;
        private Point position;
        private double radius;
        private double c;

        public ElliWrap(Panel parent)
        {
            ellipse = new Ellipse();
            ellipse.Height = ellipse.Width = 1000;
            ellipse.Fill = Brushes.WhiteSmoke;

            m_parent = parent;
            parent.Children.Add(ellipse);

            this.Position = new Point();

            BaseRadius = 1;
            Radius = 1;
        }

        public void DetachEllipse()
        {
            if (m_parent.Children.Contains(ellipse))
            {
                m_parent.Children.Remove(ellipse);
            }
        }

        #region Public Properties

        public Point Position
        {
            get { return position; }
            set { position = value; SetEllipse(); }
        }

        public double Radius
        {
            get { return radius; }
            set
            {
                // The radius is clamped to the range BaseRadius to 1.5 × BaseRadius: with
                // BaseRadius 10, a value of 18 becomes 15 and 7 becomes 10. Changing BaseRadius
                // later does not re-clamp the radius until Radius is set again.
                if (value <= BaseRadius)
                    radius = BaseRadius;
                else if (value >= BaseRadius * 1.5)
                    radius = BaseRadius * 1.5;
                else
                    radius = value;

                ellipse.Width = ellipse.Height = radius * 2;
                SetEllipse();
            }
        }

        public double BaseRadius
        {
            get { return c; }
            set { c = value; }
        }

        #endregion

        private void SetEllipse()
        {
            Canvas.SetLeft(ellipse, position.X - radius);
            Canvas.SetTop(ellipse, position.Y - radius);
        }

        public bool Intersects(ElliWrap ell2)
        {
            double dst = position.Distance(ell2.Position);
            double rads = (ell2.radius + this.radius);

            if (dst > rads || dst == 0) //No intersection at all, or same center position
                return false;
            else
            {
                // Both radii grow by a tenth of the overlap. Radii 10 and 10 at distance 15
                // overlap by 5, so each becomes 10.5, still subject to the clamp in the Radius
                // setter.
                double diff = (rads - dst) * 0.1;
                ell2.Radius = ell2.Radius + diff;
                this.Radius = this.Radius + diff;
                return true;
            }
        }

    }
}
