/*
 * Writes an Article tree into a new, visible Word document through COM interop. Each article
 * becomes a bold title followed by its paragraphs. Once all content is written, a table of
 * contents built from outline levels is inserted at the start. Articles are written depth-first,
 * parent before children, matching their list numbers, and Article must be set before Write is
 * called.
 */
using System;
using Microsoft.Office.Interop.Word;
using System.Reflection;
using System.Runtime.InteropServices;

namespace MSDNConverter
{
    public class WordWriter
    {
        static object oTrue = true;
        static object oFalse = false;

        private Microsoft.Office.Interop.Word.Application _word;
        private Microsoft.Office.Interop.Word.Document _doc;

        private Article _article;

        public Article Article
        {
            get { return _article; }
            set { _article = value; }
        }

        private int _totalCount;
        private int _currentIndex;
        public void Write()
        {
            try
            {
                _word = new Microsoft.Office.Interop.Word.Application();
                _word.Visible = true;
                _doc = _word.Documents.Add();
            }
            catch (COMException)
            {
                Console.WriteLine("error occured in writing to word, you must have word2010 installed!");
                return;
            }

            _currentIndex = 0;
            _totalCount = Article.CountAll();

            WriteArticleTree(Article);

            AddTableOfContents();
        }

        private void WriteArticleTree(Article item)
        {
            WriteSingleArticle(item);

            foreach (var child in item.Children)
            {
                WriteArticleTree(child);
            }
        }

        private void WriteSingleArticle(Article item)
        {
            Console.WriteLine(string.Format("write content of '{0}' to Word.({1}/{2})", item.Raw.Title, _currentIndex++, _totalCount));

            //加标题
            Microsoft.Office.Interop.Word.Paragraph title = _doc.Content.Paragraphs.Add();
            Microsoft.Office.Interop.Word.Range titleRange = title.Range;
            titleRange.Text = item.FullTitle;
            titleRange.Font.Bold = 1;
            titleRange.Font.Size = 20;

            // Level 1, the root, maps to 0 and gets no outline level set. Level 2 becomes outline
            // level 1, level 3 becomes outline level 2, and so on.
            int iOutlineLevel = item.Raw.Level - 1;
            if (iOutlineLevel > 0)
            {
                title.Format.OutlineLevel = (WdOutlineLevel)iOutlineLevel;
            }

            title.Format.SpaceBefore = 24f;
            // Closes the paragraph so the next Paragraphs.Add starts a new one instead of
            // extending this text.
            titleRange.InsertParagraphAfter();

            //加内容
            bool inCodeBlock = false;
            foreach (ArticleParagraph p in item.Paragraphs)
            {
                Microsoft.Office.Interop.Word.Paragraph para = _doc.Content.Paragraphs.Add();
                Microsoft.Office.Interop.Word.Range rang = para.Range;
                Microsoft.Office.Interop.Word.ParagraphFormat paf = para.Format;

                if (p.IsImage)
                {
                    rang.InlineShapes.AddPicture(p.Content, Type.Missing, Type.Missing, Type.Missing);
                }
                else
                {
                    rang.Text = p.Content;
                    if (p.IsSubTitle)
                    {
                        rang.Font.Bold = 1;
                        rang.Font.Size = 16;
                    }

                    // Spacing before is 12 points at a code start, 0 inside a block and 6 for
                    // ordinary text. Spacing after is 12 only at a code end, so a three-line block
                    // reads 12/0/0 before and 0/0/12 after.
                    if (p.IsCodeStart)
                    {
                        inCodeBlock = true;
                        paf.SpaceBefore = 12;
                    }
                    else
                    {
                        paf.SpaceBefore = inCodeBlock ? 0 : 6;
                    }

                    if (p.IsCodeEnd)
                    {
                        inCodeBlock = false;
                        paf.SpaceAfter = 12;
                    }
                    else
                    {
                        paf.SpaceAfter = 0;
                    }
                }

                // Body-text outline level keeps content paragraphs, subtitles included, out of the
                // table of contents.
                paf.OutlineLevel = WdOutlineLevel.wdOutlineLevelBodyText;

                rang.InsertParagraphAfter();
            }
        }

        private void AddTableOfContents()
        {
            object type = 0;
            // A range from position 0 to 0 puts the table at the very start of the document.
            Microsoft.Office.Interop.Word.Range range = _doc.Range(ref type, ref type);
            object objUpper = 1;
            object objLower = 9;
            object objTableId = "TableOfContents";
            object missingValue = Type.Missing;
            // Heading levels 1 to 9 are included, and the last argument enables outline levels,
            // which is how the titles set above reach the table.
            _doc.TablesOfContents.Add(range, ref oTrue, ref objUpper, ref objLower, ref missingValue, ref objTableId, ref oTrue, ref oTrue, ref missingValue, ref oTrue, ref oTrue, ref oTrue);
        }
    }
}
