// Stand-in for Pocket Outlook's messaging application, a Windows Mobile host program that this
// machine does not have: its compose form prints the kind of message and its body to standard output.
using System;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class EmailMessage
    {
        public string BodyText { get; set; }
    }

    public class SmsMessage
    {
        public string Body { get; set; }
    }

    public class MessagingApplication
    {
        public static void DisplayComposeForm(EmailMessage message)
        {
            Console.WriteLine("E-mail compose form:\r\n" + message.BodyText);
        }

        public static void DisplayComposeForm(SmsMessage message)
        {
            Console.WriteLine("SMS compose form:\r\n" + message.Body);
        }
    }
}
