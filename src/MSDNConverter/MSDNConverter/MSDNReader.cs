/*
 * Downloads an MSDN article tree through one UTF-8 WebClient. It first reads the parent-child
 * structure from each node's table-of-contents response, then the HTML of every node.
 * ReadAllArticle fixes the order: schema first, then the node count used for progress messages,
 * then content. ReadArticleSchema and ReadContentSingle are virtual, so a subclass can put a cache
 * in front of the downloads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;

namespace MSDNConverter
{
    public class MSDNReader
    {
        /// <summary>
        /// 用于从MSDN读取数据
        /// </summary>
        protected WebClient Client
        {
            get { return _client; }
        }

        WebClient _client = new WebClient { Encoding = Encoding.UTF8 };
        /// <summary>
        /// Progress counters shared by ReadAllArticle and ReadContentSingle. The index also
        /// advances while the root title is read, which is why ReadAllArticle resets it.
        /// </summary>
        int _totalCount = 0;
        int _currentContentIndex = 0;
        public MSDNReader()
        {
            Excludes = new List<string>();
        }

        private string _rootId;
        public string RootId
        {
            get { return _rootId; }
            set { _rootId = value; }
        }

        private List<string> _excludes;
        public List<string> Excludes
        {
            get { return _excludes; }
            private set { _excludes = value; }
        }

        public RawArticle ReadAllArticle()
        {
            Console.WriteLine("read article tree...");
            RawArticle tree = ReadArticleSchema();
            _currentContentIndex = 0;
            _totalCount = tree.CountAll();
            Console.WriteLine("reading article tree has completed, start reading html content of each file...");
            ReadContent(tree);
            return tree;
        }

        /// <summary>
        /// 读取父子结构
        /// </summary>
        /// <returns></returns>
        protected virtual RawArticle ReadArticleSchema()
        {
            // The root is level 1 and each child is one level deeper. WordWriter maps these levels
            // to outline levels.
            RawArticle root = new RawArticle { Id = RootId, Level = 1 };
            ReadRootArticleTitle(root);
            ReadArticleRecur(root);
            return root;
        }

        /// <summary>
        /// 读取Root文章的标题
        /// </summary>
        /// <param name="root"></param>
        private void ReadRootArticleTitle(RawArticle root)
        {
            // This also fills the root's RawHtml, so the later content pass does not download it
            // again.
            ReadContentSingle(root);
            Match m = Regex.Match(root.RawHtml, @"<title>(?<title>[^<]+)</title>");
            if (m.Success)
            {
                root.Title = m.Groups["title"].Value;
            }
        }

        /// <summary>
        /// 递归读取每个子结点
        /// </summary>
        /// <param name="parent"></param>
        private void ReadArticleRecur(RawArticle parent)
        {
            try
            {
                Console.WriteLine("read children for " + parent.Title + " ...");
                string url = string.Format("http://msdn.microsoft.com/library/{0}.aspx?toc=1", parent.Id);
                string json = _client.DownloadString(url);

                // Treats the response as a list of objects and splits it on "},{" rather than
                // parsing it. Each piece gives the id from the word before ".aspx" and the title
                // from its Title field.
                string[] childen = json.Split(new string[] { "},{" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string child in childen)
                {
                    string id = Regex.Match(child, @"(?<id>\w+)\.aspx").Groups["id"].Value;
                    // An excluded id drops that child together with its whole subtree.
                    if (!Excludes.Contains(id))
                    {
                        string title = Regex.Match(child, @"Title"":""(?<title>[^""]+)").Groups["title"].Value;
                        RawArticle article = new RawArticle { Id = id, Title = title, Level = parent.Level + 1 };
                        ReadArticleRecur(article);
                        parent.Children.Add(article);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every level of the recursion wraps the exception again, so a failure deep in the
                // tree arrives nested once per ancestor.
                throw new InvalidProgramException("error on parse json，may be msdn web site has been updated.", ex);
            }
        }

        /// <summary>
        /// 读取文章中的内容
        /// </summary>
        /// <param name="tree"></param>
        private void ReadContent(RawArticle tree)
        {
            ReadContentSingle(tree);

            foreach (var item in tree.Children)
            {
                ReadContent(item);
            }
        }

        protected virtual void ReadContentSingle(RawArticle item)
        {
            // Nodes that already carry HTML are skipped without touching the progress counter. The
            // placeholder title only covers the root before its real title is known.
            if (string.IsNullOrEmpty(item.RawHtml))
            {
                item.Title = string.IsNullOrEmpty(item.Title) ? "root article." : item.Title;
                Console.WriteLine(string.Format("read content for {0}({1}/{2}) ...", item.Title, _currentContentIndex++, _totalCount));

                string url = string.Format("http://msdn.microsoft.com/library/{0}.aspx", item.Id);

                item.RawHtml = _client.DownloadString(url);
            }
        }
    }
}
