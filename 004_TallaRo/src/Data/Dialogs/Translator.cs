/*
 * Provides text translation by binding at runtime to an external translator assembly through
 * reflection, so the program still runs when that assembly is absent. On first access to Instance,
 * the constructor looks for the assembly beside the entry assembly and then by name, and
 * MapFunctionsToAssembly wraps each public static method it finds in a delegate field. Each public
 * static wrapper calls its delegate when one is bound. Otherwise it falls back to the input text,
 * false or null. Custom callbacks are bridged through a prebuilt delegate of the external
 * library's own type, which forwards to the callback stored in currentCallback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace TallaRo.Data.Dialogs {
  internal class Translator {

    /// <summary>
    /// Stays null until the first read of Instance creates it.
    /// </summary>
    private static Translator instance;

    private Func<string, string> translator;
    private Func<string, string, string> contextualTranslator;
    private Action<string> languageLoader;
    private Func<Stream, string, bool> languageLoadFromStream;
    private Func<string, bool?> languageSymbolChecker;
    private Action<string> languageSetterBySymbol;
    private Action<object> setCustomCallback;

    /// <summary>
    /// Built once in MapFunctionsToAssembly as the external delegate type bound to this object's
    /// CustomTranslate; handed out whenever a non-null callback is set.
    /// </summary>
    private object customTranslationDelegate;
    /// <summary>
    /// The caller's callback that CustomTranslate forwards to; null means no custom translation.
    /// </summary>
    private CustomTranslationCallback currentCallback;

    private Func<List<string>> getLanguageSymbols;

    private Translator() {
      Assembly ea = Assembly.GetEntryAssembly();
      // Without an entry assembly location, neither load is tried, so no delegate is bound and
      // every wrapper uses its fallback.
      if (ea == null || string.IsNullOrEmpty(ea.Location)) return;
      string p = Path.Combine(Path.GetDirectoryName(ea.Location), "FP.Common.Translator.dll");

      // A file beside the entry assembly is tried first; if loading or mapping throws, control
      // falls through to loading by name.
      if (File.Exists(p)) {
        try {
          Assembly assembly = Assembly.LoadFrom(p);
          MapFunctionsToAssembly(assembly);
          return;
        } catch {
        }
      }

      // Failures are swallowed. Fields assigned before an exception keep their values, the rest
      // stay null, and the wrappers fall back for those.
      try {
        Assembly assembly = Assembly.Load("FP.Common.Translator");
        MapFunctionsToAssembly(assembly);
      } catch { }
    }

    /// <summary>
    /// GetType is called with throwOnError true, so a missing type throws here and the
    /// constructor's catch absorbs it.
    /// </summary>
    private void MapFunctionsToAssembly(Assembly translatorAssembly) {
      // common methods
      Type translatorType = translatorAssembly.GetType("FP.Common.Translator", true);

      // method Tr(string text)
      MethodInfo trMI = translatorType.GetMethod("Tr", BindingFlags.Static | BindingFlags.Public, Type.DefaultBinder, new Type[] { typeof(string) }, null);
      if (trMI != null) {
        translator = (text) => {
          object res = trMI.Invoke(null, new object[] { text });
          return res as string;
        };
      }

      // method TrContext(string text, string context)
      MethodInfo trcMI = translatorType.GetMethod("TrContext", BindingFlags.Static | BindingFlags.Public, Type.DefaultBinder, new Type[] { typeof(string), typeof(string) }, null);
      if (trcMI != null) {
        contextualTranslator = (text, context) => {
          object res = trcMI.Invoke(null, new object[] { text, context });
          return res as string;
        };
      }

      // method LoadLanguage(string fileName)
      MethodInfo llMI = translatorType.GetMethod("LoadLanguage", BindingFlags.Static | BindingFlags.Public, Type.DefaultBinder, new Type[] { typeof(string) }, null);
      if (llMI != null) {
        languageLoader = (fileName) => {
          llMI.Invoke(null, new object[] { fileName });
        };
      }

      // method LoadLanguageFromStream(Stream stream, string fileName)
      MethodInfo lrMI = translatorType.GetMethod("LoadLanguageFromStream", BindingFlags.Static | BindingFlags.Public, Type.DefaultBinder, new Type[] { typeof(Stream), typeof(string) }, null);
      if (lrMI != null) {
        languageLoadFromStream = (stream, fileName) => {
          return (bool) lrMI.Invoke(null, new object[] { stream, fileName });
        };
      }

      // method HasLanguageSymbol(string symbol)
      MethodInfo hlsMI = translatorType.GetMethod("HasLanguageSymbol", BindingFlags.Static | BindingFlags.Public, Type.DefaultBinder, new Type[] { typeof(string) }, null);
      if (hlsMI != null) {
        languageSymbolChecker = (symbol) => {
          // The as-cast gives null when the result is not a bool, the same as an unbound checker.
          return hlsMI.Invoke(null, new object[] { symbol }) as bool?;
        };
      }

      // method SetLanguageBySymbol(string symbol)
      MethodInfo slbsMI = translatorType.GetMethod("SetLanguageBySymbol", BindingFlags.Static | BindingFlags.Public, Type.DefaultBinder, new Type[] { typeof(string) }, null);
      if (slbsMI != null) {
        languageSetterBySymbol = (symbol) => {
          slbsMI.Invoke(null, new object[] { symbol });
        };
      }

      // method SetCustomTranslationCallback(CustomTranslationCallback clb)
      MethodInfo sctcMI = translatorType.GetMethod("SetCustomTranslationCallback", BindingFlags.Static | BindingFlags.Public);
      if (sctcMI != null) {
        setCustomCallback = (clb) => {
          sctcMI.Invoke(null, new object[] { clb });
        };

        // The delegate type is read from the external method's parameter, so this code needs no
        // compile-time reference to it. CustomTranslate must match that type's string, string, out
        // string shape or CreateDelegate throws.
        Type delegateType = sctcMI.GetParameters()[0].ParameterType;
        MethodInfo customtt = typeof(Translator).GetMethod("CustomTranslate", BindingFlags.Instance | BindingFlags.NonPublic);
        customTranslationDelegate = Delegate.CreateDelegate(delegateType, this, customtt);
      }

      // GetLanguageSymbols
      MethodInfo gls = translatorType.GetMethod("GetLanguageSymbols", BindingFlags.Static | BindingFlags.Public);
      if (gls != null) {
        getLanguageSymbols = () => {
          return (List<string>)gls.Invoke(null, null);
        };
      }
    }

    public static Translator Instance {
      get {
        if (instance == null) instance = new Translator();
        return instance;
      }
    }

    public static string Tr(string text) {
      // Returns the input unchanged when no translator is bound or it returns null.
      return Instance.translator?.Invoke(text) ?? text;
    }

    public static string TrContext(string text, string context) {
      // Falls back from the contextual lookup to Tr, and from there to the original text.
      return Instance.contextualTranslator?.Invoke(text, context) ?? Tr(text);
    }

    /// <summary>
    /// Only the format string is translated, then the arguments are inserted. For Tr("{0} files",
    /// 3), "{0} files" is looked up and the result gets 3 in place of {0}.
    /// </summary>
    public static string Tr(string format, params object[] args) {
      return new StringBuilder().AppendFormat(Tr(format), args).ToString();
    }

    public static void LoadLanguage(string fileName) {
      Instance.languageLoader?.Invoke(fileName);
    }

    public static bool LoadLanguageFromStream(Stream stream, string fileName) {
      return Instance.languageLoadFromStream?.Invoke(stream, fileName) ?? false;
    }

    public static bool? HasLanguageSymbol(string symbol) {
      // Null means the check is unavailable, which is distinct from false.
      return Instance.languageSymbolChecker?.Invoke(symbol);
    }

    public static void SetLanguageBySymbol(string symbol) {
      Instance.languageSetterBySymbol?.Invoke(symbol);
    }

    public static List<string> GetLanguageSymbols() {
      return Instance.getLanguageSymbols?.Invoke();
    }

    private void CustomTranslate(string original, string context, out string result) {
      // Ensures the out parameter is assigned "" when no callback is stored.
      result = "";
      currentCallback?.Invoke(original, context, out result);
    }

    public delegate void CustomTranslationCallback(string original, string context, out string result);

    public static void SetCustomTranslationCallback(CustomTranslationCallback translationDelegate) {
      // Without the external setter, the callback is not even stored.
      if (Instance.setCustomCallback == null) return;

      Instance.currentCallback = translationDelegate;
      // Null clears the external registration. Otherwise the same prebuilt wrapper is registered,
      // and it reads currentCallback on each call.
      if (translationDelegate == null) {
        Instance.setCustomCallback(null);
      }else {
        Instance.setCustomCallback(Instance.customTranslationDelegate);
      }
    }
  }
}
