using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using DaldaLor.ContextPlatform.ContextProcessorService;
using DaldaLor.ContextPlatform.Helpers;

namespace DaldaLor.ContextPlatform.Universe
{
    /// <summary>
    /// What the ShellWindow reads of an information entity, a web page's metadata and a region, beyond their own members.
    /// </summary>
    public static class InformationEntityExtensions
    {
        extension(InformationEntity entity)
        {
            /// <summary>
            /// The entity's relations: the entities the service relates it to.
            /// </summary>
            public List<Relation> Relations
            {
                get
                {
                    var relations = new List<Relation>();
                    ObservableCollection<InformationEntity> related;
                    if (entity.StorageContext != null && entity.StorageContext.Related(entity.InformationEntityId, out related) && related != null)
                    {
                        relations.AddRange(related.Select(r => (Relation)new RelatesToRelation(entity, r)));
                    }
                    return relations;
                }
            }

            /// <summary>
            /// The object the entity stands for: its web address, else its file.
            /// </summary>
            public InformationObject InformationObject
            {
                get
                {
                    var webPage = entity.Triples == null ? string.Empty : WebPageHelper.GetWebPage(entity);
                    return new InformationObject(webPage.Length > 0 ? webPage : (string.IsNullOrWhiteSpace(entity.LocalUri) ? entity.GlobalUri ?? string.Empty : entity.LocalUri).TrimEnd(' '));
                }
            }
        }

        /// <summary>
        /// The questions a thing raises by a date: one for each of its tasks that is not done.
        /// </summary>
        public static string[] GetQuestions(this InformationEntity entity, DateTime date)
        {
            if (entity.Triples == null || entity.DateCreated > date)
            {
                return new string[0];
            }
            return entity.Triples
                .Where(t => t.Predicate != null && t.Object != null && t.Predicate.TextValue.TrimEnd(' ') == Ontology.Constants.Meanings.Tasks.IsDone && t.Object.TextValue.TrimEnd(' ') != bool.TrueString)
                .Select(t => "Is \"" + entity.DisplayName.TrimEnd(' ') + "\" done?").ToArray();
        }

        extension(WebPageMetadata metadata)
        {
            public string Title
            {
                get { return metadata.DisplayName; }
            }

            /// <summary>
            /// The thumbnail the analysis fetched.
            /// </summary>
            public Stream ThumbnailFetched
            {
                get { return new MemoryStream(metadata.ThumbnailArray ?? new byte[0]); }
            }

            /// <summary>
            /// The snapshots of the page, as files: the thumbnail the analysis fetched, written to a temporary file.
            /// </summary>
            public List<string> WorkspaceThumbnailFilenames
            {
                get
                {
                    var filenames = new List<string>();
                    if (metadata.ThumbnailArray != null && metadata.ThumbnailArray.Length > 0)
                    {
                        var filename = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
                        File.WriteAllBytes(filename, metadata.ThumbnailArray);
                        filenames.Add(filename);
                    }
                    return filenames;
                }
            }

            /// <summary>
            /// Where the page's title stands on the thumbnail: the analysis tells no such places.
            /// </summary>
            public List<System.Windows.Rect> TitlePoints
            {
                get { return new List<System.Windows.Rect>(); }
            }
        }

        /// <summary>
        /// The minimap item of a region of a web page's snapshot, scaled by the factor.
        /// </summary>
        public static MinimapItem ToMinimapItem(this Region region, double scale, string identityId, DateTime dateCreated)
        {
            RectangleF bounds;
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                bounds = region.GetBounds(graphics);
            }
            return new MinimapItem()
            {
                x1 = bounds.Left * scale,
                y1 = bounds.Top * scale,
                x2 = bounds.Right * scale,
                y2 = bounds.Bottom * scale,
                DateCreated = dateCreated
            };
        }

        extension(MinimapItem item)
        {
            public double xRange
            {
                get { return Math.Abs(item.x2 - item.x1); }
            }

            public double yRange
            {
                get { return Math.Abs(item.y2 - item.y1); }
            }

            /// <summary>
            /// How much of the item lies within the unit square.
            /// </summary>
            public double confidenceOfInclusion
            {
                get
                {
                    double width = Math.Max(0, Math.Min(1, item.x2) - Math.Max(0, item.x1));
                    double height = Math.Max(0, Math.Min(1, item.y2) - Math.Max(0, item.y1));
                    double area = item.xRange * item.yRange;
                    return area == 0 ? 0 : width * height / area;
                }
            }
        }
    }

    public static class FileHelper
    {
        /// <summary>
        /// The image in a stream.
        /// </summary>
        public static Image GetThumbnailFromStream(Stream stream)
        {
            return Image.FromStream(stream);
        }
    }
}
