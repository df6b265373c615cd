/*
 * Reads the root article id and a comma-separated list of ids to skip from the application
 * settings, then waits for Enter. It then runs the pipeline: read the tree through a CacheReader,
 * convert it to Articles, and write it into a new Word document.
 */
using System;
using System.Linq;
using System.Text;
using System.Configuration;

namespace MSDNConverter
{
    class Program
    {
        static void Main(string[] args)
        {
            string rootId = ConfigurationManager.AppSettings["RootId"];
            string excludeSubIdList = ConfigurationManager.AppSettings["ExcludeSubIdList"] ?? string.Empty;

            Console.WriteLine(string.Format(@"
====================================================================
            MSDN To Word Utility 1.3
                                Author:SelroNo
====================================================================
The root id of the article you want to download: {0},
The id list which will be excluded from downloading: {1}.
press enter to start.", rootId, excludeSubIdList));

            Console.ReadLine();

            CacheReader reader = new CacheReader { RootId = rootId };
            // Ids are trimmed and added once each, so " a, b,a" yields the two entries "a" and
            // "b". A missing setting gives an empty list.
            string[] excludeIds = excludeSubIdList.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in excludeIds)
            {
                string id = item.Trim();
                if (!reader.Excludes.Contains(id))
                {
                    reader.Excludes.Add(id);
                }
            }

            RawArticle tree = reader.ReadAllArticle();
            // The same reader is passed in so images land in the same cache folder as the pages.
            HtmlConverter converter = new HtmlConverter(reader);
            Article doc = converter.Convert(tree);

            Console.WriteLine("start writing to word....\r\nDON'T EDIT Word until this process is finished !");
            WordWriter writer = new WordWriter { Article = doc };
            writer.Write();
        }
    }
}
