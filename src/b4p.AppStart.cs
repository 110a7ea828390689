/*
 * Runs application startup and several event handlers for the main and reminder forms. Startup
 * creates the registry, notify-icon, hardware and GPS objects, works out screen scale factors,
 * sets up the reminder and export tables, and reads saved settings line by line from the setup
 * file. It then shows the main form, validates the registration name against the serial, and
 * starts the GPS timers. Several methods share one recovery scheme. Before each risky stage they
 * set `errorStep`. On an exception they store it in their own `err__...` field, save their locals
 * into the shared `localVars` array, and call themselves again. The re-entry then restores those
 * locals and jumps to the matching recovery branch instead of repeating finished work.
 */
using System;

using System.IO;
using Microsoft.WindowsCE.Forms;

using System.Windows.Forms;

using System.Reflection;
using Dbasic.EnhancedControls;
namespace Dbasic
{
	public partial class b4p
	{
		/// <summary>
		/// Always returns an empty string. The stage reached before an exception decides where a
		/// re-entered call resumes. Stage 1 covers registry, fonts and pixel reading, and resumes
		/// at the object-creation block. Stage 2 covers reading the device ID and resumes at
		/// settings loading. Stage 3 covers parsing the settings file and resumes by deleting that
		/// file and continuing with defaults. Stage 4 covers opening GPS and resumes by only
		/// logging that no driver was found.
		/// </summary>
		private string __main_app_start()
		{
			// These locals are saved into `localVars` in the catch block and read back by index on
			// re-entry. The restore indices 0..23 must stay in step with the order of that array
			// initializer.
			string milesLine = "";
			string regKey = "";
			string saveTrackLine = "";
			string hideAtStartLine = "";
			string spare1 = "";
			string onlyMaxLine = "";
			string spare2 = "";
			string spare3 = "";
			string spare4 = "";
			string highwayLine = "";
			string spare5 = "";
			string gpsModeLine = "";
			string lastColorLine = "";
			string mirroredLine = "";
			string serialLine = "";
			string usageDateLine = "";
			string silentLine = "";
			string pixels = "";
			string longAlarmLine = "";
			string speedometerLine = "";
			string cityLine = "";
			string value = "";
			string regNameLine = "";
			string backlightLine = "";
			// `errorStep` marks the stage being run now. `resumeAt` holds the stage the previous
			// failed call reached, and stays 0 on a normal first call.
			int errorStep = 0;
			int resumeAt = 0;
			string result;
			try
			{
				// A positive `err__main_app_start` means this call is the recursive retry from the
				// catch block, so the locals saved there are restored first.
				if (err__main_app_start > 0)
				{
					backlightLine = localVars[23];
					regNameLine = localVars[22];
					value = localVars[21];
					cityLine = localVars[20];
					speedometerLine = localVars[19];
					longAlarmLine = localVars[18];
					pixels = localVars[17];
					silentLine = localVars[16];
					usageDateLine = localVars[15];
					serialLine = localVars[14];
					mirroredLine = localVars[13];
					lastColorLine = localVars[12];
					gpsModeLine = localVars[11];
					spare5 = localVars[10];
					highwayLine = localVars[9];
					spare4 = localVars[8];
					spare3 = localVars[7];
					spare2 = localVars[6];
					onlyMaxLine = localVars[5];
					spare1 = localVars[4];
					hideAtStartLine = localVars[3];
					saveTrackLine = localVars[2];
					regKey = localVars[1];
					milesLine = localVars[0];
					// The flag is cleared only for the known stages 1 to 4, so the next normal
					// call starts from scratch.
					if (err__main_app_start >= 1 && err__main_app_start <= 4)
					{
						resumeAt = err__main_app_start;
						err__main_app_start = 0;
					}
				}
				// Stage 4 failed, meaning `__main_gps.Open` or later code threw. The method logs
				// that the GPS driver is missing, newest entry first in the log text, and stops
				// without enabling the GPS timer.
				if (resumeAt == 4)
				{
					this.__main_txtlog.Text = ((new DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul) + ": ") + ("GPS драйвер НЕ найден, видимо, GPS-модуль отсутствует или операционная система не поддерживает этот драйвер. Сообщите автору программы через меню 'О программе' \r\n" + this.__main_txtlog.Text));
					System.Windows.Forms.Application.DoEvents();
					result = "";
				}
				else
				{
					// Stage 3 failed while parsing the settings file. The half-read stream is
					// closed and removed from `htStreams`, so a later read can add the same key
					// again.
					if (resumeAt == 3)
					{
						if (this.htStreams.Contains("_main_ms5"))
						{
							((IStream)this.htStreams["_main_ms5"]).Close();
							this.htStreams.Remove("_main_ms5");
							System.GC.Collect();
						}
						System.Windows.Forms.Application.DoEvents();
						int rv3 = 0;
						rv3 = (int)System.Windows.Forms.MessageBox.Show("''" + this.var__main_mainsetupfile + "'' неверный формат файла, настройки будут установлены по умолчанию, задайте их снова.", "Ошибка:", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
						rv3.ToString(cul);
						// Deleting the bad file means the next start skips the settings block and
						// keeps the defaults. Execution then falls through to the shared tail that
						// shows the form.
						File.Delete(Path.Combine(this.b4pdir, this.var__main_mainsetupfile));
					}
					else
					{
						// Only a fresh call, with `resumeAt` 0, sets the default values and
						// detects the screen scale. A retry after stage 1 skips this block.
						if (resumeAt == 0)
						{
							this.var__main_lastgpsx = "53.2619";
							this.var__main_lastgpsy = "50.2371166666667";
							this.var__main_miles = "1.852";
							this.var__main_corr = "1";
							this.var__main_regname = "";
							this.var__main_netid = "false";
							this.var__main_coldstarted = "false";
							this.var__main_email = "author@mail.example";
							this.var__main_client_version_id = "2.498";
							// The replacements change nothing here, leaving "HH:mm:ss". The date
							// line lowercases "dd/mm/yyyy" and then turns each m into M, giving
							// "dd/MM/yyyy".
							this.timeFormat = "HH:mm:ss".Replace("M", "m").Replace("S", "s").Replace("T", "t");
							this.dateFormat = "dd/mm/yyyy".ToLower(cul).Replace("m", "M");
							__main_frmmain.Text = ("CruiseController v." + this.var__main_client_version_id);

							this.var__main_resx = "1";
							this.var__main_resy = "1";
							// From here on, a registry or file failure resumes at the
							// object-creation block rather than aborting startup.
							errorStep = 1;
							// Each runtime object is registered the same way. Its name in
							// `htControls` is removed and re-added so a retry does not hit a
							// duplicate key. It is also added to `CEnhancedObject.htShemotAzamim`,
							// keyed by the object, only if it is not already there.
							htControls.Remove("__main_reg");
							this.__main_reg = new Registry.Registry();
							htControls.Add("__main_reg", this.__main_reg);
							if (!CEnhancedObject.htShemotAzamim.Contains(this.__main_reg))
							{
								CEnhancedObject.htShemotAzamim.Add(this.__main_reg, "__main_reg");
							}
							this.__main_reg.RootKey(2147483650u);
							// The font copy and registry pixel lookup run only when `cPPC` is
							// "true". Otherwise the scale is derived from the screen bounds in the
							// else branches below.
							if (this.cPPC.ToLower(cul) == "true")
							{
								regKey = "SYSTEM\\Explorer\\Shell Folders";
								this.var__main_fontspath = this.Other.GetStringFromObject(this.__main_reg.GetValue(regKey, "Fonts"));
								// Each font file is copied into the fonts folder read from the
								// registry, and only if the file is not already there. When
								// `b4pdir` is rooted, `Path.Combine` returns its second argument
								// unchanged, so the paths are effectively `b4pdir\cc.ttf` and
								// `fontspath\cc.ttf`.
								if (File.Exists(Path.Combine(this.b4pdir, this.b4pdir + "\\cc.ttf")))
								{
									if (!File.Exists(Path.Combine(this.b4pdir, this.var__main_fontspath + "\\cc.ttf")))
									{
										File.Copy(Path.Combine(this.b4pdir, this.b4pdir + "\\cc.ttf"), Path.Combine(this.b4pdir, this.var__main_fontspath + "\\cc.ttf"), true);
									}
								}
								if (File.Exists(Path.Combine(this.b4pdir, this.b4pdir + "\\cc1.ttf")))
								{
									if (!File.Exists(Path.Combine(this.b4pdir, this.var__main_fontspath + "\\cc1.ttf")))
									{
										File.Copy(Path.Combine(this.b4pdir, this.b4pdir + "\\cc1.ttf"), Path.Combine(this.b4pdir, this.var__main_fontspath + "\\cc1.ttf"), true);
									}
								}
								regKey = "drivers\\display\\gpe";
								pixels = "0";
								pixels = this.Other.GetStringFromObject(this.__main_reg.GetValue(regKey, "logicalpixelsX"));
								this.var__main_logicalpixelsx = pixels;
								// A value of 96 or 0 means unscaled, so both axes are set to 96
								// with factor 1. Any other value gives a factor of value/96. For
								// example, 192 gives `resx` "2". A non-numeric value makes
								// `Double.Parse` throw, which goes to stage 1 recovery.
								if (this.LCompareEqual(this.var__main_logicalpixelsx, "96") || this.LCompareEqual(this.var__main_logicalpixelsx, "0"))
								{
									this.var__main_logicalpixelsx = "96";
									this.var__main_logicalpixelsy = "96";
									this.var__main_resx = "1";
									this.var__main_resy = "1";
								}
								else
								{
									this.var__main_resx = ((((this.var__main_logicalpixelsx == "") ? 0.0 : System.Double.Parse(this.var__main_logicalpixelsx, cul)) / 96.0).ToString(cul));
									this.var__main_resy = ((((this.var__main_logicalpixelsy == "") ? 0.0 : System.Double.Parse(this.var__main_logicalpixelsy, cul)) / 96.0).ToString(cul));
								}
								// The Y lookup runs second and rewrites both factors. So the final
								// `resx` and `resy` come from this block, and a Y of 96 or 0
								// resets both axes to 1 even if X was different.
								pixels = this.Other.GetStringFromObject(this.__main_reg.GetValue(regKey, "logicalpixelsY"));
								this.var__main_logicalpixelsy = pixels;
								if (this.LCompareEqual(this.var__main_logicalpixelsy, "96") || this.LCompareEqual(this.var__main_logicalpixelsy, "0"))
								{
									this.var__main_logicalpixelsx = "96";
									this.var__main_logicalpixelsy = "96";
									this.var__main_resx = "1";
									this.var__main_resy = "1";
								}
								else
								{
									this.var__main_resx = ((((this.var__main_logicalpixelsx == "") ? 0.0 : System.Double.Parse(this.var__main_logicalpixelsx, cul)) / 96.0).ToString(cul));
									this.var__main_resy = ((((this.var__main_logicalpixelsy == "") ? 0.0 : System.Double.Parse(this.var__main_logicalpixelsy, cul)) / 96.0).ToString(cul));
								}
							}
							else if ((Screen.PrimaryScreen.Bounds.Height - 52) * System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width > 76800.0)
							{
								// Used when the usable area, height minus 52 multiplied by width,
								// exceeds 76800. For a 480x640 screen that is 588*480 = 282240,
								// giving `resx` 480/240 = 2 and `resy` 588/270 ≈ 2.18. A 240x320
								// screen gives 64320, which falls to the else branch with both
								// factors at 1.
								this.var__main_resx = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / 240.0).ToString(cul);
								this.var__main_resy = ((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - 52) / 270.0).ToString(cul);
							}
							else
							{
								this.var__main_resx = "1";
								this.var__main_resy = "1";
							}
						}
						// Runs on a fresh call and on a retry after stage 1. A "0" left by a
						// failed pixel read is reset here to 96 with factor 1.
						if (resumeAt <= 1)
						{
							if (this.LCompareEqual(this.var__main_logicalpixelsx, "0") || this.LCompareEqual(this.var__main_logicalpixelsy, "0"))
							{
								this.var__main_logicalpixelsx = "96";
								this.var__main_logicalpixelsy = "96";
								this.var__main_resx = "1";
								this.var__main_resy = "1";
							}
							htControls.Remove("__main_ni");
							this.__main_ni = new NotifyIconNS.NotifyIcon();
							htControls.Add("__main_ni", this.__main_ni);
							if (!CEnhancedObject.htShemotAzamim.Contains(this.__main_ni))
							{
								CEnhancedObject.htShemotAzamim.Add(this.__main_ni, "__main_ni");
							}
							// Clicks on the tray icon are routed through the shared
							// `CEnhancedObject.MetapelEruim` handler, like other runtime objects.
							this.__main_ni.Click += new System.EventHandler(CEnhancedObject.MetapelEruim);
							this.__main_ni.IconText = "CruiseController";
							this.__main_ni.Add();
							htControls.Remove("__main_hw");
							this.__main_hw = new System.Hardware();
							htControls.Add("__main_hw", this.__main_hw);
							if (!CEnhancedObject.htShemotAzamim.Contains(this.__main_hw))
							{
								CEnhancedObject.htShemotAzamim.Add(this.__main_hw, "__main_hw");
							}
							htControls.Remove("__main_gps");

							this.__main_gps = new GPS.GPSDriver();
							htControls.Add("__main_gps", this.__main_gps);
							if (!CEnhancedObject.htShemotAzamim.Contains(this.__main_gps))
							{
								CEnhancedObject.htShemotAzamim.Add(this.__main_gps, "__main_gps");
							}
							// The six reminder columns must exist before `LoadCSV`, which fills
							// them in order from the semicolon-separated file.
							this.__reminder_tblreminder.AddCol(typeof(System.String), "Описание", 100, false);
							this.__reminder_tblreminder.AddCol(typeof(System.String), "Напоминание", 100, false);
							this.__reminder_tblreminder.AddCol(typeof(System.Double), "В радиусе ... метров", 170, false);
							this.__reminder_tblreminder.AddCol(typeof(System.Double), "Не проверять=0;да>0 м.", 170, false);
							this.__reminder_tblreminder.AddCol(typeof(System.Double), "X", 100, false);
							this.__reminder_tblreminder.AddCol(typeof(System.Double), "Y", 100, false);
							// A reminder file of 5 bytes or less is treated as empty and not
							// loaded.
							if (File.Exists(Path.Combine(this.b4pdir, this.var__main_reminderfile)) && (new System.IO.FileInfo(Path.Combine(this.b4pdir, this.var__main_reminderfile))).Length > 5.0)
							{
								this.__reminder_tblreminder.LoadCSV(this.var__main_reminderfile, ';', false, false);
							}
							this.__reminder_setedit("reminder.tblReminder");
							// Sets up the ten-column table used for GPS export. Only ID and NAME
							// pass true as the last argument.
							this.__gpsexport_tbldb.AddCol(typeof(System.Double), "ID", 30, true);
							this.__gpsexport_tbldb.AddCol(typeof(System.String), "NAME", 50, true);
							this.__gpsexport_tbldb.AddCol(typeof(System.Double), "LAT", 80, false);
							this.__gpsexport_tbldb.AddCol(typeof(System.Double), "LONG", 80, false);
							this.__gpsexport_tbldb.AddCol(typeof(System.String), "SPEED", 80, false);
							this.__gpsexport_tbldb.AddCol(typeof(System.String), "DATE", 80, false);
							this.__gpsexport_tbldb.AddCol(typeof(System.String), "DESC", 150, false);
							this.__gpsexport_tbldb.AddCol(typeof(System.String), "DIRECTION", 50, false);
							this.__gpsexport_tbldb.AddCol(typeof(System.String), "ProximityDistance", 80, false);
							this.__gpsexport_tbldb.AddCol(typeof(System.String), "Altitude", 60, false);
							// `netid` becomes "true" only when the device returns a non-empty ID
							// on the PPC path. In that case the device ID stays the registration
							// name and the name stored in the settings file is ignored.
							errorStep = 2;
							this.var__main_netid = "false";
							if (this.cPPC.ToLower(cul) == "true")
							{
								this.var__main_regname = this.__main_hw.GetDeviceID();
								if (!this.LCompareEqual(this.var__main_regname, ""))
								{
									this.var__main_netid = "true";
								}
							}
						}
						// Settings are read only from a file of at least 5 bytes. Otherwise the
						// controls keep their state and the defaults below take over.
						errorStep = 3;
						if (File.Exists(Path.Combine(this.b4pdir, this.var__main_mainsetupfile)) && !((new System.IO.FileInfo(Path.Combine(this.b4pdir, this.var__main_mainsetupfile))).Length < 5.0))
						{
							// The file is one value per line, in a fixed order that must match the
							// save side: four combo indexes, then flags and strings, then the
							// `timgps` interval, GPS mode, and more flags. A missing line reads as
							// null.
							this.htStreams.Add("_main_ms5", new CStreamReader(Path.Combine(this.b4pdir, this.var__main_mainsetupfile), System.Text.Encoding.UTF8));
							this.__main_cbop4.SelectedIndex = (int)System.Double.Parse(((StreamReader)this.htStreams["_main_ms5"]).ReadLine(), cul);
							this.__main_cbop3.SelectedIndex = (int)System.Double.Parse(((StreamReader)this.htStreams["_main_ms5"]).ReadLine(), cul);
							this.__main_cbop2.SelectedIndex = (int)System.Double.Parse(((StreamReader)this.htStreams["_main_ms5"]).ReadLine(), cul);
							this.__main_cbop1.SelectedIndex = (int)System.Double.Parse(((StreamReader)this.htStreams["_main_ms5"]).ReadLine(), cul);
							// A missing line turns into "@eof@", which `Convert.ToBoolean`
							// rejects. Missing numeric lines make `Double.Parse` throw. Either way
							// stage 3 recovery runs, shows the error, and deletes the file.
							this.__main_mnuonlymax.Checked = System.Convert.ToBoolean((onlyMaxLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : onlyMaxLine.ToLower(cul));
							this.__main_mnusavetrack.Checked = System.Convert.ToBoolean((saveTrackLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : saveTrackLine.ToLower(cul));
							this.__main_mnuhideatstart.Checked = System.Convert.ToBoolean((hideAtStartLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : hideAtStartLine.ToLower(cul));
							this.var__main_usagedate = (usageDateLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : usageDateLine;
							this.__main_mnusilent.Checked = System.Convert.ToBoolean((silentLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : silentLine.ToLower(cul));
							this.var__main_sn = (serialLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : serialLine;
							this.__main_mnulongalarm.Checked = System.Convert.ToBoolean((longAlarmLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : longAlarmLine.ToLower(cul));
							this.var__main_lastcolor = (lastColorLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : lastColorLine;
							this.var__main_mirrored = (mirroredLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : mirroredLine;
							this.__reminder_timgps.Interval = (int)System.Double.Parse(((StreamReader)this.htStreams["_main_ms5"]).ReadLine(), cul);
							// GPS mode "0" selects the first GPS menu option. Any other text,
							// including "@eof@", selects the second.
							value = (gpsModeLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : gpsModeLine;
							if (this.LCompareEqual(value, "0"))
							{
								this.__main_mnugps1_click();
							}
							else
							{
								this.__main_mnugps2_click();
							}
							this.__main_mnuspeedometeratstart.Checked = System.Convert.ToBoolean((speedometerLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : speedometerLine.ToLower(cul));
							this.__main_mnubacklight.Checked = System.Convert.ToBoolean((backlightLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : backlightLine.ToLower(cul));
							this.__main_mnumiles.Checked = System.Convert.ToBoolean((milesLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : milesLine.ToLower(cul));
							value = (regNameLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : regNameLine;
							if (this.LCompareEqual(var__main_netid, "false"))
							{
								this.var__main_regname = value;
							}
							this.__main_mnucity.Checked = System.Convert.ToBoolean((cityLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : cityLine.ToLower(cul));
							this.__main_mnuhighway.Checked = System.Convert.ToBoolean((highwayLine = ((StreamReader)this.htStreams["_main_ms5"]).ReadLine()) == null ? "@eof@" : highwayLine.ToLower(cul));
							// The stream is closed and removed from `htStreams` so that the
							// "_main_ms5" key is free for the next reading of the file.
							if (this.htStreams.Contains("_main_ms5"))
							{
								((IStream)this.htStreams["_main_ms5"]).Close();
								this.htStreams.Remove("_main_ms5");
								System.GC.Collect();
							}
						}
					}
					// An empty serial means unregistered. The usage date is then set to the
					// current tick count and a reminder to register is shown.
					if (this.LCompareEqual(this.var__main_sn, ""))
					{
						this.var__main_usagedate = System.DateTime.Now.Ticks.ToString(cul);
						int rv = (int)System.Windows.Forms.MessageBox.Show("Не забудьте зарегистрироваться", "Shareware:", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
						rv.ToString(cul);
					}

					// The unit factor depends only on the menu state loaded above. Checked gives
					// "1", otherwise "1.852", replacing the default set earlier.
					if (__main_mnumiles.Checked)
					{
						this.var__main_miles = "1";
					}
					else
					{
						this.var__main_miles = "1.852";
					}

					this.__reminder_timgps.Enabled = true;
					this.__main_systimer.Enabled = true;
					// A negative index, meaning nothing selected, falls back to the fixed defaults
					// 86, 70, 56 and 40 for the four combos.
					if (this.__main_cbop4.SelectedIndex < 0.0)
					{
						this.__main_cbop4.SelectedIndex = 86;
					}
					if (this.__main_cbop3.SelectedIndex < 0.0)
					{
						this.__main_cbop3.SelectedIndex = 70;
					}
					if (this.__main_cbop2.SelectedIndex < 0.0)
					{
						this.__main_cbop2.SelectedIndex = 56;
					}
					if (this.__main_cbop1.SelectedIndex < 0.0)
					{
						this.__main_cbop1.SelectedIndex = 40;
					}

					this.__main_changetovga();
					this.__main_frmmain.show();

					this.__main_txtlog.Text = ((new DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul) + " ") + ("CruiseController v." + this.var__main_client_version_id));

					if (this.__main_mnuspeedometeratstart.Checked)
					{
						this.__main_mnuspeed_click();
					}
					// From here, any exception means GPS setup failed. The retry only logs the
					// missing driver, so `timergps` stays disabled.
					errorStep = 4;
					this.__main_gps.Open();
					// If `Open` returns without the port open, nothing is logged here. `timergps`
					// is still enabled, so its tick handler retries the open and logs the failure.
					if (this.__main_gps.Opened)
					{
						this.__main_txtlog.Text = ((((new DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul) + ": ") + ("GPS драйвер найден, ждем данных...\r\n")) + this.__main_txtlog.Text));
					}
					System.Windows.Forms.Application.DoEvents();
					this.__main_timergps.Enabled = true;
					result = "";
				}
			}
			catch (System.Exception rtex)
			{
				// Exceptions thrown before stage 1 have no recovery branch and are only reported
				// through `ShowError`.
				if (errorStep > 0)
				{
					lastError = rtex;
					err__main_app_start = errorStep;
					this.localVars = new string[]
					{
						milesLine,
						regKey,
						saveTrackLine,
						hideAtStartLine,
						spare1,
						onlyMaxLine,
						spare2,
						spare3,
						spare4,
						highwayLine,
						spare5,
						gpsModeLine,
						lastColorLine,
						mirroredLine,
						serialLine,
						usageDateLine,
						silentLine,
						pixels,
						longAlarmLine,
						speedometerLine,
						cityLine,
						value,
						regNameLine,
						backlightLine
					};
					// The recursive call reads `err__main_app_start` and `localVars` set just
					// above. Its result becomes this call's result.
					result = __main_app_start();
				}
				else
				{
					ShowError(rtex, "__main_app_start");
					result = "";
				}
			}
			return result;
		}
		/// <summary>
		/// Hides the reminder edit panel and always returns an empty string.
		/// </summary>
		private string __reminder_eventscrollh_newevent()
		{
			try
			{
				this.__reminder_pnledit.Visible = false;
				return "";
			}
			catch (System.Exception rtex)
			{
				ShowError(rtex, "__reminder_eventscrollh_newevent");
				return "";
			}
		}
		private string __reminder_eventmousedown_newevent()
		{
			try
			{
				// While `timer1` runs, a cell edit is already pending, so further mouse-downs are
				// ignored until `timer1` is switched off.
				if (this.__reminder_timer1.Enabled)
				{
					return "";
				}
				// The event data supplies the click point. X and Y are stored as strings in slots
				// 4 and 5 of the edit table, and then passed to the grid's `HitTest` through
				// `RunMethod` as Int32 values.
				this.__reminder_o.Value = this.__reminder_eventmousedown.Data;
				((string[])this.var__reminder_edittable)[4] = this.Other.GetStringFromObject(this.__reminder_o.GetProperty("X"));
				((string[])this.var__reminder_edittable)[5] = this.Other.GetStringFromObject(this.__reminder_o.GetProperty("Y"));
				this.__reminder_obj.FromControl(CEnhancedObject.GetControlStringOrRef("reminder", this.var__reminder_tablename));
				this.__reminder_o.Value = this.__reminder_obj.RunMethod("HitTest", ((string[])this.var__reminder_edittable)[4] ?? string.Empty, "System.Int32", ((string[])this.var__reminder_edittable)[5] ?? string.Empty, "System.Int32");
				// Clicks on headers or empty grid area give a type other than "Cell" and are
				// ignored.
				if (this.Other.GetStringFromObject(this.__reminder_o.GetProperty("Type")) != "Cell")
				{
					return "";
				}
				((string[])this.var__reminder_edittable)[0] = ((CEnhancedTable)this.htControls["_" + Dbasic.Other.FixRuntimeControlName(this.var__reminder_tablename, "reminder").ToLower(this.cul)]).TableStyles[0].GridColumnStyles[(int)this.Other.GetDoubleFromObject(this.__reminder_o.GetProperty("Column"))].MappingName;
				((string[])this.var__reminder_edittable)[1] = this.Other.GetStringFromObject(this.__reminder_o.GetProperty("Row"));
				this.var__reminder_tabcol = ((string[])this.var__reminder_edittable)[0] ?? string.Empty;
				this.var__reminder_tabrow = ((string[])this.var__reminder_edittable)[1] ?? string.Empty;
				// Starting `timer1` hands the chosen column and row to that timer's handler and
				// blocks further hits until it is disabled.
				this.__reminder_timer1.Enabled = true;
				return "";
			}
			catch (System.Exception rtex)
			{
				ShowError(rtex, "__reminder_eventmousedown_newevent");
				return "";
			}
		}
		/// <summary>
		/// Shows the reminder form and always returns an empty string.
		/// </summary>
		private string __main_mnureminder_click()
		{
			try
			{
				this.__reminder_frmreminder.show();
				return "";
			}
			catch (System.Exception rtex)
			{
				ShowError(rtex, "__main_mnureminder_click");
				return "";
			}
		}
		/// <summary>
		/// Retries opening the GPS driver on each tick. The timer disables itself first so a slow
		/// open is not re-entered, and turns itself back on only after a successful open.
		/// </summary>
		private string __main_timergps_tick()
		{
			string charCode = "";
			int errorStep = 0;
			bool resume = false;
			string rv;
			try
			{
				// A positive `err__main_timergps_tick` marks this call as the retry after `Open`
				// or the serial check threw. `charCode` is restored from `localVars[0]`.
				if (err__main_timergps_tick > 0)
				{
					charCode = localVars[0];
					if (err__main_timergps_tick == 1)
					{
						err__main_timergps_tick = 0;
						resume = true;
					}
				}
				// Recovery path. It logs that no GPS driver was found and stops all three
				// GPS-related timers, so polling ends until something re-enables them.
				if (resume)
				{
					this.__main_txtlog.Text = ((new DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul) + ": ") + ("GPS драйвер НЕ найден, видимо, GPS-модуль отсутствует или операционная система не поддерживает этот драйвер. Сообщите автору программы через меню 'О программе' \r\n" + this.__main_txtlog.Text));
					System.Windows.Forms.Application.DoEvents();
					this.__main_timeconom.Enabled = false;
					this.__main_timergps.Enabled = false;
					this.__main_timergetgps.Enabled = false;
					rv = "";
				}
				else
				{
					this.__main_timergps.Enabled = false;
					System.Windows.Forms.Application.DoEvents();
					errorStep = 1;
					this.__main_gps.Open();
					if (this.__main_gps.Opened)
					{
						// A successful open starts `timergetgps` at one-second intervals.
						this.__main_timergetgps.Interval = 1000;
						this.__main_timergetgps.Enabled = true;

						// Only applies when a serial is present. The character code of the first
						// letter of the registration name, such as 73 for "I", gives the string
						// "73", which must match characters 10 and 11 of the serial.
						if (!this.LCompareEqual(this.var__main_sn, ""))
						{
							int num = (int)this.Other.SubString(this.var__main_regname, 0, 1)[0];
							charCode = num.ToString(cul);
							if (this.Other.SubString(this.var__main_sn, 10, 2) != this.Other.SubString(charCode, 0, 2))
							{
								// On a mismatch, `corr` becomes 0.5, 0.6 or 0.7, because `Next(5,
								// 8)` returns 5 to 7. The name gets "5" prepended and loses its
								// last character, so its length stays the same.
								this.var__main_corr = ((double)this.rnd.Next(5, 8) / 10.0).ToString(cul);
								this.var__main_regname = "5" + this.Other.SubString(this.var__main_regname, 0, (int)((double)this.var__main_regname.Length - 1.0));
							}
							else
							{
								this.var__main_corr = "1";
							}
						}
						this.__main_timergps.Enabled = true;
					}
					else
					{
						// If the open returned without the port open, the failure is logged.
						// `timergps` stays disabled because it was switched off at the start of
						// the tick.
						this.__main_txtlog.Text = ((((new DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul) + ": ") + ("GPS драйвер НЕ найден, видимо, GPS-модуль отсутствует или операционная система не поддерживает этот драйвер. Сообщите автору программы через меню 'О программе' \r\n")) + this.__main_txtlog.Text));
						System.Windows.Forms.Application.DoEvents();
					}

					rv = "";
				}
			}
			catch (System.Exception rtex)
			{
				// Exceptions before stage 1 are only reported. Later ones re-enter the method
				// through the recovery path above.
				if (errorStep > 0)
				{
					lastError = rtex;
					err__main_timergps_tick = errorStep;
					this.localVars = new string[]
					{
						charCode
					};
					rv = __main_timergps_tick();
				}
				else
				{
					ShowError(rtex, "__main_timergps_tick");
					rv = "";
				}
			}
			return rv;
		}
		/// <summary>
		/// Validates the registration name against the first two characters of the serial when a
		/// serial exists, and sets `timer2` from whether a serial is present. Always returns an
		/// empty string.
		/// </summary>
		private string __main_frmmain_show()
		{
			string checksum = "";
			string sum = "";
			string index = "";
			int errorStep = 0;
			bool resume = false;
			double length;
			double position;
			string rv;
			try
			{
				// On a retry after stage 1, the loop locals are restored and the method only logs
				// "frmMain_Show_err".
				if (err__main_frmmain_show > 0)
				{
					index = localVars[2];
					sum = localVars[1];
					checksum = localVars[0];
					if (err__main_frmmain_show == 1)
					{
						err__main_frmmain_show = 0;
						resume = true;
					}
				}
				if (resume)
				{
					this.__main_txtlog.Text = ((new DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul) + ": ") + ("frmMain_Show_err\r\n" + this.__main_txtlog.Text));
					System.Windows.Forms.Application.DoEvents();
					rv = "";
				}
				else
				{
					errorStep = 1;
					if (!this.LCompareEqual(this.var__main_sn, ""))
					{
						// `position` drives the loop as a double, and `index` keeps the same value
						// as a string for `SubString`. The loop adds the character codes for
						// indexes 1 through the name length into `sum`.
						sum = "0";
						index = "1";
						length = (double)this.var__main_regname.Length;
						position = System.Double.Parse(index, cul);
						while (position <= length)
						{
							int num = (int)this.Other.SubString(this.var__main_regname, (int)((index == "") ? 0.0 : System.Double.Parse(index, cul)), 1)[0];
							sum = (((sum == "") ? 0.0 : System.Double.Parse(sum, cul)) + num).ToString(cul);
							double next = position = position + 1.0;
							index = next.ToString(cul);
						}
						// The checksum is the first two digits of the decimal sum. For example, a
						// sum of 1234 gives "12", which must equal the serial's first two
						// characters.
						checksum = this.Other.SubString(sum, 0, 2);
						if (!this.RCompareEqual(this.Other.SubString(this.var__main_sn, 0, 2), checksum))
						{
							// On a mismatch, `corr` becomes a value from 0.2 to 0.6, because
							// `Next(2, 7)` returns 2 to 6. The name gets "1" prepended and loses
							// its last character.
							this.var__main_corr = ((double)this.rnd.Next(2, 7) / 10.0).ToString(cul);
							this.var__main_regname = "1" + this.Other.SubString(this.var__main_regname, 0, (int)((double)this.var__main_regname.Length - 1.0));
						}
						else
						{
							this.var__main_corr = "1";
						}
						// `timer2` is disabled when a serial exists and enabled when it is empty.
						this.__main_timer2.Enabled = System.Convert.ToBoolean("false".ToLower(cul));
					}
					else
					{
						this.__main_timer2.Enabled = System.Convert.ToBoolean("true".ToLower(cul));
					}
					rv = "";
				}
			}
			catch (System.Exception rtex)
			{
				if (errorStep > 0)
				{
					lastError = rtex;
					err__main_frmmain_show = errorStep;
					this.localVars = new string[]
					{
						checksum,
						sum,
						index
					};
					rv = __main_frmmain_show();
				}
				else
				{
					ShowError(rtex, "__main_frmmain_show");
					rv = "";
				}
			}
			return rv;
		}
		/// <summary>
		/// Each click advances `var__main_mode` through 0, 1, 2 and back to 0, and sets the city
		/// and highway menu checks and the button caption to match. An empty mode counts as 0, so
		/// the first click gives mode 1.
		/// </summary>
		private string __main_ibmode_click()
		{
			string rv;
			try
			{
				this.var__main_mode = (((this.var__main_mode == "") ? 0.0 : System.Double.Parse(this.var__main_mode, cul)) + 1.0).ToString(cul);
				if (this.LCompareEqual(this.var__main_mode, "3"))
				{
					this.var__main_mode = "0";
				}
				// Mode 0 checks both city and highway, and mode 1 checks only city. Any other
				// value, in practice 2, checks only highway.
				if (this.LCompareEqual(this.var__main_mode, "0"))
				{
					this.__main_mnucity.Checked = true;
					this.__main_mnuhighway.Checked = true;
					this.__main_ibmode.Text = "ГОРОД\r\nТРАССА";
				}
				else if (this.LCompareEqual(this.var__main_mode, "1"))
				{
					this.__main_mnucity.Checked = true;
					this.__main_mnuhighway.Checked = false;
					this.__main_ibmode.Text = "ГОРОД";
				}
				else
				{
					this.__main_mnucity.Checked = false;
					this.__main_mnuhighway.Checked = true;
					this.__main_ibmode.Text = "ТРАССА";
				}
				rv = "";
			}
			catch (System.Exception rtex)
			{
				ShowError(rtex, "__main_ibmode_click");
				rv = "";
			}
			return rv;
		}
	}
}
