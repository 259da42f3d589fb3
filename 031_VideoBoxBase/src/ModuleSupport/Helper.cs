using System;
using System.Security;
using System.Runtime.Serialization;

namespace ModuleSupport
{
  /// <summary>
  /// Indicates that the C++ module cannot be resolved against the library, its calling
  /// convention or parameter layout changed.
  /// </summary>
  /// <remarks>
  /// Although a generic exception and a specific exception, this exception contains detailed
  /// information as to the nature of any exception that would occur while attempting to
  /// resolve the module. Do not mistake the symptom for the cause, and make sure to ascertain
  /// that your module is correctly loaded.
  /// </remarks>
  [Serializable]
  class
  ModuleLoadException : Exception
  {
    /// <summary>
    /// Serialization constructor that lets the exception cross application domains.
    /// </summary>
    protected ModuleLoadException( SerializationInfo info, StreamingContext context )
      : base( info, context )
    {
    }

    public ModuleLoadException( String message, Exception innerException )
      : base( message, innerException )
    {
    }

    public ModuleLoadException( String message )
      : base( message )
    {
    }

    /// <summary>
    /// Message prefix for a failure that happens while handling an earlier load failure.
    /// </summary>
    public const String Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
  }

  /// <summary>
  /// Indicates that an exception occurred in a dynamical C++ module load exception handler (highly unlikely).
  /// </summary>
  /// <remarks>
  /// If you experience this kind of exception you probably know about it already. Please get in touch with technical support
  /// and mention this exception type. It is not recoverable unfortunately without manual intervention. The module that is being
  /// loaded is corrupt and might be thrashing your memory pool.
  /// </remarks>
  [Serializable]
  class
  ModuleLoadExceptionHandlerException : ModuleLoadException
  {
    protected ModuleLoadExceptionHandlerException( SerializationInfo info, StreamingContext context )
      : base( info, context )
    {
      // Restores the extra field written by GetObjectData under the same key.
      NestedException = (Exception)info.GetValue( "NestedException", typeof( Exception ) );
    }

    public ModuleLoadExceptionHandlerException( String message, Exception innerException, Exception nestedException )
      : base( message, innerException )
    {
      NestedException = nestedException;
    }

    public Exception
    NestedException
    {
      get
      {
        return m_NestedException;
      }

      set
      {
        m_NestedException = value;
      }
    }

    public override String
    ToString()
    {

      // The primary and nested exceptions are printed in marked sections so the two are not
      // confused.
      const String formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
      // Null texts become empty strings, so Format never receives null.
      String innerExceptionText = ( InnerException != null ) ? InnerException.ToString() : String.Empty;
      String nestedExceptionText = ( NestedException != null ) ? NestedException.ToString() : String.Empty;

      return ( String.Format( formatString,
        GetType(),
        ( Message != null ) ? Message : String.Empty,
        ( innerExceptionText != null ) ? innerExceptionText : String.Empty,
        ( nestedExceptionText != null ) ? nestedExceptionText : String.Empty ) );
    }

    /// <summary>
    /// Matches the base override's security level; the nested exception is stored under the key
    /// that the deserializing constructor reads.
    /// </summary>
    [SecurityCritical]
    public override void
    GetObjectData( SerializationInfo info, StreamingContext context )
    {
      base.GetObjectData( info, context );
      info.AddValue( "NestedException", NestedException, typeof( Exception ) );
    }

    private Exception m_NestedException;
  }
}
