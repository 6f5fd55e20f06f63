using ValvoLio.OL.Addin.Localization;

namespace ValvoLio.OL.Addin.UI
{
    public enum MessageStringSearchProperty
    {
        Subject,
        Body,
        SubjectAndBody
    }

    /// <summary>
    /// An item of the message text source box: where the search text is looked for.
    /// </summary>
    public class MessageStringSearch
    {
        private MessageStringSearchProperty _Property;

        internal MessageStringSearch(MessageStringSearchProperty property)
        {
            _Property = property;
        }

        public MessageStringSearchProperty Property
        {
            get { return _Property; }
        }

        /// <summary>
        /// The box shows this localized text for the item.
        /// </summary>
        public override string ToString()
        {
            switch (_Property)
            {
                case MessageStringSearchProperty.Subject:
                    return Localized.Word(Localized.Words.Subject);
                case MessageStringSearchProperty.Body:
                    return Localized.Word(Localized.Words.Body);
                default:
                    return Localized.Word(Localized.Words.SubjectAndBody);
            }
        }
    }
}
