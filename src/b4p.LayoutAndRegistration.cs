using System;

namespace Dbasic
{
    public partial class b4p
    {
        /// <summary>
        /// Sizes the speed label to fill the screen above the mode buttons, then lays the two image
        /// buttons side by side under it. If a step throws, the catch saves the locals and calls
        /// this method again with err__main_fl_resize set to 1. That second pass shows a diagnostic
        /// line in lblwarn and returns without retrying.
        /// </summary>
        string __main_fl_resize()
        {
            string points = ""; string ratio = ""; string avail = ""; string fontSize = ""; int err = 0;
            try
            {
                // On a retry pass this restores the values saved by the catch, so the diagnostic
                // can be built from them.
                if (err__main_fl_resize > 0) { fontSize = localVars[3]; avail = localVars[2]; ratio = localVars[1]; points = localVars[0]; }
                if (err__main_fl_resize == 1)
                {
                    err__main_fl_resize = 0;
                    // Concatenates the DPI, the usable height, the screen width, the mirror flag,
                    // the label text and the font size, so the user can report them.
                    __main_lblwarn.Text = "Ошибка позиционирования скорости, сообщите автору данные:" + var__main_logicalpixelsy + "_" + (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52).ToString(cul) + "_" + System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width.ToString(cul) + "_" + var__main_mirrored + "_" + __main_lblmirror.Text + "_" + (__main_lblmirror.Font.Size).ToString(cul);
                    __main_lblwarn.Visible = true;
                    return "";
                }
                // From here on, any exception goes through the retry-and-report path rather than
                // the generic ShowError.
                err = 1;
                // Usable height is the screen height minus 52 and minus the height of the mode
                // button. For example, 320 - 52 - 40 gives 228.
                avail = (((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52) - __main_ibmode.Height)).ToString(cul);
                // Converts pixels to points (pixels / DPI * 72). For example, 228 / 96 * 72 gives
                // 171.
                points = (double.Parse(avail, cul) / (var__main_logicalpixelsy == "" ? 0d : double.Parse(var__main_logicalpixelsy, cul)) * 72).ToString(cul);
                ratio = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / double.Parse(points, cul)).ToString(cul);
                // Spreads the height across the characters and widens it by the width ratio. For
                // example, 240 / 171 is about 1.40, so "120" (3 characters) gives 171 / 3 * 1.40,
                // about 80.
                fontSize = ((double.Parse(points, cul) / __main_lblmirror.Text.Length * double.Parse(ratio, cul))).ToString(cul);
                // The font size is capped at the usable height, which is a pixel value compared
                // against a point size.
                if (double.Parse(fontSize, cul) > double.Parse(avail, cul))
                {
                    fontSize = avail;
                }
                // When not mirrored, a single digit is shrunk by 15%, so 80 becomes 68.
                if (LCompareEqual(var__main_mirrored, "false"))
                {
                    if ((__main_lblmirror.Text.Length).ToString(cul) == "1")
                    {
                        fontSize = (double.Parse(fontSize, cul) * 0.85).ToString(cul);
                    }
                }
                __main_lblmirror.Font = new System.Drawing.Font(__main_lblmirror.Font.Name, (float)double.Parse(fontSize, cul), __main_lblmirror.Font.Style);
                // Label height also depends on the current SIP height, so the result changes when
                // the input panel state changes.
                __main_lblmirror.Height = (int)(double.Parse(avail, cul) + __main_hw.SIPHeight - 30);
                __main_lblmirror.Top = 0;
                __main_lblmirror.Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                __main_lblmirror.Left = 0;
                __main_ibmode.Left = 0;
                __main_ibmode.Width = (int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / 2.0);
                // Places the buttons at the bottom of the usable area.
                __main_ibmode.Top = (int)(double.Parse(avail, cul));
                __main_ibovertaking.Left = (int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / 2.0);
                __main_ibovertaking.Width = (int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / 2.0);
                __main_ibovertaking.Top = __main_ibmode.Top;
                return "";
            }
            catch (Exception err_message)
            {
                if (err > 0) { this.lastError = err_message; err__main_fl_resize = err; localVars = new string[] { points, ratio, avail, fontSize }; return this.__main_fl_resize(); }
                this.ShowError(err_message, "__main_fl_resize"); return "";
            }
        }
        /// <summary>
        /// Opens a mail draft for bug reports. If Shell throws, the method is called again and the
        /// retry pass shows the error box instead of the draft.
        /// </summary>
        string __cruisecontrollerabout_btnmail_click()
        {
            int err = 0;
            try
            {
                // The retry flag is cleared here so the next click tries the draft again.
                if (err__cruisecontrollerabout_btnmail_click > 0 && err__cruisecontrollerabout_btnmail_click == 1) { err__cruisecontrollerabout_btnmail_click = 0; } else { err = 1;
                this.Other.Shell("mailto:" + var__main_email + "?subject=from_CruiseController_v." + var__main_client_version_id + "&body=.NET_version=" + __main_hw.NetVersion + "; Bug reports, wishes: describe detailed with your device, operating system info ...", ""); return ""; }
                System.Windows.Forms.MessageBox.Show("of email creation", "Error:", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return "";
            }
            catch (Exception err_message)
            {
                if (err > 0) { this.lastError = err_message; err__cruisecontrollerabout_btnmail_click = err; localVars = new string[] { }; return this.__cruisecontrollerabout_btnmail_click(); }
                this.ShowError(err_message, "__cruisecontrollerabout_btnmail_click"); return "";
            }
        }
        string __main_frmmirror_close()
        {
            try
            {
                this.__main_frmmain.show();
                return "";
            }
            catch (Exception err_message)
            {
                this.ShowError(err_message, "__main_frmmirror_close"); return "";
            }
        }
        /// <summary>
        /// Counts down the message window once per tick. The zero check runs before the decrement,
        /// so with a timeout of 3 the button shows 2, 1 and 0, and the window closes on the
        /// following tick. The value then keeps dropping below zero.
        /// </summary>
        string __main_timmsg_tick()
        {
            try
            {
                if (LCompareEqual(var__main_msgtimeout, "0"))
                {
                    this.__main_timmsg.Enabled = false;
                    {
                        this.__main_frmmsg.close();
                    }
                }
                var__main_msgtimeout = ((var__main_msgtimeout == "" ? 0d : double.Parse(var__main_msgtimeout, cul)) - 1).ToString(cul);
                this.__main_btnmsg.Text = "Закрыть через " + var__main_msgtimeout + " секунд";
                // Lets the button text repaint before the next tick.
                System.Windows.Forms.Application.DoEvents();
                return "";
            }
            catch (Exception err_message)
            {
                this.ShowError(err_message, "__main_timmsg_tick"); return "";
            }
        }
        /// <summary>
        /// On Enter, builds a serial from the typed name, or from label2 when the box is empty. It
        /// copies the serial to the clipboard and shows it.
        /// </summary>
        string __r_txt_keypress(string var__r_key)
        {
            string acc = ""; string serial = ""; string source = ""; string index = ""; string code = "";
            try
            {
                // If the box holds today's date as day, month and year with no separators, Enter
                // pastes the clipboard into the box instead of building a serial.
                if (this.__r_txt.Text == DateTime.Now.Day.ToString(cul) + DateTime.Now.Month.ToString(cul) + DateTime.Now.Year.ToString(cul))
                {
                    if (LCompareEqual(var__r_key, '\r'.ToString(cul)))
                    {
                        this.__r_txt.Text = this.__main_hw.GetClipboardData();
                        return "";
                    }
                }
                if (LCompareEqual(var__r_key, '\r'.ToString(cul)))
                {
                    if (this.__r_txt.Text != "")
                    {
                        source = this.__r_txt.Text;
                    }
                    else
                    {
                        source = this.__r_label2.Text;
                    }
                    // First pass sums the character codes over a 1-based index running up to
                    // Length.
                    acc = "0";
                    {
                        index = "1";
                        {
                            for (double i = double.Parse(index, cul); i <= (double)(source.Length); i = i + 1)
                            {
                                acc = (double.Parse(acc, cul) + this.Other.SubString(source, (int)(double.Parse(index, cul)), 1)[0]).ToString(cul);
                                index = ((i + 1)).ToString(cul);
                            }
                        }
                    }
                    // Every segment takes at most its first 2 characters, so short values make a
                    // shorter serial.
                    serial = this.Other.SubString(acc, 0, 2);
                    // The random parts differ on each run, so the same name never reliably gives
                    // the same serial.
                    serial = serial + this.Other.SubString(this.rnd.Next(22, 250).ToString(cul), 0, 2);
                    // An empty source makes source[0] throw, and ShowError reports it.
                    acc = (source[0] * source.Length).ToString(cul);
                    serial = serial + this.Other.SubString(acc, 0, 2);
                    acc = "0";
                    {
                        index = "1";
                        {
                            for (double i = double.Parse(index, cul); i <= (double)(source.Length); i = i + 1)
                            {
                                // Second pass keeps the running sum modulo 55, so it stays in
                                // 0..54 before the length adjustment below.
                                acc = ((double.Parse(acc, cul) + this.Other.SubString(source, (int)(double.Parse(index, cul)), 1)[0]) % 55).ToString(cul);
                                index = ((i + 1)).ToString(cul);
                            }
                        }
                    }
                    acc = (Math.Abs(double.Parse(acc, cul) - (source.Length * 43))).ToString(cul);
                    serial = serial + this.Other.SubString(acc, 0, 2);
                    // Fixed literal segment.
                    serial = serial + "61";
                    code = ((int)this.Other.SubString(source, 0, 1)[0]).ToString(cul);
                    serial = serial + this.Other.SubString(code, 0, 2);
                    serial = serial + this.Other.SubString(this.rnd.Next(1000, 6250).ToString(cul), 0, 4);
                    // The full decimal code of the first character is appended untruncated, so the
                    // serial length varies with it.
                    acc = ((int)((source[0]).ToString(cul))[0]).ToString(cul);
                    serial = serial + acc;
                    this.__main_hw.SetClipboardData(serial);
                    this.__r_txtserial.Text = serial;
                }
                return "";
            }
            catch (Exception err_message)
            {
                this.ShowError(err_message, "__r_txt_keypress"); return "";
            }
        }
        string __main_mnui_click()
        {
            try
            {
                this.__r_frmi.show();
                return "";
            }
            catch (Exception err_message)
            {
                this.ShowError(err_message, "__main_mnui_click"); return "";
            }
        }
        /// <summary>
        /// Copies the registration name to the clipboard and opens a registration mail draft. The
        /// body quotes the name when netid is "true" and otherwise asks for a name. On a Shell
        /// failure the method retries and shows the error box.
        /// </summary>
        string __r_imagebutton1_click()
        {
            int err = 0;
            try
            {
                if (err__r_imagebutton1_click > 0 && err__r_imagebutton1_click == 1) { err__r_imagebutton1_click = 0; } else { err = 1;
                this.__main_hw.SetClipboardData(var__main_regname);
                // Processes pending messages after the clipboard write, before the mail client is
                // opened.
                System.Windows.Forms.Application.DoEvents();
                if ((var__main_netid.ToLower(cul)) == "true")
                {
                    this.Other.Shell("mailto:" + var__main_email + "?subject=from_CruiseController_v." + var__main_client_version_id + "_registration&body=Желаю зарегистрировать программу для регистрационного имени:'" + var__main_regname + "'. Оплачено DD.MM.YYYY: сумма\\валюта (или просьба предложить другой метод оплаты, кроме Webmoney).", "");
                }
                else
                {
                    this.Other.Shell("mailto:" + var__main_email + "?subject=from_CruiseController_v." + var__main_client_version_id + "_registration&body=Желаю зарегистрировать программу для имени (введите ФИО). Оплачено DD.MM.YYYY через Webmoney: сумма\\валюта (или просьба предложить другой метод оплаты, кроме Webmoney).", "");
                }
                return ""; }
                System.Windows.Forms.MessageBox.Show("создания письма. Какой-нибудь почтовый экаунт существует ?", "Ошибка:", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return "";
            }
            catch (Exception err_message)
            {
                if (err > 0) { this.lastError = err_message; err__r_imagebutton1_click = err; localVars = new string[] { }; return this.__r_imagebutton1_click(); }
                this.ShowError(err_message, "__r_imagebutton1_click"); return "";
            }
        }
        /// <summary>
        /// Hides the editor and writes its text into the current cell's column (by mapping name)
        /// and row. An exception re-enters the method, and that pass shows the "invalid format" box
        /// with the entered text.
        /// </summary>
        string __reminder_btnaccept_click()
        {
            int err = 0;
            try
            {
                if (err__reminder_btnaccept_click > 0 && err__reminder_btnaccept_click == 1) { err__reminder_btnaccept_click = 0; } else { err = 1;
                this.__reminder_pnledit.Visible = false;
                ((Dbasic.EnhancedControls.CEnhancedTable)this.htControls["_" + Dbasic.Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).SetCell(((Dbasic.EnhancedControls.CEnhancedTable)this.htControls["_" + Dbasic.Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).TableStyles[0].GridColumnStyles[((Dbasic.EnhancedControls.CEnhancedTable)this.htControls["_" + Dbasic.Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).CurrentCell.ColumnNumber].MappingName, ((Dbasic.EnhancedControls.CEnhancedTable)this.htControls["_" + Dbasic.Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).CurrentCell.RowNumber, this.__reminder_txtedit.Text);
                return ""; }
                System.Windows.Forms.MessageBox.Show("Исправьте: " + this.__reminder_txtedit.Text, "Неверный формат ввода:", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return "";
            }
            catch (Exception err_message)
            {
                if (err > 0) { this.lastError = err_message; err__reminder_btnaccept_click = err; localVars = new string[] { }; return this.__reminder_btnaccept_click(); }
                this.ShowError(err_message, "__reminder_btnaccept_click"); return "";
            }
        }
        /// <summary>
        /// Measures the table by hit-testing at x = 5. Slot 3 gets the header height and slot 2
        /// gets one row height.
        /// </summary>
        string __reminder_calcrowsize()
        {
            string firstRow = ""; string offset = ""; string currentRow = ""; string added = ""; string rowStart = "";
            try
            {
                offset = "1";
                added = "false";
                // With a single row, the end of the second row cannot be found, so a temporary row
                // is added and removed at the end.
                if (((Dbasic.EnhancedControls.CEnhancedTable)this.htControls["_" + Dbasic.Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).dataTable.DefaultView.Count.ToString(cul) == "1")
                {
                    added = "true";
                    ((Dbasic.EnhancedControls.CEnhancedTable)this.htControls["_" + Dbasic.Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).AddRow();
                }
                this.__reminder_obj.FromControl(this.CEnhancedObject.GetControlStringOrRef("reminder", var__reminder_tablename));
                // Moves down from y = 1 to the first Cell hit. If none occurs before 50, the scan
                // stops at 50.
                for (; double.Parse(offset, cul) < 50; offset = (double.Parse(offset, cul) + 1).ToString(cul))
                {
                    this.__reminder_o.Value = this.__reminder_obj.RunMethod("HitTest", "5", "System.Int32", offset, "System.Int32");
                    if (this.Other.GetStringFromObject(this.__reminder_o.GetProperty("Type")) == "Cell")
                    {
                        break;
                    }
                }
                ((string[])var__reminder_edittable)[3] = (double.Parse(offset, cul) - 1).ToString(cul);
                firstRow = this.Other.GetStringFromObject(this.__reminder_o.GetProperty("Row"));
                currentRow = firstRow;
                // Records where row first+1 starts, then stops at None or row first+2. The scan is
                // capped at y = 100, which also caps the measured height.
                for (; double.Parse(offset, cul) < 100; offset = (double.Parse(offset, cul) + 1).ToString(cul))
                {
                    this.__reminder_o.Value = this.__reminder_obj.RunMethod("HitTest", "5", "System.Int32", offset, "System.Int32");
                    if (CompareEqual(currentRow, firstRow))
                    {
                        if (RCompareEqual(this.Other.GetStringFromObject(this.__reminder_o.GetProperty("Row")), ((firstRow == "" ? 0d : double.Parse(firstRow, cul)) + 1).ToString(cul)))
                        {
                            currentRow = ((firstRow == "" ? 0d : double.Parse(firstRow, cul)) + 1).ToString(cul);
                            rowStart = offset;
                        }
                    }
                    if (CompareEqual(currentRow, ((firstRow == "" ? 0d : double.Parse(firstRow, cul)) + 1).ToString(cul)))
                    {
                        if ((this.Other.GetStringFromObject(this.__reminder_o.GetProperty("Type"))) == "None" || RCompareEqual(this.Other.GetStringFromObject(this.__reminder_o.GetProperty("Row")), ((firstRow == "" ? 0d : double.Parse(firstRow, cul)) + 2).ToString(cul)))
                        {
                            break;
                        }
                    }
                }
                // Removes the temporary row at view index 1 and commits, so it does not stay as a
                // pending change.
                if (added.ToLower(cul) == "true")
                {
                    ((Dbasic.EnhancedControls.CEnhancedTable)this.htControls["_" + Dbasic.Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).dataTable.DefaultView.Delete(1);
                    ((Dbasic.EnhancedControls.CEnhancedTable)this.htControls["_" + Dbasic.Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).dataTable.AcceptChanges();
                }
                ((string[])var__reminder_edittable)[2] = (double.Parse(offset, cul) - (rowStart == "" ? 0d : double.Parse(rowStart, cul))).ToString(cul);
                return "";
            }
            catch (Exception err_message)
            {
                this.ShowError(err_message, "__reminder_calcrowsize"); return "";
            }
        }
    }
}
