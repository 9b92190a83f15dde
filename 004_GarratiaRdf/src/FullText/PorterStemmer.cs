/*
 * Reduces English words to their stems with the Porter algorithm (steps 1a to 5b), so that
 * "connected", "connecting" and "connection" all become "connect". stemPhrase splits a phrase on
 * anything that is not a letter or digit, drops the stop words, and stems each remaining word.
 * Words of one or two letters are left as they are.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Garratia.Rdf.FullText
{
	public class PorterStemmer : StemmerInterface
	{
		private char[] b;
		private int k;   // end of the current word
		private int j;   // end of the stem being tested

		public List<string> stemPhrase(string phrase)
		{
			List<string> result = new List<string>();
			StringBuilder word = new StringBuilder();
			foreach (char c in phrase + " ")
			{
				if (Char.IsLetterOrDigit(c))
				{
					word.Append(c);
					continue;
				}
				if (word.Length > 0)
				{
					string w = word.ToString().ToLowerInvariant();
					if (!FullTextStopWords.IsStopWord(w))
						result.Add(stemTerm(w));
					word.Length = 0;
				}
			}
			return result;
		}

		public string stemTerm(string s)
		{
			if (s == null || s.Length <= 2) return s;
			b = s.ToLowerInvariant().ToCharArray();
			k = b.Length - 1;
			Step1ab();
			if (k > 0)
			{
				Step1c();
				Step2();
				Step3();
				Step4();
				Step5();
			}
			return new string(b, 0, k + 1);
		}

		private bool IsConsonant(int i)
		{
			switch (b[i])
			{
				case 'a': case 'e': case 'i': case 'o': case 'u':
					return false;
				case 'y':
					return i == 0 || !IsConsonant(i - 1);
				default:
					return true;
			}
		}

		/// <summary>
		/// The number of vowel-consonant sequences in b[0..j].
		/// </summary>
		private int Measure()
		{
			int n = 0, i = 0;
			while (true)
			{
				if (i > j) return n;
				if (!IsConsonant(i)) break;
				i++;
			}
			i++;
			while (true)
			{
				while (true)
				{
					if (i > j) return n;
					if (IsConsonant(i)) break;
					i++;
				}
				i++;
				n++;
				while (true)
				{
					if (i > j) return n;
					if (!IsConsonant(i)) break;
					i++;
				}
				i++;
			}
		}

		private bool VowelInStem()
		{
			for (int i = 0; i <= j; i++)
				if (!IsConsonant(i)) return true;
			return false;
		}

		private bool DoubleConsonant(int i)
		{
			return i >= 1 && b[i] == b[i - 1] && IsConsonant(i);
		}

		/// <summary>
		/// Consonant-vowel-consonant ending at i, where the last consonant is not w, x or y.
		/// </summary>
		private bool Cvc(int i)
		{
			if (i < 2 || !IsConsonant(i) || IsConsonant(i - 1) || !IsConsonant(i - 2)) return false;
			char c = b[i];
			return c != 'w' && c != 'x' && c != 'y';
		}

		private bool Ends(string s)
		{
			int l = s.Length, o = k - l + 1;
			if (o < 0) return false;
			for (int i = 0; i < l; i++)
				if (b[o + i] != s[i]) return false;
			j = k - l;
			return true;
		}

		private void SetTo(string s)
		{
			int l = s.Length, o = j + 1;
			if (o + l > b.Length) Array.Resize(ref b, o + l);
			for (int i = 0; i < l; i++) b[o + i] = s[i];
			k = j + l;
		}

		private void ReplaceIfMeasured(string s)
		{
			if (Measure() > 0) SetTo(s);
		}

		private void Step1ab()
		{
			if (b[k] == 's')
			{
				if (Ends("sses")) k -= 2;
				else if (Ends("ies")) SetTo("i");
				else if (b[k - 1] != 's') k--;
			}
			if (Ends("eed"))
			{
				if (Measure() > 0) k--;
			}
			else if ((Ends("ed") || Ends("ing")) && VowelInStem())
			{
				k = j;
				if (Ends("at")) SetTo("ate");
				else if (Ends("bl")) SetTo("ble");
				else if (Ends("iz")) SetTo("ize");
				else if (DoubleConsonant(k))
				{
					k--;
					char ch = b[k];
					if (ch == 'l' || ch == 's' || ch == 'z') k++;
				}
				else if (Measure() == 1 && Cvc(k))
				{
					j = k;
					SetTo("e");
				}
			}
		}

		private void Step1c()
		{
			if (Ends("y") && VowelInStem()) b[k] = 'i';
		}

		private static readonly string[,] g_Step2 = {
			{ "ational", "ate" }, { "tional", "tion" }, { "enci", "ence" }, { "anci", "ance" }, { "izer", "ize" },
			{ "bli", "ble" }, { "alli", "al" }, { "entli", "ent" }, { "eli", "e" }, { "ousli", "ous" },
			{ "ization", "ize" }, { "ation", "ate" }, { "ator", "ate" }, { "alism", "al" }, { "iveness", "ive" },
			{ "fulness", "ful" }, { "ousness", "ous" }, { "aliti", "al" }, { "iviti", "ive" }, { "biliti", "ble" },
			{ "logi", "log" } };

		private static readonly string[,] g_Step3 = {
			{ "icate", "ic" }, { "ative", "" }, { "alize", "al" }, { "iciti", "ic" }, { "ical", "ic" },
			{ "ful", "" }, { "ness", "" } };

		private static readonly string[] g_Step4 = {
			"al", "ance", "ence", "er", "ic", "able", "ible", "ant", "ement", "ment", "ent", "ion", "ou",
			"ism", "ate", "iti", "ous", "ive", "ize" };

		private void Step2()
		{
			for (int i = 0; i < g_Step2.GetLength(0); i++)
				if (Ends(g_Step2[i, 0]))
				{
					ReplaceIfMeasured(g_Step2[i, 1]);
					return;
				}
		}

		private void Step3()
		{
			for (int i = 0; i < g_Step3.GetLength(0); i++)
				if (Ends(g_Step3[i, 0]))
				{
					ReplaceIfMeasured(g_Step3[i, 1]);
					return;
				}
		}

		private void Step4()
		{
			foreach (string s in g_Step4)
			{
				if (!Ends(s)) continue;
				// "ion" is removed only after s or t
				if (s == "ion" && (j < 0 || (b[j] != 's' && b[j] != 't'))) return;
				if (Measure() > 1) k = j;
				return;
			}
		}

		private void Step5()
		{
			j = k;
			if (b[k] == 'e')
			{
				int a = Measure();
				if (a > 1 || (a == 1 && !Cvc(k - 1))) k--;
			}
			if (b[k] == 'l' && DoubleConsonant(k) && Measure() > 1) k--;
		}
	}
}
