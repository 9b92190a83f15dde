/*
 * Exercises the context storage through its LINQ to SQL data context against a live database. It
 * covers identity assignment and optimistic concurrency on items, case-insensitive matching of
 * stored file paths, and the geometric position procedures. It also covers full-text and
 * similarity search over files written to a temp folder, and loading a script in batches through
 * the setup wizard's script task. Tests key their rows by fresh GUIDs so that they do not collide
 * with other data in the store.
 */
using System;
using System.Configuration;
using System.Data.Linq;
using System.IO;
using System.Linq;
using DaldaLor.ContextPlatform.ContextProcessorService;
using Xunit;

namespace SqlServerStandIn.Tests
{
    // Needs the store started and loaded as the README says (./service start).
    public class StorageTests
    {
        /// <summary>
        /// Builds an unsaved Item with a fresh ItemId. IdentityId stays unset until SubmitChanges,
        /// when the database assigns it and LINQ to SQL writes it back into this object.
        /// </summary>
        static Item NewItem(string name)
        {
            return new Item { ItemId = Guid.NewGuid(), LocalUri = "http://personas.example/user/Entities/" + name, DisplayName = name, Classification = "Topic", DateCreated = DateTime.Now };
        }

        [Fact]
        public void ItemGetsItsIdentityAndAStaleUpdateIsRefused()
        {
            var item = NewItem("Plans");
            var db = new ContextStorageDataContext();
            db.Items.InsertOnSubmit(item);
            db.SubmitChanges();
            // A positive value proves that the store-generated identity was read back into the
            // object after the insert.
            Assert.True(item.IdentityId > 0);

            // Two separate contexts load the same row, so each one tracks its own original values.
            // The context that submits second is checked against a row that has already changed.
            var staleDb = new ContextStorageDataContext();
            var stale = staleDb.Items.Single(i => i.ItemId == item.ItemId);
            var currentDb = new ContextStorageDataContext();
            var current = currentDb.Items.Single(i => i.ItemId == item.ItemId);
            current.DisplayName = "Renamed";
            currentDb.SubmitChanges();
            // An update must leave the identity unchanged.
            Assert.Equal(item.IdentityId, current.IdentityId);
            stale.DisplayName = "Late";
            // The stale context still holds the old DisplayName as its original value, so its
            // update finds the row changed and LINQ to SQL raises ChangeConflictException instead
            // of overwriting.
            Assert.Throws<ChangeConflictException>(() => staleDb.SubmitChanges());

            // A fresh context reads straight from the database, showing that the refused late
            // write left no trace.
            Assert.Equal("Renamed", new ContextStorageDataContext().Items.Single(i => i.ItemId == item.ItemId).DisplayName);
            currentDb.Items.DeleteOnSubmit(current);
            currentDb.SubmitChanges();
            // Counting through a new context confirms that the row is really gone and not just
            // detached.
            Assert.Equal(0, new ContextStorageDataContext().Items.Count(i => i.ItemId == item.ItemId));
        }

        [Fact]
        public void StoredFilePathsMatchWhateverTheirCase()
        {
            var db = new ContextStorageDataContext();
            // The UNC path embeds a fresh GUID so that only this row can match the lowered query
            // below.
            var file = new FileTriple { stream_id = Guid.NewGuid(), LocalUri = "lu", DisplayName = "Report.txt", UncPath = @"\\Host\ContextStorage\" + Guid.NewGuid() + @"\Report.txt" };
            db.FileTriples.InsertOnSubmit(file);
            db.SubmitChanges();
            // Querying with the all-lowercase path must still return exactly one row, so the
            // comparison on UncPath ignores case.
            Assert.Single(new ContextStorageDataContext().FileTriples.Where(f => f.UncPath == file.UncPath.ToLower()).ToList());
            db.FileTriples.DeleteOnSubmit(file);
            db.SubmitChanges();
        }

        [Fact]
        public void PositionsAreKeptAndReadBackThroughTheProcedures()
        {
            var db = new ContextStorageDataContext();
            var itemId = Guid.NewGuid();
            // The procedure is expected to return 0 when it stores the first position of a new
            // item.
            Assert.Equal(0, db.RememberItemGeometricalPosition(itemId, "POLYGON ((0 0, 10 0, 10 5, 0 5, 0 0))", new DateTime(2026, 1, 1)));
            // A second polygon, dated a day later, lies 20 units to the right, so the
            // latest-position and earlier-position queries can tell the two apart.
            db.RememberItemGeometricalPosition(itemId, "POLYGON ((20 0, 30 0, 30 5, 20 5, 20 0))", new DateTime(2026, 1, 2));

            Assert.Equal(2, db.GetItemGeometricalPositions(itemId).Count());
            // The latest entry is the second polygon. The text comes back without a space after
            // POLYGON, unlike the input.
            Assert.StartsWith("POLYGON((20 0", db.GetLatestPosition(itemId).Single().Column1);
            // A cutoff half a day after the first timestamp falls before the second one, so it
            // selects the first polygon.
            Assert.StartsWith("POLYGON((0 0", db.GetLatestPositionBeforeDate(itemId, new DateTime(2026, 1, 1, 12, 0, 0)).Single().Column1);
            // This is the centre of the latest rectangle, which spans 20 to 30 by 0 to 5: X =
            // (20+30)/2 = 25 and Y = (0+5)/2 = 2.5.
            var centre = db.GetLatestPointPosition(itemId).Single();
            Assert.Equal(25, centre.X);
            Assert.Equal(2.5, centre.Y);
            // The small square from 24 to 26 by 1 to 2 lies inside the latest polygon, so the item
            // is reported.
            Assert.Contains(db.GetIntersectedEntities("POLYGON ((24 1, 26 1, 26 2, 24 2, 24 1))"), r => r.TempItemId == itemId);
            // This square lies only inside the earlier polygon, so only the latest position counts
            // for intersection.
            Assert.DoesNotContain(db.GetIntersectedEntities("POLYGON ((1 1, 2 1, 2 2, 1 2, 1 1))"), r => r.TempItemId == itemId);
            // An unknown id yields an empty result, not an error.
            Assert.Empty(db.GetPositionById(Guid.NewGuid()));
        }

        [Fact]
        public void FullTextAndSimilarityReadTheStoredFiles()
        {
            // Files go under a unique temp folder, and results are later filtered to that folder
            // so that other indexed files in the store are ignored.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var words = new[] { "cheese is made from milk by cheese makers", "milk comes from cows", "a ship sails on the sea" };
            var db = new ContextStorageDataContext();
            var files = words.Select((text, n) =>
            {
                var path = Path.Combine(folder, n + ".txt");
                File.WriteAllText(path, text);
                return new FileTriple { stream_id = Guid.NewGuid(), LocalUri = "lu" + n, DisplayName = n + ".txt", UncPath = path };
            }).ToList();
            db.FileTriples.InsertAllOnSubmit(files);
            db.SubmitChanges();
            try
            {
                // Takes the top 10 hits, keeps only paths in this folder and sorts them, so the
                // assertions do not depend on rank order.
                Func<string, string[]> search = q => db.GetTopResultsForFreeTextQuery(10, q).Select(r => r.Column1).Where(p => p.StartsWith(folder)).OrderBy(p => p).ToArray();
                Assert.Equal(new[] { files[0].UncPath, files[1].UncPath }, search("FORMSOF(INFLECTIONAL, \"milk\")"));
                // The prefix term chees* excludes file 0, which contains cheese, leaving only file
                // 1.
                Assert.Equal(new[] { files[1].UncPath }, search("FORMSOF(INFLECTIONAL, \"milk\") AND NOT \"chees*\""));
                // cow matches cows in file 1 by inflection, and the exact phrase matches file 2.
                Assert.Equal(new[] { files[1].UncPath, files[2].UncPath }, search("FORMSOF(INFLECTIONAL, \"cow\") OR \"sails on the sea\""));

                // Compared with file 0, only file 1 shares a word (milk), so it is the single
                // similar file in this folder.
                var similar = db.GetTopSimilarFiles(files[0].UncPath, 10).Where(r => r.FileNamespacePath.StartsWith(folder)).ToList();
                Assert.Equal(files[1].UncPath, similar.Single().FileNamespacePath);
                // A partial match scores strictly between 0 and 1.
                Assert.True(similar[0].Score > 0 && similar[0].Score < 1);
            }
            finally
            {
                // Runs even when an assertion fails. The rows are deleted first, then the folder
                // with its files.
                db.FileTriples.DeleteAllOnSubmit(files);
                db.SubmitChanges();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WizardLoadsAScriptInBatchesIntoTheStore()
        {
            // A unique table name keeps the probe from clashing with existing tables or earlier
            // runs.
            string table = "SetupProbe" + Guid.NewGuid().ToString("N");
            // GO separators in both upper and lower case check that the batch splitter ignores
            // case. The trailing separator leaves an empty final batch.
            string script = "CREATE TABLE [dbo].[" + table + "] ([Id] int NOT NULL, [Name] varchar(50))\nGO\nINSERT INTO [dbo].[" + table + "] ([Id], [Name]) VALUES (1, N'first')\nINSERT INTO [dbo].[" + table + "] ([Id], [Name]) VALUES (2, N'second')\ngo\n";
            string connection = ConfigurationManager.ConnectionStrings["DefaultStoreConnectionString"].ConnectionString;
            // ExecScript reports success as true.
            Assert.True(nTasks.SqlScriptTask.ExecScript(connection, script));
            try
            {
                var db = new ContextStorageDataContext();
                // Both rows read back in Id order, showing that the insert batch ran after the
                // create batch.
                Assert.Equal(new[] { "first", "second" }, db.ExecuteQuery<string>("SELECT [Name] FROM [dbo].[" + table + "] ORDER BY [Id]").ToArray());
            }
            finally
            {
                // Drops the probe table even when the read fails.
                nTasks.SqlScriptTask.ExecScript(connection, "DROP TABLE [dbo].[" + table + "]");
            }
        }
    }
}
