using ZENLEVIO.Common.Languages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;


namespace ZENLEVIO.Common
{
    /// <summary>
    /// Restricts BinaryFormatter to the four types a language file may contain; anything else in
    /// the stream, or a type that cannot be resolved, makes deserialization throw a
    /// SerializationException.
    /// </summary>
    public sealed class LanguageDeserializationBinder : SerializationBinder
    {
        /// <summary>
        /// List&lt;LangItem&gt; and LangItem[] are both needed because the serialized list carries
        /// its backing array.
        /// </summary>
        private static readonly HashSet<Type> languageFileTypes = new HashSet<Type>
        {
            typeof(Lang),
            typeof(LangItem),
            typeof(LangItem[]),
            typeof(List<LangItem>)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            var execAssemblyFullName = Assembly.GetExecutingAssembly().FullName;
            // Files written by any version of this assembly with the same public key token are
            // rebound to the running assembly, so older language files still load after a version
            // change; other assembly names pass through unchanged.
            string newAssemblyName = Regex.Replace(assemblyName, @"ZENLEVIO.Common.Translator, Version=[0-9]+.[0-9]+.[0-9]+.[0-9]+, Culture=neutral, PublicKeyToken=19e70c3b485211e1", execAssemblyFullName);
            string newTypeName = Regex.Replace(typeName, @"ZENLEVIO.Common.Translator, Version=[0-9]+.[0-9]+.[0-9]+.[0-9]+, Culture=neutral, PublicKeyToken=19e70c3b485211e1", execAssemblyFullName);
            Type type = Type.GetType(string.Format("{0}, {1}", newTypeName, newAssemblyName));
            // The whitelist check runs after rebinding, so the comparison is against types from
            // the executing assembly.
            if (type == null || !languageFileTypes.Contains(type))
            {
                throw new SerializationException(string.Format("Type \"{0}\" is not expected in a language file.", typeName));
            }
            return type;
        }
    }


    public static class Translator
    {
        public delegate void CustomTranslatorDelegate(string originalText, string context, out string translation);
        static CustomTranslatorDelegate customTranslationFunctionalCallback;
        /// <summary>
        /// A registered callback is always asked first; returning a null translation lets the
        /// built-in dictionary handle the text.
        /// </summary>
        static bool UseCustomTranslator
        {
            get { return customTranslationFunctionalCallback != null; }
        }
        public static void SetCustomTranslationCallback(CustomTranslatorDelegate translationDelegate)
        {
            if (translationDelegate == null)
            {
                customTranslationFunctionalCallback = null;
                return;
            }
            customTranslationFunctionalCallback = translationDelegate;
        }

        [System.Diagnostics.DebuggerDisplay("{SourcePath}: {Symbol}")]
        private class LanguageEntry
        {
            //Filename
            public string SourcePath;

            //Language name Symbol, for example en, en-UK, fi, zh-CHS
            public string Symbol;

            public Lang Language;


            /// <summary>
            /// Symbol is the name as stored when it is a valid culture name, otherwise one of two
            /// legacy mappings or the raw name; LanguageName is then replaced by the culture's
            /// native name, so later name lookups compare against that native name, not the file's.
            /// </summary>
            public LanguageEntry(string sourcePath, Lang language)
            {
                SourcePath = sourcePath;
                try
                {
                    var culture = new System.Globalization.CultureInfo(language.LanguageName);
                    culture.ClearCachedData();
                    Symbol = language.LanguageName;
                }
                catch
                {
                    // Special cases (old translations)
                    if (language.LanguageName.Equals("zh_hant", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Symbol = "zh";
                    }
                    else if (language.LanguageName.Equals("zh_hans", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Symbol = "zh-CHS";
                    }
                    else
                    {
                        Symbol = language.LanguageName;
                    }
                }
                Language = language;
                // Throws CultureNotFoundException when Symbol is not a known culture;
                // LoadLanguageFromStream catches it and reports the load as failed.
                Language.LanguageName = System.Globalization.CultureInfo.GetCultureInfo(Symbol).NativeName;
            }
        }

        /// <summary>
        /// Internal prop to easier manage loaded languages 
        /// </summary>
        private static readonly List<LanguageEntry> languages = new List<LanguageEntry>();
        public static IEnumerable<Lang> LoadedLanguages
        {
            get { return languages.Select(i => i.Language); }
        }



        /// <summary>
        /// Dictionary for Language
        /// </summary>
        private static Dict langItems = null;



        /// <summary>
        /// Var for current language file if we haved loaded any language file
        /// </summary>
        static LanguageEntry currentLanguage = null;
        public static string CurrentLanguageName
        {
            get { return currentLanguage == null ? string.Empty : currentLanguage.Language.LanguageName; }
        }
        public static string CurrentLanguageSymbol
        {
            get { return currentLanguage == null ? string.Empty : currentLanguage.Symbol; }
        }



        /// <summary>
        /// Removes dead references from the list of registered controls
        /// </summary>
        #region cleanup
        private static void CleanupRegisteredTranslatableControls()
        {
            // WeakReference lets registered forms be collected without unregistering; dead entries
            // are pruned here before each add and after each retranslation.
            registeredTranslatableControls.RemoveAll(objRef => objRef == null || !objRef.IsAlive);
        }
        #endregion


        /// <summary>
        /// A weak reference to the controls that are currently registered for receiving retranslation callbacks
        /// </summary>
        static List<WeakReference> registeredTranslatableControls = new List<WeakReference>();
        public static void RegisterTranslation(ITranslatableControl itc)
        {
            if (itc == null)
            {
                return;
            }

            CleanupRegisteredTranslatableControls();
            
            // Prevents duplicate registrations, so one control is retranslated only once per
            // language change.
            if (!registeredTranslatableControls.Exists(objRef => objRef.Target == itc))
            {
                registeredTranslatableControls.Add(new WeakReference(itc));
            }

            // Registration translates immediately, so a control shows the current language without
            // waiting for the next switch.
            itc.Retranslate();
        }
        public static void UnregisterTranslation(ITranslatableControl itc)
        {
            registeredTranslatableControls.RemoveAll(objRef => !objRef.IsAlive || (objRef.Target == itc));
        }

        private static void RetranslateRegisteredControls()
        {
            // Iterates a copy because Retranslate may register or unregister controls and would
            // otherwise modify the list during enumeration.
            foreach (WeakReference objRef in registeredTranslatableControls.ToList())
            {
                ITranslatableControl control = objRef.Target as ITranslatableControl;

                if (control != null)
                {
                    var c = control as Control;
                    // Disposed controls are dropped instead of retranslated; the cleared target is
                    // removed by the cleanup below.
                    if (c != null && c.IsDisposed)
                    {
                        // previous cleanups should've taken care of this, but let us just be extra safe
                        objRef.Target = null;
                    }
                    else
                    {
                        control.Retranslate();
                    }
                }
            }

            CleanupRegisteredTranslatableControls();
        }

        /// <summary>
        /// Loads new language from file, returns false if failed or if language already exists
        /// </summary>
        public static bool LoadLanguage(string filename)
        {
            return LoadLanguage(filename, out _);
        }

        /// <summary>
        /// Loads new language from file, returns false if failed or if language already exists
        /// </summary>
        public static bool LoadLanguage(string filename, out string errorMsg)
        {
            // FileStream throws when the file cannot be opened; that exception is not turned into
            // a false return.
            using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                return LoadLanguageFromStream(stream, filename, out errorMsg);
            }
        }

        /// <summary>
        /// Loads new language from stream, returns false if failed or if language already exists
        /// </summary>
        public static bool LoadLanguageFromStream(Stream stream, string filename)
        {
            return LoadLanguageFromStream(stream, filename, out _);
        }

        /// <summary>
        /// Loads new language from stream, returns false if failed or if language already exists
        /// </summary>
        public static bool LoadLanguageFromStream(Stream stream, string filename, out string errorMsg)
        {
            errorMsg = "";

            // A file path already loaded is rejected with an empty errorMsg, unlike the
            // duplicate-name case.
            if (FindLanguageByFile(filename) != null)
            {
                return false;
            }

            // Deserializing
            try
            {
                var deserializer = new BinaryFormatter();
                deserializer.Binder = new LanguageDeserializationBinder();
                Lang language = (Lang)deserializer.Deserialize(stream);

                // Compares the raw name from the file with loaded entries' native names, since
                // LanguageEntry rewrites LanguageName.
                if (FindLanguageByName(language.LanguageName) != null)
                {
                    errorMsg = string.Format("Language \"{0}\" is already loaded.", language.LanguageName);
                    return false;
                }

                var entry = new LanguageEntry(filename, language);

                languages.Add(entry);
            }
            catch (Exception e)
            {
                errorMsg = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Translates current text to current language
        /// </summary>
        public static string TrContext(string toTranslate, string description)
        {
            // try to use custom translator first (e.g. maybe application wants to have its own translator)
            if (UseCustomTranslator)
            {
                string customTranslation;
                customTranslationFunctionalCallback(toTranslate, description, out customTranslation);
                if (customTranslation != null)
                {
                    return customTranslation;
                }
            }

            // otherwise fall back on own translations
            if (string.IsNullOrEmpty(toTranslate) && string.IsNullOrEmpty(description))
            {
                return "";
            }

            // We haven't loaded any language file so return non-translated text
            if (langItems == null || langItems.Empty)
            {
                return toTranslate;
            }


            string translation = langItems.Translate(toTranslate, description);

            // Missing items and items with an empty translation both fall back to the source text.
            if (String.IsNullOrEmpty(translation))
            {
                return toTranslate;
            }
            return translation;
        }
        /// <summary>
        /// Translation failures fall back to the untranslated text, but string.Format exceptions
        /// from a bad format string or missing argument still propagate.
        /// </summary>
        public static string Tr(string toTranslate, object arg1)
        {
            string translatedString;
            try
            {
                translatedString = Tr(toTranslate);
            }
            catch (Exception)
            {
                translatedString = toTranslate;
            }
            return string.Format(translatedString, arg1);
        }
        public static string Tr(string toTranslate, object arg1, object arg2)
        {
            string translatedString;
            try
            {
                translatedString = Tr(toTranslate);
            }
            catch (Exception)
            {
                translatedString = toTranslate;
            }
            return string.Format(translatedString, arg1, arg2);
        }

        public static string Tr(string toTranslate, params object[] formatParameters)
        {
            string translatedString;
            try
            {
                translatedString = Tr(toTranslate);
            }
            catch (Exception)
            {
                translatedString = toTranslate;
            }
            return string.Format(translatedString, formatParameters);
        }

        public static string Tr(string toTranslate)
        {
            return TrContext(toTranslate, "");
        }


        /// <summary>
        /// Returns the first source whose translation matches, or the input when none does.
        /// </summary>
        public static string InvTr(string toTranslateBack)
        {
            if (String.IsNullOrEmpty(toTranslateBack))
            {
                return "";
            }

            if (langItems == null)
            {
                return toTranslateBack;
            }

            return langItems.InverseTranslate(toTranslateBack);
        }


        /// <summary>
        /// Returns List of loaded languages' symbols, for example "en"
        /// </summary>
        public static List<string> GetLanguageSymbols()
        {
            return languages.Select(l => l.Symbol).ToList();
        }


        /// <summary>
        /// Finds LanguageEntry by sourcePath 
        /// </summary>
        static LanguageEntry FindLanguageByFile(string fileName)
        {
            return languages.Find(i => i.SourcePath.Equals(fileName, StringComparison.CurrentCultureIgnoreCase));
        }

        static LanguageEntry FindLanguageBySymbol(string name)
        {
            return languages.Find(i => i.Symbol.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        static LanguageEntry FindLanguageByName(string name)
        {
            return languages.Find(i => i.Language.LanguageName.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        public static string GetLanguageFormat(string languageSymbol)
        {
            if (string.IsNullOrEmpty(languageSymbol))
            {
                return string.Empty;
            }

            LanguageEntry entry = FindLanguageBySymbol(languageSymbol);
            if (entry == null)
            {
                return string.Empty;
            }

            // Example: symbol "fi" with native name "suomi" gives "Suomi (fi)".
            return string.Format("{0} ({1})", System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(entry.Language.LanguageName), languageSymbol);
        }

        /// <summary>
        /// Set a language and translate the user interface to the given language
        /// </summary>
        /// <param name="language">The language LanguageEntry to set</param>
        static void SetCurrentLanguage(LanguageEntry language)
        {
            langItems = new Dict(language.Language.TranslationItems.Count);
            langItems.SetLangItems(language.Language.TranslationItems);

            currentLanguage = language;

            RetranslateRegisteredControls();
        }


        /// <summary>
        /// Sets current language by name
        /// </summary>
        public static void SetLanguageByName(string langName)
        {
            var lang = FindLanguageByName(langName);
            if (lang != null)
            {
                SetCurrentLanguage(lang);
            }
        }

        /// <summary>
        /// Sets current language by symbol (en, fi, zh-CHS, ...)
        /// </summary>
        public static void SetLanguageBySymbol(string langSymbol)
        {
            var lang = FindLanguageBySymbol(langSymbol);
            if (lang != null)
            {
                SetCurrentLanguage(lang);
            }
        }

        public static bool HasLanguage(string name)
        {
            return (FindLanguageByName(name) != null);
        }

        public static bool HasLanguageSymbol(string symbol)
        {
            return (FindLanguageBySymbol(symbol) != null);
        }


        public static string GetSymbolByName(string name)
        {
            var lang = FindLanguageByName(name);
            if (lang != null)
            {
                return lang.Symbol;
            }
            return string.Empty;
        }

        /// <summary>
        /// Walks up the parent chain, so "en-GB" suits symbol "en"; stops before the invariant
        /// culture so it never matches.
        /// </summary>
        private static bool IsCultureLanguageSuitable(System.Globalization.CultureInfo culture, string name)
        {
            if (String.Equals(culture.Name, name, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return culture.Parent != null && culture.Parent != System.Globalization.CultureInfo.InvariantCulture &&
                IsCultureLanguageSuitable(culture.Parent, name);
        }

        /// <summary>
        /// Prefers keeping the thread's culture, then the installed UI culture, then a culture
        /// built from the symbol, so regional formatting is preserved where possible.
        /// </summary>
        public static void SetThreadUICulture(Thread thread)
        {
            if (currentLanguage == null || string.IsNullOrWhiteSpace(currentLanguage.Symbol))
            {
                // no language file or invalid symbol, use default
                thread.CurrentUICulture = System.Globalization.CultureInfo.InstalledUICulture;
                return;
            }

            string langSymbol = currentLanguage.Symbol;
            if (IsCultureLanguageSuitable(thread.CurrentUICulture, langSymbol))
            {
                // if already suitable, just keep
                return;
            }

            if (IsCultureLanguageSuitable(System.Globalization.CultureInfo.InstalledUICulture, langSymbol))
            {
                // also if system default is suitable use that
                thread.CurrentUICulture = System.Globalization.CultureInfo.InstalledUICulture;
                return;
            }

            // Finally, try to create culture from language file
            // This may throw if invalid language symbol, in such a case use default culture
            try
            {
                thread.CurrentUICulture = new System.Globalization.CultureInfo(langSymbol);
            }
            catch (System.Globalization.CultureNotFoundException)
            {
                thread.CurrentUICulture = System.Globalization.CultureInfo.InstalledUICulture;
            }
        }

        public static void SetCurrentThreadUICulture()
        {
            SetThreadUICulture(Thread.CurrentThread);
        }

        /// <summary>
        /// Tries the installed UI culture and each parent against loaded symbols; "en" is returned
        /// even if no English file is loaded.
        /// </summary>
        public static string FindSystemDefaultLanguage()
        {
            System.Globalization.CultureInfo currentCulture = System.Globalization.CultureInfo.InstalledUICulture;

            while (currentCulture != null && currentCulture != System.Globalization.CultureInfo.InvariantCulture)
            {
                LanguageEntry l = FindLanguageBySymbol(currentCulture.Name);

                if (l != null)
                {
                    return l.Symbol;
                }

                currentCulture = currentCulture.Parent;
            }

            return "en"; // Default Language
        }

    }

    /// <summary>
    /// "text".Tr(): the same translation as Translator.Tr(text). It stands in its own class so that
    /// a one-argument Tr(text) under "using static Translator" still takes the plain overload, not
    /// the format overload (which would read "{0}" in the text as a missing argument).
    /// </summary>
    public static class TranslatorExtensions
    {
        public static string Tr(this string toTranslate)
        {
            return Translator.Tr(toTranslate);
        }
    }
}
