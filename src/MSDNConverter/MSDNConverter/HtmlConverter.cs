/*
 * Turns each RawArticle's downloaded HTML into a tree of Article objects whose paragraphs are
 * plain text tagged as subtitle, code boundary or image. ParseContent rewrites the page into one
 * string in which marker tokens stand for paragraph breaks and paragraph kinds. ReadContent then
 * splits on the break marker and turns leading or trailing markers into ArticleParagraph flags.
 * Images are fetched through the shared CacheReader while paragraphs are read, and ConvertRecur
 * assigns dotted list numbers as it walks the tree.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common;

namespace MSDNConverter
{
    public class HtmlConverter
    {
        //用于替换换行符。
        static readonly string TitleMark = "___TitleStart___";
        static readonly string CodeMark_Start = "___CodeStart___";
        static readonly string CodeSpace = "___CodeSpace___";
        static readonly string CodeMark_End = "___CodeEnd___";
        static readonly string ParagraphSplitter = "___NewLine___";
        static readonly string ImageMark = "___ImageStart___";

        private CacheReader _imageReader;

        public HtmlConverter(CacheReader imageReader)
        {
            _imageReader = imageReader;
        }

        public Article Convert(RawArticle raw)
        {
            Article a = new Article { Raw = raw };
            ConvertRecur(a);
            return a;

        }

        /// <summary>
        /// A node's content is parsed before its children, so images are fetched in document order.
        /// Numbering gives the root's children "1" and "2", and the children of "2" get "2.1" and
        /// "2.2".
        /// </summary>
        private void ConvertRecur(Article item)
        {
            ReadContent(item);

            string listNo = item.ListNo ?? string.Empty;
            if (listNo.Length > 0)
            {
                listNo += ".";
            }

            List<RawArticle> ch = item.Raw.Children;
            for (int i = 0, count = ch.Count; i < count; i++)
            {
                RawArticle child = ch[i];
                Article article = new Article { Raw = child, ListNo = listNo + (i + 1) };
                ConvertRecur(article);
                item.Children.Add(article);
            }
        }

        private void ReadContent(Article item)
        {
            string content = ParseContent(item.Raw.RawHtml);
            ReadContent(item, content);
        }

        private string ParseContent(string html)
        {
            //取mainSection
            Match g = Regex.Match(html, @"<div id=""mainSection"">(?<mainSection>.+)</div>\s*<div id=""contentFeedback""", RegexOptions.Singleline);
            string mainSection = g.Groups["mainSection"].Value;

            //替换pre中的换行符，单独处理
            MatchCollection codes = Regex.Matches(mainSection, @"<pre>(?<code>.+?)</pre>", RegexOptions.Singleline);
            foreach (Match m in codes)
            {
                string code = m.Groups["code"].Value.Trim();
                // For example "a b", a line break, then "c" becomes break, CodeStart, "a",
                // CodeSpace, "b", break, "c", CodeEnd, break. ReadContent later turns this into a
                // code-start paragraph "a b" and a code-end paragraph "c".
                string code2 = TextFormatter.ReNewLine.Replace(code, ParagraphSplitter);
                code2 = ParagraphSplitter + CodeMark_Start + code2 + CodeMark_End + ParagraphSplitter;
                
                //用空格替换会丢失，用这个最接近的符号替换，输出后再替换回它原本的值
                code2 = code2.Replace(" ", CodeSpace);

                mainSection = mainSection.Replace(code, code2);
            }

            //每个P后加换行符
            mainSection = mainSection.Replace("</p>", "</p>" + ParagraphSplitter);

            //置换黑体
            mainSection = Regex.Replace(mainSection, @"<span class=""LW_CollapsibleArea_Title"">(?<title>[^<]+)</span>", ParagraphSplitter + TitleMark + "${title}" + ParagraphSplitter);

            //置换图片
            mainSection = Regex.Replace(mainSection, @"<img.+?src=""(?<src>[^""]+)"".+?/>", ParagraphSplitter + ImageMark + "${src}" + ParagraphSplitter);

            //删除所有剩余的HTML Tag
            mainSection = Regex.Replace(mainSection, @"<[^<>]+>", string.Empty);
            mainSection = Regex.Replace(mainSection, @"\s+", " ");

            //后处理
            mainSection = mainSection.Replace("&lt;", "<").Replace("&gt;", ">");
            return mainSection;
        }

        private void ReadContent(Article item, string content)
        {
            string[] paragraphs = content.Split(new string[] { ParagraphSplitter }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string paragraphString in paragraphs)
            {
                // Whitespace-only pieces are kept and become empty paragraphs. Trim runs before
                // CodeSpace is turned back into spaces, so code indentation is not trimmed away.
                string paragraph = paragraphString.Trim();

                paragraph = paragraph.Replace(CodeSpace, " ");

                ArticleParagraph p = new ArticleParagraph();
                if (paragraph.StartsWith(ImageMark))
                {
                    string src = paragraph.Substring(ImageMark.Length);
                    string file = _imageReader.GetImageFile(src);
                    p.IsImage = true;
                    p.Content = file;
                }
                else
                {
                    // Start and end are checked independently, so a one-line code block sets both
                    // flags.
                    if (paragraph.StartsWith(CodeMark_Start))
                    {
                        p.IsCodeStart = true;
                        paragraph = paragraph.Substring(CodeMark_Start.Length);
                    }
                    if (paragraph.EndsWith(CodeMark_End))
                    {
                        p.IsCodeEnd = true;
                        paragraph = paragraph.Substring(0, paragraph.Length - CodeMark_End.Length);
                    }
                    if (paragraph.StartsWith(TitleMark))
                    {
                        p.IsSubTitle = true;
                        paragraph = paragraph.Substring(TitleMark.Length);
                    }
                    p.Content = paragraph;
                }
                item.Paragraphs.Add(p);
            }
        }
    }
}
