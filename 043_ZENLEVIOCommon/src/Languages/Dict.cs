/*
 * Maps a (source text, addon context) pair to its translation and identifier descriptor. It is
 * filled either from a LangItem list or from a binary-serialized Lang read from a stream.
 * Translate looks up by key, and InverseTranslate goes backward by scanning the values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZENLEVIO.Common.Languages
{
    public class Dict
    {
        private readonly Dictionary<KeyValuePair<string, string>, Tuple<string, LangItem.IdentifierDescriptor>> dict;

        public Dict(int capacity)
        {
            dict = new Dictionary<KeyValuePair<string, string>, Tuple<string, LangItem.IdentifierDescriptor>>(capacity);
        }
        public Dict()
        {
            dict = new Dictionary<KeyValuePair<string, string>, Tuple<string, LangItem.IdentifierDescriptor>>();
        }

        public bool Empty
        { get { return dict.Count == 0; } }

        /// <summary>
        /// Duplicate (Source, Addon) pairs are skipped, so the first item with a given pair wins;
        /// only ArgumentException is caught.
        /// </summary>
        public void SetLangItems(List<LangItem> items)
        {
            foreach (LangItem item in items)
            {
                try
                {
                    dict.Add(new KeyValuePair<string, string>(item.Source, item.Addon), new Tuple<string, LangItem.IdentifierDescriptor>(item.Translation, item.Identifier()));
                }
                catch (ArgumentException)
                { }
            }
        }

        /// <summary>
        /// IsFuzzy is not stored in the dictionary, so rebuilt items always have it false.
        /// </summary>
        public List<LangItem> ToLangItemList()
        {
            List<LangItem> items = new List<LangItem>();

            foreach (var item in dict)
            {
                items.Add(new LangItem(item.Key.Key, item.Key.Value, item.Value.Item1, item.Value.Item2));
            }

            return items;
        }

        /// <summary>
        /// Unlike SetLangItems, a duplicate pair here throws out of the method. The binder limits
        /// which types the stream may contain. Descriptors come back null because that LangItem
        /// field is not serialized.
        /// </summary>
        public void Initialize(Stream stream)
        {
            var deserializer = new BinaryFormatter();
            deserializer.Binder = new LanguageDeserializationBinder();
            Lang langFile = (Lang)deserializer.Deserialize(stream);

            foreach (var item in langFile.TranslationItems)
            {
                dict.Add(new KeyValuePair<string, string>(item.Source, item.Addon), new Tuple<string, LangItem.IdentifierDescriptor>(item.Translation, item.Identifier()));
            }
        }

        public string Translate(string source)
        {
            return Translate(source, "");
        }

        /// <summary>
        /// An absent pair yields an empty string, not the source, so callers can treat empty as a
        /// miss.
        /// </summary>
        public string Translate(string source, string addon)
        {
            var key = new KeyValuePair<string, string>(source, addon);

            Tuple<string, LangItem.IdentifierDescriptor> translation;
            if (!dict.TryGetValue(key, out translation))
            {
                return string.Empty; // Item not found.
            }

            return translation.Item1;
        }

        /// <summary>
        /// Linear scan that returns the source of the first entry, in dictionary enumeration order,
        /// whose translation matches exactly; with no match the input comes back unchanged.
        /// </summary>
        public string InverseTranslate(string invertedTranslation)
        {
            foreach (var item in dict)
            {
                if (item.Value.Item1 == invertedTranslation)
                {
                    var kvp = item.Key;
                    return kvp.Key;
                }
            }
            return invertedTranslation;
        }
    }
}
