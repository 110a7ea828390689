using System;
using System.Collections.Generic;
using System.Diagnostics;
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
    /// box with its first button (OK, Yes) as a user would, records the sounds the program opens
    /// and the addresses it hands to the desktop's opener (a stand-in put first on PATH), and
    /// fails on any error box.
    /// </summary>
    public sealed class App : IDisposable
    {
        public static readonly string Dir = Path.GetDirectoryName(new Uri(typeof(b4p).Assembly.CodeBase).LocalPath);
        public static readonly string Opened = Path.Combine(Dir, "opened.txt");
        public readonly b4p Program = (b4p)FormatterServices.GetUninitializedObject(typeof(b4p));
        private readonly List<string> boxes = new List<string>();
        public Action<Form> Dialog;
        private readonly List<string> sounds = new List<string>();
        private readonly Process watch;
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
            // Without a sound card each sound would hang a thread; ALSA's null device plays them.
            File.WriteAllText(Path.Combine(bin, "alsa.conf"), "pcm.!default { type null }\n");
            Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", Path.Combine(bin, "alsa.conf"));
        }

        /// <summary>
        /// fixes: the GPS stand-in's file (null: no receiver); settings and reminders: the
        /// program's files, written into its folder before it starts.
        /// </summary>
        public App(string fixes = "", string settings = null, string reminders = null)
        {
            foreach (string file in new[] { "CruiseController.settings", "GPS-reminder.dat", "CruiseController.log", Opened, "fixes.txt" }) File.Delete(Path.Combine(Dir, file));
            if (Directory.Exists(Path.Combine(Dir, "Tracks"))) Directory.Delete(Path.Combine(Dir, "Tracks"), true);
            if (settings != null) File.WriteAllText(Path.Combine(Dir, "CruiseController.settings"), settings);
            if (reminders != null) File.WriteAllText(Path.Combine(Dir, "GPS-reminder.dat"), reminders);
            if (fixes != null) File.WriteAllText(Path.Combine(Dir, "fixes.txt"), fixes);
            Environment.SetEnvironmentVariable("GPS_FIXES", Path.Combine(Dir, "fixes.txt"));
            watch = Process.Start(new ProcessStartInfo("inotifywait", "-m -e open --format %f '" + Dir + "'") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            watch.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.EndsWith(".wav")) lock (sounds) sounds.Add(e.Data.Replace(".wav", "")); };
            watch.BeginOutputReadLine();
            while (!watch.StandardError.ReadLine().StartsWith("Watches established")) { }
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

        public void Select(string combo, int index)
        {
            Do(() => C<ComboBox>(combo).SelectedIndex = index);
        }

        /// <summary>A key typed into a text box: KeyPress as Windows Forms raises it.</summary>
        public void Key(string textBox, char key)
        {
            Do(() => typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(C<Control>(textBox), new object[] { new KeyPressEventArgs(key) }));
        }

        /// <summary>The wav files the program opened so far, as "ding", "stop", ...</summary>
        public string[] Sounds
        {
            get { lock (sounds) return sounds.ToArray(); }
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
            watch.Kill();
            Assert.True(thread.Join(15000), "the program did not end");
            Assert.DoesNotContain(Boxes, box => box.StartsWith("Basic4ppc"));
        }
    }
}
