/*
 * Lists the messages embedded in one parent message's attachments. The constructor stores the
 * parent and starts the load. The FillBuffer override ignores its argument and asks the business
 * tier for the parent's embedded messages, using an empty table when the parent has no
 * attachments. It then hands that table to the base class, which builds the row cursor.
 */
using System.Data;

using Vision.Common;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Messages;

namespace Vision.Tiers.Presentation.Attachments
{
	public class PTEmbeddedMessages : PTMessageEnumerator
	{
        #region Private Fields
        PTMessage _Parent;
        #endregion

        #region Constructors
        internal PTEmbeddedMessages(PTMessage parent) : base(new PTValueCache(), parent.StoreOrigin)
        {
            _Parent = parent;
            // The base constructor used here loads nothing, so this call fills the cursor; it
            // dispatches to the override below, which needs _Parent already set.
            FillBuffer(new MessageEntryID[0]);
        }
        #endregion

        #region Methods
        internal override void FillBuffer(MessageEntryID[] prims)
        {
            DataTable table = null;
            if (_Parent.HasAttachments)
            {
                using (BTMessage bt = new BTMessage(true))
                {
                    table = bt.GetEmbeddedMessages(new MessageEntryID(
                        _Parent.Identifier,
                        _Parent.StoreIdentifier),
                        _Parent.StoreOrigin);
                }
            }
            else
            {
                table = new DataTable();
            }

            FillBuffer(table);
        }
        #endregion
	}
}
