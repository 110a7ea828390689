using System;
using System.Collections;
using System.Diagnostics;

namespace Dbasic
{
    /// <summary>
    /// The runtime's helpers for the subs: sounds, the shell, strings, values and the controls by
    /// name.
    /// </summary>
    public class Other
    {
        private b4p b4p;

        public Other(b4p b4p)
        {
            this.b4p = b4p;
        }

        /// <summary>
        /// Plays a wav file without waiting for it to end.
        /// </summary>
        public void Sound(string file)
        {
            new System.Media.SoundPlayer(file).Play();
        }

        /// <summary>
        /// Opens a file, an address or a mailto: draft through the system shell. Mono's shell
        /// execute finds no opener for an address, so on Unix the desktop's opener is run as it
        /// would run it.
        /// </summary>
        public void Shell(string file, string arguments)
        {
            Process.Start(Environment.OSVersion.Platform == PlatformID.Unix
                ? new ProcessStartInfo("xdg-open", "\"" + file + "\" " + arguments)
                : new ProcessStartInfo(file, arguments) { UseShellExecute = true });
        }

        /// <summary>
        /// At most count characters from the 0-based start, so it comes out short at the end.
        /// </summary>
        public string SubString(string text, int start, int count)
        {
            return start >= text.Length ? "" : text.Substring(start, Math.Min(count, text.Length - start));
        }

        public string GetStringFromObject(object value)
        {
            return Convert.ToString(value, b4p.cul);
        }

        public double GetDoubleFromObject(object value)
        {
            return Convert.ToDouble(value, b4p.cul);
        }

        /// <summary>
        /// "tblReminder" and "reminder.tblReminder" in module "reminder" both give
        /// "_reminder_tblReminder"; its lower case after one more "_" is the htControls key.
        /// </summary>
        public static string FixRuntimeControlName(string name, string module)
        {
            return "_" + (name.IndexOf('.') >= 0 ? name.Replace('.', '_') : module + "_" + name);
        }

        /// <summary>
        /// The names of the module's controls.
        /// </summary>
        public string[] GetControls(string module, string form)
        {
            string prefix = "__" + module.ToLower(b4p.cul) + "_";
            ArrayList names = new ArrayList();
            foreach (string key in b4p.htControls.Keys)
            {
                if (key.StartsWith(prefix)) names.Add(key.Substring(prefix.Length));
            }
            return (string[])names.ToArray(typeof(string));
        }

        /// <summary>
        /// The control's type name: "Button", "TextBox", "Label", "ComboBox", "Table", ...
        /// </summary>
        public string ControlType(string module, string name)
        {
            object control = b4p.htControls["_" + FixRuntimeControlName(name, module).ToLower(b4p.cul)];
            string type = control == null ? "" : control.GetType().Name.Replace("CEnhanced", "");
            return type == "Combo" ? "ComboBox" : type;
        }
    }

    /// <summary>
    /// A power in the BASIC manner: x * new DDouble(2) is x squared.
    /// </summary>
    public struct DDouble
    {
        private double power;

        public DDouble(double power)
        {
            this.power = power;
        }

        public static double operator *(double value, DDouble power)
        {
            return Math.Pow(value, power.power);
        }
    }

    public class CCompareNumbers
    {
    }
}
