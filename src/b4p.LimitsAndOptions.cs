/*
 * Event handlers for a partial form class. They cover the mirrored speed display, the
 * no-overtaking alert, the ordered speed-limit combo boxes, a reminder table with its GPS timer,
 * an about box, a message form and a great-circle distance and course calculation. Most handlers
 * wrap their body in try/catch, report failures through ShowError with their own name and return
 * an empty string. State is shared through string fields that are parsed with the culture cul when
 * needed: var__main_mirrored holds "true" or "false", var__main_sn is empty when no registration
 * serial is present, and var__main_lastcolor holds an ARGB integer as text. Handlers call each
 * other: the overtaking image and the hide button reuse the button click, and the system timer
 * reapplies the backlight and the registration-dependent menu state on every tick.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Dbasic
{
    public partial class b4p
    {
        /* Handles the Click event of the cm control */
        private string __main_cm_click()
        {
            try
            {
                var var__main_done = false;
                var var__main_index = "";
                // The selected menu text picks the action. The loop runs the switch a second time
                // only when the text is empty: "" matches no case, default turns it into "0", and
                // the next pass through default sets done, so an empty selection does nothing.
                var__main_index = __main_cm.SelectedText;
                while ((var__main_done == false))
                {
                    switch (var__main_index)
                    {
                        case "Отзеркалить текст":
                            // Flips the string flag. Any value other than "true"
                            // (case-insensitive), including an empty one, becomes "true", and
                            // "true" becomes "false". The result is always lowercase, so later
                            // comparisons with "true" match.
                            var__main_mirrored = (!(var__main_mirrored.ToLower(cul) == "true")).ToString(cul).ToLower(cul);
                            // When mirrored, lblMirror gets the CruiseController1 font and the
                            // mode and overtaking image buttons are hidden. The else branch undoes
                            // both and uses Arial.
                            if (LCompareEqual(var__main_mirrored, "true"))
                            {
                                __main_fl.ChangeFont(CEnhancedObject.GetControlStringOrRef("main", "lblMirror"), "CruiseController1");
                                __main_ibmode.Visible = false;
                                __main_ibovertaking.Visible = false;
                            }
                            else
                            {
                                __main_fl.ChangeFont(CEnhancedObject.GetControlStringOrRef("main", "lblMirror"), "Arial");
                                __main_ibmode.Visible = true;
                                __main_ibovertaking.Visible = true;
                            }
                            var__main_done = true;
                            break;
                        case "Цвет текста":
                            // Opens the color dialog preset to the last chosen color; an empty
                            // field gives ARGB 0. Only when the result renders as "1" is the new
                            // color stored as ARGB text and applied to lblmirror, so any other
                            // result keeps the old color.
                            if (__main_colordialog.Show(Color.FromArgb((int)(var__main_lastcolor == "" ? 0d : double.Parse(var__main_lastcolor, cul)))).ToString(cul) == "1")
                            {
                                var__main_lastcolor = __main_colordialog.GetColor().ToArgb().ToString(cul);
                                __main_lblmirror.ForeColor = Color.FromArgb((int)(var__main_lastcolor == "" ? 0d : double.Parse(var__main_lastcolor, cul)));
                            }
                            var__main_done = true;
                            break;
                        case "Закрыть":
                            // Unchecking mnuspeed also stops the Timer2 tick work, which only runs
                            // while that item is checked.
                            __main_mnuspeed.Checked = false;
                            __main_frmmirror.close();
                            var__main_done = true;
                            break;
                        default:
                            if (var__main_index == "")
                            {
                                var__main_index = "0";
                            }
                            else
                            {
                                var__main_done = true;
                            }
                            break;
                    }
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_cm_click");
                return "";
            }
        }

        /* Handles the SelectionChanged event of the cbop4 control */
        private string __main_cbop4_selectionchanged(String var__main_index, String var__main_value)
        {
            try
            {
                // Keeps the fourth limit strictly above the third. For example, with cbop3 at
                // index 2, choosing index 2 or lower moves cbop4 to 3. The warning is prepended,
                // so the log shows the newest entry first.
                if (__main_cbop4.SelectedIndex <= __main_cbop3.SelectedIndex)
                {
                    __main_cbop4.SelectedIndex = __main_cbop3.SelectedIndex + 1;
                    __main_txtlog.Text = DateTime.Now.ToString(timeFormat, cul) + ": Следующий предел скорости должен быть выше предыдущих.\r\n" + __main_txtlog.Text;
                    // Processes pending messages so the updated log is handled before focus moves
                    // and the ding sound plays.
                    Application.DoEvents();
                    __main_txtlog.Focus();
                    this.Other.Sound(Path.Combine(b4pdir, "ding.wav"));
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_cbop4_selectionchanged");
                return "";
            }
        }

        /* Handles the Click event of the btnnoovertaking control */
        private string __main_btnnoovertaking_click()
        {
            try
            {
                // With no serial, the register reminder box appears on every click, but the toggle
                // below still runs.
                if (LCompareEqual(var__main_sn, ""))
                {
                    MessageBox.Show("Не забудьте зарегистрироваться для работы функции без ограничений.", "Shareware:", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
                // The button caption is the only state consulted. The exact "allowed" text,
                // including its \r\n, switches to prohibited and starts timnoovertaking, whose
                // ticks repeat the NoOvertaking sound. Any other caption switches back and stops
                // that timer.
                if (__main_btnnoovertaking.Text == "Обгон\r\nразрешен")
                {
                    __main_btnnoovertaking.Text = "ОБГОН\r\nЗАПРЕЩЕН !";
                    __main_timnoovertaking.Enabled = true;
                    // -65536 is opaque red (0xFFFF0000). -16743936 is opaque green (0xFF008200).
                    __main_pnlnoovertaking.BackColor = Color.FromArgb(-65536);
                    __main_ibovertaking.ForeColor = Color.FromArgb(-65536);
                }
                else
                {
                    __main_btnnoovertaking.Text = "Обгон\r\nразрешен";
                    __main_pnlnoovertaking.BackColor = Color.FromArgb(-16743936);
                    __main_ibovertaking.ForeColor = Color.FromArgb(-16743936);
                    __main_timnoovertaking.Enabled = false;
                    Application.DoEvents();
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_btnnoovertaking_click");
                return "";
            }
        }

        /* Handles the Click event of the ibovertaking control */
        private string __main_ibovertaking_click()
        {
            try
            {
                // Clicking the overtaking image does exactly what the button click does.
                __main_btnnoovertaking_click();
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_ibovertaking_click");
                return "";
            }
        }

        /* Handles the Click event of the mnuonlymax control */
        private string __main_mnuonlymax_click()
        {
            try
            {
                __main_mnuonlymax.Checked = !__main_mnuonlymax.Checked;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_mnuonlymax_click");
                return "";
            }
        }

        private string __reminder_eventscrollv_newevent()
        {
            try
            {
                // Hides the reminder edit panel when eventscrollv raises its new-event
                // notification.
                __reminder_pnledit.Visible = false;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__reminder_eventscrollv_newevent");
                return "";
            }
        }

        /* Handles the Tick event of the Timer2 control */
        private string __main_timer2_tick()
        {
            try
            {
                // Acts only when there is no serial and mnuspeed is checked. While mirrored,
                // lblmirror shows a random whole number from 0 to 179, because Next excludes its
                // upper bound. fl_resize runs on each such tick whether mirrored or not.
                if (LCompareEqual(var__main_sn, ""))
                {
                    if (__main_mnuspeed.Checked)
                    {
                        if (var__main_mirrored.ToLower(cul) == "true")
                        {
                            __main_lblmirror.Text = rnd.Next(0, 180).ToString(cul);
                        }
                        __main_fl_resize();
                    }
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_timer2_tick");
                return "";
            }
        }

        /* Handles the Click event of the mnuhighway control */
        private string __main_mnuhighway_click()
        {
            try
            {
                // Turning highway on forces silent off; turning highway off leaves silent as it
                // is.
                __main_mnuhighway.Checked = !__main_mnuhighway.Checked;
                if (__main_mnuhighway.Checked)
                {
                    __main_mnusilent.Checked = false;
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_mnuhighway_click");
                return "";
            }
        }

        private string __main_ni_click()
        {
            try
            {
                // Shows the main form and resets its title to a fixed prefix followed by
                // var__main_client_version_id.
                __main_frmmain.show();
                __main_frmmain.Text = "CruiseController v." + var__main_client_version_id;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_ni_click");
                return "";
            }
        }

        private string __main_timer1_tick()
        {
            try
            {
                // Works as a one-shot: it hides lblwarn and disables its own timer, so the warning
                // vanishes once per enable.
                __main_lblwarn.Visible = false;
                __main_timer1.Enabled = false;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_timer1_tick");
                return "";
            }
        }

        /* Handles the Click event of the mnubacklight control */
        private string __main_mnubacklight_click()
        {
            try
            {
                // Checking only sets the flag, and systimer_tick switches the backlight on.
                // Unchecking restores the normal backlight at once instead of waiting for the next
                // tick.
                __main_mnubacklight.Checked = !__main_mnubacklight.Checked;
                if (!__main_mnubacklight.Checked)
                {
                    __main_hw.BackLightNormal();
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_mnubacklight_click");
                return "";
            }
        }

        private string __main_mnudontovertake_click()
        {
            try
            {
                // Checking shows the panel reset to the allowed caption and green background;
                // unchecking hides it and stops the repeating alarm timer. Checking does not touch
                // timnoovertaking or the color of ibovertaking.
                __main_mnudontovertake.Checked = !__main_mnudontovertake.Checked;
                if (__main_mnudontovertake.Checked)
                {
                    __main_btnnoovertaking.Text = "Обгон\r\nразрешен";
                    __main_pnlnoovertaking.BackColor = Color.FromArgb(-16743936);
                    __main_pnlnoovertaking.Visible = true;
                }
                else
                {
                    __main_pnlnoovertaking.Visible = false;
                    __main_timnoovertaking.Enabled = false;
                    Application.DoEvents();
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_mnudontovertake_click");
                return "";
            }
        }

        private string __main_cbop1_selectionchanged(String var__main_index, String var__main_value)
        {
            try
            {
                // Keeps the first limit strictly below the second. For example, with cbop2 at
                // index 4, picking 4 or higher moves cbop1 to 3.
                if (__main_cbop1.SelectedIndex >= __main_cbop2.SelectedIndex)
                {
                    __main_cbop1.SelectedIndex = __main_cbop2.SelectedIndex - 1;
                    __main_txtlog.Text = DateTime.Now.ToString(timeFormat, cul) + ": Предыдущий предел скорости должен быть ниже последующих.\r\n" + __main_txtlog.Text;
                    Application.DoEvents();
                    __main_txtlog.Focus();
                    this.Other.Sound(Path.Combine(b4pdir, "ding.wav"));
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_cbop1_selectionchanged");
                return "";
            }
        }

        private string __reminder_txtedit_keypress(String var__reminder_key)
        {
            try
            {
                // A carriage return typed in the edit box acts like the accept button.
                if (LCompareEqual(var__reminder_key, "\r"))
                {
                    __reminder_btnaccept_click();
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__reminder_txtedit_keypress");
                return "";
            }
        }

        private string __reminder_mnuinterval0_click()
        {
            try
            {
                // Stops the GPS timer and leaves its interval unchanged.
                __reminder_timgps.Enabled = false;
                Application.DoEvents();
                __reminder_timgps.Enabled = false;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__reminder_mnuinterval0_click");
                return "";
            }
        }

        private string __cruisecontrollerabout_frmabout_show()
        {
            try
            {
                // The memory figure is allocated GC memory divided by 1,000,000; for example,
                // 2,500,000 bytes shows as 2.5.
                __cruisecontrollerabout_lblnet.Text = __main_hw.NetVersion;
                // The text boxes get the form's own back color, rebuilt from its ARGB value.
                __cruisecontrollerabout_txtclientversionid.BackColor = Color.FromArgb(__cruisecontrollerabout_frmabout.BackColor.ToArgb());
                __cruisecontrollerabout_txtclientversionid.Text = var__main_client_version_id;
                __cruisecontrollerabout_txtmem.Text = (__main_hw.GCAllocatedMemory / 1e+06).ToString(cul);
                __cruisecontrollerabout_txtmem.BackColor = Color.FromArgb(__cruisecontrollerabout_frmabout.BackColor.ToArgb());
                // The memory label and box are made visible only when cPPC is "true"; otherwise
                // their visibility is not changed here.
                if (cPPC == "true")
                {
                    __cruisecontrollerabout_lblmem.Visible = true;
                    __cruisecontrollerabout_txtmem.Visible = true;
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__cruisecontrollerabout_frmabout_show");
                return "";
            }
        }

        private string __r_label2_gotfocus()
        {
            try
            {
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__r_label2_gotfocus");
                return "";
            }
        }

        private string __main_btnhidenoovertaking_click()
        {
            try
            {
                // Order matters here. The button toggle first flips the caption and the alarm
                // timer. If the menu was checked, the menu toggle then unchecks it, which hides
                // the panel and disables timnoovertaking, so the alarm ends off whichever state
                // the button was in.
                __main_btnnoovertaking_click();
                __main_mnudontovertake_click();
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_btnhidenoovertaking_click");
                return "";
            }
        }

        private string __main_mnulongalarm_click()
        {
            try
            {
                __main_mnulongalarm.Checked = !__main_mnulongalarm.Checked;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_mnulongalarm_click");
                return "";
            }
        }

        private string __reminder_mnuinterval1_click()
        {
            try
            {
                // Sets a 5000 ms period before enabling the GPS timer.
                __reminder_timgps.Interval = 5000;
                Application.DoEvents();
                __reminder_timgps.Enabled = true;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__reminder_mnuinterval1_click");
                return "";
            }
        }

        private string __reminder_distancecourse()
        {
            const double pi = 3.14159265358979;
            // num turns text into a double with culture cul and treats null or empty as 0.
            // Intermediate results below are stored as text and parsed again through it.
            Func<string, double> num = s => string.IsNullOrEmpty(s) ? 0d : double.Parse(s, cul);
            string var__reminder_lat1;
            string var__reminder_lon1;
            string var__reminder_lat2;
            string var__reminder_lon2;
            try
            {
                // var__reminder_poi1 and var__reminder_poi2 must be string arrays with latitude at
                // [0] and longitude at [1], in degrees; a null entry becomes empty and so counts
                // as 0. If a cast or index fails, the error is shown and res is left untouched.
                var__reminder_lat1 = ((string[])var__reminder_poi1)[0] ?? "";
                var__reminder_lon1 = ((string[])var__reminder_poi1)[1] ?? "";
                var__reminder_lat2 = ((string[])var__reminder_poi2)[0] ?? "";
                var__reminder_lon2 = ((string[])var__reminder_poi2)[1] ?? "";
            }
            catch (Exception e)
            {
                ShowError(e, "__reminder_distancecourse");
                return "";
            }
            try
            {
                // Converts degrees to radians, so latitude 90 becomes pi/2. Longitudes are also
                // negated, which makes east values negative.
                var__reminder_lat1 = (num(var__reminder_lat1) * pi / 180d).ToString(cul);
                var__reminder_lon1 = (-num(var__reminder_lon1) * pi / 180d).ToString(cul);
                var__reminder_lat2 = (num(var__reminder_lat2) * pi / 180d).ToString(cul);
                var__reminder_lon2 = (-num(var__reminder_lon2) * pi / 180d).ToString(cul);
                // var__reminder_d holds the angular distance between the two points, in radians.
                string var__reminder_d = (2d * Math.Asin(Math.Sqrt(Math.Sin((num(var__reminder_lat1) - num(var__reminder_lat2)) / 2d) * new DDouble(2d) + Math.Cos(num(var__reminder_lat1)) * Math.Cos(num(var__reminder_lat2)) * (Math.Sin((num(var__reminder_lon1) - num(var__reminder_lon2)) / 2d) * new DDouble(2d))))).ToString(cul);
                string[] res = (string[])var__reminder_res;
                // Converts radians to meters: degrees times 60 gives nautical miles, and times
                // 1852 gives meters. A d of pi/10800 (one arc minute) yields 1852.
                res[0] = (num(var__reminder_d) * 180d * 60d * 1852d / pi).ToString(cul);
                string var__reminder_course;
                // At a pole the cosine of the start latitude is near zero, and the general formula
                // would divide by it. The course is therefore fixed: pi (south) from a positive
                // latitude, otherwise 2pi.
                if (Math.Cos(num(var__reminder_lat1)) < 1e-07)
                {
                    var__reminder_course = num(var__reminder_lat1) > 0d ? pi.ToString(cul) : (2d * pi).ToString(cul);
                }
                else
                {
                    // var__reminder_a is the sine of the longitude difference in the negated
                    // frame. Its sign tells which side of the meridian the target lies on, and so
                    // whether the acos result or 2pi minus it is used.
                    string var__reminder_a = Math.Sin(num(var__reminder_lon2) - num(var__reminder_lon1)).ToString(cul);
                    double course = Math.Acos((Math.Sin(num(var__reminder_lat2)) - Math.Sin(num(var__reminder_lat1)) * Math.Cos(num(var__reminder_d))) / (Math.Sin(num(var__reminder_d)) * Math.Cos(num(var__reminder_lat1))));
                    // On the same meridian the course is pi when heading to a lower latitude and
                    // 2pi otherwise, so due north reports 360 rather than 0.
                    if (Math.Abs(num(var__reminder_a)) < 1e-07)
                    {
                        var__reminder_course = num(var__reminder_lat1) > num(var__reminder_lat2) ? pi.ToString(cul) : (2d * pi).ToString(cul);
                    }
                    else if (num(var__reminder_a) < 0d)
                    {
                        var__reminder_course = course.ToString(cul);
                    }
                    else
                    {
                        var__reminder_course = (2d * pi - course).ToString(cul);
                    }
                }
                // res[1] is the course in degrees. res[2] and res[3] split the distance, since
                // cos(c - pi/2) equals sin c and sin(c - pi/2) equals -cos c. For course pi/2,
                // res[2] is the full distance and res[3] is 0. For due north (2pi), res[2] is 0
                // and res[3] is minus the distance.
                res[1] = (num(var__reminder_course) * 180d / pi).ToString(cul);
                res[2] = (num(res[0]) * Math.Cos(num(var__reminder_course) - pi / 2d)).ToString(cul);
                res[3] = (num(res[0]) * Math.Sin(num(var__reminder_course) - pi / 2d)).ToString(cul);
            }
            catch (Exception e)
            {
                // A failure in the math stores the exception in lastError without showing it and
                // writes "0" to all four result slots. Only a failure while zeroing those slots is
                // shown.
                lastError = e;
                try
                {
                    ((string[])var__reminder_res)[0] = "0";
                    ((string[])var__reminder_res)[1] = "0";
                    ((string[])var__reminder_res)[2] = "0";
                    ((string[])var__reminder_res)[3] = "0";
                }
                catch (Exception e2)
                {
                    ShowError(e2, "__reminder_distancecourse");
                }
            }
            return "";
        }

        private string __main_frmmsg_show()
        {
            try
            {
                // Fills the message form from the subject and body fields, reloads the countdown
                // from nummsg and starts timmsg.
                __main_lblmsg.Text = var__main_msgsubj;
                __main_txtmsg.Text = var__main_msgbody;
                var__main_msgtimeout = __main_nummsg.Value.ToString(cul);
                __main_timmsg.Enabled = true;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_frmmsg_show");
                return "";
            }
        }

        /* Handles the Click event of the mnuspeedometeratstart control */
        private string __main_mnuspeedometeratstart_click()
        {
            try
            {
                __main_mnuspeedometeratstart.Checked = !__main_mnuspeedometeratstart.Checked;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_mnuspeedometeratstart_click");
                return "";
            }
        }

        private string __main_systimer_tick()
        {
            try
            {
                Application.DoEvents();
                // Hide-at-start runs only once, because juststarted is set to "false" before
                // mnuhide_click is called, so later ticks skip it.
                if (__main_mnuhideatstart.Checked && LCompareEqual(var__main_juststarted, "true"))
                {
                    var__main_juststarted = "false";
                    __main_mnuhide_click();
                }
                __main_hw.KeepAlive();
                // The backlight is reapplied on every tick from the menu flag, so a checked item
                // keeps calling BackLightOn.
                if (__main_mnubacklight.Checked)
                {
                    __main_hw.BackLightOn();
                }
                else
                {
                    __main_hw.BackLightNormal();
                }
                // The counter reloads to "300" from "0" and otherwise drops by one per tick, so a
                // full cycle from 300 back to the reload takes 301 ticks.
                if (LCompareEqual(var__main_counter60sec, "0"))
                {
                    var__main_counter60sec = "300";
                }
                else
                {
                    var__main_counter60sec = ((var__main_counter60sec == "" ? 0d : double.Parse(var__main_counter60sec, cul)) - 1d).ToString(cul);
                }
                // Menu availability follows the serial on every tick. With an empty serial these
                // items are disabled and silent is unchecked; with a serial they are re-enabled
                // and their checked state is left as it is.
                if (LCompareEqual(var__main_sn, ""))
                {
                    __main_mnusilent.Enabled = false;
                    __main_mnuonlymax.Enabled = false;
                    __main_mnusilent.Checked = false;
                    __main_mnuonlymax.Enabled = false;
                    __main_mnuspeedometeratstart.Enabled = false;
                    __main_mnubacklight.Enabled = false;
                }
                else
                {
                    __main_mnusilent.Enabled = true;
                    __main_mnuonlymax.Enabled = true;
                    __main_mnuspeedometeratstart.Enabled = true;
                    __main_mnubacklight.Enabled = true;
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_systimer_tick");
                return "";
            }
        }

        private string __r_txtserial_keypress(String var__r_key)
        {
            try
            {
                // The typed text is compared with today's day, month and year, each written
                // without padding and joined without separators, followed by their sum. All parts
                // come from DateTime.Now, so the expected value changes daily. A match plus Enter
                // shows __r_txt and copies var__main_regname to the clipboard, and any mismatch
                // hides __r_txt again.
                if (__r_txtserial.Text == DateTime.Now.Day.ToString(cul) + DateTime.Now.Month.ToString(cul) + DateTime.Now.Year.ToString(cul) + (DateTime.Now.Day + DateTime.Now.Month + DateTime.Now.Year).ToString(cul))
                {
                    if (LCompareEqual(var__r_key, "\r"))
                    {
                        __r_txt.Visible = true;
                        __main_hw.SetClipboardData(var__main_regname);
                    }
                }
                else
                {
                    __r_txt.Visible = false;
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__r_txtserial_keypress");
                return "";
            }
        }

        private string __reminder_btndel_click()
        {
            try
            {
                // var__reminder_tabrow is a row position in the DefaultView, and empty means 0.
                // Only positions below the view's count go on, and answering No leaves the row in
                // place.
                if ((var__reminder_tabrow == "" ? 0d : double.Parse(var__reminder_tabrow, cul)) < __reminder_tblreminder.dataTable.DefaultView.Count)
                {
                    if (MessageBox.Show("Точно удалять ?", "Уверены ?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        return "";
                    }
                    __reminder_pnledit.Visible = false;
                    // Deleting through the view and then calling AcceptChanges removes the row
                    // from the table outright instead of leaving it marked as deleted.
                    __reminder_tblreminder.dataTable.DefaultView[(int)(var__reminder_tabrow == "" ? 0d : double.Parse(var__reminder_tabrow, cul))].Delete();
                    __reminder_tblreminder.dataTable.AcceptChanges();
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__reminder_btndel_click");
                return "";
            }
        }

        private string __main_btnmsg_click()
        {
            try
            {
                // Stops the countdown before closing the form. The counter and the button caption
                // are then reset to the nummsg value for the next showing.
                __main_timmsg.Enabled = false;
                __main_frmmsg.close();
                var__main_msgtimeout = __main_nummsg.Value.ToString(cul);
                __main_btnmsg.Text = "Закрыть через " + var__main_msgtimeout + " секунд";
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_btnmsg_click");
                return "";
            }
        }

        private string __main_timnoovertaking_tick()
        {
            try
            {
                // Runs on each tick while prohibited mode is on and replays the alarm sound.
                this.Other.Sound(Path.Combine(b4pdir, "NoOvertaking.wav"));
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_timnoovertaking_tick");
                return "";
            }
        }

        private string __main_cbop3_selectionchanged(String var__main_index, String var__main_value)
        {
            try
            {
                // cbop3 must lie strictly between cbop2 and cbop4. The upper check runs first and
                // the lower one last, so the lower bound wins when no index fits. For example,
                // with cbop2 at 3 and cbop4 at 4, choosing 3 fails only the second check, and
                // cbop3 becomes 4, equal to cbop4.
                if (__main_cbop3.SelectedIndex >= __main_cbop4.SelectedIndex)
                {
                    __main_cbop3.SelectedIndex = __main_cbop4.SelectedIndex - 1;
                    __main_txtlog.Text = DateTime.Now.ToString(timeFormat, cul) + ": Предыдущий предел скорости должен быть ниже последующих.\r\n" + __main_txtlog.Text;
                    Application.DoEvents();
                    __main_txtlog.Focus();
                    this.Other.Sound(Path.Combine(b4pdir, "ding.wav"));
                }
                if (__main_cbop3.SelectedIndex <= __main_cbop2.SelectedIndex)
                {
                    __main_cbop3.SelectedIndex = __main_cbop2.SelectedIndex + 1;
                    __main_txtlog.Text = DateTime.Now.ToString(timeFormat, cul) + ": Следующий предел скорости должен быть выше предыдущих.\r\n" + __main_txtlog.Text;
                    Application.DoEvents();
                    __main_txtlog.Focus();
                    this.Other.Sound(Path.Combine(b4pdir, "ding.wav"));
                }
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__main_cbop3_selectionchanged");
                return "";
            }
        }
    }
}
