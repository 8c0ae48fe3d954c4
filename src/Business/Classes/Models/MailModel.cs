using System;

namespace Velsanor.LogoCRM.MailTicket.Business.Classes.Models
{
    public class MailModel
    {
        public string From { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// Local time of the message's Date header, set by the caller.
        /// </summary>
        public DateTime Date { get; set; }
    }
}
