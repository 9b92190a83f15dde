/*
 * Exercises the RDF and SPARQL stack end to end: readers and formatters for several syntaxes,
 * rule-based inference with explanations, custom functions and query rewriting, XML templates over
 * query results, full-text search and stemming, graph comparison and table conversions, several
 * stores and their persistence, node navigation, and serialization and pooling of the client
 * model. Most tests load the shared Turtle text People through Load and compare through Rows,
 * which flattens each row to a space-separated string with "-" for null cells and sorts the
 * strings, so the engine's row order is not checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Garratia.Rdf;
using Garratia.Rdf.FullText;
using Garratia.Rdf.InMemory;
using Garratia.Sparql;
using Garratia.Sparql.XSparql;
using Xunit;

public class GarratiaJobsTests
{
    /// <summary>
    /// Prefix declarations shared by every Turtle snippet; the trailing newline lets statements be
    /// appended straight after.
    /// </summary>
    const string Ex = "@prefix ex: <http://ex/> . @prefix rdfs: <http://www.w3.org/2000/01/rdf-schema#> . @prefix owl: <http://www.w3.org/2002/07/owl#> .\n";
    /// <summary>
    /// Two subjects: a has name, text, age 30 and knows b; b has name, text and age 60 but knows no
    /// one, which the OPTIONAL and two-hop queries rely on.
    /// </summary>
    const string People = Ex + "ex:a ex:name \"Alice\" ; ex:text \"the running dogs jumped\" ; ex:age 30 ; ex:knows ex:b .\n" +
        "ex:b ex:name \"Bob\" ; ex:text \"a cat sleeps\" ; ex:age 60 .\n";
    static string[] Rows(Table t) =>
        t.GetRows().Select(r => string.Join(" ", r.Cells.Select(c => RdfValue.IsNull(c) ? "-" : c.Value))).OrderBy(s => s).ToArray();
    static string[] Rows(DataSource ds, string q) => Rows(ds.Query(q));
    /// <summary>
    /// Blank nodes get new labels on each read, so every bnode IRI becomes "_" before sorting,
    /// letting two graphs of the same shape compare equal.
    /// </summary>
    static string[] Stmts(IEnumerable<Statement> st) =>
        st.Select(s => System.Text.RegularExpressions.Regex.Replace(s.ToString(), "<bnode:[^>]*>", "_")).OrderBy(s => s).ToArray();
    /// <summary>
    /// Reads ttl into ds with the Turtle reader and returns ds with its own type, so a call can
    /// wrap a constructor.
    /// </summary>
    static T Load<T>(T ds, string ttl = People) where T : DataSource { ds.Read<TurtleReader>(ttl); return ds; }

    [Fact]
    public void ReadTurtleRdfXmlRdfaAndSniff()
    {
        // The anonymous node adds a blank with one name, so a's name, two knows links and the
        // blank's name make 4 statements.
        var ttl = Load(new GraphDataSource(), Ex + "ex:a ex:name \"A\"@en ; ex:knows ex:b , [ ex:name \"C\" ] .\n");
        Assert.Equal(4, ttl.Count);
        var xml = new GraphDataSource();
        // The untyped Read is given RDF/XML text and must detect the syntax itself and yield the
        // same 4 statements.
        Assert.Equal(4, xml.Read(ttl.Format<RdfXmlFormatter>()));
        Assert.Equal(Stmts(ttl.GetStatements()), Stmts(xml.GetStatements()));
        var based = new GraphDataSource();
        // The inner xml:base on the first Description overrides the outer one, so about a resolves
        // under the x/ folder while b resolves under the outer base.
        based.Read("<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" xmlns:ex=\"http://ex/\" xml:base=\"http://ex/\"><rdf:Description xml:base=\"http://ex/x/\" rdf:about=\"a\" ex:name=\"A\"/><rdf:Description rdf:about=\"b\" ex:name=\"B\"/></rdf:RDF>");
        Assert.Equal(new[] { "http://ex/b", "http://ex/x/a" }, Rows(based, "SELECT ?s WHERE { ?s <http://ex/name> ?n } ORDER BY ?s"));
        var html = new GraphDataSource();
        // about on the body sets the subject; the span gives a literal property and the link a rel
        // to b, so a has two objects.
        html.Read<RdfaReader>("<html xmlns:ex=\"http://ex/\"><body about=\"http://ex/a\"><span property=\"ex:name\">A</span><a rel=\"ex:knows\" href=\"http://ex/b\">b</a></body></html>", "http://ex/");
        Assert.Equal(new[] { "A", "http://ex/b" }, Rows(html, "SELECT ?o WHERE { <http://ex/a> ?p ?o }"));
        // The untyped Read must also take N-Triples and N-Quads lines; the semicolon line further
        // down gives two statements for one subject.
        Assert.Equal(1, new GraphDataSource().Read("<http://ex/a> <http://ex/p> \"x\"@en .\n"));
        Assert.Equal(1, new MultiGraphDataSource().Read("<http://ex/a> <http://ex/p> _:b <http://ex/g> .\n"));
        Assert.Equal(2, new GraphDataSource().Read("<http://ex/a> <http://ex/p> _:b1 ; <http://ex/q> \"lit\" .\n"));
        // A statement missing its object must make the Turtle reader throw RdfReaderException.
        Assert.Throws<RdfReaderException>(() => new GraphDataSource().Read<TurtleReader>(Ex + "ex:a ex:p ."));
    }

    /// <summary>
    /// Rulebase IRIs for the RDFS and OWL rule sets; a query picks one by IRI in its RULEBASE
    /// clause.
    /// </summary>
    const string Rdfs = "http://www.w3.org/2000/01/rdf-schema#", Owl = "http://www.w3.org/2002/07/owl#";

    [Fact]
    public void InferRdfsAndOwlAndExplain()
    {
        // a is a Cat and parentOf b; Cat is under Animal under Thing; parentOf is the inverse of
        // childOf with domain Parent; p2 is the chain parentOf then parentOf; b is parentOf c.
        var ds = Load(new GraphDataSource(), Ex + "ex:a a ex:Cat ; ex:parentOf ex:b . ex:Cat rdfs:subClassOf ex:Animal . ex:Animal rdfs:subClassOf ex:Thing .\n" +
            "ex:parentOf owl:inverseOf ex:childOf ; rdfs:domain ex:Parent . ex:p2 owl:propertyChainAxiom ( ex:parentOf ex:parentOf ) . ex:b ex:parentOf ex:c .\n");
        const string q = "SELECT ?p ?o WHERE { <http://ex/b> ?p ?o }";
        // Under RDFS, a gains Cat, Animal and Thing through subclass links and Parent through the
        // domain of parentOf.
        Assert.Equal(new[] { "http://ex/Animal", "http://ex/Cat", "http://ex/Parent", "http://ex/Thing" },
            Rows(ds, "RULEBASE <" + Rdfs + "> SELECT ?c WHERE { <http://ex/a> a ?c }"));
        // The inverse link is derived only by the OWL rulebase, so b childOf a appears under OWL
        // and not under RDFS.
        Assert.DoesNotContain("http://ex/childOf http://ex/a", Rows(ds, "RULEBASE <" + Rdfs + "> " + q));
        Assert.Contains("http://ex/childOf http://ex/a", Rows(ds, "RULEBASE <" + Owl + "> " + q));
        // The chain a to b to c yields p2 only under the rulebase named Owl plus "v2", not under
        // plain Owl.
        Assert.Empty(Rows(ds, "RULEBASE <" + Owl + "> SELECT ?o WHERE { <http://ex/a> <http://ex/p2> ?o }"));
        Assert.Equal(new[] { "http://ex/c" }, Rows(ds, "RULEBASE <" + Owl + "v2> SELECT ?o WHERE { <http://ex/a> <http://ex/p2> ?o }"));
        // IsInferred tells derived statements from loaded ones: b childOf a is derived, a parentOf
        // b was loaded.
        var inf = new OwlDataSource(ds);
        Assert.True(inf.IsInferred("http://ex/b", "http://ex/childOf", (RdfUri)"http://ex/a"));
        Assert.False(inf.IsInferred("http://ex/a", "http://ex/parentOf", (RdfUri)"http://ex/b"));
        // An unknown rulebase IRI is reported as a query format error.
        Assert.Throws<SparqlQueryFormatException>(() => ds.Query("RULEBASE <urn:none> SELECT ?s WHERE { ?s ?p ?o }"));

        var m = new ClientModel();
        Assert.IsType<Rulebase>(m.GetRuleBase(Owl + "v2"));
        // A copy of the RDFS rules registered under a new IRI must work like the original.
        m.RegisterRuleBase("urn:r", new List<Rule>(m.GetRuleBase(Rdfs)));
        m.DataSources["d"] = ds;
        // All three options are switched on before querying; the explainer below reads
        // t.Query.DependencyIndex from the result.
        m.CompilerOptions.RequiresDependencyGraph = m.CompilerOptions.ReturnCompiledQuery = m.ParserOptions.IncludeDebugInfo = true;
        var t = m.Query("RULEBASE <urn:r> SELECT ?c FROM <d> WHERE { <http://ex/a> a ?c }");
        var row = t.GetRows().Single(r => r[0].Value == "http://ex/Thing");
        // Explain groups proofs by key; this row has one group with one proof, and one of its step
        // rows mentions Thing.
        var proof = new SparqlResultExplainer(t.Query.DependencyIndex).Explain(row).Values.Single().Single();
        Assert.Contains(proof.Rows, r => r.Row.Cells.Any(c => c.Value == "http://ex/Thing"));
    }

    [Fact]
    public void ExplainInferredClassDownToFacts()
    {
        // Model registers the data as "d"; Novel is under Book under Work, persuasion is a Novel
        // and dune a Book.
        var m = Model(Load(new GraphDataSource(), Ex + "ex:Novel rdfs:subClassOf ex:Book . ex:Book rdfs:subClassOf ex:Work . ex:persuasion a ex:Novel . ex:dune a ex:Book .\n"));
        m.CompilerOptions.RequiresDependencyGraph = m.CompilerOptions.ReturnCompiledQuery = m.ParserOptions.IncludeDebugInfo = true;
        var t = m.Query("RULEBASE <" + Rdfs + "> SELECT ?c FROM <d> WHERE { <http://ex/persuasion> a ?c }");
        var explainer = new SparqlResultExplainer(t.Query.DependencyIndex);
        var facts = new SortedSet<string>();
        // Declared before it is assigned so that the lambda can call itself.
        Action<TableRow> explain = null;
        explain = row =>
        {
            // Flattens all proofs of row into their step rows; a row with no steps is a loaded
            // fact and becomes a leaf.
            var steps = explainer.Explain(row).Values.SelectMany(p => p).SelectMany(p => p.Rows).ToList();
            // Takes the last three cells as subject, predicate and object and keeps the text after
            // the last / or #, so persuasion, rdf type, Novel gives "persuasion type Novel".
            if (steps.Count == 0) facts.Add(string.Join(" ", row.Cells.Skip(row.Count - 3).Select(c => c.Value.Substring(c.Value.LastIndexOfAny(new[] { '/', '#' }) + 1))));
            steps.ForEach(s => explain(s.Row));
        };
        explain(t.GetRows().Single(r => r[0].Value == "http://ex/Work"));
        // The proof of persuasion being a Work ends at exactly two subclass facts and one type
        // fact; the dune fact is never reached, and the SortedSet orders and dedups leaves.
        Assert.Equal(new[] { "Book subClassOf Work", "Novel subClassOf Book", "persuasion type Novel" }, facts);
    }

    [Fact]
    public void AbstractSyntaxRulesAndLeanMerge()
    {
        var ds = Load(new GraphDataSource(), Ex + "ex:a ex:parent ex:b . ex:b ex:parent ex:c .");
        // The first line is the query head over anc; anc is one parent step or a parent step
        // followed by anc, so the recursion yields all three ancestor pairs of the chain a, b, c.
        Assert.Equal(new[] { "http://ex/a http://ex/b", "http://ex/a http://ex/c", "http://ex/b http://ex/c" },
            Rows(ds.Query<AbstractSyntaxParser>("q(?x ?y) anc(?x ?y)\nanc(?x ?y) statement(?x <http://ex/parent> ?y)\nanc(?x ?z) statement(?x <http://ex/parent> ?y) anc(?y ?z)")));
        // A missing closing parenthesis must throw.
        Assert.Throws<Exception>(() => ds.Query<AbstractSyntaxParser>("q(?x) statement(?x <http://ex/p> ?y"));
        var a = Load(new GraphDataSource(), "<http://ex/s> <http://ex/p> [ <http://ex/q> \"v\" ] .");
        var b = Load(new GraphDataSource(), "<http://ex/s> <http://ex/p> [ <http://ex/q> \"v\" ], [ <http://ex/q> \"w\" ] .");
        // a has one blank with q "v"; b has blanks for "v" and "w". The lean merge matches b's "v"
        // blank to a's and adds only the 2 statements of the "w" blank, giving 4; a plain merge
        // into an empty graph adds all 4.
        Assert.Equal(2, a.Merge(b, true));
        Assert.Equal(4, a.Count);
        Assert.Equal(4, new GraphDataSource().Merge(b));
    }

    /// <summary>
    /// Picked up by RegisterFunctionsInAssembly through this attribute, while Twice is registered
    /// by hand in Model.
    /// </summary>
    [ClientFunction("http://ex/half", "[bf]b", Deterministic = true)]
    public static bool Half(FunctionCallParams p) => Bind(p, v => v / 2);
    public static bool Twice(FunctionCallParams p) => Bind(p, v => v * 2);
    /// <summary>
    /// ArgRow[1] is the input and ArgRow[0] the result. A null input gives null; a result already
    /// bound must equal f(input) or the call returns false; otherwise the result is bound. With
    /// input 30, half binds 15 and twice binds 60.
    /// </summary>
    static bool Bind(FunctionCallParams p, Func<int, int> f)
    {
        RdfLiteral v = p.ArgRow[1] == null ? null : (RdfLiteral)f((RdfLiteral)p.ArgRow[1]);
        if (!RdfValue.IsNull(p.ArgRow[0]) && p.ArgRow[0] != v) return false;
        p.ArgRow[0] = v;
        return true;
    }

    /// <summary>
    /// Builds a model with ds as data source "d" and twice registered; a null ds is passed when a
    /// test only needs the function.
    /// </summary>
    static ClientModel Model(DataSource ds)
    {
        var m = new ClientModel();
        m.DataSources["d"] = ds;
        m.RegisterFunction("http://ex/twice", new ClientFunction(Twice, false, true, "[bf]b", 0));
        return m;
    }

    [Fact]
    public void CustomFunctionsAndQueryRewriter()
    {
        var m = Model(Load(new GraphDataSource()));
        m.RegisterFunctionsInAssembly(typeof(GarratiaJobsTests).Assembly.GetName().Name);
        // Only a passes: twice(30) is 60 and half(30) is 15, while b's 60 gives 120 and 30.
        Assert.Equal(new[] { "http://ex/a" }, Rows(m.Query("SELECT ?s FROM <d> WHERE { ?s <http://ex/age> ?g FILTER (<http://ex/twice>(?g) = 60 && <http://ex/half>(?g) = 15) }")));
        // An unknown assembly name must throw.
        Assert.Throws<Exception>(() => m.RegisterFunctionsInAssembly("No.Such.Assembly"));
        var rw = new RuleRewriter();
        // Rewrites ?x knownBy ?y into ?y knows ?x, so the stored a knows b is returned as x b, y
        // a.
        rw.AddRewriteRule(new List<Functor> { Statement("?x", "http://ex/knownBy", "?y") }, new List<Functor> { Statement("?y", "http://ex/knows", "?x") });
        m.QueryRewriter = rw;
        Assert.Equal(new[] { "http://ex/b http://ex/a" }, Rows(m.Query("SELECT ?x ?y FROM <d> WHERE { ?x <http://ex/knownBy> ?y }")));
        // a replacement that holds its own pattern is applied once
        rw.AddRewriteRule(new List<Functor> { Statement("?x", "http://ex/knows", "?y") }, new List<Functor> { Statement("?x", "http://ex/knows", "?y") });
        // Runs on a worker and waits at most 20 seconds, so a rewrite that kept reapplying would
        // fail the test instead of hanging it.
        var once = System.Threading.Tasks.Task.Run(() => Rows(m.Query("SELECT ?y ?x FROM <d> WHERE { ?x <http://ex/knownBy> ?y }")));
        Assert.True(once.Wait(20000));
        // The columns are swapped to ?y ?x, so the same match prints a then b.
        Assert.Equal(new[] { "http://ex/a http://ex/b" }, once.Result);
    }

    /// <summary>
    /// Builds a statement functor where arguments starting with ? become variables named without
    /// the ?, and all others become IRIs.
    /// </summary>
    static Functor Statement(params string[] args)
    {
        var f = new Functor("statement", args.Length);
        for (int i = 0; i < args.Length; i++) f[i] = args[i][0] == '?' ? new RdfVar(args[i].Substring(1)) : (RdfValue)(RdfUri)args[i];
        return f;
    }

    [Fact]
    public void XSparqlTransform()
    {
        var m = Model(Load(new GraphDataSource()));
        // For each ?n ordered by name, emits a p element inside the people element.
        const string x = "<people>{for ?n from <d> where { ?s <http://ex/name> ?n } order by ?n return <p>{?n}</p>}</people>";
        var tr = XSparqlParser.Parse(m, x);
        // Each generated element is preceded by a space in the output.
        Assert.Equal("<people> <p>Alice</p> <p>Bob</p></people>", m.Transform(tr));
        // Parsing the same text again on the same model returns the same instance.
        Assert.Same(tr, XSparqlParser.Parse(m, x));
        // offset 1 limit 1 keeps only Bob, and a bare {?n} return emits just the value.
        Assert.Equal("<p>Bob</p>", m.Transform(XSparqlParser.Parse(m, "<p>{for ?n from <d> where { ?s <http://ex/name> ?n } order by ?n offset 1 limit 1 return {?n}}</p>")));
        // Doubled braces are written out as literal {x} instead of being evaluated.
        Assert.Equal("<p> <i>Alice{x}</i> <i>Bob{x}</i></p>", m.Transform(XSparqlParser.Parse(m, "<p>{for ?n from <d> where { ?s <http://ex/name> ?n } order by ?n return <i>{?n}{{x}}</i>}</p>")));
        // The where block holds a pattern of only two terms and there is no from, and parsing must
        // throw SparqlQueryFormatException.
        Assert.Throws<SparqlQueryFormatException>(() => XSparqlParser.Parse(m, "<p>{for ?n where { ?s ?p } return {?n}}</p>"));
    }

    [Fact]
    public void FullTextContainsAndStem()
    {
        var g = new InMemoryGraph(3, true) { FullTextEnabled = true };
        Load(g);
        // contains matches a word inside the text literal; a word absent from both texts matches
        // nothing.
        Assert.Equal(new[] { "http://ex/a" }, Rows(g, "SELECT ?s WHERE { ?s <http://ex/text> ?t FILTER contains(?t, \"dogs\") }"));
        Assert.Empty(Rows(g, "SELECT ?s WHERE { ?s <http://ex/text> ?t FILTER contains(?t, \"horse\") }"));
        // stem works word by word: running to run, dogs to dog, jumped to jump, sleeps to sleep.
        Assert.Equal(new[] { "http://ex/a the run dog jump", "http://ex/b a cat sleep" }, Rows(g, "SELECT ?s stem(?t) AS ?st WHERE { ?s <http://ex/text> ?t }"));
        StemmerInterface st = new PorterStemmer();
        // The Porter stemmer cuts relational to relat.
        Assert.Equal("relat", st.stemTerm("relational"));
    }

    [Fact]
    public void CompareXmlResultsDataTableAndWire()
    {
        var a = Load(new GraphDataSource());
        var b = Load(new GraphDataSource());
        Assert.True(a.Compare(b).AreSame);
        // Changing b's age from 60 to 61 shows up as one inserted 61 and one deleted 60 in the
        // comparison result.
        b.Remove("http://ex/b", "http://ex/age", (RdfLiteral)60);
        b.Add("http://ex/b", "http://ex/age", (RdfLiteral)61);
        var diff = new GraphCompare(a, b, GraphCompareOptions.None).Results;
        Assert.Equal(new[] { "61" }, diff.Inserted.GetStatements().Select(s => s.Object.Value));
        Assert.Equal(new[] { "60" }, diff.Deleted.GetStatements().Select(s => s.Object.Value));

        // SPARQL XML results header declaring variables s and n.
        const string head = "<sparql xmlns=\"http://www.w3.org/2005/sparql-results#\"><head><variable name=\"s\"/><variable name=\"n\"/></head><results>";
        var t = SparqlXmlReader.Parse(head + "<result><binding name=\"s\"><uri>http://ex/a</uri></binding><binding name=\"n\"><literal xml:lang=\"en\">A</literal></binding></result></results></sparql>");
        // A uri binding and a language-tagged literal print in N-Triples form.
        Assert.Equal("<http://ex/a> \"A\"@en", string.Join(" ", t.GetRows().Single().Cells.Select(c => c.ToString())));
        Assert.Equal("n", t.GetColumnName(1));
        List<SparqlXmlError> errors;
        // A binding for the undeclared variable zz is reported as an error on row 0 instead of
        // throwing.
        SparqlXmlReader.Parse(new StringReader(head + "<result><binding name=\"zz\"><uri>http://ex/a</uri></binding></result></results></sparql>"), out errors);
        Assert.Equal(0, errors.Single().RowIndex);

        // b knows no one, so its ?k is null; a DataTable must keep the column names and
        // FromDataTable must restore the same rows.
        var q = a.Query("SELECT ?s ?g ?k WHERE { ?s <http://ex/age> ?g OPTIONAL { ?s <http://ex/knows> ?k } } ORDER BY ?g");
        var dt = q.ToDataTable();
        Assert.Equal("g", dt.Columns[1].ColumnName);
        Assert.Equal(Rows(q), Rows(Table.FromDataTable(dt)));
        // ToDataTable(true) holds plain values: row 0 is a with 30, sorted by ?g, so column g
        // reads "30".
        Assert.Equal("30", q.ToDataTable(true).Rows[0][1]);
        // Converts implicitly to WireTable; Save gives a string that FromString reads back with
        // its rows and column names.
        WireTable w = q;
        Table back = WireTable.FromString(w.Save());
        Assert.Equal(Rows(q), Rows(back));
        Assert.Equal("k", back.GetColumnName(2));
        // A short Base64 payload that is not a saved wire table must throw FormatException.
        Assert.Throws<FormatException>(() => WireTable.FromString(Convert.ToBase64String(new byte[] { (byte)'w', (byte)'x', 0 })));
    }

    /// <summary>
    /// Two hops from a through knows to a name; on People this yields Bob.
    /// </summary>
    const string Knows = "SELECT ?n WHERE { <http://ex/a> <http://ex/knows> ?b . ?b <http://ex/name> ?n }";

    [Fact]
    public void StoresMatchAndPersist()
    {
        var m = new MultiGraphDataSource();
        // The same triple in two named graphs, g1 and g2, each with its own object.
        m.Read<QuadReader>("<http://ex/a> <http://ex/p> \"1\" <http://ex/g1> .\n<http://ex/a> <http://ex/p> \"2\" <http://ex/g2> .\n");
        Assert.Equal(new[] { "http://ex/g1 1", "http://ex/g2 2" }, Rows(m, "SELECT ?g ?o WHERE { GRAPH ?g { <http://ex/a> <http://ex/p> ?o } }"));
        // A fixed GRAPH limits matching to that graph alone.
        Assert.Equal(new[] { "2" }, Rows(m, "SELECT ?o WHERE { GRAPH <http://ex/g2> { ?s ?p ?o } }"));

        var g = Load(new InMemoryGraph(3, true) { FullTextEnabled = true });
        // The pattern order is graph, subject, predicate, object; a has four statements in People.
        Assert.Equal(4, g.GetStatements(null, "http://ex/a", null, null).Count());
        var ms = new MemoryStream();
        // Saved to a stream and loaded into a new store without full text, the two-hop query must
        // still find Bob.
        g.Save(ms);
        var loaded = new InMemoryGraph(3);
        loaded.Load(new MemoryStream(ms.ToArray()));
        Assert.Equal(new[] { "Bob" }, Rows(loaded, Knows));
        // Three bytes are too short for the saved format, so Load reaches the end of the stream.
        Assert.Throws<EndOfStreamException>(() => new InMemoryGraph(3).Load(new MemoryStream(new byte[] { 1, 2, 3 })));

        // The compiled read-only store must match the source in all statements, predicate lookups,
        // empty lookups, joins, numeric filters and contains.
        var ro = new ReadOnlyInMemoryGraphCompiler().Compile(g, 3);
        Assert.Equal(Stmts(g.GetStatements()), Stmts(ro.GetStatements()));
        Assert.Equal(Stmts(g.GetStatements(null, null, "http://ex/age", null)), Stmts(ro.GetStatements(null, null, "http://ex/age", null)));
        Assert.Empty(ro.GetStatements(null, "http://ex/nobody", null, null));
        Assert.Equal(new[] { "Bob" }, Rows(ro, Knows));
        Assert.Equal(new[] { "http://ex/b" }, Rows(ro, "SELECT ?s WHERE { ?s <http://ex/age> ?g FILTER (?g > 40) }"));
        Assert.Equal(new[] { "http://ex/a" }, Rows(ro, "SELECT ?s WHERE { ?s <http://ex/text> ?t FILTER contains(?t, \"dogs\") }"));
        Assert.Equal(Stmts(g.GetStatements()), Stmts(new ReadOnlyInMemoryGraphCompiler().Compile(g, 4).GetStatements()));

        var h = Load(new InMemoryHandleGraph());
        Assert.Equal(new[] { "Bob" }, Rows(h, Knows));
        var hs = new MemoryStream();
        var bw = new BinaryWriter(hs);
        // Handles are written first, then statements; the statement part is 3 * 18 bytes per
        // statement, so People's 7 statements take 378 bytes.
        var ser = new InMemoryHandleGraphSerializer(h);
        ser.WriteHandles(bw);
        long handles = hs.Length;
        ser.WriteStatements(bw);
        Assert.Equal(h.Count * 3 * 18, hs.Length - handles);

        // Three arcs form the cycle a, b, c, back to a; Order must still place all three nodes in
        // layers and HasCycles must report the loop.
        var lg = new LayeredGraph();
        lg.AddArc(lg.GetNode("a"), lg.GetNode("b"));
        lg.AddArc(lg.GetNode("b"), lg.GetNode("c"));
        lg.AddArc(lg.GetNode("c"), lg.GetNode("a"));
        Assert.Equal(3, lg.Order().Sum(l => l.Count));
        Assert.True(lg.HasCycles());
    }

    [Fact]
    public void NavigateNodesAndLists()
    {
        var g = Load(new GraphDataSource());
        // Indexing the graph by IRI gives a node, and indexing a node by predicate follows to the
        // object, so chained indexing walks knows then name.
        RdfNode a = g["http://ex/a"];
        Assert.Equal("Alice", ((RdfValue)a[(RdfUri)"http://ex/name"]).Value);
        Assert.Equal("Bob", ((RdfValue)a[(RdfUri)"http://ex/knows"]["http://ex/name"]).Value);
        // A missing predicate yields null rather than throwing.
        Assert.Null((RdfValue)a[(RdfUri)"http://ex/knows"]["http://ex/none"]);
        // Builds an RDF list of 1, 2, 3 under list; RdfList reads it back in order.
        RdfList.CreateList(g, "http://ex/list", (RdfLiteral)1, (RdfLiteral)2, (RdfLiteral)3);
        Assert.Equal(new[] { "1", "2", "3" }, new RdfList(g, "http://ex/list").Select(v => v.Value));
        // A list rebuilt from nl.Value has the same 3 items, and Rest drops the first item, so
        // Rest[0] is the IRI.
        var nl = new NativeList((RdfLiteral)1, new RdfUri("http://ex/x"), new RdfLiteral("s"));
        Assert.Equal(3, new NativeList(nl.Value).Length);
        Assert.Equal("http://ex/x", nl.Rest[0].Value);
        // list(?g, list(?g, nil())) holds two items, so listlength gives 2.
        Assert.Equal(new[] { "2" }, Rows(g, "SELECT listlength(list(?g, list(?g, nil()))) AS ?n WHERE { ?s <http://ex/age> ?g }"));
    }

    [Fact]
    public void SerializeModelPoolAndQueryAll()
    {
        // Model with the data source removed, keeping only the registered function.
        var m = Model(null);
        m.DataSources.Clear();
        // A rulebase compiled from one CONSTRUCT rule that derives ?y knownBy ?x from ?x knows ?y.
        m.RegisterRuleBase("urn:r", SparqlParser.CompileRulebase("PREFIX ex: <http://ex/> RULEBASE ( CONSTRUCT { ?y ex:knownBy ?x } WHERE { ?x ex:knows ?y } )", m));
        m.RegisterRuleBase("urn:plain", new List<Rule>(m.GetRuleBase("urn:r")));
        var store = new GraphDataSource();
        // Serializes the whole model into an RDF store and reads it back with a new serializer; no
        // warnings and equal rule counts show the rulebases came through.
        var uri = new RdfSerializer(store).Serialize(m);
        var rs = new RdfSerializer(store);
        var m2 = rs.Deserialize<ClientModel>(uri);
        Assert.Empty(rs.Warnings);
        Assert.Equal(m.GetRuleBase("urn:r").Count, m2.GetRuleBase("urn:plain").Count);
        m2.DataSources["d"] = Load(new GraphDataSource());
        // After reading back, both the rule and twice work: b knownBy a, and a's age 30 doubles to
        // 60.
        Assert.Equal(new[] { "http://ex/a 60" }, Rows(m2.Query("RULEBASE <urn:r> SELECT ?x <http://ex/twice>(?g) AS ?t FROM <d> WHERE { <http://ex/b> <http://ex/knownBy> ?x . ?x <http://ex/age> ?g }")));

        // Disposing a pooled model returns it to the pool; disposing it twice or disposing a
        // second model still leaves one pooled, and the next Get returns p1.
        var pool = new ClientModelPool(1);
        ClientModel p1 = pool.Get(), p2 = pool.Get();
        p1.Dispose();
        p1.Dispose();
        p2.Dispose();
        Assert.Equal(1, pool.Count);
        Assert.Same(p1, pool.Get());

        const string q = "SELECT ?n WHERE { ?s <http://ex/name> ?n }";
        m2.DataSources["e"] = new GraphDataSource();
        // QueryAll runs the query over every data source; e is empty, so only d gives rows.
        Assert.Equal(new[] { "Alice", "Bob" }, Rows(m2.QueryAll<SparqlParser>(q)));
        m2.QueryAll<SparqlParser>(q);
        // After QueryAll has run twice, a new parse of the same text on m2 still has no default
        // graphs on its command.
        Assert.Empty(SparqlExpression.Parse(q, m2).Command.DefaultGraphs);
    }
}
