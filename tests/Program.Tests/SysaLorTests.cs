using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using SysaLor;
using ZipFile = SysaLor.ZipFile;
using Xunit;

namespace Program.Tests
{
    public class SysaLorTests : IDisposable
    {
        const string Template = "<html><head><%head-content%></head><body><%body-content%></body></html>";
        const string Intro = "<html><head><title>x</title></head><body><h1>Introduction</h1><p>Filters make programs.</p></body></html>";
        const string Macro = "<html><body><h1>Macrofilters</h1><p>A macrofilter groups filters of a program; a variant step chooses one.</p></body></html>";
        const string Categories = "<categories><category path=\"programming_model/\" name=\"Model\" /></categories>";

        readonly string dir = Path.Combine(Path.GetTempPath(), "sysalor-" + Guid.NewGuid().ToString("N"));

        public SysaLorTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        string CreateZip(CompressionLevel level, params string[] nameAndContent)
        {
            string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".zip");
            using (var archive = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            {
                for (int i = 0; i < nameAndContent.Length; i += 2)
                {
                    using (var writer = new StreamWriter(archive.CreateEntry(nameAndContent[i], level).Open()))
                        writer.Write(nameAndContent[i + 1]);
                }
            }
            return path;
        }

        string CreateHelpZip()
        {
            return CreateZip(CompressionLevel.Optimal,
                "index.html", "<html><body><h1>Help</h1></body></html>",
                "page-template.html", Template,
                "categories-def.xml", Categories,
                "getting_started/Introduction.html", Intro,
                "programming_model/Macrofilters.html", Macro);
        }

        static string Get(string uri, out HttpStatusCode status, out string contentType)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Accept = "text/html";
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                status = response.StatusCode;
                contentType = response.ContentType;
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void HelpServerServesPagesOfTheArchiveAndSearchesThem()
        {
            var server = new HTTPHelpProvider();
            try
            {
                server.Start(CreateHelpZip(), "avhelp/test" + Guid.NewGuid().ToString("N") + "/");
                HttpStatusCode status;
                string type;

                string page = Get(server.ServerUri + "getting_started/introduction.html", out status, out type);
                Assert.Equal(HttpStatusCode.OK, status);
                Assert.Equal("text/html", type);
                Assert.Equal(Intro, page);

                Get(server.ServerUri + "missing.html", out status, out type);
                Assert.Equal(HttpStatusCode.NotFound, status);
                Get(server.ServerUri + "page-template.html", out status, out type);
                Assert.Equal(HttpStatusCode.Forbidden, status);

                // the first query answers with a waiting page while the index is built
                Assert.Contains("Preparing search", Get(server.ServerUri + "search?q=Variant+macrofilter", out status, out type));
                string results = Get(server.ServerUri + "search?q=Variant+macrofilter", out status, out type);
                Assert.Equal(HttpStatusCode.OK, status);
                Assert.Contains(server.ServerUri + "programming_model/Macrofilters.html", results);
                Assert.Contains("<small>(Model)</small>", results);
                Assert.DoesNotContain("Introduction.html", results);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void CommandChannelKeepsOneServerAndHandsOutUriAndExit()
        {
            string name = "test" + Guid.NewGuid().ToString("N");
            var server = new CommandServer(name);
            var other = new CommandServer(name);
            int exits = 0;
            server.Exit += (s, e) => exits++;
            try
            {
                Assert.True(server.Start());
                Assert.False(other.Start());
                server.SetUriParameter("http://localhost:49505/avhelp/x/");
                Assert.Equal("http://localhost:49505/avhelp/x/", other.ClientTransactCommand(CommandServer.CommandGetUri));
                Assert.Equal(Process.GetCurrentProcess().Id.ToString(), other.ClientTransactCommand(CommandServer.CommandExit));
                Assert.Equal(1, exits);
            }
            finally
            {
                server.Stop();
            }
            // with no server the command fails: "-exit" then ends with code 3
            Assert.ThrowsAny<Exception>(() => other.ClientTransactCommand(CommandServer.CommandExit));
        }

        [Fact]
        public void ExitWithNoServerRunningEndsWithCode3()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(HTTPHelpProvider).Assembly.Location), "SysaLor.exe");
            using (var process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" -EXIT") { UseShellExecute = false }))
            {
                Assert.True(process.WaitForExit(20000));
                Assert.Equal(3, process.ExitCode);
            }
        }

        [Fact]
        public void ZipFileReadsEntriesAndChecksTheirCrc()
        {
            Assert.Equal(0xCBF43926u, new CRC32().Calculate(Encoding.ASCII.GetBytes("123456789")));
            Assert.Equal(0u, new CRC32().Calculate(new byte[0]));

            string path = CreateZip(CompressionLevel.Optimal, "Docs/Page.html", "page text", "b.txt", "other");
            using (var zip = new ZipFile())
            {
                zip.Open(path);
                Assert.Equal(2, zip.FilesCount);
                int index = zip.FindFile(Path.Combine("docs", "PAGE.html"));
                Assert.Equal(0, index);
                Assert.Equal("page text", Encoding.UTF8.GetString(zip.LoadFile(index)));
                Assert.Equal(-1, zip.FindFile("Docs/missing.html"));
            }

            // a checksum that does not match the data, the same in both headers, fails the load
            byte[] bytes = File.ReadAllBytes(path);
            bytes[14] ^= 0xFF;
            bytes[IndexOf(bytes, new byte[] { 0x50, 0x4B, 1, 2 }) + 16] ^= 0xFF;
            File.WriteAllBytes(path, bytes);
            using (var zip = new ZipFile())
            {
                zip.Open(path);
                var ex = Assert.Throws<NotSupportedZipFormatException>(() => zip.LoadFile(0));
                Assert.Equal("File checksum error.", ex.Message);
            }

            // an entry whose DOS date is zero (month and day 0) still opens and loads
            path = CreateZip(CompressionLevel.Optimal, "a.txt", "undated");
            bytes = File.ReadAllBytes(path);
            int date = IndexOf(bytes, new byte[] { 0x50, 0x4B, 1, 2 }) + 14;
            bytes[date] = bytes[date + 1] = 0;
            File.WriteAllBytes(path, bytes);
            using (var zip = new ZipFile())
            {
                zip.Open(path);
                Assert.Equal("undated", Encoding.UTF8.GetString(zip.LoadFile(0)));
            }

            string notZip = Path.Combine(dir, "not.zip");
            File.WriteAllText(notZip, "this is not a zip archive at all");
            Assert.Throws<InvalidZipFormatException>(() => new ZipFile().Open(notZip));
        }

        static int IndexOf(byte[] data, byte[] part)
        {
            for (int i = 0; i + part.Length <= data.Length; i++)
                if (data.Skip(i).Take(part.Length).SequenceEqual(part))
                    return i;
            return -1;
        }

        [Theory]
        [InlineData("index.HTML", "text/html")]
        [InlineData("README", "application/octet-stream")]
        public void MimeTypeFollowsExtension(string file, string mime)
        {
            Assert.Equal(mime, new MimeTypesProvider().GetMimeTypeOfFile(file));
        }

        [Fact]
        public void UnwrapperTakesHeadingBriefAndLowercaseBodyText()
        {
            var content = HTMLUnwrapper.Unwrap(
                "<html><head><title>T</title><style>p{}</style></head><body><h1>Big  Title</h1>\n" +
                "<p>Tom &amp; Jerry&#x21;   <b>Run</b></p><script>var x = '<p>';</script><p>&bogus; end</p></body></html>");
            Assert.Equal(" Big Title ", content.H1);
            Assert.Equal(" tom & jerry! run &bogus; end ", content.Body);
            Assert.Equal("Tom & Jerry! Run &bogus; end ", content.Brief);
        }

        [Fact]
        public void UnwrapperKeepsOnlyHelpContentAndCutsLongBrief()
        {
            string words = string.Join(" ", Enumerable.Repeat("word", 60));
            var content = HTMLUnwrapper.Unwrap(
                "<body><div>menu</div><div class=\"x\" id=\"help-content\"><div><p>" + words + "</p></div></div><p>footer</p></body>");
            Assert.DoesNotContain("menu", content.Body);
            Assert.DoesNotContain("footer", content.Body);
            Assert.StartsWith(" word word", content.Body);
            Assert.EndsWith("word...", content.Brief);
            Assert.True(content.Brief.Length <= 203);
        }
    }
}
