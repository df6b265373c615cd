/*
 * Puts a disk cache in a "<RootId>_Cache" folder in front of MSDNReader, so reruns reuse the
 * article tree, each page's HTML and downloaded images instead of fetching them again. The base
 * class calls the overridden ReadArticleSchema and ReadContentSingle, so its downloads of the tree
 * and of page HTML go through these checks.
 */
using System;
using System.IO;

namespace MSDNConverter
{
    public class CacheReader : MSDNReader
    {
        private string Directory
        {
            get { return RootId + "_Cache\\"; }
        }

        private string XmlFileName
        {
            get { return Path.Combine(Directory, "articles.xml"); }
        }

        private string FileName(RawArticle article)
        {
            return Path.Combine(Directory, article.Id + ".html");
        }

        protected override RawArticle ReadArticleSchema()
        {
            //建立缓存目录
            System.IO.Directory.CreateDirectory(Directory);

            string tree;
            // When the cached XML exists, the tree comes straight from it, so Excludes are not
            // consulted and RawHtml starts empty, leaving each page to be loaded later by
            // ReadContentSingle.
            if (File.Exists(XmlFileName))
            {
                //读取已保存的XML文件
                tree = File.ReadAllText(XmlFileName);
                RawArticle raw = RawArticle.FromXml(tree);
                return raw;
            }
            else
            {
                //读取树型结构
                RawArticle raw = base.ReadArticleSchema();

                //写入XML文件
                tree = raw.ToXml();
                File.WriteAllText(XmlFileName, tree);

                return raw;
            }
        }

        protected override void ReadContentSingle(RawArticle item)
        {
            string fileName = FileName(item);
            if (File.Exists(fileName))
            {
                item.RawHtml = File.ReadAllText(fileName);
            }
            else
            {
                base.ReadContentSingle(item);
                File.WriteAllText(fileName, item.RawHtml);
            }
        }

        internal string GetImageFile(string url)
        {
            //图缓存文件名
            string file = url.Replace(":", "_").Replace("/", "_");
            string file2 = Path.Combine(Directory, file);

            // Anchors the relative cache folder at the application base, so Word later receives a
            // full path.
            file2 = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, file2);
            
            if (!File.Exists(file2))
            {
                Console.WriteLine("downloading image: " + url);
                Client.DownloadFile(url, file2);
            }

            return file2;
        }
    }
}
