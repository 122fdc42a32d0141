/*
 * Fills the form's folder tree with one mailbox's folders read through Exchange Web Services, and
 * keeps the form's id-to-path dictionary, selected-path list and folder collection in step with
 * the tree. GetUserFolderList builds a service only when none was passed in and binds a root
 * folder. It then marshals AddRootNodeToTreeView onto the form's thread, which adds a user node
 * and places the root folder beneath it. GetSubFolders pages through the child folders and
 * recurses into them, adding each one through AddNodeToTreeView, and the archive root follows the
 * same path under the root folder node. Each path is built by appending a display name to the
 * parent's path, so a parent must be added before its children.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Net;
using Microsoft.Exchange.WebServices.Autodiscover;
using Microsoft.Exchange.WebServices.Data;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using global::Office365Export.View;

namespace Office365Export.Presenter
{
    /// -----------------------------------------------------------------------------
    /// <summary>
    ///   Project    : MailExaminer FS
    ///   Class      : Office365WithoutAdminPresenter
    /// -----------------------------------------------------------------------------
    /// <summary>
    ///   This class contains all methods used in the Export Option flow
    /// </summary>
    /// -----------------------------------------------------------------------------
    
    internal class Office365WithoutAdminPresenter
    {
        #region Data Members

        /// <summary>
        /// Represents the log file
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("Office365WithoutAdminPresenter");

        /// <summary>
        /// string to hold the class name
        /// </summary>
        private string CLASS_NAME = "Office365WithoutAdminPresenter";

        /// <summary>
        /// object of the form ExportOption
        /// </summary>
        private Offic365WithoutAdmin m_objSourceView = null;

        /// <summary>
        /// Service used for every folder call; when the constructor receives null,
        /// GetUserFolderList builds one and runs autodiscover with the user's credentials.
        /// </summary>
        private ExchangeService m_objExchangeService = null;

	    /// <summary>
	    /// A fresh FilterOptions owned by this presenter; only its IsArchiveFilter flag is read, to
	    /// decide whether the archive tree is added.
	    /// </summary>
	    FilterOptions  objFilter=new FilterOptions();
       
        /// <summary>
        /// Id string of the bound root folder. The archive root node is placed under the node with
        /// this id, so it must be set before the archive is added.
        /// </summary>
        private string ParentForArchive = null;

        #endregion Data Members

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="p_objSourceView"></param>
        /// <param name="p_objService"></param>
        public Office365WithoutAdminPresenter(Offic365WithoutAdmin p_objSourceView,ExchangeService p_objService)
        {
            try
            {
                m_objSourceView = p_objSourceView;
                m_objExchangeService = p_objService;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->Constructor" + ": " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }
        #endregion Constructor

        /// <summary>
        /// method to get the user root folder and sub folders
        /// </summary>
        /// <param name="p_strUserID"></param>
        /// <param name="p_strPassword"></param>
        public void GetUserFolderList(string p_strUserID, string p_strPassword)
        {
            Folder msgFolder = null;
            try
            {
                //get the credentials
                if (m_objExchangeService == null)
                {
                    // Built only when none was supplied. With empty credentials the service gets
                    // neither credentials nor URL, so every bind below fails and no tree is built.
                    m_objExchangeService = new ExchangeService(ExchangeVersion.Exchange2013);
                    if (m_objExchangeService != null && !String.IsNullOrEmpty(p_strUserID) && !String.IsNullOrEmpty(p_strPassword))
                    {
                        m_objExchangeService.TraceEnabled = false;
                        m_objExchangeService.EnableScpLookup = false;
                        m_objExchangeService.Credentials =new WebCredentials(p_strUserID, p_strPassword);

                        // Same autodiscover setup as at login: the user ID is the e-mail address,
                        // and a redirect is allowed only to the one autodiscover URL. A failure
                        // throws to the outer catch, which logs it.
                        m_objExchangeService.AutodiscoverUrl(p_strUserID, RedirectionUrlValidationCallback);

                        if (m_objExchangeService != null && m_objExchangeService.Url != null)
                        {
                            HttpWebRequest request = WebRequest.Create(m_objExchangeService.Url) as HttpWebRequest;
                            if (request != null)
                            {
                                request.KeepAlive = false;
                                request.SendChunked = true;
                                request.ReadWriteTimeout = Int32.MaxValue;
                                request.Timeout = Int32.MaxValue;
                                m_objExchangeService.Timeout = Int32.MaxValue;
                                m_objExchangeService.TraceEnabled = false;
                            }
                        }
                    }
                }
                
                //get the msg root folder
                try
                {
                    // Tries the message root, then the mailbox root, then the Inbox. Each failure
                    // falls through silently, and if all three fail msgFolder stays null and
                    // nothing is added.
                    msgFolder = Folder.Bind(this.m_objExchangeService, WellKnownFolderName.MsgFolderRoot);
                }
                catch (Exception)
                {
                    try
                    {
                        msgFolder = Folder.Bind(this.m_objExchangeService, WellKnownFolderName.Root);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            msgFolder = Folder.Bind(this.m_objExchangeService, WellKnownFolderName.Inbox);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }


                if (msgFolder != null)
                {
                    // Invoke runs AddRootNodeToTreeView on the form's UI thread and waits for it,
                    // so the root folder's node and path exist before GetSubFolders looks paths up
                    // by this folder's id.
                    m_objSourceView.Invoke(new AddRootNode(AddRootNodeToTreeView), msgFolder);
                    ParentForArchive = msgFolder.Id.ToString();
                    //get the child folders - recursively
                    this.GetSubFolders(msgFolder, msgFolder.Id.ToString());

                    //get the archive folder
                    Folder l_objArchiveFolder = Folder.Bind(this.m_objExchangeService, WellKnownFolderName.ArchiveMsgFolderRoot);
                    // The archive bind just above throws when the archive cannot be bound; that
                    // reaches the outer catch after the main tree is complete, so only the archive
                    // is left out.
                    if (!objFilter.IsArchiveFilter)
                    {
                        // The new display name changes only this in-memory object. It makes
                        // AddNodeToTreeView find the parent by ParentForArchive rather than by
                        // ParentFolderId, which places the archive under the root folder node, and
                        // its path becomes the root folder's path plus "In-Place Archive\".
                        l_objArchiveFolder.DisplayName = "In-Place Archive";
                        m_objSourceView.Invoke(new AddSubNode(AddNodeToTreeView), l_objArchiveFolder, ParentForArchive);
                        //get the child folders - recursively
                        this.GetSubFolders(l_objArchiveFolder, l_objArchiveFolder.Id.ToString());
                    }
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetUserFolderList: " + Ex.Message);
                m_objLogFile.Error("StackTrace: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// method to add the archive root node
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="p_strParentID"></param>
        private void AddArchiveRootNodeToTreeView(Folder p_objFolder, string p_strParentID)
        {
            TreeNode objTreeNode = null;
            string strFolderPath = "";

            try
            {
                // Adds the folder as a top-level node tagged with its id and records a path of a
                // backslash, the display name and a backslash, e.g. \Archive\ for a folder named
                // Archive. An id already in the dictionary keeps its earlier path.
                if (p_objFolder != null)
                {
                    objTreeNode = new TreeNode(p_objFolder.DisplayName);
                    objTreeNode.Tag = p_objFolder.Id.ToString();
                    objTreeNode.Checked = true;
                    objTreeNode.ImageKey = "Folder";
                    objTreeNode.SelectedImageKey = "Folder";
                    m_objSourceView.treeVwSelFolders.Nodes.Add(objTreeNode);
                    if (!m_objSourceView.m_objFoldersDict.ContainsKey(objTreeNode.Tag.ToString()))
                    {
                        m_objSourceView.m_objFoldersDict.Add(p_objFolder.Id.ToString(), "\\" + p_objFolder.DisplayName + "\\");
                    }
                    strFolderPath = m_objSourceView.m_objFoldersDict[objTreeNode.Tag.ToString()];
                    if (!m_objSourceView.m_objListOfSelectedFolders.Contains(strFolderPath))
                    {
                        m_objSourceView.m_objListOfSelectedFolders.Add(strFolderPath);
                    }
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->AddRootNodeToTreeView: " + Ex.Message);
                m_objLogFile.Error("StackTrace: " + Ex.StackTrace);
            }
        }
        /// <summary>
        /// method to get the child folders associated with the parent folder
        /// </summary>
        /// <param name="p_ParentFolder"></param>
        /// <param name="p_strParentFoldID"></param>
        private void GetSubFolders(Folder p_ParentFolder, string p_strParentFoldID)
        {
            // Pages hold up to 1000 folders, read at offsets 0, 1000, 2000 and so on while
            // MoreAvailable is true; 2500 child folders take three calls, at offsets 0, 1000 and
            // 2000.
            int intPageSize = 1000;
            int intOffset = 0;
            Boolean blMore = true;
            Folder l_objParentFolder = p_ParentFolder;

            FolderView l_objSubFolderView = null;

            List<Folder> l_objSearchFolders = null;

            try
            {
                // Each FindFolders call returns only direct children, since FolderView's traversal
                // defaults to shallow; deeper levels come from the recursion at the end.
                if (m_objExchangeService != null)
                {
                    l_objSearchFolders = new List<Folder>();
                    while (blMore)
                    {
                        try
                        {
                            FindFoldersResults l_objSearchFolderResults = null;
                            l_objSubFolderView = new FolderView(intPageSize, intOffset);
                           
                            if (l_objSubFolderView != null)
                            {
                                l_objSearchFolderResults = l_objParentFolder.FindFolders(l_objSubFolderView);

                                if (l_objSearchFolderResults != null)
                                {
                                    l_objSearchFolders.AddRange(l_objSearchFolderResults);
                                }

                                blMore = l_objSearchFolderResults.MoreAvailable;

                                if (blMore) intOffset += intPageSize;
                            }
                        }
                        catch (Exception Ex)
                        {
                            // A failed page stops paging but keeps what earlier pages gathered, so
                            // this level may be only partly listed.
                            blMore = false;
                            m_objLogFile.Error(CLASS_NAME + "->GetSubFolders: " + Ex.Message);
                            m_objLogFile.Error("StackTrace: " + Ex.StackTrace);
                        }
                    }

                    l_objSubFolderView = null;
                    l_objParentFolder = null;

                    // Each child is added before its own children are fetched, so its path is
                    // already in the dictionary when they build theirs.
                    foreach (Folder l_objFolder in l_objSearchFolders)
                    {
                        // Journal and sticky-note folders and the three listed contact folder
                        // classes are kept out of the tree and the collection, but the recursion
                        // below still walks their children. Those children find no parent node and
                        // no parent path, so they are neither shown nor given a path, yet they
                        // still enter the folder collection.
                        if (
                            (l_objFolder.FolderClass != "IPF.Journal") &&
                            (l_objFolder.FolderClass != "IPF.StickyNote") &&
                            (l_objFolder.FolderClass != "IPF.Contact.MOC.ImContactList") &&
                            (l_objFolder.FolderClass != "IPF.Contact.GalContacts") &&
                            (l_objFolder.FolderClass != "IPF.Contact.RecipientCache")
                            )
                        {
                            m_objSourceView.Invoke(new AddSubNode(AddNodeToTreeView), l_objFolder, p_strParentFoldID);
                            if (m_objSourceView.m_objFolderCollection == null)
                            {
                                // Created on first use and shared on the form across all recursion
                                // levels.
                                m_objSourceView.m_objFolderCollection = new Dictionary<string, Folder>();
                            }
                            // Dictionary.Add throws on a repeated folder id; the outer catch then
                            // logs it and ends this level's loop, so any later siblings are
                            // skipped.
                            m_objSourceView.m_objFolderCollection.Add(l_objFolder.Id.ToString(), l_objFolder);
                        }
                        // Recurses only when the server reports child folders, which saves a
                        // FindFolders call on every leaf.
                        if (l_objFolder.ChildFolderCount > 0)
                            this.GetSubFolders(l_objFolder, l_objFolder.Id.ToString());
                    }
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetSubFolders: " + Ex.Message);
                m_objLogFile.Error("StackTrace: " + Ex.StackTrace);
            }
        }
        /// <summary>
        /// method to add the tree node
        /// </summary>
        /// <param name="p_objFolder"></param>
        private void AddRootNodeToTreeView(Folder p_objFolder)
        {
            TreeNode objTreeNode = null;
            string strFolderPath = "";

            Guid l_objGuid = Guid.NewGuid();
            try
            {
                if (p_objFolder != null)
                {
                    objTreeNode = new TreeNode(m_objSourceView.m_strUserID);
                    objTreeNode.Tag = l_objGuid;
                    objTreeNode.Checked = true;
                    objTreeNode.ImageKey = "User";
                    objTreeNode.SelectedImageKey = "User";
                    m_objSourceView.treeVwSelFolders.Nodes.Add(objTreeNode);
                    if (!m_objSourceView.m_objFoldersDict.ContainsKey(objTreeNode.Tag.ToString()))
                    {
                        m_objSourceView.m_objFoldersDict.Add(l_objGuid.ToString(), @"\\" + m_objSourceView.m_strUserID + @"\");
                    }
                    strFolderPath = m_objSourceView.m_objFoldersDict[objTreeNode.Tag.ToString()];
                    if (!m_objSourceView.m_objListOfSelectedFolders.Contains(strFolderPath))
                    {
                        m_objSourceView.m_objListOfSelectedFolders.Add(strFolderPath);
                    }
                }

                if (p_objFolder != null)
                {
                    // The root folder is placed under the user node by passing the Guid string as
                    // its parent id. Only a folder named "Top of Information Store" is placed by
                    // that id; a root from the Root or Inbox fallback is placed by its
                    // ParentFolderId, although its path is still built from the user node's path.
                    m_objSourceView.Invoke(new AddSubNode(AddNodeToTreeView), p_objFolder, l_objGuid.ToString());
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->AddRootNodeToTreeView: " + Ex.Message);
                m_objLogFile.Error("StackTrace: " + Ex.StackTrace);
            }
        }
        /// <summary>
        /// method to add the tree node
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="p_strParentID"></param>
        private void AddNodeToTreeView(Folder p_objFolder, string p_strParentID)
        {
            TreeNode objTreeNode = null;
            TreeNode objParentNode = null;
            try
            {
                // A null folder or an empty parent id adds nothing to the tree or the
                // dictionaries.
                if (p_objFolder != null && !String.IsNullOrEmpty(p_strParentID))
                {
                    objTreeNode = new TreeNode(p_objFolder.DisplayName);
                    objTreeNode.Tag = p_objFolder.Id.ToString();
                    objTreeNode.ImageKey = "Folder";
                    objTreeNode.SelectedImageKey = "Folder";
                    objTreeNode.Checked = true;
                    // When the tree is empty the folder itself becomes the top node.
                    if (m_objSourceView.treeVwSelFolders.Nodes.Count == 0)
                    {
                        m_objSourceView.treeVwSelFolders.Nodes.Add(objTreeNode);
                        objParentNode = objTreeNode;
                    }
                    else
                    {
                        // Only these two display names find their parent by the id passed in; all
                        // others use the folder's ParentFolderId, which for calls from
                        // GetSubFolders names the same folder as p_strParentID. When no node is
                        // found the new node is not attached, but its path can still be recorded
                        // below.
                        if (p_objFolder.DisplayName == "Top of Information Store" || p_objFolder.DisplayName=="In-Place Archive")
                            objParentNode = GetParentNode(m_objSourceView.treeVwSelFolders.Nodes[0], p_strParentID);
                        else
                            objParentNode = GetParentNode(m_objSourceView.treeVwSelFolders.Nodes[0], p_objFolder.ParentFolderId.ToString());

                        if (objParentNode != null)
                            objParentNode.Nodes.Add(objTreeNode);
                    }

                    if (m_objSourceView.m_objFoldersDict.ContainsKey(p_strParentID))
                    {
                        string strFolderPath = m_objSourceView.m_objFoldersDict[p_strParentID] + p_objFolder.DisplayName + "\\";
                        if (!m_objSourceView.m_objFoldersDict.ContainsKey(objTreeNode.Tag.ToString()))
                        {
                            m_objSourceView.m_objFoldersDict.Add(p_objFolder.Id.ToString(), strFolderPath);

                        }
                        if (!m_objSourceView.m_objListOfSelectedFolders.Contains(strFolderPath))
                        {
                            m_objSourceView.m_objListOfSelectedFolders.Add(strFolderPath);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->AddNodeToTreeView: " + Ex.Message);
                m_objLogFile.Error("StackTrace: " + Ex.StackTrace);
            }
        }
        /// <summary>
        /// method to return the right parent node
        /// </summary>
        /// <param name="p_parentNode"></param>
        /// <param name="p_strParentID"></param>
        /// <returns></returns>
        private TreeNode GetParentNode(TreeNode p_parentNode, string p_strParentID)
        {
            TreeNode objTreeNode = null;

            try
            {
                // The start node matches when its tag string contains the id, while its children
                // match only when their tag equals the id string, which a Guid tag never does. The
                // search is depth-first, the first match wins, and it returns null when nothing
                // matches.
                string l_strFoldIDs = p_parentNode.Tag.ToString();

                if (l_strFoldIDs.Contains(p_strParentID))
                {
                    objTreeNode = p_parentNode;
                    return objTreeNode;
                }

                foreach (TreeNode node in p_parentNode.Nodes)
                {
                    if (node.Tag.Equals(p_strParentID))
                    {
                        objTreeNode = node;
                        break;
                    }
                    objTreeNode = GetParentNode(node, p_strParentID);
                    if (objTreeNode != null)
                        break;
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetParentNode: " + Ex.Message);
                m_objLogFile.Error("StackTrace: " + Ex.StackTrace);
            }
            return objTreeNode;
        }
        #region Delegates
        /// <summary>
        /// Signatures used with Control.Invoke to run tree updates on the form's UI thread.
        /// </summary>
        public delegate void AddSubNode(Folder p_objFolder, string p_strParentID);

        public delegate void AddRootNode(Folder p_objFolder);
        #endregion Delegates
        #region Methods
        /// -----------------------------------------------------------------------------
        /// <summary>
        /// callback method for redirection url validation
        /// </summary>
        /// <param name="redirectionUrl"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------
        private bool RedirectionUrlValidationCallback(string redirectionUrl)
        {
            // micosoft declared url : https://autodiscover-s.outlook.com/autodiscover/autodiscover.xml
            return redirectionUrl.Equals("https://autodiscover-s.outlook.com/autodiscover/autodiscover.xml");
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// remote server certificate validations callback
        /// accepts the certificate only when it has no policy errors.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        /// -----------------------------------------------------------------------------
        private bool remoteCertificateValidationCallback(
                    object sender,
                     System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                     System.Security.Cryptography.X509Certificates.X509Chain chain,
                     System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Any flag set in SslPolicyErrors rejects the certificate; no code in this presenter
            // registers this callback.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
        #endregion
    }
}
