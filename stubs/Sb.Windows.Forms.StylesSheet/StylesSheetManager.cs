// Stand-in for Sb.Windows.Forms.StylesSheet.StylesSheetManager (a style-sheet skinning component that no
// registry serves here). It keeps the style name given to each control; the only name the widgets give is
// "" (the control's own look), so nothing is repainted.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Sb.Windows.Forms.StylesSheet
{
    public class StylesSheetManager : Component, ISupportInitialize
    {
        private readonly Dictionary<Control, string> m_dictStyles = new Dictionary<Control, string>();
        private bool m_blInitializing;

        public StylesSheetManager()
        {
        }

        public StylesSheetManager(IContainer p_objContainer)
        {
            if (p_objContainer != null)
                p_objContainer.Add(this);
        }

        /// <summary>Gives a control a named style; the empty name keeps the control's own look.</summary>
        public void SetStyle(Control p_objControl, string p_strStyleName)
        {
            if (p_objControl == null)
                return;
            m_dictStyles[p_objControl] = p_strStyleName ?? "";
        }

        public void BeginInit()
        {
            m_blInitializing = true;
        }

        public void EndInit()
        {
            m_blInitializing = false;
        }

    }
}
