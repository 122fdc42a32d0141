/*
 * A user control that builds a list of file and folder paths, shown as rows in a grid. Paths come
 * from the multi-select Add File dialog, the Add Folder dialog, or files dragged onto the grid,
 * and every route ends in AddFilesToGrid. AddFilesToGrid skips any path already in m_arlPathLists,
 * adds a row with icon, name, size and full path, then records the path. A folder becomes one row,
 * and only if IsDirectoryEmpty finds a file somewhere beneath it. Remove and Remove All delete
 * grid rows together with their entries in m_arlPathLists, so the list and the rows stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

using SysFramework.Tools.SysDataGridView;

namespace SysFramework.Widgets.SysBatchBrowse
{
   public class SysBatchBrowse : UserControl
    {
        /// <summary>
        /// Keeps the filter string and also copies any non-null value to openFileDialog. Assigning
        /// null clears the field but leaves the dialog's earlier filter in place.
        /// </summary>
        internal string Filter
        {
            get
            {
                return this.strFilter;
            }

            set
            {
                strFilter = value;
                if (strFilter != null)
                {
                    openFileDialog.Filter = strFilter;
                }
            }
        }

        /// <summary>
        /// Shows or hides the icon column, ColumnHeader_Image.
        /// </summary>
        internal bool IsCountColumnVisibile
        {
            get
            {
                return this.blIsCountColumnVisibile;
            }

            set
            {
                blIsCountColumnVisibile = value;
                ColumnHeader_Image.Visible = value;
            }
        }

        /// <summary>
        /// The backing field only reflects values assigned through this setter. The column's
        /// starting visibility comes from InitializeComponent.
        /// </summary>
        internal bool IsFileNameColumnVisible
        {
            get
            {
                return this.blIsFileNameColumnVisible;
            }

            set
            {
                blIsFileNameColumnVisible = value;
                ColumnHeader_FileName.Visible = value;
            }
        }

        internal bool IsSizeColumnVisible
        {
            get
            {
                return this.blIsSizeColumnVisible;
            }

            set
            {
                blIsSizeColumnVisible = value;
                ColumnHeader_Size.Visible = blIsSizeColumnVisible;   
            }
        }



        public bool IsFilePathColumnVisible
        {
            get
            {
                return this.blIsFilePathColumnVisible;
            }

            set
            {
                blIsFilePathColumnVisible = value;
            }
        }

        /// <summary>
        /// Holds one path string per grid row. It is the duplicate check for AddFilesToGrid, and
        /// both remove handlers delete from it alongside the rows.
        /// </summary>
        public  ArrayList m_arlPathLists;
        private string strFilter = null;
        private bool blIsCountColumnVisibile = true;
        private bool blIsFileNameColumnVisible = false;
        private bool blIsSizeColumnVisible = true;
        private bool blIsFilePathColumnVisible = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private SysFramework.Tools.SysDataGridView.SysDataGridView dataGridViewFiles;
        private Sb.Windows.Forms.StylesSheet.StylesSheetManager stylesSheetManager;
        private System.Windows.Forms.Panel panelRight;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private SysFramework.Tools.SysButton.SysButton sysButtonAddFile;
        private SysFramework.Tools.SysButton.SysButton sysButtonRemoveAll;
        private SysFramework.Tools.SysButton.SysButton sysButtonRemove;
        private SysFramework.Tools.SysButton.SysButton sysButtonAddFolder;
        private System.Windows.Forms.DataGridViewImageColumn ColumnHeader_Image;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnHeader_FileName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnHeader_Size;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnHeader_FilePath;
       

        public SysBatchBrowse()
        {
            // The list is created before InitializeComponent, so it already exists when any grid
            // or button handler can run.
            m_arlPathLists = new ArrayList();
            InitializeComponent();
        }

        /// <summary>
        /// The duplicate check relies on ArrayList.Contains, which compares strings exactly, so
        /// paths differing only in letter case become separate rows. Row values follow the column
        /// order: icon, name, size, path. The path sits at cell index 3, which is where
        /// sysButtonRemove_Click reads it back.
        /// </summary>
        private void AddFilesToGrid(string p_strfilePath)
        {
            Icon typeIcon;
            string strFileName = "";
            string strSize = "";
            int intSize = 0;

            if (m_arlPathLists.Contains(p_strfilePath) == false)
            {                
                string strExt;
                strExt = System.IO.Path.GetExtension(p_strfilePath);
                typeIcon = new SysIconExtractor().Extract(p_strfilePath);

                strFileName = Path.GetFileName(p_strfilePath);
                // GetSize returns -1 when the length cannot be read, which leaves the size cell
                // empty. A folder path is one such case, because FileInfo.Length throws for a
                // directory.
                intSize = GetSize(p_strfilePath);
                if (intSize != -1)
                {
                    // For example, 1,500 bytes gives "1 KB" and 500 bytes gives "0 KB".
                    strSize = intSize.ToString() + " KB";
                }              
                dataGridViewFiles.Rows.Add(typeIcon, strFileName , strSize, p_strfilePath);                
                m_arlPathLists.Add(p_strfilePath);
            }
        }

        private bool IsValidFile(string p_strFilePath)
        {
            bool isValid = false;
           

            return isValid;
        }

        private void sysButtonAddFile_Click(object sender, EventArgs e)
        {
            // Multiselect is set in InitializeComponent, so FileNames can hold several paths, each
            // filtered for duplicates by AddFilesToGrid.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (string strFilePath in openFileDialog.FileNames)
                {
                    AddFilesToGrid(strFilePath);
                }
            }
        }

        private void dataGridViewFiles_DragEnter(object sender, DragEventArgs e)
        {

       
                // Only shell file drops get the Copy effect. With None, the drop is refused and
                // DragDrop is not raised.
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            
        }

        /// <summary>
        /// Each dropped path is tested for the Directory attribute. A folder is added as a single
        /// row only when a file exists somewhere beneath it, while a plain file is added directly.
        /// Every item has its own try block, so a path that throws, such as one no longer on disk,
        /// does not stop the others.
        /// </summary>
        private void dataGridViewFiles_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop);
                
                for (int intFileCounter = 0; intFileCounter < fileNames.Length; intFileCounter++)
                {
                    try
                    {
                        // Get the attributes of the item.
                        System.IO.FileAttributes attr = System.IO.File.GetAttributes(fileNames[intFileCounter]);

                        //Check each dragdropped item is a folder or whether it has the directory flag set
                        if ((attr & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory)
                        {
                            //We have to check that the directory is non empty, only then this should get added
                            DirectoryInfo safeDir = new DirectoryInfo(fileNames[intFileCounter].ToString());

                            // A folder tree holding only empty subfolders gives true here and is
                            // skipped.
                            if (this.IsDirectoryEmpty(safeDir) == false)
                            {
                                AddFilesToGrid(fileNames[intFileCounter]);
                            }                            
                        }
                        else
                        {
                            AddFilesToGrid(fileNames[intFileCounter]);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns whole kilobytes using integer division, so the value is truncated. Any exception
        /// while reading the length gives -1.
        /// </summary>
        private int GetSize(string p_strPath)
        {
            int intSize = 0;
            try
            {
                FileInfo fi1 = new FileInfo(p_strPath);
                 intSize =  (int)(fi1.Length / 1024);
            }
            catch (Exception ex)
            {
                intSize = -1;
            }
          
            return intSize;
        }

        private void dragDropFilesFolders(string p_strfilePath)
        {

        }

        /// <summary>
        /// Walks the tree depth-first and returns false at the first file found, at any depth. For
        /// example, if A holds only subfolder B and B holds x.txt, the call on A returns false. A
        /// subfolder that throws is skipped. If listing this folder itself throws, it counts as
        /// empty, so it is not added.
        /// </summary>
        private bool IsDirectoryEmpty(DirectoryInfo oDir)
        {
            try
            {
                FileInfo[] arrFiles = oDir.GetFiles();
                if (arrFiles != null && arrFiles.Length > 0)
                {
                    return false;
                }

                DirectoryInfo[] arrDirs = oDir.GetDirectories();
                if (arrDirs != null)
                {
                    foreach (DirectoryInfo objDir in arrDirs)
                    {
                        try
                        {
                            if (this.IsDirectoryEmpty(objDir) == false)
                            {
                                return false;
                            }
                        }
                        catch (Exception ex)
                        {
                        }

                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return true;
            }
        }

        /// <summary>
        /// A Cancel result returns early; any other result goes on. The chosen folder is added as
        /// one row holding its own path, not as its separate files.
        /// </summary>
        private void sysButtonAddFolder_Click(object sender, EventArgs e)
        {
            string strSelectedPath = "";
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.Cancel)
            {
                return;
            }
            strSelectedPath = folderBrowserDialog.SelectedPath;
            DirectoryInfo safeDir = new DirectoryInfo(strSelectedPath);

            if (this.IsDirectoryEmpty(safeDir) == false)
            {
                AddFilesToGrid(strSelectedPath);
            }

        }

        private void sysButtonRemove_Click(object sender, EventArgs e)
        {
            if (dataGridViewFiles.SelectedRows != null)
            {
                // Each removed row's path is read from cell 3 and removed from m_arlPathLists.
                // ArrayList.Remove compares by Equals, so the boxed string matches the stored
                // path.
                foreach (DataGridViewRow dgvr in this.dataGridViewFiles.SelectedRows)
                {
                   dataGridViewFiles.Rows.Remove(dgvr);
                    
                    if(dgvr.Cells[3] != null)
                    {
                        this.m_arlPathLists.Remove(dgvr.Cells[3].Value);
                    }
                }                
            }
        }

        private void sysButtonRemoveAll_Click(object sender, EventArgs e)
        {
            // Rows and paths are cleared together so the duplicate check does not block paths that
            // are added again later.
            if (dataGridViewFiles.Rows.Count > 0)
            {
                dataGridViewFiles.Rows.Clear();
                this.m_arlPathLists.Clear();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns stylesSheetManager, which was constructed with it, so disposing
            // components disposes stylesSheetManager too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a fill grid beside a fixed 158-pixel button column, with buttons stacked 36
        /// pixels apart. It also turns on AllowDrop and wires the drag handlers. The column order
        /// set here fixes the cell indexes used by AddFilesToGrid and sysButtonRemove_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.panelRight = new System.Windows.Forms.Panel();
            this.stylesSheetManager = new Sb.Windows.Forms.StylesSheet.StylesSheetManager(this.components);
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.dataGridViewFiles = new SysFramework.Tools.SysDataGridView.SysDataGridView();
            this.ColumnHeader_Image = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColumnHeader_FileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHeader_Size = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHeader_FilePath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sysButtonRemoveAll = new SysFramework.Tools.SysButton.SysButton();
            this.sysButtonRemove = new SysFramework.Tools.SysButton.SysButton();
            this.sysButtonAddFolder = new SysFramework.Tools.SysButton.SysButton();
            this.sysButtonAddFile = new SysFramework.Tools.SysButton.SysButton();
            this.tableLayoutPanelMain.SuspendLayout();
            this.panelRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stylesSheetManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewFiles)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.ColumnCount = 2;
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 158F));
            this.tableLayoutPanelMain.Controls.Add(this.dataGridViewFiles, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.panelRight, 1, 0);
            this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            this.tableLayoutPanelMain.RowCount = 1;
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelMain.Size = new System.Drawing.Size(735, 302);
            this.stylesSheetManager.SetStyle(this.tableLayoutPanelMain, "");
            this.tableLayoutPanelMain.TabIndex = 0;
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.sysButtonRemoveAll);
            this.panelRight.Controls.Add(this.sysButtonRemove);
            this.panelRight.Controls.Add(this.sysButtonAddFolder);
            this.panelRight.Controls.Add(this.sysButtonAddFile);
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRight.Location = new System.Drawing.Point(580, 3);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(152, 296);
            this.stylesSheetManager.SetStyle(this.panelRight, "");
            this.panelRight.TabIndex = 1;
            // 
            // openFileDialog
            // 
            this.openFileDialog.Multiselect = true;
            // 
            // dataGridViewFiles
            // 
            this.dataGridViewFiles.AllowDrop = true;
            this.dataGridViewFiles.AllowUserToAddRows = false;
            this.dataGridViewFiles.AllowUserToDeleteRows = false;
            this.dataGridViewFiles.AllowUserToResizeRows = false;
            this.dataGridViewFiles.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewFiles.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewFiles.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.AliceBlue;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewFiles.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewFiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnHeader_Image,
            this.ColumnHeader_FileName,
            this.ColumnHeader_Size,
            this.ColumnHeader_FilePath});
            this.dataGridViewFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewFiles.EnableHeadersVisualStyles = false;
            this.dataGridViewFiles.GridColor = System.Drawing.Color.Orange;
            this.dataGridViewFiles.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewFiles.Margin = new System.Windows.Forms.Padding(0);
            this.dataGridViewFiles.Name = "dataGridViewFiles";
            this.dataGridViewFiles.ReadOnly = true;
            this.dataGridViewFiles.RowHeadersVisible = false;
            this.dataGridViewFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewFiles.Size = new System.Drawing.Size(577, 302);
            this.stylesSheetManager.SetStyle(this.dataGridViewFiles, "");
            this.dataGridViewFiles.TabIndex = 0;
            this.dataGridViewFiles.DragEnter += new System.Windows.Forms.DragEventHandler(this.dataGridViewFiles_DragEnter);
            this.dataGridViewFiles.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridViewFiles_DragDrop);
            // 
            // ColumnHeader_Image
            // 
            this.ColumnHeader_Image.FillWeight = 20.30457F;
            this.ColumnHeader_Image.HeaderText = "";
            this.ColumnHeader_Image.Name = "ColumnHeader_Image";
            this.ColumnHeader_Image.ReadOnly = true;
            this.ColumnHeader_Image.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnHeader_Image.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnHeader_FileName
            // 
            this.ColumnHeader_FileName.FillWeight = 126.5651F;
            this.ColumnHeader_FileName.HeaderText = "FileName";
            this.ColumnHeader_FileName.Name = "ColumnHeader_FileName";
            this.ColumnHeader_FileName.ReadOnly = true;
            // 
            // ColumnHeader_Size
            // 
            this.ColumnHeader_Size.FillWeight = 126.5651F;
            this.ColumnHeader_Size.HeaderText = "Size";
            this.ColumnHeader_Size.Name = "ColumnHeader_Size";
            this.ColumnHeader_Size.ReadOnly = true;
            // 
            // ColumnHeader_FilePath
            // 
            this.ColumnHeader_FilePath.FillWeight = 126.5651F;
            this.ColumnHeader_FilePath.HeaderText = "FilePath";
            this.ColumnHeader_FilePath.Name = "ColumnHeader_FilePath";
            this.ColumnHeader_FilePath.ReadOnly = true;
            // 
            // sysButtonRemoveAll
            // 
            this.sysButtonRemoveAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysButtonRemoveAll.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysButtonRemoveAll.Location = new System.Drawing.Point(0, 108);
            this.sysButtonRemoveAll.Name = "sysButtonRemoveAll";
            this.sysButtonRemoveAll.Size = new System.Drawing.Size(152, 30);
            this.stylesSheetManager.SetStyle(this.sysButtonRemoveAll, "");
            this.sysButtonRemoveAll.TabIndex = 3;
            this.sysButtonRemoveAll.Text = "Remove All";
            this.sysButtonRemoveAll.UseVisualStyleBackColor = true;
            this.sysButtonRemoveAll.Click += new System.EventHandler(this.sysButtonRemoveAll_Click);
            // 
            // sysButtonRemove
            // 
            this.sysButtonRemove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysButtonRemove.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysButtonRemove.Location = new System.Drawing.Point(0, 72);
            this.sysButtonRemove.Name = "sysButtonRemove";
            this.sysButtonRemove.Size = new System.Drawing.Size(152, 30);
            this.stylesSheetManager.SetStyle(this.sysButtonRemove, "");
            this.sysButtonRemove.TabIndex = 2;
            this.sysButtonRemove.Text = "Remove";
            this.sysButtonRemove.UseVisualStyleBackColor = true;
            this.sysButtonRemove.Click += new System.EventHandler(this.sysButtonRemove_Click);
            // 
            // sysButtonAddFolder
            // 
            this.sysButtonAddFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysButtonAddFolder.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysButtonAddFolder.Location = new System.Drawing.Point(0, 36);
            this.sysButtonAddFolder.Name = "sysButtonAddFolder";
            this.sysButtonAddFolder.Size = new System.Drawing.Size(152, 30);
            this.stylesSheetManager.SetStyle(this.sysButtonAddFolder, "");
            this.sysButtonAddFolder.TabIndex = 1;
            this.sysButtonAddFolder.Text = "Add Folder";
            this.sysButtonAddFolder.UseVisualStyleBackColor = true;
            this.sysButtonAddFolder.Click += new System.EventHandler(this.sysButtonAddFolder_Click);
            // 
            // sysButtonAddFile
            // 
            this.sysButtonAddFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysButtonAddFile.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysButtonAddFile.Location = new System.Drawing.Point(0, 0);
            this.sysButtonAddFile.Name = "sysButtonAddFile";
            this.sysButtonAddFile.Size = new System.Drawing.Size(152, 30);
            this.stylesSheetManager.SetStyle(this.sysButtonAddFile, "");
            this.sysButtonAddFile.TabIndex = 0;
            this.sysButtonAddFile.Text = "Add File";
            this.sysButtonAddFile.UseVisualStyleBackColor = true;
            this.sysButtonAddFile.Click += new System.EventHandler(this.sysButtonAddFile_Click);
            // 
            // SysBatchBrowse
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SysBatchBrowse";
            this.Size = new System.Drawing.Size(735, 302);
            this.stylesSheetManager.SetStyle(this, "");
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.stylesSheetManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewFiles)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
