/*
 * Runs a Windows service that periodically asks the business layer to process mail over a lookback
 * window given in minutes. The constructor prepares utilities, log files, the business layer and a
 * log reader, and OnStart then builds a timer from the "time" app setting. Each tick pauses the
 * timer, reads a date back from the log files, and passes either the minutes since that date or
 * the configured interval to GetMailList before restarting the timer. On errors and on stop, the
 * log files are deleted, recreated and written again.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Timers;
using System.Configuration;
using Velsanor.LogoCRM.MailTicket.Business;
using Velsanor.Utilities;

namespace Velsanor.LogoCRM.WinService
{
    public partial class Service1 : ServiceBase
    {
        private BusinessLayer _MyBll;
        private System.Timers.Timer mytimer;
        private Velsanor.Utilities.Utilities MyUtil;
        private LLog _MyLog;
        public Service1()
        {
            InitializeComponent();
            try
            {
                MyUtil = new Velsanor.Utilities.Utilities();
                LLog.CreateFiles();
                _MyBll = new BusinessLayer();
                _MyLog = new LLog();
            }
            catch (Exception err)
            {
                MyUtil.WriteEventLogRecord("VelsanorSoftware", "VelsanorSoftware", "Servis başlangıç hatası: " + err.Message, EventLogEntryType.Error);
                LLog.DeleteFiles();
                LLog.CreateFiles();
                LLog.WriteFiles();
            }
        }

        protected override void OnStart(string[] args)
        {
            var time = ConfigurationManager.AppSettings["time"];
            double mytime = Convert.ToDouble(time);
            mytimer = new System.Timers.Timer(mytime);
            mytimer.Elapsed += Mytimer_Elapsed;
            mytimer.Enabled = true;
            mytimer.Start();
            MyUtil.WriteEventLogRecord("VelsanorSoftware", "VelsanorSoftware", "Servis başlamıştır.", EventLogEntryType.SuccessAudit);
        }

        private void Mytimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Stopping first keeps ticks from overlapping while mail is processed, and the
                // finally block restarts the timer even after a failure.
                mytimer.Stop();
                DateTime timeStart = Convert.ToDateTime(_MyLog.ReadFiles());
                TimeSpan difference = DateTime.Now - timeStart;
                // The cast truncates, so 25.9 elapsed minutes becomes 25.
                int newtime = (int)difference.TotalMinutes;
                // Above 10 minutes the elapsed minutes are passed on. Otherwise the configured
                // "time" interval is passed, turned from milliseconds into minutes.
                if (newtime > 10)
                {
                    _MyBll.GetMailList(newtime.ToString());
                }
                else
                {
                    var time = ConfigurationManager.AppSettings["time"];
                    MyUtil.WriteEventLogRecord("VelsanorSoftware", "VelsanorSoftware", "Timer çalışmıştır. Mailler kontrol edilecektir.", EventLogEntryType.SuccessAudit);
                    // For example, a "time" of 300000 becomes "5", while an interval that is not a
                    // whole number of minutes keeps a fraction formatted by the current culture.
                    _MyBll.GetMailList(TimeSpan.FromMilliseconds(Convert.ToDouble(time)).TotalMinutes.ToString());
                }
            }
            catch (Exception err)
            {
                MyUtil.WriteEventLogRecord("VelsanorSoftware", "VelsanorSoftware", "Mail işleme hatası: " + err.Message, EventLogEntryType.Error);
                LLog.DeleteFiles();
                LLog.CreateFiles();
                LLog.WriteFiles();
            }
            finally
            {
                mytimer.Start();
            }
        }

        protected override void OnStop()
        {
            try
            {
                mytimer.Stop();
                LLog.DeleteFiles();
                LLog.CreateFiles();
                LLog.WriteFiles();
            }
            catch (Exception err)
            {
                MyUtil.WriteEventLogRecord("VelsanorSoftware", "VelsanorSoftware", "Mail işleme hatası: " + err.Message, EventLogEntryType.Error);
                LLog.DeleteFiles();
                LLog.CreateFiles();
                LLog.WriteFiles();
            }
        }
    }
}
