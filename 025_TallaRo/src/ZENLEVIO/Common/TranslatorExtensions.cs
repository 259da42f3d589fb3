namespace ZENLEVIO.Common
{
    /// <summary>
    /// <see cref="Translator.Tr(string)"/> as an extension method: "OK".Tr().
    /// </summary>
    public static class TranslatorExtensions
    {
        public static string Tr(this string text)
        {
            return Translator.Tr(text);
        }
    }
}
