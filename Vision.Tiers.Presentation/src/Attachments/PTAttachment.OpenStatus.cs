using System;
using System.Collections;
using Vision.Common.Identifiers;
using Vision.Common;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Messages;

namespace Vision.Tiers.Presentation.Attachments
{
	#region PTMessageOpenStatus
   /// <summary>
   /// This class returns statuses of attachment open operations
   /// </summary>
   public class PTAttachmentOpenStatus
   {
      private AttachmentShortTermIdentifier _EntryID;
      private PTAttachment _Attachment;
      private Exception _Exception;
      /// <summary>
      /// True only when built by the success constructor.
      /// </summary>
      private bool _Succes;

      /// <summary>
      /// The <see cref="AttachmentShortTermIdentifier"/> of the attachment
      /// </summary>
      public AttachmentShortTermIdentifier EntryID
      {
         get{return _EntryID;}
      }

      /// <summary>
      /// Gets the assembled <see cref="PTAttachment"/>
      /// </summary>
      public PTAttachment Attachment
      {
         get{return _Attachment;}
      }

      /// <summary>
      /// In case an error has occured, this is the exception
      /// </summary>
      public Exception Ex
      {
         get{return _Exception;}
      }

      /// <summary>
      /// Gets a value indicating if assempling the message was a success or not
      /// </summary>
      public bool Succes
      {
         get{return _Succes;}
      }

      /// <summary>
      /// Initializes this instance in a failed state
      /// </summary>
      /// <param name="entryID">The related id</param>
      /// <param name="ex">The failiure indication, ie exception</param>
      internal PTAttachmentOpenStatus(AttachmentShortTermIdentifier entryID, Exception ex)
      {
         this._EntryID = entryID;
         // On failure, Attachment stays null.
         this._Exception = ex;
         this._Succes = false;
      }

      /// <summary>
      /// Initializes this instance in a sucessfull state
      /// </summary>
      /// <param name="entryID">The related  id</param>
      /// <param name="attachment">The assembled method</param>
      internal PTAttachmentOpenStatus(AttachmentShortTermIdentifier entryID, PTAttachment attachment)
      {
         this._EntryID = entryID;
         // On success, Ex stays null.
         this._Attachment = attachment;
         this._Succes = true;
      }
   }

   #endregion

   #region PTMessageOpenStatusCollection
   /// <summary>
   /// This class is a collection of <see cref="PTAttachmentOpenStatus"/> instances
   /// </summary>
   public class PTAttachmentOpenStatusCollection : IEnumerable
   {
      /// <summary>
      /// Creates a new instance of this class
      /// </summary>
      internal PTAttachmentOpenStatusCollection()
      {
      }
      internal void Add(PTAttachmentOpenStatus stat)
      {
         this._List.Add(stat);
      }
      /// <summary>
      /// Indexer property, gets PTAttachmentOpenStatus at spcified position
      /// </summary>
      public PTAttachmentOpenStatus this[int index]
      {
         get
         {
            // Throws ArgumentOutOfRangeException when the index is outside 0 to Count-1.
            return (PTAttachmentOpenStatus)_List[index];
         }
      }
      /// <summary>
      /// Gets the number of items contained in this instance
      /// </summary>
      public int Count
      {
         get
         {
            return _List.Count;
         }
      }

      /// <summary>
      /// Only items of type PTAttachmentOpenStatus are added, which keeps the indexer cast valid.
      /// </summary>
      private System.Collections.ArrayList _List = new System.Collections.ArrayList();
      /// <summary>
      /// Enumerates the collection
      /// </summary>
      /// <returns>An enumerator</returns>
      public System.Collections.IEnumerator GetEnumerator()
      {
         return _List.GetEnumerator();
      }
   }
   #endregion
}
