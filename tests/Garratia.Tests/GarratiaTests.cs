/*
 * Checks the SPARQL engine and RDF value layer on a small N-Triples data set: query forms, filters
 * and ordering, updates, printing a parsed query back to text, error reporting, round trips
 * through N-Triples and N-Quads, value parsing, ordering and binary encoding, the hash store and
 * table indexes, and the rule processor that classifies files and picks meanings. Rows here keeps
 * the engine's row order, so only asserts that sort with OrderBy ignore order.
 */
using System;
using System.IO;
using System.Linq;
using DaldaLor.ContextPlatform.ContextProcessorService.Rules;
using DaldaLor.ContextPlatform.Ontology;
using Garratia.Rdf;
using Garratia.Sparql;
using Xunit;

public class GarratiaTests
{
    /// <summary>
    /// Six statements: a comment line, an escaped quote in a tagged literal, two typed ints, and a
    /// blank node c that a knows and that is named Carl.
    /// </summary>
    const string Data =
        "# people\n" +
        "<http://ex/a> <http://ex/name> \"Alice\" .\n" +
        "<http://ex/b> <http://ex/name> \"Bob \\\"B\\\"\"@en .\n" +
        "<http://ex/a> <http://ex/age> \"30\"^^<http://www.w3.org/2001/XMLSchema#int> .\n" +
        "<http://ex/b> <http://ex/age> \"25\"^^<http://www.w3.org/2001/XMLSchema#int> .\n" +
        "<http://ex/a> <http://ex/knows> _:c .\n" +
        "_:c <http://ex/name> \"Carl\" .\n";

    static GraphDataSource Load()
    {
        var ds = new GraphDataSource();
        // Parse returns the number of statements read; the comment line adds none, giving 6.
        Assert.Equal(6, new NTriplesReader(ds).Parse(new StringReader(Data)));
        return ds;
    }

    static string[] Rows(DataSource ds, string query) =>
        ds.Query(query).GetRows().Select(r => string.Join(" ", r.Cells.Select(c => c == null ? "-" : c.Value))).ToArray();

    [Fact]
    public void ReadNTriplesAndSelect()
    {
        var ds = Load();
        Assert.Equal(new[] { "Alice", "Bob \"B\"", "Carl" },
            Rows(ds, "SELECT ?n WHERE { ?s <http://ex/name> ?n }").OrderBy(s => s));
        Assert.Equal(new[] { "Carl" }, Rows(ds, "SELECT ?n WHERE { <http://ex/a> <http://ex/knows> ?c . ?c <http://ex/name> ?n }"));
    }

    [Fact]
    public void SelectFilterOptionalUnionOrderLimitDistinct()
    {
        var ds = Load();
        // Only a is over 26; the strlen test holds for both IRIs.
        Assert.Equal(new[] { "http://ex/a" }, Rows(ds, "PREFIX ex: <http://ex/> SELECT ?s WHERE { ?s ex:age ?g FILTER (?g > 26 && strlen(str(?s)) > 3) }"));
        Assert.Equal(new[] { "http://ex/b" }, Rows(ds, "SELECT ?s WHERE { ?s <http://ex/name> ?n FILTER regex(?n, \"^Bo\") }"));
        // Sorted by ?s, a comes first with a bnode; b knows no one, and its unbound cell comes
        // back with an empty value, not as null.
        var opt = Rows(ds, "SELECT ?s ?k WHERE { ?s <http://ex/age> ?g OPTIONAL { ?s <http://ex/knows> ?k } } ORDER BY ?s");
        Assert.Equal("http://ex/b ", opt[1]);
        Assert.StartsWith("http://ex/a bnode:", opt[0]);
        Assert.Equal(new[] { "http://ex/a", "http://ex/b" },
            Rows(ds, "SELECT ?x WHERE { { ?x <http://ex/name> \"Alice\" } UNION { ?x <http://ex/age> 25 } }").OrderBy(s => s));
        // Ages are typed ints and sort by number, so 25 comes before 30.
        Assert.Equal(new[] { "http://ex/b 25", "http://ex/a 30" }, Rows(ds, "SELECT ?s ?g WHERE { ?s <http://ex/age> ?g } ORDER BY ?g"));
        Assert.Equal(new[] { "http://ex/a 30", "http://ex/b 25" }, Rows(ds, "SELECT ?s ?g WHERE { ?s <http://ex/age> ?g } ORDER BY DESC(?g)"));
        // After the ascending sort, OFFSET 1 skips b and LIMIT 1 keeps a.
        Assert.Equal(new[] { "http://ex/a 30" }, Rows(ds, "SELECT ?s ?g WHERE { ?s <http://ex/age> ?g } ORDER BY ?g LIMIT 1 OFFSET 1"));
        // Three distinct predicates: name, age and knows.
        Assert.Equal(3, Rows(ds, "SELECT DISTINCT ?p WHERE { ?s ?p ?o }").Length);
        // Only subjects with both name and age are grouped, one row each; c has no age.
        Assert.Equal(new[] { "http://ex/a 1", "http://ex/b 1" }, Rows(ds, "SELECT ?s count(*) WHERE { ?s <http://ex/name> ?n ; <http://ex/age> ?g } GROUP BY ?s").OrderBy(s => s));
        // ?k <= ?k holds only where ?k is bound, so b is filtered out.
        Assert.Equal(new[] { "http://ex/a" }, Rows(ds, "SELECT ?s WHERE { ?s <http://ex/age> ?g OPTIONAL { ?s <http://ex/knows> ?k } FILTER (?k <= ?k) }"));
    }

    [Fact]
    public void OrderByVariableNotSelected()
    {
        var ds = new GraphDataSource();
        // Three books; only Dune has pages.
        ds.Read<TurtleReader>("@prefix ex: <http://ex/> . ex:p ex:title \"Persuasion\" ; ex:year 1817 . ex:d ex:title \"Dune\" ; ex:year 1965 ; ex:pages 412 . ex:e ex:title \"Emma\" ; ex:year 1815 .");
        const string w = " WHERE { ?b <http://ex/title> ?t ; <http://ex/year> ?y OPTIONAL { ?b <http://ex/pages> ?p } } ORDER BY ";
        // By year descending, Dune 1965 then Persuasion 1817, with Persuasion's missing pages
        // empty; ?y sorts without being selected.
        Assert.Equal(new[] { "Dune 412", "Persuasion " }, Rows(ds, "SELECT ?t ?p" + w + "DESC(?y) LIMIT 2"));
        // By year ascending, Emma 1815 comes first.
        Assert.Equal(new[] { "Emma" }, Rows(ds, "SELECT ?t" + w + "?y LIMIT 1"));
        // DISTINCT with OFFSET 1 drops Emma and keeps the year order of the rest.
        Assert.Equal(new[] { "Persuasion", "Dune" }, Rows(ds, "SELECT DISTINCT ?t" + w + "?y OFFSET 1"));
    }

    [Fact]
    public void AskConstructDescribe()
    {
        var ds = Load();
        // ASK gives one row when the pattern matches and none when it does not.
        Assert.Single(Rows(ds, "ASK { <http://ex/a> <http://ex/age> 30 }"));
        Assert.Empty(Rows(ds, "ASK { <http://ex/b> <http://ex/age> 30 }"));
        // The only pair with ?a < ?b is b at 25 and a at 30.
        Assert.Equal(new[] { "http://ex/b http://ex/younger http://ex/a" },
            Rows(ds, "CONSTRUCT { ?y <http://ex/younger> ?o } WHERE { ?y <http://ex/age> ?a . ?o <http://ex/age> ?b FILTER (?a < ?b) }"));
        // DESCRIBE a returns its three statements: name, age and knows.
        Assert.Equal(3, Rows(ds, "DESCRIBE <http://ex/a>").Length);
    }

    [Fact]
    public void InsertAndDelete()
    {
        var ds = Load();
        // Both ages are at least 18, so two statements are added: 6 becomes 8.
        ds.Query("INSERT { ?s <http://ex/adult> true } WHERE { ?s <http://ex/age> ?g FILTER (?g >= 18) }");
        Assert.Equal(8, ds.Count);
        // The first argument is the graph, passed here as null.
        Assert.True(ds.Contains(null, "http://ex/b", "http://ex/adult", true));
        // Only b's 25 is under 26, so 8 becomes 7.
        ds.Query("DELETE { ?s <http://ex/age> ?g } WHERE { ?s <http://ex/age> ?g FILTER (?g < 26) }");
        Assert.Equal(7, ds.Count);
        Assert.False(ds.Contains(null, "http://ex/b", "http://ex/age", null));
        Assert.True(ds.Contains(null, "http://ex/a", "http://ex/age", null));
    }

    [Fact]
    public void ParsedQueryPrintsBackEquivalent()
    {
        var ds = Load();
        // The queries cover DISTINCT, OPTIONAL with !bound, arithmetic precedence, ORDER BY on
        // expressions and an escaped tab in a tagged literal; each is parsed, printed and rerun,
        // and both runs must give the same sorted rows.
        foreach (var q in new[] {
            "PREFIX ex: <http://ex/> SELECT DISTINCT ?s ?n WHERE { ?s ex:name ?n OPTIONAL { ?s ex:age ?g } FILTER (!bound(?g) || ?g - 5 = 20) } ORDER BY DESC(?n) LIMIT 5 OFFSET 0",
            "SELECT ?n WHERE { { ?s <http://ex/name> ?n } UNION { ?s <http://ex/age> ?n } } ORDER BY DESC(str(?n))",
            "SELECT ?s ?g WHERE { ?s <http://ex/age> ?g } ORDER BY (?g * 2) DESC(?s)",
            "SELECT ?s WHERE { ?s <http://ex/age> ?g FILTER ((?g - 20) * 2 = 20) }",
            "CONSTRUCT { ?s <http://ex/label> \"x\\ty\"@en } WHERE { ?s <http://ex/age> ?g }" })
        {
            string printed = SparqlExpression.Parse(q).ToString();
            Assert.Equal(Rows(ds, q).OrderBy(s => s), Rows(ds, printed).OrderBy(s => s));
        }
    }

    [Fact]
    public void MalformedQueryRaisesFormatException()
    {
        var ds = Load();
        // A pattern missing its object, text after the query and an unclosed string literal must
        // each raise SparqlQueryFormatException.
        Assert.Throws<SparqlQueryFormatException>(() => ds.Query("SELECT ?s WHERE { ?s <http://ex/name> }"));
        Assert.Throws<SparqlQueryFormatException>(() => ds.Query("SELECT ?s WHERE { ?s ?p ?o } garbage"));
        Assert.Throws<SparqlQueryFormatException>(() => SparqlExpression.Parse("SELECT ?s WHERE { ?s ?p \"open }"));
    }

    [Fact]
    public void WriteAndReadBackNTriplesAndNQuads()
    {
        var ds = Load();
        var nt = new GraphDataSource();
        Assert.Equal(6, nt.Read(ds.Format<NTriplesFormatter>()));
        var quads = new MultiGraphDataSource();
        // A literal with a newline and a language tag, and a statement added without a graph, must
        // both survive writing and reading N-Quads.
        quads.Add("http://ex/g", "http://ex/s", "http://ex/p", new RdfLiteral("line\nbreak", "", "de"));
        quads.Add(new Statement { Subject = "http://ex/s", Predicate = "http://ex/p", Object = (RdfUri)"http://ex/o" });
        var nq = new MultiGraphDataSource();
        Assert.Equal(2, nq.Read(quads.Format<QuadFormatter>()));
        // The cast lets both pairs share one tuple type.
        foreach (var (a, b) in new[] { (ds, nt), ((GraphDataSource)quads, nq) })
            Assert.Equal(a.GetStatements().Select(Text).OrderBy(s => s), b.GetStatements().Select(Text).OrderBy(s => s));
        // An N-Triples line without its closing dot must throw.
        Assert.Throws<RdfReaderException>(() => new GraphDataSource().Read<NTriplesReader>("<http://ex/s> <http://ex/p> \"x\"\n"));
    }

    // blank nodes get fresh ids on every read
    static string Text(Statement s) => System.Text.RegularExpressions.Regex.Replace(s.ToString(), "<bnode:[^>]*>", "_");

    [Fact]
    public void ValuesParseCompareAndEncodeInOrder()
    {
        // Each form must print back exactly as parsed: IRI, escaped tagged literal, typed int,
        // variable, @p and null.
        foreach (var s in new[] { "<http://ex/a>", "\"a\\\"b\\n\"@en", "\"5\"^^<http://www.w3.org/2001/XMLSchema#int>", "?v", "@p", "null" })
            Assert.Equal(s, RdfValue.Parse(s).ToString());
        // Typed int literals compare by value: "01" equals "1" and has the same hash code.
        Assert.Equal(RdfValue.Parse("\"01\"^^<http://www.w3.org/2001/XMLSchema#int>"), new RdfLiteral("1", RdfValue.IntXsdType));
        Assert.Equal(RdfValue.Parse("\"01\"^^<http://www.w3.org/2001/XMLSchema#int>").GetHashCode(), new RdfLiteral("1", RdfValue.IntXsdType).GetHashCode());
        // An IRI and a plain literal with the same text are not equal.
        Assert.NotEqual<RdfValue>(new RdfUri("http://ex/a"), new RdfLiteral("http://ex/a"));
        Assert.Throws<ArgumentException>(() => new RdfUri("not a uri"));
        // Values in ascending order: null, variable, IRI, the numbers -2.5, 3 and 10, then plain
        // "a" and "a"@en.
        var vals = new RdfValue[] { new RdfNull(), new RdfVar("x"), new RdfUri("http://ex/a"), (RdfLiteral)(-2.5), (RdfLiteral)3, (RdfLiteral)10, new RdfLiteral("a"), new RdfLiteral("a", "", "en") };
        // Each neighbouring pair must order the same way by CompareTo and by the bytes of ToBytes,
        // and each value must decode back from its bytes.
        for (int i = 1; i < vals.Length; i++)
        {
            Assert.True(vals[i - 1].CompareTo(vals[i]) < 0, vals[i].ToString());
            Assert.True(Compare(RdfValue.ToBytes(vals[i - 1]), RdfValue.ToBytes(vals[i])) < 0, vals[i].ToString());
            Assert.Equal(vals[i], RdfValue.FromBytes(RdfValue.ToBytes(vals[i])));
        }
    }

    /// <summary>
    /// Compares byte by byte as unsigned values; when one array is a prefix of the other, the
    /// shorter sorts first.
    /// </summary>
    static int Compare(byte[] a, byte[] b)
    {
        for (int i = 0; i < Math.Min(a.Length, b.Length); i++)
            if (a[i] != b[i]) return a[i].CompareTo(b[i]);
        return a.Length.CompareTo(b.Length);
    }

    [Fact]
    public void HashDataSourceFindsDuplicatesAndBoundStatements()
    {
        var h = new HashDataSource(3);
        Assert.True(h.Add("http://www.garratia.com/rdfserver#null", "http://ex/s", "http://ex/p", new RdfLiteral("o")));
        // The first argument is the graph; adding the same statement again returns false and the
        // count stays 1.
        Assert.False(h.Add("http://www.garratia.com/rdfserver#null", "http://ex/s", "http://ex/p", new RdfLiteral("o")));
        Assert.Equal(1, h.Count);
        Assert.Single(h.GetStatements(null, "http://ex/s", "http://ex/p", new RdfLiteral("o")));
    }

    [Fact]
    public void TableFindsRowsThroughAnEqualIndexPattern()
    {
        var t = new Table(2);
        t.AddIndex(new[] { 1 });
        Assert.True(t.AddRow(new TableRow(2) { [0] = (RdfUri)"http://ex/a", [1] = (RdfUri)"http://ex/b" }));
        // The index is on column 1, and Find matches only on column 1, returning the single row
        // with b there.
        Assert.Single(t.Find(new TableRow(2) { [1] = (RdfUri)"http://ex/b" }, new[] { 1 }));
    }

    [Fact]
    public void RuleProcessorClassifiesFiles()
    {
        // The schema file is read from the test output folder.
        var schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.n-triple");
        var rp = new RuleProcessor(true, schema);
        // Extension matching ignores case and the leading dot: ".PDF" and "jpg" both classify.
        var pdf = rp.FileClassifier(".PDF", "http://host/e/1");
        Assert.Equal(new[] { Constants.Meanings.PDFDocument }, pdf.Select(t => t.Object));
        Assert.All(pdf, t => { Assert.Equal("http://host/e/1", t.Subject); Assert.Equal(Constants.Means, t.Predicate); });
        Assert.Equal(new[] { Constants.Meanings.Image }, rp.FileClassifier("jpg", "u").Select(t => t.Object));
        // An unknown extension with a quote character yields no triples.
        Assert.Empty(rp.FileClassifier(".unknown\"x", "u"));
        // Of three triples only the Means triple with a meaning IRI is kept, even though its
        // subject has a trailing space, and it is moved onto the new subject e/2; the KindOf
        // triple and the non-IRI object are dropped.
        var meanings = rp.GetMeanings(new[] {
            new TextTriple { Subject = "http://e/1 ", Predicate = Constants.Means, Object = Constants.Meanings.Book },
            new TextTriple { Subject = "http://e/1", Predicate = Constants.KindOf, Object = Constants.File },
            new TextTriple { Subject = "http://e/1", Predicate = Constants.Means, Object = "not a uri" } }.ToList(), "http://e/2");
        Assert.Equal(new[] { Constants.Meanings.Book }, meanings.Select(t => t.Object));
        Assert.Equal("http://e/2", meanings[0].Subject);
    }
}
