/*
 * A property row keyed by tag. It is built either from an SSRow, converting each value with
 * CSCValue.GetValueObject, or empty, as a write cache. The indexer returns null for a missing tag,
 * Add replaces values by tag, and Tags returns a snapshot of the keys. CSCRecipient uses one
 * instance for reads and another for pending writes.
 */
using System;
using System.Collections;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Common;

namespace Vision.MAPI.CSharp.Client.Values
{

    public class CSCRow : IEnumerable
    {
        #region Fields (2)

        Hashtable _RowValues;
        /// <summary>
        /// Null for the parameterless constructor. It keeps the original row and does not reflect
        /// later Add calls.
        /// </summary>
        SSRow _Row;
        #endregion Fields

        #region Constructors (2)

        public CSCRow(SSRow row)
        {
            _Row = row;
            // Duplicate tags in row.lpProps make Hashtable.Add throw ArgumentException.
            _RowValues = new Hashtable(row.lpProps.Length);

            CSCValue val;
            foreach (SSPropValue mapiValue in row.lpProps)
            {
                val = CSCValue.GetValueObject(mapiValue);
                _RowValues.Add(val.Tag, val);
            }
        }

        internal CSCRow()
        {
            _RowValues = new Hashtable();
        }
        #endregion Constructors

        #region Properties (3)

        public SSRow Row
        {
            get { return _Row; }
        }

        internal PropTag[] Tags
        {
            get
            {
                // A new array on each call, in Hashtable order rather than row order; changing it
                // does not change the row.
                PropTag[] tags = new PropTag[_RowValues.Count];
                _RowValues.Keys.CopyTo(tags, 0);
                return tags;
            }
        }

        public CSCValue this[PropTag tag]
        {
            get
            {
                // A missing tag yields null instead of throwing, which CSCRecipient.GetProps
                // relies on to build its not-found values.
                if (_RowValues.Contains(tag))
                    return (CSCValue)_RowValues[tag];

                return null;
            }
        }
        #endregion Properties

        #region Methods (3)

        // Public Methods (2) 

        public bool ContainsTag(PropTag tag)
        {
            return _RowValues.ContainsKey(tag);
        }

        public IEnumerator GetEnumerator()
        {
            // Yields CSCValue objects, not tags. Adding during enumeration makes the Hashtable
            // enumerator throw InvalidOperationException.
            return _RowValues.Values.GetEnumerator();
        }

        // Internal Methods (1) 

        internal void Add(CSCValue[] val)
        {
            foreach (CSCValue cscVal in val)
            {
                // Removing first turns Add into a replace. Example: adding [A=1, A=2] leaves A=2,
                // because later entries in the array win.
                if (_RowValues.Contains(cscVal.Tag))
                    _RowValues.Remove(cscVal.Tag);

                _RowValues.Add(cscVal.Tag, cscVal);
            }
        }
        #endregion Methods
    }
}
