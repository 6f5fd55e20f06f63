/*
 * Pairs a message with the text fields to be indexed alongside it.
 */
using Vision.Common;
using Vision.Content.Indexing.IndexTags;

namespace Vision.Content.Indexing
{
    public class MessageDefinition
    {
        private IMessage _Message;
        public IMessage Message
        {
            get{return _Message;}
        }

        private TextField[] _TextFields;
        public TextField[] TextFields
        {
            get{return _TextFields;}
        }


        /// <summary>
        /// Stores both references as given, without checking for null.
        /// </summary>
        public MessageDefinition(IMessage message, TextField[] textFields)
        {
            _Message = message;
            _TextFields = textFields;
        }
    }
}
