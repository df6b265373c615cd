// Stand-in for Microsoft Word (COM), which can't run on these machines: it keeps the document in memory
// with just the members that WordWriter calls, and shows it as text in Document1.txt in the working directory,
// one line a paragraph with the formatting the program set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
    public enum WdOutlineLevel
    {
        wdOutlineLevel1 = 1,
        wdOutlineLevel2 = 2,
        wdOutlineLevel3 = 3,
        wdOutlineLevel4 = 4,
        wdOutlineLevel5 = 5,
        wdOutlineLevel6 = 6,
        wdOutlineLevel7 = 7,
        wdOutlineLevel8 = 8,
        wdOutlineLevel9 = 9,
        wdOutlineLevelBodyText = 10
    }

    public class Application
    {
        public Application()
        {
            Documents = new Documents();
        }

        public bool Visible { get; set; }

        public Documents Documents { get; private set; }
    }

    public class Documents
    {
        private int _count;

        public Document Add()
        {
            _count++;
            return new Document(string.Format("Document{0}.txt", _count));
        }
    }

    public class Document
    {
        private readonly string _fileName;

        public Document(string fileName)
        {
            _fileName = fileName;
            Paragraphs = new Paragraphs(this);
            Content = new Range(this, 0);
            TablesOfContents = new TablesOfContents(this);
        }

        internal Paragraphs Paragraphs { get; private set; }

        public Range Content { get; private set; }

        public TablesOfContents TablesOfContents { get; private set; }

        /// <summary>
        /// Word returns the range from start to end; this stub ignores end and gives an empty range
        /// at start.
        /// </summary>
        public Range Range(ref object start, ref object end)
        {
            return new Range(this, Convert.ToInt32(start));
        }

        internal void Show()
        {
            File.WriteAllLines(_fileName, Paragraphs.Items.Select(p => p.ToString()));
        }
    }

    public class Range
    {
        private readonly Document _document;

        internal Range(Document document, int start)
        {
            _document = document;
            Start = start;
            Text = string.Empty;
            Font = new Font();
            InlineShapes = new InlineShapes(this);
        }

        internal int Start { get; private set; }

        /// <summary>
        /// Word gives only the paragraphs inside the range; this stub gives all of the document's
        /// paragraphs.
        /// </summary>
        public Paragraphs Paragraphs
        {
            get { return _document.Paragraphs; }
        }

        public string Text { get; set; }

        public Font Font { get; private set; }

        public InlineShapes InlineShapes { get; private set; }

        /// <summary>
        /// Word adds a paragraph mark here; this stub adds none and only writes the text file.
        /// </summary>
        public void InsertParagraphAfter()
        {
            _document.Show();
        }
    }

    public class Paragraphs
    {
        private readonly Document _document;

        internal Paragraphs(Document document)
        {
            _document = document;
            Items = new List<Paragraph>();
        }

        internal List<Paragraph> Items { get; private set; }

        public Paragraph Add()
        {
            Paragraph paragraph = new Paragraph(_document);
            Items.Add(paragraph);
            return paragraph;
        }
    }

    public class Paragraph
    {
        internal Paragraph(Document document)
        {
            Range = new Range(document, 0);
            Format = new ParagraphFormat { OutlineLevel = WdOutlineLevel.wdOutlineLevelBodyText };
        }

        public Range Range { get; private set; }

        public ParagraphFormat Format { get; private set; }

        public override string ToString()
        {
            return string.Format("{0,-22} {1} {2,2}pt {3,2}/{4,-2} | {5}", Format.OutlineLevel, Range.Font.Bold == 0 ? " " : "B",
                Range.Font.Size, Format.SpaceBefore, Format.SpaceAfter, Range.Text);
        }
    }

    public class Font
    {
        public Font()
        {
            Size = 11;
        }

        public int Bold { get; set; }

        public float Size { get; set; }
    }

    public class ParagraphFormat
    {
        public WdOutlineLevel OutlineLevel { get; set; }

        public float SpaceBefore { get; set; }

        public float SpaceAfter { get; set; }
    }

    public class InlineShapes
    {
        private readonly Range _range;

        internal InlineShapes(Range range)
        {
            _range = range;
        }

        /// <summary>
        /// Word inserts the picture; this stub only sets the range text and ignores the other
        /// arguments.
        /// </summary>
        public void AddPicture(string fileName, object linkToFile, object saveWithDocument, object range)
        {
            _range.Text = "picture: " + fileName;
        }
    }

    public class TablesOfContents
    {
        private readonly Document _document;

        internal TablesOfContents(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// Word inserts a contents field; this stub reads only range and the two heading levels,
        /// and inserts plain heading-text paragraphs indented four spaces per level below upper.
        /// </summary>
        public void Add(Range range, ref object useHeadingStyles, ref object upperHeadingLevel, ref object lowerHeadingLevel,
            ref object useFields, ref object tableId, ref object rightAlignPageNumbers, ref object includePageNumbers,
            ref object addedStyles, ref object useHyperlinks, ref object hidePageNumbersInWeb, ref object useOutlineLevels)
        {
            int upper = Convert.ToInt32(upperHeadingLevel);
            int lower = Convert.ToInt32(lowerHeadingLevel);
            List<Paragraph> items = _document.Paragraphs.Items;
            List<Paragraph> entries = new List<Paragraph>();
            foreach (Paragraph heading in items.Where(p => (int)p.Format.OutlineLevel >= upper && (int)p.Format.OutlineLevel <= lower))
            {
                Paragraph entry = new Paragraph(_document);
                entry.Range.Text = new string(' ', 4 * ((int)heading.Format.OutlineLevel - upper)) + heading.Range.Text;
                entries.Add(entry);
            }

            int index = 0;
            for (int position = 0; index < items.Count && position < range.Start; index++)
            {
                position += items[index].Range.Text.Length + 1;
            }

            items.InsertRange(index, entries);
            _document.Show();
        }
    }
}
