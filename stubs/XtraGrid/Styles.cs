// A stand-in for DevExpress XtraGrid: the styles and editor settings the designer code sets.
// Styles are kept by name; the plain row colours are applied, the rest are kept without effect.
using System;
using System.Collections;
using System.Drawing;

namespace DevExpress.Utils
{
    [Flags]
    public enum StyleOptions
    {
        StyleEnabled = 1, UseBackColor = 2, UseDrawEndEllipsis = 4, UseDrawFocusRect = 8, UseFont = 16, UseForeColor = 32,
        UseHorzAlignment = 64, UseImage = 128, UseVertAlignment = 256, UseWordWrap = 512
    }

    public enum HorzAlignment { Default, Near, Center, Far }

    public enum VertAlignment { Default, Top, Center, Bottom }

    public class ViewStyle
    {
        public string StyleName;
        public Font Font;
        public Color BackColor;
        public Color ForeColor;

        public ViewStyle(string styleName, string parentName, Font font, string parentStyle, StyleOptions options, bool useBackColor2,
            bool wordWrap, bool drawEndEllipsis, HorzAlignment horzAlignment, VertAlignment vertAlignment, Image image, Color backColor, Color foreColor)
        {
            StyleName = styleName;
            Font = font;
            BackColor = backColor;
            ForeColor = foreColor;
        }
    }
}

namespace DevExpress.XtraGrid
{
    using DevExpress.Utils;

    /// <summary>
    /// The grid's styles by name; AddReplace adds a style or replaces the one of that name.
    /// </summary>
    public class StyleCollection
    {
        private Hashtable m_Styles = new Hashtable();

        public void AddReplace(string name, ViewStyle style)
        {
            m_Styles[name] = style;
        }

        public ViewStyle this[string name]
        {
            get { return (ViewStyle)m_Styles[name]; }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { NoBorder, HotFlat, Simple, Default }
    public enum BorderSide { None, All }
    public enum CheckAlignStyles { Near, Center, Right }
    public enum StyleIndeterminate { Unchecked, Checked, Inactive }
    public enum ButtonPredefines { Combo, Ellipsis }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind)
        {
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using DevExpress.XtraEditors.Controls;

    /// <summary>
    /// The settings of an editor; only the check editor's values take effect.
    /// </summary>
    public class RepositoryItemProperties
    {
        public bool AllowFocused;
        public bool AutoHeight;
        public BorderStyles BorderStyle;
        public BorderStyles ButtonsBorderStyle;
        public BorderSide BorderSides;
        public CheckAlignStyles CheckAlign;
        public StyleIndeterminate NullStyle;
        public Keys CloseUpKey;
        public object ValueChecked = true;
        public object ValueGrayed;
        public object ValueUnchecked = false;
        public List<EditorButton> Buttons = new List<EditorButton>();
    }

    public class RepositoryItem : Component, ISupportInitialize
    {
        private RepositoryItemProperties m_Properties = new RepositoryItemProperties();

        public string Name;

        public RepositoryItemProperties Properties
        {
            get { return m_Properties; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    // A cell shown as a check box, writing Properties.ValueChecked or ValueUnchecked.
    public class RepositoryItemCheckEdit : RepositoryItem { }

    public class RepositoryItemDateEdit : RepositoryItem { }

    public class RepositoryItemTextEdit : RepositoryItem { }

    public class PersistentRepository : Component
    {
        public List<RepositoryItem> Items = new List<RepositoryItem>();
    }
}
