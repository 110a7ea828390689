// Stands in for the handheld's Hardware library (clipboard, memory, version, device calls).
// The device-only calls (backlight, keep-alive, today screen) do nothing here.
using System.Windows.Forms;

namespace System
{
    public class Hardware
    {
        public string NetVersion
        {
            get { return Environment.Version.ToString(); }
        }

        public long GCAllocatedMemory
        {
            get { return GC.GetTotalMemory(false); }
        }

        // No soft keyboard on a desktop.
        public int SIPHeight
        {
            get { return 0; }
        }

        public void SetClipboardData(string text)
        {
            if (text == "")
            {
                Clipboard.Clear();
            }
            else
            {
                Clipboard.SetText(text);
            }
        }

        public string GetClipboardData()
        {
            return Clipboard.GetText();
        }

        public string GetDeviceID()
        {
            return "";
        }

        // Handheld-only calls: plain stand-ins that do nothing.
        public void BackLightOn()
        {
        }

        public void BackLightNormal()
        {
        }

        public void KeepAlive()
        {
        }

        public void ShowTodayScreen()
        {
        }
    }
}
