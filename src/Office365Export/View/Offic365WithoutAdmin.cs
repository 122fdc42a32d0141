/*
 * Shows a signed-in user's mailbox folders as a checkable tree and passes the checked folders'
 * paths to the next wizard step. IterateUserFolderList resets the shared state and starts a
 * background thread that runs Office365WithoutAdminPresenter.GetUserFolderList with this control.
 * When that thread ends, FoldersLoaded runs on the UI thread to expand the tree and enable Next.
 * Checking a node also checks its whole subtree and every ancestor, while unchecking clears only
 * the subtree. On Next, each checked node's Tag is looked up in m_objFoldersDict, and the matching
 * paths, upper-cased and without duplicates, are raised through eveLoadNextControl.
 */
namespace Office365Export.View
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.Exchange.WebServices.Data;
    using Office365Export.Classes;
    using Office365Export.Presenter;

    /// <summary>
    /// Single-user path: the user's folder tree (filled by Office365WithoutAdminPresenter) with check boxes.
    /// Next hands on the checked folders' paths upper-cased, in the \\MAILBOX\...\ form the reader compares.
    /// </summary>
    public class Offic365WithoutAdmin : UserControl
    {
        /// <summary>
        /// Prefix for the log messages written by this instance's catch blocks.
        /// </summary>
        private string CLASS_NAME;
        /// <summary>
        /// One logger shared by every instance, created once in the static constructor.
        /// </summary>
        public static log4net.ILog m_objLogFile;

        public string m_strUserID;
        public string m_strPassword;
        private ExchangeService m_objExchangeService;

        /// <summary>folder id (GUID for the user's node) -> folder path \\user\...\ (filled by the presenter)</summary>
        public Dictionary<string, string> m_objFoldersDict;
        /// <summary>paths of the folders in the tree (filled by the presenter; set to the checked ones on Next)</summary>
        public List<string> m_objListOfSelectedFolders;
        /// <summary>EWS folders by id (filled by the presenter)</summary>
        public Dictionary<string, Folder> m_objFolderCollection;

        /// <summary>
        /// The folder-loading thread, kept so that a new load is refused while one is still
        /// running.
        /// </summary>
        private Thread m_objFolderThread;
        /// <summary>
        /// Re-entrancy guard for AfterCheck: setting Checked inside the handler raises AfterCheck
        /// again, and the nested calls return at once so only the outer call does the cascade.
        /// </summary>
        private bool m_blChecking;

        private Panel panelHeader;
        private Label lblTitle;
        public TreeView treeVwSelFolders;
        private ImageList imgLstFolders;
        public Label lblMsg;
        public Button btnBack;
        public Button btnNext;

        public delegate void LoadNextControl(string p_strUserID, string p_strPassword, object p_obj);
        public delegate void LoadPreviousControl();
        public event LoadNextControl eveLoadNextControl;
        public event LoadPreviousControl eveLoadPreviousControl;

        static Offic365WithoutAdmin()
        {
            m_objLogFile = log4net.LogManager.GetLogger("Offic365WithoutAdmin");
        }

        public Offic365WithoutAdmin(string p_strUserID, string p_strPassword, ExchangeService p_objExchangeService)
        {
            this.CLASS_NAME = "Offic365WithoutAdmin";
            this.m_strUserID = p_strUserID;
            this.m_strPassword = p_strPassword;
            this.m_objExchangeService = p_objExchangeService;
            this.m_objFoldersDict = new Dictionary<string, string>();
            this.m_objListOfSelectedFolders = new List<string>();
            this.m_objFolderCollection = null;
            this.InitializeComponent();
        }

        #region Folder list

        /// <summary>
        /// Fills the tree with the user's folders; the presenter runs on a worker thread and adds the nodes
        /// through Invoke.
        /// </summary>
        public void IterateUserFolderList()
        {
            try
            {
                // A call made while a load is still running is ignored, and the running load keeps
                // its results.
                if (this.m_objFolderThread != null && this.m_objFolderThread.IsAlive)
                    return;
                // Reading Handle here makes sure the window handle exists before the worker starts
                // calling back into the control.
                IntPtr hHandle = this.Handle;   // Invoke needs the handle
                this.treeVwSelFolders.Nodes.Clear();
                this.m_objFoldersDict.Clear();
                this.m_objListOfSelectedFolders.Clear();
                this.m_objFolderCollection = null;
                // Next stays disabled until FoldersLoaded finds at least one node in the tree.
                this.btnNext.Enabled = false;
                this.lblMsg.Text = "Loading folders...";
                this.m_objFolderThread = new Thread(new ThreadStart(this.LoadFolders));
                // A background thread does not keep the process alive if the application exits
                // during a load.
                this.m_objFolderThread.IsBackground = true;
                this.m_objFolderThread.Start();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->IterateUserFolderList: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        private void LoadFolders()
        {
            try
            {
                Office365WithoutAdminPresenter objPresenter = new Office365WithoutAdminPresenter(this, this.m_objExchangeService);
                // An exception from the presenter is only logged; the finally block still
                // schedules FoldersLoaded so the screen leaves its loading state.
                objPresenter.GetUserFolderList(this.m_strUserID, this.m_strPassword);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->LoadFolders: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            finally
            {
                try
                {
                    // BeginInvoke queues FoldersLoaded on the UI thread without waiting for it; an
                    // exception here, such as when the control has already been closed, is
                    // swallowed.
                    this.BeginInvoke(new MethodInvoker(this.FoldersLoaded));
                }
                catch (Exception)
                {
                }
            }
        }

        private void FoldersLoaded()
        {
            this.treeVwSelFolders.ExpandAll();
            if (this.treeVwSelFolders.Nodes.Count > 0)
                this.treeVwSelFolders.Nodes[0].EnsureVisible();
            // An empty tree, whether no folders were found or the load failed, shows the message
            // and keeps Next disabled.
            this.lblMsg.Text = this.treeVwSelFolders.Nodes.Count > 0 ? "" : "No folders found.";
            this.btnNext.Enabled = this.treeVwSelFolders.Nodes.Count > 0;
        }

        /// <summary>
        /// Paths of the checked folders, upper-cased (\\USER@DOMAIN\TOP OF INFORMATION STORE\INBOX\).
        /// </summary>
        public List<string> GetSelectedFolders()
        {
            // Walks each root node depth-first, so a parent's path is added before the paths of
            // its children.
            List<string> lstSelected = new List<string>();
            foreach (TreeNode objNode in this.treeVwSelFolders.Nodes)
                this.CollectChecked(objNode, lstSelected);
            return lstSelected;
        }

        private void CollectChecked(TreeNode p_objNode, List<string> p_lstSelected)
        {
            string strPath;
            // A checked node counts only if its Tag is a key of m_objFoldersDict; a node with no
            // Tag or an unknown id is skipped, but its children are still visited.
            if (p_objNode.Checked && p_objNode.Tag != null && this.m_objFoldersDict.TryGetValue(p_objNode.Tag.ToString(), out strPath))
            {
                string strUpper = strPath.ToUpper();
                if (!p_lstSelected.Contains(strUpper))
                    p_lstSelected.Add(strUpper);
            }
            // Children are visited whether or not this node was checked.
            foreach (TreeNode objChild in p_objNode.Nodes)
                this.CollectChecked(objChild, p_lstSelected);
        }

        #endregion

        #region Events

        /// <summary>
        /// Example: checking Inbox checks all its subfolders plus Top of Information Store and the
        /// user node; unchecking Inbox unchecks only its subfolders, and the parents stay checked.
        /// </summary>
        private void treeVwSelFolders_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (this.m_blChecking)
                return;
            try
            {
                this.m_blChecking = true;
                this.SetChildrenChecked(e.Node, e.Node.Checked);
                // a checked folder needs its parents checked, so that its path is read
                if (e.Node.Checked)
                {
                    for (TreeNode objParent = e.Node.Parent; objParent != null; objParent = objParent.Parent)
                        objParent.Checked = true;
                }
            }
            finally
            {
                this.m_blChecking = false;
            }
        }

        /// <summary>
        /// Recursively sets every descendant; the AfterCheck events these assignments raise return
        /// early because of m_blChecking.
        /// </summary>
        private void SetChildrenChecked(TreeNode p_objNode, bool p_blChecked)
        {
            foreach (TreeNode objChild in p_objNode.Nodes)
            {
                objChild.Checked = p_blChecked;
                this.SetChildrenChecked(objChild, p_blChecked);
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                List<string> lstSelected = this.GetSelectedFolders();
                // With nothing checked, the alert is shown and the screen stays where it is.
                if (lstSelected.Count == 0)
                {
                    Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.SELECT_ATLEAST_ONE_FOLDER, Common.Choice.OK, Common.IconType.INFORMATION);
                    return;
                }
                // Replaces the list built during loading with only the checked paths.
                this.m_objListOfSelectedFolders = lstSelected;
                if (this.eveLoadNextControl != null)
                    this.eveLoadNextControl(this.m_strUserID, this.m_strPassword, lstSelected);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnNext_Click: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            if (this.eveLoadPreviousControl != null)
                this.eveLoadPreviousControl();
        }

        #endregion

        /// <summary>
        /// Draws the 16x16 node icons at run time: a head and shoulders for the user node (p_blUser
        /// true) and a folder shape for every other node.
        /// </summary>
        private static Bitmap DrawNodeImage(bool p_blUser)
        {
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Transparent);
                if (p_blUser)
                {
                    g.FillEllipse(Brushes.SteelBlue, 5, 1, 6, 6);
                    g.FillEllipse(Brushes.SteelBlue, 2, 8, 12, 10);
                }
                else
                {
                    g.FillRectangle(Brushes.Goldenrod, 1, 2, 6, 3);
                    g.FillRectangle(Brushes.Gold, 1, 4, 14, 10);
                    g.DrawRectangle(Pens.DarkGoldenrod, 1, 4, 13, 9);
                }
            }
            return bmp;
        }

        /// <summary>
        /// Builds the screen by hand; the hex positions are pixels (0x25 is 37, 0x1f0 is 496), and
        /// the image list keys "User" and "Folder" name the two drawn icons.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeader = new Panel();
            this.lblTitle = new Label();
            this.treeVwSelFolders = new TreeView();
            this.imgLstFolders = new ImageList();
            this.lblMsg = new Label();
            this.btnBack = ViewStyle.NewButton("btnBack", "&Back", 0x23f, 0x1f0);
            this.btnNext = ViewStyle.NewButton("btnNext", "&Next", 0x2a5, 0x1f0);
            this.SuspendLayout();
            this.panelHeader.BackgroundImage = Office365Export.Properties.Resources.header_office365_export_big;
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(800, 0x42);
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblTitle.Location = new System.Drawing.Point(0x25, 80);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(500, 25);
            this.lblTitle.Text = "Select the folders to export";
            this.imgLstFolders.ColorDepth = ColorDepth.Depth32Bit;
            this.imgLstFolders.ImageSize = new System.Drawing.Size(16, 16);
            this.imgLstFolders.Images.Add("User", DrawNodeImage(true));
            this.imgLstFolders.Images.Add("Folder", DrawNodeImage(false));
            this.treeVwSelFolders.CheckBoxes = true;
            this.treeVwSelFolders.ImageList = this.imgLstFolders;
            this.treeVwSelFolders.Location = new System.Drawing.Point(0x25, 110);
            this.treeVwSelFolders.Name = "treeVwSelFolders";
            this.treeVwSelFolders.Size = new System.Drawing.Size(700, 340);
            this.treeVwSelFolders.AfterCheck += new TreeViewEventHandler(this.treeVwSelFolders_AfterCheck);
            this.lblMsg.ForeColor = System.Drawing.Color.Blue;
            this.lblMsg.Location = new System.Drawing.Point(0x25, 460);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(500, 20);
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.treeVwSelFolders);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.panelHeader);
            this.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Name = "Offic365WithoutAdmin";
            this.Size = new System.Drawing.Size(800, 550);
            this.ResumeLayout(false);
        }
    }
}
