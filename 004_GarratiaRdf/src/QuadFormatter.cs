/*
 * Writes each statement as one line of four space-separated terms ending in a period, using the
 * inherited Write for each term. Statements come from the list given at construction or, if none,
 * from the data source queried with every argument null. Any statement missing a part stops the
 * whole write.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Garratia.Rdf
{
	public class QuadFormatter : NTriplesFormatter
	{
		public QuadFormatter()
		{
		}

		public QuadFormatter(DataSource datasource, RdfFormatterOptions options)
			: base(datasource, options)
		{
		}

		public QuadFormatter(IEnumerable<Statement> statements)
			: this(statements, null)
		{
		}

		public QuadFormatter(IEnumerable<Statement> statements, RdfFormatterOptions options)
		{
			m_Options = options;
		    _statements = statements;
		}

		public override void Write(TextWriter textWriter)
		{
			// The fetched statements are stored in the field, so later Write calls reuse them.
			if (_statements == null)
				_statements = DataSource.GetStatements((RdfUri) null, (RdfUri) null, (RdfUri) null, (RdfValue) null);

			// Zero-based position of the current statement, used only in the error message.
			int i = 0;
			foreach (Statement statement in _statements)
			{
				// Any failure is rethrown wrapped, with the position and the statement text; the
				// first statement is reported as 0.
				try
				{
					if (statement.Subject == (RdfValue)null)
						throw new ArgumentNullException("Subject");
					if (statement.Predicate == (RdfValue)null)
						throw new ArgumentNullException("Predicate");
					if (statement.Object == null)
						throw new ArgumentNullException("Object");
					if (statement.Context == (RdfValue)null)
						throw new ArgumentNullException("Context");

					// Subject
					Write(textWriter, statement.Subject);
					textWriter.Write(" ");

					// Predicate
					Write(textWriter, statement.Predicate);
					textWriter.Write(" ");

					// Object
					Write(textWriter, statement.Object);
					textWriter.Write(" ");

					// Context
					Write(textWriter, statement.Context);
					textWriter.WriteLine(".");

				}
				catch (Exception ex)
				{
					throw new Exception(string.Format("Exception generated while writing statement {0}: {1}", i, statement.ToString()), ex);
				}

				i++;
			}
		}
	}
}
