/*
 * Saves the application's settings and state when the main form closes, records GPS trace points,
 * and prepares the reminder form. The two stream wrappers let a writer or reader be stored in
 * htStreams under a key and closed through IStream without knowing its type. The close handler
 * writes a settings file line by line, closes the GPS, saves the reminder table and writes the
 * log. If a step fails, it records how far it got and calls itself again to resume from there. The
 * trace-point method works out the next ID and name, then adds a point only when the position has
 * changed.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Dbasic.EnhancedControls;

namespace Dbasic
{
	/// <summary>
	/// Gives readers and writers one Close to call after a cast; the inherited stream Close
	/// satisfies it.
	/// </summary>
	public interface IStream
	{
		void Close();
	}

	public class CStreamWriter : StreamWriter, IStream
	{
		public CStreamWriter(string path, bool append, Encoding encoding) : base(path, append, encoding)
		{
		}
	}

	public class CStreamReader : StreamReader, IStream
	{
		public CStreamReader(string path, Encoding encoding) : base(path, encoding)
		{
		}
	}

	public partial class b4p
	{
		private string __main_frmmain_close() 
		{
			string sTmp="";
			int iCurrentLine=0;
			try
			{
				int iResume=0;
				// A value above zero means this call is a resume after a failure. sTmp is restored
				// from localVars, which the catch block filled.
				if (err__main_frmmain_close>0) 
				{
					sTmp=localVars[0];
					if (err__main_frmmain_close==1 || err__main_frmmain_close==2) 
					{
						iResume=err__main_frmmain_close;
						err__main_frmmain_close=0;
					}
				}
				// Resume code 2 means a failure at or after the settings write. That includes
				// closing the GPS, saving reminders and writing the log, and all of them show the
				// settings-file message.
				if (iResume==2) 
				{
					MessageBox.Show("''"+var__main_mainsetupfile+"''","Ошибка записи файла:",MessageBoxButtons.OK,MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);
					// Closes and removes the partly written stream so the key is free for later
					// use.
					if (htStreams.Contains("_main_ms1")) 
					{
						((IStream)htStreams["_main_ms1"]).Close();
						htStreams.Remove("_main_ms1");
						System.GC.Collect();
					}
					return "";
				}
				// Only a fresh call runs the export and the tray-icon removal. Resume code 1 skips
				// both and retries from the settings write.
				if (iResume==0) 
				{
					if (__gpsexport_mnuexportonexit.Checked) 
					{
						__gpsexport_mnuexport_click();
					}
					iCurrentLine=1;
					__main_ni.Remove();
				}
				iCurrentLine=2;
				// The line order is the file layout. Combo boxes write their SelectedIndex, and
				// menu checks write lowercase "true" or "false".
				htStreams.Add("_main_ms1",new CStreamWriter(Path.Combine(b4pdir,var__main_mainsetupfile),false,Encoding.UTF8));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_cbop4.SelectedIndex.ToString(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_cbop3.SelectedIndex.ToString(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_cbop2.SelectedIndex.ToString(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_cbop1.SelectedIndex.ToString(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_mnuonlymax.Checked.ToString(cul).ToLower(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_mnusavetrack.Checked.ToString(cul).ToLower(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_mnuhideatstart.Checked.ToString(cul).ToLower(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(var__main_usagedate);
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_mnusilent.Checked.ToString(cul).ToLower(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(var__main_sn);
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_mnulongalarm.Checked.ToString(cul).ToLower(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(var__main_lastcolor);
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(var__main_mirrored);
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__reminder_timgps.Interval.ToString(cul));
				// The GPS choice is stored as "0" when mnugps1 is checked and "1" otherwise.
				if (__main_mnugps1.Checked) 
				{
					sTmp="0";
				}
				else
				{
					sTmp="1";
				}
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(sTmp);
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_mnuspeedometeratstart.Checked.ToString(cul).ToLower(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_mnubacklight.Checked.ToString(cul).ToLower(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_mnumiles.Checked.ToString(cul).ToLower(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(var__main_regname);
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_mnucity.Checked.ToString(cul).ToLower(cul));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_mnuhighway.Checked.ToString(cul).ToLower(cul));
				// Closes the settings writer before the same key is reused for the log file.
				if (htStreams.Contains("_main_ms1")) 
				{
					((IStream)htStreams["_main_ms1"]).Close();
					htStreams.Remove("_main_ms1");
					System.GC.Collect();
				}
				System.Windows.Forms.Application.DoEvents();
				__main_gps.Close();
				__reminder_tblreminder.SaveCSV(var__main_reminderfile,';',false);
				htStreams.Add("_main_ms1",new CStreamWriter(Path.Combine(b4pdir,var__main_logfile),false,Encoding.UTF8));
				((StreamWriter)htStreams["_main_ms1"]).WriteLine(__main_txtlog.Text);
				if (htStreams.Contains("_main_ms1")) 
				{
					((IStream)htStreams["_main_ms1"]).Close();
					htStreams.Remove("_main_ms1");
					System.GC.Collect();
				}
			}
			catch (Exception e)
			{
				// Failures before iCurrentLine is set, such as during the export, are only
				// reported. Later failures store the step and re-enter.
				if (iCurrentLine>0) 
				{
					lastError=e;
					err__main_frmmain_close=iCurrentLine;
					localVars=new string[] {sTmp};
					return __main_frmmain_close();
				}
				ShowError(e,"__main_frmmain_close");
			}
			return "";
		}

		private string __gpsexport_savetracepoint() 
		{
			try
			{
				if (__gpsexport_tbldb.dataTable.DefaultView.Count>0) 
				{
					// The next ID is the last visible row's ID plus one, so a last ID of 41 gives
					// "42".
					var__gpsexport_id=((double)__gpsexport_tbldb.GetCell("ID",__gpsexport_tbldb.dataTable.DefaultView.Count-1,false)+1d).ToString(cul);
				}
				else
				{
					var__gpsexport_id="1";
				}
				// The ID is zero-padded to six digits, so "42" gives "TP000042".
				var__gpsexport_name="TP"+((int)(var__gpsexport_id=="" ? 0d : double.Parse(var__gpsexport_id,cul))).ToString("d6",cul);
				// A value is compared as a string with InvalidData. When it matches, it is stored
				// as an empty string.
				if (__main_gps.Heading.ToString(cul)!=__main_gps.InvalidData.ToString(cul)) 
				{
					var__gpsexport_heading=__main_gps.Heading.ToString(cul);
				}
				else
				{
					var__gpsexport_heading="";
				}
				if (__main_gps.SeaLevelAltitude.ToString(cul)!=__main_gps.InvalidData.ToString(cul)) 
				{
					var__gpsexport_sealevelaltitude=__main_gps.SeaLevelAltitude.ToString(cul);
				}
				else
				{
					var__gpsexport_sealevelaltitude="";
				}
				// Adds a point when the table is empty or when the last row's LAT or LONG text
				// differs from the current fix. Repeated identical fixes add nothing.
				if (__gpsexport_tbldb.dataTable.DefaultView.Count<1) 
				{
					__gpsexport_addtrackpoint();
				}
				else if ((string)__gpsexport_tbldb.GetCell("LAT",__gpsexport_tbldb.dataTable.DefaultView.Count-1,true)!=__main_gps.Latitude.ToString(cul) || (string)__gpsexport_tbldb.GetCell("LONG",__gpsexport_tbldb.dataTable.DefaultView.Count-1,true)!=__main_gps.Longitude.ToString(cul)) 
				{
					__gpsexport_addtrackpoint();
				}
			}
			catch (Exception e)
			{
				ShowError(e,"__gpsexport_savetracepoint");
			}
			return "";
		}

		private string __reminder_frmreminder_show() 
		{
			try
			{
				// Selects the first entry each time the form is shown.
				__reminder_cboshowpoi.SelectedIndex=0;
				__reminder_label1.Text="Сохраните точку для напоминания о событии в этой точке:";
			}
			catch (Exception e)
			{
				ShowError(e,"__reminder_frmreminder_show");
			}
			return "";
		}
	}
}
