/*
 * Runs CacheReader, HtmlConverter and the built program against the local MsdnServer, which serves
 * the site folder for any host, and checks the article tree, the cache files, the downloaded image
 * and the finished document. xUnit makes a new instance for each test, so each test starts with
 * the cache folder deleted and its own server on a free port, which Dispose stops.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace MSDNConverter.Tests
{
    public class SiteTests : IDisposable
    {
        private const string RootId = "ms123400";
        private const string Cache = RootId + "_Cache\\";
        private readonly int _port;
        private readonly MsdnServer.Program _server;

        public SiteTests()
        {
            if (Directory.Exists(Cache))
            {
                Directory.Delete(Cache, true);
            }

            // Port 0 lets the system pick a free port; the probe is then stopped so the server can
            // take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new MsdnServer.Program(_port, "site");
            _server.Start();
            // WebRequests that use the default proxy now go to the local server, whatever host
            // they name.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", _port);
        }

        public void Dispose()
        {
            _server.Stop();
        }

        private static RawArticle Read()
        {
            CacheReader reader = new CacheReader { RootId = RootId };
            reader.Excludes.Add("ms123403");
            return reader.ReadAllArticle();
        }

        private static string Outline(RawArticle article)
        {
            return string.Format("{0} {1} {2} ({3})", article.Id, article.Title, article.Level, string.Join(", ", article.Children.Select(Outline)));
        }

        [Fact]
        public void ReadingGivesTheTreeWithoutExcludedIdsAndFillsTheCache()
        {
            RawArticle tree = Read();

            Assert.Equal("ms123400 Sample Library 1 (ms123401 Getting Started 2 (ms123411 Installing 3 ()), ms123402 Reference 2 ())", Outline(tree));
            // Each article's HTML must match its file in the site folder and must also be written
            // to the cache under its id.
            tree.Traverse(article => Assert.Equal(File.ReadAllText(Path.Combine("site", article.Id + ".html")), article.RawHtml));
            tree.Traverse(article => Assert.Equal(article.RawHtml, File.ReadAllText(Path.Combine(Cache, article.Id + ".html"))));
            Assert.True(File.Exists(Path.Combine(Cache, "articles.xml")));
        }

        [Fact]
        public void SecondReaderReadsTheCacheWithTheServerStopped()
        {
            RawArticle first = Read();
            // With the server stopped, the second reader can only rebuild the tree from the cache
            // that the first reader filled.
            _server.Stop();
            RawArticle second = Read();

            Assert.Equal(Outline(first), Outline(second));
            second.Traverse(article => Assert.Equal(File.ReadAllText(Path.Combine("site", article.Id + ".html")), article.RawHtml));
        }

        [Fact]
        public void ConvertingDownloadsTheImageIntoTheCache()
        {
            CacheReader reader = new CacheReader { RootId = RootId };
            Article doc = new HtmlConverter(reader).Convert(reader.ReadAllArticle());

            ArticleParagraph image = doc.Children[1].Paragraphs.Single(p => p.IsImage);
            // The server answers any non-library path by file name, so the cached bytes must be
            // those of site/IC123.png.
            Assert.Equal(Path.Combine(AppContext.BaseDirectory, Cache, "http___i.msdn.microsoft.com_dynimg_IC123.png"), image.Content);
            Assert.Equal(File.ReadAllBytes(Path.Combine("site", "IC123.png")), File.ReadAllBytes(image.Content));
        }

        [Fact]
        public void ChildrenThatCannotBeReadEndInInvalidProgramException()
        {
            // Only the root page is cached and the server is stopped, so the root can be read but
            // its children cannot.
            Directory.CreateDirectory(Cache);
            File.Copy(Path.Combine("site", RootId + ".html"), Path.Combine(Cache, RootId + ".html"));
            _server.Stop();

            Assert.Throws<InvalidProgramException>(() => new CacheReader { RootId = RootId }.ReadAllArticle());
        }

        [Fact]
        public void ProgramShowsTheBannerAndWritesTheDocumentAfterEnter()
        {
            // The file is deleted first so that an older Document1.txt, such as the one
            // ConverterTests writes, cannot pass the checks.
            File.Delete("Document1.txt");
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "MSDNConverter.dll") { RedirectStandardInput = true, RedirectStandardOutput = true };
            // DefaultWebProxy is set only in this process, so the child process reaches the server
            // through http_proxy instead.
            start.Environment["http_proxy"] = string.Format("http://127.0.0.1:{0}", _port);
            string output;
            using (Process program = Process.Start(start))
            {
                // The empty line answers the enter prompt; reading all output before WaitForExit
                // keeps a full pipe from blocking the child.
                program.StandardInput.WriteLine();
                output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
            }

            Assert.Contains("The root id of the article you want to download: ms123400,\nThe id list which will be excluded from downloading: .\npress enter to start.", output.Replace("\r", string.Empty));
            string document = File.ReadAllText("Document1.txt");
            Assert.Contains("wdOutlineLevel2        B 20pt 24/0  | 1.1 Installing\n", document);
            Assert.Contains("|         List<int> list = new List<int>();\n", document);
        }
    }
}
