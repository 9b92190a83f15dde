/*
 * Parses a simple ini text into nested Ini objects and writes it back. The root holds the
 * properties that come before any [section] plus a dictionary of sections, and each section is
 * itself an Ini with its own properties. The order lists keep file order for enumeration and
 * saving. SecOrEmpty and GetPropOrDefault give fallbacks instead of nulls, and a string helper
 * splits text at a divider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.VFS;

namespace System
{
	/// <summary>
	/// Sections are Ini instances with Name set; the root's Name is empty, and sections never hold
	/// further sections when loaded.
	/// </summary>
	public class Ini
    {
        // to prevent null reference exceptions
        public static Ini Empty = new Ini();

        #region dictionary

        // our ini form is this:
        //
        // [section]
        // property=value
        // ;a comment
        //
        // it has one covering (virtual) section named "" empty
        // it can have actual [sections]
        // it has "properties" that can live inside the virtual or any actual [section]
        // a [section] cannot have another real [section] inside of it
        // so Ini.Secs = ditionary for each [section] by name
        // and Ini.Secs[name].Props = is a dictionary for each property by name

        public string Name { get; set; }

        /// <summary>
        /// Set only by the file constructor; Save() writes back to this path.
        /// </summary>
        public string FileName { get; set; }

        public Dictionary<string, Ini> Secs { get; set; }

        /// <summary>
        /// Keeps the section names in insertion order alongside Secs; every add must update both,
        /// as Load, SecOrNew and SecClean do.
        /// </summary>
        public List<string> SecsOrder { get; set; }

        public Dictionary<string, string> Props { get; set; }

        public List<string> PropsOrder { get; set; }

        public Ini()
        {
            Secs = new Dictionary<string, Ini>();
            SecsOrder = new List<string>();
            Props = new Dictionary<string, string>();
            PropsOrder = new List<string>();
        }

        /// <summary>
        /// The file is read before FileName is set; a missing file throws from File.ReadAllLines.
        /// </summary>
        public Ini(string fileName)
            : this()
        {
            var lines = System.VFS.File.ReadAllLines(fileName);
            this.Load(lines);
            FileName = fileName;
        }

        public Ini(string[] lines)
            : this()
        {
            this.Load(lines);
        }

        /// <summary>
        /// Returns the shared static Empty instance for a missing section rather than null.
        /// </summary>
        public Ini SecOrEmpty(string name)
        {
            if (Secs.ContainsKey(name))
            {
                return Secs[name];
            }
            return Ini.Empty;
        }

        /// <summary>
        /// Unlike SecClean, an existing section keeps its contents.
        /// </summary>
        public Ini SecOrNew(string name)
        {
            if (Secs.ContainsKey(name))
            {
                return Secs[name];
            }
            var newSec = new Ini { Name = name };
            SecsOrder.Add(name);
            Secs.Add(name, newSec);
            return newSec;
        }

        public string GetPropOrEmpty(string key)
        {
            return GetPropOrDefault(key, string.Empty);
        }

        public string GetPropOrDefault(string key, string value)
        {
            if (Props.ContainsKey(key))
            {
                return Props[key];
            }
            return value;
        }

        /// <summary>
        /// Replaces an existing value, whereas Load appends a duplicate key to the value already
        /// stored.
        /// </summary>
        public void SetProp(string key, string val)
        {
            if (Props.ContainsKey(key))
            {
                Props[key] = val;
            }
            else
            {
                PropsOrder.Add(key);
                Props.Add(key, val);
            }
        }

        public void Clear()
        {
            Secs = new Dictionary<string, Ini>();
            SecsOrder = new List<string>();
            Props = new Dictionary<string, string>();
            PropsOrder = new List<string>();
        }

        /// <summary>
        /// Writes a [Name] header when there is a name, then the properties, then each section
        /// recursively, all in stored order.
        /// </summary>
        public void Save(StringBuilder sb)
        {
            if (!String.IsNullOrEmpty(Name))
            {
                sb.AppendLine("[" + Name + "]");
            }
            // do properties first
            foreach (var propKey in PropsOrder)
            {
                foreach (var part in (Props[propKey] ?? string.Empty).Split('\n'))
                {
                    sb.AppendLine(propKey + "=" + part);
                }
            }
            // then sections
            foreach (var secKey in SecsOrder)
            {
                Secs[secKey].Save(sb);
            }
        }

        public void Save()
        {
            this.Save(this.FileName);
        }

        public void Save(string fileName)
        {
            var sb = new StringBuilder();
            this.Save(sb);

            var txt = sb.ToString();

            // Written as UTF-8, which File.WriteAllText emits with a byte order mark.
            System.IO.File.WriteAllText(fileName, txt, Encoding.UTF8);
        }

        /// <summary>
        /// sec is the section that receives properties; it starts as the root and changes at each
        /// header.
        /// </summary>
        public void Load(string[] lines)
        {
            /// at the end of this process we should have:
            /// a list of named sections, each can have props of their own.
            /// a default "unnamed" section that will contain all key-values appearing befor the first named section is declared.
            
            var sec = this;

            foreach (var line in lines)
            {
                // Only trailing whitespace is removed, so a header or ; comment is recognised only
                // when its marker is the first character.
                var trimmed = line.TrimEnd();

                if (!string.IsNullOrEmpty(trimmed) && !trimmed.StartsWith(";"))
                {
                    if (trimmed.StartsWith("[") && trimmed.EndsWith("]"))
                    {
                        // new [section]
                        var secName = trimmed.Substring(1, trimmed.Length - 2).Trim();

                        // A repeated header reopens the existing section and keeps adding to it.
                        if (Secs.ContainsKey(secName))
                        {
                            sec = Secs[secName];
                        }
                        else
                        {
                            sec = new Ini();
                            sec.Name = secName;
                            SecsOrder.Add(secName);
                            Secs.Add(secName, sec);
                        }
                    }
                    else
                    {
                        // new property
                        var divider = trimmed.IndexOf("=");
                        // Lines without an equals sign are ignored.
                        if (divider >= 0)
                        {
                            // The name is trimmed only at its end while the value is trimmed on
                            // both sides, so "a = 1" stores key a with value 1.
                            var name = trimmed.Substring(0, divider).TrimEnd();
                            var value = trimmed.Substring(divider+1, trimmed.Length - divider-1).Trim();

                            if (sec.Props.ContainsKey(name))
                            {
                                // A repeated key joins the values with a newline: p=1 then p=2
                                // stores "1\n2".
                                sec.Props[name] = sec.Props[name] + "\n" + value;
                            }
                            else
                            {
                                sec.PropsOrder.Add(name);
                                sec.Props.Add(name, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an existing section emptied by Clear, or a new section appended at the end of
        /// the order.
        /// </summary>
        public Ini SecClean(string sName)
        {
            Ini sec = null;

            if (Secs.ContainsKey(sName))
            {
                sec = Secs[sName];
                sec.Clear();
            }
            else
            {
                SecsOrder.Add(sName);
                sec = new Ini();
                sec.Name = sName;
                Secs.Add(sName, sec);
            }

            return sec;
        }

        public override string ToString()
        {
            return string.Format("Ini ({0}, secs={1}, props={2}|{3})", 
                Name,
                Secs.Count,
                Props.Count,
                PropsOrder.Count
                );
        }
        #endregion
    }

    public static class StringsExts
    {
        public static string[] Split2KeyValue(this string @this)
        {
            return Split2(@this, '=', false);
        }

        /// <summary>
        /// Splits at the first divider, or at the last one when last is true: "a=b=c" gives a and
        /// b=c, or a=b and c. Without a divider, or for empty input, both parts are empty.
        /// </summary>
        public static string[] Split2(this string @this, char divider, bool last)
        {
            var ret = new string[]{
                                    string.Empty,
                                    string.Empty
            };

            if (string.IsNullOrEmpty(@this))
            {
                return ret;
            }

            int pos = last ? @this.LastIndexOf(divider) : @this.IndexOf(divider);
            if (pos >= 0)
            {
                ret[0] = @this.Substring(0, pos);
                ret[1] = @this.Substring(pos+1);
            }

            return ret;
        }
    }
}
