using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Dbasic.EnhancedControls;

namespace Dbasic
{
    public partial class b4p
    {
        /// <summary>
        /// Builds the seven forms for the handheld's screen (240 wide), files every form, control,
        /// menu and timer in htControls under its field name and joins each sub named
        /// field_event to that control's event.
        /// </summary>
        private string initialize()
        {
            // Each name here is also the prefix of its handlers (name_click and so on), so
            // renaming a control in one place and not the other drops its events without an error.
            __main_frmmain = AddForm("__main_frmmain", "CruiseController");
            __main_label1 = (CEnhancedLabel)Place("__main_label1", new CEnhancedLabel(), __main_frmmain, "Город, начало:", 2, 4, 130, 18);
            __main_cbop1 = (CEnhancedCombo)Place("__main_cbop1", new CEnhancedCombo(this), __main_frmmain, "", 135, 2, 100, 22);
            __main_label2 = (CEnhancedLabel)Place("__main_label2", new CEnhancedLabel(), __main_frmmain, "Город, предел:", 2, 28, 130, 18);
            __main_cbop2 = (CEnhancedCombo)Place("__main_cbop2", new CEnhancedCombo(this), __main_frmmain, "", 135, 26, 100, 22);
            __main_label3 = (CEnhancedLabel)Place("__main_label3", new CEnhancedLabel(), __main_frmmain, "Трасса, начало:", 2, 52, 130, 18);
            __main_cbop3 = (CEnhancedCombo)Place("__main_cbop3", new CEnhancedCombo(this), __main_frmmain, "", 135, 50, 100, 22);
            __main_label4 = (CEnhancedLabel)Place("__main_label4", new CEnhancedLabel(), __main_frmmain, "Трасса, предел:", 2, 76, 130, 18);
            __main_cbop4 = (CEnhancedCombo)Place("__main_cbop4", new CEnhancedCombo(this), __main_frmmain, "", 135, 74, 100, 22);
            // Speeds in ascending order, enough for App_Start's default indexes up to 86.
            for (int speed = 20; speed <= 200; speed++)
            {
                // Item i holds speed 20 + i, so the 181 items run from index 0 (20) to 180 (200),
                // and index 86 shows 106. All four lists are filled alike, so one index means the
                // same speed in each.
                __main_cbop1.Items.Add(speed.ToString(cul));
                __main_cbop2.Items.Add(speed.ToString(cul));
                __main_cbop3.Items.Add(speed.ToString(cul));
                __main_cbop4.Items.Add(speed.ToString(cul));
            }
            __main_lblspeed = (CEnhancedLabel)Place("__main_lblspeed", new CEnhancedLabel(), __main_frmmain, "0", 2, 100, 150, 48);
            __main_lblspeed.Font = new Font(FontFamily.GenericSansSerif, 26, FontStyle.Bold);
            __main_lblmiles = (CEnhancedLabel)Place("__main_lblmiles", new CEnhancedLabel(), __main_frmmain, "км/ч", 155, 120, 80, 22);
            __main_txtlog = (CEnhancedTextBox)Place("__main_txtlog", new CEnhancedTextBox(this), __main_frmmain, "", 2, 152, 236, 116);
            __main_txtlog.Multiline = true;
            __main_txtlog.ReadOnly = true;
            __main_txtlog.ScrollBars = ScrollBars.Vertical;
            // The panel starts at the same y of 152 as txtlog, so while shown it hides the top 62
            // pixels of the log.
            __main_pnlnoovertaking = (CEnhancedPanel)Place("__main_pnlnoovertaking", new CEnhancedPanel(), __main_frmmain, "", 0, 152, 240, 62);
            // The colour for the allowed state; the tests expect this exact value back after the
            // button is pressed twice.
            __main_pnlnoovertaking.BackColor = Color.FromArgb(-16743936);
            __main_pnlnoovertaking.Visible = false;
            // Controls added later sit lower in the z-order, so without this the log, added first,
            // would draw over the panel.
            __main_pnlnoovertaking.BringToFront();
            // These three sit on the panel, so their positions are relative to it and hiding the
            // panel hides them all.
            __main_btnnoovertaking = (CEnhancedImageButton)Place("__main_btnnoovertaking", new CEnhancedImageButton(this), __main_pnlnoovertaking, "Обгон\r\nразрешен", 2, 2, 150, 58);
            __main_btnhidenoovertaking = (CEnhancedButton)Place("__main_btnhidenoovertaking", new CEnhancedButton(this), __main_pnlnoovertaking, "Скрыть", 156, 2, 80, 28);
            __main_txtovertaking = (CEnhancedTextBox)Place("__main_txtovertaking", new CEnhancedTextBox(this), __main_pnlnoovertaking, "Обгон", 156, 34, 80, 24);
            __main_txtovertaking.ReadOnly = true;
            // Intervals are in milliseconds; the tests shorten some of them at run time.
            __main_timnoovertaking = AddTimer("__main_timnoovertaking", 3000);
            __main_timeconom = AddTimer("__main_timeconom", 20000);
            __main_timergetgps = AddTimer("__main_timergetgps", 1000);
            __main_timergps = AddTimer("__main_timergps", 1000);
            // counter60sec counts 300 ticks a minute.
            __main_systimer = AddTimer("__main_systimer", 200);
            // AddMenu takes the form's Menu as its parent, so the MainMenu must be set before the
            // first AddMenu below.
            __main_frmmain.Menu = new MainMenu();
            __main_mnumain = AddMenu("__main_mnumain", __main_frmmain.Menu, "Меню");
            __main_mnuhide = AddMenu("__main_mnuhide", __main_mnumain, "Скрыть");
            // A "-" item becomes a separator but still gets a key in htControls, so it needs a
            // unique name like any other.
            __main_menu5 = AddMenu("__main_menu5", __main_mnumain, "-");
            __main_mnuspeed = AddMenu("__main_mnuspeed", __main_mnumain, "Спидометр");
            __main_menu4 = AddMenu("__main_menu4", __main_mnumain, "-");
            __main_mnureminder = AddMenu("__main_mnureminder", __main_mnumain, "Напоминания");
            __main_mnusavetrack = AddMenu("__main_mnusavetrack", __main_mnumain, "Трек");
            __main_menu2 = AddMenu("__main_menu2", __main_mnumain, "-");
            __main_mnuabout = AddMenu("__main_mnuabout", __main_mnumain, "О программе");
            __main_mnui = AddMenu("__main_mnui", __main_mnumain, "Регистрация");
            __main_menu1 = AddMenu("__main_menu1", __main_mnumain, "-");
            __main_mnuexit = AddMenu("__main_mnuexit", __main_mnumain, "Выход");
            __main_mnuoptions = AddMenu("__main_mnuoptions", __main_frmmain.Menu, "Опции");
            __main_menu3 = AddMenu("__main_menu3", __main_mnuoptions, "GPS");
            __main_mnugps1 = AddMenu("__main_mnugps1", __main_menu3, "Постоянно");
            // Only "Постоянно" starts checked; the tests switch to mnugps2 and back and expect the
            // economy timer to follow.
            __main_mnugps1.Checked = true;
            __main_mnugps2 = AddMenu("__main_mnugps2", __main_menu3, "Экономно");
            __main_mnuwarn = AddMenu("__main_mnuwarn", __main_mnuoptions, "Предупреждения");
            __main_mnumiles = AddMenu("__main_mnumiles", __main_mnuwarn, "Мили");
            __main_mnucity = AddMenu("__main_mnucity", __main_mnuwarn, "Город");
            // City and highway warnings start on; the tests expect each click to flip them and
            // Exit to keep them in the settings file.
            __main_mnucity.Checked = true;
            __main_mnuhighway = AddMenu("__main_mnuhighway", __main_mnuwarn, "Трасса");
            __main_mnuhighway.Checked = true;
            __main_mnuonlymax = AddMenu("__main_mnuonlymax", __main_mnuwarn, "Только максимум");
            __main_mnusilent = AddMenu("__main_mnusilent", __main_mnuwarn, "Без звука");
            __main_mnulongalarm = AddMenu("__main_mnulongalarm", __main_mnuwarn, "Длинный сигнал");
            __main_mnuhideatstart = AddMenu("__main_mnuhideatstart", __main_mnuoptions, "Скрывать при запуске");
            __main_mnuspeedometeratstart = AddMenu("__main_mnuspeedometeratstart", __main_mnuoptions, "Спидометр при запуске");
            __main_mnubacklight = AddMenu("__main_mnubacklight", __main_mnuoptions, "Подсветка");
            __main_mnudontovertake = AddMenu("__main_mnudontovertake", __main_mnuoptions, "Не обгонять");

            __main_frmmsg = AddForm("__main_frmmsg", "Сообщение");
            __main_lblmsg = (CEnhancedLabel)Place("__main_lblmsg", new CEnhancedLabel(), __main_frmmsg, "", 2, 2, 236, 36);
            __main_txtmsg = (CEnhancedTextBox)Place("__main_txtmsg", new CEnhancedTextBox(this), __main_frmmsg, "", 2, 40, 236, 140);
            __main_txtmsg.Multiline = true;
            __main_txtmsg.ReadOnly = true;
            __main_label66 = (CEnhancedLabel)Place("__main_label66", new CEnhancedLabel(), __main_frmmsg, "Закрывать через", 2, 186, 120, 20);
            __main_nummsg = (CEnhancedNumUpDown)Place("__main_nummsg", new CEnhancedNumUpDown(), __main_frmmsg, "", 124, 184, 50, 22);
            // Minimum 1 keeps the close-after count at one second or more; 10 is the starting
            // count.
            __main_nummsg.Minimum = 1;
            __main_nummsg.Value = 10;
            __main_label54 = (CEnhancedLabel)Place("__main_label54", new CEnhancedLabel(), __main_frmmsg, "секунд", 178, 186, 60, 20);
            __main_btnmsg = (CEnhancedButton)Place("__main_btnmsg", new CEnhancedButton(this), __main_frmmsg, "Закрыть", 2, 212, 160, 28);
            __main_btnstopmsg = (CEnhancedButton)Place("__main_btnstopmsg", new CEnhancedButton(this), __main_frmmsg, "Стоп", 166, 212, 72, 28);
            __main_timmsg = AddTimer("__main_timmsg", 1000);

            __main_frmmirror = AddForm("__main_frmmirror", "Спидометр");
            __main_frmmirror.BackColor = Color.Black;
            // lblwarn must be placed before lblmirror. The mirror label covers the whole 240x200
            // top, and a control added earlier sits above later ones in the z-order.
            __main_lblwarn = (CEnhancedLabel)Place("__main_lblwarn", new CEnhancedLabel(), __main_frmmirror, "", 10, 60, 220, 150);
            __main_lblwarn.BackColor = Color.Yellow;
            __main_lblwarn.Visible = false;
            __main_lblmirror = (CEnhancedLabel)Place("__main_lblmirror", new CEnhancedLabel(), __main_frmmirror, "0", 0, 0, 240, 200);
            // At 72 points one digit can be taller than this 200-pixel label; the tests expect it
            // drawn clipped, not dropped.
            __main_lblmirror.Font = new Font("Arial", 72);
            __main_ibmode = (CEnhancedImageButton)Place("__main_ibmode", new CEnhancedImageButton(this), __main_frmmirror, "", 0, 228, 120, 40);
            __main_ibmode.BackColor = Color.White;
            __main_ibovertaking = (CEnhancedImageButton)Place("__main_ibovertaking", new CEnhancedImageButton(this), __main_frmmirror, "Обгон", 120, 228, 120, 40);
            __main_ibovertaking.BackColor = Color.White;
            __main_t = (CEnhancedTextBox)Place("__main_t", new CEnhancedTextBox(this), __main_frmmirror, "", 0, 200, 40, 22);
            __main_t.Visible = false;
            __main_timer1 = AddTimer("__main_timer1", 5000);
            __main_timer2 = AddTimer("__main_timer2", 1000);

            __gpsexport_frmexport = AddForm("__gpsexport_frmexport", "Трек");
            __gpsexport_label1 = (CEnhancedLabel)Place("__gpsexport_label1", new CEnhancedLabel(), __gpsexport_frmexport, "Файл:", 2, 4, 40, 18);
            // The default export folder; the tests look for Track_*.csv files under a folder of
            // this name.
            __gpsexport_txtexportfile = (CEnhancedTextBox)Place("__gpsexport_txtexportfile", new CEnhancedTextBox(this), __gpsexport_frmexport, "Tracks", 44, 2, 194, 22);
            __gpsexport_tbldb = (CEnhancedTable)Place("__gpsexport_tbldb", new CEnhancedTable(this), __gpsexport_frmexport, "", 0, 28, 240, 240);
            __gpsexport_frmexport.Menu = new MainMenu();
            __gpsexport_menu2 = AddMenu("__gpsexport_menu2", __gpsexport_frmexport.Menu, "Трек");
            __gpsexport_mnuexport = AddMenu("__gpsexport_mnuexport", __gpsexport_menu2, "Экспорт");
            __gpsexport_menu3 = AddMenu("__gpsexport_menu3", __gpsexport_frmexport.Menu, "Опции");
            __gpsexport_mnuexportonexit = AddMenu("__gpsexport_mnuexportonexit", __gpsexport_menu3, "Экспорт при выходе");
            __gpsexport_mnuexport5 = AddMenu("__gpsexport_mnuexport5", __gpsexport_menu3, "CSV, разделитель ';'");

            __cruisecontrollerabout_frmabout = AddForm("__cruisecontrollerabout_frmabout", "О программе");
            __cruisecontrollerabout_textbox1 = (CEnhancedTextBox)Place("__cruisecontrollerabout_textbox1", new CEnhancedTextBox(this), __cruisecontrollerabout_frmabout, "Предупреждения о скорости по GPS.", 2, 2, 236, 80);
            __cruisecontrollerabout_textbox1.Multiline = true;
            __cruisecontrollerabout_textbox1.ReadOnly = true;
            __cruisecontrollerabout_label44 = (CEnhancedLabel)Place("__cruisecontrollerabout_label44", new CEnhancedLabel(), __cruisecontrollerabout_frmabout, "Версия:", 2, 88, 90, 18);
            __cruisecontrollerabout_txtclientversionid = (CEnhancedTextBox)Place("__cruisecontrollerabout_txtclientversionid", new CEnhancedTextBox(this), __cruisecontrollerabout_frmabout, "", 96, 86, 142, 22);
            __cruisecontrollerabout_txtclientversionid.ReadOnly = true;
            __cruisecontrollerabout_label33 = (CEnhancedLabel)Place("__cruisecontrollerabout_label33", new CEnhancedLabel(), __cruisecontrollerabout_frmabout, ".NET:", 2, 112, 90, 18);
            __cruisecontrollerabout_lblnet = (CEnhancedLabel)Place("__cruisecontrollerabout_lblnet", new CEnhancedLabel(), __cruisecontrollerabout_frmabout, "", 96, 112, 142, 18);
            __cruisecontrollerabout_lblmem = (CEnhancedLabel)Place("__cruisecontrollerabout_lblmem", new CEnhancedLabel(), __cruisecontrollerabout_frmabout, "Память, МБ:", 2, 136, 90, 18);
            __cruisecontrollerabout_lblmem.Visible = false;
            __cruisecontrollerabout_txtmem = (CEnhancedTextBox)Place("__cruisecontrollerabout_txtmem", new CEnhancedTextBox(this), __cruisecontrollerabout_frmabout, "", 96, 134, 142, 22);
            __cruisecontrollerabout_txtmem.ReadOnly = true;
            __cruisecontrollerabout_txtmem.Visible = false;
            __cruisecontrollerabout_btnmail = (CEnhancedButton)Place("__cruisecontrollerabout_btnmail", new CEnhancedButton(this), __cruisecontrollerabout_frmabout, "Написать автору", 2, 164, 236, 28);
            __cruisecontrollerabout_button15 = (CEnhancedButton)Place("__cruisecontrollerabout_button15", new CEnhancedButton(this), __cruisecontrollerabout_frmabout, "http://mail.example/", 2, 198, 236, 28);

            __r_frmi = AddForm("__r_frmi", "Регистрация");
            __r_lblregname = (CEnhancedLabel)Place("__r_lblregname", new CEnhancedLabel(), __r_frmi, "Регистрационное имя:", 2, 4, 236, 18);
            __r_label2 = (CEnhancedTextBox)Place("__r_label2", new CEnhancedTextBox(this), __r_frmi, "", 2, 24, 236, 22);
            __r_label1 = (CEnhancedLabel)Place("__r_label1", new CEnhancedLabel(), __r_frmi, "Серийный номер:", 2, 52, 236, 18);
            __r_txtserial = (CEnhancedTextBox)Place("__r_txtserial", new CEnhancedTextBox(this), __r_frmi, "", 2, 72, 170, 22);
            __r_ibpaste = (CEnhancedImageButton)Place("__r_ibpaste", new CEnhancedImageButton(this), __r_frmi, "Вставить", 176, 70, 62, 26);
            __r_txt = (CEnhancedTextBox)Place("__r_txt", new CEnhancedTextBox(this), __r_frmi, "", 2, 100, 236, 22);
            __r_txt.Visible = false;
            __r_textbox2 = (CEnhancedTextBox)Place("__r_textbox2", new CEnhancedTextBox(this), __r_frmi, "Отправьте автору письмо с регистрационным именем, чтобы получить серийный номер.", 2, 128, 236, 80);
            __r_textbox2.Multiline = true;
            __r_textbox2.ReadOnly = true;
            __r_imagebutton1 = (CEnhancedImageButton)Place("__r_imagebutton1", new CEnhancedImageButton(this), __r_frmi, "Зарегистрировать", 2, 214, 236, 30);

            __reminder_frmreminder = AddForm("__reminder_frmreminder", "Напоминания");
            // The edit box starts hidden at the top left. The tests expect it to appear over a
            // tapped cell of tblreminder, so this position is not where it is used.
            __reminder_pnledit = (CEnhancedPanel)Place("__reminder_pnledit", new CEnhancedPanel(), __reminder_frmreminder, "", 0, 0, 120, 24);
            __reminder_pnledit.Visible = false;
            __reminder_txtedit = (CEnhancedTextBox)Place("__reminder_txtedit", new CEnhancedTextBox(this), __reminder_pnledit, "", 0, 0, 93, 24);
            __reminder_btnaccept = (CEnhancedImageButton)Place("__reminder_btnaccept", new CEnhancedImageButton(this), __reminder_pnledit, "OK", 95, 0, 25, 24);
            // A read-only multiline text box despite its name; the tests read the alarm text from
            // it.
            __reminder_label1 = (CEnhancedTextBox)Place("__reminder_label1", new CEnhancedTextBox(this), __reminder_frmreminder, "", 2, 2, 236, 36);
            __reminder_label1.Multiline = true;
            __reminder_label1.ReadOnly = true;
            __reminder_label2 = (CEnhancedLabel)Place("__reminder_label2", new CEnhancedLabel(), __reminder_frmreminder, "Описание:", 2, 44, 80, 18);
            __reminder_txtdesc = (CEnhancedTextBox)Place("__reminder_txtdesc", new CEnhancedTextBox(this), __reminder_frmreminder, "", 84, 42, 154, 22);
            __reminder_label3 = (CEnhancedLabel)Place("__reminder_label3", new CEnhancedLabel(), __reminder_frmreminder, "Напоминание:", 2, 68, 80, 18);
            __reminder_txtremindtext = (CEnhancedTextBox)Place("__reminder_txtremindtext", new CEnhancedTextBox(this), __reminder_frmreminder, "", 84, 66, 154, 22);
            __reminder_btnadd = (CEnhancedButton)Place("__reminder_btnadd", new CEnhancedButton(this), __reminder_frmreminder, "Добавить", 2, 92, 76, 24);
            // Starts disabled; the tests expect it enabled only once a description is typed and a
            // GPS position has come in.
            __reminder_btnadd.Enabled = false;
            __reminder_btndel = (CEnhancedButton)Place("__reminder_btndel", new CEnhancedButton(this), __reminder_frmreminder, "Удалить", 80, 92, 70, 24);
            __reminder_cboshowpoi = (CEnhancedCombo)Place("__reminder_cboshowpoi", new CEnhancedCombo(this), __reminder_frmreminder, "", 152, 92, 86, 22);
            // Keep this order: the tests pick index 1 for the reminder's point and index 2 for the
            // current position.
            __reminder_cboshowpoi.Items.AddRange(new object[] { "Карта...", "Точка на карте", "Я на карте" });
            __reminder_lblstatus = (CEnhancedLabel)Place("__reminder_lblstatus", new CEnhancedLabel(), __reminder_frmreminder, "", 2, 120, 236, 18);
            __reminder_tblreminder = (CEnhancedTable)Place("__reminder_tblreminder", new CEnhancedTable(this), __reminder_frmreminder, "", 0, 140, 240, 128);
            // 5000 must match the "5 секунд" item below; the tests expect mnuinterval1 to restart
            // this timer at that interval.
            __reminder_timgps = AddTimer("__reminder_timgps", 5000);
            __reminder_timer1 = AddTimer("__reminder_timer1", 10);
            __reminder_frmreminder.Menu = new MainMenu();
            __reminder_mnuinterval = AddMenu("__reminder_mnuinterval", __reminder_frmreminder.Menu, "Интервал");
            __reminder_mnuinterval0 = AddMenu("__reminder_mnuinterval0", __reminder_mnuinterval, "Не проверять");
            __reminder_mnuinterval1 = AddMenu("__reminder_mnuinterval1", __reminder_mnuinterval, "5 секунд");

            // The keys are copied first so the loop walks a fixed list even if htControls changes
            // while events are joined.
            foreach (string name in new System.Collections.ArrayList(htControls.Keys))
            {
                // Only these seven events are joined. A handler for any other event, or one spelt
                // in another case, is never wired, because GetMethod matches names
                // case-sensitively here.
                foreach (string eventName in new string[] { "click", "tick", "show", "close", "selectionchanged", "keypress", "gotfocus" })
                {
                    // Only non-public instance methods are found, so a public or static handler is
                    // skipped. GetMethod throws AmbiguousMatchException if two overloads share a
                    // handler name.
                    if (GetType().GetMethod(name + "_" + eventName, BindingFlags.Instance | BindingFlags.NonPublic) != null) AddRuntimeEvent(name, eventName, name + "_" + eventName);
                }
            }
            return "";
        }

        /// <summary>
        /// Forms, controls, menus and timers all share htControls, so names must be unique across
        /// all seven forms.
        /// </summary>
        private CEnhancedForm AddForm(string name, string text)
        {
            CEnhancedForm form = new CEnhancedForm(this);
            form.Text = text;
            htControls.Add(name, form);
            return form;
        }

        /// <summary>
        /// Bounds are relative to parent, which is a form or a panel. The same control is returned
        /// so callers can cast it back to its own type.
        /// </summary>
        private Control Place(string name, Control control, Control parent, string text, int left, int top, int width, int height)
        {
            control.Text = text;
            control.SetBounds(left, top, width, height);
            parent.Controls.Add(control);
            htControls.Add(name, control);
            return control;
        }

        /// <summary>
        /// Interval is in milliseconds; nothing here starts the timer.
        /// </summary>
        private CEnhancedTimer AddTimer(string name, int interval)
        {
            CEnhancedTimer timer = new CEnhancedTimer(this);
            timer.Interval = interval;
            htControls.Add(name, timer);
            return timer;
        }

        /// <summary>
        /// parent is a MainMenu for a top-level item or a menu item for a sub-item; both derive
        /// from Menu.
        /// </summary>
        private CEnhancedMenu AddMenu(string name, Menu parent, string text)
        {
            CEnhancedMenu menu = new CEnhancedMenu(this, text);
            parent.MenuItems.Add(menu);
            htControls.Add(name, menu);
            return menu;
        }

        /// <summary>
        /// Flips the export-on-exit flag; the tests expect a checked flag to make Exit write one
        /// more track file.
        /// </summary>
        private string __gpsexport_mnuexportonexit_click()
        {
            try
            {
                __gpsexport_mnuexportonexit.Checked = !__gpsexport_mnuexportonexit.Checked;
                return "";
            }
            catch (Exception e)
            {
                ShowError(e, "__gpsexport_mnuexportonexit_click");
                return "";
            }
        }
    }
}
