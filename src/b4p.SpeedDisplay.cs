/*
 * Drives a speed display built from GPS fixes, the map links and in-place cell editor of a
 * reminder table, a GPS mode menu, and the full-screen mirror form, all through fields of the
 * partial class b4p that hold numbers as strings parsed and formatted with the culture in cul. The
 * timer tick positions an edit panel over a table cell, using __reminder_calccolumnposition to
 * find the column edge by repeated hit tests; both methods read and write the shared string array
 * var__reminder_edittable. __main_displaygps turns each speed reading into label text and into
 * sounds, and keeps the state of those sounds in var__main_alerted, var__main_s0 and var__main_s1
 * between calls. __main_frmmirror_show rebuilds the mirror form's helper objects each time the
 * form is shown and sets the speed multiplier var__main_corr. Every method catches its own
 * exceptions, reports them through ShowError with its name, and returns an empty string.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ControlsExDevice;
using Dbasic.EnhancedControls;

namespace Dbasic
{
  public partial class b4p
  {
    /// <summary>
    /// Opens a map in the shell for combo index "1" at the selected reminder row, or for "2" at the
    /// last GPS fix; any other index does nothing. Coordinates are rounded to six decimals and
    /// formatted with cul, so the separator in the query string follows that culture.
    /// </summary>
    private string __reminder_cboshowpoi_selectionchanged(string var__reminder_index, string var__reminder_value)
    {
      string var__reminder_url = "";
      string var__reminder_xdoub = "";
      string var__reminder_ydoub = "";
      string __ret__;

      try
      {
        // For this index the query puts Y before X, while index "2" puts X before Y.
        if (LCompareEqual(var__reminder_index, "1"))
        {
          // The cell value is cast straight to double, so a null or non-double cell throws and
          // ends in the catch block without opening anything.
          var__reminder_xdoub = Math.Round((double) __reminder_tblreminder.GetCell("X", __reminder_tblreminder.CurrentCell.RowNumber, false), 6).ToString(cul);
          var__reminder_ydoub = Math.Round((double) __reminder_tblreminder.GetCell("Y", __reminder_tblreminder.CurrentCell.RowNumber, false), 6).ToString(cul);
          var__reminder_url = "http://maps.yandex.ru/?ll=" + var__reminder_ydoub + "," + var__reminder_xdoub;
          Other.Shell(var__reminder_url, "");
        }

        if (LCompareEqual(var__reminder_index, "2"))
        {
          // An empty last-fix string counts as 0, so with no fix yet the map opens at 0,0.
          var__reminder_xdoub = Math.Round((var__main_lastgpsx == "" ? 0 : double.Parse(var__main_lastgpsx, cul)), 6).ToString(cul);
          var__reminder_ydoub = Math.Round((var__main_lastgpsy == "" ? 0 : double.Parse(var__main_lastgpsy, cul)), 6).ToString(cul);
          var__reminder_url = "http://maps.google.com/?om=1&ie=UTF8&ll=" + var__reminder_xdoub + "," + var__reminder_ydoub + "&z=18";
          Other.Shell(var__reminder_url, "");
        }

        __ret__ = "";
      }
      catch(System.Exception __e__)
      {
        ShowError(__e__, "__reminder_cboshowpoi_selectionchanged");
        __ret__ = "";
      }
      return __ret__;
    }

    /// <summary>
    /// Shows the edit panel over the cell named by var__reminder_edittable: [0] is the column name
    /// and [1] the row number. [2] serves as a row step and modulus, [4] and [5] are the x and y
    /// hit-test point, [3] is subtracted from [5] here, and [6] is compared with the offset found
    /// here.
    /// </summary>
    private string __reminder_timer1_tick()
    {
        string var__reminder_tmpkoef = "";
        string __ret__;

        try
        {
          // The timer is switched off first, so each enabling gives one tick; after an exception
          // it stays off.
          __reminder_timer1.Enabled = false;//Turn off timer
          // A "0" in [2] triggers __reminder_calcrowsize before [2] is used as the modulus below.
          if (LCompareEqual(((string[]) var__reminder_edittable)[2] == null ? "" : ((string[]) var__reminder_edittable)[2], "0")) 
          {
            __reminder_calcrowsize();
          }
          // The column's ordinal goes to __reminder_calccolumnposition as a string, and the string
          // it returns is parsed back. An empty result from a failed call makes this parse throw.
          __reminder_pnledit.Left = (int)double.Parse(__reminder_calccolumnposition(((Dbasic.EnhancedControls.CEnhancedTable) htControls["_" + Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).dataTable.Columns[((string[]) var__reminder_edittable)[0] == null ? "" : ((string[]) var__reminder_edittable)[0]].Ordinal.ToString(cul)), cul);//Left position
          // Offset of the point inside its row: ([5] - [3]) % [2]. Example: [5]=57, [3]=20, [2]=16
          // gives 37 % 16 = 5.
          var__reminder_tmpkoef = (((((string[]) var__reminder_edittable)[5] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[5] == "" ? "0" : ((string[]) var__reminder_edittable)[5], cul)) - (((string[]) var__reminder_edittable)[3] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[3] == "" ? "0" : ((string[]) var__reminder_edittable)[3], cul))) % (((string[]) var__reminder_edittable)[2] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[2] == "" ? "0" : ((string[]) var__reminder_edittable)[2], cul))).ToString(cul);
          // When that offset is below [6], [5] moves up one row step: 57 becomes 41 in the
          // example.
          if ((var__reminder_tmpkoef == "" ? 0 : double.Parse(var__reminder_tmpkoef, cul)) < (((string[]) var__reminder_edittable)[6] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[6] == "" ? "0" : ((string[]) var__reminder_edittable)[6], cul)))
          {
            ((string[]) var__reminder_edittable)[5] = ((((string[]) var__reminder_edittable)[5] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[5] == "" ? "0" : ((string[]) var__reminder_edittable)[5], cul)) - (((string[]) var__reminder_edittable)[2] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[2] == "" ? "0" : ((string[]) var__reminder_edittable)[2], cul))).ToString(cul);
          }
          // Top snaps to the row start: [5] + table Top - offset, so 41 + Top - 5 = Top + 36. The
          // offset is not recomputed after [5] changes.
          __reminder_pnledit.Top = (int)((((string[]) var__reminder_edittable)[5] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[5] == "" ? "0" : ((string[]) var__reminder_edittable)[5], cul)) + ((Dbasic.EnhancedControls.CEnhancedTable) htControls["_" + Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).Top - (var__reminder_tmpkoef == "" ? 0 : double.Parse(var__reminder_tmpkoef, cul)));
          // The panel is 20 wider than the column style. With a column 80 wide, the panel is 100,
          // the text box 73, and the accept button starts at 75.
          __reminder_pnledit.Width = ((Dbasic.EnhancedControls.CEnhancedTable) htControls["_" + Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).TableStyles[0].GridColumnStyles[((string[]) var__reminder_edittable)[0] == null ? "" : ((string[]) var__reminder_edittable)[0]].Width + 20;
          __reminder_txtedit.Width = __reminder_pnledit.Width - 27;
          __reminder_btnaccept.Left = __reminder_pnledit.Width - 25;
          __reminder_pnledit.Visible = true;//Turn On Panel
          // Reads the cell at row [1] and casts it to string, so a non-string cell throws.
          __reminder_txtedit.Text = (string) ((Dbasic.EnhancedControls.CEnhancedTable) htControls["_" + Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).GetCell(((string[]) var__reminder_edittable)[0] ?? "", (int)(((string[]) var__reminder_edittable)[1] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[1] == "" ? "0" : ((string[]) var__reminder_edittable)[1], cul)), true);//Get text
          // Selects the whole text, so typing replaces the old value.
          __reminder_txtedit.SelectionLength = __reminder_txtedit.Text.Length;//Text Length
          __reminder_txtedit.Focus();
          __ret__ = "";
        }
        catch(System.Exception __e__)
        {
          ShowError(__e__, "__reminder_timer1_tick");
          __ret__ = "";
        }
        return __ret__;
    }

    /// <summary>
    /// Switches to the second GPS menu mode: both GPS timers stop before pending messages are
    /// pumped and the GPS is closed, so no timer tick fires meanwhile, and then __main_timeconom
    /// takes over.
    /// </summary>
    private string __main_mnugps2_click()
    {
      string __ret__;

      try
      {
        __main_mnugps2.Checked = true;
        __main_mnugps1.Checked = false;
        __main_timergps.Enabled = false;
        __main_timergetgps.Enabled = false;
        Application.DoEvents();
        __main_gps.Close();
        __main_timeconom.Enabled = true;
        __ret__ = "";
      }
      catch(System.Exception __e__)
      {
        ShowError(__e__, "__main_mnugps2_click");
        __ret__ = "";
      }
      return __ret__;
    }

    /// <summary>
    /// Called for each GPS reading. Speed is __main_gps.Speed * var__main_miles * var__main_corr;
    /// an empty string in either factor counts as 0 and zeroes the shown speed.
    /// </summary>
    private string __main_displaygps()
    {
      string var__main_kk = "";
      string __ret__;

      try
      {
        // Example: Speed 20, miles 1.852, corr 1 gives 37.04, shown as "37.0".
        __main_lblspeed.Text = Math.Round(__main_gps.Speed * (var__main_miles == "" ? 0 : double.Parse(var__main_miles, cul)) * (var__main_corr == "" ? 0 : double.Parse(var__main_corr, cul)), 1).ToString(cul);
        if (__main_mnuspeed.Checked)
        {
          // The mirror label shows the same value rounded to a whole number, and the form is
          // relaid out for the new text.
          __main_lblmirror.Text = Math.Round(__main_gps.Speed * (var__main_miles == "" ? 0 : double.Parse(var__main_miles, cul)) * (var__main_corr == "" ? 0 : double.Parse(var__main_corr, cul)), 0).ToString(cul);
          __main_fl_resize();
        }
        // The trace point is saved before the silent check, so tracing goes on while alerts are
        // off.
        __gpsexport_savetracepoint();
        // When silent, the method returns before var__main_s0, var__main_s1 or var__main_alerted
        // change.
        if (__main_mnusilent.Checked)
        {
          return "";
        }

        // The moving threshold of 10 uses Speed * miles without var__main_corr.
        if (__main_gps.Speed * (var__main_miles == "" ? 0 : double.Parse(var__main_miles, cul)) >= 10)
        {
          var__main_moving = "true";//Установка флага движения
          var__main_s1 = var__main_s0; //Последняя сечас скорость переходит в позапрошлую сейчас 
          var__main_s0 = (__main_gps.Speed * (var__main_miles == "" ? 0 : double.Parse(var__main_miles, cul)) * (var__main_corr == "" ? 0 : double.Parse(var__main_corr, cul))).ToString(cul);

          // For a var__main_sn of at least 18 characters, its characters at 16 and 17 are compared
          // with the first two digits of the decimal code of var__main_regname's first character.
          // An empty var__main_regname throws here.
          if (var__main_sn.Length >= 18)
          {
            var__main_kk = ((int) var__main_regname[0]).ToString(cul);
            if (Other.SubString(var__main_sn, 16, 2) != Other.SubString(var__main_kk, 0, 2))
            {
              // rnd.Next(2, 7) excludes 7, so var__main_corr becomes 0.2 to 0.6 on a mismatch.
              var__main_corr = (rnd.Next(2, 7) / 10d).ToString(cul);
              // Prepends "6" and drops the last character, so var__main_regname keeps its length.
              var__main_regname = "6" + Other.SubString(var__main_regname, 0, (int)(var__main_regname.Length - 1));
            }
            else
            {
              var__main_corr = "1";
            }
          }
          else
            if (var__main_sn.Length > 0)
            {
              var__main_regname = "7" + Other.SubString(var__main_regname, 0, (int)(var__main_regname.Length - 1));
              var__main_sn = "7" + Other.SubString(var__main_sn, 0, (int)(var__main_sn.Length - 1));
            }

          // Limit from __main_cbop4's selected item; a SelectedIndex of -1 throws and ends this
          // call in the catch. At or above it, the no-overtaking panel may switch and stop.wav
          // plays once. With long alarm on, var__main_alerted goes back to "0", so the sound
          // repeats on every reading.
          if ((var__main_s0 == "" ? 0 : double.Parse(var__main_s0, cul)) >= double.Parse(__main_cbop4.Items[__main_cbop4.SelectedIndex].ToString(), cul))
          {
            // The no-overtaking button is clicked only while its caption is "Обгон\r\nразрешен",
            // so the panel switches to forbidden.
            if (__main_mnudontovertake.Checked && __main_btnnoovertaking.Text == "Обгон\r\nразрешен")
            {
              __main_btnnoovertaking_click();
            }
            if (!(LCompareEqual(var__main_alerted, "1")))
            {
              if (__main_mnuhighway.Checked)
              {
                Other.Sound(System.IO.Path.Combine(b4pdir, "stop.wav"));
                if (__main_mnulongalarm.Checked)
                {
                  var__main_alerted = "0";
                }
                else
                {
                  var__main_alerted = "1";
                }
              }
            }
          }
          else
            if (LCompareEqual(var__main_alerted, "1"))
            {
              var__main_alerted = "0";
            }

          // True when the last two readings lie on opposite sides of the __main_cbop3 limit or
          // touch it, in either direction. With a limit of 90: 88 then 92 is true, 92 then 88 is
          // true, 95 then 96 is false.
          if ((var__main_s0 == "" ? 0 : double.Parse(var__main_s0, cul)) >= double.Parse(__main_cbop3.Items[__main_cbop3.SelectedIndex].ToString(), cul) && (var__main_s1 == "" ? 0 : double.Parse(var__main_s1, cul)) <= double.Parse(__main_cbop3.Items[__main_cbop3.SelectedIndex].ToString(), cul) || (var__main_s0 == "" ? 0 : double.Parse(var__main_s0, cul)) <= double.Parse(__main_cbop3.Items[__main_cbop3.SelectedIndex].ToString(), cul) && (var__main_s1 == "" ? 0 : double.Parse(var__main_s1, cul)) >= double.Parse(__main_cbop3.Items[__main_cbop3.SelectedIndex].ToString(), cul))
          {
            if (!(LCompareEqual(var__main_alerted, "2")))
            {
              // With "only max" checked, no go.wav plays and var__main_alerted stays as it was.
              if (!__main_mnuonlymax.Checked)
              {
                if (__main_mnuhighway.Checked)
                {
                  Other.Sound(System.IO.Path.Combine(b4pdir, "go.wav"));
                  var__main_alerted = "2";
                }
              }
            }
          }

          // Only an upward crossing of __main_cbop2 counts here: the previous reading is at or
          // below the limit and the current one is at or above it.
          if ((var__main_s0 == "" ? 0 : double.Parse(var__main_s0, cul)) >= double.Parse(__main_cbop2.Items[__main_cbop2.SelectedIndex].ToString(), cul))
          {
            if ((var__main_s1 == "" ? 0 : double.Parse(var__main_s1, cul)) <= double.Parse(__main_cbop2.Items[__main_cbop2.SelectedIndex].ToString(), cul))
            {
              if (__main_mnudontovertake.Checked && __main_btnnoovertaking.Text == "Обгон\r\nразрешен")
              {
                __main_btnnoovertaking_click();
              }
              if (!(LCompareEqual(var__main_alerted, "3")))
              {
                if (__main_mnucity.Checked)
                {
                  Other.Sound(System.IO.Path.Combine(b4pdir, "stop.wav"));
                  var__main_alerted = "3";
                }
              }
            }
          }

          // Both readings at or above the __main_cbop2 limit and below the __main_cbop3 limit
          // repeat stop.wav on every reading in city mode with long alarm, without touching
          // var__main_alerted.
          if ((var__main_s0 == "" ? 0 : double.Parse(var__main_s0, cul)) >= double.Parse(__main_cbop2.Items[__main_cbop2.SelectedIndex].ToString(), cul) && (var__main_s1 == "" ? 0 : double.Parse(var__main_s1, cul)) >= double.Parse(__main_cbop2.Items[__main_cbop2.SelectedIndex].ToString(), cul) && (var__main_s0 == "" ? 0 : double.Parse(var__main_s0, cul)) < double.Parse(__main_cbop3.Items[__main_cbop3.SelectedIndex].ToString(), cul) && (var__main_s1 == "" ? 0 : double.Parse(var__main_s1, cul)) < double.Parse(__main_cbop3.Items[__main_cbop3.SelectedIndex].ToString(), cul))
          {
            if (__main_mnulongalarm.Checked)
            {
              if (__main_mnucity.Checked)
              {
                Other.Sound(System.IO.Path.Combine(b4pdir, "stop.wav"));
              }
            }
          }

          // A crossing of __main_cbop1 in either direction, as in the __main_cbop3 test.
          if ((var__main_s0 == "" ? 0 : double.Parse(var__main_s0, cul)) >= double.Parse(__main_cbop1.Items[__main_cbop1.SelectedIndex].ToString(), cul) && (var__main_s1 == "" ? 0 : double.Parse(var__main_s1, cul)) <= double.Parse(__main_cbop1.Items[__main_cbop1.SelectedIndex].ToString(), cul) || (var__main_s0 == "" ? 0 : double.Parse(var__main_s0, cul)) <= double.Parse(__main_cbop1.Items[__main_cbop1.SelectedIndex].ToString(), cul) && (var__main_s1 == "" ? 0 : double.Parse(var__main_s1, cul)) >= double.Parse(__main_cbop1.Items[__main_cbop1.SelectedIndex].ToString(), cul))
          {
            if (!(LCompareEqual(var__main_alerted, "4")))
            {
              // Unlike the __main_cbop3 block, the state is set even when no sound plays.
              var__main_alerted = "4";
              if (!__main_mnuonlymax.Checked)
              {
                if (__main_mnucity.Checked)
                {
                  Other.Sound(System.IO.Path.Combine(b4pdir, "go.wav"));
                }
              }
            }
          }

        }
        else
        {
          // Slowing below the moving threshold clears the alert state, so the next trip alerts
          // again.
          var__main_moving = "false";
          var__main_alerted = "0";
        }
        __ret__ = "";
      }
      catch(System.Exception __e__)
      {
        ShowError(__e__, "__main_displaygps");
        __ret__ = "";
      }

      return __ret__;
    }

    /// <summary>
    /// Returns, as a string, the x position relative to the form of the left edge of column
    /// var__reminder_colnumber. It finds that edge by calling HitTest through __reminder_obj at x =
    /// var__reminder_curcol and y = [5], first in steps of 20 to the left, then in steps of 2 to
    /// the right.
    /// </summary>
    private string __reminder_calccolumnposition(string var__reminder_colnumber)
    {
        string var__reminder_curcol = "";
        string __ret__;

        try
        {
          var__reminder_curcol = ((string[]) var__reminder_edittable)[4] ?? "";
          __reminder_o.Value = __reminder_obj.RunMethod("HitTest", var__reminder_curcol, "System.Int32", ((string[]) var__reminder_edittable)[5] == null ? "" : ((string[]) var__reminder_edittable)[5], "System.Int32");
          // A hit of type "None" at the starting point moves the y value [5] up one row step [2].
          if (Other.GetStringFromObject(__reminder_o.GetProperty("Type")) == "None")
          {
            ((string[]) var__reminder_edittable)[5] = ((((string[]) var__reminder_edittable)[5] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[5] == "" ? "0" : ((string[]) var__reminder_edittable)[5], cul)) - (((string[]) var__reminder_edittable)[2] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[2] == "" ? "0" : ((string[]) var__reminder_edittable)[2], cul))).ToString(cul);
          }

          // Steps left by 20 until the hit column lies before the target, or x reaches 1 or less
          // at the table's left end.
          while ((var__reminder_curcol == "" ? 0 : double.Parse(var__reminder_curcol, cul)) > 1)
          {
            __reminder_o.Value = __reminder_obj.RunMethod("HitTest", var__reminder_curcol, "System.Int32", ((string[]) var__reminder_edittable)[5] == null ? "" : ((string[]) var__reminder_edittable)[5], "System.Int32");
            if (Other.GetDoubleFromObject(__reminder_o.GetProperty("Column")) < (var__reminder_colnumber == "" ? 0 : double.Parse(var__reminder_colnumber, cul)))
            {
              break;
            }
            var__reminder_curcol = ((var__reminder_curcol == "" ? 0 : double.Parse(var__reminder_curcol, cul)) - 20).ToString(cul);
          }
          // Example: start x=150 with the column edge at 97. The left walk tests 150, 130, 110 and
          // stops at 90; then x=92, 94 and 96 miss and 98 hits, so 98 is used.
          var__reminder_curcol = ((var__reminder_curcol == "" ? 0 : double.Parse(var__reminder_curcol, cul)) + 2).ToString(cul);

          // Bounded by the start x [4], so the walk ends even if the target column is never hit.
          while ((var__reminder_curcol == "" ? 0 : double.Parse(var__reminder_curcol, cul)) < (((string[]) var__reminder_edittable)[4] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[4] == "" ? "0" : ((string[]) var__reminder_edittable)[4], cul)))
          {
            __reminder_o.Value = __reminder_obj.RunMethod("HitTest", var__reminder_curcol, "System.Int32", ((string[]) var__reminder_edittable)[5] == null ? "" : ((string[]) var__reminder_edittable)[5], "System.Int32");
            if (Other.GetDoubleFromObject(__reminder_o.GetProperty("Column")) >= (var__reminder_colnumber == "" ? 0 : double.Parse(var__reminder_colnumber, cul)))
            {
              break;
            }
            var__reminder_curcol = ((var__reminder_curcol == "" ? 0 : double.Parse(var__reminder_curcol, cul)) + 2).ToString(cul);
          }

          // Uses the row from the last hit test; a row past [1] moves [5] up by one step [2].
          if (Other.GetDoubleFromObject(__reminder_o.GetProperty("Row")) > (((string[]) var__reminder_edittable)[1] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[1] == "" ? "0" : ((string[]) var__reminder_edittable)[1], cul)))
          {
            ((string[]) var__reminder_edittable)[5] = ((((string[]) var__reminder_edittable)[5] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[5] == "" ? "0" : ((string[]) var__reminder_edittable)[5], cul)) - (((string[]) var__reminder_edittable)[2] == null ? 0 : double.Parse(((string[]) var__reminder_edittable)[2] == "" ? "0" : ((string[]) var__reminder_edittable)[2], cul))).ToString(cul);
          }
          // Pocket PC builds shift the edge 3 to the left.
          if (cPPC.ToLower(cul) == "true")
          {
            var__reminder_curcol = ((var__reminder_curcol == "" ? 0 : double.Parse(var__reminder_curcol, cul)) - 3).ToString(cul);
          }

          __ret__ = ((var__reminder_curcol == "" ? 0 : double.Parse(var__reminder_curcol, cul)) + ((Dbasic.EnhancedControls.CEnhancedTable) htControls["_" + Other.FixRuntimeControlName(var__reminder_tablename, "reminder").ToLower(cul)]).Left).ToString(cul);
        }
        catch(System.Exception __e__)
        {
          ShowError(__e__, "__reminder_calccolumnposition");
          __ret__ = "";
        }
        return __ret__;
    }

    /// <summary>
    /// Sets var__main_mode from the two menu checks before __main_ibmode_click runs: -1 when both
    /// are checked, 0 for city only, 1 for highway only, and unchanged when neither is checked.
    /// </summary>
    private string __main_frmmirror_show()
    {
      string var__main_s = "";
      string var__main_i = "";
      string var__main_n = "";
      string __ret__;
      double var__main__end_10;
      double var__main__step_10;
      double var__main__ctr_10;

      try
      {
        if (__main_mnucity.Checked)
        {
          if (__main_mnuhighway.Checked)
          {
            var__main_mode = (-1).ToString(cul);
          }

        }

        if (__main_mnucity.Checked)
        {
          if (!__main_mnuhighway.Checked)
          {
            var__main_mode = "0";
          }

        }

        if (!__main_mnucity.Checked)
        {
          if (__main_mnuhighway.Checked)
          {
            var__main_mode = "1";
          }

        }

        __main_ibmode_click();
        // Hashtable.Add throws on a duplicate key and this form can be shown repeatedly, so the
        // old entry is removed before the new object is added. The old objects also leave the
        // name table, so their events run no sub, and the old form helper lets go of the form.
        htControls.Remove("__main_colordialog");
        if (__main_colordialog != null) CEnhancedObject.htShemotAzamim.Remove(__main_colordialog);
        __main_colordialog = new ControlsExDevice.ColorDialog();
        htControls.Add("__main_colordialog", __main_colordialog);
        if (!CEnhancedObject.htShemotAzamim.Contains(__main_colordialog))
        {
          CEnhancedObject.htShemotAzamim.Add(__main_colordialog, "__main_colordialog");
        }
        // var__main_lastcolor holds an ARGB integer; an empty string gives 0, which is fully
        // transparent black.
        __main_lblmirror.ForeColor = Color.FromArgb((int)(var__main_lastcolor == "" ? 0 : double.Parse(var__main_lastcolor, cul)));

        htControls.Remove("__main_fl");
        // Of the three old objects, only the form helper is disposed.
        if (__main_fl != null) { CEnhancedObject.htShemotAzamim.Remove(__main_fl); __main_fl.Dispose(); }
        __main_fl = new FormLib.FormLib((System.Windows.Forms.Form) CEnhancedObject.GetControlStringOrRef("main", "frmMirror"), this);
        htControls.Add("__main_fl", __main_fl);
        if (!CEnhancedObject.htShemotAzamim.Contains(__main_fl))
        {
          CEnhancedObject.htShemotAzamim.Add(__main_fl, "__main_fl");
        }
        // Resize and Click go to the shared handler CEnhancedObject.MetapelEruim; each object's
        // htShemotAzamim entry, added just above, maps it to its name.
        __main_fl.Resize += new System.EventHandler(CEnhancedObject.MetapelEruim);

        htControls.Remove("__main_cm");
        if (__main_cm != null) CEnhancedObject.htShemotAzamim.Remove(__main_cm);
        __main_cm = new FormLib.ContextMenu();
        htControls.Add("__main_cm", __main_cm);
        if (!CEnhancedObject.htShemotAzamim.Contains(__main_cm))
        {
          CEnhancedObject.htShemotAzamim.Add(__main_cm, "__main_cm");
        }
        __main_cm.Click += new System.EventHandler(CEnhancedObject.MetapelEruim);
        // The order of AddItem calls fixes each item's position in the menu.
        __main_cm.AddItem("Отзеркалить текст");
        __main_cm.AddItem("Цвет текста");
        __main_cm.AddItem("-");
        __main_cm.AddItem("Закрыть");
        __main_fl.AddContextMenu(CEnhancedObject.GetControlStringOrRef("main","frmMirror"),__main_cm.Value);

        // Goes full screen before the label is laid out, so the label width can use the whole
        // primary screen.
        __main_fl.FullScreen(true);
        __main_fl.TextAlignment(CEnhancedObject.GetControlStringOrRef("main","lblMirror"), (int) __main_fl.alCenter);
        // var__main_mirrored picks the CruiseController1 font; otherwise Arial is used.
        if (LCompareEqual(var__main_mirrored, "true"))
        {
          __main_fl.ChangeFont(CEnhancedObject.GetControlStringOrRef("main","lblMirror"), "CruiseController1");
        }
        else
        {
          __main_fl.ChangeFont(CEnhancedObject.GetControlStringOrRef("main","lblMirror"), "Arial");
        }
        __main_lblmirror.Top = 0;
        __main_lblmirror.Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
        __main_lblmirror.Left = 0;
        __main_lblwarn.Text = "Длинный тап - для вызова меню.\r\n";
        __main_lblwarn.Text = __main_lblwarn.Text + "\r\nРасположите КПК под стеклом авто.\r\n";
        // The extra warning line is shown only when var__main_sn is empty.
        if (LCompareEqual(var__main_sn, ""))
        {
          __main_lblwarn.Text = __main_lblwarn.Text + "\r\nВ незарегистрированной версии - ТОЛЬКО ЗЕРКАЛЬНАЯ скорость эмулируется.";
        }
        __main_lblwarn.Visible = true;
        __main_fl_resize();

        // __main_timer1 starts only after the form and label are laid out.
        __main_timer1.Enabled = true;

        // A non-empty var__main_sn is checked against a sum over var__main_regname: for n from 1
        // to its length, s = (s + the character code taken at n) % 55, then s = |s - length * 43|,
        // and the first two characters of s must match var__main_sn's characters at 6 and 7.
        if (!LCompareEqual(var__main_sn, ""))
        {
          var__main_s = "0";
          var__main_n = "1";
          var__main__end_10 = var__main_regname.Length;
          var__main__step_10 = 1;
          for (var__main__ctr_10 = (double.Parse(var__main_n, cul)); (((var__main__step_10) > 0) && (var__main__ctr_10 <= var__main__end_10)) || (((var__main__step_10) < 0) && (var__main__ctr_10 >= var__main__end_10)); var__main__ctr_10 = (var__main__ctr_10 + var__main__step_10))
          {
            var__main_s = (((var__main_s == "" ? 0 : double.Parse(var__main_s, cul)) + Other.SubString(var__main_regname, ((int)(var__main_n == "" ? 0 : double.Parse(var__main_n, cul))), 1)[0]) % 55).ToString(cul);
            var__main_n = ((var__main_n == "" ? 0 : double.Parse(var__main_n, cul)) + 1).ToString(cul);
          }
          // Example for the last step: s=30 and a length of 5 give |30 - 215| = 185, so "18" is
          // compared.
          var__main_s = Math.Abs((var__main_s == "" ? 0 : double.Parse(var__main_s, cul)) - var__main_regname.Length * 43).ToString(cul);
          var__main_i = Other.SubString(var__main_s, 0, 2);
          if (!(RCompareEqual(Other.SubString(var__main_sn, 6, 2) ,var__main_i)))
          {
            // On a mismatch, var__main_corr becomes 0.2 to 0.6 as in __main_displaygps, and
            // var__main_regname is shifted with "3".
            var__main_corr = (rnd.Next(2, 7) / 10d).ToString(cul);
            var__main_regname = "3" + Other.SubString(var__main_regname, 0, (int)(var__main_regname.Length - 1));
          }
          else
          {
            var__main_corr = "1";
          }
        }
        __ret__ = "";
      }
      catch(System.Exception __e__)
      {
        ShowError(__e__, "__main_frmmirror_show");
        __ret__ = "";
      }
      return __ret__;
    }

    /// <summary>
    /// Handles the export form's close by returning an empty string; no other work is done.
    /// </summary>
    private string __gpsexport_frmexport_close()
    {
      string __ret__;

      try
      {
        __ret__ = "";
      }
      catch(System.Exception __e__)
      {
        ShowError(__e__, "__gpsexport_frmexport_close");
        __ret__ = "";
      }
      return __ret__;
    }
  }
}
