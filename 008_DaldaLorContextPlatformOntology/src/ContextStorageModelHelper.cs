/*
 * Names the concepts, meanings, relationships, properties, stickers and user actions of an
 * ontology vocabulary as string identifiers, almost all formed by joining one shared namespace
 * with a local name. Two lookup methods map a meaning or action identifier back to a short English
 * label by exact string comparison, falling back to a generic word when nothing matches. A
 * separate helper builds local identifier URIs for files and information entities from a user
 * name, a Guid and a name. Its spaces are removed after title-casing. Nothing here holds mutable
 * state beyond the static strings set when each class initializes.
 */
using System;
using System.Globalization;
using System.IO;

namespace DaldaLor.ContextPlatform.Ontology
{
    /// <summary>
    /// Top-level vocabulary; the nested classes group related identifiers, and each builds its
    /// values from its own copy of the namespace string.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Base namespace for the top-level identifiers; only assigned by its initializer, so every
        /// composed value below starts with this exact text.
        /// </summary>
        private static string _namespace = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#";

        /// <summary>
        /// Exposes the base namespace itself, so callers can test whether an identifier belongs to
        /// this vocabulary or join new local names onto it.
        /// </summary>
        public static string DefaultNamespace
        {
            get
            {
                return _namespace;
            }
        }

        /// <summary>
        /// Held as a complete literal rather than composed from the namespace, so editing the
        /// namespace field alone would leave this value unchanged.
        /// </summary>
        private static string _means = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#means";
        public static string Means
        {
            get
            {
                return _means;
            }
        }

        /// <summary>
        /// Like Means, a full literal that does not follow edits to the namespace field.
        /// </summary>
        private static string _kindOf = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#kindOf";
        public static string KindOf
        {
            get
            {
                return _kindOf;
            }
        }

        /// <summary>
        /// Composed on every read; the result is a new string each time, but C# string equality
        /// compares by value, so lookups still match.
        /// </summary>
        public static string File
        {
            get
            {
                return _namespace + "File";
            }
        }

        public static string Meaning
        {
            get
            {
                return _namespace + "Meaning";
            }
        }

        /// <summary>
        /// The local name starts lowercase, marking it as a relation, unlike the capitalized
        /// class-style names such as File and Meaning.
        /// </summary>
        public static string LinkedTo
        {
            get
            {
                return _namespace + "linkedTo";
            }
        }

        public static string HasProperty
        {
            get
            {
                return _namespace + "hasProperty";
            }
        }

        public static string Sticker
        {
            get
            {
                return _namespace + "Sticker";
            }
        }

        /// <summary>
        /// A fixed format name with no namespace prefix, used as a clipboard data format identifier
        /// rather than an ontology term.
        /// </summary>
        public static string ClipboardItemsDataFormat
        {
            get
            {
                return "DalviRiaItemsDataFormatV10";
            }
        }
      
        /// <summary>
        /// Meaning identifiers that classify items; GetFriendlyNameForMeaning turns them into
        /// display labels.
        /// </summary>
        public static class Meanings
        {
            /// <summary>
            /// Shadows the outer namespace field; it holds the same text, so values here match the
            /// top-level ones, but editing one copy does not change the other.
            /// </summary>
            private static string _namespace = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#";

            public static string Image
            {
                get
                {
                    return _namespace + "Image";
                }
            }

            public static string Spreadsheet
            {
                get
                {
                    return _namespace + "Spreadsheet";
                }
            }

            public static string TextDocument
            {
                get
                {
                    return _namespace + "TextDocument";
                }
            }
            public static string PlainTextDocument
            {
                get
                {
                    return _namespace + "PlainTextDocument";
                }
            }

            public static string PDFDocument
            {
                get
                {
                    return _namespace + "PDFDocument";
                }
            }
            public static string Presentation
            {
                get
                {
                    return _namespace + "Presentation";
                }
            }
            public static string Topic
            {
                get
                {
                    return _namespace + "Topic";
                }
            }

            /// <summary>
            /// GetFriendlyNameForMeaning has no branch for this value, nor for Of or Contains, so
            /// it gets the default label Item for all three.
            /// </summary>
            public static string Ის
            {
                get
                {
                    return _namespace + "Ის";
                }
            }

            public static string Of
            {
                get
                {
                    return _namespace + "Of";
                }
            }

            public static string Contains
            {
                get
                {
                    return _namespace + "Contains";
                }
            }

            public static string Item
            {
                get
                {
                    return _namespace + "Item";
                }
            }
            
            /// <summary>
            /// Produces the same string as Constants.File, so either property is recognized as the
            /// File meaning.
            /// </summary>
            public static string File
            {
                get
                {
                    return _namespace + "File";
                }
            }

            public static string Comment
            {
                get
                {
                    return _namespace + "Comment";
                }
            }

            public static string WebPage
            {
                get
                {
                    return _namespace + "WebPage";
                }
            }

            public static string Person
            {
                get
                {
                    return _namespace + "Person";
                }
            }
            public static string Book
            {
                get
                {
                    return _namespace + "Book";
                }
            }
            public static string Article
            {
                get
                {
                    return _namespace + "Article";
                }
            }

            // Tasks
            public static string Task
            {
                get
                {
                    return _namespace + "Task";
                }
            }

            /// <summary>
            /// Walks an if-else chain comparing the argument to each meaning by value and returns
            /// the label of the first match. The values compared are all distinct, so the order of
            /// the branches does not change the result. Any unknown string, and null, matches no
            /// branch and yields Item. For example, passing the namespace joined with PDFDocument
            /// returns "PDF Document".
            /// </summary>
            public static string GetFriendlyNameForMeaning(string meaning)
            {
                // Default label returned when no meaning matches, which includes null input and
                // meanings without a branch.
                var friendlyMeaning = "Item";

                if (meaning == Topic)
                {
                    friendlyMeaning = "Topic";
                }
                else if (meaning == File)
                {
                    friendlyMeaning = "File";
                }
                else if (meaning == Image)
                {
                    friendlyMeaning = "Image";
                }
                else if (meaning == Item)
                {
                    // This branch sets the same label as the default, so removing it would leave
                    // the output unchanged.
                    friendlyMeaning = "Item";
                }
                else if (meaning == PlainTextDocument)
                {
                    // Labels may differ from the local names, as here and for TextDocument,
                    // WebPage and PDFDocument, where spaces are added for display.
                    friendlyMeaning = "Plain Text";
                }
                else if (meaning == Presentation)
                {
                    friendlyMeaning = "Presentation";
                }
                else if (meaning == Spreadsheet)
                {
                    friendlyMeaning = "Spreadsheet";
                }
                else if (meaning == TextDocument)
                {
                    friendlyMeaning = "Text Document";
                }
                else if (meaning == Comment)
                {
                    friendlyMeaning = "Comment";
                }
                else if (meaning == WebPage)
                {
                    friendlyMeaning = "Web Page";
                }
                else if (meaning == Person)
                {
                    friendlyMeaning = "Person";
                }
                else if (meaning == Book)
                {
                    friendlyMeaning = "Book";
                }
                else if (meaning == Article)
                {
                    friendlyMeaning = "Article";
                }
                else if(meaning == Task)
                {
                    friendlyMeaning = "Task";
                }

                else if (meaning == PDFDocument)
                {
                    friendlyMeaning = "PDF Document";
                }

                // Every path reaches this return with a non-null label, so callers never need a
                // null check on the result.
                return friendlyMeaning;
            }

            /// <summary>
            /// Relationship identifiers use dotted local names, which keeps them distinct from
            /// meanings with similar words, such as Person.
            /// </summary>
            public static class Relationships
            {
                private static string _namespace = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#";

                public static string Author
                {
                    get
                    {
                        return _namespace + "Relationships.Author";
                    }
                }

                public static string Assignee
                {
                    get
                    {
                        return _namespace + "Relationships.Assignee";
                    }
                }
            }
            /// <summary>
            /// Task property identifiers; the "Task." prefix in the local name separates them from
            /// the Task meaning itself.
            /// </summary>
            public static class Tasks
            {
                private static string _namespace = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#";

                public static string Description
                {
                    get
                    {
                        return _namespace + "Task.Description";
                    }
                }

                public static string IsDone
                {
                    get
                    {
                        return _namespace + "Task.IsDone";
                    }
                }
            }
        }
        
        /// <summary>
        /// Sticker identifiers that can be attached to items; the matching add and remove actions
        /// live in Actions.Stickers.
        /// </summary>
        public static class Stickers
        {
            private static string _namespace = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#";

            public static string Star
            {
                get
                {
                    return _namespace + "Star";
                }
            }     
        }

        /// <summary>
        /// Property identifiers for item data such as URLs, full text and thumbnails, all under the
        /// same shared namespace.
        /// </summary>
        public static class Properties
        {
            private static string _namespace = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#";

            public static string BaseUrl
            {
                get
                {
                    return _namespace + "BaseUrl";
                }
            }

            public static string FullText
            {
                get
                {
                    return _namespace + "FullText";
                }
            }

            public static string WebUrl
            {
                get
                {
                    return _namespace + "WebUrl";
                }
            }

            public static string LargeThumbnail
            {
                get
                {
                    return _namespace + "LargeThumbnail";
                }
            }
        }
     
        /// <summary>
        /// Action identifiers, each with an "Actions." prefix in its local name;
        /// GetFriendlyNameForAction maps them to past-tense phrases.
        /// </summary>
        public static class Actions
        {
            private static string _namespace = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#";

            public static string Open
            {
                get
                {
                    return _namespace + "Actions.Open";
                }
            }

            public static string Forget
            {
                get
                {
                    return _namespace + "Actions.Forget";
                }
            }

            public static string Comment
            {
                get
                {
                    return _namespace + "Actions.Comment";
                }
            }

            public static string Link
            {
                get
                {
                    return _namespace + "Actions.Link";
                }
            }

            public static string Rename
            {
                get
                {
                    return _namespace + "Actions.Rename";
                }
            }

            public static string ExploreSimilar
            {
                get
                {
                    return _namespace + "Actions.ExploreSimilar";
                }
            }

            public static string ExploreLinked
            {
                get
                {
                    return _namespace + "Actions.ExploreLinked";
                }
            }

            /// <summary>
            /// The local name ends in Overviewed, not Overview; lookups compare against this value,
            /// so any stored identifier must use this exact text.
            /// </summary>
            public static string Overview
            {
                get
                {
                    return _namespace + "Actions.Overviewed";
                }
            }

            /// <summary>
            /// As with Overview, the stored local name (Moved) differs from the property name, and
            /// comparisons rely on the value.
            /// </summary>
            public static string Move
            {
                get
                {
                    return _namespace + "Actions.Moved";
                }
            }

            public static string GenericAction
            {
                get
                {
                    return _namespace + "Actions.GenericAction";
                }
            }

            public static string TreatAs
            {
                get
                {
                    return _namespace + "Actions.TreatAs";
                }
            }

            public static string Publish
            {
                get
                {
                    return _namespace + "Actions.Publish";
                }
            }

            public static string AddTriple
            {
                get
                {
                    return _namespace + "Actions.AddTriple";
                }
            }
           
            public static string SearchedFor
            {
                get
                {
                    return _namespace + "Actions.SearchedFor";
                }
            }

            public static string NavigatedToEntity
            {
                get
                {
                    return _namespace + "Actions.NavigatedToEntity";
                }
            }

            public static string Copied
            {
                get
                {
                    return _namespace + "Actions.Copied";
                }
            }

            public static string Cut
            {
                get
                {
                    return _namespace + "Actions.Cut";
                }
            }

            /// <summary>
            /// Nested inside Actions, so inside this class the bare name Stickers refers to these
            /// sticker actions rather than to Constants.Stickers.
            /// </summary>
            public static class Stickers
            {
                private static string _namespace = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#";

                public static string AddStar
                {
                    get
                    {
                        return _namespace + "Actions.Stickers.AddStar";
                    }
                }

                public static string RemoveStar
                {
                    get
                    {
                        return _namespace + "Actions.Stickers.RemoveStar";
                    }
                }
            }

            public static class Topics
            {
                private static string _namespace = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#";

                public static string Create
                {
                    get
                    {
                        return _namespace + "Actions.Topics.Create";
                    }
                }
            }

            public static class Files
            {
                private static string _namespace = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#";

                /// <summary>
                /// The value uses the local name Actions.Files.Create, so stored identifiers for
                /// this action must carry that exact text to match in GetFriendlyNameForAction.
                /// </summary>
                public static string Remember
                {
                    get
                    {
                        return _namespace + "Actions.Files.Create";
                    }
                }
            }

            public static class WebPages
            {
                private static string _namespace = "http://www.ontology-vendor.example/universe/ontologies/v0.1/schema#";

                public static string Pin
                {
                    get
                    {
                        return _namespace + "Actions.WebPages.Pin";
                    }
                }
            }

            /// <summary>
            /// Same pattern as GetFriendlyNameForMeaning: an if-else chain of value comparisons
            /// where the first match sets the phrase. All compared values are distinct, so branch
            /// order does not matter. For example, the AddStar identifier returns "added star
            /// sticker". Null or unknown identifiers fall through to the default.
            /// </summary>
            public static string GetFriendlyNameForAction(string action)
            {
                // Returned for null, unknown identifiers, and actions that have no branch here.
                var friendlyAction = "Action";

                // Fully qualified names make clear these are the nested action classes, not the
                // top-level Constants.Stickers.
                if (action == Constants.Actions.Files.Remember)
                {
                    friendlyAction = "remembered";
                }
                else if (action == Constants.Actions.WebPages.Pin)
                {
                    friendlyAction = "pinned";
                }
                else if (action == Constants.Actions.Topics.Create)
                {
                    friendlyAction = "created";
                }
                else if (action == Constants.Actions.Stickers.AddStar)
                {
                    friendlyAction = "added star sticker";
                }
                else if (action == Constants.Actions.Stickers.RemoveStar)
                {
                    friendlyAction = "removed star sticker";
                }
                else if (action == Constants.Actions.Comment)
                {
                    friendlyAction = "commented";
                }
                else if (action == Constants.Actions.Link)
                {
                    friendlyAction = "linked with";
                }
                else if (action == Constants.Actions.Open)
                {
                    friendlyAction = "opened";
                }
                else if (action == Constants.Actions.Forget)
                {
                    friendlyAction = "forgotten";
                }
                else if (action == Constants.Actions.Rename)
                {
                    friendlyAction = "renamed";
                }
                else if (action == Constants.Actions.Overview)
                {
                    friendlyAction = "overviewed";
                }
                else if (action == Constants.Actions.Move)
                {
                    friendlyAction = "moved over the space";
                }
                else if (action == Constants.Actions.GenericAction)
                {
                    friendlyAction = "interacted with";
                }
                else if (action == Constants.Actions.TreatAs)
                {
                    friendlyAction = "treated as";
                }
                else if (action == Constants.Actions.Publish)
                {
                    // The phrase differs from the identifier's name, so display text cannot be
                    // derived from the local name alone.
                    friendlyAction = "added";
                }
                else if (action == Constants.Actions.AddTriple)
                {
                    friendlyAction = "added statement";
                }
                else if (action == Constants.Actions.SearchedFor)
                {
                    friendlyAction = "searched for";
                }
                else if (action == Constants.Actions.NavigatedToEntity)
                {
                    friendlyAction = "navigated to";
                }
                else if (action == Constants.Actions.Copied)
                {
                    friendlyAction = "copied";
                }
                else if (action == Constants.Actions.Cut)
                {
                    friendlyAction = "cut";
                }

                // Never null, because the default is set before any comparison.
                return friendlyAction;
            }

        }
    }

    /// <summary>
    /// Builds local identifier URIs; each method uses the fixed en-US culture so the same input
    /// always gives the same URI.
    /// </summary>
    public static class ContextStorageModelHelper
    {
      
        /// <summary>
        /// Builds the URI in the form base + userName + "/Files/" + containerId + "/" + title-cased
        /// name with no spaces + original extension. For example, "C:\docs\my report draft.docx"
        /// with container Guid g gives ".../Files/g/MyReportDraft.docx". The Guid prints in the
        /// default hyphenated 36-character form. userName is inserted unchanged.
        /// </summary>
        public static string GenerateLocalUriForFile(string filePath, string userName, Guid containerId)
        {
            // The empty initial value is always overwritten before the method returns.
            var localUri = "";

            // Path.GetFileNameWithoutExtension drops the directory and the last extension, so
            // "archive.tar.gz" gives "archive.tar" here and ".gz" on the next line.
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
            // Includes the leading dot, or is empty when the file has no extension, so the URI
            // then ends with the bare name.
            var fileExtension = Path.GetExtension(filePath);

            // Fixing the culture keeps title-casing the same whatever the current thread culture
            // is, which keeps generated URIs stable across machines.
            var culture = new System.Globalization.CultureInfo("en-US");
            var textInfo = culture.TextInfo;

            // ToTitleCase capitalizes each word's first letter and lowercases the rest, but leaves
            // words that are entirely uppercase as they are, so "NASA data" becomes "NASA Data". A
            // null name throws here.
            var normalizedFileName = textInfo.ToTitleCase(fileNameWithoutExtension);
            // Only the space character is removed; tabs, underscores, dots and other characters
            // pass into the URI as they are.
            var fileNameWithoutSpaces = normalizedFileName.Replace(" ", string.Empty);
            // The extension is appended without title-casing, so its original case is kept.
            var proposedLocalUri = @"http://personas.example/" + userName + @"/Files/" + containerId.ToString() + @"/" + fileNameWithoutSpaces + fileExtension;
            localUri = proposedLocalUri;
            return localUri;
        }    

        /// <summary>
        /// Same steps as the file method without extension handling: the display name is
        /// title-cased, its spaces removed, and it is placed under an "/Entities/" segment after
        /// the entity Guid. For example, "weekly planning notes" gives
        /// ".../Entities/{entityId}/WeeklyPlanningNotes". A null display name throws at
        /// ToTitleCase.
        /// </summary>
        public static string GenerateLocalUriForInformationEntity(string displayName, string userName, Guid entityId)
        {
            var localUri = "";

            var culture = new System.Globalization.CultureInfo("en-US");
            var textInfo = culture.TextInfo;

            // Dots in the display name are kept, so a name such as "v1.2 plan" becomes "V1.2Plan"
            // with no extension splitting.
            var normalizedDisplayName = textInfo.ToTitleCase(displayName);
            var displayNameWithoutSpaces = normalizedDisplayName.Replace(" ", string.Empty);

            // The Guid segment makes the URI unique per entity even when two entities share the
            // same display name.
            var proposedLocalUri = @"http://personas.example/" + userName + @"/Entities/" + entityId.ToString() + @"/" + displayNameWithoutSpaces;
            localUri = proposedLocalUri;

            return localUri;
        }
    }

}
