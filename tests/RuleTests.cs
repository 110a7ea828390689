using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dbasic.EnhancedControls;
using Xunit;
using static Dbasic.Tests.JobTests;

namespace Dbasic.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void Each_limit_stays_between_its_neighbours()
        {
            using (App app = new App())
            {
                Func<int[]> indexes = () => app.Read(() => new[] { "__main_cbop1", "__main_cbop2", "__main_cbop3", "__main_cbop4" }.Select(name => app.C<ComboBox>(name).SelectedIndex).ToArray());
                // A selection that would cross a neighbour is moved to one step past that
                // neighbour: 60 in the first box lands back on 55, one below 56, and 90 in the
                // third lands on 85, one below 86.
                app.Select("__main_cbop1", 60);
                Assert.Equal(new[] { 55, 56, 70, 86 }, indexes());
                app.Select("__main_cbop2", 10);
                Assert.Equal(new[] { 55, 56, 70, 86 }, indexes());
                app.Select("__main_cbop3", 90);
                Assert.Equal(new[] { 55, 56, 85, 86 }, indexes());
                app.Select("__main_cbop3", 20);
                Assert.Equal(new[] { 55, 56, 57, 86 }, indexes());
                app.Select("__main_cbop4", 30);
                Assert.Equal(new[] { 55, 56, 57, 58 }, indexes());
                Assert.Equal(2, app.Log.Split('\n').Count(line => line.Contains("Предыдущий предел скорости должен быть ниже последующих.")));
                Assert.Equal(3, app.Log.Split('\n').Count(line => line.Contains("Следующий предел скорости должен быть выше предыдущих.")));
                // Each of the five selections above is corrected, so each plays one ding. The
                // "previous" message comes from the first box and from 90 in the third; the other
                // three give the "next" message.
                app.Until(() => app.Sounds.Count(sound => sound == "ding") == 5);
            }
        }

        /// <summary>
        /// The limits are 60, 76, 90 and 106 km/h: go at 60 and stop at 76 in the city, go at 90
        /// and stop at 106 on the highway.
        /// </summary>
        [Theory]
        [InlineData("only max", "37 65 83 93 111", "stop stop")]
        [InlineData("city only", "37 65 83 93 111", "go stop")]
        [InlineData("both", "37 111 85 37", "stop go stop go go go")]
        [InlineData("long alarm", "37 83 84 111 112 113", "stop go stop stop go stop stop")]
        [InlineData("silent", "37 65", "go")]
        public void Alerts_follow_the_mode(string mode, string speeds, string sounds)
        {
            string settings = Settings(onlyMax: mode == "only max" ? "true" : "false", highway: mode == "city only" ? "false" : "true", longAlarm: mode == "long alarm" ? "true" : "false", silent: mode == "silent" ? "true" : "false");
            string[] kmh = speeds.Split(' ');
            // Latitudes step by 0.01 per fix, so every logged fix is distinct and the last one can
            // be awaited.
            using (App app = new App(string.Concat(kmh.Select((speed, i) => Fix(55 + i / 100.0, 37, double.Parse(speed)))), settings))
            {
                app.FastFixes();
                // With four speeds the last fix logs as "55.03,37", formatted with the invariant
                // culture to match the log.
                app.Until(() => app.Log.Contains(": " + (55 + (kmh.Length - 1) / 100.0).ToString(System.Globalization.CultureInfo.InvariantCulture) + ",37"));
                // Unregistered, silent is a paid option and is switched off.
                Assert.False(app.Read(() => app.C<MenuItem>("__main_mnusilent").Checked));
                app.Until(() => app.Sounds.Length >= sounds.Split(' ').Length);
                // This waits past the expected count so that extra sounds would also show up in
                // the comparison.
                System.Threading.Thread.Sleep(300);
                // Sounds play on threads of their own: those of one fix may start in any order.
                Assert.Equal(sounds.Split(' ').OrderBy(sound => sound), app.Sounds.OrderBy(sound => sound));
            }
        }

        [Fact]
        public void Unregistered_track_keeps_the_last_20_points()
        {
            using (App app = new App(string.Concat(Enumerable.Range(1, 25).Select(i => Fix(50 + i / 100.0, 30 + i / 100.0, 20)))))
            {
                CEnhancedTable table = app.C<CEnhancedTable>("__gpsexport_tbldb");
                app.FastFixes();
                // Column 0 holds the point number. Fixes 1 to 25 arrive, and points 6 to 25
                // remain.
                app.Until(() => table.dataTable.Rows.Count == 20 && table.dataTable.Rows[19][0].Equals(25d));
                Assert.Equal(new object[] { 6d, "TP000006" }, app.Read(() => table.dataTable.Rows[0].ItemArray.Take(2).ToArray()));
            }
        }

        [Fact]
        public void Reminder_distance_is_the_great_circle_one()
        {
            // One arc minute along the equator is 1852 m. Unregistered, only the first point is checked.
            using (App app = new App(Fix(0, 1 / 60.0, 0), null, "Ноль;;1000;1;0;0\nРядом;;1000;1;0;0.0166\n"))
            {
                // A shorter interval lets the reminder check run within the test's wait.
                app.Do(() => app.C<Timer>("__reminder_timgps").Interval = 200);
                CEnhancedTable table = app.C<CEnhancedTable>("__reminder_tblreminder");
                app.Until(() => (double)table.dataTable.Rows[0][3] != 1);
                // The fix at longitude 1/60 is one arc minute from the point at 0;0, so the
                // distance is 1852 m, compared to two decimals.
                Assert.Equal(1852, app.Read(() => (double)table.dataTable.Rows[0][3]), 2);
                // The second point would be within its radius, but it keeps its initial value
                // because it is never checked.
                Assert.Equal(1d, app.Read(() => table.dataTable.Rows[1][3]));
                // 1852 m exceeds the 1000 m radius, so the reminder form stays hidden.
                Assert.False(app.Read(() => app.C<Form>("__reminder_frmreminder").Visible));
            }
        }

        [Fact]
        public void A_corrupt_settings_file_is_deleted_and_defaults_are_used()
        {
            using (App app = new App(null, "not a number\n"))
            {
                Assert.Contains("Ошибка: ''CruiseController.settings'' неверный формат файла, настройки будут установлены по умолчанию, задайте их снова.", app.Boxes);
                Assert.False(File.Exists(Path.Combine(App.Dir, "CruiseController.settings")));
                Assert.Equal("60", app.Text("__main_cbop1"));
                Assert.Equal("106", app.Text("__main_cbop4"));
            }
        }

        [Fact]
        public void Reminder_file_reads_back_what_it_wrote()
        {
            // Fields containing ";", quotes or a line break are quoted, with inner quotes doubled.
            string file = "\"Дом; \"\"Ромашка\"\"\";\"строка1\nстрока2\";1000;1;55.5;37.25\nРабота;;500;0;56;38\n";
            using (App app = new App(null, null, file))
            {
                CEnhancedTable table = app.C<CEnhancedTable>("__reminder_tblreminder");
                Assert.Equal(new object[] { "Дом; \"Ромашка\"", "строка1\nстрока2", 1000d, 1d, 55.5, 37.25 }, app.Read(() => table.dataTable.Rows[0].ItemArray));
                Assert.Equal(2, app.Read(() => table.dataTable.Rows.Count));
                app.Exit();
                // Writing on exit must reproduce the file byte for byte, quoting included.
                Assert.Equal(file, File.ReadAllText(Path.Combine(App.Dir, "GPS-reminder.dat")));
            }
        }

        [Fact]
        public void Registration_refuses_bad_serials_and_the_fourth_refusal_ends_the_program()
        {
            using (App app = new App(null, Settings(regName: "Иван")))
            {
                Form form = app.C<Form>("__r_frmi");
                app.Click("__main_mnui");
                // An empty name makes the first close a refusal.
                app.Do(() => { app.C<Control>("__r_label2").Text = ""; app.C<Control>("__r_txtserial").Text = "1234567861"; });
                app.Do(() => form.Close());
                Assert.True(app.Read(() => form.Visible));
                app.Do(() => app.C<Control>("__r_label2").Text = "Иван");
                app.Do(() => app.C<Control>("__r_txtserial").Text = "123456789012");
                for (int refusal = 1; refusal < 4; refusal++)
                {
                    app.Do(() => form.Close());
                    Assert.True(app.Read(() => form.Visible));
                }
                // The refusal at the first close plus the three in the loop make four.
                Assert.Equal(4, app.Boxes.Count(box => box == "Ошибка при вводе Исправьте."));
                app.Exit(() => form.Close());
                // The tenth settings line is left empty after the refused registration.
                Assert.Equal("", SettingsFile()[9]);
            }
        }

        [Fact]
        public void Without_a_receiver_the_log_says_the_driver_was_not_found()
        {
            using (App app = new App(null))
            {
                app.Until(() => app.Log.Contains("GPS драйвер НЕ найден"));
                // The "not found" message does not contain this one, so this checks that the
                // positive message was never logged.
                Assert.DoesNotContain("GPS драйвер найден", app.Log);
                Assert.False(app.Read(() => app.C<Timer>("__main_timergetgps").Enabled));
            }
        }
    }
}
