// Stands for Awesomium.Core.ISurface and BitmapSurface: the pixels of a web view. Nothing renders pages here, so the
// surface is the view's size in plain white.
using System.Drawing;
using System.Drawing.Imaging;

namespace Awesomium.Core
{
    public interface ISurface
    {
    }

    public class BitmapSurface : ISurface
    {
        private readonly int m_width;
        private readonly int m_height;

        public BitmapSurface(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        /// <summary>
        /// Writes the surface to a PNG file.
        /// </summary>
        public bool SaveToPNG(string path)
        {
            using (var bitmap = new Bitmap(m_width, m_height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(Color.White);
                bitmap.Save(path, ImageFormat.Png);
            }
            return true;
        }
    }
}
