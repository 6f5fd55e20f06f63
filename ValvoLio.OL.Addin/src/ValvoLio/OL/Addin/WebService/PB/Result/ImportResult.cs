using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace ValvoLio.OL.Addin.WebService.PB.Result
{
    /// <summary>
    /// The page ImportExchangeItems answers with: an "item" row for each item sent, with whether the
    /// project took it and, if not, why.
    /// </summary>
    public class ImportResult
    {
        private int _Imported = 0;
        private List<string> _Errors = new List<string>();

        public ImportResult()
        {
        }

        public ImportResult(DataPage page)
        {
            DataSet result = new DataSet();
            result.ReadXml(new MemoryStream(page.Page));
            if (result.Tables.Contains("item"))
            {
                foreach (DataRow row in result.Tables["item"].Rows)
                {
                    if (Convert.ToBoolean(row["Imported"]))
                        _Imported++;
                    else
                        _Errors.Add(Convert.ToString(row["Error"]));
                }
            }
        }

        /// <summary>
        /// Adds the counts and errors of the answer to another call of the same import.
        /// </summary>
        public void Add(ImportResult other)
        {
            _Imported += other._Imported;
            _Errors.AddRange(other._Errors);
        }

        public int Imported
        {
            get { return _Imported; }
        }

        public List<string> Errors
        {
            get { return _Errors; }
        }
    }
}
