using System;
using System.Configuration;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MailKit.Security;
using Npgsql;
using Velsanor.LogoCRM.MailTicket.Business.Classes.Models;
using Velsanor.Utilities;

namespace Velsanor.LogoCRM.MailTicket.Business
{
    public class BusinessLayer
    {
        public void GetMailList(string time)
        {
            var settings = ConfigurationManager.AppSettings;
            using (var client = new ImapClient())
            {
                client.Connect(settings["mailHost"], Convert.ToInt32(settings["mailPort"]), SecureSocketOptions.Auto);
                client.Authenticate(settings["mailUser"], settings["mailPassword"]);
                client.Inbox.Open(FolderAccess.ReadWrite);
                // time is minutes as text: "15" means mail delivered within the last 15 minutes;
                // non-numeric text throws.
                var since = DateTime.Now.AddMinutes(-Convert.ToDouble(time));
                foreach (var uid in client.Inbox.Search(SearchQuery.NotSeen.And(SearchQuery.DeliveredAfter(since))))
                {
                    var message = client.Inbox.GetMessage(uid);
                    SaveTicket(new MailModel
                    {
                        From = message.From.ToString(),
                        Subject = message.Subject,
                        Body = message.TextBody,
                        Date = message.Date.LocalDateTime
                    });
                    // Marked seen only after the insert returns, so a failed save leaves the mail
                    // unseen for the next run.
                    client.Inbox.AddFlags(uid, MessageFlags.Seen, true);
                }
                client.Disconnect(true);
            }
            // Reached only when the whole pass succeeded, so the last-run time skips failed runs.
            LLog.WriteFiles();
        }

        private void SaveTicket(MailModel mail)
        {
            using (var connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["CRM"].ConnectionString))
            using (var command = new NpgsqlCommand("INSERT INTO tickets (sender, subject, body, mail_date) VALUES (@sender, @subject, @body, @date)", connection))
            {
                command.Parameters.AddWithValue("sender", mail.From);
                // Subject and text body may be null; DBNull.Value stores them as SQL NULL.
                command.Parameters.AddWithValue("subject", (object)mail.Subject ?? DBNull.Value);
                command.Parameters.AddWithValue("body", (object)mail.Body ?? DBNull.Value);
                command.Parameters.AddWithValue("date", mail.Date);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }
    }
}
