/*
 * Runs a minimal SMTP server on a loopback port that the system picks. The constructor starts
 * listening, and a background thread serves one connection at a time, recording each recipient and
 * each message body. Server gives the host and port string that the e-mail code is built with.
 * Dispose stops the listener, which ends the accept loop through a caught exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Program.Tests.AdSync
{
    /// <summary>
    /// A small SMTP server on 127.0.0.1 for the tests: it accepts every message and keeps its envelope and text.
    /// </summary>
    internal sealed class SmtpStandIn : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port, read back in Server once Start has run.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Thread _thread;
        public readonly List<string> Recipients = new List<string>();
        public readonly List<string> Messages = new List<string>();

        public SmtpStandIn()
        {
            _listener.Start();
            // A background thread, so a blocked accept cannot keep the test process alive.
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public string Server => "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = _listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        // The reader and writer are not disposed on their own; the usings on the
                        // stream and client close the connection.
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                        writer.WriteLine("220 localhost ready");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            string command = line.ToUpperInvariant();
                            // EHLO gets a two-line reply: a hyphen after the code marks a line
                            // that continues, and the last line has a space.
                            if (command.StartsWith("EHLO"))
                            {
                                writer.WriteLine("250-localhost");
                                writer.WriteLine("250 OK");
                            }
                            else if (command.StartsWith("RCPT TO:"))
                            {
                                // Takes the text after "RCPT TO:" and strips the angle brackets,
                                // so "RCPT TO:<x>" records x. The lock guards the list while the
                                // test thread may read it.
                                lock (Recipients) Recipients.Add(line.Substring(8).Trim().Trim('<', '>'));
                                writer.WriteLine("250 OK");
                            }
                            else if (command == "DATA")
                            {
                                writer.WriteLine("354 Go ahead");
                                var data = new StringBuilder();
                                // Collects lines until the lone dot that ends the message. A null
                                // line from a closed connection also ends the loop.
                                while ((line = reader.ReadLine()) != null && line != ".")
                                {
                                    data.AppendLine(line);
                                }

                                lock (Messages) Messages.Add(data.ToString());
                                writer.WriteLine("250 Queued");
                            }
                            else if (command == "QUIT")
                            {
                                writer.WriteLine("221 Bye");
                                break;
                            }
                            else
                            {
                                // Any other command, such as MAIL FROM, is simply accepted.
                                writer.WriteLine("250 OK");
                            }
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose() => _listener.Stop();
    }
}
