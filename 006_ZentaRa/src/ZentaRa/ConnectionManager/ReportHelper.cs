/*
 * Sends email reports through an SMTP server, with SendErrorReport mailing an exception's full
 * text between two fixed addresses. SendEmail hands all message building and sending to
 * TaskDistributor.Dispatch, so the caller is not blocked while the mail goes out. The server host
 * and port come from environment variables when set, otherwise from defaults, and can be
 * reassigned before a report.
 */
using System.Collections.Generic;
using System.Net.Mail;
using System.Net;
using System;
using static UnityThreadHelper;

namespace ZentaRa.ConnectionManager
{
public class ReportHelper {
    public ReportHelper (){}

    private static string emailFrom = "report@mailer.example";
    private static string emailsTo = "report@mailer.example";

    /// <summary>
    /// The mail server. ZENTARA_SMTP_HOST and ZENTARA_SMTP_PORT, or setting these before a report, point the reports
    /// at another server, e.g. one on this machine.
    /// </summary>
    public static string SmtpHost { get; set; } = Environment.GetEnvironmentVariable("ZENTARA_SMTP_HOST") ?? "smtp.mailer.example";
    /// <summary>
    /// int.Parse throws if the variable is not numeric; as a static initializer this fails when the
    /// class is first used.
    /// </summary>
    public static int SmtpPort { get; set; } = int.Parse(Environment.GetEnvironmentVariable("ZENTARA_SMTP_PORT") ?? "25");

    public static void SendErrorReport(Exception e)
    {
        SendEmail("Automatic report", e.ToString(), emailFrom, emailsTo);
    }

    public static void SendEmail(string subject, string message, string fromMail, string toMail, List<string> attachments = null)
    {
        // The message, attachments and client are all created inside the dispatched delegate, so
        // the caller's thread does no network work.
        TaskDistributor.Dispatch(delegate
            {
                MailMessage mail = new MailMessage();
                mail.From = new MailAddress(fromMail);
                mail.To.Add(toMail);
                mail.Subject = subject;
                // The body is sent as HTML, so exception text is interpreted as markup by the
                // receiving client.
                mail.IsBodyHtml = true;
                mail.Body = message;

                if (attachments != null)
                {
                    foreach (string s in attachments)
                    {
                        // Each string is a file path that Attachment opens when constructed.
                        System.Net.Mail.Attachment lAttachment = new global::System.Net.Mail.Attachment(s);

                        mail.Attachments.Add(lAttachment);
                    }
                }

                SmtpClient smtpServer = new SmtpClient(SmtpHost);
                smtpServer.Port = SmtpPort;
                smtpServer.Credentials = new NetworkCredential("report@mailer.example", "SMTP_PASSWORD_PLACEHOLDER");

                // Send blocks until the server accepts the message, but only on the dispatched
                // task.
                smtpServer.Send(mail);
            });
    }
}
}
