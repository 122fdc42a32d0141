/*
 * A base form for branded alert dialogs. The static ShowDialog maps a brand option to a type name,
 * creates that type by reflection from the executing assembly, and calls its ShowAlertMessage
 * override. The base ShowAlertMessage only returns the form's current DialogResult without showing
 * anything. An unknown brand, a failed lookup, or any exception during creation or display gives
 * DialogResult.None.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

using System.Drawing.Text;

namespace SysFramework.Widgets.SysMessageAlert
{
    public class SysMessageAlert : Form
    {
        /// <summary>
        /// Adds a class-style bit to the native window class. The value is read when the handle is
        /// created, so every subclass inherits it.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= 0x200;
                return cp;
            }
        }

        public SysMessageAlert()
        {
        }

        /// <summary>
        /// Subclasses override this to build and show their dialog and return the user's choice.
        /// </summary>
        protected virtual DialogResult ShowAlertMessage(Choice p_enmAlertType, string p_strProductName, string p_strMesageText, MessageAlertType p_enmMessageType)
        {
            return this.DialogResult;
        }

        /// <summary>
        /// The caption is passed into ShowAlertMessage's product-name parameter. The named type
        /// must live in this assembly, derive from SysMessageAlert and have a parameterless
        /// constructor. Otherwise creation or the cast throws, and the result stays None.
        /// </summary>
        public static DialogResult ShowDialog(BRAND_NAME p_enmBrandOption, Choice p_enmAlertType, string p_strCaption, string p_strMesageText, MessageAlertType p_enmMessageType)
        {
            SysMessageAlert oSysMessageAlert = null;
            Type oBaseType = null;

            DialogResult oDialogResult = DialogResult.None;

            try
            {
                switch (p_enmBrandOption)
                {
                    case BRAND_NAME.PRINOVEX:
                        oBaseType = Assembly.GetExecutingAssembly().GetType("SysFramework.Widgets.SysMessageAlert.PrinoVex_SysMessageAlert");
                        break;
                    case BRAND_NAME.QUARENOR:
                        oBaseType = Assembly.GetExecutingAssembly().GetType("SysFramework.Widgets.SysMessageAlert.QUARENOR_SysMessageAlert");
                        break;
                    case BRAND_NAME.SYNOMEX:
                        oBaseType = Assembly.GetExecutingAssembly().GetType("SysFramework.Widgets.SysMessageAlert.SynoMex_SysMessageAlert");
                        break;
                }

                if (oBaseType != null)
                {
                    oSysMessageAlert = (SysMessageAlert)Activator.CreateInstance(oBaseType);

                    if (oSysMessageAlert != null)
                    {
                        oDialogResult = oSysMessageAlert.ShowAlertMessage(p_enmAlertType, p_strCaption, p_strMesageText, p_enmMessageType);
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return oDialogResult;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ClientSize = new System.Drawing.Size(510, 129);
            this.Name = "SysMessageAlert";
            this.ResumeLayout(false);
        }
    }
}
