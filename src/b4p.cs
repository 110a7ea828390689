using System;
using System.IO;
using System.IO.Ports;
using System.Xml.XPath;
using System.Xml.Xsl;

using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Timers;

using System.Windows.Forms;

#pragma warning disable 108
        
namespace Dbasic {
    public partial class b4p {
        private static void Main(string[] args) { new b4p(args);   }
        public Dbasic.EnhancedControls.CEnhancedForm mainForm;
        public Dbasic.EnhancedControls.CEnhancedForm shownForm;
        public Dbasic.EnhancedControls.CEnhancedObject CEnhancedObject;
        public System.Collections.CaseInsensitiveComparer caseNotCompare;
        public System.Collections.Comparer caseCompare;
        public CCompareNumbers numbersCompare;
        public bool quitFlag;
        Other Other;
        string[] localVars;
        public string dateFormat;
        public string timeFormat;
        public string b4pdir;
        public System.Globalization.CultureInfo cul = System.Globalization.CultureInfo.InvariantCulture;
        string cPPC;
        public System.Threading.Thread tdRunning;
        public System.Exception lastError;

        string[] var__main_args;


        void AddRuntimeEvent(string name, string eventName, string subName) {
            if (htControls[name] is IEnhancedControl)	((IEnhancedControl)htControls[name]).AddRunTimeEvent(eventName, subName);
            else                                        CEnhancedObject.AddRunTimeEvent(htControls[name], name, eventName, subName);
        }

        /// <summary>
        /// Compares two Basic4ppc string values with "" and "0" treated as equal in either order.
        /// LCompareEqual accepts the match only when the left side is "", and RCompareEqual only
        /// when the right side is "0". This lets uninitialised variables match a numeric zero.
        /// </summary>
        public bool CompareEqual(string lSide, string rSide) {
            if ((lSide == "" && rSide == "0") || (lSide == "0" && rSide == "") ) return true;
            else return lSide == rSide;
        }
        public bool LCompareEqual(string lSide, string rSide) {
            if (lSide == "" && rSide == "0") return true;
            else return lSide == rSide;
        }
        public bool RCompareEqual(string lSide, string rSide) {
            if (lSide == "0" && rSide == "") return true;
            else return lSide == rSide;
        }

        /// <summary>
        /// Reports an error from the named sub and lets the user continue or quit. Enabled timers
        /// are paused while the dialog is open, so their ticks cannot raise more errors behind it.
        /// Only the timers this method disabled are re-enabled on "Yes". Returns true when the
        /// program is quitting, either because quitFlag was already set or because the user chose
        /// "No".
        /// </summary>
        public bool ShowError(Exception ex, string subName) {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            // Once quitting has started, errors are swallowed without a dialog, so teardown cannot
            // prompt again.
            if (quitFlag) return true;
            System.Collections.ArrayList runningTimers = new System.Collections.ArrayList();
            foreach (System.Collections.DictionaryEntry entry in htControls) {
                object oTimer = entry.Value;
                if (oTimer is System.Windows.Forms.Timer && ((System.Windows.Forms.Timer)oTimer).Enabled) {
                    ((System.Windows.Forms.Timer)oTimer).Enabled = false;
                    runningTimers.Add(oTimer);
                }
            }
            if (MessageBox.Show("An error occurred on sub " + subName + ".\r\n\r\n" + ex.Message + "\r\nContinue?", "Basic4ppc", MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1) == DialogResult.No) {
                quitFlag = true;
                if (mainForm != null) mainForm.Close();
                return true;
            } else {
                foreach (System.Windows.Forms.Timer timer in runningTimers) timer.Enabled = true;
                return false;
            }
        }
        /// <summary>
        /// Shuts down the runtime state. Streams are closed and forms other than mainForm are
        /// closed, timers are stopped, and all other controls are disposed. mainForm is left open because
        /// Application.Run owns it. Dispose failures are ignored so that one bad control cannot
        /// block the rest of the cleanup.
        /// </summary>
        public void CloseProgram() {
            quitFlag = true;
            shownForm = null;
            if (CEnhancedObject.htShemotAzamim != null) CEnhancedObject.htShemotAzamim.Clear();
            foreach (System.Collections.DictionaryEntry streamEntry in htStreams) ((IStream)streamEntry.Value).Close();
            htStreams.Clear();
            foreach (System.Collections.DictionaryEntry entry in htControls) {
                object ctrl = entry.Value;
                if (ctrl is Dbasic.EnhancedControls.CEnhancedForm && ctrl != mainForm) ((Dbasic.EnhancedControls.CEnhancedForm)ctrl).Close();
                else if (ctrl is System.Windows.Forms.Timer) ((System.Windows.Forms.Timer)ctrl).Enabled = false;
                try { if (ctrl != null && ctrl is IDisposable && ctrl != mainForm) ((IDisposable)ctrl).Dispose(); } catch {}
            }
            htControls.Clear();
            System.GC.Collect();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
    public System.Drawing.Color transColor = System.Drawing.Color.Violet;
    public System.Drawing.SolidBrush foreBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Violet);
    public System.Collections.Hashtable htSubs = new System.Collections.Hashtable();
    public System.Collections.Hashtable htControls = new System.Collections.Hashtable();
    public System.Text.ASCIIEncoding ae = new System.Text.ASCIIEncoding();
    public string sender = "";
    public System.Collections.Hashtable htStreams = new System.Collections.Hashtable();
    private System.Random rnd = new System.Random();
    private string var__gpsexport_sealevelaltitude = "";
    private string var__gpsexport_name = "";
    private string var__gpsexport_exportfilename = "";
    private string var__gpsexport_heading = "";
    private string var__gpsexport_id = "";
    private string var__r_incou = "";
    private string var__main_mainsetupfile = "";
    private string var__main_lastgpsx = "";
    private string var__main_coldstarted = "";
    private string var__main_resy = "";
    private string var__main_moving = "";
    private string var__main_logicalpixelsx = "";
    private string var__main_device_id = "";
    private string var__main_mode = "";
    private string var__main_miles = "";
    private string var__main_lastgpsy = "";
    private string var__main_client_version_id = "";
    private string var__main_mirrored = "";
    private string var__main_sn = "";
    private string var__main_usagedate = "";
    private string var__main_logfile = "";
    private string var__main_corr = "";
    private string var__main_resx = "";
    private string var__main_logicalpixelsy = "";
    private string var__main_counter60sec = "";
    private string var__main_lastcolor = "";
    private string var__main_netid = "";
    private string var__main_alerted = "";
    private string var__main_email = "";
    private string var__main_fontspath = "";
    private string var__main_reminderfile = "";
    private string var__main_s1 = "";
    private string var__main_juststarted = "";
    private string var__main_msgbody = "";
    private string var__main_s0 = "";
    private string var__main_msgsubj = "";
    private string var__main_satelliteusedcount = "";
    private string var__main_regname = "";
    private string var__main_msgtimeout = "";
    private string var__reminder_alarmed = "";
    private string var__reminder_tablename = "";
    private string var__reminder_tabrow = "";
    private string var__reminder_tabcol = "";
    private Dbasic.EnhancedControls.CEnhancedForm __r_frmi;
    private Dbasic.EnhancedControls.CEnhancedLabel __r_lblregname;
    private Dbasic.EnhancedControls.CEnhancedTextBox __r_label2;
    private Dbasic.EnhancedControls.CEnhancedImageButton __r_ibpaste;
    private Dbasic.EnhancedControls.CEnhancedTextBox __r_txt;
    private Dbasic.EnhancedControls.CEnhancedLabel __r_label1;
    private Dbasic.EnhancedControls.CEnhancedImageButton __r_imagebutton1;
    private Dbasic.EnhancedControls.CEnhancedTextBox __r_textbox2;
    private Dbasic.EnhancedControls.CEnhancedTextBox __r_txtserial;
    private Dbasic.EnhancedControls.CEnhancedForm __gpsexport_frmexport;
    private Dbasic.EnhancedControls.CEnhancedTable __gpsexport_tbldb;
    private Dbasic.EnhancedControls.CEnhancedTextBox __gpsexport_txtexportfile;
    private Dbasic.EnhancedControls.CEnhancedLabel __gpsexport_label1;
    private Dbasic.EnhancedControls.CEnhancedMenu __gpsexport_menu2;
    private Dbasic.EnhancedControls.CEnhancedMenu __gpsexport_mnuexport;
    private Dbasic.EnhancedControls.CEnhancedMenu __gpsexport_menu3;
    private Dbasic.EnhancedControls.CEnhancedMenu __gpsexport_mnuexportonexit;
    private Dbasic.EnhancedControls.CEnhancedMenu __gpsexport_mnuexport5;
    private Dbasic.EnhancedControls.CEnhancedForm __cruisecontrollerabout_frmabout;
    private Dbasic.EnhancedControls.CEnhancedTextBox __cruisecontrollerabout_txtmem;
    private Dbasic.EnhancedControls.CEnhancedTextBox __cruisecontrollerabout_txtclientversionid;
    private Dbasic.EnhancedControls.CEnhancedTextBox __cruisecontrollerabout_textbox1;
    private Dbasic.EnhancedControls.CEnhancedButton __cruisecontrollerabout_btnmail;
    private Dbasic.EnhancedControls.CEnhancedLabel __cruisecontrollerabout_lblmem;
    private Dbasic.EnhancedControls.CEnhancedLabel __cruisecontrollerabout_label44;
    private Dbasic.EnhancedControls.CEnhancedLabel __cruisecontrollerabout_lblnet;
    private Dbasic.EnhancedControls.CEnhancedLabel __cruisecontrollerabout_label33;
    private Dbasic.EnhancedControls.CEnhancedButton __cruisecontrollerabout_button15;
    private Dbasic.EnhancedControls.CEnhancedForm __main_frmmsg;
    private Dbasic.EnhancedControls.CEnhancedButton __main_btnstopmsg;
    private Dbasic.EnhancedControls.CEnhancedNumUpDown __main_nummsg;
    private Dbasic.EnhancedControls.CEnhancedLabel __main_label66;
    private Dbasic.EnhancedControls.CEnhancedTimer __main_timmsg;
    private Dbasic.EnhancedControls.CEnhancedLabel __main_label54;
    private Dbasic.EnhancedControls.CEnhancedButton __main_btnmsg;
    private Dbasic.EnhancedControls.CEnhancedTextBox __main_txtmsg;
    private Dbasic.EnhancedControls.CEnhancedLabel __main_lblmsg;
    private Dbasic.EnhancedControls.CEnhancedForm __main_frmmain;
    private Dbasic.EnhancedControls.CEnhancedPanel __main_pnlnoovertaking;
    private Dbasic.EnhancedControls.CEnhancedImageButton __main_btnnoovertaking;
    private Dbasic.EnhancedControls.CEnhancedTimer __main_timnoovertaking;
    private Dbasic.EnhancedControls.CEnhancedTextBox __main_txtovertaking;
    private Dbasic.EnhancedControls.CEnhancedButton __main_btnhidenoovertaking;
    private Dbasic.EnhancedControls.CEnhancedTimer __main_timeconom;
    private Dbasic.EnhancedControls.CEnhancedCombo __main_cbop4;
    private Dbasic.EnhancedControls.CEnhancedCombo __main_cbop2;
    private Dbasic.EnhancedControls.CEnhancedLabel __main_lblmiles;
    private Dbasic.EnhancedControls.CEnhancedTimer __main_timergetgps;
    private Dbasic.EnhancedControls.CEnhancedTextBox __main_txtlog;
    private Dbasic.EnhancedControls.CEnhancedLabel __main_lblspeed;
    private Dbasic.EnhancedControls.CEnhancedLabel __main_label4;
    private Dbasic.EnhancedControls.CEnhancedLabel __main_label3;
    private Dbasic.EnhancedControls.CEnhancedLabel __main_label2;
    private Dbasic.EnhancedControls.CEnhancedCombo __main_cbop3;
    private Dbasic.EnhancedControls.CEnhancedCombo __main_cbop1;
    private Dbasic.EnhancedControls.CEnhancedTimer __main_timergps;
    private Dbasic.EnhancedControls.CEnhancedTimer __main_systimer;
    private Dbasic.EnhancedControls.CEnhancedLabel __main_label1;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnumain;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnuhide;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_menu5;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnuspeed;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_menu4;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnureminder;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnusavetrack;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_menu2;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnuabout;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnui;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_menu1;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnuexit;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnuoptions;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_menu3;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnugps1;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnugps2;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnuwarn;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnumiles;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnucity;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnuhighway;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnuonlymax;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnusilent;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnulongalarm;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnuhideatstart;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnuspeedometeratstart;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnubacklight;
    private Dbasic.EnhancedControls.CEnhancedMenu __main_mnudontovertake;
    private Dbasic.EnhancedControls.CEnhancedForm __main_frmmirror;
    private Dbasic.EnhancedControls.CEnhancedLabel __main_lblwarn;
    private Dbasic.EnhancedControls.CEnhancedImageButton __main_ibovertaking;
    private Dbasic.EnhancedControls.CEnhancedImageButton __main_ibmode;
    private Dbasic.EnhancedControls.CEnhancedTextBox __main_t;
    private Dbasic.EnhancedControls.CEnhancedTimer __main_timer2;
    private Dbasic.EnhancedControls.CEnhancedTimer __main_timer1;
    private Dbasic.EnhancedControls.CEnhancedLabel __main_lblmirror;
    private Dbasic.EnhancedControls.CEnhancedForm __reminder_frmreminder;
    private Dbasic.EnhancedControls.CEnhancedTextBox __reminder_label1;
    private Dbasic.EnhancedControls.CEnhancedLabel __reminder_lblstatus;
    private Dbasic.EnhancedControls.CEnhancedTimer __reminder_timgps;
    private Dbasic.EnhancedControls.CEnhancedTextBox __reminder_txtremindtext;
    private Dbasic.EnhancedControls.CEnhancedTextBox __reminder_txtdesc;
    private Dbasic.EnhancedControls.CEnhancedLabel __reminder_label3;
    private Dbasic.EnhancedControls.CEnhancedLabel __reminder_label2;
    private Dbasic.EnhancedControls.CEnhancedTimer __reminder_timer1;
    private Dbasic.EnhancedControls.CEnhancedPanel __reminder_pnledit;
    private Dbasic.EnhancedControls.CEnhancedImageButton __reminder_btnaccept;
    private Dbasic.EnhancedControls.CEnhancedTextBox __reminder_txtedit;
    private Dbasic.EnhancedControls.CEnhancedButton __reminder_btndel;
    private Dbasic.EnhancedControls.CEnhancedButton __reminder_btnadd;
    private Dbasic.EnhancedControls.CEnhancedTable __reminder_tblreminder;
    private Dbasic.EnhancedControls.CEnhancedCombo __reminder_cboshowpoi;
    private Dbasic.EnhancedControls.CEnhancedMenu __reminder_mnuinterval;
    private Dbasic.EnhancedControls.CEnhancedMenu __reminder_mnuinterval0;
    private Dbasic.EnhancedControls.CEnhancedMenu __reminder_mnuinterval1;
    
    private System.Hardware __main_hw;
    private NotifyIconNS.NotifyIcon __main_ni;
    private Registry.Registry __main_reg;
    private FormLib.FormLib __main_fl;
    private ControlsExDevice.ColorDialog __main_colordialog;
    private GPS.GPSDriver __main_gps;
    private FormLib.ContextMenu __main_cm;
    private Door.Event __reminder_eventpaint;
    private Door.Object __reminder_o;
    private Door.Event __reminder_eventmousedown;
    private Door.Object __reminder_ob;
    private Door.Object __reminder_e;
    private Door.Object __reminder_obj;
    private object var__main_controls;
    private object var__main_subkeys;
    private object var__main_values;
    private object var__main_regn0;
    private object var__main_regn1;
    private object var__main_regn2;
    private object var__reminder_edittable;
    private object var__reminder_res;
    private object var__reminder_poi1;
    private object var__reminder_poi2;
    


    
    private int err__main_timergetgps_tick;
    private int err__reminder_distancecourse;
    private int err__main_fl_resize;
    private int err__cruisecontrollerabout_btnmail_click;
    private int err__r_imagebutton1_click;
    private int err__reminder_btnaccept_click;
    private int err__main_app_start;
    private int err__main_timergps_tick;
    private int err__main_frmmain_show;
    private int err__main_mnuspeed_click;
    private int err__main_mnugps1_click;
    private int err__main_frmmain_close;
    
    
    

    /// <summary>
    /// Sets up the runtime and runs the program. initialize builds the controls and _globals then
    /// sets the variable defaults. App_Start runs next, and the message loop starts only if a form
    /// was shown. Any failure at startup is reported in one dialog and the program ends.
    /// </summary>
    public b4p(string[] args) {
        try {
            CEnhancedObject = new Dbasic.EnhancedControls.CEnhancedObject(this);
                Other = new Other(this);
            this.dateFormat = "MM/dd/yyyy";
            this.timeFormat = "HH:mm";
            this.tdRunning = System.Threading.Thread.CurrentThread;
            b4pdir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            cPPC = "true";
            // A CodeBase of the form "file:\…" has its 6-character prefix removed to leave a plain
            // path; cPPC becomes "false" when the platform is not WinCE. Mono gives "file:/…" and
            // runs on no handheld.
            if (b4pdir.StartsWith("file:\\")) {
                b4pdir = b4pdir.Remove(0, 6);
                if (System.Environment.OSVersion.Platform != System.PlatformID.WinCE) cPPC = "false";
            }
            else if (b4pdir.StartsWith("file:")) { b4pdir = b4pdir.Remove(0, 5); cPPC = "false"; }
        
                this.var__main_args = args;

            this.initialize();
            this._globals();




            this.__main_app_start();
            if (this.shownForm != null) System.Windows.Forms.Application.Run(this.shownForm);

        
        } catch(Exception e) {
            MessageBox.Show("Error loading program.\n" + e.Message, "Basic4ppc", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }
    }


    /// <summary>
    /// Sets the default value of every global variable. Values are kept as strings in the Basic4ppc
    /// manner, and arrays start empty or at fixed sizes. The counter starts at "300" and the export
    /// id at "1".
    /// </summary>
    private string _globals() {
        this.var__gpsexport_id = "1";
        this.var__gpsexport_name = "";
        this.var__gpsexport_exportfilename = "";
        this.var__gpsexport_heading = "";
        this.var__gpsexport_sealevelaltitude = "";
        this.var__r_incou = "0";
        this.var__main_mode = "0";
        this.var__main_device_id = "";
        this.var__main_reminderfile = "GPS-reminder.dat";
        this.var__main_mirrored = "false";
        this.var__main_lastcolor = "-1";
        this.var__main_fontspath = "\\Windows\\Fonts";
        this.var__main_alerted = "0";
        this.var__main_logicalpixelsx = "0";
        this.var__main_logicalpixelsy = "0";
        this.var__main_resx = "0";
        this.var__main_resy = "0";
        this.var__main_controls = new string[0];
        this.var__main_subkeys = new string[0];
        this.var__main_values = new string[0];
        this.var__main_juststarted = "true";
        this.var__main_msgsubj = "";
        this.var__main_msgbody = "";
        this.var__main_msgtimeout = "0";
        this.var__main_mainsetupfile = "CruiseController.settings";
        this.var__main_logfile = "CruiseController.log";
        this.var__main_moving = "false";
        // usagedate holds the start time as a tick count in string form.
        this.var__main_usagedate = System.DateTime.Now.Ticks.ToString(cul);
        this.var__main_s0 = "0";
        this.var__main_s1 = "0";
        this.var__main_counter60sec = "300";
        this.var__main_satelliteusedcount = "0";
        this.var__main_regn0 = new string[0];
        this.var__main_regn1 = new string[0];
        this.var__main_regn2 = new string[0];
        this.var__reminder_edittable = new string[7];
        this.var__reminder_tabcol = "";
        this.var__reminder_tabrow = "";
        this.var__reminder_res = new string[4];
        this.var__reminder_poi1 = new string[2];
        this.var__reminder_poi2 = new string[2];
        
        return "";
    }
    /// <summary>
    /// Handles the GPS polling timer tick. The timer is switched off for the whole read and
    /// switched back on at the end, so a slow read (GetGpsData can wait up to 60000 ms) never
    /// overlaps the next tick. If an exception is thrown after that point, the handler stores the
    /// stage in err__main_timergetgps_tick and calls itself once. The second pass sees the flag
    /// equal to 1, clears it and only writes the driver-error line to the log. Note that this path
    /// leaves the timer disabled.
    /// </summary>
    private string __main_timergetgps_tick() {
        int errorStep = 0;
        try {
            // True only on the retry that follows a caught exception. The flag is reset here so
            // that the next normal tick reads the GPS again.
            if (err__main_timergetgps_tick > 0 && err__main_timergetgps_tick == 1) {
                err__main_timergetgps_tick = 0;
            }
            else {
                System.Windows.Forms.Application.DoEvents();
                this.__main_timergetgps.Enabled = false;
                // From here on, failures are handled by the self-retry below and do not produce an
                // error dialog. Before this point, an exception goes to ShowError.
                errorStep = 1;
                this.__main_gps.GetDeviceData();
                if (this.__main_gps.GetGpsData(60000)) {
                    // A fix is treated as usable only when the satellite count is valid and at
                    // least 3. With fewer satellites the last position is reset to "0","0", so the
                    // next usable fix always counts as a change and gets logged.
                    if (this.__main_gps.SatelliteUsedCount.ToString(cul) != this.__main_gps.InvalidData.ToString(cul) && this.__main_gps.SatelliteUsedCount > 2) {
                        // LCompareEqual treats a stored "" as equal to "0". On the first pass the
                        // field is already "0" from _globals, so a reading of 0 would not be
                        // logged. Only changes in the count add a log line.
                        if (!(this.LCompareEqual(this.var__main_satelliteusedcount, this.__main_gps.SatelliteUsedCount.ToString(cul)))) {
                            this.__main_txtlog.Text = new DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul) + ": " + this.__main_gps.SatelliteUsedCount.ToString(cul) + " спутников на связи\r\n" + this.__main_txtlog.Text;
                            System.Windows.Forms.Application.DoEvents();
                            this.var__main_satelliteusedcount = this.__main_gps.SatelliteUsedCount.ToString(cul); 
                        }
                        // Set on every usable fix. Nothing in this handler reads it.
                        this.var__main_coldstarted = "true";
                        // A new position is logged when either latitude or longitude differs from
                        // the last one logged. Identical fixes are skipped, which keeps the log
                        // from filling while the car stands still.
                        if (!(this.LCompareEqual(this.var__main_lastgpsx,this.__main_gps.Latitude.ToString(cul)) && this.LCompareEqual(this.var__main_lastgpsy,this.__main_gps.Longitude.ToString(cul)))) {
                            this.var__main_lastgpsx = this.__main_gps.Latitude.ToString(cul);
                            this.var__main_lastgpsy = this.__main_gps.Longitude.ToString(cul);
                            this.__main_txtlog.Text = new DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul) + ": " + this.var__main_lastgpsx + ","  +this.var__main_lastgpsy + "\r\n" + this.__main_txtlog.Text;
                            System.Windows.Forms.Application.DoEvents();
                        }
                        // Speed is shown only when the driver reports a valid value. A position
                        // without speed still updates the log above.
                        if (this.__main_gps.Speed.ToString(cul) != this.__main_gps.InvalidData.ToString(cul)) {
                            this.__main_displaygps();
                        }
                    }
                    else {
                        this.var__main_lastgpsx = "0";
                        this.var__main_lastgpsy = "0";
                    }
                }
                this.__main_timergetgps.Enabled = true;
                return "";
            }
            this.__main_txtlog.Text = new DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul) + ": Ошибка получения данных от GPS драйвера\r\n" + this.__main_txtlog.Text;
            System.Windows.Forms.Application.DoEvents();
            return "";
        }
        catch(Exception e) {
            // errorStep is 0 if the failure happened before the timer was disabled. In that case
            // the error is shown to the user. Otherwise the handler recurses once with the stage
            // flag set, and the retry pass only logs the failure.
            if (errorStep > 0) {
                lastError = e;
                err__main_timergetgps_tick = errorStep;
                // localVars is cleared before the recursive call so the retry starts without
                // locals left over from the failed pass.
                localVars = new string[0];
                return this.__main_timergetgps_tick();
            }
            else {
                this.ShowError(e, "__main_timergetgps_tick");
                return "";
            }
        }
    }
    private string __main_mnuhide_click() {
        try {
            // The Today screen is shown only on Windows CE. On a desktop run cPPC is "false" and
            // the menu item does nothing. The form caption is cleared first.
            if (this.cPPC.ToLower(cul) == "true") {
                this.__main_frmmain.Text = "";
                this.__main_hw.ShowTodayScreen();
            }
            
            return "";
        }
        catch(Exception e) {
            this.ShowError(e, "__main_mnuhide_click");
            return "";
        }
    }
    /// <summary>
    /// Keeps the second speed-limit combo strictly between the first and third by list position.
    /// The combos are assumed to list speeds in ascending order, so a higher index means a higher
    /// limit. Example: with cbop1 at index 2 and cbop3 at index 5, choosing index 5 for cbop2 snaps
    /// it to 4, and choosing 1 snaps it to 3.
    /// </summary>
    private string __main_cbop2_selectionchanged(string var__main_index, string var__main_value) {
        try {
            // The upper bound is checked first. If cbop1 and cbop3 sit only one index apart, the
            // second check moves cbop2 back up to cbop1+1, which equals cbop3. In that case the
            // lower-bound rule wins.
            if ((this.__main_cbop2.SelectedIndex) >= (this.__main_cbop3.SelectedIndex)) {
                // Assigning SelectedIndex may raise this selection-changed event again. The
                // reassigned value already satisfies this bound, so the re-entry does not correct
                // it again.
                this.__main_cbop2.SelectedIndex = ((this.__main_cbop3.SelectedIndex) - (1));
                this.__main_txtlog.Text = new DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul) + ": Предыдущий предел скорости должен быть ниже последующих.\r\n" + this.__main_txtlog.Text;
                System.Windows.Forms.Application.DoEvents();
                this.__main_txtlog.Focus();
                // ding.wav is looked up in the program folder, which b4pdir points to after the
                // "file:\" prefix is removed in the constructor.
                this.Other.Sound(Path.Combine(b4pdir, "ding.wav"));
            }
            if ((this.__main_cbop2.SelectedIndex) <= (this.__main_cbop1.SelectedIndex)) {
                this.__main_cbop2.SelectedIndex = ((this.__main_cbop1.SelectedIndex) + (1));
                this.__main_txtlog.Text = new DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul) + ": Следующий предел скорости должен быть выше предыдущих.\r\n" + this.__main_txtlog.Text;
                System.Windows.Forms.Application.DoEvents();
                this.__main_txtlog.Focus();
                this.Other.Sound(Path.Combine(b4pdir, "ding.wav"));
            }
            return "";
        }
        catch(Exception e) {
            this.ShowError(e, "__main_cbop2_selectionchanged");
            return "";
        }
    }
    private string __main_mnucity_click() {
        try {
            // Toggles the city-mode menu check. Turning it on also clears the silent option, so
            // city mode and silent are never both checked after this handler runs.
            this.__main_mnucity.Checked = !this.__main_mnucity.Checked;
            if (this.__main_mnucity.Checked) {
                this.__main_mnusilent.Checked = false;
            }
            return "";
        }
        catch(Exception e) {
            this.ShowError(e, "__main_mnucity_click");
            return "";
        }
    }
    /// <summary>
    /// Shows a notice when the export form opens without a serial number, so the user knows only
    /// the last few track points are kept.
    /// </summary>
    private string __gpsexport_frmexport_show() {
        try {
            if (this.LCompareEqual(this.var__main_sn, "")) System.Windows.Forms.MessageBox.Show("Без регистрации сохраняется только несколько последних точек трека.", "Shareware:", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1).ToString(cul);
            return "";
        }
        catch(Exception e) {
            this.ShowError(e, "__gpsexport_frmexport_show");
            return "";
        }
    }
    private string __main_mnusavetrack_click() {
        try {
            this.__gpsexport_frmexport.show();
            return "";
        }
        catch(Exception e) {
            this.ShowError(e, "__main_mnusavetrack_click");
            return "";
        }
    }
    private string __main_mnuabout_click() {
        try {
            this.__cruisecontrollerabout_frmabout.show();
            return "";
        }
        catch(Exception e) {
            this.ShowError(e, "__main_mnuabout_click");
            return "";
        }
    }
    /// <summary>
    /// Appends the current GPS fix to the export table and selects the new last row. Without a
    /// serial number the table is capped, so only the latest few points are kept.
    /// </summary>
    private string __gpsexport_addtrackpoint() {
        try {
            // The speed column is Speed × miles × corr followed by the unit label text. An empty
            // miles or corr string counts as 0 and gives a speed of 0. Example: Speed 10, miles
            // 1.852 and corr 1 give "18.52" followed by the unit text. The date cell is left blank
            // and the time uses timeFormat, so rows carry only hours and minutes.
            this.__gpsexport_tbldb.AddRow(new object[]{this.var__gpsexport_id, this.var__gpsexport_name, this.__main_gps.Latitude.ToString(cul), this.__main_gps.Longitude.ToString(cul), (this.__main_gps.Speed * (this.var__main_miles==""?0:double.Parse(this.var__main_miles,cul)) * (this.var__main_corr==""?0:double.Parse(this.var__main_corr,cul))).ToString(cul)+this.__main_lblmiles.Text, new DateTime(System.DateTime.Now.Ticks).ToString(this.timeFormat, cul), "", this.var__gpsexport_heading, "-", this.var__gpsexport_sealevelaltitude});
            // Moves the grid cursor to the new last row while keeping the current column. The
            // column style at the current position is mapped back to its DataTable column ordinal,
            // so the grid and table column orders may differ.
            this.__gpsexport_tbldb.CurrentCell = new System.Windows.Forms.DataGridCell((this.__gpsexport_tbldb.dataTable.DefaultView.Count - 1), this.__gpsexport_tbldb.dataTable.Columns[this.__gpsexport_tbldb.TableStyles[0].GridColumnStyles[this.__gpsexport_tbldb.CurrentCell.ColumnNumber].MappingName].Ordinal);
            // The check runs after the add. Once a 21st row appears the oldest one is dropped, so
            // an unregistered table holds at most 20 points.
            if (this.LCompareEqual(this.var__main_sn,"") && this.__gpsexport_tbldb.dataTable.DefaultView.Count > 20) {
                this.__gpsexport_tbldb.dataTable.DefaultView[0].Delete();
                // AcceptChanges commits the delete so the deleted row leaves the view. This keeps
                // the count checked on the next call accurate.
                this.__gpsexport_tbldb.dataTable.AcceptChanges();
            }
            return "";
        }
        catch(Exception e) {
            this.ShowError(e, "__gpsexport_addtrackpoint");
            return "";
        }
    }
    
    
}
}
