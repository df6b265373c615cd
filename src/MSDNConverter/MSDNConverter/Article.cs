/*
 * Holds the converted article tree that HtmlConverter builds from a RawArticle tree and WordWriter
 * reads. Each Article wraps its RawArticle, carries a dotted list number, and owns its parsed
 * paragraphs and child articles. Traversal is depth-first pre-order, so a parent is always visited
 * before its children and siblings keep their list order.
 */
using System;
using System.Collections.Generic;

namespace MSDNConverter
{
    public class Article
    {
        public Article()
        {
            Children = new List<Article>();
            Paragraphs = new List<ArticleParagraph>();
        }

        /// <summary>
        /// Needs Raw to be set. The root has no ListNo, so its title stays bare, while a child
        /// numbered "1.2" with title "Setup" yields "1.2 Setup".
        /// </summary>
        public string FullTitle
        {
            get
            {
                string title = Raw.Title;
                string listNo = ListNo;
                if (!string.IsNullOrEmpty(listNo))
                {
                    title = listNo + " " + title;
                }

                return title;
            }
        }

        private string _listNo;
        public string ListNo
        {
            get { return _listNo; }
            set { _listNo = value; }
        }

        private RawArticle _raw;
        public RawArticle Raw
        {
            get { return _raw; }
            set { _raw = value; }
        }

        private IList<ArticleParagraph> _paragraphs;
        public IList<ArticleParagraph> Paragraphs
        {
            get { return _paragraphs; }
            private set { _paragraphs = value; }
        }

        private IList<Article> _children;
        public IList<Article> Children
        {
            get { return _children; }
            private set { _children = value; }
        }

        /// <summary>
        /// Counts this article and every descendant, so a root with two leaf children returns 3.
        /// </summary>
        public int CountAll()
        {
            int count = 0;
            Traverse(delegate(Article a)
               {
                   count++;
               });

            return count;
        }

        public void Traverse(Action<Article> action)
        {
            TraverseRecur(this, action);
        }

        /// <summary>
        /// Recursion depth grows with tree depth, and the action runs on a node before any of its
        /// children.
        /// </summary>
        static void TraverseRecur(Article item, Action<Article> action)
        {
            action(item);
            foreach (Article child in item.Children)
            {
                TraverseRecur(child, action);
            }
        }
    }

    /// <summary>
    /// One block of article text. Both code flags can be true for a single-line code block, and
    /// when IsImage is set, Content holds a local image file path rather than text.
    /// </summary>
    public class ArticleParagraph
    {
        private string _content;
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        private bool _isSubTitle;
        public bool IsSubTitle
        {
            get { return _isSubTitle; }
            set { _isSubTitle = value; }
        }

        private bool _isCodeStart;
        public bool IsCodeStart
        {
            get { return _isCodeStart; }
            set { _isCodeStart = value; }
        }

        private bool _isCodeEnd;
        public bool IsCodeEnd
        {
            get { return _isCodeEnd; }
            set { _isCodeEnd = value; }
        }

        private bool _isImage;
        public bool IsImage
        {
            get { return _isImage; }
            set { _isImage = value; }
        }
    }
}
