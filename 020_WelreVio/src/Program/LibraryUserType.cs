using System;
using System.Diagnostics;




namespace WelreVio.Program
{
    /// <summary>Represents a custom type defined by library author.</summary>
    public class LibraryUserType : UserType
    {
        private string _libraryName;

        /// <summary>Full path to the library, where this class is definied.</summary>
        public string LibraryPath { get; private set; }

        /// <summary>Is the type valid.</summary>
        public override bool IsValid { get { return base.IsValid && !string.IsNullOrWhiteSpace(LibraryPath); } }

        /// <summary>Debugger presentation.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override string DebuggerDisplay { get { return string.Format("{0}, Library=\"{1}\"", base.DebuggerDisplay, _libraryName); } }

        /// <summary>
        /// A null path throws, but an empty or whitespace path is accepted here and only makes
        /// IsValid false.
        /// </summary>
        public LibraryUserType(string name, Garmetra.Union @base, string libraryPath)
            : base(name, @base)
        {
            if (libraryPath == null)
                throw new ArgumentNullException("libraryPath");
            this.LibraryPath = libraryPath;
            // Only the file name part is kept, for the debugger display.
            this._libraryName = System.IO.Path.GetFileName(libraryPath);
        }
    }
}
