/*
 * Builds the string and byte forms of index keys for stores, messages and attachments. Each
 * ToString appends hex to its base's output, so an attachment key reads source, store GUID,
 * message id, then attachment id. The static Initialize methods read a raw byte layout back into
 * key objects and return null when the array is too short.
 */
using System;
using Vision.Content.Indexing;
using Vision.Common;
using Vision.Content.Indexing.Searches;

namespace Vision.Content.Indexing.Keys
{
    public abstract class Key
    {
        private IndexMainSource _Source;
        public IndexMainSource Source
        {
            get{return _Source;}
        }

        internal Key(IndexMainSource source)
		{
            _Source = source;
		}

        public override string ToString()
        {
            // Gives the two bytes of the source value in platform byte order as lower-case hex
            // without dashes; on a little-endian machine, a value of 1 gives "0100".
            return BitConverter.ToString(BitConverter.GetBytes((short) _Source)).ToLower().Replace("-" ,"");
        }
    }

    public abstract class StoreKey : Key
    {
        private Guid _StoreKey = Guid.Empty;
        public Guid StoreGuid
        {
            get{return _StoreKey;}
        }

        internal StoreKey(Guid storeKey, IndexMainSource source) : base(source)
		{            
            _StoreKey = storeKey;
		}

 
        /// <summary>
        /// Appends the 16 GUID bytes as 32 upper-case hex digits; ToByteArray orders the first
        /// three groups differently from the GUID's printed form.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}{1}" , base.ToString() , 
                BitConverter.ToString(_StoreKey.ToByteArray()).Replace("-","") );     
        }
    }

    public class MessageKey : StoreKey
    {        
        private ItemPrimaryKey2 _Identifier;
        public ItemPrimaryKey2 MessageID
        {
            get{return _Identifier;}
        }

        /// <summary>
        /// Keys taken from a message are always tagged with the Message source; the protected
        /// constructor lets AttachmentKey choose another source.
        /// </summary>
        internal MessageKey(IMessage message) : this (message.Identifier, message.StoreKey)
		{            
        }

        private MessageKey(ItemPrimaryKey2 identifier, Guid storeKey) : base(storeKey, IndexMainSource.Message)
		{            
            _Identifier = identifier;
		}

        protected internal MessageKey(ItemPrimaryKey2 identifier, Guid storeKey, IndexMainSource source) : base(storeKey, source)
		{            
            _Identifier = identifier;
		}

        public override string ToString()
        {
            byte[] tmp = _Identifier.GetBytes();
            return String.Format("{0}{1}" , base.ToString() , 
                            BitConverter.ToString(tmp).Replace("-","") );            
        }

        /// <summary>
        /// Expects at least 24 bytes: bytes 0 to 15 are the store GUID, and bytes 16 to 23 are the
        /// message id as a platform-order Int64. Shorter arrays return null; the inner length check
        /// is already implied by the outer one.
        /// </summary>
        internal static MessageKey Initialize(byte[] key)
        {
            MessageKey msk = null;
            int begin = 16;
            byte[] tmp = new byte[8];
            if (key.Length >= begin + tmp.Length)
            {
                Array.Copy(key, begin, tmp, 0, tmp.Length);
                ItemPrimaryKey2 primaryKey = new ItemPrimaryKey2(BitConverter.ToInt64(tmp,0));
                 
                byte[] guid = new byte[16];
                guid.Initialize();
                if (key.Length >= guid.Length)
                {
                    Array.Copy(key, guid, guid.Length);
                    Guid g = new Guid(guid);
                    msk = new MessageKey(primaryKey, g);

                }
            }
            return msk;
        }

    }



    public class AttachmentKey : MessageKey
    {      
        /// <summary>
        /// Separate from MessageKey's private identifier, which still holds the message id.
        /// </summary>
        private ItemPrimaryKey2 _Identifier;
        public ItemPrimaryKey2 AttachmentID
        {
            get{return _Identifier;}
        }        

        internal AttachmentKey(IAttachment attach) : this (attach.Identifier, attach.MessageIdentifier , attach.StoreKey)        
        {            
        }

        private AttachmentKey(ItemPrimaryKey2 identifier, ItemPrimaryKey2 messageID, Guid storeKey) : base(messageID, storeKey, IndexMainSource.Attachments)
        {                        
            _Identifier = identifier;
        }

        /// <summary>
        /// Needs 28 bytes: the 24 read by MessageKey.Initialize, plus bytes 24 to 27 as a 32-bit
        /// attachment id. A 24-byte key parses as a MessageKey but gives null here.
        /// </summary>
        internal static AttachmentKey Initialize(byte[] key)
        {
            AttachmentKey msk = null;

            MessageKey msgKey = MessageKey.Initialize(key);
            if (msgKey != null)
            {
                int begin = 16 + 8;
                byte[] tmp = new byte[4];
                if (key.Length >= begin + tmp.Length)
                {
                    Array.Copy(key, begin, tmp, 0, tmp.Length);
                    ItemPrimaryKey2 primaryKey = new ItemPrimaryKey2(BitConverter.ToInt32(tmp,0));
                    msk = new AttachmentKey(primaryKey, msgKey.MessageID, msgKey.StoreGuid);
                }
            }
            return msk;             
        }

        public override string ToString()
        {
            byte[] tmp = _Identifier.GetBytes();
            return String.Format("{0}{1}" , base.ToString() , BitConverter.ToString(tmp).Replace("-","") ); 
        }        

    }

    /// <summary>
    /// Holds a ready-made key string and returns it unchanged from ToString.
    /// </summary>
    internal class MessageKeyString
    {
        private string _Key = "";

        public MessageKeyString(string key)
        {
            _Key = key;
        }

        public override string ToString()
        {
            return _Key;
        }
    }

}
