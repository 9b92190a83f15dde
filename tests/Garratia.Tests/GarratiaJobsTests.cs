using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Garratia.Rdf;
using Xunit;

public class GarratiaJobsTests
{
    const string Ex = "@prefix ex: <http://ex/> .\n";
    static string[] Rows(DataSource ds, string q) =>
        ds.Query(q).GetRows().Select(r => string.Join(" ", r.Cells.Select(c => c == null ? "-" : c.Value))).OrderBy(s => s).ToArray();
    static string[] Stmts(DataSource ds) =>
        ds.GetStatements().Select(s => System.Text.RegularExpressions.Regex.Replace(s.ToString(), "<bnode:[^>]*>", "_")).OrderBy(s => s).ToArray();

    [Fact]
    public void ReadTurtleRdfXmlRdfaAndSniff()
    {
        var ttl = new GraphDataSource();
        Assert.Equal(4, ttl.Read<TurtleReader>(Ex + "ex:a ex:name \"A\"@en ; ex:knows ex:b , [ ex:name \"C\" ] .\n"));
        var xml = new GraphDataSource();
        Assert.Equal(4, xml.Read(ttl.Format<RdfXmlFormatter>()));
        Assert.Equal(Stmts(ttl), Stmts(xml));
        var html = new GraphDataSource();
        html.Read<RdfaReader>("<html xmlns:ex=\"http://ex/\"><body about=\"http://ex/a\"><span property=\"ex:name\">A</span><a rel=\"ex:knows\" href=\"http://ex/b\">b</a></body></html>", "http://ex/");
        Assert.Equal(new[] { "http://ex/b" }, Rows(html, "SELECT ?o WHERE { <http://ex/a> <http://ex/knows> ?o }"));
        Assert.Equal(1, new GraphDataSource().Read("<http://ex/a> <http://ex/p> \"x\"@en .\n"));
        Assert.Equal(1, new MultiGraphDataSource().Read("<http://ex/a> <http://ex/p> _:b <http://ex/g> .\n"));
        Assert.Equal(2, new GraphDataSource().Read(Ex + "ex:a ex:p _:b1 . _:b1 ex:p \"lit\" .\n"));
        Assert.Throws<RdfReaderException>(() => new GraphDataSource().Read<TurtleReader>(Ex + "ex:a ex:p ."));
    }
}
