using System;
using System.Collections.Generic;
using System.Linq;
// ReSharper disable InconsistentNaming

namespace TallaRo.Results
{
   /// <summary>
   /// Single element of a property path.
   /// </summary>
   public struct PropertyPathElement
   {
      public static readonly PropertyPathElement Empty;

      /// <summary>
      /// -1 for element being property
      /// </summary>
      private readonly int arrayIndex;

      #region properties

      public string PropertyName { get; }

      /// <summary>
      /// null if <see cref="IsArrayElement"/> is false or <see cref="IsPropertyElement"/> is true.
      /// </summary>
      public int? ArrayIndex => IsArrayElement ? arrayIndex : ( int? )null;

      /// <summary>
      /// A property element stores -1 here, so only index elements count as array elements.
      /// </summary>
      public bool IsArrayElement => arrayIndex >= 0;

      public bool IsPropertyElement => !string.IsNullOrEmpty( PropertyName );

      /// <summary>
      /// True only for the default instance, whose name is null and index 0; an index element built
      /// with 0 has an empty name and does not report empty.
      /// </summary>
      public bool IsEmpty => PropertyName == null && arrayIndex == 0;

      #endregion properties

      #region methods

      public PropertyPathElement( string propertyName )
      {
         if ( propertyName == null )
         {
            throw new ArgumentNullException( nameof( propertyName ) );
         }

         if ( string.IsNullOrEmpty( propertyName ) )
         {
            throw new ArgumentException( $"{nameof( propertyName )} cannot be an empty string.", nameof( propertyName ) );
         }

         if ( propertyName.Contains( "." ) )
         {
            throw new ArgumentException( $"Invalid property name '{propertyName}'. Name cannot contain dots (.)." );
         }

         PropertyName = propertyName;
         arrayIndex = -1;
      }

      public PropertyPathElement( int arrayIndex )
      {
         this.PropertyName = string.Empty;
         this.arrayIndex = arrayIndex;
      }

      public override string ToString()
      {
         if ( arrayIndex >= 0 )
         {
            // Index elements carry an empty name, so this prints "[2]"; joined paths therefore
            // read "Items.[2]".
            return $"{PropertyName}[{arrayIndex}]";
         }

         return PropertyName;
      }

      public override int GetHashCode()
      {
         return ( PropertyName?.GetHashCode() ?? 0 ) ^ arrayIndex;
      }

      public override bool Equals( object obj )
      {
         return obj is PropertyPathElement && this.Equals( ( PropertyPathElement )obj );
      }

      public bool Equals( string other )
      {
         // Matches only property elements, never index elements.
         return string.Equals( PropertyName, other, StringComparison.InvariantCulture ) && arrayIndex < 0;
      }

      public bool Equals( PropertyPathElement other )
      {
         return string.Equals( PropertyName, other.PropertyName, StringComparison.InvariantCulture ) && arrayIndex == other.arrayIndex;
      }

      public static bool Equals( PropertyPathElement lhs, PropertyPathElement rhs )
      {
         return lhs.Equals( rhs );
      }

      /// <summary>
      /// Returns new property path element depending on text.
      /// </summary>
      public static PropertyPathElement Parse( string value )
      {
         // Brackets are optional, so "3" and "[3]" both become index 3; a name that is all digits
         // can never be a property name.
         if ( int.TryParse( value.TrimStart( '[' ).TrimEnd( ']' ), out int arrayIdx ) )
         {
            //has array element
            return new PropertyPathElement( arrayIdx );
         }

         //no array element
         return new PropertyPathElement( value );
      }

      #endregion methods

      #region operators

      public static bool operator ==( PropertyPathElement lhs, PropertyPathElement rhs )
      {
         return lhs.Equals( rhs );
      }

      public static bool operator !=( PropertyPathElement lhs, PropertyPathElement rhs )
      {
         return !lhs.Equals( rhs );
      }

      #endregion operators
   }

   /// <summary>
   /// Represents path to property possibly divided into parts by dot (.) character.
   /// </summary>
   /// <remarks>
   /// Supports array element indexing with the following format:
   /// • ArrayElement[2] - references to: element in ArrayElement array with array index of 2;
   /// • ArrayElement[2].property - references to property of the 3-rd element in ArrayElement array.
   /// </remarks>
   public struct PropertyPath : IEquatable< PropertyPath >
   {
      /// <summary>
      /// A default PropertyPath has a null list; IsEmpty and Size treat it like this instance, but
      /// members that touch the list directly do not.
      /// </summary>
      public static readonly PropertyPath Empty = new PropertyPath() { elements = new List<PropertyPathElement>() };

      private List<PropertyPathElement> elements;

      /// <summary>
      /// Gets read-only collection of elements which are array element or property selectors.
      /// </summary>
      /// <value>The elements.</value>
      public IEnumerable<PropertyPathElement> Elements => elements;

      /// <summary>
      /// Gets number of elements in property path.
      /// </summary>
      public int Size => IsEmpty ? 0 : elements.Count;

      /// <summary>
      /// Gets a value indicating whether this instance is empty.
      /// </summary>
      public bool IsEmpty => elements == null || elements.Count == 0;

      /// <summary>
      /// Gets a value indicating whether path has any array element in it.
      /// </summary>
      public bool IsArrayPath => elements?.Any( e => e.IsArrayElement ) ?? false;

      /// <summary>
      /// Gets the last property in path.
      /// </summary>
      public PropertyPathElement CurrentElement => IsEmpty ? PropertyPathElement.Empty : elements.Last();

      #region construction & copying

      public PropertyPath( string propertyName )
      {
         elements = new List<PropertyPathElement> { new PropertyPathElement( propertyName ) };
      }

      public PropertyPath( int arrayElementIdentifier )
      {
         elements = new List<PropertyPathElement> { new PropertyPathElement( arrayElementIdentifier ) };
      }

      PropertyPath( IEnumerable<PropertyPathElement> elements )
      {
         // Always copies into a new list so appending to the result never alters the source path.
         this.elements = new List<PropertyPathElement>();

         if ( elements != null )
         {
            this.elements.AddRange( elements );
         }
      }

      #endregion construction & copying

      #region functions & methods

      /// <summary>
      /// Gets hash code for current path.
      /// </summary>
      public override int GetHashCode()
      {
         // Only the element count is hashed, so equal paths hash equally while paths of the same
         // length collide.
         return Size;
      }

      /// <summary>
      /// Main string representing this property path.
      /// </summary>
      public override string ToString()
      {
         if ( IsEmpty )
         {
            return "Empty Path";
         }

         if ( elements.Count == 1 )
         {
            return elements[ 0 ].ToString();
         }
         else
         {
            return elements.Skip( 1 ).Aggregate( elements[ 0 ].ToString(), ( s1, element ) => $"{s1}.{element}" );
         }
      }

      public override bool Equals( object obj )
      {
         if ( !( obj is PropertyPath ) )
         {
            return false;
         }

         return Equals( ( PropertyPath )obj );
      }

      /// <summary>
      /// Indicates whether the current path is equal to another path.
      /// </summary>
      /// <param name="path">A path to compare with this path.</param>
      public bool Equals( PropertyPath path )
      {
         if ( IsEmpty && path.IsEmpty )
         {
            return true;
         }

         // Reached when at most one side is empty; a default path here has a null list.
         return !IsEmpty && !path.IsEmpty && elements.SequenceEqual( path.elements );
      }

      public static bool Equals( PropertyPath lhs, PropertyPath rhs )
      {
         return lhs.Equals( rhs );
      }

      /// <summary>
      /// Returns path omitting the end element or an empty path if the path has less then two elements.
      /// </summary>
      public PropertyPath GetParentPath()
      {
         if ( IsEmpty )
         {
            return Empty;
         }

         // A one-element path yields an empty, non-null path.
         return new PropertyPath( elements.Take( elements.Count - 1 ) );
      }

      /// <summary>
      /// Makes new path by adding given array element to the path after its current end.
      /// </summary>
      /// <param name="arrayElementIndex">array index for path element to be added.</param>
      public PropertyPath Append( int arrayElementIndex )
      {
         return Append( new PropertyPathElement( arrayElementIndex ) );
      }

      /// <summary>
      /// Makes new path by adding given property path element to the path after its current end.
      /// </summary>
      /// <param name="element">Path element to be added.</param>
      public PropertyPath Append( PropertyPathElement element )
      {
         PropertyPath result = new PropertyPath( elements );
         result.elements.Add( element );
         return result;
      }

      /// <summary>
      /// Makes new path by adding given path to the path after its current end.
      /// </summary>
      /// <param name="other">Path to be added.</param>
      public PropertyPath Append( PropertyPath other )
      {
         return new PropertyPath( ( elements ?? Enumerable.Empty<PropertyPathElement>() ).Concat( other.Elements ?? Enumerable.Empty<PropertyPathElement>() ) );
      }

      /// <summary>
      /// Makes new path by adding given element to the path after its current end.
      /// </summary>
      /// <param name="propertyName">Element to be added.</param>
      public PropertyPath Append( string propertyName )
      {
         if ( string.IsNullOrEmpty( propertyName ) )
         {
            // Null or empty names leave the path unchanged instead of throwing as the element
            // constructor would.
            return this;
         }

         if ( IsEmpty )
         {
            return new PropertyPath( propertyName );
         }

         return Append( new PropertyPathElement( propertyName ) );
      }

      public PropertyPath AppendRange( IEnumerable<string> propertyNames )
      {
         // Each name must be a non-empty, dot-free property name; index text such as "[2]" is not
         // parsed here.
         return this | new PropertyPath( propertyNames.Select( name => new PropertyPathElement( name ) ) );
      }

      /// <summary>
      /// Trims the path by removing starting part equal to given argument. Actual comparison is performed on split strings and takes into account path elements.
      /// </summary>
      /// <param name="value">Starting part of the path to be removed.</param>
      public PropertyPath TrimStart( string value )
      {
         if ( string.IsNullOrEmpty( value ) )
         {
            return this;
         }

         // Empty segments are dropped, so "a..b." compares as "a.b".
         List<string> stringPath = value.Split( '.' ).Where( s => !string.IsNullOrEmpty( s ) ).ToList();
         List<string>.Enumerator pathEnumerator = stringPath.GetEnumerator();
         // Elements are skipped while they match the given segments in order; matching stops at
         // the first difference or when segments run out, so a partial prefix is also removed.
         return new PropertyPath( ( elements ?? Enumerable.Empty<PropertyPathElement>() ).SkipWhile( element => pathEnumerator.MoveNext() && element.ToString().Equals( pathEnumerator.Current ) ) );
      }

      /// <summary>
      /// Trims the path by remove count of elements from the sequence.
      /// </summary>
      /// <param name="count">Path element count to be removed.</param>
      public PropertyPath TrimStart( int count )
      {
         if ( count < 0 )
         {
            throw new ArgumentOutOfRangeException( "Cannot trim path with negative segment count." );
         }

         if ( count == 0 )
         {
            return this;
         }

         if ( count >= this.Size )
         {
            // Trimming all or more elements gives the shared Empty path.
            return Empty;
         }

         return new PropertyPath( elements.Skip( count ) );
      }

      /// <summary>
      /// Returns new property path, reconstruced from given string.
      /// </summary>
      public static PropertyPath Parse( string path )
      {
         if ( string.IsNullOrEmpty( path ) )
         {
            return Empty;
         }

         // Empty segments from leading, trailing or doubled dots are dropped; "A.[2].b" and
         // "A.2.b" give the same three elements.
         return new PropertyPath( path.Split( '.' ).Where( s => !string.IsNullOrEmpty( s ) ).Select( s => PropertyPathElement.Parse( s ) ) );
      }

      /// <summary>
      /// Returns true if this path contains other path, as long as the contained path is somewhere in this path and returns false otherwise.
      /// </summary>
      public bool Contains( PropertyPath other )
      {
         // An empty path is never contained, and an empty path contains nothing.
         if ( IsEmpty || other.IsEmpty )
         {
            return false;
         }

         bool hasStarted = false;

         for ( int i = 0, pathToCheckCurrentIdx = 0; i < elements.Count; ++i )
         {
            if ( pathToCheckCurrentIdx >= other.Size )
            {
               return true;
            }

            // After a partial match, a mismatch restarts matching one element after where it
            // began, so ["a","x","a","b"] contains ["a","b"].
            if ( elements[ i ].Equals( other.elements[ pathToCheckCurrentIdx ] ) )
            {
               hasStarted = true;
               ++pathToCheckCurrentIdx;

               if ( pathToCheckCurrentIdx >= other.Size )
               {
                  return true;
               }
            }
            else
            {
               if ( hasStarted )
               {
                  i -= pathToCheckCurrentIdx;
                  pathToCheckCurrentIdx = 0;
                  hasStarted = false;
               }
            }
         }

         return false;
      }

      #endregion functions & methods

      #region operators

      public static bool operator ==( PropertyPath lhs, PropertyPath rhs )
      {
         return Equals( lhs, rhs );
      }

      public static bool operator !=( PropertyPath lhs, PropertyPath rhs )
      {
         return !Equals( lhs, rhs );
      }

      public static PropertyPath operator |( PropertyPath lhs, PropertyPath rhs )
      {
         return lhs.Append( rhs );
      }

      public static PropertyPath operator |( PropertyPath lhs, string propertyName )
      {
         return lhs.Append( propertyName );
      }

      public static PropertyPath operator |( PropertyPath lhs, PropertyPathElement rhs )
      {
         return lhs.Append( rhs );
      }

      public static PropertyPath operator |( PropertyPath lhs, int arrayIndex )
      {
         return lhs.Append( arrayIndex );
      }

      #endregion operators

      #region Endswith

      /// <summary>
      /// Test if path ends with given paths parts.
      /// </summary>
      /// <param name="other"> Compare path</param>
      /// <returns>true if parts equals from index count to 0, false otherwise</returns>
      public bool EndsWith( PropertyPath other )
      {
         if ( other.IsEmpty || IsEmpty )
         {
            return false;
         }

         if ( other.Size > Size )
         {
            return false;
         }

         for ( Int32 i = other.Size - 1, j = Size - 1; i >= 0; --i, --j )
         {
            // Paths are compared from their last elements backward; ["a","b","c"] ends with
            // ["b","c"].
            if ( other.elements[ i ] != elements[ j ] )
            {
               return false;
            }
         }

         return true;
      }

      #endregion Endswith

      #region Startswith

      /// <summary>
      /// Test if path starts with given paths parts.
      /// </summary>
      /// <param name="other"> Compare path</param>
      /// <returns>true if parts equals from index 0 to count, false otherwise</returns>
      public bool StartsWith( PropertyPath other )
      {
         if ( other.IsEmpty || IsEmpty )
         {
            return false;
         }

         if ( other.Size > Size )
         {
            return false;
         }

         for ( Int32 i = 0, j = 0; i < other.Size; ++i, ++j )
         {
            if ( other.elements[ i ] != elements[ j ] )
            {
               return false;
            }
         }

         return true;
      }

      #endregion Startswith
   }
}
