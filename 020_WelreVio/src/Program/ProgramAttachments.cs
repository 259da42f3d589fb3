/*
 * Keeps a program's attachment list and offers lookups by file name, flag edits and deep cloning.
 * Each Attachment holds a file name that may be an absolute URL, a name starting with the server
 * path marker, or a plain name, and turns it into an HTTP address; for server pages the marker is
 * replaced by localhost or removed to give the server path.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace WelreVio.Program
{
    public class ProgramAttachments
    {
        #region Fields

        private List<Attachment> attachmentFiles = new List<Attachment>();

        #endregion

        #region Methods

        public bool AttachmentExists(string fullProgramPath, string filename)
        {
            // Both names are combined with the program path, so a relative name and its full form
            // match; the comparison is exact and case-sensitive.
            filename = Path.Combine(fullProgramPath, filename);
            return Files.Any(doc => Path.Combine(fullProgramPath, doc.FileName) == filename);
        }

        internal void AddNewAttachment(Attachment document)
        {
            attachmentFiles.Add(document);
        }

        #endregion

        #region Properties

        public ReadOnlyCollection<Attachment> Files
        {
            // A read-only wrapper over the live list, so later additions and removals show through
            // it.
            get { return attachmentFiles.AsReadOnly(); }
        }

        public Attachment GetDocumentation(string fileName)
        {
            // Exact, case-sensitive match without the path combining AttachmentExists does; null
            // when none matches.
            return attachmentFiles.FirstOrDefault(document => fileName == document.FileName);
        }

        public void RemoveAttachment(Attachment document)
        {
            attachmentFiles.Remove(document);
        }

        public Attachment ModifyAttachment(string fileName, bool showOnStartup)
        {
            // Changes only the first attachment with that name and returns it, or null when none
            // matches.
            var existingDocument = attachmentFiles.Find(x => x.FileName == fileName);
            if (existingDocument != null)
                existingDocument.ShowOnStartup = showOnStartup;
            return existingDocument;
        }

        public ProgramAttachments CloneDeep()
        {
            var ret = new ProgramAttachments();

            // Each attachment is copied through its private copy constructor.
            ret.attachmentFiles = new List<Attachment>();
            foreach (var attachment in attachmentFiles)
                ret.attachmentFiles.Add(attachment.CloneDeep());

            return ret;
        }


        #endregion
    }

    public class Attachment
    {
        #region Fields

        private const string ServerPathVarName = "$ServerPath$";

        #endregion

        #region Constructors

        public Attachment(string fileName, string name, AttachmentType attachmentType, bool showOnStartup,
            string message = "", bool preventDeploy = false)
        {
            ShowOnStartup = showOnStartup;
            Type = attachmentType;
            FileName = fileName;
            // Derived once from the initial file name; a null file name makes StartsWith throw.
            IsServerPage = IsValidServerPage(fileName);
            Message = message;
            Name = name;
            Deploy = preventDeploy;
        }


        private Attachment(Attachment stencil)
        {
            Type = stencil.Type;
            Name = stencil.Name;
            ShowOnStartup = stencil.ShowOnStartup;
            IsServerPage = stencil.IsServerPage;
            FileName = stencil.FileName;
            Message = stencil.Message;
            Deploy = stencil.Deploy;
        }

        #endregion

        #region Methods

        public string GetUrl()
        {
            Uri uri;
            if (Uri.TryCreate(FileName, UriKind.Absolute, out uri) && uri.Scheme != Uri.UriSchemeFile)
                return FileName;

            return Uri.UriSchemeHttp + Uri.SchemeDelimiter + FileName;
        }

        public string GetUrlToLocalhost()
        {
            Uri uri;
            if (Uri.TryCreate(FileName, UriKind.Absolute, out uri) && uri.Scheme != Uri.UriSchemeFile)
                return FileName;

            var url = FileName.Replace(ServerPathVarName, "localhost" + "/");
            return Uri.UriSchemeHttp + Uri.SchemeDelimiter + url;
        }

        private static bool IsValidServerPage(string fileName)
        {
            return fileName.StartsWith(ServerPathVarName);
        }

        private static bool IsValidUrl(string fileName)
        {
            Uri uri;
            var schema = string.Empty;
            if (Uri.TryCreate(fileName, UriKind.Absolute, out uri))
                schema = uri.Scheme;
            // Only absolute http or https URIs count; a name that doesn't parse gives an empty
            // scheme and false.
            return schema == Uri.UriSchemeHttp || schema == Uri.UriSchemeHttps;
        }

        public static bool IsValidUrlAttachment(string fileName)
        {
            return IsValidUrl(fileName) || IsValidServerPage(fileName);
        }

        public Attachment CloneDeep()
        {
            return new Attachment(this);
        }

        #endregion

        #region Properties

        public enum IconType
        {
            Attachement,
            Help,
        }

        public AttachmentType Type { get; private set; }
        public string Name { get; private set; }
        public string Message { get; private set; }
        public IconType Icon { get; private set; }
        public bool ShowOnStartup { get; internal set; }
        public bool IsServerPage { get; private set; }
        public bool Deploy { get; set; }

        public string FileName { get; set; }

        public string ServerPath
        {
            get
            {
                if (!IsServerPage)
                    return null;
                // Every marker occurrence is removed, e.g. "$ServerPath$page.html" gives
                // "page.html".
                return FileName.Replace(ServerPathVarName, "");
            }
        }

        #endregion
    }
}
