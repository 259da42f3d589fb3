/*
 * Turns typed limit text, such as "<=5", "1:10" or "3.5", into a bracketed attribute string that
 * keeps the typed text in quotes, and reads such strings back. Parse first reduces decimals. It
 * then renders the attribute through ToAttributeValue, which validates the text and throws
 * FormatException on bad input. Finally it reparses the attribute with FromAttributeValue, so a
 * parsed instance keeps the quoted, reduced text. Equality and hashing use that text alone; a
 * default instance has null text and counts as empty.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TallaRo.Results
{
   internal struct NumericLimitDefinition
   {
      #region fields

      /// <summary>
      /// Callers swap ',' for '.' before parsing with this, so both decimal separators are accepted
      /// whatever the current culture.
      /// </summary>
      static readonly NumberFormatInfo FloatingPointNumberFormatInfo = new NumberFormatInfo { NumberDecimalSeparator = "." };

      /// <summary>
      /// The operator is a leading run with no digits, dots, whitespace or '-', followed by a
      /// number or Nil; "&gt;= 5" yields "&gt;=" and "5". Operators the switch in ToAttributeValue
      /// does not list throw there.
      /// </summary>
      static readonly Regex OperatorLimitRegex = new Regex( @"^(?<operator>[^\d\.\s-]+)\s*(?<value>([-\d\.,]+)|Nil)$", RegexOptions.Compiled );
      /// <summary>
      /// Splits at the first colon: "-inf:3" gives left "-inf" and right "3".
      /// </summary>
      static readonly Regex RangeLimitRegex = new Regex( @"^(?<left>[^:]+)\s*:\s*(?<right>.+)$", RegexOptions.Compiled );

      /// <summary>
      /// Unanchored and case-insensitive: finds the contents between one of &lt;, (, ~ or ) and one
      /// of &gt;, ), ~ or (, followed by optional quoted text.
      /// </summary>
      static readonly Regex AttributeLimitRegex = new Regex( @"(<|\(|~|\))(?<executor>[^\)\(>~]+)(>|\)|~|\()\s*(""(?<textbox>[^""]*)"")?", RegexOptions.Compiled | RegexOptions.IgnoreCase );

      private string inputText;

      #endregion fields

      #region properties

      public bool IsEmpty
      {
         get { return string.IsNullOrEmpty( inputText ); }
      }

      public string Text
      {
         get { return inputText; }
      }

      #endregion properties

      #region methods

#pragma warning disable 169
      NumericLimitDefinition( string inputText )
      {
         this.inputText = inputText;
      }
#pragma warning restore 169

      /// <summary>
      /// Reduces the floating point precision if possible, not operator nor range text to bring to the display RTI.
      /// </summary>
      static string TryReduceFloatingValues( string value )
      {
         float output;
         Int32 floatingPointPrecision = WelreVio.DRAMEVANSettings.Instance.Options.FloatingPointPrecision;
         // Only text that parses whole as a number is reformatted; with precision 2, "3,14159"
         // becomes "3.14", while operator or range text fails to parse and is returned unchanged.
         if ( float.TryParse( value.Replace( ',', '.' ), NumberStyles.Float, FloatingPointNumberFormatInfo, out output ) )
         {
            return output.ToString( "0." + new string( '#', floatingPointPrecision ), FloatingPointNumberFormatInfo );
         }

         return value;
      }

      public static NumericLimitDefinition FromAttributeValue( string value )
      {
         if ( string.IsNullOrEmpty( value ) )
         {
            return new NumericLimitDefinition();
         }

         Match attributeMatch = AttributeLimitRegex.Match( value );
         if ( attributeMatch.Success )
         {
            // The quoted part holds the text as typed, so it wins over the bracket contents, which
            // may carry formatted values or INF markers.
            if ( attributeMatch.Groups[ "textbox" ].Success )
            {
               return new NumericLimitDefinition( attributeMatch.Groups[ "textbox" ].Value );
            }

            return new NumericLimitDefinition( attributeMatch.Groups[ "executor" ].Value );
         }

         throw new ArgumentException( $"\"{value}\" is not a valid limit definition." );
      }

      public static NumericLimitDefinition Parse( string text, Func< string, string > format )
      {
         if ( string.IsNullOrEmpty( text ) ) //empty
         {
            return new NumericLimitDefinition();
         }

         NumericLimitDefinition data = new NumericLimitDefinition( TryReduceFloatingValues( text ) );
         // Building the attribute validates the text, and reparsing it makes the result hold the
         // quoted text, which is the reduced input.
         return FromAttributeValue( data.ToAttributeValue( format ) );
      }

      static bool StringContainsOrdinalIgnoreCase( [SuppressMessage( "ReSharper", "JoinNullCheckWithUsage" )] string source, string toCheck )
      {
         // A null source gives a null comparison result, which counts as false.
         return source?.IndexOf( toCheck, System.StringComparison.OrdinalIgnoreCase ) >= 0;
      }

      public string ToAttributeValue( Func< string, string > formatValue )
      {
         // Operator text is tried first, then a colon range, then a single value; each result ends
         // with the original text in quotes.
         Match match = OperatorLimitRegex.Match( inputText );
         if ( match.Success )
         {
            switch ( match.Groups[ "operator" ].Value )
            {
               // '<' and '>' close with a parenthesis where '<=' and '>=' use an angle bracket,
               // and "<>5" becomes "~5~". With an identity formatValue, "<=5" gives <-INF,5>
               // "<=5".
               case "<=":
                  return "<-INF," + formatValue( match.Groups[ "value" ].Value ) + "> \"" + inputText + "\"";
               case ">=":
                  return "<" + formatValue( match.Groups[ "value" ].Value ) + ",+INF> \"" + inputText + "\"";
               case "==":
                  return "<" + formatValue( match.Groups[ "value" ].Value ) + "> \"" + inputText + "\"";
               case "<":
                  return "<-INF," + formatValue( match.Groups[ "value" ].Value ) + ") \"" + inputText + "\"";
               case ">":
                  return "(" + formatValue( match.Groups[ "value" ].Value ) + ",+INF> \"" + inputText + "\"";
               case "<>":
                  return "~" + formatValue( match.Groups[ "value" ].Value ) + "~ \"" + inputText + "\"";
               default:
                  throw new FormatException( "Unknown relation operator in limit definition: '" + match.Groups[ "operator" ].Value + "'." );
            }
         }

         if ( ( match = RangeLimitRegex.Match( inputText ) ).Success )
         {
            // Only an exact "-inf" becomes -INF on the left; on the right only "inf" becomes +INF,
            // and any right side holding both "inf" and "-" is rejected next.
            string left = match.Groups[ "left" ].Value.Equals( "-inf", System.StringComparison.OrdinalIgnoreCase ) ? "-INF" : formatValue( match.Groups[ "left" ].Value );

            if ( StringContainsOrdinalIgnoreCase( match.Groups[ "right" ].Value, "inf" ) && StringContainsOrdinalIgnoreCase( match.Groups[ "right" ].Value, "-" ) )
            {
               throw new FormatException( "Negative infinity is not a valid upper range boundary" );
            }

            string right = match.Groups[ "right" ].Value.Equals( "inf", System.StringComparison.OrdinalIgnoreCase ) ? "+INF" : formatValue( match.Groups[ "right" ].Value );
            float leftValue;
            // Infinity is looked for in the rendered bound, but finite numbers are parsed from the
            // raw group text, with ',' read as '.'.
            if ( StringContainsOrdinalIgnoreCase( left, "inf" ) )
            {
               leftValue = StringContainsOrdinalIgnoreCase( left, "-" ) ? float.NegativeInfinity : float.PositiveInfinity;
            }
            else if ( !float.TryParse( match.Groups[ "left" ].Value.Replace( ',', '.' ), NumberStyles.Float, FloatingPointNumberFormatInfo, out leftValue ) )
            {
               throw new FormatException( $"Invalid lower range boundary value definition ({left})." );
            }

            float rightValue;
            if ( StringContainsOrdinalIgnoreCase( right, "inf" ) )
            {
               rightValue = StringContainsOrdinalIgnoreCase( right, "-" ) ? float.NegativeInfinity : float.PositiveInfinity;
            }
            else if ( !float.TryParse( match.Groups[ "right" ].Value.Replace( ',', '.' ), NumberStyles.Float, FloatingPointNumberFormatInfo, out rightValue ) )
            {
               throw new FormatException( $"Invalid upper range boundary value definition ({right})." );
            }

            // Equal bounds pass; "5:1" throws.
            if ( leftValue > rightValue )
            {
               throw new FormatException( "Invalid range boundaries. Lower boundary must be less than upper one." );
            }

            return "<" + left + "," + right + "> \"" + inputText + "\"";
         }

         // Anything else is a single value: with an identity formatValue, "3.5" gives <3.5> "3.5".
         return "<" + formatValue( inputText ) + "> \"" + inputText + "\"";
      }

      public override string ToString()
      {
         return inputText;
      }

      public override bool Equals( object obj )
      {
         if ( !( obj is NumericLimitDefinition ) )
         {
            return false;
         }

         return Equals( ( NumericLimitDefinition )obj );
      }

      public bool Equals( NumericLimitDefinition other )
      {
         // Ordinal text comparison; GetHashCode below hashes the same text, with 0 for null, so
         // the two agree.
         return string.Equals( inputText, other.inputText );
      }

      public static bool operator ==( NumericLimitDefinition lhs, NumericLimitDefinition rhs )
      {
         return lhs.Equals( rhs );
      }

      public static bool operator !=( NumericLimitDefinition lhs, NumericLimitDefinition rhs )
      {
         return !lhs.Equals( rhs );
      }

      public override int GetHashCode()
      {
         return inputText?.GetHashCode() ?? 0;
      }

      #endregion methods
   }
}
