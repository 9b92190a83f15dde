/*
 * Shows a contact badge whose mood icon is picked by SetEmotion, which maps each Emotions value to
 * an image file name and loads it through doGetImageSourceFromResource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace DaldaLor.ContextPlatform.Universe.Controls {
    public partial class Friend : UserControl {

        /// <summary>
        /// Builds a pack URI into the Images folder of the assembly named in the URI, so a name
        /// such as Emoticons_Neutral.png resolves to an image compiled into that assembly, which
        /// BitmapFrame.Create then decodes.
        /// </summary>
        internal static ImageSource doGetImageSourceFromResource(string psResourceName) {
            var loUri = new Uri("pack://application:,,,/DalviRia;component/Images/" + psResourceName, UriKind.RelativeOrAbsolute);
            return BitmapFrame.Create(loUri);
        }

        public Friend() {
            InitializeComponent();
        }

        public void SetEmotion(Emotions emotion) {
            switch (emotion) {
                case Emotions.Smile:
                    emoticon.BeginInit();
                    emoticon.Source = doGetImageSourceFromResource("Emoticons_Smile3.png");
                    emoticon.EndInit();
                    break;
                case Emotions.Sad:
                    emoticon.BeginInit();
                    emoticon.Source = doGetImageSourceFromResource("Emoticons_Sad2.png");
                    emoticon.EndInit();
                    break;
                case Emotions.Neutral:
                    emoticon.BeginInit();
                    emoticon.Source = doGetImageSourceFromResource("Emoticons_Neutral.png");
                    emoticon.EndInit();
                    break;
                // Any other Emotions value falls back to the neutral icon, the same as Neutral.
                default:
                    emoticon.BeginInit();
                    emoticon.Source = doGetImageSourceFromResource("Emoticons_Neutral.png");
                    emoticon.EndInit();
                    break;
            }
        }
    }
}
