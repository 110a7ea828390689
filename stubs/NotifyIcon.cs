// Stands in for the NotifyIcon library: a Windows Forms tray icon whose Click
// is raised with this object as sender.
using System;
using System.Drawing;

namespace NotifyIconNS
{
    public class NotifyIcon
    {
        private System.Windows.Forms.NotifyIcon icon = new System.Windows.Forms.NotifyIcon();

        public event EventHandler Click;

        public NotifyIcon()
        {
            icon.Icon = SystemIcons.Application;
            icon.Click += OnClick;
        }

        public string IconText
        {
            get { return icon.Text; }
            set { icon.Text = value; }
        }

        public void Add()
        {
            icon.Visible = true;
        }

        public void Remove()
        {
            icon.Visible = false;
        }

        private void OnClick(object sender, EventArgs e)
        {
            if (Click != null)
            {
                Click(this, e);
            }
        }
    }
}
