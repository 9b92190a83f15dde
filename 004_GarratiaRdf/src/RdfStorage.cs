/*
 * Abstracts a place that a DataSource can be loaded from, saved to or removed from. The
 * file-backed version stores RDF/XML. Load parses the file into the given source. Save overwrites
 * the file with the source. Delete reads the file into a new graph, removes the source's
 * statements from it and writes the rest back.
 */
using System;
using System.IO;

namespace Garratia.Rdf
{
	// abstract representation of a place from which an RdfSource can read and into which one can write
	public abstract class RdfStorage : IDisposable
	{
		public abstract void Load(DataSource datasource);
		public abstract void Save(DataSource datasource);
		public abstract void Delete(DataSource datasource);

		public abstract void Dispose();
	}

	// Store the data in a file
	public class RdfFileStorage : RdfStorage
	{

        public string Filename
        {
            get;
            private set;
        }

		public RdfFileStorage(string filename)
		{
			this.Filename = filename;
		}

		/// <summary>
		/// Opens the file read-only and fails if it does not exist.
		/// </summary>
		public override void Load(DataSource datasource)
		{
			using (FileStream f = File.Open(this.Filename, FileMode.Open, FileAccess.Read))
			{
				datasource.Read<RdfXmlReader>(new StreamReader(f));
				f.Close();
			}
		}

		/// <summary>
		/// FileMode.Create truncates an existing file, so earlier content is replaced entirely.
		/// </summary>
		public override void Save(DataSource datasource)
		{
			FileStream f = File.Open(this.Filename, FileMode.Create, FileAccess.ReadWrite);
			datasource.Format<RdfXmlFormatter>(new StreamWriter(f));
			f.Close();
		}

		public override void Delete(DataSource datasource)
		{
			GraphDataSource ds = new GraphDataSource();
            // The file name is made absolute so it can be turned into a Uri.
            ds.Read<RdfXmlReader>(new Uri(Path.GetFullPath(Filename)));
			ds.Remove(datasource.GetStatements());
			FileStream f = File.Open(this.Filename, FileMode.Create, FileAccess.ReadWrite);
			ds.Format<RdfXmlFormatter>(new StreamWriter(f));
			f.Close();
		}

        /// <summary>
        /// No handle outlives a single call, so nothing is released here.
        /// </summary>
        public override void Dispose()
        {
        }
	}

}
