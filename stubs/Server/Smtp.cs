// Stand-in for the mail server the app writes to: plain SMTP on loopback, beside each server stand-in; every message is kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static partial class StubServer
{
    /// <summary>One message as received: the envelope and the data (headers and body) as sent.</summary>
    public sealed class Mail
    {
        public string from = "";
        public List<string> to = new List<string>();
        public string data = "";
    }

    public sealed partial class Site
    {
        /// <summary>Where the mail stand-in listens ("smtp://127.0.0.1:port"), for the GAME_HOST_MAP setting.</summary>
        public string SmtpUrl { get; private set; }
        public readonly List<Mail> Mails = new List<Mail>();
        TcpListener smtp;

        void OpenSmtp()
        {
            smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            SmtpUrl = "smtp://127.0.0.1:" + ((IPEndPoint)smtp.LocalEndpoint).Port;
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = await smtp.AcceptTcpClientAsync().ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    _ = Task.Run(() => Converse(client));
                }
            });
        }

        /// <summary>Greets, takes MAIL, RCPT and DATA (dot-stuffed, ended by a lone "."), and answers the rest plainly.</summary>
        void Converse(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 127.0.0.1 mail stand-in");
                Mail mail = new Mail();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string verb = line.Split(' ')[0].ToUpperInvariant();
                    if (verb == "MAIL" || verb == "RCPT")
                    {
                        string address = line.Substring(line.IndexOf('<') + 1).Split('>')[0];
                        if (verb == "MAIL")
                        {
                            mail = new Mail { from = address };
                        }
                        else
                        {
                            // A RCPT that comes before any MAIL is added to the blank mail here,
                            // while an SMTP server answers 503 (bad sequence) to it.
                            mail.to.Add(address);
                        }
                    }
                    else if (verb == "DATA")
                    {
                        writer.WriteLine("354 end with a line holding only .");
                        StringBuilder data = new StringBuilder();
                        while ((line = reader.ReadLine()) != null && line != ".")
                        {
                            data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                        }
                        mail.data = data.ToString();
                        lock (Lock)
                        {
                            Mails.Add(mail);
                        }
                    }
                    else if (verb == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        return;
                    }
                    else if (verb != "EHLO" && verb != "HELO" && verb != "RSET" && verb != "NOOP")
                    {
                        writer.WriteLine("502 not implemented");
                        continue;
                    }
                    // RSET gets 250 here but keeps the sender and recipients already given, while
                    // SMTP has RSET discard the whole pending transaction.
                    writer.WriteLine("250 OK");
                }
            }
        }
    }
}
