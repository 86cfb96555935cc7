/*
 * Owner-drawn combo box that draws each item in two columns. The text before a '(' goes in the
 * first column, and the text inside the parentheses starts ValueWidth plus a fixed 20 pixels
 * further right. UpdateDropDownWidth must be called after setting the widths, so that the
 * drop-down list fits both columns.
 */
namespace ValreRex.NameChecker.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using ValreRex.NameChecker;

    [ComVisible(false)]
    public class ADDComboCatalog : ComboBox
    {
        private const int nSeparatorWidth = 20;
        private int m_nValueWidth = 100;
        private int m_nDescWidth = 100;

        public ADDComboCatalog()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        public int ValueWidth { set { m_nValueWidth = value; } }
        public int DescWidth { set { m_nDescWidth = value; } }

        public void UpdateDropDownWidth()
        {
            // With the default widths this is 100 + 100 + 20, plus both borders and one vertical
            // scroll bar.
            DropDownWidth = m_nValueWidth + m_nDescWidth + nSeparatorWidth + SystemInformation.BorderSize.Width * 2 + SystemInformation.VerticalScrollBarWidth;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();

            Brush myBrush = new SolidBrush(e.ForeColor);

            // A negative index means no item is being drawn, so the control's current Text is
            // drawn instead.
            if (e.Index < 0)
            {
                e.Graphics.DrawString(Text, e.Font, myBrush, e.Bounds.Left, e.Bounds.Top);
            }
            else
            {
                string strValue = Items[e.Index] as string;
                string strDescription = null;

                int nIndex;
                // Splits only when '(' comes after position 0. It expects a space before '(' and a
                // closing ')' as the last character: "AB (Text)" has '(' at 3, giving value "AB"
                // and description "Text".
                if ((nIndex = strValue.IndexOf('(')) > 0)
                {
                    strDescription = strValue.Substring(nIndex + 1, strValue.Length - nIndex - 2);
                    strValue = strValue.Substring(0, nIndex - 1);
                }

                e.Graphics.DrawString(strValue, e.Font, myBrush, e.Bounds.Left, e.Bounds.Top);
                if (strDescription != null)
                {
                    e.Graphics.DrawString(strDescription, e.Font, myBrush, e.Bounds.Left + m_nValueWidth + nSeparatorWidth, e.Bounds.Top);
                }
            }
            myBrush.Dispose();

            base.OnDrawItem(e); 
        }
    }
}
