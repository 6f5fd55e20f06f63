using System;

using Vision.Common;
using Vision.Tiers.Business;
using Vision.Tiers.Business.Logs.Revision;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Logins;

namespace Vision.Tiers.Presentation.Log.Revision
{
    #region PTRevisionMessageRequest
    /// <summary>
    /// Token used when adding a revison log entry relating to a messages stored in Intellego.
    /// Derived from the base class <see cref="PTRevisionRequest"/>.
    /// </summary>
    public class PTRevisionMessageRequest : PTRevisionRequest
    {
        private bool _Init;
        private PTMessage _Message;
        
        /// <summary>
        /// The recipients of the e-mail message.
        /// </summary>
        public override string To
        {
            get
            {
                // A token without a message yields empty text here, and Sent yields
                // DateTime.MinValue, so display code never meets a null.
                if (Message == null)
                {
                    return "";
                }
                return Message.To;
            }
        }

        /// <summary>
        /// The sender of the e-mail message.
        /// </summary>
        public override string From
        {
            get
            {
                if (Message == null)
                {
                    return "";
                }
                return Message.From;
            }
        }

        /// <summary>
        /// The subject of the e-mail message.
        /// </summary>
        public override string Subject
        {
            get 
            {
                if (Message == null)
                {
                    return "";
                }
                return Message.Subject;
            }
        }

        /// <summary>
        /// The delivery time of the e-mail message.
        /// </summary>
        public override DateTime Sent
        {
            get
            {
                if (Message == null)
                {
                    return DateTime.MinValue;
                }
                return Message.DateSent;
            }
        }

        private PTMessage Message
        {
            get
            {
                // The cast runs at most once; when AffectedObject is not a PTMessage, the null
                // result is kept, so later reads do not retry the cast.
                if (!_Init) 
                {
                    _Message = AffectedObject as PTMessage;
                }
                _Init = true;
                return _Message;
            }
        }

        /// <summary>
        /// Instantiates an instance of the class using a Business Tier token as a base for its creation.
        /// </summary>
        /// <param name="req">A Business Tier token obtained using the methods provided with the <see cref="Vision.Tiers.Business.Logs.Revision.BTRevisionLog"/> class.</param>
        internal PTRevisionMessageRequest(BTRevisionRequest req) : base(req)
        {
        }

        /// <summary>
        /// Instantiates an instance of the class using an identifier for a message stored in Intellego.
        /// </summary>
        /// <param name="id">The identifier of the message to base the instance on.</param>
        internal PTRevisionMessageRequest(MessageEntryID id) : base(id.StoreID, id.MesssageID) 
        { 
        }

        /// <summary>
        /// Instantiates an instance of the class using a presentation tier representation of a message.
        /// </summary>
        /// <param name="message">The message to use when creating the class</param>
        internal PTRevisionMessageRequest(PTMessage message) : base(message.StoreIdentifier, message.Identifier)
        {
            // The message is already known, so the flag is set and the lazy lookup through
            // AffectedObject never runs for this instance.
            _Init = true;
            _Message = message;
        }

        /// <summary>
        /// Instantiates an instance of the class using a presentation tier representation of a message as well as an existing
        /// Business Tier token.
        /// </summary>
        /// <param name="message">The message to use when creating the class</param>
        /// <param name="req">A Business Tier token obtained using the methods provided with the <see cref="Vision.Tiers.Business.Logs.Revision.BTRevisionLog"/> class.</param>
        internal PTRevisionMessageRequest(PTMessage message, BTRevisionRequest req) : base(req)
        {
            _Init = true;
            _Message = message;
        }

        /// <summary>
        /// Returns a string representation of the instance.
        /// </summary>
        /// <returns>The string representation of the instance.</returns>
        public override string ToString()
        {
            // This checks the field and not the Message property, so a token built from an
            // identifier or business token alone falls back to the base text until Message has
            // been read once.
            if (_Message != null) {
                // Example output: the short date of the sent time, a comma, then the subject.
                return string.Format("{0}, {1}", this.Sent.ToShortDateString(), this.Subject);
            }
            return base.ToString();
        }
    }
    #endregion
}
