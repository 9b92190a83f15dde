/*
 * Checks the client-side model types of the context service: rectangle geometry built from four
 * corners, the XML that data contract serialization gives request bodies and triple nodes, and
 * turning comment triples into ordered comments. Serialization checks write an object with
 * DataContractSerializer and then search the resulting XML by local name, so element prefixes do
 * not affect the asserts.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml.Linq;
using DaldaLor.ContextPlatform.ContextProcessorService;
using DaldaLor.ContextPlatform.Ontology;
using Xunit;

public class ClientTests
{
    const string ServiceNamespace = "http://contextprocessor.example/services/contextprocessorservice/v1.0";

    /// <summary>
    /// Serializes value as its declared type T into memory and parses the UTF-8 bytes back as XML,
    /// so a test can inspect element names, namespaces and text.
    /// </summary>
    static XElement Write<T>(T value)
    {
        var stream = new MemoryStream();
        new DataContractSerializer(typeof(T)).WriteObject(stream, value);
        return XElement.Parse(System.Text.Encoding.UTF8.GetString(stream.ToArray()));
    }

    [Fact]
    public void SetupMakesAValidPolygonAndKeepsTheCorners()
    {
        var rect = new StorageRectangle();
        // The asserts read the first corner as A11, the third as A21 and the fourth as A22, so
        // (0,0), (10,0), (0,5), (10,5) is a 10 by 5 rectangle with A22 at (10,5) and A21 at (0,5).
        rect.Setup(new Point(0, 0), new Point(10, 0), new Point(0, 5), new Point(10, 5));
        Assert.True(rect.UseWKT);
        Assert.StartsWith("POLYGON", rect.WKT);
        Assert.Equal(new Rect(0, 0, 10, 5), rect.ToRect());
        Assert.Equal(new[] { 10d, 5d, 0d, 5d }, new[] { rect.A22.X, rect.A22.Y, rect.A21.X, rect.A21.Y });
        Assert.True(rect.IsValid());
        var far = new StorageRectangle();
        // A corner far from the origin must read back from A11 exactly as 1234567.891.
        far.Setup(new Point(1234567.891, 0), new Point(1234577.891, 0), new Point(1234567.891, 5), new Point(1234577.891, 5));
        Assert.Equal(1234567.891, far.A11.X);
        Assert.True(rect.Contains(new StoragePoint() { X = 3, Y = 4 }));
        Assert.False(rect.Contains(new StoragePoint() { X = 11, Y = 4 }));

        var other = new StorageRectangle();
        // (8,4) to (20,9) overlaps rect only in the strip from x 8 to 10 and y 4 to 5, so the two
        // intersect but rect does not contain it.
        other.Setup(new Point(8, 4), new Point(20, 4), new Point(8, 9), new Point(20, 9));
        Assert.True(rect.Intersects(other));
        Assert.False(rect.Contains(other));

        // A NaN in any coordinate of one corner must make the rectangle invalid.
        other.A11 = new StoragePoint() { X = double.NaN, Y = 0 };
        Assert.False(other.IsValid());
    }

    [Fact]
    public void RectanglesAndTriplesTravelInTheServiceNamespaceWithTheServiceNodeTypes()
    {
        // Only A11 is set; the test finds the A11 element anywhere in the body and expects it in
        // the service namespace with X written as 1.
        var body = new GetIntersectedEntitiesRequestBody(new StorageRectangle() { A11 = new StoragePoint() { X = 1, Y = 2 } });
        var xml = Write(body);
        var a11 = xml.Descendants().Single(e => e.Name.LocalName == "A11");
        Assert.Equal(ServiceNamespace, a11.Name.NamespaceName);
        Assert.Equal("1", a11.Elements().First(e => e.Name.LocalName == "X").Value);

        // The enum is written by its contract names, not its member names: Entity goes out as Uri
        // and TextLiteral as Variable.
        var node = Write(new TripleNode() { NodeType = TripleNodeType.Entity, TextValue = "x" });
        Assert.Equal("Uri", node.Elements().Single(e => e.Name.LocalName == "NodeType").Value);
        node = Write(new TripleNode() { NodeType = TripleNodeType.TextLiteral, TextValue = "true" });
        Assert.Equal("Variable", node.Elements().Single(e => e.Name.LocalName == "NodeType").Value);
    }

    [Fact]
    public void CommentsAreTheCommentTriplesOldestFirst()
    {
        var entityId = Guid.NewGuid();
        // Predicates carry trailing spaces and dates differ only by day, so the comment predicate
        // must still match when padded, and the order comes from DateCreated, not from array
        // order.
        Func<string, string, int, StorageTriple> triple = (predicate, text, day) => new StorageTriple()
        {
            InternalStorageTripleId = Guid.NewGuid(),
            Predicate = new TripleNode() { TextValue = predicate + "  " },
            Object = new TripleNode() { NodeType = TripleNodeType.Variable, TextValue = text },
            DateCreated = new DateTime(2020, 1, day)
        };
        var triples = new[] { triple(Constants.Meanings.Comment, "second", 2), triple(Constants.Means, "not a comment", 1), triple(Constants.Meanings.Comment, "first ", 1) };

        // Expected: the Means triple is dropped, the day 1 comment comes before day 2 with "first
        // " trimmed, and comments[0] keeps the id of triples[2].
        var comments = CommentHelper.ToComments(entityId, triples);

        Assert.Equal(new[] { "first", "second" }, comments.Select(c => c.Text));
        Assert.All(comments, c => Assert.Equal(entityId, c.InformationEntityId));
        Assert.Equal(triples[2].InternalStorageTripleId, comments[0].TripleId);
    }
}
