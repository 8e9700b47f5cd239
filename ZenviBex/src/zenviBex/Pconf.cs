using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace zenviBex
{
    /// <summary>
    /// A configuration file of dotted keys, one "key = value" a line, as the network server reads
    /// it. A value is an integer, true or false, or a string in double quotes (\\, \", \n and \r
    /// escaped). Blank lines and lines starting with # are skipped; any other line that does not
    /// parse makes Load throw FormatException. Both PconfTypes are stored as this plain text.
    /// </summary>
    public class Pconf
    {
        public enum PconfType
        {
            ANONYMOUS_ENCRYPTED,
            Dictionary
        }

        // Rendered in key order, so keys of one group stay together.
        SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        // Held open from Load(file, type, true) until RenderPCLocked or Unlock.
        FileStream lockStream;

        public FileInfo File { get; private set; }

        public Pconf(PconfType type)
        {
        }

        public Pconf(FileInfo file, PconfType type)
        {
            File = file;
        }

        public IEnumerable<string> Keys
        {
            get { return values.Keys; }
        }

        public void Load()
        {
            // Shared for writing too, so the file can be read while another handle has it locked.
            using (StreamReader sr = new StreamReader(new FileStream(File.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                values = Parse(sr.ReadToEnd());
        }

        /// <summary>
        /// With lockFile the file stays open for writing and shared only for reading, and one byte
        /// far past its end is locked, so other writers and other lockers (in this process or
        /// another) fail with IOException until RenderPCLocked or Unlock.
        /// </summary>
        public void Load(FileInfo file, PconfType type, bool lockFile)
        {
            File = file;
            if (!lockFile)
            {
                Load();
                return;
            }

            lockStream = new FileStream(file.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            try
            {
                lockStream.Lock(int.MaxValue, 1);
                values = Parse(new StreamReader(lockStream, Encoding.UTF8, true, 1024, true).ReadToEnd());
            }
            catch
            {
                lockStream.Dispose();
                lockStream = null;
                throw;
            }
        }

        public void Reload()
        {
            Load();
        }

        public static void RenderPCLocked(ref Pconf pc)
        {
            if (pc.lockStream == null)
                throw new InvalidOperationException("The configuration file is not locked");
            byte[] text = new UTF8Encoding(false).GetBytes(pc.RenderPC());
            pc.lockStream.SetLength(0);
            pc.lockStream.Write(text, 0, text.Length);
            Unlock(ref pc);
        }

        public static void Unlock(ref Pconf pc)
        {
            if (pc.lockStream == null)
                return;
            pc.lockStream.Dispose();
            pc.lockStream = null;
        }

        public string RenderPC()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values)
                sb.Append(kv.Key).Append(" = ").Append(Render(kv.Value)).Append(Environment.NewLine);
            return sb.ToString();
        }

        public bool Exists(string key)
        {
            return values.ContainsKey(key);
        }

        public void Remove(string key)
        {
            values.Remove(key);
        }

        public string Get(string key, string def)
        {
            object v;
            if (!values.TryGetValue(key, out v))
                return def;
            return v as string ?? Render(v);
        }

        public int Get(string key, int def)
        {
            object v;
            return values.TryGetValue(key, out v) && v is int ? (int)v : def;
        }

        public bool Get(string key, bool def)
        {
            object v;
            return values.TryGetValue(key, out v) && v is bool ? (bool)v : def;
        }

        public void Set(string key, string value)
        {
            Set(key, value, false);
        }

        /// <summary>
        /// The value is stored as a string even where it looks like a number or a boolean.
        /// </summary>
        public void Set(string key, string value, bool parse)
        {
            values[key] = value;
        }

        public void Set(string key, int value)
        {
            values[key] = value;
        }

        public void Set(string key, bool value)
        {
            values[key] = value;
        }

        static string Render(object v)
        {
            if (v is bool)
                return (bool)v ? "true" : "false";
            if (v is int)
                return ((int)v).ToString(CultureInfo.InvariantCulture);
            return "\"" + ((string)v).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"";
        }

        static SortedDictionary<string, object> Parse(string text)
        {
            SortedDictionary<string, object> parsed = new SortedDictionary<string, object>(StringComparer.Ordinal);
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line[0] == '#')
                    continue;
                int eq = line.IndexOf('=');
                string key = eq > 0 ? line.Substring(0, eq).Trim() : "";
                if (key.Length == 0 || key.IndexOfAny(new char[] { ' ', '\t' }) >= 0)
                    throw new FormatException("Line " + (i + 1) + ": expected key = value");
                try
                {
                    parsed[key] = ParseValue(line.Substring(eq + 1).Trim());
                }
                catch (FormatException ex)
                {
                    throw new FormatException("Line " + (i + 1) + ": " + ex.Message);
                }
            }
            return parsed;
        }

        static object ParseValue(string text)
        {
            int n;
            if (text == "true" || text == "false")
                return text == "true";
            if (int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out n))
                return n;
            if (text.Length < 2 || text[0] != '"' || text[text.Length - 1] != '"')
                throw new FormatException("bad value " + text);

            StringBuilder sb = new StringBuilder();
            for (int i = 1; i < text.Length - 1; i++)
            {
                char c = text[i];
                if (c == '"')
                    throw new FormatException("unescaped quote in " + text);
                if (c == '\\')
                {
                    if (++i == text.Length - 1)
                        throw new FormatException("bad escape in " + text);
                    c = text[i] == 'n' ? '\n' : text[i] == 'r' ? '\r' : text[i];
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
