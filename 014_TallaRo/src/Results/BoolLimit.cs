/*
 * Holds an optional true/false limit and keeps a combo-box presenter in step with it. Value's
 * setter asks CanChange first. An approved change is stored, the presenter is rebuilt and Changed
 * is raised. A vetoed change only rebuilds the presenter, so the old value shows again. Picks in
 * the combo box go back through the same setter.
 */
using System;
using TallaRo.Controls;
// ReSharper disable InconsistentNaming

namespace TallaRo.Results
{
   public class BoolLimit : IResultLimit
   {
      #region fields

      private bool? value;

      #endregion fields

      #region events

      public event Func<bool> CanChange;

      public event Action<IResultLimit> Changed;

      #endregion events

      #region properties

      public bool? Value
      {
         get { return value; }
         set
         {
            if ( this.value != value )
            {
               if ( OnCanChange() )
               {
                  this.value = value;
                  OnChanged();
               }
               else
               {
                  InvalidatePresenter();
               }
            }
         }
      }

      public bool IsEmpty
      {
         get { return value == null; }
      }

      bool OnCanChange()
      {
         // With no subscribers the change is allowed; with several, invoking the delegate returns
         // the last handler's result.
         return CanChange != null ? CanChange() : true;
      }

      void OnChanged()
      {
         InvalidatePresenter();
         if ( Changed != null ) { Changed( this ); }
      }

      public void InvalidatePresenter()
      {
         Presenter.Clear();
         // A null value shows as the empty item, because a null Nullable gives an empty string
         // from ToString; picking that item fails TryParse and sets Value back to null.
         Presenter.AddComboBox( value.ToString(), new string[]
         {
            string.Empty, bool.TrueString, bool.FalseString
         }
            , itemValue => //setter
         {
            bool b;
            if ( bool.TryParse( itemValue, out b ) )
            {
               Value = b;
            }
            else
            {
               Value = null;
            }
         } );
      }

      public LimitPresenter Presenter { get; set; }

      #endregion properties

      #region methods

      public BoolLimit( bool? value )
      {
         Presenter = new LimitPresenter();
         // The field already starts null, so a null argument makes this setter do nothing; the
         // next line builds the presenter anyway.
         Value = value;
         InvalidatePresenter();
      }

      public static BoolLimit FromAttribute( string attributeText )
      {
         bool? value = ConvertAttributeText( attributeText );
         return new BoolLimit( value );
      }

      static bool? ConvertAttributeText( string text )
      {
         bool result;
         // Brackets are trimmed before parsing, so "<True>" gives true, while "<>", blank or other
         // text gives null.
         if ( ( !String.IsNullOrWhiteSpace( text ) ) && ( bool.TryParse( text.Trim( '<', '>' ), out result ) ) )
         {
            return result;
         }

         return null;
      }

      /// <summary>
      /// Converts the value of the instance to its equivalent string representation.
      /// </summary>
      /// <returns>
      /// The value of the instance converted to string.
      /// </returns>
      public string ToAttributeContent()
      {
         // A null Value concatenates as nothing, giving "<>", which FromAttribute reads back as
         // null.
         return String.Concat( "<", Value, ">" );
      }

      #endregion methods
   }
}
