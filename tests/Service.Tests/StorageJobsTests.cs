/*
 * Drives the service's storage web methods through Soap.Call and checks what it stores. Files and
 * web pages become entities with a meaning; entities get triples, stickers, links and actions; and
 * lookups by an unknown id fail. The internal helpers, also used by CanvasJobsTests, create temp
 * files, remember or publish entities and read them back. Each helper asserts that its call
 * succeeded, so a failing step stops the test at once. Stored text is read from the path the
 * service returns, so the test process must be able to open that path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes;
using DaldaLor.ContextPlatform.Ontology;
using Xunit;

namespace Service.Tests
{
    // Files, web pages, entities, triples, stickers, links and actions, by SOAP to the running service.
    public class StorageJobsTests
    {
        /// <summary>
        /// A new Guid per run that no test publishes, used wherever a lookup must find nothing.
        /// </summary>
        internal static readonly Guid Unknown = Guid.NewGuid();
        /// <summary>
        /// Image bytes sent as thumbnail data. The tests read the written thumbnail file back and
        /// compare it byte for byte with this array.
        /// </summary>
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

        /// <summary>A new file with a unique name in a fresh temp folder.</summary>
        internal static string NewFile(string text, string name = null)
        {
            // Each file gets its own new folder, so a caller-supplied name can repeat across calls
            // without clashing.
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            // Without a name, the file is called note plus eight hex digits, such as
            // note3fa2c91b.txt. The .txt extension is always appended, so a caller's name should
            // not include it.
            var path = Path.Combine(dir, (name ?? "note" + Guid.NewGuid().ToString("N").Substring(0, 8)) + ".txt");
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Remembers a file stamped with the current time, asserts success and returns the entity
        /// the service gives back as its entity out value.
        /// </summary>
        internal static InformationEntity Remember(string path)
        {
            var r = Soap.Call("Remember", "filePath", path, "dateCreated", DateTime.Now);
            Assert.True(r.Ok());
            return r.Get<InformationEntity>("entity");
        }

        internal static Guid Publish(string name, string meaning)
        {
            // The id, name and meaning are chosen here, and GlobalUri is sent empty. The returned
            // entityId, not the local Guid, is what callers use.
            var entity = new InformationEntity { InformationEntityId = Guid.NewGuid(), DisplayName = name, Classification = meaning, GlobalUri = "" };
            var r = Soap.Call("Publish", "entity", entity, "dateCreated", DateTime.Now);
            Assert.True(r.Ok());
            return r.Get<Guid>("entityId");
        }

        internal static InformationEntity Get(Guid id)
        {
            var r = Soap.Call("Get", "entityId", id);
            Assert.True(r.Ok());
            return r.Get<InformationEntity>("entity");
        }

        static List<StorageTriple> Triples(Guid id)
        {
            var r = Soap.Call("GetTriples", "entityId", id);
            Assert.True(r.Ok());
            return r.Get<List<StorageTriple>>("triples");
        }

        static List<string> ActionTypes(Guid id)
        {
            var r = Soap.Call("GetActions", "entityId", id);
            Assert.True(r.Ok());
            return r.Get<List<StorageAction>>("actions").Select(a => a.ActionType.TrimEnd(' ')).ToList();
        }

        /// <summary>
        /// Sends the entity to GetData and reads the file at the returned uncPath, so the text
        /// reflects what the service stored rather than the original file.
        /// </summary>
        static string StoredText(InformationEntity entity)
        {
            var r = Soap.Call("GetData", "entity", entity);
            Assert.True(r.Ok());
            return File.ReadAllText(r.Get<string>("uncPath"));
        }

        [Fact]
        public void RememberAFileGivesAnEntityWithItsMeaningFromTheOntology()
        {
            var path = NewFile("harbour plans");
            var entity = Remember(path);
            // The display name is the file name without its folder or .txt extension.
            Assert.Equal(Path.GetFileNameWithoutExtension(path), entity.DisplayName);
            Assert.Equal(Constants.Meanings.PlainTextDocument, entity.Classification.TrimEnd(' '));
            // The meaning is also stored as a triple whose object is the plain-text meaning.
            Assert.Contains(Triples(entity.InformationEntityId), t => t.Object.TextValue.TrimEnd(' ') == Constants.Meanings.PlainTextDocument);
            Assert.Equal("harbour plans", StoredText(Get(entity.InformationEntityId)));
            Assert.Contains(Constants.Actions.Files.Remember, ActionTypes(entity.InformationEntityId));

            // Remembering the same path again with thumbnail bytes should give a separate entity
            // with its own GlobalUri, plus a thumbnail file holding exactly those bytes.
            var r = Soap.Call("RememberWithThumbnail", "filePath", path, "dateCreated", DateTime.Now, "array", Png);
            Assert.True(r.Ok());
            var withThumbnail = r.Get<InformationEntity>("entity");
            Assert.Equal(Png, File.ReadAllBytes(withThumbnail.ThumbnailUri.TrimEnd(' ')));
            Assert.NotEqual(entity.GlobalUri, withThumbnail.GlobalUri);
        }

        [Fact]
        public void RememberFileStoresACopyWithoutAnEntity()
        {
            var path = NewFile("copy me");
            // RememberFile with asCopy stores only the file. Its LocalUri out value is then passed
            // to GetData as the only field set on an otherwise empty entity.
            var r = Soap.Call("RememberFile", "filePath", path, "asCopy", true);
            Assert.True(r.Ok());
            var localUri = r.Get<string>("LocalUri");
            Assert.False(string.IsNullOrEmpty(localUri));
            var data = Soap.Call("GetData", "entity", new InformationEntity { GlobalUri = localUri });
            // The copy's path is expected to end in " - Copy.txt" and to hold the original text.
            Assert.EndsWith(" - Copy.txt", data.Get<string>("uncPath"));
            Assert.Equal("copy me", File.ReadAllText(data.Get<string>("uncPath")));
        }

        [Fact]
        public void AFilesLifeUpdateFileSaveUncPathUpdateForget()
        {
            var entity = Remember(NewFile("first text"));
            var id = entity.InformationEntityId;

            // New content goes as UTF-8 bytes with the encoding named, and the returned
            // updatedLocalUri should become the entity's GlobalUri.
            var r = Soap.Call("UpdateFile", "entityId", id, "fileDataArray", Encoding.UTF8.GetBytes("second text"), "encoding", "utf-8");
            Assert.True(r.Ok());
            var updated = Get(id);
            Assert.Equal(r.Get<string>("updatedLocalUri"), updated.GlobalUri.TrimEnd(' '));
            Assert.Equal("second text", StoredText(updated));
            // SaveUncPath is only checked to succeed for a known id.
            Assert.True(Soap.Call("SaveUncPath", "entityId", id).Ok());

            // Update straight from Get keeps the entity's URI (it once wrote the UNC path over it).
            updated.DisplayName = "renamed by update";
            updated.ThumbnailUri = "http://ex/thumb.png";
            // The name and thumbnail URI change through Update, while the stored text read
            // afterwards must still be the updated file's.
            Assert.True(Soap.Call("Update", "entity", updated).Ok());
            var again = Get(id);
            Assert.Equal("renamed by update", again.DisplayName);
            Assert.Equal(updated.GlobalUri, again.GlobalUri);
            Assert.Equal(updated.ThumbnailUri, again.ThumbnailUri.TrimEnd(' '));
            Assert.Equal("second text", StoredText(again));

            // After Forget the entity is gone, so Get fails, and forgetting it a second time
            // reports failure too.
            Assert.True(Soap.Call("Forget", "entity", again).Ok());
            Assert.False(Soap.Call("Get", "entityId", id).Ok());
            Assert.False(Soap.Call("Forget", "entity", again).Ok());
        }

        [Fact]
        public void UnknownIdsAndEmptyPathsAreRefused()
        {
            // Each call here expects Ok to be false: empty file paths, the Unknown id, or an
            // identity id of -5.
            Assert.False(Soap.Call("Remember", "filePath", "", "dateCreated", DateTime.Now).Ok());
            Assert.False(Soap.Call("RememberFile", "filePath", "", "asCopy", false).Ok());
            Assert.False(Soap.Call("Get", "entityId", Unknown).Ok());
            Assert.False(Soap.Call("UpdateFile", "entityId", Unknown, "fileDataArray", new byte[1], "encoding", "utf-8").Ok());
            Assert.False(Soap.Call("SaveUncPath", "entityId", Unknown).Ok());
            Assert.False(Soap.Call("Rename", "entityId", Unknown, "displayName", "x").Ok());
            Assert.False(Soap.Call("TreatAs", "entityId", Unknown, "meaning", Constants.Meanings.Task).Ok());
            Assert.False(Soap.Call("ToggleStarSticker", "entityId", Unknown).Ok());
            Assert.False(Soap.Call("GetTriples", "entityId", Unknown).Ok());
            Assert.False(Soap.Call("GetActions", "entityId", Unknown).Ok());
            Assert.False(Soap.Call("RecordCreateAction", "entityId", Unknown).Ok());
            Assert.False(Soap.Call("RememberEntityOpenedAction", "entityId", Unknown).Ok());
            Assert.False(Soap.Call("GetIdentityIdById", "entityId", Unknown).Ok());
            Assert.False(Soap.Call("GetByIdentityId", "identityId", -5).Ok());
            Assert.False(Soap.Call("Related", "entityId", Unknown).Ok());
            // LinkedCount differs: for an unknown id it still answers, with a count of zero.
            Assert.Equal(0.0, Soap.Call("LinkedCount", "entityId", Unknown).Get<double>("count"));
            // The triple and page-detail calls are refused because of the entity id alone, even
            // with well-formed nodes and metadata.
            Assert.False(Soap.Call("PublishTriple", "entityId", Unknown, "predicateNode", new TripleNode(Constants.Meaning, TripleNodeType.Uri), "objectNode", new TripleNode("x", TripleNodeType.Variable)).Ok());
            Assert.False(Soap.Call("RefreshThumbnail", "entityId", Unknown, "thumbnailUri", "x").Ok());
            Assert.False(Soap.Call("RememberWebPageDetails", "entityId", Unknown, "meta", new DaldaLor.ContextPlatform.ContextProcessorService.WebPageMetadata { Encoding = "utf-8" }).Ok());
        }

        [Fact]
        public void RememberAWebPageAndItsDetails()
        {
            // The URL ends in a new Guid, so the WebUrl triple checked below can only come from
            // this call.
            var url = "http://pages.example/" + Guid.NewGuid();
            var meta = new DaldaLor.ContextPlatform.ContextProcessorService.WebPageMetadata { DisplayName = "Tide tables", BaseURL = "http://pages.example/", Encoding = "utf-8", EncodedHTML = Encoding.UTF8.GetBytes("<html>tides</html>"), ThumbnailArray = Png };
            var r = Soap.Call("RememberWebPage", "webPageUrl", url, "dateCreated", DateTime.Now, "meta", meta);
            Assert.True(r.Ok());
            var id = r.Get<Guid>("entityId");
            var page = Get(id);
            Assert.Equal("Tide tables", page.DisplayName);
            Assert.Equal(Constants.Meanings.WebPage, page.Classification.TrimEnd(' '));
            Assert.Equal("<html>tides</html>", StoredText(page));
            // The page's address is kept as a triple with the WebUrl property.
            Assert.Contains(Triples(id), t => t.Predicate.TextValue.TrimEnd(' ') == Constants.Properties.WebUrl && t.Object.TextValue.TrimEnd(' ') == url);

            meta.DisplayName = "Tide tables, May";
            meta.ThumbnailArray = new byte[] { 1, 2, 3 };
            // RememberWebPageDetails on an existing page replaces its name and writes the new
            // thumbnail bytes, here 1, 2, 3, to the file ThumbnailUri points at.
            Assert.True(Soap.Call("RememberWebPageDetails", "entityId", id, "meta", meta).Ok());
            page = Get(id);
            Assert.Equal("Tide tables, May", page.DisplayName);
            Assert.Equal(meta.ThumbnailArray, File.ReadAllBytes(page.ThumbnailUri.TrimEnd(' ')));
        }

        [Fact]
        public void RememberAndRefreshAThumbnail()
        {
            var id = Remember(NewFile("thumb")).InformationEntityId;
            // RememberThumbnail writes the bytes to a file and returns its path; RefreshThumbnail
            // with that path then makes it the entity's ThumbnailUri.
            var r = Soap.Call("RememberThumbnail", "entityId", id, "array", Png);
            Assert.True(r.Ok());
            var uri = r.Get<string>("thumbnailUri");
            Assert.Equal(Png, File.ReadAllBytes(uri));
            Assert.True(Soap.Call("RefreshThumbnail", "entityId", id, "thumbnailUri", uri).Ok());
            Assert.Equal(uri, Get(id).ThumbnailUri.TrimEnd(' '));
        }

        [Fact]
        public void PublishTopicsAndTasksAndFindThemAgain()
        {
            // Count is read without a name, taking the response's first element. The later check
            // only requires at least three more entities.
            var count = Soap.Call("Count").Get<int>();
            var name = "Harbour " + Guid.NewGuid();
            var topic = Publish(name, Constants.Meanings.Topic);
            var twin = Publish(name, Constants.Meanings.Topic);
            var task = Publish("Call the harbour master", Constants.Meanings.Task);
            Assert.True(Soap.Call("Count").Get<int>() >= count + 3);

            var entity = Get(topic);
            Assert.Equal(name, entity.DisplayName);
            Assert.Equal(Constants.Meanings.Topic, entity.Classification.TrimEnd(' '));
            // Each topic's URI comes from its own id, so same-named topics don't share one.
            Assert.Contains(topic.ToString(), entity.GlobalUri);
            // Publishing the same name twice still makes two entities with different URIs.
            Assert.NotEqual(entity.GlobalUri, Get(twin).GlobalUri);
            Assert.Equal(Constants.Meanings.Task, Get(task).Classification.TrimEnd(' '));
            // GetAll's list is read unnamed, and Contains allows for other entities in the store.
            Assert.Contains(Soap.Call("GetAll").Get<List<InformationEntity>>(), e => e.InformationEntityId == task);

            // The integer identity id leads back to the same entity through GetByIdentityId.
            var identity = Soap.Call("GetIdentityIdById", "entityId", topic).Get<int>("identityId");
            var r = Soap.Call("GetByIdentityId", "identityId", identity);
            Assert.True(r.Ok());
            Assert.Equal(topic, r.Get<InformationEntity>("entity").InformationEntityId);
        }

        [Fact]
        public void RenameAndTreatAsAreRememberedWithTheirActions()
        {
            var id = Publish("Draft", Constants.Meanings.Topic);
            Assert.True(Soap.Call("Rename", "entityId", id, "displayName", "Final").Ok());
            Assert.Equal("Final", Get(id).DisplayName);
            // Renaming to the same name a second time succeeds, but Assert.Single requires exactly
            // one Rename action in the history.
            Assert.True(Soap.Call("Rename", "entityId", id, "displayName", "Final").Ok());
            Assert.Single(ActionTypes(id), Constants.Actions.Rename);

            Assert.True(Soap.Call("TreatAs", "entityId", id, "meaning", Constants.Meanings.Task).Ok());
            Assert.Equal(Constants.Meanings.Task, Get(id).Classification.TrimEnd(' '));
            // After TreatAs the classification is Task, yet a meaning triple still holds Topic, so
            // the earlier meaning remains among the triples.
            Assert.Contains(Triples(id), t => t.Predicate.TextValue.TrimEnd(' ') == Constants.Meaning && t.Object.TextValue.TrimEnd(' ') == Constants.Meanings.Topic);
            Assert.Contains(Constants.Actions.TreatAs, ActionTypes(id));
        }

        [Fact]
        public void PublishUpdateAndForgetATriple()
        {
            var id = Publish("Triples", Constants.Meanings.Topic);
            var r = Soap.Call("PublishTriple", "entityId", id, "predicateNode", new TripleNode(Constants.Meanings.Comment, TripleNodeType.Uri), "objectNode", new TripleNode("first", TripleNodeType.Variable));
            Assert.True(r.Ok());
            var tripleId = r.Get<Guid>("tripleId");
            var triple = Triples(id).Single(t => t.InternalStorageTripleId == tripleId);
            Assert.Equal("first", triple.Object.TextValue.TrimEnd(' '));
            Assert.Contains(Constants.Actions.Comment, ActionTypes(id));
            r = Soap.Call("PublishTriple", "entityId", id, "predicateNode", new TripleNode("http://ex/p", TripleNodeType.Uri), "objectNode", new TripleNode("x", TripleNodeType.Variable));
            Assert.Contains(Soap.Call("GetActions", "entityId", id).Get<List<StorageAction>>("actions"), a => a.ActionType.TrimEnd(' ') == Constants.Actions.AddTriple && a.TripleId == r.Get<Guid>("tripleId"));

            // Only the object node is changed. The triple's InternalStorageTripleId ties the
            // update and the later ForgetTriple to the same stored triple.
            triple.Object = new TripleNode("second", TripleNodeType.Variable);
            Assert.True(Soap.Call("UpdateTriple", "triple", triple).Ok());
            Assert.Equal("second", Triples(id).Single(t => t.InternalStorageTripleId == tripleId).Object.TextValue.TrimEnd(' '));

            Assert.True(Soap.Call("ForgetTriple", "storageTriple", triple).Ok());
            Assert.DoesNotContain(Triples(id), t => t.InternalStorageTripleId == tripleId);
        }

        [Fact]
        public void ToggleStarStickerOnThenOff()
        {
            var id = Publish("Starred", Constants.Meanings.Topic);
            // Counts star sticker triples on the entity, so each toggle should move the count
            // between one and zero.
            Func<int> stars = () => Triples(id).Count(t => t.Predicate.TextValue.TrimEnd(' ') == Constants.Sticker && t.Object.TextValue.TrimEnd(' ') == Constants.Stickers.Star);
            Assert.True(Soap.Call("ToggleStarSticker", "entityId", id).Ok());
            Assert.Equal(1, stars());
            Assert.True(Soap.Call("ToggleStarSticker", "entityId", id).Ok());
            Assert.Equal(0, stars());
            // Both the add and the remove are recorded as actions.
            var actions = ActionTypes(id);
            Assert.Contains(Constants.Actions.Stickers.AddStar, actions);
            Assert.Contains(Constants.Actions.Stickers.RemoveStar, actions);
        }

        [Fact]
        public void LinkTwoEntitiesUnderALabel()
        {
            var a = Publish("Ship", Constants.Meanings.Topic);
            var b = Publish("Crew", Constants.Meanings.Topic);
            // A label is created by display name and must get a non-empty id before the link uses
            // it.
            var r = Soap.Call("RememberLinkLabel", "labelDisplayName", "works on");
            Assert.True(r.Ok());
            var label = r.Get<Guid>("linkLabelId");
            Assert.NotEqual(Guid.Empty, label);
            Assert.True(Soap.Call("Link", "entity1Id", a, "entity2Id", b, "description", "crew of", "score", 0.5, "linkLabelId", label).Ok());

            // The link counts once for each end, and Related from b finds a as its only related
            // entity.
            Assert.Equal(1.0, Soap.Call("LinkedCount", "entityId", a).Get<double>("count"));
            Assert.Equal(1.0, Soap.Call("LinkedCount", "entityId", b).Get<double>("count"));
            r = Soap.Call("Related", "entityId", b);
            Assert.True(r.Ok());
            Assert.Equal(a, r.Get<List<InformationEntity>>("relatedEntities").Single().InformationEntityId);
            Assert.Contains(Constants.Actions.Link, ActionTypes(a));
        }

        [Fact]
        public void ActionsAreRecordedOnceWhereTheyMustBe()
        {
            var id = Publish("Acts", Constants.Meanings.Topic);
            // Publishing a topic records exactly one create action.
            Assert.Single(ActionTypes(id), Constants.Actions.Topics.Create);
            // A second create action for the same topic is not stored again.
            Assert.True(Soap.Call("RecordCreateAction", "entityId", id).Ok());
            Assert.Single(ActionTypes(id), Constants.Actions.Topics.Create);

            var r = Soap.Call("RememberEntityOpenedAction", "entityId", id);
            Assert.True(r.Ok());
            var opened = r.Get<StorageAction>("action");
            Assert.Equal(Constants.Actions.Open, opened.ActionType.TrimEnd(' '));
            Assert.Equal(id, opened.ItemId);
            // Opening twice records two open actions, unlike the create action above, which is not
            // repeated.
            Soap.Call("RememberEntityOpenedAction", "entityId", id);
            Assert.Equal(2, ActionTypes(id).Count(a => a == Constants.Actions.Open));
        }

        [Fact]
        public void ForgetAllClearsTheStore()
        {
            // A file, a topic and a view are stored first, so ForgetAll has each kind to clear.
            var file = Remember(NewFile("to forget"));
            var topic = Publish("To forget", Constants.Meanings.Topic);
            Soap.Call("RememberLatestView", "area", CanvasJobsTests.Rect(0, 0, 10, 10), "displayName", "v", "thumbnailUri", "", "userCreated", true, "zoomFactor", 1.0, "offsetX", 0.0, "offsetY", 0.0);
            // ForgetAll empties the whole store, including other tests' data; the assembly's
            // one-at-a-time run keeps it from clearing data another test is still using.
            Assert.True(Soap.Call("ForgetAll").Ok());
            Assert.False(Soap.Call("Get", "entityId", file.InformationEntityId).Ok());
            Assert.False(Soap.Call("Get", "entityId", topic).Ok());
            // No views yet.
            Assert.False(Soap.Call("GetLatestView").Ok());
        }
    }
}
