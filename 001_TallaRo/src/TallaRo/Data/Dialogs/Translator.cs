/*
 * Gives the application optional translation by loading an external translator assembly at run
 * time and binding its public static methods through reflection. The lazily built singleton maps
 * each method it finds to a private delegate field. The public static wrappers call those
 * delegates and fall back when a method or the whole assembly is missing: text comes back
 * untranslated, stream loading reports false, and symbol queries return null. A custom callback
 * can be registered, which the external library invokes through this instance's CustomTranslate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace TallaRo.Data.Dialogs
{
    // FP.Common.Translator assembly can be loaded from the main directory or from AppDomain. 
    internal class Translator
    {
        /// <summary>
        /// Its signature matches CustomTranslate, so a registered callback receives exactly the
        /// arguments the external library passes in.
        /// </summary>
        public delegate void CustomTranslationCallback(string original, string context, out string result);

        /// <summary>
        /// Cached singleton, created on the first read of Instance.
        /// </summary>
        private static Translator instance;

        /// <summary>
        /// Tries the assembly file beside the entry executable first, then a load by assembly name.
        /// Every failure is swallowed, which leaves the delegate fields null.
        /// </summary>
        private Translator()
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            // With no entry assembly or no location, the constructor returns before either load
            // attempt, so the name-based fallback is skipped as well.
            if (entryAssembly == null || string.IsNullOrEmpty(entryAssembly.Location))
                return;

            var dir = Path.GetDirectoryName(entryAssembly.Location);

            var translatorPath = Path.Combine(dir, "FP.Common.Translator.dll");
            if (File.Exists(translatorPath))
            {
                try
                {
                    var translatorAssembly = Assembly.LoadFrom(translatorPath);
                    MapFunctionsToAssembly(translatorAssembly);
                    // Returning here on success keeps the name-based load from running as well.
                    return;
                }
                catch
                {

                }
            }
            
            // Reached when the file is absent or loading or mapping it threw. A missing assembly
            // throws here and is swallowed.
            try
            {
                var translatorAssembly = Assembly.Load("FP.Common.Translator");
                MapFunctionsToAssembly(translatorAssembly);
            }
            catch { }

        }

        /// <summary>
        /// Passing true to GetType makes a missing type throw, which the constructor catches. Each
        /// member is looked up by its exact parameter types, and any member that is not found
        /// leaves its field null.
        /// </summary>
        private void MapFunctionsToAssembly(Assembly translatorAssembly)
        {
            var translatorType = translatorAssembly.GetType("FP.Common.Translator", true);

            var translatorMethodInfo = translatorType.GetMethod("Tr", BindingFlags.Static | BindingFlags.Public, Type.DefaultBinder, new[]{typeof(string)}, null);
            if (translatorMethodInfo != null)
                this.translator = (s) => translatorMethodInfo.Invoke(null, new[] { s }) as string;

            var contextualTranslatorMethodInfo = translatorType.GetMethod("TrContext", BindingFlags.Static | BindingFlags.Public, Type.DefaultBinder, new[] { typeof(string), typeof(string) }, null);
            if (contextualTranslatorMethodInfo != null)
                this.contextualTranslator = (text, context) => contextualTranslatorMethodInfo.Invoke(null, new[] { text, context }) as string;

            var languageLoaderMethodInfo = translatorType.GetMethod("LoadLanguage", BindingFlags.Static | BindingFlags.Public, Type.DefaultBinder, new[] { typeof(string) }, null);
            if (languageLoaderMethodInfo != null)
                this.languageLoader = fileName => languageLoaderMethodInfo.Invoke(null, new object[] { fileName });

            var languageLoadFromStreamMethodInfo = translatorType.GetMethod("LoadLanguageFromStream", BindingFlags.Static | BindingFlags.Public, Type.DefaultBinder, new[] { typeof(Stream), typeof(string) }, null);
            if (languageLoadFromStreamMethodInfo != null)
                this.languageLoadFromStream = (stream, fileName) => (bool) languageLoadFromStreamMethodInfo.Invoke(null, new object[] { stream, fileName });

            var languageSymbolCheckerMethodInfo = translatorType.GetMethod("HasLanguageSymbol", BindingFlags.Static | BindingFlags.Public, Type.DefaultBinder, new[] { typeof(string) }, null);
            if (languageSymbolCheckerMethodInfo != null)
                this.languageSymbolChecker = (symbol) => languageSymbolCheckerMethodInfo.Invoke(null, new object[] { symbol }) as bool?;

            var languageSetterBySymbolMethodInfo = translatorType.GetMethod("SetLanguageBySymbol", BindingFlags.Static | BindingFlags.Public, Type.DefaultBinder, new[] { typeof(string) }, null);
            if (languageSetterBySymbolMethodInfo != null)
                this.languageSetterBySymbol = (symbol) => languageSetterBySymbolMethodInfo.Invoke(null, new object[] { symbol });

            var customTranslationCallbackSetter = translatorType.GetMethod("SetCustomTranslationCallback", BindingFlags.Static | BindingFlags.Public);
            if (customTranslationCallbackSetter != null)
            {
                this.setCustomCallback = clb => customTranslationCallbackSetter.Invoke(null, new[] { clb });
                // The callback setter's parameter is a delegate type defined in the external
                // assembly and unknown at compile time. CreateDelegate binds this instance's
                // private CustomTranslate to that type, so the library can call it. A signature
                // mismatch makes CreateDelegate throw.
                var parameterType = customTranslationCallbackSetter.GetParameters()[0].ParameterType;

                var del = typeof(Translator).GetMethod("CustomTranslate", BindingFlags.Instance | BindingFlags.NonPublic);
                this.customTranslationDelegate = Delegate.CreateDelegate(parameterType, this, del);
            }

            var getLanguageSymbolsMethodInfo = translatorType.GetMethod("GetLanguageSymbols", BindingFlags.Static | BindingFlags.Public);
            if (getLanguageSymbolsMethodInfo != null)
                this.getLanguageSymbols = () => (List<string>)getLanguageSymbolsMethodInfo.Invoke(null, null);
        }

        public static Translator Instance => instance ?? (instance = new Translator());

        /// <summary>
        /// If no translator is mapped, or it returns null, the input text is returned unchanged.
        /// </summary>
        public static string Tr(string text) => Instance.translator?.Invoke(text) ?? text;

        /// <summary>
        /// Falls back to the context-free Tr when no contextual method was mapped or it returned
        /// null.
        /// </summary>
        public static string TrContext(string text, string context) => Instance.contextualTranslator?.Invoke(text, context) ?? Tr(text);

        /// <summary>
        /// The format string itself is the translation key and is translated before substitution.
        /// For example, Tr("(Current: {0})", 5) looks up "(Current: {0})" and then yields
        /// "(Current: 5)".
        /// </summary>
        public static string Tr(string format, params object[] args) => new StringBuilder().AppendFormat(Tr(format), args).ToString();

        public static void LoadLanguage(string fileName)
        {
            Instance.languageLoader?.Invoke(fileName);
        }

        public static bool LoadLanguageFromStream(Stream stream, string fileName) => Instance.languageLoadFromStream?.Invoke(stream, fileName) ?? false;

        public static bool? HasLanguageSymbol(string symbol) => Instance.languageSymbolChecker?.Invoke(symbol);

        public static void SetLanguageBySymbol(string symbol)
        {
            Instance.languageSetterBySymbol?.Invoke(symbol);
        }

        public static List<string> GetLanguageSymbols() => Instance.getLanguageSymbols?.Invoke();

        private void CustomTranslate(string original, string context, out string result)
        {
            // An out parameter must be assigned even when no callback is set, so the library
            // receives an empty string in that case.
            result = "";
            currentCallback?.Invoke(original, context, out result);
        }

        /// <summary>
        /// Does nothing when the library has no setter, and in that case currentCallback is not
        /// stored. Passing null unregisters the callback in the library. Any other value registers
        /// the fixed bridging delegate, which forwards to whichever callback is current.
        /// </summary>
        public static void SetCustomTranslationCallback(CustomTranslationCallback translationDelegate)
        {
            if (Instance.setCustomCallback == null)
                return;

            Instance.currentCallback = translationDelegate;
            if (translationDelegate == null)
            {
                Instance.setCustomCallback(null);
            }
            else
                Instance.setCustomCallback(Instance.customTranslationDelegate);
        }

        /// <summary>
        /// Each field stays null unless MapFunctionsToAssembly found the matching library method. A
        /// null field triggers the fallback in the corresponding static wrapper.
        /// </summary>
        private Func<string, string> translator;
        private Func<string, string, string> contextualTranslator;
        private Action<string> languageLoader;
        private Func<Stream, string, bool> languageLoadFromStream;
        private Func<string, bool?> languageSymbolChecker;
        private Action<string> languageSetterBySymbol;
        private Action<object> setCustomCallback;
        /// <summary>
        /// Holds the library-typed delegate bound to CustomTranslate. It is built once and reused
        /// on every registration.
        /// </summary>
        private object customTranslationDelegate;
        /// <summary>
        /// The user callback that CustomTranslate forwards to. It is replaced on each
        /// SetCustomTranslationCallback call.
        /// </summary>
        private CustomTranslationCallback currentCallback;
        private Func<List<string>> getLanguageSymbols;
    }
}
