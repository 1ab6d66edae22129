// Stand-in for System.Net.Mail's SmtpClient as the game library sees it: the real SmtpClient sends the message, to the mail stand-in that the GAME_HOST_MAP setting points the code's mail host at (plain SMTP on this machine); a host it does not point here is refused.
extern alias bcl;
using System.Net.Sockets;
using UnityEngine;

namespace System.Net.Mail
{
    public class SmtpClient
    {
        public string Host { get; set; }
        public int Port { get; set; } = 25;
        public bool EnableSsl { get; set; }
        public int Timeout { get; set; } = 100000;
        public SmtpDeliveryMethod DeliveryMethod { get; set; }
        public ICredentialsByHost Credentials { get; set; }
        public bool UseDefaultCredentials { get; set; }

        public SmtpClient(string host)
        {
            Host = host;
        }

        public void Send(MailMessage message)
        {
            Uri target;
            IPAddress address;
            if (!Uri.TryCreate(Player.MapHost(Host) ?? "", UriKind.Absolute, out target) || !IPAddress.TryParse(target.Host, out address) || !IPAddress.IsLoopback(address))
            {
                throw new SmtpException("[Mail] outside host " + Host + " is not reachable from here, not sent", new SocketException((int)SocketError.HostUnreachable));
            }
            using (bcl::System.Net.Mail.SmtpClient client = new bcl::System.Net.Mail.SmtpClient(target.Host, target.Port))
            {
                client.Timeout = Timeout;
                client.DeliveryMethod = DeliveryMethod;
                client.Credentials = Credentials;
                client.Send(message);
            }
        }
    }
}
