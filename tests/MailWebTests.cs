/*
 * Sends mail and fetches pages through the code under test, then inspects what arrived. Mail tests
 * read back the single stored message with Receive, take headers with Header and decoded parts
 * with Parts, and compare the HTML against Wrapped. Web tests point the code at a one-request
 * HttpListener started by ServeOnce.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Ixmebex.EnterpriseLibrary.Common.Tests
{
    /// <summary>
    /// test.sh runs an SMTP server on 127.0.0.1:25 that stores each mail in the Maildir named by
    /// IXMEBEX_TEST_MAILDIR, and points smtp.mail.example at this machine.
    /// </summary>
    public class MailWebTests
    {
        /// <summary>
        /// The page SendEmail is expected to wrap each HTML body in, with the body in place of {0}.
        /// </summary>
        const string Wrapped = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\"><title>网络邮件</title></head><body>{0}</body></html>";

        static string Receive()
        {
            string folder = Path.Combine(Environment.GetEnvironmentVariable("IXMEBEX_TEST_MAILDIR"), "new");
            // Single fails unless exactly one mail arrived, and deleting it keeps the next Receive
            // clean. This relies on xUnit running the tests of one class one after another.
            string file = Directory.GetFiles(folder).Single();
            string message = File.ReadAllText(file);
            File.Delete(file);
            return message;
        }

        static string Header(string text, string name)
        {
            // Takes the first line starting with the name, in any case. A value that is one UTF-8
            // Q word is decoded: _ becomes a space and =XX the byte XX, so =?utf-8?Q?a_b=41?=
            // gives "a bA".
            string value = Regex.Match(text, "^" + name + ": (.*?)\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Groups[1].Value;
            Match word = Regex.Match(value, @"=\?utf-8\?Q\?(.*)\?=", RegexOptions.IgnoreCase);
            if (!word.Success)
            {
                return value;
            }
            byte[] bytes = Regex.Split(word.Groups[1].Value.Replace('_', ' '), "(=[0-9A-F]{2})")
                .SelectMany(piece => piece.StartsWith("=") ? new[] { Convert.ToByte(piece.Substring(1), 16) } : Encoding.ASCII.GetBytes(piece))
                .ToArray();
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>The parts of a message as their headers and their base64-decoded bodies.</summary>
        static Tuple<string, byte[]>[] Parts(string message)
        {
            // A multipart message is cut at each --boundary: the preamble is skipped and the
            // closing piece, which starts with --, is dropped. A single-part message is taken
            // whole. Each part splits at its blank line into headers and body.
            Match boundary = Regex.Match(Header(message, "Content-Type"), "boundary=\"?([^\";]+)");
            string[] pieces = boundary.Success ? message.Split(new[] { "--" + boundary.Groups[1].Value }, StringSplitOptions.None) : new[] { message };
            return pieces.Skip(boundary.Success ? 1 : 0).Where(piece => !piece.StartsWith("--"))
                .Select(piece => Regex.Split(piece.Trim(), "\r?\n\r?\n"))
                .Select(halves => Tuple.Create(halves[0], Convert.FromBase64String(halves[1])))
                .ToArray();
        }

        static string Html(byte[] body)
        {
            // UTF-8 decoding keeps a leading byte order mark as U+FEFF, so it is trimmed off.
            return Encoding.UTF8.GetString(body).TrimStart('\uFEFF');
        }

        [Fact]
        public void SendEmailDeliversAWrappedHtmlBody()
        {
            CommonUtility.SendEmail("sender@mail.example", "sender", "secret", "to@mail.example", "月报 Report", "<p>正文</p>");

            string message = Receive();
            Assert.Equal("sender@mail.example", Header(message, "From"));
            Assert.Equal("to@mail.example", Header(message, "To"));
            Assert.Equal("月报 Report", Header(message, "Subject"));
            Assert.StartsWith("text/html", Header(message, "Content-Type"));
            Assert.Equal(string.Format(Wrapped, "<p>正文</p>"), Html(Parts(message).Single().Item2));
        }

        [Fact]
        public void SendEmailDeliversEachAttachment()
        {
            byte[] data = { 0, 1, 2, 200, 255 };
            Attachment[] attachments =
            {
                new Attachment(new MemoryStream(Encoding.UTF8.GetBytes("附件")), "a.txt"),
                new Attachment(new MemoryStream(data), "b.bin")
            };
            CommonUtility.SendEmail("sender@mail.example", "sender", "secret", "to@mail.example", "附件", "<b>x</b>", attachments);

            Tuple<string, byte[]>[] parts = Parts(Receive());
            // The HTML body comes first, then the attachments in order; the bytes 200 and 255 must
            // survive untouched.
            Assert.Equal(3, parts.Length);
            Assert.Equal(string.Format(Wrapped, "<b>x</b>"), Html(parts[0].Item2));
            Assert.Contains("filename=a.txt", parts[1].Item1);
            Assert.Equal("附件", Encoding.UTF8.GetString(parts[1].Item2));
            Assert.Contains("filename=b.bin", parts[2].Item1);
            Assert.Equal(data, parts[2].Item2);

            // An empty attachment array must give the same single-part message as no attachments
            // at all.
            CommonUtility.SendEmail("sender@mail.example", "sender", "secret", "to@mail.example", "无附件", "<i>y</i>", new Attachment[0]);
            string plain = Receive();
            Assert.StartsWith("text/html", Header(plain, "Content-Type"));
            Assert.Equal(string.Format(Wrapped, "<i>y</i>"), Html(Parts(plain).Single().Item2));
        }

        /// <summary>Serves body once over HTTP on 127.0.0.1 and returns its URL.</summary>
        static string ServeOnce(byte[] body, string contentType)
        {
            // Port 0 lets the system pick a free port, which is released again so HttpListener can
            // bind to it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // One request is answered and the listener closed inside the callback; with KeepAlive
            // off, the connection ends after the body.
            listener.BeginGetContext(result =>
            {
                HttpListenerResponse response = listener.EndGetContext(result).Response;
                response.KeepAlive = false;
                response.ContentType = contentType;
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
                listener.Close();
            }, null);
            return "http://127.0.0.1:" + port + "/file";
        }

        [Fact]
        public void DownloadWithWebRequestWritesTheServedBytes()
        {
            byte[] body = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
            string path = Path.GetTempFileName();
            // The file already holds 5000 bytes, more than the 3000 served, so the whole-file
            // comparison shows the old content is replaced, not just overwritten at its start.
            File.WriteAllBytes(path, new byte[5000]);
            try
            {
                int completed;
                CommonUtility.DownloadWithWebRequest(ServeOnce(body, "application/octet-stream"), path, out completed);
                Assert.Equal(3000, completed);
                Assert.Equal(body, File.ReadAllBytes(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void GetHtmlFromUriDecodesWithTheGivenEncoding()
        {
            Encoding gb2312 = Encoding.GetEncoding("gb2312");
            string page = "<html><body>中文网页</body></html>";
            // The page is sent as GB2312 with no charset in Content-Type, so the expected text
            // depends on the encoding passed in.
            Assert.Equal(page, HtmlUtility.GetHtmlFromUri(ServeOnce(gb2312.GetBytes(page), "text/html"), gb2312));
        }
    }
}
