using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dbasic.Tests
{
    /// <summary>
    /// Starts the real program as Main does (the b4p constructor) on a UI thread of its own, in
    /// the program folder (the tests' output folder, where b4p.exe lies). It answers each message
    /// box with its first button (OK, Yes) as a user would, records the sounds the program plays
    /// and the addresses it hands to the desktop's opener (a stand-in put first on PATH), and
    /// fails on any error box.
    /// </summary>
    public sealed class App : IDisposable
    {
        public static readonly string Dir = Path.GetDirectoryName(new Uri(typeof(b4p).Assembly.CodeBase).LocalPath);
        public static readonly string Opened = Path.Combine(Dir, "opened.txt");
        public static readonly string Played = Path.Combine(Dir, "played.txt");
        /// <summary>The sounds, each a blank wav at a rate of its own that tells it apart when played.</summary>
        private static readonly string[] wavs = { "ding", "stop", "go", "NoOvertaking" };
        public readonly b4p Program = (b4p)FormatterServices.GetUninitializedObject(typeof(b4p));
        private readonly List<string> boxes = new List<string>();
        public Action<Form> Dialog;
        private readonly Thread thread;
        private Control invoker;
        private readonly ManualResetEvent ready = new ManualResetEvent(false);

        static App()
        {
            string bin = Path.Combine(Dir, "opener");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\nprintf '%s\\n' \"$*\" >> '" + Opened + "'\n");
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
            // ALSA's null device plays the sounds (without a sound card each would hang a thread);
            // on the way each play writes its rate into played.txt.
            File.WriteAllText(Path.Combine(bin, "alsa.conf"), "pcm.!default { type file; slave.pcm { type null }; format raw; file \"|echo %r >> '" + Played + "'; cat > /dev/null\" }\n");
            for (int i = 0; i < wavs.Length; i++)
            {
                int rate = 8001 + i;
                byte[] header = new byte[44];
                int[] fields = { 0x46464952, 36 + 800, 0x45564157, 0x20746d66, 16, 1 | 1 << 16, rate, rate, 1 | 8 << 16, 0x61746164, 800 };
                Buffer.BlockCopy(fields, 0, header, 0, 44);
                File.WriteAllBytes(Path.Combine(Dir, wavs[i] + ".wav"), header.Concat(Enumerable.Repeat((byte)0x80, 800)).ToArray());
            }
            Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", Path.Combine(bin, "alsa.conf"));
        }

        /// <summary>
        /// fixes: the GPS stand-in's file (null: no receiver); settings and reminders: the
        /// program's files, written into its folder before it starts.
        /// </summary>
        public App(string fixes = "", string settings = null, string reminders = null)
        {
            foreach (string file in new[] { "CruiseController.settings", "GPS-reminder.dat", "CruiseController.log", Opened, Played, "fixes.txt" }) File.Delete(Path.Combine(Dir, file));
            if (Directory.Exists(Path.Combine(Dir, "Tracks"))) Directory.Delete(Path.Combine(Dir, "Tracks"), true);
            if (settings != null) File.WriteAllText(Path.Combine(Dir, "CruiseController.settings"), settings);
            if (reminders != null) File.WriteAllText(Path.Combine(Dir, "GPS-reminder.dat"), reminders);
            if (fixes != null) File.WriteAllText(Path.Combine(Dir, "fixes.txt"), fixes);
            Environment.SetEnvironmentVariable("GPS_FIXES", Path.Combine(Dir, "fixes.txt"));
            thread = new Thread(Run);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            // Started once App_Start has returned and the message loop runs.
            Until(() => new StackTrace().GetFrames().Any(frame => frame.GetMethod().Name == "Run" && frame.GetMethod().DeclaringType == typeof(Application)), 20000);
        }

        private void Run()
        {
            invoker = new Control();
            invoker.CreateControl();
            ready.Set();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate { Answer(); };
            timer.Start();
            typeof(b4p).GetConstructor(new[] { typeof(string[]) }).Invoke(Program, new object[] { new string[0] });
            timer.Dispose();
        }

        private void Answer()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
            {
                if (form.GetType().Name == "MessageBoxForm")
                {
                    lock (boxes) boxes.Add(form.Text + " " + Get<string>(form, "msgbox_text"));
                    Get<Button[]>(form, "buttons").First(b => b != null).PerformClick();
                }
                else if (form.GetType().Name == "DialogForm" && Dialog != null) Dialog(form);
            }
        }

        /// <summary>The message boxes answered so far, as "caption text".</summary>
        public string[] Boxes
        {
            get { lock (boxes) return boxes.ToArray(); }
        }

        public static T Get<T>(object obj, string field)
        {
            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (info != null) return (T)info.GetValue(obj);
            }
            throw new MissingFieldException(field);
        }

        /// <summary>A control, form, menu, timer or library object by its field name.</summary>
        public T C<T>(string name)
        {
            return (T)Program.htControls[name];
        }

        public void Do(Action action)
        {
            invoker.Invoke(action);
        }

        public T Read<T>(Func<T> read)
        {
            T value = default(T);
            Do(() => value = read());
            return value;
        }

        public void Until(Func<bool> condition, int ms = 15000)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!Read(condition))
            {
                Assert.True(clock.ElapsedMilliseconds < ms, "timed out; boxes: " + string.Join(" | ", Boxes) + "; log: " + Log);
                Thread.Sleep(50);
            }
        }

        public string Log
        {
            get { return Read(() => C<TextBox>("__main_txtlog").Text); }
        }

        public string Text(string name)
        {
            return Read(() => C<Control>(name).Text);
        }

        public void Click(string name)
        {
            Do(() =>
            {
                object control = C<object>(name);
                if (control is MenuItem) ((MenuItem)control).PerformClick();
                else ((Button)control).PerformClick();
            });
        }

        /// <summary>
        /// Clicks a menu between two runs of a timer's sub: a click handled inside the sub's
        /// DoEvents would be undone when the sub switches its timer back on.
        /// </summary>
        public void ClickBetween(string tick, string menu)
        {
            Until(() =>
            {
                if (new StackTrace().GetFrames().Any(frame => frame.GetMethod().Name == tick)) return false;
                C<MenuItem>(menu).PerformClick();
                return true;
            });
        }

        public void Select(string combo, int index)
        {
            Do(() => C<ComboBox>(combo).SelectedIndex = index);
        }

        /// <summary>
        /// The topmost visible control at a point of a control (in its client coordinates): the
        /// one that a user's press there lands on.
        /// </summary>
        public Control At(Control control, Point point)
        {
            return Read(() =>
            {
                Point screen = control.PointToScreen(point);
                Control at = control.FindForm();
                for (Control child = at; child != null; child = at.GetChildAtPoint(at.PointToClient(screen), GetChildAtPointSkip.Invisible)) at = child;
                return at;
            });
        }

        /// <summary>
        /// A press and release of the left button at a point of a control, sent where a user's press
        /// lands as the window messages that Windows Forms gets (so the control takes the focus first).
        /// </summary>
        public void Press(Control control, Point point)
        {
            Control at = At(control, point);
            Point local = Read(() => at.PointToClient(control.PointToScreen(point)));
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (int message in new[] { 0x201, 0x202 })
                Do(() => wndProc.Invoke(at, new object[] { Message.Create(at.Handle, message, (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)(local.Y << 16 | local.X)) }));
        }

        /// <summary>A key typed into a text box: KeyPress as Windows Forms raises it.</summary>
        public void Key(string textBox, char key)
        {
            Do(() => typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(C<Control>(textBox), new object[] { new KeyPressEventArgs(key) }));
        }

        /// <summary>The sounds the program played so far, as "ding", "stop", ...</summary>
        public string[] Sounds
        {
            get { return File.Exists(Played) ? File.ReadAllLines(Played).Select(rate => wavs[int.Parse(rate) - 8001]).ToArray() : new string[0]; }
        }

        public string[] OpenedAddresses()
        {
            return File.Exists(Opened) ? File.ReadAllLines(Opened) : new string[0];
        }

        /// <summary>Waits for the GPS stand-in to hand over its fixes every 100 ms, not every second.</summary>
        public void FastFixes()
        {
            Until(() => C<System.Windows.Forms.Timer>("__main_timergetgps").Enabled);
            Do(() =>
            {
                C<System.Windows.Forms.Timer>("__main_timergps").Interval = 600000;
                C<System.Windows.Forms.Timer>("__main_timergetgps").Interval = 100;
            });
        }

        /// <summary>Ends the program by its Exit menu, or by what the test does.</summary>
        public void Exit(Action how = null)
        {
            Do(how ?? (() => C<MenuItem>("__main_mnuexit").PerformClick()));
            Assert.True(thread.Join(15000), "the program did not end");
        }

        public void Dispose()
        {
            if (thread.IsAlive)
            {
                Do(() => Program.mainForm.Close());
            }
            Assert.True(thread.Join(15000), "the program did not end");
            Assert.DoesNotContain(Boxes, box => box.StartsWith("Basic4ppc"));
        }
    }
}
