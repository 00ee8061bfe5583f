using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SYSLocalLibrary
{
    /// <summary>
    /// The program's localised strings. Each language's table is the embedded text resource
    /// "SYSLocalLibrary.Strings.&lt;language&gt;.txt" holding one "KEY=text" a line ('#' starts a
    /// comment line). A language without a table, or a key its table lacks, falls back to the
    /// English table; a key found nowhere gives "", as ResourceFetcher gives without a library.
    /// </summary>
    public class ClassResourceManager
    {
        public const string DefaultLanguage = "English";
        const string ResourcePrefix = "SYSLocalLibrary.Strings.";

        readonly Dictionary<string, Dictionary<string, string>> m_tables =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public ClassResourceManager()
        {
            Assembly assembly = typeof(ClassResourceManager).Assembly;
            foreach (string name in assembly.GetManifestResourceNames())
            {
                if (!name.StartsWith(ResourcePrefix) || !name.EndsWith(".txt"))
                    continue;
                string language = name.Substring(ResourcePrefix.Length, name.Length - ResourcePrefix.Length - 4);
                using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                    m_tables[language] = Parse(reader);
            }
        }

        static Dictionary<string, string> Parse(TextReader reader)
        {
            Dictionary<string, string> table = new Dictionary<string, string>();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq <= 0)
                    continue;
                table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return table;
        }

        public string GetString(string key, string language)
        {
            Dictionary<string, string> table;
            string text;
            if (key == null)
                return "";
            if (!string.IsNullOrEmpty(language) && m_tables.TryGetValue(language, out table) && table.TryGetValue(key, out text))
                return text;
            if (m_tables.TryGetValue(DefaultLanguage, out table) && table.TryGetValue(key, out text))
                return text;
            return "";
        }
    }
}
