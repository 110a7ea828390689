using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Dbasic.Tests
{
    /// <summary>One test a job of ../shared/JOBS.md, each run as a user runs it.</summary>
    public class JobTests
    {
        /// <summary>A line of the GPS stand-in's file: a fix with its speed in km/h.</summary>
        public static string Fix(double lat, double lon, double kmh, int satellites = 5)
        {
            // The file holds knots, so 18.52 km/h is written as 10. InvariantCulture keeps '.' as
            // the decimal mark on any machine. The fixed 90 and 100 come back as direction and
            // altitude in the exported track.
            return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};90;100;{3}\n", lat, lon, kmh / 1.852, satellites);
        }

        /// <summary>A settings file as the program writes it (21 lines), unregistered.</summary>
        public static string Settings(int cbop4 = 86, int cbop1 = 40, string onlyMax = "false", string silent = "false", string longAlarm = "false", string regName = "Иван", string city = "true", string highway = "true")
        {
            return string.Join("\n", new[] { cbop4.ToString(), "70", "56", cbop1.ToString(), onlyMax, "false", "false", "0", silent, "", longAlarm, "-1", "false", "5000", "0", "false", "false", "false", regName, city, highway }) + "\n";
        }

        public static string[] SettingsFile()
        {
            return File.ReadAllLines(Path.Combine(App.Dir, "CruiseController.settings"));
        }

        [Fact]
        public void Start_loads_the_files_shows_the_notice_and_opens_the_gps()
        {
            // The reminder line is description;text;radius;fourth field;lat;lon, the same layout
            // as a table row.
            using (App app = new App(Fix(55, 37, 0), Settings(cbop4: 90, cbop1: 10), "Дом;Купить хлеб;1000;1;55.5;37.5\n"))
            {
                app.Until(() => app.Log.Contains("GPS драйвер найден, ждем данных..."));
                Assert.Contains("Shareware: Не забудьте зарегистрироваться", app.Boxes);
                Assert.Matches(@"\d\d:\d\d:\d\d CruiseController v.2.498$", app.Log);
                // Settings hold indexes: 90 + 20 shows 110, and cbop1's 10 shows 30.
                Assert.Equal("110", app.Text("__main_cbop4"));
                Assert.Equal("30", app.Text("__main_cbop1"));
                Assert.Equal("Купить хлеб", app.Read(() => app.C<Dbasic.EnhancedControls.CEnhancedTable>("__reminder_tblreminder").dataTable.Rows[0][1]));
            }
        }

        [Fact]
        public void Gps_reading_logs_changes_and_shows_the_speed()
        {
            using (App app = new App(Fix(55, 37, 18.52) + Fix(55, 37, 18.52, 2) + Fix(55, 37, 55.56)))
            {
                // One decimal is shown: 18.52 reads 18.5 and 55.56 reads 55.6.
                app.Until(() => app.Text("__main_lblspeed") == "18.5");
                app.Until(() => app.Text("__main_lblspeed") == "55.6");
                // The fix with 2 satellites resets the position, so the same place is logged again.
                Assert.Equal(2, app.Log.Split('\n').Count(line => line.EndsWith(": 55,37\r")));
                Assert.Single(app.Log.Split('\n'), line => line.EndsWith(": 5 спутников на связи\r"));
            }
        }

        [Fact]
        public void Speed_alerts_sound_as_the_limits_are_crossed()
        {
            using (App app = new App(Fix(55, 37, 37) + Fix(55.1, 37, 65) + Fix(55.2, 37, 83) + Fix(55.3, 37, 93) + Fix(55.4, 37, 111)))
            {
                // Shows the no-overtaking panel, whose button text is checked at the end.
                app.Click("__main_mnudontovertake");
                app.FastFixes();
                app.Until(() => app.Sounds.Count(sound => sound != "NoOvertaking") == 4);
                // The sounds are sorted, so only how many of each is checked, not their order; the
                // panel's own sound is left out.
                Assert.Equal(new[] { "go", "go", "stop", "stop" }, app.Sounds.Where(sound => sound != "NoOvertaking").OrderBy(sound => sound));
                Assert.Equal("ОБГОН\r\nЗАПРЕЩЕН !", app.Text("__main_btnnoovertaking"));
            }
        }

        [Fact]
        public void A_limit_chosen_out_of_order_moves_back_into_order()
        {
            using (App app = new App())
            {
                app.Select("__main_cbop2", 80);
                // Index 80 is refused and the choice falls back to index 69, which shows 89.
                Assert.Equal(69, app.Read(() => app.C<ComboBox>("__main_cbop2").SelectedIndex));
                Assert.Contains("Предыдущий предел скорости должен быть ниже последующих.", app.Log);
                app.Until(() => app.Sounds.Contains("ding"));
            }
        }

        [Fact]
        public void Options_menu_switches_the_options()
        {
            using (App app = new App(Fix(55, 37, 18.52)))
            {
                app.Click("__main_mnumiles");
                Assert.Equal("миль/ч", app.Text("__main_lblmiles"));
                app.Until(() => app.Text("__main_lblspeed") == "10");
                foreach (string menu in new[] { "__main_mnucity", "__main_mnuhighway", "__main_mnulongalarm", "__main_mnuhideatstart" })
                {
                    bool was = app.Read(() => app.C<MenuItem>(menu).Checked);
                    app.Click(menu);
                    Assert.NotEqual(was, app.Read(() => app.C<MenuItem>(menu).Checked));
                }
                app.Click("__main_mnudontovertake");
                Assert.True(app.Read(() => app.C<Panel>("__main_pnlnoovertaking").Visible));
                app.Click("__main_mnudontovertake");
                Assert.False(app.Read(() => app.C<Panel>("__main_pnlnoovertaking").Visible));
                // Unregistered, these four become disabled, so each is waited for rather than
                // asserted at once.
                foreach (string paid in new[] { "__main_mnusilent", "__main_mnuonlymax", "__main_mnuspeedometeratstart", "__main_mnubacklight" })
                {
                    app.Until(() => !app.C<MenuItem>(paid).Enabled);
                }
            }
        }

        [Fact]
        public void Gps_economy_closes_the_receiver_and_reopens_it_on_its_timer()
        {
            // Sixty fixes, each 0.01° further north at i km/h, so position and speed keep changing
            // after the receiver reopens.
            using (App app = new App(string.Concat(Enumerable.Range(1, 60).Select(i => Fix(55 + i / 100.0, 37, i)))))
            {
                app.Until(() => app.Log.Contains(": 55.01,37"));
                app.ClickBetween("__main_timergetgps_tick", "__main_mnugps2");
                Assert.False(app.Read(() => app.C<GPS.GPSDriver>("__main_gps").Opened));
                string speed = app.Text("__main_lblspeed");
                // At 20000 ms the economy timer would outlast the test; at 300 ms it reopens the
                // receiver soon.
                app.Do(() => app.C<Timer>("__main_timeconom").Interval = 300);
                app.Until(() => app.C<GPS.GPSDriver>("__main_gps").Opened && app.Text("__main_lblspeed") != speed);
                app.ClickBetween("__main_timeconom_tick", "__main_mnugps1");
                Assert.False(app.Read(() => app.C<Timer>("__main_timeconom").Enabled));
            }
        }

        [Fact]
        public void No_overtaking_panel_toggles_and_hides()
        {
            using (App app = new App())
            {
                app.Click("__main_mnudontovertake");
                app.Click("__main_btnnoovertaking");
                Assert.Equal("ОБГОН\r\nЗАПРЕЩЕН !", app.Text("__main_btnnoovertaking"));
                // The colour for the forbidden state; the second press gives back the value
                // initialize sets.
                Assert.Equal(Color.FromArgb(-65536), app.Read(() => app.C<Panel>("__main_pnlnoovertaking").BackColor));
                Assert.Contains("Shareware: Не забудьте зарегистрироваться для работы функции без ограничений.", app.Boxes);
                // 5000 ms leaves room over the 3000 ms interval of timnoovertaking.
                app.Until(() => app.Sounds.Contains("NoOvertaking"), 5000);
                app.Click("__main_btnnoovertaking");
                Assert.Equal("Обгон\r\nразрешен", app.Text("__main_btnnoovertaking"));
                Assert.Equal(Color.FromArgb(-16743936), app.Read(() => app.C<Panel>("__main_pnlnoovertaking").BackColor));
                app.Click("__main_btnhidenoovertaking");
                Assert.False(app.Read(() => app.C<Panel>("__main_pnlnoovertaking").Visible));
                // Hiding the panel also stops its timer.
                Assert.False(app.Read(() => app.C<Timer>("__main_timnoovertaking").Enabled));
            }
        }

        [Fact]
        public void Speedometer_screen_shows_the_speed_and_its_menu_works()
        {
            using (App app = new App(Fix(55, 37, 3 * 1.852)))
            {
                app.Click("__main_mnuspeed");
                Form mirror = app.C<Form>("__main_frmmirror");
                Assert.True(app.Read(() => mirror.Visible && mirror.FormBorderStyle == FormBorderStyle.None && mirror.Bounds == Screen.PrimaryScreen.Bounds));
                Assert.Contains("ТОЛЬКО ЗЕРКАЛЬНАЯ", app.Text("__main_lblwarn"));
                // The mode buttons end where the usable area (the screen less 52) ends.
                Assert.Equal(Screen.PrimaryScreen.Bounds.Height - 52, app.Read(() => app.C<Control>("__main_ibmode").Bottom));
                app.Until(() => app.Text("__main_lblmirror") == "6");
                Assert.Equal("ГОРОД\r\nТРАССА", app.Text("__main_ibmode"));
                app.Click("__main_ibmode");
                Assert.Equal("ГОРОД", app.Text("__main_ibmode"));
                Assert.False(app.Read(() => app.C<MenuItem>("__main_mnuhighway").Checked));
                app.Until(() => !app.C<Label>("__main_lblwarn").Visible, 8000);
                // One digit, in a font taller than the label, is drawn clipped as on Windows.
                Label speed = app.C<Label>("__main_lblmirror");
                Assert.True(app.Read(() =>
                {
                    using (Bitmap bitmap = new Bitmap(speed.Width, speed.Height))
                    {
                        speed.DrawToBitmap(bitmap, new Rectangle(Point.Empty, speed.Size));
                        // Any pixel in the text colour shows that part of the digit was drawn.
                        return Enumerable.Range(0, bitmap.Width * bitmap.Height).Any(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width).ToArgb() == speed.ForeColor.ToArgb());
                    }
                }));

                Func<string, MenuItem> item = text => app.Read(() => mirror.ContextMenu.MenuItems.Cast<MenuItem>().First(menu => menu.Text == text));
                app.Dialog = dialog =>
                {
                    App.Get<ColorDialog>(dialog, "owner").Color = Color.Blue;
                    dialog.Controls.Cast<Control>().OfType<Button>().First(button => button.Text == "OK").PerformClick();
                };
                app.Do(() => item("Цвет текста").PerformClick());
                Assert.Equal(Color.Blue.ToArgb(), app.Read(() => app.C<Label>("__main_lblmirror").ForeColor.ToArgb()));
                app.Do(() => item("Отзеркалить текст").PerformClick());
                Assert.False(app.Read(() => app.C<Control>("__main_ibmode").Visible));
                // Unregistered, the mirrored speed is random.
                app.Until(() => app.Text("__main_lblmirror") != "6");
                app.Do(() => item("Закрыть").PerformClick());
                Assert.False(app.Read(() => mirror.Visible));
                Assert.True(app.Read(() => app.Program.mainForm.Visible));
                app.Exit();
                Assert.Equal(Color.Blue.ToArgb().ToString(), SettingsFile()[11]);
                Assert.Equal("true", SettingsFile()[12]);
            }
        }

        [Fact]
        public void Track_is_kept_shown_and_exported()
        {
            using (App app = new App(Fix(55, 37, 18.52) + Fix(55.1, 37.1, 37.04)))
            {
                app.Until(() => app.Read(() => app.C<Dbasic.EnhancedControls.CEnhancedTable>("__gpsexport_tbldb").dataTable.Rows.Count) == 2);
                app.Click("__main_mnusavetrack");
                Assert.True(app.Read(() => app.C<Form>("__gpsexport_frmexport").Visible));
                Assert.Contains("Shareware: Без регистрации сохраняется только несколько последних точек трека.", app.Boxes);
                app.Click("__gpsexport_mnuexport");
                // Single also checks that exactly one export file was written.
                string[] lines = File.ReadAllLines(Directory.GetFiles(Path.Combine(App.Dir, "Tracks"), "Track_*.csv").Single());
                Assert.Equal("ID;NAME;LAT;LONG;SPEED;DATE;DESC;DIRECTION;ProximityDistance;Altitude", lines[0]);
                Assert.Matches(@"^2;TP000002;55\.1;37\.1;37\.04\d*км/ч;\d\d:\d\d:\d\d;;90;-;100$", lines[2]);
                app.Click("__gpsexport_mnuexportonexit");
                app.Exit();
                // With export on exit checked, Exit writes a second file.
                Assert.Equal(2, Directory.GetFiles(Path.Combine(App.Dir, "Tracks"), "Track_*").Length);
            }
            using (App app = new App())
            {
                // With no track points, export leaves no Tracks folder behind.
                app.Click("__gpsexport_mnuexport");
                Assert.False(Directory.Exists(Path.Combine(App.Dir, "Tracks")));
            }
        }

        [Fact]
        public void Reminders_are_added_edited_and_deleted()
        {
            using (App app = new App(Fix(55.25, 37.5, 0)))
            {
                var table = app.C<Dbasic.EnhancedControls.CEnhancedTable>("__reminder_tblreminder");
                app.Do(() => app.C<Timer>("__reminder_timgps").Interval = 200);
                app.Click("__main_mnureminder");
                Assert.True(app.Read(() => app.C<Form>("__reminder_frmreminder").Visible));
                // A tap on the empty table leaves the form open.
                app.Press(table, new Point(120, 100));
                Assert.True(app.Read(() => app.C<Form>("__reminder_frmreminder").Visible));
                app.Do(() => app.C<TextBox>("__reminder_txtdesc").Text = "Дом");
                app.Until(() => app.Log.Contains(": 55.25,37.5"));
                app.Until(() => app.C<Button>("__reminder_btnadd").Enabled);
                app.Click("__reminder_btnadd");
                // Numbers come back as doubles: radius 1000 and 1 by default, then the position of
                // the last fix.
                Assert.Equal(new object[] { "Дом", "", 1000d, 1d, 55.25, 37.5 }, app.Read(() => table.dataTable.Rows[0].ItemArray));
                // Add again with the same description and text adds nothing.
                app.Click("__reminder_btnadd");
                Assert.Equal(1, app.Read(() => table.dataTable.Rows.Count));

                // Each tap on the radius cell opens the edit box over it with the cell's text
                // selected, so what is typed replaces it; a bad number is refused.
                Point tap = app.Read(() => Enumerable.Range(0, 60).Select(y => new Point(210, y)).First(p => table.HitTest(p.X, p.Y).Type == DataGrid.HitTestType.Cell));
                // "abc" is refused with a message box. 500 and then 700 each replace the whole
                // selected text, so the cell ends at 700.
                foreach (string typed in new[] { "abc", "500", "700" })
                {
                    app.Press(table, tap);
                    app.Until(() => app.C<Panel>("__reminder_pnledit").Visible);
                    app.Do(() => app.C<TextBox>("__reminder_txtedit").SelectedText = typed);
                    app.Key("__reminder_txtedit", '\r');
                }
                Assert.Contains("Неверный формат ввода: Исправьте: abc", app.Boxes);
                Assert.Equal(700d, app.Read(() => table.dataTable.Rows[0][2]));

                app.ClickBetween("__reminder_timgps_tick", "__reminder_mnuinterval0");
                Assert.False(app.Read(() => app.C<Timer>("__reminder_timgps").Enabled));
                app.Click("__reminder_mnuinterval1");
                // The "5 секунд" item restores the 5000 ms interval initialize set.
                Assert.True(app.Read(() => app.C<Timer>("__reminder_timgps").Enabled && app.C<Timer>("__reminder_timgps").Interval == 5000));

                app.Click("__reminder_btndel");
                Assert.Contains("Уверены ? Точно удалять ?", app.Boxes);
                Assert.Equal(0, app.Read(() => table.dataTable.Rows.Count));
            }
        }

        [Fact]
        public void Reminder_alarm_rises_near_a_point_and_the_map_opens()
        {
            // 0.001° of latitude is 0.001 × 60 × 1852 = 111.12 m, inside the 1000 m radius, so the
            // alarm rises at once.
            using (App app = new App(Fix(55, 37, 0), null, "Работа;Позвонить;1000;1;55.001;37\n"))
            {
                app.Until(() => app.C<Form>("__reminder_frmreminder").Visible);
                app.Until(() => app.Sounds.Contains("ding"));
                var table = app.C<Dbasic.EnhancedControls.CEnhancedTable>("__reminder_tblreminder");
                // The fourth column now holds that distance.
                Assert.Equal(111.12, app.Read(() => (double)table.dataTable.Rows[0][3]));
                Assert.Equal(new DataGridCell(0, 3), app.Read(() => table.CurrentCell));
                Assert.Equal("Позвонить", app.Text("__reminder_txtremindtext"));
                Assert.StartsWith("ВНИМАНИЕ!", app.Text("__reminder_label1"));
                // A tap on the selected distance cell opens the edit box over it; 0 stops the alarm.
                Point tap = app.Read(() => table.GetCellBounds(0, 3).Location + new Size(8, 6));
                app.Press(table, tap);
                app.Until(() => app.C<Panel>("__reminder_pnledit").Visible);
                Assert.Same(app.C<Control>("__reminder_txtedit"), app.At(table, tap));
                Assert.Equal("111.12", app.Text("__reminder_txtedit"));
                app.Do(() => app.C<TextBox>("__reminder_txtedit").Text = "0");
                app.Key("__reminder_txtedit", '\r');
                Assert.Equal(0d, app.Read(() => table.dataTable.Rows[0][3]));
                int ticks = 0;
                // At 100 ms the ticks pass quickly. The ding count taken after 2 ticks must not
                // grow by tick 7 once the value is 0.
                app.Do(() => { app.C<Timer>("__reminder_timgps").Tick += delegate { ticks++; }; app.C<Timer>("__reminder_timgps").Interval = 100; });
                app.Until(() => ticks >= 2);
                int dings = app.Sounds.Count(sound => sound == "ding");
                app.Until(() => ticks >= 7);
                Assert.Equal(dings, app.Sounds.Count(sound => sound == "ding"));
                app.Select("__reminder_cboshowpoi", 1);
                app.Until(() => app.OpenedAddresses().Length == 1);
                app.Select("__reminder_cboshowpoi", 2);
                app.Until(() => app.OpenedAddresses().Length == 2);
                // Yandex takes ll as longitude,latitude and Google as latitude,longitude. The
                // first address opens the reminder's point, the second the current position.
                Assert.Equal(new[] { "http://maps.yandex.ru/?ll=37,55.001", "http://maps.google.com/?om=1&ie=UTF8&ll=55,37&z=18" }, app.OpenedAddresses());
                app.Exit();
                // The 0 typed into the fourth column is saved.
                Assert.Equal("Работа;Позвонить;1000;0;55.001;37", File.ReadAllText(Path.Combine(App.Dir, "GPS-reminder.dat")).Trim());
            }
        }

        [Fact]
        public void About_shows_the_versions_and_opens_the_mail_and_the_address()
        {
            using (App app = new App())
            {
                app.Click("__main_mnuabout");
                Assert.True(app.Read(() => app.C<Form>("__cruisecontrollerabout_frmabout").Visible));
                Assert.Equal(Environment.Version.ToString(), app.Text("__cruisecontrollerabout_lblnet"));
                Assert.Equal("2.498", app.Text("__cruisecontrollerabout_txtclientversionid"));
                app.Click("__cruisecontrollerabout_btnmail");
                app.Until(() => app.OpenedAddresses().Length == 1);
                app.Click("__cruisecontrollerabout_button15");
                app.Until(() => app.OpenedAddresses().Length == 2);
                Assert.StartsWith("mailto:author@mail.example?subject=from_CruiseController_v.2.498&body=.NET_version=" + Environment.Version, app.OpenedAddresses()[0]);
                Assert.Equal("http://mail.example/", app.OpenedAddresses()[1]);
            }
        }

        [Fact]
        public void Registration_form_shows_pastes_stores_the_name_and_drafts_the_mail()
        {
            using (App app = new App(null, Settings(regName: "Иван")))
            {
                app.Click("__main_mnui");
                Assert.True(app.Read(() => app.C<Form>("__r_frmi").Visible));
                Assert.Equal("Иван", app.Text("__r_label2"));
                Assert.Equal("", app.Text("__r_txtserial"));
                app.Do(() => Clipboard.SetText("12345"));
                app.Click("__r_ibpaste");
                Assert.Equal("12345", app.Text("__r_txtserial"));
                app.Click("__r_imagebutton1");
                app.Until(() => app.OpenedAddresses().Length == 1);
                Assert.StartsWith("mailto:author@mail.example?subject=from_CruiseController_v.2.498_registration&body=Желаю зарегистрировать программу для имени (введите ФИО).", app.OpenedAddresses()[0]);
                app.Do(() => { app.C<Control>("__r_txtserial").Text = ""; app.C<Control>("__r_label2").Text = "Пётр"; });
                app.Do(() => app.C<Form>("__r_frmi").Close());
                Assert.False(app.Read(() => app.C<Form>("__r_frmi").Visible));
                app.Exit();
                Assert.Equal("Пётр", SettingsFile()[18]);
            }
        }

        [Fact]
        public void Tray_icon_click_shows_the_main_window()
        {
            using (App app = new App())
            {
                app.Do(() => app.Program.mainForm.Hide());
                System.Windows.Forms.NotifyIcon icon = App.Get<System.Windows.Forms.NotifyIcon>(app.C<object>("__main_ni"), "icon");
                // NotifyIcon has no public way to raise Click, so its non-public OnClick is
                // called.
                app.Do(() => typeof(System.Windows.Forms.NotifyIcon).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(icon, new object[] { EventArgs.Empty }));
                Assert.True(app.Read(() => app.Program.mainForm.Visible));
            }
        }

        [Fact]
        public void Exit_writes_the_files_and_the_next_start_restores_the_settings()
        {
            using (App app = new App(null, null, "Дом;;1000;1;55;37\n"))
            {
                app.Select("__main_cbop4", 100);
                app.Select("__main_cbop1", 10);
                app.Click("__main_mnumiles");
                app.Click("__main_mnulongalarm");
                app.Click("__main_mnucity");
                app.Exit();
                Assert.Equal(21, SettingsFile().Length);
                Assert.Equal(new[] { "100", "70", "56", "10" }, SettingsFile().Take(4));
                Assert.Contains("CruiseController v.2.498", File.ReadAllText(Path.Combine(App.Dir, "CruiseController.log")));
                Assert.Equal("Дом;;1000;1;55;37", File.ReadAllText(Path.Combine(App.Dir, "GPS-reminder.dat")).Trim());
            }
            string settings = string.Join("\n", SettingsFile());
            using (App app = new App(null, settings))
            {
                // Stored index 100 shows 120, and 10 shows 30.
                Assert.Equal("120", app.Text("__main_cbop4"));
                Assert.Equal("30", app.Text("__main_cbop1"));
                Assert.True(app.Read(() => app.C<MenuItem>("__main_mnumiles").Checked && app.C<MenuItem>("__main_mnulongalarm").Checked && !app.C<MenuItem>("__main_mnucity").Checked));
            }
        }
    }
}
