/*
 * One public bool per search-screen control or option, each preset by the constructor.
 */
using TORTEZA.MailExaminerCommon;

namespace TORTEZA.MailExaminerCommon
{
    public class SearchUserControlDisplayOptions
    {
        public bool DropDownSearch;
        public bool btnStartNewSearch;
        public bool btnStopSearch;
        public bool btnOpenSearchSavedResult;
        public bool btnSaveSearchResult;
        public bool btnToolStripSave;
        public bool btnCloseSearchResult;
        public bool btnAutoPreview;
        public bool btnLookFor;
        public bool btnAddKeywords;
        public bool btnRemoveDuplicates;
        /// <summary>
        /// Five flags start off (DropDownSearch, start, stop, tool-strip save and add keywords) and
        /// the other six start on; callers change individual flags afterwards.
        /// </summary>
        public SearchUserControlDisplayOptions()
        {
            this.DropDownSearch = false;
            this.btnStartNewSearch = false;
            this.btnStopSearch = false;
            this.btnOpenSearchSavedResult = true;
            this.btnSaveSearchResult = true;
            this.btnToolStripSave = false;
            this.btnCloseSearchResult = true;
            this.btnAutoPreview = true;
            this.btnLookFor = true;
            this.btnAddKeywords = false;
            this.btnRemoveDuplicates = true;
        }
    }
}
