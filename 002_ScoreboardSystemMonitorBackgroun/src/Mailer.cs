/*
 * Sends plain-text, high-priority email over SMTP. The constructor checks and stores the sender,
 * the server and optional credentials. SendMessage builds each message and passes it to SendMail,
 * which opens a fresh SmtpClient for that one send. SMTP failures are written to the Windows event
 * log rather than thrown, so callers only see argument or address-format exceptions.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Mail;
using Scoreboard.SystemMonitor.Data.Logging;

namespace Scoreboard.SystemMonitor.BackgroundService
{
    public sealed class Mailer
    {
        /// <summary>
        /// Built once in the constructor and reused as the From address of every message.
        /// </summary>
        private MailAddress from;
        private string host;
        /// <summary>
        /// One switch for both credentials and SSL in SendMail: true turns both on, false leaves
        /// both off.
        /// </summary>
        private bool authenticate;
        /// <summary>
        /// Stored even when authentication is off, where it may be null or empty; it is read only
        /// when authenticate is true.
        /// </summary>
        private string username;
        private string password;

        public Mailer(string sender, string name, string server, bool credentials, string user, string pwd)
        {
            if (string.IsNullOrEmpty(sender))
            {
                throw new ArgumentNullException("Mailer constructor received invalid sender parameter");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("Mailer constructor received invalid name parameter");
            }

            if (string.IsNullOrEmpty(server))
            {
                throw new ArgumentNullException("Mailer constructor received invalid server parameter");
            }

            // Set before the user and password checks, because those two are required only when
            // authentication is on.
            authenticate = credentials;

            if (authenticate)
            {
                if (string.IsNullOrEmpty(user))
                {
                    throw new ArgumentNullException("Mailer constructor received invalid user parameter");
                }

                if (string.IsNullOrEmpty(pwd))
                {
                    throw new ArgumentNullException("Mailer constructor received invalid pwd parameter");
                }
            }

            // MailAddress throws FormatException for a sender that does not parse as an address,
            // so a bad sender fails construction.
            from = new MailAddress(sender, name);
            host = server;
            username = user;
            password = pwd;
        }

        /// <summary>
        /// Only the recipient is checked; a null or empty subject or body is sent as given.
        /// </summary>
        public void SendMessage(string recipient, string name, string subject, string content)
        {
            if (string.IsNullOrEmpty(recipient))
            {
                throw new ArgumentNullException("SendMessage received invalid recipient parameter: it cannot be null or empty");
            }

            // The using block disposes the message once SendMail returns, whether or not the send
            // succeeded.
            using (MailMessage msg = new MailMessage())
            {
                // The high priority asks the SMTP server to send this message immediately, if it is set to low priority, the messages would be sent in the next batch session
                msg.Priority = MailPriority.High;
                msg.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;
                msg.From = from;
                // A recipient that does not parse throws FormatException here, before SendMail's
                // try block, so it reaches the caller.
                msg.To.Add(new MailAddress(recipient, name));
                msg.IsBodyHtml = false;
                msg.Subject = subject;
                msg.Body = content;
                SendMail(msg);
            }
        }

        private void SendMail(MailMessage msg)
        {
            try
            {
                // Each send gets its own client, which is disposed afterwards; no connection is
                // kept between messages.
                using (SmtpClient client = new SmtpClient(this.host))
                {
                    if (this.authenticate)
                    {
                        client.Credentials = new NetworkCredential(username, password);
                        // SSL is tied to authentication, so unauthenticated sends go without it.
                        client.EnableSsl = true;
                    }
                    client.Send(msg);
                }
            }
            catch (SmtpFailedRecipientException ox)
            {
                // This catch must stay ahead of the SmtpException one, because
                // SmtpFailedRecipientException derives from SmtpException.
                string log = string.Format("Caught SmtpFailedRecipientException in Mailer.SendMail.  Error = {0}", ox.Message);
                WindowsEventLog.WriteEvent(log, EventLogEntryType.Error);
            }
            catch (SmtpException ox1)
            {
                // GetBaseException gives the innermost cause, such as a socket error, rather than
                // the outer SMTP wrapper text.
                string log = string.Format("Caught SmtpException in Mailer.SendMail.  Error = {0}", ox1.GetBaseException().Message);
                WindowsEventLog.WriteEvent(log, EventLogEntryType.Error);
            }
        }
    }
}
