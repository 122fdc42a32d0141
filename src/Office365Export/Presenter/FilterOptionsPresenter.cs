/*
 * Turns the state of the filter-options form into an ExportThreadParams object for an export run,
 * and runs the date-range dialogs whose results that form keeps. The Set...DtFilter methods show a
 * DateFilter dialog and write the chosen range and a flag back onto the view. GetSelectedFilters
 * later reads those view properties, so a category's date filter only passes validation after its
 * dialog has been confirmed. GetSelectedFilters checks the controls in a fixed order: output
 * format, categories, date ranges, destination folder, then naming pattern. It stops at the first
 * failure with an information alert and a null result, and every method catches its own exceptions
 * and logs them through the log4net logger.
 */
using System;
using System.IO;
using System.Windows.Forms;
using log4net;

using Office365Export.Classes;
using Office365Export.View;
using Office365Export.Presenter;

namespace Office365Export.Presenter
{
    /// <summary>
    /// Holds a reference to one FilterOptions form, and every member reads and writes that form's
    /// controls and properties directly, so it must be used on the form's thread.
    /// </summary>
    class FilterOptionsPresenter
    {
        #region "Variable"

        /// <summary>
        /// Static, so one logger is shared by every instance of this presenter.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("FilterOptionsPresenter");
        private string CLASS_NAME = null;
        /// <summary>
        /// Null when the parameterless constructor is used; every member dereferences it, so in
        /// that case each call throws inside its try and ends in its logged-failure result (null or
        /// false).
        /// </summary>
        Office365Export.View.FilterOptions m_objSourceView = null;

        #endregion

        #region "Constructor"

        public FilterOptionsPresenter(Office365Export.View.FilterOptions p_objSourceView)
        {
            CLASS_NAME = "FilterOptionsPresenter";

            m_objSourceView = null;
            m_objSourceView = p_objSourceView;
        }

        /// <summary>
        /// Leaves the view null; see m_objSourceView for what that means for the other members.
        /// </summary>
        public FilterOptionsPresenter()
        {
            CLASS_NAME = "FilterOptionsPresenter";

            m_objSourceView = null;

        }

        #endregion

        #region "Function"
        /// <summary>
        /// This function is used to get the user selected filters
        /// </summary>
        /// <returns>Returns settings data</returns>
        public ExportThreadParams GetSelectedFilters()
        {
            // Stays null on every validation failure and is reset to null in the catch, so callers
            // get null both when the user must correct input and when an exception occurred; only
            // the validation branches show an alert.
            ExportThreadParams objExportParams = null;
            try
            {
                objExportParams = new ExportThreadParams();

                #region "selected saveas option"

                // The radio buttons are tested in the order PST, MSG, EML; if none is checked
                // ExportAS is never assigned here, and the later sections test rdBtnPST again
                // rather than ExportAS, so that case follows the non-PST category rules.
                if (m_objSourceView.rdBtnPST.Checked)//save as pst
                {
                    objExportParams.ExportAS = Common.Writer.PST;
                    objExportParams.ISSplitPST = m_objSourceView.chkBoxSplitPST.Checked;
                    if (objExportParams.ISSplitPST)
                    {
                        // SelectedItem is read without a null check, so split mode needs a split
                        // type chosen; with none, ToString throws and the catch returns null.
                        objExportParams.SplitType = m_objSourceView.cmbSplitType.SelectedItem.ToString();
                        // Int32.Parse throws on text that is not a whole number, which also ends
                        // in the catch; an empty text skips the parse and leaves Splitlimit at
                        // whatever value the new ExportThreadParams holds.
                        if (!String.IsNullOrEmpty(m_objSourceView.numericUpDownSplitLimit.Text.ToString()))
                            objExportParams.Splitlimit = Int32.Parse(m_objSourceView.numericUpDownSplitLimit.Text.ToString());

                        // A zero limit gives nothing to split by, so it is rejected: with split
                        // checked and the box showing 0, Parse yields 0, the alert appears and the
                        // method returns null.
                        if (objExportParams.ISSplitPST && objExportParams.Splitlimit == 0)
                        {
                            Office365Export.Classes.Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.ENTER_SPLIT_VALUE, Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                            return null;
                        }
                    }
                }
                else if (m_objSourceView.rdBtnMSG.Checked)//save as msg
                    objExportParams.ExportAS = Common.Writer.MSG;
                else if (m_objSourceView.rdBtnEML.Checked)//save as eml
                    objExportParams.ExportAS = Common.Writer.EML;
                #endregion
                #region "Category selection"
                // PST output can carry mail, calendars, contacts, tasks and archive; MSG and EML
                // accept only mail or archive, so the other boxes do not count toward the
                // at-least-one rule for those formats.
                if (m_objSourceView.rdBtnPST.Checked)
                {
                    if (!m_objSourceView.chkBoxMail.Checked && !m_objSourceView.chkBoxCalendars.Checked && !m_objSourceView.chkBoxContacts.Checked && !m_objSourceView.chkBoxTasks.Checked && !m_objSourceView.chkBoxArchive.Checked)
                    {
                        Office365Export.Classes.Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.SELECT_ATLEAST_ONE_CATEGORY, Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                        return null;
                    }
                }
                else
                {
                    if (!m_objSourceView.chkBoxMail.Checked && !m_objSourceView.chkBoxArchive.Checked)
                    {
                        Office365Export.Classes.Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.SELECT_ATLEAST_ONE_CATEGORY, Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                        return null;
                    }

                }

                // IsTasks, IsCalendars and IsContacts are copied only for PST; for MSG/EML they
                // are left unassigned even if their boxes are checked.
                objExportParams.m_SelectedCategories = new ItemType();
                objExportParams.m_SelectedCategories.IsMails = m_objSourceView.chkBoxMail.Checked;

                // Archive selection is stored on the params object itself, not inside ItemType.
                objExportParams.blReadArchive = m_objSourceView.chkBoxArchive.Checked;

                if (m_objSourceView.rdBtnPST.Checked)
                {
                    objExportParams.m_SelectedCategories.IsTasks = m_objSourceView.chkBoxTasks.Checked;
                    objExportParams.m_SelectedCategories.IsCalendars = m_objSourceView.chkBoxCalendars.Checked;
                    objExportParams.m_SelectedCategories.IsContacts = m_objSourceView.chkBoxContacts.Checked;
                }
                #endregion

                #region "Date Filters"
                // A range is applied only when both the category box and its date-filter box are
                // checked; the range comes from view properties written by SetMailDtFilter, so an
                // unconfirmed or cancelled dialog leaves IsMailFilter false and triggers the
                // alert.
                if (m_objSourceView.chkBoxMail.Checked && m_objSourceView.chkBoxMailDtFilter.Checked)
                {
                    if (!m_objSourceView.IsMailFilter)
                    {
                        Office365Export.Classes.Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.SELECT_VALID_DATE_FILTER, Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                        return null;
                    }

                    objExportParams.IsMailFilter = true;
                    objExportParams.MailFromDate = m_objSourceView.MailFromDate;
                    objExportParams.MailToDate = m_objSourceView.MailToDate;
                }
                if (m_objSourceView.chkBoxArchive.Checked && m_objSourceView.chkBoxArchiveDtFilter.Checked)
                {
                    if (!m_objSourceView.IsArchiveFilter)
                    {
                        Office365Export.Classes.Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.SELECT_VALID_DATE_FILTER, Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                        return null;
                    }

                    objExportParams.IsArchiveFilter = m_objSourceView.IsArchiveFilter;
                    objExportParams.ArchiveFromDate = m_objSourceView.ArchiveFromDate;
                    objExportParams.ArchiveToDate = m_objSourceView.ArchiveToDate;

                }

                // Calendar and task ranges are read only for PST, matching the categories that
                // format allows.
                if (m_objSourceView.rdBtnPST.Checked)
                {
                    if (m_objSourceView.chkBoxCalendars.Checked && m_objSourceView.chkBoxCalDtFilter.Checked)
                    {

                        if (!m_objSourceView.IsCalFilter)
                        {
                            Office365Export.Classes.Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.SELECT_VALID_DATE_FILTER, Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                            return null;
                        }

                        objExportParams.IsCalFilter = m_objSourceView.IsCalFilter;
                        objExportParams.CalFromDate = m_objSourceView.CalFromDate;
                        objExportParams.CalToDate = m_objSourceView.CalToDate;

                    }
                    if (m_objSourceView.chkBoxTasks.Checked && m_objSourceView.chkBoxTaskDtFilter.Checked)
                    {

                        if (!m_objSourceView.IsTaskFilter)
                        {
                            Office365Export.Classes.Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.SELECT_VALID_DATE_FILTER, Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                            return null;
                        }

                        objExportParams.IsTaskFilter = m_objSourceView.IsTaskFilter;
                        objExportParams.TaskFromDate = m_objSourceView.TaskFromDate;
                        objExportParams.TaskToDate = m_objSourceView.TaskToDate;
                    }
                }
                #endregion

                #region "Destination Folder selection"
                // Checks run from cheapest to most intrusive: empty text, then existence, then a
                // write probe that creates and removes a folder inside the destination.
                if (String.IsNullOrEmpty(m_objSourceView.txtBoxDestFoldPath.Text))
                {
                    Office365Export.Classes.Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.SELECT_DESTINATION_FOLDER, Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                    return null;
                }

                if (!Directory.Exists(m_objSourceView.txtBoxDestFoldPath.Text))
                {
                    Office365Export.Classes.Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.SELECT_VALID_DESTINATION_FOLDER, Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                    return null;
                }
                else
                {

                    #region "Check Folder Permission"
                    if (!(HasWritePermissionOnDir(m_objSourceView.txtBoxDestFoldPath.Text)))
                    {
                        Office365Export.Classes.Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.ACCESS_DENIED, Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                        return null;
                    }
                    #endregion

                }

                objExportParams.m_strDestFoldPath = m_objSourceView.txtBoxDestFoldPath.Text;
                #endregion

                #region "Naming convention selection"
                // Only the per-item formats need a file-naming pattern; SelectedIndex is -1 when
                // nothing is chosen, and that is rejected with an alert.
                if (objExportParams.ExportAS == Common.Writer.MSG || objExportParams.ExportAS == Common.Writer.EML)
                {
                    if (m_objSourceView.cmbNamingConventions.SelectedIndex >= 0)
                    {
                        objExportParams.NamingConventionPattern = m_objSourceView.cmbNamingConventions.SelectedItem.ToString();
                        objExportParams.IsNamingConvetion = true;
                    }
                    else
                    {
                        Office365Export.Classes.Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.SELECT_NAMING_CONVENTIONS, Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                        return null;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetSelectedFilters: " + ex.Message);
                objExportParams = null;
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return objExportParams;
        }

        /// <summary>
        /// Tests writability by creating and then deleting a subdirectory, named from a Guid
        /// string, inside the given path; returns true only if both steps succeed, and false for
        /// any exception, such as a missing directory or denied access.
        /// </summary>
        private bool HasWritePermissionOnDir(string p_strDestinationPath)
        {
            bool bSuccess = false;
            string strTempFileName = null;
            try
            {
                strTempFileName = new Guid().ToString();
                System.IO.Directory.CreateDirectory(p_strDestinationPath + "\\" + strTempFileName);
                System.IO.Directory.Delete(p_strDestinationPath + "\\" + strTempFileName);
                bSuccess = true;
            }
            catch (Exception)
            {
                bSuccess = false;
            }
            finally
            {
                // Runs on success and failure alike: if creation worked but the first delete
                // threw, the probe folder is removed here; an exception from this second delete is
                // not caught in this method and reaches the caller's catch.
                if (Directory.Exists(p_strDestinationPath + "\\" + strTempFileName))
                {
                    Directory.Delete(p_strDestinationPath + "\\" + strTempFileName);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Shows a modal DateFilter dialog for the mail range; when the user confirms a range, the
        /// dates are stored on the view with IsMailFilter true and true is returned, otherwise
        /// IsMailFilter is cleared so an earlier range no longer counts in GetSelectedFilters.
        /// </summary>
        public bool SetMailDtFilter()
        {
            bool isSuccess = false;
            try
            {
                Office365Export.View.DateFilter frmOptions = new Office365Export.View.DateFilter(true);
                frmOptions.TitleText = ResourceFile.PRODUCT_NAME;
                frmOptions.lblNotes.Text = "Applicable only on Sent Date.";
                // ShowDialog blocks until the dialog closes, so the picker values read below are
                // the final ones.
                frmOptions.ShowDialog();

                if (frmOptions.m_IsDateFilterSelected)
                {
                    m_objSourceView.IsMailFilter = true;
                    // Value.Date drops the time part, so a picker value at 14:30 on some day is
                    // stored as 00:00 on that same day.
                    m_objSourceView.MailFromDate = frmOptions.dtPickerFrom.Value.Date;
                    m_objSourceView.MailToDate = frmOptions.dtPickerTo.Value.Date;
                    isSuccess = true;
                }
                else
                    m_objSourceView.IsMailFilter = false;
            }
            catch (Exception ex)
            {
                // If the dialog throws before closing, the view's mail flag and dates are left as
                // they were and false is returned.
                m_objLogFile.Error(CLASS_NAME + "->SetMailDtFilter: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return isSuccess;
        }

        /// <summary>
        /// Same flow as SetMailDtFilter for the calendar range, with a start-date note shown in
        /// blue.
        /// </summary>
        public bool SetCalDtFilter()
        {
            bool isSuccess = false;
            try
            {
                Office365Export.View.DateFilter frmOptions = new Office365Export.View.DateFilter(false);
                frmOptions.TitleText = ResourceFile.PRODUCT_NAME;
                frmOptions.lblNotes.Text = "Applicable only on Start Date.";
                frmOptions.lblNotes.ForeColor = System.Drawing.Color.Blue;
                frmOptions.ShowDialog();

                if (frmOptions.m_IsDateFilterSelected)
                {
                    m_objSourceView.IsCalFilter = true;
                    m_objSourceView.CalFromDate = frmOptions.dtPickerFrom.Value.Date;
                    m_objSourceView.CalToDate = frmOptions.dtPickerTo.Value.Date;
                    isSuccess = true;
                }
                else
                    m_objSourceView.IsCalFilter = false;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->SetCalDtFilter: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return isSuccess;
        }

        /// <summary>
        /// Same flow for the task range; Refresh repaints the dialog before it is shown modally.
        /// </summary>
        public bool SetTaskDtFilter()
        {
            bool isSuccess = false;
            try
            {
                Office365Export.View.DateFilter frmOptions = new Office365Export.View.DateFilter(false);
                frmOptions.TitleText = ResourceFile.PRODUCT_NAME;
                frmOptions.lblNotes.Text = "Applicable only on Start Date.";
                frmOptions.Refresh();
                frmOptions.ShowDialog();

                if (frmOptions.m_IsDateFilterSelected)
                {
                    m_objSourceView.IsTaskFilter = true;
                    m_objSourceView.TaskFromDate = frmOptions.dtPickerFrom.Value.Date;
                    m_objSourceView.TaskToDate = frmOptions.dtPickerTo.Value.Date;
                    isSuccess = true;
                }
                else
                    m_objSourceView.IsTaskFilter = false;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->SetTaskDtFilter: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return isSuccess;
        }

        /// <summary>
        /// Same flow for the archive range; the notes label is made visible but keeps whatever text
        /// the dialog gives it.
        /// </summary>
        public bool SetArchiveDtFilter()
        {
            bool isSuccess = false;
            try
            {
                Office365Export.View.DateFilter frmOptions = new Office365Export.View.DateFilter(true);
                frmOptions.TitleText = ResourceFile.PRODUCT_NAME;
                frmOptions.lblNotes.Visible = true;
                frmOptions.ShowDialog();

                if (frmOptions.m_IsDateFilterSelected)
                {
                    m_objSourceView.IsArchiveFilter = true;
                    m_objSourceView.ArchiveFromDate = frmOptions.dtPickerFrom.Value.Date;
                    m_objSourceView.ArchiveToDate = frmOptions.dtPickerTo.Value.Date;
                    isSuccess = true;
                }
                else
                    m_objSourceView.IsArchiveFilter = false;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->SetTaskDtFilter: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return isSuccess;
        }

        #endregion
    }
}
