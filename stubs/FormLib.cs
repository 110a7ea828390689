// Stands in for the FormLib library: font, full screen, alignment, context menu
// and resize helpers for a Windows Forms form.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FormLib
{
    public class FormLib
    {
        private Form form;

        public ContentAlignment alCenter = ContentAlignment.MiddleCenter;

        public event EventHandler Resize;

        public FormLib(Form form, Dbasic.b4p b4p)
        {
            this.form = form;
            form.Resize += OnResize;
        }

        public void ChangeFont(object control, string fontName)
        {
            Control c = (Control)control;
            c.Font = new Font(fontName, c.Font.Size, c.Font.Style, c.Font.Unit);
        }

        public void FullScreen(bool on)
        {
            if (on)
            {
                form.FormBorderStyle = FormBorderStyle.None;
                form.Bounds = Screen.PrimaryScreen.Bounds;
            }
            else
            {
                form.FormBorderStyle = FormBorderStyle.Sizable;
            }
        }

        public void TextAlignment(object control, int alignment)
        {
            ((Label)control).TextAlign = (ContentAlignment)alignment;
        }

        public void AddContextMenu(object control, object menu)
        {
            ((Control)control).ContextMenu = (System.Windows.Forms.ContextMenu)menu;
        }

        public void Dispose()
        {
            form.Resize -= OnResize;
        }

        private void OnResize(object sender, EventArgs e)
        {
            if (Resize != null)
            {
                Resize(this, e);
            }
        }
    }

    public class ContextMenu
    {
        private System.Windows.Forms.ContextMenu menu = new System.Windows.Forms.ContextMenu();

        public event EventHandler Click;

        public object Value
        {
            get { return menu; }
        }

        // Text of the item last clicked.
        public string SelectedText { get; private set; }

        // "-" gives a separator.
        public void AddItem(string text)
        {
            menu.MenuItems.Add(new MenuItem(text, OnItemClick));
        }

        private void OnItemClick(object sender, EventArgs e)
        {
            SelectedText = ((MenuItem)sender).Text;
            if (Click != null)
            {
                Click(this, e);
            }
        }
    }
}
