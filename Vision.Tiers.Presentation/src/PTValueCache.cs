/*
 * Two-level cache that maps a string key to a table of values keyed by checksum Guid. GetValue
 * returns the default when the key or the checksum is missing, or when the stored value is null.
 */
using System;
using System.Collections;

namespace Vision.Tiers.Presentation
{
	public class PTValueCache
	{
		private Hashtable _Keys = new Hashtable();
		internal bool ContainsKey(string key)
		{
			return this._Keys.ContainsKey(key);
		}
		internal object GetValue(string key, Guid checksum, object defaultValue)
		{
			object ret = null;
			if (this._Keys.Contains(key))
			{
				Hashtable values = (Hashtable)this._Keys[key];
				// A checksum that is not stored gives null here, which is then replaced by the
				// default.
				ret = values[checksum];
			}
			if (ret == null)
			{
				ret = defaultValue;
			}
			return ret;
		}
		internal void SetValue(string key, Guid checksum, object val)
		{
			if (!this._Keys.Contains(key))
			{
				this._Keys.Add(key, new Hashtable());
			}
			Hashtable values = (Hashtable)this._Keys[key];
			// Removing the old entry first lets Add replace an existing value instead of throwing
			// on a duplicate key.
			if (values.Contains(checksum))
			{
				values.Remove(checksum);
			}
			values.Add(checksum, val);
		}
	}
}
