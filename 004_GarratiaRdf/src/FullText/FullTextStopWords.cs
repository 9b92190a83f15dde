using System;
using System.IO;
using System.Linq;
using Wintellect.PowerCollections;

namespace Garratia.Rdf.FullText
{
	/// <summary>
	/// Class for accessing list of stop words.
	/// </summary>
	public class FullTextStopWords
	{
		static private Set<string> g_stopWords;

		static FullTextStopWords()
		{
			g_stopWords = new Set<string>();

			try
			{
				using (var fileStream = System.IO.File.OpenRead(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "stop.txt")))
				{
					var reader = new StreamReader(fileStream);
					string s;
					while ((s = reader.ReadLine()) != null)
					{
						int i = s.IndexOf("|");
						if (i != -1)
						{
							s = s.Substring(0, i);
						}
						s = s.Trim();
						if (s.Length > 0)
						{
							g_stopWords.Add(s);
						}
					}
				}
			}
			catch (Exception) { }
		}
		/// <summary>
		/// Tests whether a string is a stop word.
		/// </summary>
		/// <param name="s">String to test.</param>
		/// <returns>True if the string is a stop word; otherwise false.</returns>
		static public bool IsStopWord(string s)
		{
			return g_stopWords.Contains(s.ToLower());
		}

	}
}
