// Stands for OpenXmlPowerTools.SlideSource: a presentation whose slides PresentationBuilder puts into the one it builds.
namespace OpenXmlPowerTools
{
    public class SlideSource
    {
        public SlideSource(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }
}
