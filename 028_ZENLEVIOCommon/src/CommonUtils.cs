using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Garmetra;
using TallaRo;
using TallaRo.IO;
using ZENLEVIO.Common;

namespace ZENLEVIO.Common
{   
	/// <summary>
	/// Reads an TallaRo project file and collects what is needed to run it: the program
	/// file, user filter DLLs, macrofilter libraries, the start-up macro and the HMI layout.
	/// </summary>
	public class CommonUtils
	{
        /// <summary>
        /// startUpMacro is passed by ref so the caller's value stays when the project has no
        /// StartUpProgramName attribute. Throws if the project comes from a refused edition, if the
        /// program path is empty or missing, or if the HMI path points to a missing file.
        /// </summary>
        public static void ExtractProjectPaths(string projectFile, out System.Xml.XmlDocument hmiDocument, out string programVersion, 
            out List<UserFiltersLibraryDescription> localDllLibraries,out Garmetra.Struct localMacrofilterLibraries, ref string startUpMacro)
		{
		    // Relative paths in the project are resolved against this folder, not against the
		    // current working directory.
		    string dir = Path.GetDirectoryName(projectFile);
			string hmiPathTmp = null;
			string codePathTmp = null;          
		    hmiDocument = null;
			localDllLibraries = new List<UserFiltersLibraryDescription>();
			// Both the Lib entries and the resolved program file are added to the "Files" list of
			// this struct, with the Lib entries first.
			localMacrofilterLibraries = Garmetra.Type.Env.NewData("FileList").asStruct();

			XmlDocument xmlDoc = new XmlDocument();
		    using (var xmlDocReader = new StreamReader(projectFile))
		    {
		        xmlDoc.Load(xmlDocReader);
		    }

		    // The version is read before the edition check, so a project without a Version
		    // attribute fails here, whatever its edition.
		    programVersion = xmlDoc.DocumentElement.Attributes["Version"].Value;

            if (xmlDoc.DocumentElement.HasAttribute("Product")) {
                string productName = xmlDoc.DocumentElement.Attributes["Product"].Value;
                // The comparison ignores case, so "lite" and "LITE" are refused as well as "Lite".
                foreach(string version in new string[] {"Lite", "OpenCV"}) {
                    if(productName.ToLower() == version.ToLower()) {
                        throw new InvalidEditionException(Translator.Tr(
                            "This project was created in {0} edition, it cannot be loaded in {1}", version, "WelreVio Runtime"));
                    }
                }
            }

		    XmlNode node;
		    if (xmlDoc.DocumentElement.Attributes["StartUpProgramName"] != null)
		    {
		        startUpMacro = xmlDoc.DocumentElement.Attributes["StartUpProgramName"].Value;
		    }

		    // Only the first Program entry is used. An entry that is blank after trimming counts
		    // as having no path.
		    var nodes = xmlDoc.SelectNodes("TallaRoProject/Files/Program");
		    if (nodes.Count > 0)
		    {
		        codePathTmp = nodes[0].Attributes["Path"].Value.Trim();
		        if (codePathTmp == string.Empty)
		        {
		            codePathTmp = null;
		        }
		    }
          
		    nodes = xmlDoc.SelectNodes("TallaRoProject/Files/UserFilters");
		    if (nodes.Count > 0)
		    {
                for (int i = 0; i < nodes.Count; i++)
                {
                    node = nodes[i];
                    // Each user filter description is built against the project's folder, so its
                    // relative paths resolve the same way as the program path.
                    localDllLibraries.Add(UserFiltersLibraryDescription.FromXmlNode(node, SystemPath.Parse(projectFile).GetParentPath()));
                }
		    }

		    nodes = xmlDoc.SelectNodes("TallaRoProject/Files/Lib");
		    string filePath;
		    if (nodes != null)
		    {
		        for (int i = 0; i < nodes.Count; i++)
		        {
		            node = nodes[i];
		            if (node != null && node.Attributes != null)
		            {
		                filePath = node.Attributes["Path"].Value.Trim();
                        // Blank Lib paths are skipped. These paths are added as written and are
                        // not resolved against the project folder.
                        if (!string.IsNullOrEmpty(filePath))
                        {
                            localMacrofilterLibraries["Files"].asList().Add(new Garmetra.String(filePath));
                        }
		            }
                }
		    }

		    nodes = xmlDoc.SelectNodes("TallaRoProject/Files/HMI");
		    if (nodes.Count > 0)
		    {
		        // If there are several HMI entries, the last one wins, unlike Program, where the
		        // first one wins.
		        hmiPathTmp = nodes[nodes.Count - 1].Attributes["Path"].Value.Trim();
		        if (hmiPathTmp == string.Empty)
		        {
		            hmiPathTmp = null;
		        }
		    }

            // A rooted program path is used as written. Only a path that exists is accepted
            // and added to the file list.
            if (codePathTmp != null)
            {
                codePathTmp = Path.Combine(dir, codePathTmp);
                if (!File.Exists(codePathTmp))
                {
                    throw new ApplicationException(string.Format(Translator.Tr("Code file: \"{0}\" does not exist."), codePathTmp));
                }
                localMacrofilterLibraries["Files"].asList().Add(new Garmetra.String(codePathTmp));
            }
            else
            {
                throw new ApplicationException(Translator.Tr("Required path to AVCODE file is unknown."));
            }

            if (hmiPathTmp != null)
            {
                // An HMI path that is already rooted is used as written by Path.Combine.
                {
                    hmiPathTmp = Path.Combine(dir, hmiPathTmp);
                    if (File.Exists(hmiPathTmp))
                    {
                        hmiDocument = new System.Xml.XmlDocument();
                        using (var hmiDocumentReader = new StreamReader(hmiPathTmp))
		                {
		                    hmiDocument.Load(hmiDocumentReader);
		                }
                    }
                    else
                    {
                        throw new ApplicationException(string.Format(Translator.Tr("The HMI definition file {0} doesn't exist!"), hmiPathTmp));
                    }              
                }
            }
		}
	}	
}
