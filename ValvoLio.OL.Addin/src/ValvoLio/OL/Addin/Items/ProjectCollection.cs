/*
 * Turns one Project Binder data page into a read-only list of project items. The page's bytes are
 * unpacked with GZip when the page says GZIP and then read as an XML data set. Each row of its
 * "project" table becomes a ProjectItem, in row order, and every item carries the same favourite
 * flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using ValvoLio.OL.Addin.WebService.PB;

namespace ValvoLio.OL.Addin.Items
{
    /// <summary>
    /// The projects of a page of the Project Binder: an XML data set with one "project" row each.
    /// </summary>
    public class ProjectCollection : IEnumerable
    {
        private List<ProjectItem> _Items = new List<ProjectItem>();

        /// <summary>
        /// Projects built through this constructor are never marked as favourites.
        /// </summary>
        public ProjectCollection(DataPage page)
            : this(page, false)
        {
        }

        public ProjectCollection(DataPage page, bool favorites)
            : this(Unpack(page), favorites)
        {
        }

        /// <summary>
        /// The page as it comes uncompressed; favourites marks every project as one.
        /// </summary>
        public ProjectCollection(byte[] page, bool favorites)
        {
            DataSet projects = new DataSet();
            projects.ReadXml(new MemoryStream(page));
            // A page without a "project" table gives an empty collection rather than an error.
            if (projects.Tables.Contains("project"))
            {
                foreach (DataRow row in projects.Tables["project"].Rows)
                    _Items.Add(new ProjectItem(row, favorites));
            }
        }

        private static byte[] Unpack(DataPage page)
        {
            // Any other compression value counts as plain data, and the page's own array is
            // returned without a copy.
            if (page.Compression != Compression.GZIP)
                return page.Page;
            using (GZipStream data = new GZipStream(new MemoryStream(page.Page), CompressionMode.Decompress))
            using (MemoryStream unpacked = new MemoryStream())
            {
                data.CopyTo(unpacked);
                return unpacked.ToArray();
            }
        }

        public ProjectItem this[int index]
        {
            get { return _Items[index]; }
        }

        public int Count
        {
            get { return _Items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _Items.GetEnumerator();
        }
    }
}
