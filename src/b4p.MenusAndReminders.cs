/*
 * Handles menu, timer and dialog events for a GPS program on Windows CE, as members of the partial
 * b4p class. The handlers share string fields such as var__main_sn, var__main_lastgpsx and
 * var__main_coldstarted. A power-saving timer switches the GPS timers on and off. A reminder timer
 * measures the distance from the last fix to each stored point and raises an alarm inside that
 * point's radius. Other handlers export the track table to CSV, check the registration dialog as
 * it closes, scale the main form's controls by a resolution factor and wire Door events to the
 * reminder table's editor. Every handler returns an empty string and reports any exception it does
 * not handle through ShowError.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using Door;

namespace Dbasic
{
    public partial class b4p
    {

        /// <summary>
        /// Marks the speed item, switches to continuous GPS through __main_mnugps1_click and shows
        /// the mirror form. If an exception is thrown after err_checker is set, it is kept in
        /// lastError, the flag field is set to 1 and the method calls itself. That second call only
        /// resets the flag to 0 and returns, so the error is swallowed and the next click runs the
        /// body again.
        /// </summary>
        private string __main_mnuspeed_click()
        {
            int err_checker=0;
            try
            {
                if (err__main_mnuspeed_click>0 && err__main_mnuspeed_click==1)
                {
                    err__main_mnuspeed_click = 0;
                }
                else
                {
                    err_checker=1;
                    __main_mnuspeed.Checked = true;
                    // __main_mnugps1_click catches its own exceptions, so a failure inside it does
                    // not reach this catch.
                    __main_mnugps1_click();
                    __main_frmmirror.show();
                }
                return "";
            }
            catch (Exception ex)
            {
                if (err_checker>0)
                {
                    lastError = ex;
                    err__main_mnuspeed_click = err_checker;
                    localVars = new string[0];
                    return __main_mnuspeed_click();
                }
                ShowError(ex,"__main_mnuspeed_click");
                return "";
            }
        }
        private string __main_mnuhideatstart_click()
        {
            try
            {
                __main_mnuhideatstart.Checked = !__main_mnuhideatstart.Checked;
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__main_mnuhideatstart_click");
                return "";
            }
        }
        /// <summary>
        /// Adds a reminder point from the two text boxes at the last GPS position, unless both
        /// texts match the selected row exactly.
        /// </summary>
        private string __reminder_btnadd_click()
        {
            try
            {
                // The row count guards the comparison below, because CurrentCell has no row to
                // read in an empty view.
                if (__reminder_tblreminder.dataTable.DefaultView.Count>0)
                {
                    // The handler returns without adding only when both the description and the
                    // reminder text equal columns 0 and 1 of the current row, so pressing the
                    // button twice does not duplicate the selected point.
                    if (__reminder_txtdesc.Text==(string)__reminder_tblreminder.GetCell(__reminder_tblreminder.TableStyles[0].GridColumnStyles[0].MappingName,__reminder_tblreminder.CurrentCell.RowNumber,true))
                    {
                        if (__reminder_txtremindtext.Text==(string)__reminder_tblreminder.GetCell(__reminder_tblreminder.TableStyles[0].GridColumnStyles[1].MappingName,__reminder_tblreminder.CurrentCell.RowNumber,true))
                        {
                            return "";
                        }
                    }
                    // With one point already stored and no serial number, an information box is
                    // shown. It does not stop the add below, so the second row is still created.
                    if ((__reminder_tblreminder.dataTable.DefaultView.Count)==1)
                    {
                        if (LCompareEqual(var__main_sn, ""))
                        {
                            MessageBox.Show("Только одна точка проверяется без регистрации.","Shareware:",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1).ToString(cul);
                        }
                    }
                }

                // The description is stored as typed, so the check above can match it. The new
                // point gets an alert radius of "1000" and an active flag of "1", and is placed at
                // the last GPS fix.
                __reminder_tblreminder.AddRow(new object[]{__reminder_txtdesc.Text,__reminder_txtremindtext.Text,"1000","1",var__main_lastgpsx,var__main_lastgpsy});
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__reminder_btnadd_click");
                return "";
            }
        }
        /// <summary>
        /// Runs the button's own caption as the command passed to this.Other.Shell, with empty
        /// arguments.
        /// </summary>
        private string __cruisecontrollerabout_button15_click()
        {
            try
            {
                this.Other.Shell(__cruisecontrollerabout_button15.Text,"");
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__cruisecontrollerabout_button15_click");
                return "";
            }
        }
        /// <summary>
        /// Runs the GPS power-saving cycle. The timer stops itself while it changes its own
        /// interval and the GPS timers, and is restarted at the end. With __main_mnugps1 checked,
        /// the GPS timers are only switched on. Otherwise, when both GPS timers are off, they are
        /// switched on for 20000 ms if var__main_coldstarted is "true" and for 100000 ms if not.
        /// When either timer is on, both are switched off and the GPS is closed for 120000 ms.
        /// Example: with var__main_coldstarted "true", the GPS runs 20 s, is off 120 s, then runs
        /// 20 s again.
        /// </summary>
        private string __main_timeconom_tick()
        {
            try
            {
                __main_timeconom.Enabled = false;
                if (__main_mnugps1.Checked)
                {
                    __main_timergps.Enabled = true;
                    __main_timergetgps.Enabled = true;
                }
                else if (!__main_timergps.Enabled && !__main_timergetgps.Enabled)
                {
                    if (LCompareEqual(var__main_coldstarted, "true"))
                    {
                        __main_timeconom.Interval = 20000;
                    }
                    else
                    {
                        __main_timeconom.Interval = 100000;
                    }
                    __main_timergps.Enabled = true;
                    __main_timergetgps.Enabled = true;
                }
                else
                {
                    // This branch also covers the case where only one of the two GPS timers is on,
                    // so both end up off.
                    __main_timeconom.Interval = 120000;
                    __main_timergps.Enabled = false;
                    __main_timergetgps.Enabled = false;
                    __main_gps.Close();
                }
                // DoEvents lets pending messages run before the timer is enabled again.
                System.Windows.Forms.Application.DoEvents();
                __main_timeconom.Enabled = true;
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__main_timeconom_tick");
                return "";
            }
        }
        /// <summary>
        /// CloseProgram is used only when there is no main form to close.
        /// </summary>
        private string __main_mnuexit_click()
        {
            try
            {
                if ((mainForm)!=null)
                {
                    mainForm.Close();
                }
                else
                {
                    CloseProgram();
                }
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__main_mnuexit_click");
                return "";
            }
        }
        /// <summary>
        /// Saves the rows of __gpsexport_tbldb to a new CSV file in a Tracks folder under b4pdir,
        /// named from the current date and time.
        /// </summary>
        private string __gpsexport_mnuexport_click()
        {
            string var_fold = "";
            try
            {
                // An empty view produces neither the file nor the folder.
                if (__gpsexport_tbldb.dataTable.DefaultView.Count <= 0)
                {
                    return "";
                }
                var_fold = ("Tracks");
                if (!System.IO.Directory.Exists(Path.Combine(b4pdir, var_fold)))
                {
                    System.IO.Directory.CreateDirectory(Path.Combine(b4pdir, var_fold));
                }
                // Slashes in the culture's date format and colons in its time format are replaced
                // with hyphens, because those characters cannot appear in a file name.
                this.var__gpsexport_exportfilename = "Track_" + new System.DateTime(System.DateTime.Now.Ticks).ToString(this.dateFormat, cul).Replace("/", "-") + "_" + new System.DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul).Replace(":", "-") + ".csv";
                // On a clash "1" is put before the extension until the name is free, so
                // "Track_x.csv" becomes "Track_x1.csv", then "Track_x11.csv".
                while (System.IO.File.Exists(Path.Combine(b4pdir, var_fold + "\\" + var__gpsexport_exportfilename)))
                {
                    var__gpsexport_exportfilename = var__gpsexport_exportfilename.Insert(var__gpsexport_exportfilename.Length - 4, "1");
                }
                // The file is written with ';' as the separator, and the path passed is the folder
                // plus the name.
                __gpsexport_tbldb.SaveCSV(var_fold + "\\" + var__gpsexport_exportfilename, ';', true);
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__gpsexport_mnuexport_click");
                return "";
            }
        }
        private string __main_mnuopenreminder_click()
        {
            try
            {
                __reminder_frmreminder.show();
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__main_mnuopenreminder_click");
                return "";
            }
        }
        /// <summary>
        /// Scales the position and size of the main form's controls of the listed types, using
        /// var__main_resx horizontally and var__main_resy vertically.
        /// </summary>
        private string __main_changetovga()
        {
            string var_nl = "";
            string var_name = "";
            double var_count = 0;
            double var_i = 0;

            bool __break;
            string __switch;

            try
            {
                var__main_controls = this.Other.GetControls("main", "");
                var_nl = ("0");
                // var_count is the last index, so an array of 5 names gives 4 and indices 0 to 4
                // are visited.
                var_count = (((Array)var__main_controls).GetLength(0) - 1);
                var_i = double.Parse(var_nl, cul);
                while (var_i<=var_count)
                {
                    __break = false;
                    // The index is read back from the string var_nl, which is refreshed from var_i
                    // at the end of each pass. A null name becomes empty so that ControlType
                    // always gets a string.
                    var_name = ((string[])var__main_controls)[(int)(var_nl == "" ? 0 : double.Parse(var_nl, cul))];
                    if (var_name == null)
                    {
                        var_name = "";
                    }
                    __switch = this.Other.ControlType("main", var_name);
                    // This loop runs once for any non-empty type. An empty type matches nothing,
                    // is replaced with "0" and loops a second time, which again matches nothing
                    // and exits. Unknown and empty types therefore leave the control unchanged.
                    while (true)
                    {
                        if (__switch=="ListBox" || __switch=="NumUpDown" || __switch=="Button" || __switch=="TextBox" || __switch=="Label" || __switch=="ComboBox" || __switch=="Panel" || __switch=="RadioBtn" || __switch=="Table" || __switch=="ImageButton" || __switch=="CheckBox" || __switch=="Image")
                        {
                            // Controls are found in htControls under "_" plus the fixed-up,
                            // lowercased name.
                            Control var_control = (Control)htControls["_" + Dbasic.Other.FixRuntimeControlName(var_name, "main").ToLower(cul)];
                            // An empty factor string counts as 0. The cast to int truncates: with
                            // resx "1.5", a control at Left 11 with Width 75 moves to 16 and
                            // becomes 112 wide.
                            double var_resx = var__main_resx == "" ? 0 : double.Parse(var__main_resx, cul);
                            double var_resy = var__main_resy == "" ? 0 : double.Parse(var__main_resy, cul);
                            var_control.Left = (int)(var_resx * var_control.Left);
                            var_control.Top = (int)(var_resy * var_control.Top);
                            var_control.Height = (int)(var_resy * var_control.Height);
                            var_control.Width = (int)(var_resx * var_control.Width);
                            __break = true;
                        }
                        if (__break || !("" == __switch))
                        {
                            break;
                        }
                        __switch = "0";
                    }
                    var_i = var_i + 1;
                    var_nl = var_i.ToString(cul);
                }
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__main_changetovga");
                return "";
            }
        }
        /// <summary>
        /// Prepares the registration form: it hides and clears __r_txt, then fills the name label
        /// and the serial box from var__main_regname and var__main_sn.
        /// </summary>
        private string __r_frmi_show()
        {
            try
            {
                ((Control)__r_txt).Visible = bool.Parse("false".ToLower(cul));
                ((Control)__r_txt).Text = ("");
                ((Control)__r_label2).Text = var__main_regname;
                ((Control)__r_txtserial).Text = var__main_sn;
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__r_frmi_show");
                return "";
            }
        }
        /// <summary>
        /// Replaces the serial box text with the text returned by __main_hw.GetClipboardData.
        /// </summary>
        private string __r_ibpaste_click()
        {
            try
            {
                ((Control)__r_txtserial).Text = __main_hw.GetClipboardData();
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__r_ibpaste_click");
                return "";
            }
        }
        /// <summary>
        /// Stops __main_timmsg. Nothing else is reset, so the timer can be restarted elsewhere with
        /// its current settings.
        /// </summary>
        private string __main_btnstopmsg_click()
        {
            try
            {
                __main_timmsg.Enabled = false;
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__main_btnstopmsg_click");
                return "";
            }
        }
        /// <summary>
        /// Checks the registration form as it closes and decides whether the close goes ahead.
        /// Setting __r_frmi.cancelClose keeps the form open.
        /// </summary>
        private string __r_frmi_close()
        {
            try
            {
                ((Control)__r_txt).Visible = bool.Parse("false".ToLower(cul));
                // A serial entered without a name is rejected, and the form stays open.
                if (((Control)__r_txtserial).Text!="" && ((Control)__r_label2).Text=="")
                {
                    MessageBox.Show("Исправьте.","Ошибка при вводе",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1).ToString(cul);
                    __r_frmi.cancelClose = true;
                }
                else if (((Control)__r_txtserial).Text=="")
                {
                    // An empty serial clears var__main_sn. The name is copied only when
                    // var__main_netid is "false".
                    var__main_sn = ((Control)__r_txtserial).Text;
                    if (LCompareEqual(var__main_netid, "false"))
                    {
                        var__main_regname = ((Control)__r_label2).Text;
                    }
                }
                else if ((this.Other.SubString(((Control)__r_txtserial).Text,8,2))!=("61"))
                {
                    // A serial whose substring at 8 with length 2 is not "61" counts as a failed
                    // attempt in var__r_incou. The counter lasts across closes, and an empty
                    // counter reads as 0.
                    var__r_incou = (((var__r_incou == "" ? 0 : double.Parse(var__r_incou, cul)) +1)).ToString(cul);
                    // Attempts 1 to 3 keep the form open with an error box. On the 4th,
                    // __main_ni.Remove is called and the program closes.
                    if ((var__r_incou == "" ? 0 : double.Parse(var__r_incou, cul))<4)
                    {
                        __r_frmi.cancelClose = true;
                        MessageBox.Show("Исправьте.","Ошибка при вводе",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1).ToString(cul);
                    }
                    else
                    {
                        __main_ni.Remove();
                        if ((mainForm)!=null)
                        {
                            mainForm.Close();
                        }
                        else
                        {
                            CloseProgram();
                        }
                    }
                }
                else if (((Control)__r_txt).Text=="")
                {
                    // The serial is accepted here only when __r_txt is empty. If __r_txt has text
                    // and the serial passes the check above, no branch runs and the form closes
                    // without changing anything.
                    if (LCompareEqual(var__main_netid, "true"))
                    {
                        var__main_sn = ((Control)__r_txtserial).Text;
                    }
                    else
                    {
                        // var__main_sn is cleared before the name is stored and set again after
                        // the DoEvents calls, so any handler run by DoEvents sees no serial.
                        var__main_sn = "";
                        System.Windows.Forms.Application.DoEvents();
                        System.Windows.Forms.Application.DoEvents();
                        System.Windows.Forms.Application.DoEvents();
                        var__main_regname = ((Control)__r_label2).Text;
                        var__main_sn = ((Control)__r_txtserial).Text;
                    }
                    // A thank-you box follows in both cases, whatever var__main_netid holds.
                    MessageBox.Show("За регистрацию. Если данные изменялись - рекомендуется перезапустить программу.","Спасибо:",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1).ToString(cul);
                }
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__r_frmi_close");
                return "";
            }
        }
        /// <summary>
        /// Enables __reminder_btnadd only when var__main_coldstarted is not "false", a description
        /// is typed, and either a reminder text is typed or an alarm is active. Once the GPS is
        /// ready, it measures the distance from the last fix to each active point and raises an
        /// alarm for the first one inside its radius.
        /// </summary>
        private string __reminder_timgps_tick()
        {
            string var_i = "";
            string var_newdist = "";

            try
            {
                if (LCompareEqual(var__main_coldstarted, "false") || __reminder_txtdesc.Text=="" || (__reminder_txtremindtext.Text=="" && LCompareEqual(var__reminder_alarmed, "false")))
                {
                    __reminder_lblstatus.Text = "GPS пока не готов или нет описаний";
                    __reminder_btnadd.Enabled = false;
                }
                else
                {
                    __reminder_btnadd.Enabled = true;
                    __reminder_lblstatus.Text = "";
                }
                // Before the GPS is ready, nothing more is done and the timer keeps running.
                if (LCompareEqual(var__main_coldstarted, "false"))
                {
                    return "";
                }
                // The timer is off during the scan because DoEvents inside the loop could
                // otherwise let another tick start a second scan. It is enabled again at the end.
                __reminder_timgps.Enabled = false;
                System.Windows.Forms.Application.DoEvents();
                var_i = ("0");
                double var_last = __reminder_tblreminder.dataTable.DefaultView.Count - 1;
                double var_index = double.Parse(var_i, cul);
                while (var_index<=var_last)
                {
                    int var_row = (int)(var_i == "" ? 0 : double.Parse(var_i, cul));
                    // Without a serial number, only row 0 is checked.
                    if (LCompareEqual(var__main_sn, ""))
                    {
                        if (var_row>0)
                        {
                            break;
                        }
                    }
                    // Column 3 is both the on flag and the last distance. New rows start at "1",
                    // each pass writes the measured distance there, and a 0 typed by the user
                    // stops checks of that row.
                    if ((double)__reminder_tblreminder.GetCell(__reminder_tblreminder.TableStyles[0].GridColumnStyles[3].MappingName, var_row, false)>0)
                    {
                        ((string[])var__reminder_poi1)[0] = (string)__reminder_tblreminder.GetCell("X", var_row, true);
                        ((string[])var__reminder_poi1)[1] = (string)__reminder_tblreminder.GetCell("Y", var_row, true);
                        ((string[])var__reminder_poi2)[0] = var__main_lastgpsx;
                        ((string[])var__reminder_poi2)[1] = var__main_lastgpsy;
                        // The two points go in through var__reminder_poi1 and var__reminder_poi2,
                        // and the distance is read from var__reminder_res[0] afterwards. A null or
                        // empty result counts as 0, and a distance of 0 is skipped.
                        __reminder_distancecourse();
                        var_newdist = ((string[])var__reminder_res)[0];
                        double var_dist = var_newdist == null ? 0 : double.Parse(var_newdist == "" ? "0" : var_newdist, cul);
                        if (var_dist>0)
                        {
                            // A distance not above column 2's radius raises the alarm. Example: a
                            // radius of 1000 and a distance of 850.456 store "850.46" in column 3,
                            // select that row, fill the text boxes from it, show the form, play
                            // ding.wav and end the scan, so later rows wait for the next tick.
                            if (var_dist<=(double)__reminder_tblreminder.GetCell(__reminder_tblreminder.TableStyles[0].GridColumnStyles[2].MappingName, var_row, false))
                            {
                                var__reminder_alarmed = "true";
                                __reminder_tblreminder.SetCell(__reminder_tblreminder.TableStyles[0].GridColumnStyles[3].MappingName, var_row, Math.Round(var_dist, 2).ToString(cul));
                                __reminder_frmreminder.show();
                                __reminder_tblreminder.CurrentCell = new DataGridCell(var_row,__reminder_tblreminder.dataTable.Columns[__reminder_tblreminder.TableStyles[0].GridColumnStyles[3].MappingName].Ordinal);
                                __reminder_txtdesc.Text = (string)__reminder_tblreminder.GetCell(__reminder_tblreminder.TableStyles[0].GridColumnStyles[0].MappingName, var_row, true);
                                __reminder_txtremindtext.Text = (string)__reminder_tblreminder.GetCell(__reminder_tblreminder.TableStyles[0].GridColumnStyles[1].MappingName, var_row, true);
                                __reminder_label1.Text = ("ВНИМАНИЕ! Вы недалеко от заданной точки! Расстояние показано, введите ноль вместо расстояния для остановки предупреждения о данной точке.");
                                this.Other.Sound(Path.Combine(b4pdir, "ding.wav"));
                                break;
                            }
                            // Outside the radius, the distance is still stored and the alarm flag
                            // is cleared, so the flag reflects the last row checked.
                            __reminder_tblreminder.SetCell(__reminder_tblreminder.TableStyles[0].GridColumnStyles[3].MappingName, var_row, Math.Round(var_dist, 2).ToString(cul));
                            var__reminder_alarmed = "false";
                        }
                    }
                    System.Windows.Forms.Application.DoEvents();
                    var_index = var_index + 1;
                    var_i = var_index.ToString(cul);
                }
                __reminder_timgps.Enabled = true;
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__reminder_timgps_tick");
                return "";
            }
        }
        /// <summary>
        /// Switches to continuous GPS: marks item 1, unmarks item 2, stops the power-saving timer
        /// and starts both GPS timers. Errors follow the same swallow-and-reset pattern as
        /// __main_mnuspeed_click.
        /// </summary>
        private string __main_mnugps1_click()
        {
            int err_checker=0;
            try
            {
                if (err__main_mnugps1_click>0 && err__main_mnugps1_click==1)
                {
                    err__main_mnugps1_click = 0;
                }
                else
                {
                    err_checker=1;
                    __main_mnugps1.Checked = true;
                    __main_mnugps2.Checked = false;
                    __main_timeconom.Enabled = false;
                    __main_timergps.Enabled = true;
                    __main_timergetgps.Enabled = true;
                    System.Windows.Forms.Application.DoEvents();
                }
                return "";
            }
            catch (Exception ex)
            {
                if (err_checker>0)
                {
                    lastError = ex;
                    err__main_mnugps1_click = err_checker;
                    localVars = new string[0];
                    return __main_mnugps1_click();
                }
                ShowError(ex,"__main_mnugps1_click");
                return "";
            }
        }
        /// <summary>
        /// Toggles silent mode. Turning it on unchecks city and highway and disables the mode and
        /// overtaking image buttons. Turning it off enables the buttons again but leaves city and
        /// highway unchecked.
        /// </summary>
        private string __main_mnusilent_click()
        {
            try
            {
                __main_mnusilent.Checked = !__main_mnusilent.Checked;
                if (__main_mnusilent.Checked)
                {
                    __main_mnucity.Checked = false;
                    __main_mnuhighway.Checked = false;
                    __main_ibmode.Enabled = false;
                    __main_ibovertaking.Enabled = false;
                }
                else
                {
                    __main_ibmode.Enabled = true;
                    __main_ibovertaking.Enabled = true;
                }
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__main_mnusilent_click");
                return "";
            }
        }
        /// <summary>
        /// Builds the Door wrappers for editing the reminder table named by var__reminder_table.
        /// Each entry is removed from htControls before it is added again, so repeated calls
        /// replace the entries for a new table. Each new object is also registered by name in
        /// CEnhancedObject.htShemotAzamim if it is not there yet.
        /// </summary>
        private string __reminder_setedit(string var__reminder_table)
        {
            string var_evname = "";
            string var_eventname = "";

            try
            {
                htControls.Remove("__reminder_obj");
                __reminder_obj = new Door.Object(true);
                htControls.Add("__reminder_obj", __reminder_obj);
                if (!CEnhancedObject.htShemotAzamim.Contains(__reminder_obj))
                {
                CEnhancedObject.htShemotAzamim.Add(__reminder_obj, "__reminder_obj");
                }
                htControls.Remove("__reminder_o");
                __reminder_o = new Door.Object(false);
                htControls.Add("__reminder_o", __reminder_o);
                if (!CEnhancedObject.htShemotAzamim.Contains(__reminder_o))
                {
                CEnhancedObject.htShemotAzamim.Add(__reminder_o, "__reminder_o");
                }
                var__reminder_tablename = var__reminder_table;
                // __reminder_obj wraps the table control, looked up by the form name "reminder"
                // and the stored table name. Its MouseDown events go to
                // CEnhancedObject.MetapelEruim.
                __reminder_obj.FromControl(CEnhancedObject.GetControlStringOrRef("reminder", var__reminder_tablename));
                htControls.Remove("__reminder_eventmousedown");
                __reminder_eventmousedown = new Door.Event(__reminder_obj.Value, "MouseDown");
                htControls.Add("__reminder_eventmousedown", __reminder_eventmousedown);
                if (!CEnhancedObject.htShemotAzamim.Contains(__reminder_eventmousedown))
                {
                CEnhancedObject.htShemotAzamim.Add(__reminder_eventmousedown, "__reminder_eventmousedown");
                }
                __reminder_eventmousedown.NewEvent += new EventHandler(CEnhancedObject.MetapelEruim);
                __reminder_timer1.Interval = 10;
                // Item 6 of var__reminder_edittable becomes "5" when cPPC is "true" in any letter
                // case, and "1" otherwise.
                if (cPPC.ToLower(cul)=="true")
                {
                    ((string[])var__reminder_edittable)[6] = ("5");
                }
                else
                {
                    ((string[])var__reminder_edittable)[6] = ("1");
                }
                // The panel and the edit box take the table's propColor, with the table found in
                // htControls the same way __main_changetovga finds controls.
                __reminder_pnledit.BackColor = Color.FromArgb(((EnhancedControls.CEnhancedTable)htControls["_" + Dbasic.Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).propColor.ToArgb());
                __reminder_txtedit.BackColor = Color.FromArgb(((EnhancedControls.CEnhancedTable)htControls["_" + Dbasic.Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).propColor.ToArgb());
                // __reminder_o holds the table's Controls collection. The ValueChanged events of
                // its items 0 and 1 are registered as __reminder_eventscrollh and
                // __reminder_eventscrollv and passed to AddEventsForUnknownControls.
                __reminder_o.Value = __reminder_obj.GetProperty("Controls");
                htControls.Remove((var_evname = "__reminder_eventscrollh"));
                htControls.Add((var_evname), new Door.Event(__reminder_o.GetProperty("Item", 0), "ValueChanged"));
                if (!CEnhancedObject.htShemotAzamim.Contains(htControls[var_evname]))
                {
                CEnhancedObject.htShemotAzamim.Add(htControls[var_evname], var_evname);
                }
                CEnhancedObject.AddEventsForUnknownControls(htControls[var_evname], var_evname);
                htControls.Remove((var_eventname = "__reminder_eventscrollv"));
                htControls.Add((var_eventname), new Door.Event(__reminder_o.GetProperty("Item", 1), "ValueChanged"));
                if (!CEnhancedObject.htShemotAzamim.Contains(htControls[var_eventname]))
                {
                CEnhancedObject.htShemotAzamim.Add(htControls[var_eventname], var_eventname);
                }
                CEnhancedObject.AddEventsForUnknownControls(htControls[var_eventname], var_eventname);
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__reminder_setedit");
                return "";
            }
        }
        /// <summary>
        /// Toggles the speed unit. Checked stores the factor "1" with the miles-per-hour label;
        /// unchecked stores "1.852" with the km/h label. The factor is kept as a string in
        /// var__main_miles.
        /// </summary>
        private string __main_mnumiles_click()
        {
            try
            {
                __main_mnumiles.Checked = !__main_mnumiles.Checked;
                if (__main_mnumiles.Checked)
                {
                    var__main_miles = ("1");
                    __main_lblmiles.Text = ("миль/ч");
                }
                else
                {
                    var__main_miles = ("1.852");
                    __main_lblmiles.Text = ("км/ч");
                }
                return "";
            }
            catch (Exception ex)
            {
                ShowError(ex,"__main_mnumiles_click");
                return "";
            }
        }
    }
}
