/*
 * Drives the service's canvas web methods through Soap.Call and checks their answers. It places
 * entities at rectangles with timestamps, then asks which sit in an area now or before a date. It
 * also walks saved views, reads minimap items, and runs text search, similarity and keyphrase
 * queries. Each canvas test takes its own far-off origin from Origin, so rectangles from other
 * tests or runs rarely fall into its areas. Entities and files come from the StorageJobsTests
 * helpers Publish, Remember, NewFile and Unknown, and results depend on what the running store
 * already holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes;
using DaldaLor.ContextPlatform.Ontology;
using Xunit;
using static Service.Tests.StorageJobsTests;

namespace Service.Tests
{
    // Positions, views, minimap, search and similarity, by SOAP to the running service.
    public class CanvasJobsTests
    {
        /// <summary>
        /// Shared by every call to Origin, which locks on it because Random is not thread-safe.
        /// Origin draws a whole number from 1 to 999999 and multiplies it by 1000, so 42 gives
        /// 42000. Two different draws are therefore at least 1000 units apart, more than the span
        /// from o - 5 to o + 210 that these tests place things across.
        /// </summary>
        static readonly Random Random = new Random();

        /// <summary>A canvas spot of this test's own, far from every other test's.</summary>
        static double Origin() { lock (Random) return Random.Next(1, 1000000) * 1000.0; }

        /// <summary>
        /// Builds an axis-aligned rectangle from two opposite corners: A11 is (x1,y1), A12 is
        /// (x2,y1), A22 is (x2,y2) and A21 is (x1,y2), so Rect(0, 0, 10, 10) runs around the
        /// square. Zoom defaults to 1; the test using 0.5 shows the service filtering results by
        /// this level.
        /// </summary>
        internal static StorageRectangle Rect(double x1, double y1, double x2, double y2, double zoom = 1)
        {
            return new StorageRectangle { A11 = new StoragePoint { X = x1, Y = y1 }, A12 = new StoragePoint { X = x2, Y = y1 }, A22 = new StoragePoint { X = x2, Y = y2 }, A21 = new StoragePoint { X = x1, Y = y2 }, ZoomLevel = zoom };
        }

        /// <summary>
        /// Records one position for an entity at the given time. Calling it again for the same
        /// entity adds to its history rather than replacing it, as GetPositions returning two
        /// rectangles for c shows.
        /// </summary>
        static void Place(Guid id, StorageRectangle where, DateTime when)
        {
            Soap.Call("RememberPosition", "entityId", id, "polygon", where, "dateCreated", when);
        }

        /// <summary>
        /// Deserializes the named list of entities from a response and keeps only their ids, in the
        /// order the service sent them.
        /// </summary>
        static List<Guid> Ids(System.Xml.Linq.XElement r, string name)
        {
            return r.Get<List<InformationEntity>>(name).Select(e => e.InformationEntityId).ToList();
        }

        /// <summary>
        /// Saves a view with fixed zoom and offsets and an empty thumbnail URI, then reads back the
        /// latest view and returns it. This relies on no other call saving a view in between, which
        /// holds because the assembly's tests run one at a time.
        /// </summary>
        static WorkspaceViewItem RememberView(StorageRectangle area, string name)
        {
            Soap.Call("RememberLatestView", "area", area, "displayName", name, "thumbnailUri", "", "userCreated", true, "zoomFactor", 1.0, "offsetX", 0.0, "offsetY", 0.0);
            var r = Soap.Call("GetLatestView");
            Assert.True(r.Ok());
            return r.Get<WorkspaceViewItem>("view");
        }

        /// <summary>
        /// Places A and B an hour ago and C beside them, then moves C out of the area now. Queries
        /// for the present see only A and B, while queries before the cutoff still find C at o +
        /// 40.
        /// </summary>
        [Fact]
        public void PlaceThreeMoveOneAndAskWhatIsWhereNowAndBefore()
        {
            double o = Origin();
            // placed is one hour ago and before is half an hour ago. The move of C, stamped
            // DateTime.Now, therefore falls after before, and only the first three placements
            // count for the before-date queries.
            DateTime placed = DateTime.Now.AddHours(-1), before = placed.AddMinutes(30);
            var a = Publish("A", Constants.Meanings.Topic);
            var b = Publish("B", Constants.Meanings.Topic);
            var c = Publish("C", Constants.Meanings.Task);
            Place(a, Rect(o, 0, o + 10, 10), placed);
            Place(b, Rect(o + 20, 0, o + 30, 10), placed);
            Place(c, Rect(o + 40, 0, o + 50, 10), placed);
            Place(c, Rect(o + 200, 0, o + 210, 10), DateTime.Now);
            // The area spans x from o - 5 to o + 55 and y from -5 to 15, so it covers the first
            // three rectangles but not C's new one at o + 200.
            var area = Rect(o - 5, -5, o + 55, 15);

            var r = Soap.Call("GetIntersectedEntities", "position", area);
            Assert.True(r.Ok());
            // OrderBy with i == b sorts false before true, putting a first and b second whatever
            // order the service answers in, so the comparison with { a, b } is stable.
            Assert.Equal(new[] { a, b }, r.Get<List<Guid>>("entitiesIds").OrderBy(i => i == b));
            r = Soap.Call("GetIntersectedEntitiesBeforeDate", "position", area, "beforeDate", before);
            Assert.True(r.Ok());
            // Intersect limits the count to this test's three ids, so only their presence is
            // checked.
            Assert.Equal(3, r.Get<List<Guid>>("entitiesIds").Intersect(new[] { a, b, c }).Count());

            // The viewport calls return whole entities, which Ids reduces to ids; the same
            // ordering trick keeps a before b.
            Assert.Equal(new[] { a, b }, Ids(Soap.Call("GetEntitiesWithinTemporaryViewport", "viewport", area), "entities").OrderBy(i => i == b));
            // Before the move, all three placed entities fall inside the viewport, so exactly
            // three come back.
            Assert.Equal(3, Ids(Soap.Call("GetEntitiesWithinTemporaryViewportBeforeDate", "viewport", area, "dateBefore", before), "entities").Count);
            // Zoomed out, only topics are shown.
            Assert.Equal(2, Ids(Soap.Call("GetEntitiesWithinTemporaryViewportBeforeDate", "viewport", Rect(o - 5, -5, o + 55, 15, 0.5), "dateBefore", before), "entities").Count);

            r = Soap.Call("GetPositions", "entityId", c);
            Assert.True(r.Ok());
            // C has two recorded positions: the first at o + 40 and the move to o + 200.
            Assert.Equal(2, r.Get<List<StorageRectangle>>("points").Count);
            r = Soap.Call("GetLatestPosition", "entityId", c);
            Assert.True(r.Ok());
            Assert.Equal(o + 200, r.Get<StorageRectangle>("position").A11.X);
            // Asked for the position before the cutoff, the service is expected to return C's
            // first rectangle, whose left edge is o + 40.
            r = Soap.Call("GetLatestPositionBeforeDate", "entityId", c, "beforeDate", before);
            Assert.True(r.Ok());
            Assert.Equal(o + 40, r.Get<StorageRectangle>("position").A11.X);
            // The second Place for C is expected to log a move action. Action types are trimmed of
            // trailing spaces before comparing, as throughout these tests.
            Assert.Contains(Soap.Call("GetActions", "entityId", c).Get<List<StorageAction>>("actions"), x => x.ActionType.TrimEnd(' ') == Constants.Actions.Move);

            var view = RememberView(area, "Where " + o);
            // Asking by the saved view's id with the current time should answer like the
            // present-time viewport query over the same area.
            r = Soap.Call("GetEntitiesWithinViewportById", "workspaceViewId", view.ViewId, "dateBefore", DateTime.Now);
            Assert.True(r.Ok());
            Assert.Equal(new[] { a, b }, Ids(r, "entities").OrderBy(i => i == b));
        }

        [Fact]
        public void AnEmptyPolygonOrAnUnplacedEntityFindsNothing()
        {
            // A WKT polygon with no points is refused by both intersection queries, and each
            // lookup by the never-published Unknown id reports failure.
            var empty = new StorageRectangle { UseWKT = true, WKT = "POLYGON EMPTY" };
            Assert.False(Soap.Call("GetIntersectedEntities", "position", empty).Ok());
            Assert.False(Soap.Call("GetIntersectedEntitiesBeforeDate", "position", empty, "beforeDate", DateTime.Now).Ok());
            Assert.False(Soap.Call("GetLatestPosition", "entityId", Unknown).Ok());
            Assert.False(Soap.Call("GetPositions", "entityId", Unknown).Ok());
            Assert.False(Soap.Call("GetMinimapItem", "entityId", Unknown).Ok());
            Assert.False(Soap.Call("GetView", "workspaceViewId", Unknown).Ok());
            Assert.False(Soap.Call("GetViewBeforeView", "workspaceViewBeforeId", Unknown).Ok());
        }

        [Fact]
        public void RememberViewsWalkBackAndForthListAndRenameOne()
        {
            double o = Origin();
            var lighthouse = "Lighthouse " + o;
            // The topic sits from o + 1 to o + 3, inside the first view's area and outside the
            // other two. It is placed a minute back so that it precedes the views.
            Place(Publish(lighthouse, Constants.Meanings.Topic), Rect(o + 1, 1, o + 3, 3), DateTime.Now.AddMinutes(-1));
            var first = RememberView(Rect(o, 0, o + 10, 10), "first");
            var second = RememberView(Rect(o + 100, 0, o + 110, 10), "second");
            var third = RememberView(Rect(o + 200, 0, o + 210, 10), "third");
            // The second and third views keep the names they were saved with, unlike the first,
            // which holds the topic.
            Assert.Equal(new[] { "second", "third" }, new[] { second.DisplayName, third.DisplayName });
            // The returned view carries its area back as WKT, here with its first corner at o +
            // 200.
            Assert.Equal(o + 200, third.WKT.A11.X);
            // The view holding a topic is named after it.
            Assert.Equal(lighthouse, Soap.Call("GetView", "workspaceViewId", first.ViewId).Get<WorkspaceViewItem>("view").DisplayName.TrimEnd(' '));

            // Views are walked in the order they were saved: the view before third is second, and
            // the view after first is second.
            var r = Soap.Call("GetViewBeforeView", "workspaceViewBeforeId", third.ViewId);
            Assert.True(r.Ok());
            Assert.Equal(second.ViewId, r.Get<WorkspaceViewItem>("view").ViewId);
            r = Soap.Call("GetViewAfterView", "workspaceViewAfterId", first.ViewId);
            Assert.True(r.Ok());
            Assert.Equal(second.ViewId, r.Get<WorkspaceViewItem>("view").ViewId);

            // Pinning the first view and renaming it should bring it to the front of GetTopViews,
            // even though it is the oldest of the three.
            Assert.True(Soap.Call("UpdateView", "workspaceViewId", first.ViewId, "userPinned", true, "dateUpdated", DateTime.Now, "newDisplayName", "Harbour view").Ok());
            r = Soap.Call("GetView", "workspaceViewId", first.ViewId);
            Assert.True(r.Ok());
            Assert.Equal("Harbour view", r.Get<WorkspaceViewItem>("view").DisplayName.TrimEnd(' '));
            r = Soap.Call("GetTopViews", "quantity", 3);
            Assert.True(r.Ok());
            Assert.Equal(first.ViewId, r.Get<List<WorkspaceViewItem>>("views").First().ViewId);
        }

        [Fact]
        public void TheMinimapListsPlacedEntities()
        {
            double o = Origin();
            var id = Publish("Mapped", Constants.Meanings.Topic);
            Place(id, Rect(o, 0, o + 4, 2), DateTime.Now);
            var r = Soap.Call("GetMinimapItem", "entityId", id);
            Assert.True(r.Ok());
            var item = r.Get<MinimapItem>("minimapItem");
            // The rectangle from (o, 0) to (o + 4, 2) should come back as the minimap item's x1,
            // y1, x2 and y2, in that order.
            Assert.Equal(new[] { o, 0, o + 4, 2 }, new[] { item.x1, item.y1, item.x2, item.y2 });
            // The minimap item carries the same integer identity that GetIdentityIdById reports
            // for the entity.
            Assert.Equal(Soap.Call("GetIdentityIdById", "entityId", id).Get<int>("identityId"), item.IdentityId);
            // Both list calls are read without a name, so Soap.Get takes the response's first
            // child. The lists may hold other tests' items, hence Contains.
            Assert.Contains(Soap.Call("GetAllMinimapItems").Get<List<MinimapItem>>(), m => m.EntityId == id && m.x1 == o);
            Assert.Contains(Soap.Call("GetAllAvailableMinimapItems").Get<List<MinimapItem>>(), m => m.EntityId == id && m.Classification == Constants.Meanings.Topic);
        }

        [Fact]
        public void SearchFindsAWordInAFilesTextAndInAnEntitysName()
        {
            // Builds a word found nowhere else: "zq" plus the first eight hex digits of a new
            // Guid, with 0 turned to x and 1 to y. For example, 3a0f1b2c gives zq3axfyb2c.
            var word = "zq" + Guid.NewGuid().ToString("N").Substring(0, 8).Replace('0', 'x').Replace('1', 'y');
            var file = Remember(NewFile("the tide tables of " + word + " harbour")).InformationEntityId;
            // The word appears inside the file's text and at the start of the topic's name, so the
            // two Search calls below differ only in whether names count.
            var topic = Publish(word + " notes", Constants.Meanings.Topic);

            var r = Soap.Call("Search", "textQuery", word, "maxResults", 10, "includeFileNames", true);
            Assert.True(r.Ok());
            // Both sides are sorted by id, since no ranking between the two hits is asserted.
            Assert.Equal(new[] { file, topic }.OrderBy(i => i), Ids(r, "results").OrderBy(i => i));
            // Without file names, only the file, matched by its text, is found.
            Assert.Equal(new[] { file }, Ids(Soap.Call("Search", "textQuery", word, "maxResults", 10, "includeFileNames", false), "results"));
            // Search2's result list is read unnamed, taking the response's first child element.
            Assert.Equal(new[] { file, topic }.OrderBy(i => i), Soap.Call("Search2", "textQuery", word, "maxResults", 10, "includeDisplayNames", true).Get<List<InformationEntity>>().Select(e => e.InformationEntityId).OrderBy(i => i));
            // An empty query finds nothing.
            r = Soap.Call("Search", "textQuery", "", "maxResults", 10, "includeFileNames", true);
            // Get returns null when the results element is absent, so null is treated as an empty
            // list.
            Assert.Empty(r.Get<List<InformationEntity>>("results") ?? new List<InformationEntity>());
        }

        [Fact]
        public void SimilarRanksFirstTheFileThatSharesMostWords()
        {
            // Ten unique words. a shares w[0] to w[3] with b, four words, but only w[0] with c, so
            // b is expected to rank first and c should still appear.
            var w = Enumerable.Range(0, 10).Select(i => "sim" + Guid.NewGuid().ToString("N").Substring(0, 6).Replace('0', 'x').Replace('1', 'y')).ToArray();
            // a is kept as a whole entity because Similar takes the entity, while SimilarCount
            // below takes only its id.
            var a = Remember(NewFile(string.Join(" ", w[0], w[1], w[2], w[3], w[4])));
            var b = Remember(NewFile(string.Join(" ", w[0], w[1], w[2], w[3], w[5]))).InformationEntityId;
            var c = Remember(NewFile(string.Join(" ", w[0], w[6], w[7], w[8], w[9]))).InformationEntityId;

            var r = Soap.Call("Similar", "entity", a, "maxResults", 20);
            Assert.True(r.Ok());
            var similar = r.Get<List<SimilarResultSet>>("results");
            Assert.Equal(b, similar[0].Entity.InformationEntityId);
            Assert.Contains(similar, s => s.Entity.InformationEntityId == c);
            r = Soap.Call("SimilarCount", "entityId", a.InformationEntityId);
            Assert.True(r.Ok());
            // At least b and c count as similar to a, so the count must be two or more.
            Assert.True(r.Get<double>("count") >= 2);
        }

        [Fact]
        public void KeyphrasesOfAFileAreItsMostFrequentWords()
        {
            // The text holds anchor three times, rope twice and sail once. Asking for two
            // keyphrases should therefore give anchor and then rope, most frequent first.
            var id = Remember(NewFile("anchor rope anchor sail anchor rope")).InformationEntityId;
            var r = Soap.Call("GetKeyphrases", "entityId", id, "count", 2);
            Assert.True(r.Ok());
            Assert.Equal(new[] { "anchor", "rope" }, r.Get<List<DaldaLor.ContextPlatform.ContextProcessorService.Keyphrase>>("keyphrases").Select(k => k.Phrase.TrimEnd(' ')));
            Assert.False(Soap.Call("GetKeyphrases", "entityId", Unknown, "count", 2).Ok());
        }
    }
}
