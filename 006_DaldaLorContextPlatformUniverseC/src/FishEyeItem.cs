/*
 * A selectable thumbnail control built in code: a 64 by 64 image above a wrapping, centred name,
 * stacked as the control's content. DisplayName and Thumbnail are dependency properties whose
 * change callbacks copy each new value into the text block or the image. IsSelected swaps the
 * background between the system highlight brush and transparent. A left-button release or a touch
 * release flips IsSelected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// A thumbnail with its name below; a click or a tap selects it or clears its selection.
    /// </summary>
    public class FishEyeItem : UserControl
    {
        #region DisplayName

        /// <summary>
        /// The callback runs only when the value changes, so the text block stays empty until a
        /// non-null name is set.
        /// </summary>
        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register("DisplayName",
            typeof(string), typeof(FishEyeItem), new PropertyMetadata(null, (d, e) => ((FishEyeItem)d).m_displayName.Text = (string)e.NewValue));

        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        #endregion

        #region Thumbnail

        public static readonly DependencyProperty ThumbnailProperty = DependencyProperty.Register("Thumbnail",
            typeof(ImageSource), typeof(FishEyeItem), new PropertyMetadata(null, (d, e) => ((FishEyeItem)d).m_thumbnail.Source = (ImageSource)e.NewValue));

        public ImageSource Thumbnail
        {
            get { return (ImageSource)GetValue(ThumbnailProperty); }
            set { SetValue(ThumbnailProperty, value); }
        }

        #endregion

        #region IsSelected

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected",
            typeof(bool), typeof(FishEyeItem), new PropertyMetadata(false, (d, e) => ((FishEyeItem)d).Background = (bool)e.NewValue ? SystemColors.HighlightBrush : Brushes.Transparent));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        #endregion

        private readonly Image m_thumbnail = new Image { Width = 64, Height = 64 };
        private readonly TextBlock m_displayName = new TextBlock { TextWrapping = TextWrapping.Wrap, HorizontalAlignment = HorizontalAlignment.Center };

        public FishEyeItem()
        {
            var panel = new StackPanel();
            panel.Children.Add(m_thumbnail);
            panel.Children.Add(m_displayName);
            Content = panel;
            // Set here because the IsSelected callback does not run for the default false, so the
            // unselected look has to be applied by hand.
            Background = Brushes.Transparent;

            // Each release toggles rather than sets, so a second click clears the selection again.
            MouseLeftButtonUp += (s, e) => IsSelected = !IsSelected;
            TouchUp += (s, e) => IsSelected = !IsSelected;
        }
    }
}
