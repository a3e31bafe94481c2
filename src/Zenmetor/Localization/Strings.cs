using System.Collections.Generic;

namespace Zenmetor.Localization
{
    /// <summary>
    /// The game's texts. Keys are the English texts, and English is the one language shipped; the
    /// Strings sheet holds the keys that are not their own text.
    /// </summary>
    public static class Strings
    {
        class Entry : BaseData
        {
            public string text;
        }

        public static string GetString(string key)
        {
            Dictionary<string, Entry> entries = null;
            ConfigsToData.Load(ref entries, "Strings");
            Entry entry;
            return entries.TryGetValue(key, out entry) ? entry.text : key;
        }
    }
}
