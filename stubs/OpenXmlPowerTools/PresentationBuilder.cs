// Stands for OpenXmlPowerTools.PresentationBuilder: writes a new .pptx with one slide master, layout and theme, and the
// slides of each source in order (their pictures kept, laid on the new layout). No sources give an empty presentation.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

namespace OpenXmlPowerTools
{
    public static class PresentationBuilder
    {
        private const string P = "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"";
        private const string EmptyTree = "<p:cSld><p:spTree><p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr><p:grpSpPr/></p:spTree></p:cSld>";

        public static void BuildPresentation(List<SlideSource> sources, string fileName)
        {
            using (var document = PresentationDocument.Create(fileName, PresentationDocumentType.Presentation))
            {
                var presentationPart = document.AddPresentationPart();
                var masterPart = presentationPart.AddNewPart<SlideMasterPart>("rId1");
                var layoutPart = masterPart.AddNewPart<SlideLayoutPart>("rId1");
                layoutPart.AddPart(masterPart, "rId1");
                var themePart = masterPart.AddNewPart<ThemePart>("rId2");
                presentationPart.AddPart(themePart, "rId2");

                Feed(themePart, "<a:theme " + P + " name=\"Office\"><a:themeElements><a:clrScheme name=\"Office\">"
                    + "<a:dk1><a:srgbClr val=\"000000\"/></a:dk1><a:lt1><a:srgbClr val=\"FFFFFF\"/></a:lt1><a:dk2><a:srgbClr val=\"1F497D\"/></a:dk2><a:lt2><a:srgbClr val=\"EEECE1\"/></a:lt2>"
                    + "<a:accent1><a:srgbClr val=\"4F81BD\"/></a:accent1><a:accent2><a:srgbClr val=\"C0504D\"/></a:accent2><a:accent3><a:srgbClr val=\"9BBB59\"/></a:accent3>"
                    + "<a:accent4><a:srgbClr val=\"8064A2\"/></a:accent4><a:accent5><a:srgbClr val=\"4BACC6\"/></a:accent5><a:accent6><a:srgbClr val=\"F79646\"/></a:accent6>"
                    + "<a:hlink><a:srgbClr val=\"0000FF\"/></a:hlink><a:folHlink><a:srgbClr val=\"800080\"/></a:folHlink></a:clrScheme>"
                    + "<a:fontScheme name=\"Office\"><a:majorFont><a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:majorFont>"
                    + "<a:minorFont><a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:minorFont></a:fontScheme>"
                    + "<a:fmtScheme name=\"Office\"><a:fillStyleLst>" + Repeat("<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>") + "</a:fillStyleLst>"
                    + "<a:lnStyleLst>" + Repeat("<a:ln w=\"9525\"><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln>") + "</a:lnStyleLst>"
                    + "<a:effectStyleLst>" + Repeat("<a:effectStyle><a:effectLst/></a:effectStyle>") + "</a:effectStyleLst>"
                    + "<a:bgFillStyleLst>" + Repeat("<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>") + "</a:bgFillStyleLst></a:fmtScheme>"
                    + "</a:themeElements></a:theme>");
                Feed(masterPart, "<p:sldMaster " + P + ">" + EmptyTree
                    + "<p:clrMap bg1=\"lt1\" tx1=\"dk1\" bg2=\"lt2\" tx2=\"dk2\" accent1=\"accent1\" accent2=\"accent2\" accent3=\"accent3\" accent4=\"accent4\" accent5=\"accent5\" accent6=\"accent6\" hlink=\"hlink\" folHlink=\"folHlink\"/>"
                    + "<p:sldLayoutIdLst><p:sldLayoutId id=\"2147483649\" r:id=\"rId1\"/></p:sldLayoutIdLst></p:sldMaster>");
                Feed(layoutPart, "<p:sldLayout " + P + " type=\"blank\">" + EmptyTree + "<p:clrMapOvr><a:masterClrMapping/></p:clrMapOvr></p:sldLayout>");

                // the slides of each source, in order
                var slideIds = new StringBuilder();
                int slideNumber = 0;
                foreach (var source in sources)
                {
                    using (var sourceDocument = PresentationDocument.Open(source.FileName, false))
                    {
                        var sourcePresentation = sourceDocument.PresentationPart;
                        foreach (var sourceSlideId in sourcePresentation.Presentation.SlideIdList.Elements<DocumentFormat.OpenXml.Presentation.SlideId>())
                        {
                            var sourceSlide = (SlidePart)sourcePresentation.GetPartById(sourceSlideId.RelationshipId);
                            slideNumber++;
                            var slidePart = presentationPart.AddNewPart<SlidePart>("rId" + (slideNumber + 2));
                            using (var stream = sourceSlide.GetStream())
                                slidePart.FeedData(stream);
                            // Only layout and image relationships are copied; other parts a source
                            // slide uses, such as charts or embedded objects, are dropped, while
                            // OpenXmlPowerTools copies them along with the slide.
                            foreach (var pair in sourceSlide.Parts)
                            {
                                // Every slide is linked to the one blank layout built above, so
                                // the source's own layouts, master and theme are not carried over,
                                // as OpenXmlPowerTools carries them.
                                if (pair.OpenXmlPart is SlideLayoutPart)
                                    slidePart.AddPart(layoutPart, pair.RelationshipId);
                                else if (pair.OpenXmlPart is ImagePart)
                                {
                                    var imagePart = slidePart.AddImagePart(pair.OpenXmlPart.ContentType, pair.RelationshipId);
                                    using (var stream = pair.OpenXmlPart.GetStream())
                                        imagePart.FeedData(stream);
                                }
                            }
                            if (!slidePart.Parts.Any(pair => pair.OpenXmlPart is SlideLayoutPart))
                                slidePart.AddPart(layoutPart);
                            slideIds.Append("<p:sldId id=\"" + (255 + slideNumber) + "\" r:id=\"rId" + (slideNumber + 2) + "\"/>");
                        }
                    }
                }

                // The slide size is fixed at 4:3 here, while OpenXmlPowerTools takes the
                // presentation's size from the first source.
                Feed(presentationPart, "<p:presentation " + P + "><p:sldMasterIdLst><p:sldMasterId id=\"2147483648\" r:id=\"rId1\"/></p:sldMasterIdLst>"
                    + (slideNumber > 0 ? "<p:sldIdLst>" + slideIds + "</p:sldIdLst>" : "")
                    + "<p:sldSz cx=\"9144000\" cy=\"6858000\" type=\"screen4x3\"/><p:notesSz cx=\"6858000\" cy=\"9144000\"/></p:presentation>");
            }
        }

        private static string Repeat(string style)
        {
            return style + style + style;
        }

        private static void Feed(OpenXmlPart part, string xml)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml)))
                part.FeedData(stream);
        }
    }
}
