/*
 * Looks up localized strings by name and culture through a .NET ResourceManager, and keeps a map
 * from summed key codes to command names read from an XML file beside the executing assembly. Each
 * constructor first creates the resource manager, using a fixed base name or one the caller
 * supplies, and then calls ReadKeyCommnads, so the shortcut map is filled before the object is
 * used. If creating the resource manager throws, the error is logged and the XML is never read.
 * GetString removes parentheses from the key and returns an empty string on any exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Globalization;
using log4net;
using Xml = System.Xml;
using System.IO;

namespace PelneFen
{
    public class ClassResourceManager
    {
        #region ========================GLOBAL VARIABLE================================
        #region LOG FILE VARIABLE
        /// <summary>
        /// The logger is used only by the constructors; GetString and ReadKeyCommnads swallow their
        /// exceptions without logging.
        /// </summary>
        public ILog m_objLogFile = LogManager.GetLogger("ClassResourceManager class");
        #endregion
        #region RESOURCE MANAGER VARIABLE
        /// <summary>
        /// This is set by the constructors and stays null if that step throws; GetString then fails
        /// on the null and returns "".
        /// </summary>
        public ResourceManager p_objResourceManager;
        #endregion
        #region Class name variable
        public string CLASS_NAME = "ClassResourceManager";
        #endregion
        #region Sortcutkeys
        /// <summary>
        /// The key is the sum of a command's child code attributes and the value is its name
        /// attribute; only ReadKeyCommnads fills it.
        /// </summary>
        public Dictionary<int, string> m_dictShortcutKeys = new Dictionary<int, string>();
        #endregion		
        #endregion
       
        #region ====================CONSTRUCTOR==================
        public ClassResourceManager()
        {
            try
            {
                // The base name is looked up in this assembly's manifest resources; the resource
                // set is found when GetString first asks for a string.
                p_objResourceManager = new ResourceManager("MailExaminer.MailExaminer", Assembly.GetExecutingAssembly());                
                ReadKeyCommnads();// Read the key commands to work upon
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("ClassResourceManager->ClassResourceManager::Exception Message::" + exp.Message);
                m_objLogFile.Error("ClassResourceManager->ClassResourceManager::Stack Trace::" + exp.StackTrace);
            }
        }
        #endregion

        #region 
        public ClassResourceManager(Assembly p_objExecutingAssembly)
        {
            try
            {
                // This uses the same base name as the parameterless constructor but searches the
                // caller's assembly.
                p_objResourceManager = new ResourceManager("MailExaminer.MailExaminer", p_objExecutingAssembly);
                ReadKeyCommnads();// Read the key commands to work upon
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("ClassResourceManager->ClassResourceManager::Exception Message::" + exp.Message);
                m_objLogFile.Error("ClassResourceManager->ClassResourceManager::Stack Trace::" + exp.StackTrace);
            }
        }

        #endregion

        #region 
        public ClassResourceManager(string p_strFullyQualiFiedNameSpace, Assembly p_objExecutingAssembly)
        {
            try
            {
                // The caller chooses both the base name and the assembly.
                p_objResourceManager = new ResourceManager(p_strFullyQualiFiedNameSpace, p_objExecutingAssembly);
                ReadKeyCommnads();// Read the key commands to work upon
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("ClassResourceManager->ClassResourceManager::Exception Message::" + exp.Message);
                m_objLogFile.Error("ClassResourceManager->ClassResourceManager::Stack Trace::" + exp.StackTrace);
            }
        }

        #endregion
        
        #region GetString
        public string GetString(string p_strName, string p_strSelectedLanguage)
        {
            try
            {
                //In resource if in string any bracket "(" or")" is included then it is converting to A+B
                //so this condition is used to replace bracket with nothing before calling GetString
                if (p_strName.Contains("(") || p_strName.Contains(")"))
                {
                    // Every parenthesis is removed, not just matched pairs, so "Save (All)" is
                    // looked up as "Save All".
                    p_strName = p_strName.Replace("(", "");
                    p_strName = p_strName.Replace(")", "");
                }
                // An unknown culture name makes this throw, and the catch below turns that into
                // "".
                CultureInfo p_objCultureInfo = new CultureInfo(p_strSelectedLanguage);
                // If the name is absent from the culture and its fallbacks, this returns null
                // rather than "".
                return p_objResourceManager.GetString(p_strName, p_objCultureInfo);
            }
            catch (Exception)
            {                
                // Any failure, such as a null name, null resource manager, bad culture or missing
                // resource file, yields "".
                return "";
            }
        }
        #endregion

        #region --- This function is used to read the key commands from the file "KeyCommands.xml"
        /// <summary>
        /// This function is used to read the key commands from the file
        /// "KeyCommands.xml"
        /// </summary>
        internal void ReadKeyCommnads()
        {
            Xml.XmlDocument objMyXMLDoc = new Xml.XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            objMyXMLDoc.XmlResolver = null;
            Xml.XmlNode objParent = null;
            Xml.XmlNodeList objChildNodes = null;
            
            try
            {
                // The path is the assembly's folder plus XML\KeyCommands.xml; when the file is
                // missing the map stays empty.
                if (!(File.Exists(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\XML\\KeyCommands.xml")))
                {
                    return;
                }
                objMyXMLDoc.Load(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\XML\\KeyCommands.xml");
                objChildNodes = objMyXMLDoc.GetElementsByTagName("Commands");
                // This takes the first Commands element; if there is none, the indexer gives null,
                // the loop below throws, and the outer catch leaves the map empty.
                objParent = objChildNodes[0];
                int iCodeUnion = 0;
                string sTagName;

                foreach (Xml.XmlNode objChild in objParent.ChildNodes)
                {
                    try
                    {
                        // The sum is reset for each command so one entry's codes never carry into
                        // the next.
                        iCodeUnion = 0;
                        // A command with no name attribute throws here and is skipped by the inner
                        // catch.
                        sTagName = objChild.Attributes["name"].Value.ToString();

                        if (objChild.ChildNodes != null)
                        {
                            // Only one to four child nodes are summed; for example, codes 17 and
                            // 83 give 100. Other counts leave the sum at 0, and a child with no
                            // code attribute makes the command be skipped.
                            switch (objChild.ChildNodes.Count)
                            {
                                case 1:
                                    iCodeUnion = (int.Parse(objChild.ChildNodes[0].Attributes["code"].Value.ToString()));
                                    break;
                                case 2:
                                    iCodeUnion = (int.Parse(objChild.ChildNodes[0].Attributes["code"].Value.ToString())) +
                                                 (int.Parse(objChild.ChildNodes[1].Attributes["code"].Value.ToString()));
                                    break;
                                case 3:
                                    iCodeUnion = (int.Parse(objChild.ChildNodes[0].Attributes["code"].Value.ToString())) +
                                                 (int.Parse(objChild.ChildNodes[1].Attributes["code"].Value.ToString())) +
                                                 (int.Parse(objChild.ChildNodes[2].Attributes["code"].Value.ToString()));
                                    break;
                                case 4:
                                    iCodeUnion = (int.Parse(objChild.ChildNodes[0].Attributes["code"].Value.ToString())) +
                                                 (int.Parse(objChild.ChildNodes[1].Attributes["code"].Value.ToString())) +
                                                 (int.Parse(objChild.ChildNodes[2].Attributes["code"].Value.ToString())) +
                                                 (int.Parse(objChild.ChildNodes[3].Attributes["code"].Value.ToString()));
                                    break;
                            }
                        }

                        // Duplicate sums keep the first command, so combinations with equal
                        // totals, or several with sum 0, collapse to one entry.
                        if (m_dictShortcutKeys.ContainsKey(iCodeUnion) == false)
                        {
                            m_dictShortcutKeys.Add(iCodeUnion, sTagName);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    continue;
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
