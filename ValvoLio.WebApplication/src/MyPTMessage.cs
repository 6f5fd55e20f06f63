/*
 * Wraps a PTMessage so it can be bound to display controls: each IMessage member forwards to the
 * wrapped message, and extra read-only properties return display text and icon paths. Subject is
 * HTML-escaped through Tools.ReplaceHTMLBrackets, and SubjectLimited builds on that escaped value,
 * while OpenSubject and OpenTextBody return the message's raw text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.Identifiers;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Folders;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Stores;
using Vision.Tiers.Presentation.Users;

namespace ValvoLio.WebApplication
{
    /// <summary>
    /// Implements an extended IMessage interface for databinding
    /// </summary>
    public class MyPTMessage : IMessage
    {
        #region Constructor and Destructor
        /// <summary>
        /// Keeps the given message; every forwarding member reads from it.
        /// </summary>
        public MyPTMessage(PTMessage msg)
        {
            _msg = msg;
        }
        #endregion

        #region Methods
        #endregion

        #region Private Members
        protected PTMessage _msg;
        #endregion

        #region Extended IMessage Interface for Databinding
        public string ElementType
        {
            get { return "message"; }
        }

        public string SizeAsString
        {
            // The size is cast to long before formatting, with 0 as the second argument to
            // ToolBox.FormatSize.
            get { return ToolBox.FormatSize((long)_msg.Size, 0); }
        }

        public string SubjectLimited
        {
            get
            {
                // Cuts the already-escaped subject at 100 characters, so an entity like "&gt;" can
                // be split at the boundary.
                int maxLenSubet = 100;
                // Example: a 130-character escaped subject comes back as its first 100 characters;
                // one of 100 or fewer is returned unchanged.
                if (Subject.Length > maxLenSubet)
                    return Subject.Substring(0, maxLenSubet);
                else
                    return Subject;
            }
        }

        public string ShortTermIdentifierAsString
        {
            get { return ShortTermIdentifier.ToString(); }
        }

        public string FolderPath
        {
            get { return _msg.FolderPath; }
        }

        public string ImportanceImageUrl
        {
            get
            {
                // High and low importance get their own icons; any other value gets the clear
                // icon.
                if (Importance == IMPORTANCE.IMPORTANCE_HIGH)
                    return "~/img/importancehigh.gif";
                else if (Importance == IMPORTANCE.IMPORTANCE_LOW)
                    return "~/img/importancelow.gif";
                else
                    return "~/img/clearicon.gif";
            }
        }

        public string MessageTypeImageUrl
        {
            get
            {
                // The class name is lower-cased before the prefix test, so
                // "IPM.Schedule.Meeting.Request" gets the appointment icon and any other class
                // gets the unread-message icon.
                if (_msg.MessageClass.ToLower().StartsWith("ipm.schedule"))
                    return "~/img/appointment.gif";
                else
                    return "~/img/unreadmsg.gif";
            }
        }

        public string HasAttachmentImageUrl
        {
            get
            {
                // The clear icon keeps the column filled when there are no attachments.
                if (_msg.HasAttachments)
                    return "~/img/attachmentsrow.gif";
                else
                    return "~/img/clearicon.gif";
            }
        }

        public string From
        {
            get { return _msg.From; }
        }

        public string Subject
        {
            // Only angle brackets are replaced, so "a<b>" becomes "a&lt;b&gt;"; other characters
            // pass through as they are.
            get { return Tools.ReplaceHTMLBrackets(_msg.Subject); }
        }
        #endregion

        #region IMessage Member

        public TextReader OpenTextBody()
        {
            // Unlike Subject, this and OpenSubject return the message's own text without HTML
            // escaping.
            return _msg.OpenTextBody();
        }

        public TextReader OpenSubject()
        {
            return _msg.OpenSubject();
        }

        public DateTime DateCreated
        {
            get { return _msg.DateCreated; }
        }

        public DateTime DateSent
        {
            get { return _msg.DateSent; }
        }

        public DateTime DateReceived
        {
            get { return _msg.DateReceived; }
        }

        public ItemPrimaryKey2 Identifier
        {
            get { return _msg.Identifier; }
        }

        public ItemPrimaryKey2 FolderIdentifier
        {
            get { return _msg.FolderIdentifier; }
        }

        public ItemPrimaryKey2 StoreIdentifier
        {
            get { return _msg.StoreIdentifier; }
        }

        public System.Guid StoreKey
        {
            get { return _msg.StoreKey; }
        }

        public bool Journaled
        {
            get { return _msg.Journaled; }
        }

        public int IndexVersion
        {
            get { return _msg.IndexVersion; }
        }

        public int Version
        {
            get { return _msg.Version; }
        }

        public Vision.Common.Storage.StoreSource StoreOrigin
        {
            get { return _msg.StoreOrigin; }
        }

        public IMPORTANCE Importance
        {
            get { return _msg.Importance; }
        }

        /// <summary>
        /// These collections come straight from the wrapped message; their items are not wrapped in
        /// MyPTMessage or MyPTAttachment here.
        /// </summary>
        public System.Collections.IEnumerable EmbeddedMessages
        {
            get { return _msg.EmbeddedMessages; }
        }

        public bool IsEmbedded
        {
            get { return _msg.IsEmbedded; }
        }

        public System.Collections.IEnumerable Attachments
        {
            get { return _msg.Attachments; }
        }

        public System.Collections.IEnumerable Recipients
        {
            get { return _msg.Recipients; }
        }

        public System.Collections.IEnumerable Receivers
        {
            get { return _msg.Receivers; }
        }

        public System.Collections.IEnumerable Senders
        {
            get { return _msg.Senders; }
        }

        public MessageShortTermIdentifier ShortTermIdentifier
        {
            get { return _msg.ShortTermIdentifier; }
        }

        #endregion
    }
}
