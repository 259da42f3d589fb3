using Translate = ZENLEVIO.Common.Translator;
using System;

namespace WelreVio
{
  public static class UserLevelExtensions
  {
    /// <summary>
    /// Levels without a case fall back to the enum name, untranslated.
    /// </summary>
    public static string ToTranslatedString(this UserLevel level)
    {
      switch (level)
      {
        case UserLevel.Basic:
          return Translate.Tr("Basic");
        case UserLevel.Advanced:
          return Translate.Tr("Advanced");
        case UserLevel.Expert:
          return Translate.Tr("Expert");
        default:
          return level.ToString();
      }
    }
    public static string ToTranslatedStringFull(this UserLevel level)
    {
      switch (level)
      {
        case UserLevel.Basic:
        case UserLevel.Advanced:
          {
            return level.ToTranslatedString();
          }
        case UserLevel.Expert:
          {
            // Expert is shown with its Scientific alias in the full form only.
            return Translate.Tr("Expert") + " / " + Translate.Tr("Scientific");
          }
        default:
          {
            return level.ToString();
          }
      }
    }

    public static string GetTranslatedDescription(this UserLevel level, bool wrapTheDescription = false)
    {
      string result;
      switch (level)
      {
        case UserLevel.Basic:
          result = "" + Translate.Tr("Designed for production engineers who want to quickly build simple machine vision projects without devoting much time to learning the full capabilities of the software.");
          break;
        case UserLevel.Advanced:
          result = "" + Translate.Tr("Designed for professional machine vision engineers, who also implement challenging and complex projects.");
          break;
        case UserLevel.Expert:
          result = "" + Translate.Tr("Gives access to experimental and scientific filters, which are not recommended for typical machine vision applications, but might be useful for research purposes.");
          break;
        default:
          return string.Empty;
      }
      if (wrapTheDescription && !string.IsNullOrEmpty(result))
      {
        // Breaks at the first space at or after the midpoint, giving two roughly equal lines. Text
        // with no later space stays on one line.
        var center = result.Length / 2;
        var wrapPos = result.IndexOf(' ', center);
        if (wrapPos >= 0)
        {
          string part1 = result.Substring(0, wrapPos);
          string part2 = result.Substring(wrapPos + 1);
          result = part1 + Environment.NewLine + part2;
        }
      }
      return result;
    }
  }
}
