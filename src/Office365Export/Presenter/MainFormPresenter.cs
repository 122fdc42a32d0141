/*
 * Drives an export run over a list of mailbox users and mirrors its progress in the export report
 * window. Export receives the run settings and a table of user IDs, then for each row creates an
 * AppManager, subscribes to its count, percentage, status and file-record events, and starts it.
 * The event handlers find the user's row in the report grid and update it, with grid and button
 * changes marshalled onto the report control's thread through Invoke. Pause, resume and close
 * requests from the report go to the AppManager held in m_objAppManager, which is the one created
 * for the most recent row.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using log4net;
using System.Data;
using System.Security.Principal;

using Office365Export.Classes;
using Office365Export.View;
using Office365Export.Presenter;
using Office365Export.Model;


namespace Office365Export.Presenter
{
    class MainFormPresenter
    {
        #region "Variable"
        public static ILog m_objLogFile = LogManager.GetLogger("Office365Export");
        private string CLASS_NAME = null;

        MainForm m_objSourceView = null;
        /// <summary>
        /// Replaced on each row in Export, so pause and resume reach only the latest user's
        /// manager; it is null before the first row, which the stop and resume handlers check.
        /// </summary>
        AppManager m_objAppManager = null;
        #endregion

        #region "Constructors"
        public MainFormPresenter(MainForm p_objSource)
        {
            CLASS_NAME = "MainFormPresenter";

            m_objSourceView = null;
            m_objAppManager = null;

            m_objSourceView = p_objSource;
        }
        #endregion

        #region "Functions"
        /// <summary>
        /// p_objArr must be an object array with ExportThreadParams at index 0 and a DataTable with
        /// an Office365UserID column at index 1; a wrong shape throws a cast or index error that is
        /// only logged.
        /// </summary>
        public void Export(object p_objArr)
        {
            DataTable objData = null;
            ExportThreadParams objExportParams = null;
            object[] arrThreadParemeters = null;
            try
            {
                arrThreadParemeters = (object[])p_objArr;
                objExportParams = (ExportThreadParams)arrThreadParemeters[0];
                objData = (DataTable)arrThreadParemeters[1];
                if (m_objSourceView.m_IsDemoVersion)
                {
                    m_objSourceView.m_objExportReport.Invoke(new ShowPopupMessage(showPopupMsg), ResourceFile.DEMO_VERSION_LIMITATION);
                }

                // Hooked before the loop so pause, resume and close work from the first user
                // onward.
                registerExpReportEvents();

                foreach (DataRow row in objData.Rows)
                {
                    // A fresh manager per user, each with its own handlers; earlier managers are
                    // never unsubscribed.
                    m_objAppManager = new AppManager(objExportParams.ExportAS, m_objSourceView.m_IsDemoVersion);

                    m_objAppManager.eUpdateCount += new AppManager.UpdateCountDelegate(f_objAppManager_eUpdateCount);
                    m_objAppManager.eUpdatePercentage += new AppManager.UpdatePercentageDel(f_objAppManager_eUpdatePercentage);
                    m_objAppManager.eUpdateStatus += new AppManager.UpdateStatus(f_objAppManager_eUpdateStatus);
                    m_objAppManager.eUpdateFileRecord += new AppManager.UpdateFileRecord(f_objAppManager_eUpdateFileRecord);

                    // With admin credentials the row's ID becomes the account to export; otherwise
                    // Office365UserID stays as supplied and only the user list changes, so
                    // SourceFilePath below is the supplied account's ID for every row.
                    if (objExportParams.m_objOffice365Credentials.IsAdminCredential)
                    {
                        objExportParams.m_objOffice365Credentials.Office365UserID = row["Office365UserID"].ToString();
                        objExportParams.m_objOffice365Credentials.Office365UserList = new List<string>() { row["Office365UserID"].ToString() };
                    }
                    else
                    {
                        objExportParams.m_objOffice365Credentials.Office365UserList = new List<string>() { row["Office365UserID"].ToString() };
                    }
                    // The same params object is changed and passed for every row, so values set
                    // here overwrite the previous row's.
                    objExportParams.SourceFilePath = objExportParams.m_objOffice365Credentials.Office365UserID;
                    m_objAppManager.StartMigration(objExportParams);
                }

                // When m_IsStopProcess is set on the main form, the completion status, popup and
                // save-report button are all skipped.
                if (!m_objSourceView.m_IsStopProcess)
                {
                    m_objSourceView.m_objExportReport.Invoke(new UpdateStatus(updateStatus), ResourceFile.COMPLETED);
                    m_objSourceView.m_objExportReport.Invoke(new ShowPopupMessage(showPopupMsg), ResourceFile.EXPORT_COMPLETED);
                    m_objSourceView.m_objExportReport.Invoke(new EnableButton(enableSaveReportButton));
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->Export: " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Signature shared by the parameterless button-toggling methods passed to Invoke.
        /// </summary>
        public delegate void EnableButton();

        public delegate void ShowPopupMessage(string p_strMessage);


        /// <summary>
        /// Null or empty messages are ignored.
        /// </summary>
        private void showPopupMsg(string p_strMessage)
        {
            string strFN_NAME = "ShowPopupMessage";
            try
            {
                if (!String.IsNullOrEmpty(p_strMessage))
                {
                    m_objSourceView.m_objExportReport.ShowPopupMessage(p_strMessage);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " -> " + strFN_NAME + " : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }



        /// <summary>
        /// Nested delegate distinct from AppManager.UpdateStatus; it carries only the status text.
        /// </summary>
        private delegate void UpdateStatus(string p_strStatus);

        /// <summary>
        /// Swaps Pause for Save Report once all rows have finished without a stop.
        /// </summary>
        private void enableSaveReportButton()
        {
            try
            {
                m_objSourceView.m_objExportReport.btnSaveReport.Enabled = true;
                m_objSourceView.m_objExportReport.btnSaveReport.Visible = true;
                m_objSourceView.m_objExportReport.btnPause.Enabled = false;
                m_objSourceView.m_objExportReport.btnPause.Visible = false;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " -> enableSaveReportButton: " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Marks the user's grid row at 100 percent; time and size are not used. Called off the UI
        /// thread, it re-invokes itself through Invoke and returns, so the grid is only touched on
        /// its own thread.
        /// </summary>
        private void f_objAppManager_eUpdateFileRecord(string p_UserID, long p_TimeInSeconds,float p_SizeInMB)
        {
            try
            {
                if (m_objSourceView.m_objExportReport.InvokeRequired) { m_objSourceView.m_objExportReport.Invoke(new AppManager.UpdateFileRecord(f_objAppManager_eUpdateFileRecord), p_UserID, p_TimeInSeconds, p_SizeInMB); return; }
                foreach (DataGridViewRow row in m_objSourceView.m_objExportReport.dtGrdVwReport.Rows)
                {
                    // Only the first row whose Office365UserID cell equals the ID is updated; if
                    // no row matches, nothing changes.
                    if (row.Cells["Office365UserID"].Value.Equals(p_UserID))
                    {
                        row.Cells["Progress"].Value = 100;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_objAppManager_eUpdateFileRecord: " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Removing before adding keeps one subscription per handler even if Export runs more than
        /// once, since delegates built from the same instance method compare equal; errors here are
        /// dropped without logging.
        /// </summary>
        private void registerExpReportEvents()
        {
            try
            {
                m_objSourceView.m_objExportReport.eStopReader -= new ExportReport.StopReader(m_objExportReport_eStopReader);
                m_objSourceView.m_objExportReport.eStopReader += new ExportReport.StopReader(m_objExportReport_eStopReader);

                m_objSourceView.m_objExportReport.eResumeReader -= new ExportReport.StopReader(m_objExportReport_eResumeReader);
                m_objSourceView.m_objExportReport.eResumeReader += new ExportReport.StopReader(m_objExportReport_eResumeReader);

                m_objSourceView.m_objExportReport.eCloseApplication -= new ExportReport.StopReader(m_objExportReport_eCloseApplication);
                m_objSourceView.m_objExportReport.eCloseApplication += new ExportReport.StopReader(m_objExportReport_eCloseApplication);

            }
            catch (Exception) { }
        }

        /// <summary>
        /// The completed flag is set before Close so it is already true while the main form closes.
        /// </summary>
        private void m_objExportReport_eCloseApplication()
        {
            try
            {
                m_objSourceView.m_IsExportingCompleted = true;
                m_objSourceView.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " -> m_objExportReport_eCloseApplication: " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The null check covers a resume raised before Export has created a manager.
        /// </summary>
        private void m_objExportReport_eResumeReader()
        {
            if (m_objAppManager != null)
                m_objAppManager.ResumeReader();
        }

        private void m_objExportReport_eStopReader()
        {
            if (m_objAppManager != null)
            {
                m_objAppManager.StopReader();
            }
        }

        /// <summary>
        /// Always marshals through Invoke; only the status text is passed on, and the file path and
        /// size are unused.
        /// </summary>
        private void f_objAppManager_eUpdateStatus(string p_strFilePath, string p_strStatus,float p_SizeInMB)
        {
            try
            {
                m_objSourceView.m_objExportReport.Invoke(new UpdateStatus(updateStatus), p_strStatus);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_objAppManager_eUpdateStatus: " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// These two statuses hide Pause and show Resume; because this method already runs on the
        /// report's thread, the Invoke below runs enableResumeButton synchronously.
        /// </summary>
        private void updateStatus(string p_strStatus)
        {
            try
            {
                m_objSourceView.m_objExportReport.lblMsg.Text = p_strStatus;
                if (p_strStatus == ResourceFile.NETWORK_NOT_AVAILABLE || p_strStatus == ResourceFile.DRIVE_FULL)
                {
                    m_objSourceView.m_objExportReport.Invoke(new EnableButton(enableResumeButton));
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->UpdateStatus: " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        private void enableResumeButton()
        {
            try
            {
                m_objSourceView.m_objExportReport.btnPause.Enabled = false;
                m_objSourceView.m_objExportReport.btnPause.Visible = false;
                m_objSourceView.m_objExportReport.btnResume.Enabled = true;
                m_objSourceView.m_objExportReport.btnResume.Visible = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->enableResumeButton: " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }
        /// <summary>
        /// This function is used to update the percentage in GUI.
        /// </summary>
        private void f_objAppManager_eUpdatePercentage(int p_Percentage, string p_UserID,long p_TimeInSeconds)
        {
            // Same marshal-then-return pattern as the file-record handler, writing the given
            // percentage into the Progress cell of the matching user's row.
            try
            {
                if (m_objSourceView.m_objExportReport.InvokeRequired) { m_objSourceView.m_objExportReport.Invoke(new AppManager.UpdatePercentageDel(f_objAppManager_eUpdatePercentage), p_Percentage, p_UserID, p_TimeInSeconds); return; }
                foreach (DataGridViewRow row in m_objSourceView.m_objExportReport.dtGrdVwReport.Rows)
                {
                    if (row.Cells["Office365UserID"].Value.Equals(p_UserID))
                    {
                        row.Cells["Progress"].Value = p_Percentage;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_objAppManager_eUpdateCount: " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This function is used to update the count in GUI.
        /// </summary>
        private void f_objAppManager_eUpdateCount(int p_MailCount, string p_ItemColName, string p_UserID, long p_TimeInSeconds)
        {
            // p_ItemColName must name a grid column, since an unknown name makes the cell indexer
            // throw, which is only logged; for example, a count of 12 with a valid column name
            // sets that cell in the user's row to 12.
            try
            {
                if (m_objSourceView.m_objExportReport.InvokeRequired) { m_objSourceView.m_objExportReport.Invoke(new AppManager.UpdateCountDelegate(f_objAppManager_eUpdateCount), p_MailCount, p_ItemColName, p_UserID, p_TimeInSeconds); return; }
                foreach (DataGridViewRow row in m_objSourceView.m_objExportReport.dtGrdVwReport.Rows)
                {
                    if (row.Cells["Office365UserID"].Value.Equals(p_UserID))
                    {
                        row.Cells[p_ItemColName].Value = p_MailCount;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_objAppManager_eUpdateCount: " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }


        #endregion
    }
}
