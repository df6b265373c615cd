/*
 * Raw article node as read from MSDN: id, title, tree level, children and downloaded HTML. Title,
 * Id and Level are written as XML attributes and RawHtml is excluded. As a result, ToXml stores
 * only the tree structure, and FromXml yields nodes whose HTML must be loaded again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

namespace MSDNConverter
{
    public class RawArticle
    {
        public RawArticle()
        {
            Children = new List<RawArticle>();
        }

        [XmlAttribute]
        public string Title { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public int Level { get; set; }

        public List<RawArticle> Children { get; set; }

        /// <summary>
        /// Counts this node and all descendants. ReadAllArticle uses it as the progress total.
        /// </summary>
        public int CountAll()
        {
            int count = 0;
            Traverse(delegate(RawArticle a)
            {
                count++;
            });

            return count;
        }

        [XmlIgnore]
        public string RawHtml { get; set; }

        /// <summary>
        /// 生成XML
        /// </summary>
        /// <returns></returns>
        public string ToXml()
        {
            return Common.SerializationHelper.XmlSerialize(this);
        }

        /// <summary>
        /// 生成ArticleModel
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static RawArticle FromXml(string xml)
        {
            return Common.SerializationHelper.XmlDeserialize(typeof(RawArticle), xml) as RawArticle;
        }

        /// <summary>
        /// 广度优先遍历树型结构
        /// </summary>
        /// <param name="action"></param>
        public void Traverse(Action<RawArticle> action)
        {
            Queue<RawArticle> queue = new Queue<RawArticle>();
            queue.Enqueue(this);

            while (queue.Count > 0)
            {
                var article = queue.Dequeue();
                action(article);
                foreach (RawArticle child in article.Children)
                {
                    queue.Enqueue(child);
                }
            }
        }
    }
}
