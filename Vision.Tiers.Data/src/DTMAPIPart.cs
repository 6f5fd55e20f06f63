namespace Vision.Tiers.Data
{
    using Vision.Common;
    using Vision.Common.Storage;

    /// <summary>
    /// A stored part of a MAPI message and the key it was stored under.
    /// </summary>
    public class DTMAPIPart
    {
        private MessagePart _Part;
        private ItemPrimaryKey2 _PartID;

        public DTMAPIPart(MessagePart part, ItemPrimaryKey2 partID)
        {
            _Part = part;
            _PartID = partID;
        }

        public MessagePart Part
        {
            get { return _Part; }
        }

        public ItemPrimaryKey2 PartID
        {
            get { return _PartID; }
        }
    }
}
