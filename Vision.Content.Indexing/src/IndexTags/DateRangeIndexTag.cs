/*
 * Produces date fields for a message's sent and received times. Each date is converted to UTC and
 * written twice: as an analyzed, unstored day-resolution term for day matching, and as a stored,
 * untokenized second-resolution keyword. A date equal to DateTime.MinValue counts as absent and
 * adds no fields.
 */
using System;

using Vision.Content.Indexing.Keys;
using Lucene.Net.Documents;

namespace Vision.Content.Indexing.IndexTags
{
	public class DateRangeIndexTag
	{
		private DateTime _DateSent = DateTime.MinValue;
		private DateTime _DateRecieved = DateTime.MinValue;

		internal IndexDocFieldCollection IndexDocFields {
			get {
				IndexDocFieldCollection ret = new IndexDocFieldCollection ();
				if (_DateSent != DateTime.MinValue) {
					DateTime date = _DateSent.ToUniversalTime ();
					// DateTools strings are fixed-width digits from year down to the chosen
					// resolution, so they sort in time order.
					string dayResolution = DateTools.DateToString (date, DateResolution.DAY);
					string secondResolution = DateTools.DateToString (date, DateResolution.SECOND);

					ret.Add (IndexTag.FieldUnStored ("datesent", dayResolution));
					ret.Add (IndexTag.FieldKeyWord ("datesent2", secondResolution));
				}

				if (_DateRecieved != DateTime.MinValue) {
					DateTime date = _DateRecieved.ToUniversalTime ();
					string dayResolution = DateTools.DateToString (date, DateResolution.DAY);
					string secondResolution = DateTools.DateToString (date, DateResolution.SECOND);

					ret.Add (IndexTag.FieldUnStored ("datereceived", dayResolution));
					ret.Add (IndexTag.FieldKeyWord ("datereceived2", secondResolution));
				}
	
				return ret;
			}
		}

		public DateRangeIndexTag (DateTime dateSent, DateTime dateRecieved)
		{
			_DateSent = dateSent;
			_DateRecieved = dateRecieved;
		}
	}
}
