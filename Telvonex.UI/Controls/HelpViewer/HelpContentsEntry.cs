using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Telvonex.UI.Controls.HelpViewer
{
    /// <summary>
    /// One entry of the help contents: a title, the page it opens (none for a plain heading) and its sub-entries.
    /// </summary>
    public class HelpContentsEntry
    {
        public HelpContentsEntry(string title, Uri page, IList<HelpContentsEntry> children)
        {
            this.Title = title;
            this.Page = page;
            this.Children = children;
        }

        public string Title { get; }

        public Uri Page { get; }

        public IList<HelpContentsEntry> Children { get; }

        /// <summary>
        /// Reads the contents file: every element with a title attribute under the root is an entry, its href
        /// attribute a page path under the help folder. No file gives no entries.
        /// </summary>
        public static IList<HelpContentsEntry> Read(string contentsFile, string helpPath)
        {
            if (string.IsNullOrEmpty(contentsFile) || !File.Exists(contentsFile))
            {
                return new List<HelpContentsEntry>();
            }

            return ReadEntries(XDocument.Load(contentsFile).Root, helpPath);
        }

        private static IList<HelpContentsEntry> ReadEntries(XElement parent, string helpPath)
        {
            return parent.Elements()
                .Where(e => e.Attribute("title") != null)
                .Select(e => new HelpContentsEntry(
                    (string)e.Attribute("title"),
                    e.Attribute("href") == null ? null : new Uri(Path.Combine(helpPath, (string)e.Attribute("href"))),
                    ReadEntries(e, helpPath)))
                .ToList();
        }
    }
}
