/*
 * Checks HtmlConverter and WordWriter on a small article tree built in memory: first the
 * converter's numbered titles and split paragraphs, then the text the Word stub writes to
 * Document1.txt. Test parallelization is off for the assembly, because these tests and SiteTests
 * share that file, the cache folder and the process-wide proxy.
 */
using System.IO;
using System.Linq;
using MSDNConverter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MSDNConverter.Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// Wraps the markup in a page where a mainSection div is followed by a contentFeedback div;
        /// Id and Title are both the given title.
        /// </summary>
        private static RawArticle Raw(string title, int level, string mainSection)
        {
            string html = string.Format("<html><head><title>{0}</title></head><body>\r\n<div id=\"mainSection\">\r\n{1}\r\n</div>\r\n<div id=\"contentFeedback\">Feedback</div></body></html>", title, mainSection);
            return new RawArticle { Id = title, Title = title, Level = level, RawHtml = html };
        }

        private static Article Convert()
        {
            // Root (level 1) holds First (2), which holds Inner (3), and Second (2); First has an
            // escaped tag, a collapsible-area title and a four-line pre block.
            RawArticle root = Raw("Root", 1, "<p>Intro</p>");
            RawArticle first = Raw("First", 2, "<p>A &lt;b&gt; tag.</p>\r\n<span class=\"LW_CollapsibleArea_Title\">Example</span>\r\n<pre>\r\nif (a)\r\n{\r\n    b();\r\n}\r\n</pre>");
            first.Children.Add(Raw("Inner", 3, "<p>Inner text</p>"));
            root.Children.Add(first);
            root.Children.Add(Raw("Second", 2, "<p>Second text</p>"));
            return new HtmlConverter(new CacheReader { RootId = "Root" }).Convert(root);
        }

        [Fact]
        public void ConvertNumbersArticlesAndSplitsParagraphs()
        {
            Article doc = Convert();
            Assert.Equal("Root", doc.FullTitle);
            // The root keeps its bare title; children are numbered by position, and a grandchild
            // puts its parent's number in front, giving 1.1.
            Assert.Equal(new[] { "1 First", "2 Second" }, doc.Children.Select(a => a.FullTitle));
            Assert.Equal("1.1 Inner", doc.Children[0].Children[0].FullTitle);

            // Empty paragraphs are dropped, which leaves six: the decoded text, the subtitle, then
            // each pre line on its own with its indentation kept, the first flagged as code start
            // and the last as code end.
            ArticleParagraph[] paragraphs = doc.Children[0].Paragraphs.Where(p => p.Content.Length > 0).ToArray();
            Assert.Equal(new[] { "A <b> tag.", "Example", "if (a)", "{", "    b();", "}" }, paragraphs.Select(p => p.Content));
            Assert.Equal(new[] { false, true, false, false, false, false }, paragraphs.Select(p => p.IsSubTitle));
            Assert.Equal(new[] { false, false, true, false, false, false }, paragraphs.Select(p => p.IsCodeStart));
            Assert.Equal(new[] { false, false, false, false, false, true }, paragraphs.Select(p => p.IsCodeEnd));
        }

        [Fact]
        public void WriteShowsContentsTitlesAndParagraphsInOrder()
        {
            new WordWriter { Article = Convert() }.Write();

            string[] lines = File.ReadAllLines("Document1.txt").Where(line => !line.EndsWith("| ")).ToArray();
            // Contents entries come first, indented four spaces per level. The root title stays
            // body text, so it is not listed, and the article titles get outline levels 1 and 2 by
            // depth.
            Assert.Equal(new[]
            {
                "wdOutlineLevelBodyText   11pt  0/0  | 1 First",
                "wdOutlineLevelBodyText   11pt  0/0  |     1.1 Inner",
                "wdOutlineLevelBodyText   11pt  0/0  | 2 Second",
                "wdOutlineLevelBodyText B 20pt 24/0  | Root",
                "wdOutlineLevelBodyText   11pt  6/0  | Intro",
                "wdOutlineLevel1        B 20pt 24/0  | 1 First",
                "wdOutlineLevelBodyText   11pt  6/0  | A <b> tag.",
                "wdOutlineLevelBodyText B 16pt  6/0  | Example",
                "wdOutlineLevelBodyText   11pt 12/0  | if (a)",
                "wdOutlineLevelBodyText   11pt  0/0  | {",
                "wdOutlineLevelBodyText   11pt  0/0  |     b();",
                "wdOutlineLevelBodyText   11pt  0/12 | }",
                "wdOutlineLevel2        B 20pt 24/0  | 1.1 Inner",
                "wdOutlineLevelBodyText   11pt  6/0  | Inner text",
                "wdOutlineLevel1        B 20pt 24/0  | 2 Second",
                "wdOutlineLevelBodyText   11pt  6/0  | Second text"
            }, lines);
        }
    }
}
