/*
 * Declares the state shared across the main form's partial files: the logger, the presenter, the
 * step controls that are created once and then swapped into the layout panel, the collected
 * credentials, and the license and progress flags.
 */
using DevComponents.DotNetBar;
using Office365Export.Presenter;
using System.Windows.Forms;
using Office365Export.View;

namespace Office365Export
{   
    public partial class MainForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        public static log4net.ILog m_objLogFile;
        string CLASS_NAME;
        MainFormPresenter m_objMainFormPresenter;

        //View
        Office365WithAdmin m_objOffice365WithAdmin;
        Offic365WithoutAdmin m_objOffice365WithoutAdmin;
        Office365Login m_objOffice365Login;
        FilterOptions m_objFilterOptions;
        public ExportReport m_objExportReport;

        //Classes
        Classes.Office365Credentials m_objOffice365Credential;

        /// <summary>
        /// Set from the license arguments in the constructor; when false, the Buy button is hidden
        /// on load.
        /// </summary>
        public bool m_IsDemoVersion;
        public bool m_IsStopProcess;
        public bool m_IsExportingCompleted;
    }
}
