// Stand-in for DevComponents.DotNetBar's LabelX (DotNetBar is not served by any registry here):
// a plain Windows Forms Label with the BackgroundStyle.CornerType member the program sets.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Corner kinds of an element's background.</summary>
    public enum eCornerType
    {
        Inherit,
        Square,
        Rounded,
        Diagonal
    }

    /// <summary>Background style of an element (only the corner kind is kept).</summary>
    public class ElementStyle
    {
        public eCornerType CornerType = eCornerType.Inherit;
    }

    /// <summary>Label with a background style.</summary>
    public class LabelX : Label
    {
        private readonly ElementStyle m_objBackgroundStyle = new ElementStyle();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle
        {
            get { return m_objBackgroundStyle; }
        }
    }
}
