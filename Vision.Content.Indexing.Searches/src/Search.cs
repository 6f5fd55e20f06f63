#region
using System;
using System.Collections;
using System.Text;
using System.Xml.Serialization;
using Lucene.Net.Documents;

#endregion

namespace Vision.Content.Indexing.Searches
{
  #region AddressSource enum
  /// <summary>
  ///  Defines address source.
  /// </summary>
  public enum AddressSource
  {
    /// <summary> Search contact in recipients.</summary>
    Recipient = 1,

    /// <summary> Search contact in sender.</summary> 
    Sender = 2,

    /// <summary> Search contact in receiver.</summary>
    Receiver = 4,

    /// <summary> Names the indexer gives the same sources: recipients, senders, SMTP receivers.</summary>
    MAPI_TO = Recipient,
    MAPI_FROM = Sender,
    TcpSMTP = Receiver,
  }

  #endregion

  #region IndexMainSource enum
  /// <summary>
  ///  Defines which main index need to search in.
  /// </summary>
  public enum IndexMainSource : sbyte
  {
    /// <summary>
    ///  Value indicates, that source unknown.
    /// </summary>
    Unknown = -1,

    /// <summary> Search in messages. </summary>
    Message = 1,

    /// <summary> Search in embedded messages. </summary>
    EmbeddedMessage = 2,

    /// <summary> Search in attachments. </summary>
    Attachment = 4,

    /// <summary> Search in addresses. </summary>
    Address = 5,

    /// <summary> Names the indexer and the search results give the same sources. </summary>
    Mail = Message,
    Email = Message,
    MailExchange = EmbeddedMessage,
    EmailDeleted = EmbeddedMessage,
    Manual = EmbeddedMessage,
    Attachments = Attachment,
    AttachmentFile = Attachment,
    Storedocument = Attachment
  };

  #endregion

  #region Search
  /// <summary>
  ///  Defines generic class for all searches.
  /// </summary>
  [XmlInclude(typeof (TextSearch))]
  [XmlInclude(typeof (AttachmentSearch))]
  [XmlInclude(typeof (AddressSource))]
  [XmlInclude(typeof (DateRangeSearch))]
  [XmlRoot(IsNullable = false)]
  [XmlInclude(typeof (MessageSearch))]
  public abstract class Search
  {
    [XmlElement(DataType = "normalizedString", IsNullable = false)]
    public string ClientVersion;

    #region Search methods
    protected internal string GetFieldsQuery(IndexMainSource source, QueryOperand operand)
    {
      ArrayList sources = new ArrayList();

      // The checks are bitwise, so Address (5) contains both the Message (1) and Attachment (4)
      // bits and yields "source:(1 AND 4)" or "source:(1 OR 4)". EmbeddedMessage (2) is not among
      // its bits.
      if ((source & IndexMainSource.Message) == IndexMainSource.Message)
        sources.Add(((int) IndexMainSource.Message).ToString());

      if ((source & IndexMainSource.EmbeddedMessage) == IndexMainSource.EmbeddedMessage)
        sources.Add(((int) IndexMainSource.EmbeddedMessage).ToString());

      if ((source & IndexMainSource.Attachment) == IndexMainSource.Attachment)
        sources.Add(((int) IndexMainSource.Attachment).ToString());

      string result = "";
      foreach (string a in sources)
      {
        if (result.Length > 0)
          result += String.Format(" {0} ", operand);

        result += a;
      }

      // Message|EmbeddedMessage with OR gives "source:(1 OR 2)". Attachment gives "source:(4)".
      // When no bit matches, the result is "source:()".
      return String.Format("source:({0})", result);
    }
    /// <summary>
    /// Each selected text source wraps the same query in its own field, joined by the operand. For
    /// example, Body|Subject with OR and "x" gives "text:(x) OR subject:(x)".
    /// </summary>
    protected internal string GetFieldsQuery(TextSource source, string query, QueryOperand operand)
    {
      ArrayList sources = new ArrayList();

      if ((source & TextSource.Body) == TextSource.Body)
        sources.Add(String.Format("text:({0})", query));

      if ((source & TextSource.Subject) == TextSource.Subject)
        sources.Add(String.Format("subject:({0})", query));

      if ((source & TextSource.AttachmentText) == TextSource.AttachmentText)
        sources.Add(String.Format("text:({0})", query));

      string result = "";
      foreach (string a in sources)
      {
        if (result.Length > 0)
          result += String.Format(" {0} ", operand);

        result += a;
      }
      return String.Format("{0}", result);
    }
    #endregion

    #region Query Builder

    /// <summary>
    /// Null and empty entries are skipped, and the rest are joined in order and enclosed in one
    /// pair of parentheses. If nothing remains, the result is "" rather than "()".
    /// </summary>
    public string AppendQuery(string query, string[] append, QueryOperand operand)
    {
      StringBuilder sb = new StringBuilder();
      foreach (string q in append)
      {
        if (q != null && q.Length > 0)
        {
          if (sb.Length > 0) sb.Append(String.Format(" {0} ", operand));
          sb.Append(q);
        }
      }
      return (sb.Length > 0) ? String.Format("({0})", sb.ToString()) : "";
    }

    /// <summary>
    /// This joins two clauses with AND, and an empty side drops out. For example, "a" and "b" give
    /// "a AND b", while "" and "b" give "b".
    /// </summary>
    public string AppendQuery(string query, string append)
    {
      if (query != "" && append != "")
        return String.Format("{0} AND {1}", query, append);

      if (append != "")
        return String.Format("{0}", append, append);

      return "";
    }

    public abstract string Query { get; }

    [XmlIgnore]
    /// <summary>
    /// Gets version of client caller library.
    /// </summary>
    public Version CallerVersion
    {
      get
      {
        // An empty, null or unparsable ClientVersion gives 0.0.0.0. Parse errors are swallowed, so
        // reading this never throws.
        Version v = new Version(0,0,0,0);
        if (!String.IsNullOrEmpty(ClientVersion))
          try
          {
            v = new Version(ClientVersion);
          }
          catch
          {}
        return v;
      }
    }
    #endregion

  }
  #endregion

  #region AddressesSearch class

  /// <summary>
  /// Defines search in specific to, from, bc fields.
  /// </summary> 
  public class AddressesSearch : Search
  {

    /// <summary>
    /// Gets or sets contact search model in To fields.
    /// </summary>
    [XmlElement]
    public AddressSearch To;

    /// <summary>
    /// Gets or sets contact search model in From fields.
    /// </summary>
    [XmlElement]
    public AddressSearch From;

    /// <summary>
    /// Gets or sets contact search model in Bc fields.
    /// </summary>
    [XmlElement]
    public AddressSearch Receivedby;

    /// <summary>
    /// Gets query of addresses search.
    /// </summary>
    public override string Query
    {
      get
      {
        // Only non-null, non-empty address strings are used, and they are joined with AND. For
        // example, To "a" and From "b" give "to:(a) AND from:(b)". If none is set, the result is
        // "".
        ArrayList addrs = new ArrayList();
        if (To != null && To.SearchString != null)
          if (To.SearchString.Length > 0) addrs.Add(String.Format("to:({0})", To.SearchString));

        if (From != null && From.SearchString != null)
          if (From.SearchString.Length > 0) addrs.Add(String.Format("from:({0})", From.SearchString));

        // Receivedby maps to the receiver index field.
        if (Receivedby != null && Receivedby.SearchString != null)
          if (Receivedby.SearchString.Length > 0) addrs.Add(String.Format("receiver:({0})", Receivedby.SearchString));

        string result = "";
        foreach (string adr in addrs)
        {
          if (result.Length > 0)
            result += " AND ";
          result += adr;
        }
        return String.Format("{0}", result);
      }
    }
  }
  #endregion

  #region TextSearch class

  public abstract class TextSearch : Search
  {
    [XmlElement(DataType = "normalizedString", IsNullable = false)]
    /// <summary>
    /// Gets or sets search string. 
    /// Indexing <see cref="Vision.Content.Indexing">library</see> automaticly converts search string to search query 
    /// taking into account supported lucene.net capabilities and wildcards usage.
    /// </summary> 
    public string SearchString;
    [XmlArray]
    /// <summary>
    /// Gets or sets additional fields used in search string search.
    /// </summary>
    public FieldSearch[] ExtraFields;    

    #region Search properties

    /// <summary>
    /// Gets main index source of search.
    /// </summary>
    public abstract IndexMainSource MainSource { get; }
    #endregion

  }
  #endregion

  #region TextSource enum
  /// <summary>
  /// Defines which texts index have to use in search process.
  /// </summary>
  public enum TextSource
  {
    /// <summary> Search should take subjects into account. </summary> 
    Subject = 0x1,

    /// <summary> Search should take body into account. </summary> 
    Body = 0x2,

    /// <summary> Search should take attachment text into account. </summary> 
    AttachmentText = 0x4,
  }

  #endregion

  #region QueryOperand enum
  /// <summary>
  /// Defines which operand should be used in search query.
  /// </summary>
  public enum QueryOperand
  {
    /// <summary>Simple AND.</summary>
    AND,

    /// <summary>Simple OR.</summary>
    OR
  }

  #endregion

  #region AddressSearch class

  public class AddressSearch : TextSearch
  {
    public override IndexMainSource MainSource
    {
      // Address searches act only as operands of AddressesSearch, which reads their SearchString
      // directly.
      get { return IndexMainSource.Address; }
    }

    public override string Query
    {
      // The address text is read through AddressesSearch.Query, which wraps it in to:, from: or
      // receiver:.
      get { return ""; }
    }
  }

  #endregion

  #region AttachmentSearch class

  public class AttachmentSearch : TextSearch
  {
    /// <summary>
    /// Gets or sets display name of search.
    /// </summary> 
    [XmlElement(DataType = "normalizedString", IsNullable = false)]
    public string DisplayName;

    /// <summary>
    /// Gets or sets attachment file extension in search.
    /// </summary> 
    [XmlElement(DataType = "normalizedString", IsNullable = false)]
    public string Extension;

    /// <summary>
    /// Gets or sets attachments <see cref="AddressesSearch"/> field search model.
    /// </summary> 
    [XmlElement]
    public AddressesSearch Addresses;
    
    /// <summary>
    /// Gets or sets attachments date send field search model.
    /// </summary> 
    [XmlElement]
    public DateSendSearch DateSend;

    #region Search properties
    /// <summary>
    /// Gets query for current attachments search.
    /// Query for SearchString field already constructed to search on TextSearchResutItem's, OCR results, Address book string as well.
    /// </summary>
    /// <returns>Generated query string.</returns>
    public override string Query
    {
      get
      {
        string query = "";

        if (Addresses != null)
          if (Addresses.Query.Length > 0) query = AppendQuery(query, Addresses.Query);

        if (DateSend != null)
          if (DateSend.Query.Length > 0) query = AppendQuery(query, DateSend.Query);

        if (ExtraFields != null && ExtraFields.Length > 0)
        {
          foreach (FieldSearch @field in ExtraFields)
          {
            if (@field.Field.Length > 0 && @field.Text.Length > 0)
            {
              string _searchText = @field.Text.Trim();
              // The search text is trimmed so that normalizedString padding does not become part
              // of the term.
              query = AppendQuery(query, String.Format("({0}:({1}))",@field.Field.ToLower(), _searchText));
            }
          }
        }
        
        if (SearchString != null)
          if (SearchString.Length > 0) query = AppendQuery(query, String.Format("text:({0})", SearchString));

        if (Extension != null)
          if (Extension.Length > 0) query = AppendQuery(query, String.Format("extension:({0})", Extension.TrimStart(".".ToCharArray())));

        if (DisplayName != null)
          if (DisplayName.Length > 0) query = AppendQuery(query, String.Format("subject:({0})", DisplayName.Trim()));

        // Attachment results are restricted to source 4 with AND. The filter is added only when
        // other criteria exist, so an empty request gives "".
        if (query.Length > 0)
          query = AppendQuery(GetFieldsQuery(MainSource, QueryOperand.AND), query);
        
        return query;
      }
      
    }
    #endregion

    public override IndexMainSource MainSource
    {
      get { return IndexMainSource.Attachment; }
    }
  }
  #endregion

  #region DateRangeSearch class

  /// <summary>
  /// Defines search dates range with specified start and end datetime in utc.
  /// </summary>
  public abstract class DateRangeSearch : Search
  {
    /// <summary>
    /// Both bounds are DateTime ticks. A value before 1970, including zero, leaves that side of the
    /// range open.
    /// </summary>
    public long DateAfterUTCTicks;
    public long DateBeforeUTCTicks;

    /// <summary>
    /// This is the index field that the range applies to, written before the brackets.
    /// </summary>
    internal abstract string FieldName { get; }
    
    #region Search properties
    public override string Query
    {
      get
      {
        string v= "";
        DateTime dateto2k = new DateTime(DateAfterUTCTicks);
        DateTime datefrom2k = new DateTime(DateBeforeUTCTicks);
        DateTime datefrom1970 = new DateTime(1970, 1, 1);
        // Ticks of zero mean 0001-01-01, which is before 1970, so a zero bound counts as unset and
        // the other bound alone decides the range.
        if (dateto2k >= datefrom1970 && datefrom2k >= datefrom1970)
        {
          // DAY resolution writes each bound as yyyyMMdd, so the time of day never narrows the
          // range.
          v = String.Format("{0} TO {1}", DateTools.DateToString(dateto2k, DateResolution.DAY),
                            DateTools.DateToString(datefrom2k, DateResolution.DAY));
        }
        else if (dateto2k >= datefrom1970)
        {
          // With only a lower bound, the range runs up to 3000-12-12, which stands in for an open
          // end.
          DateTime dateto3k = new DateTime(3000, 12, 12);
          v = String.Format("{0} TO {1}", DateTools.DateToString(dateto2k, DateResolution.DAY),
                            DateTools.DateToString(dateto3k, DateResolution.DAY));
        }
        else if(datefrom2k >= datefrom1970)
        {
          // With only an upper bound, the range starts at 1970-01-01.
          DateTime dateFromEarlier1970 = new DateTime(1970, 1, 1);
          v = String.Format("{0} TO {1}", DateTools.DateToString(dateFromEarlier1970, DateResolution.DAY),
                            DateTools.DateToString(datefrom2k, DateResolution.DAY));
        }

        // Every branch yields a bracketed range such as "datesent:[20200101 TO 20200131]". When
        // neither tick value reaches 1970, v stays empty and the result is "".
        return v.Length > 0 ? String.Format("{0}:{1}{2}{3}", FieldName, "[", v, "]") : "";
      }
    }
    #endregion
  }
  #endregion

  #region DateSendSearch

  public class DateSendSearch : DateRangeSearch
  {

    #region DateRangeSearch members
    internal override string FieldName
    {
      get { return "datesent"; }
    }
    #endregion
  }
  #endregion

  #region FieldSearch class
  /// <summary>
  /// Defines search in additional fields.
  /// </summary>
  public class FieldSearch
  {
    private string _Field = "";
    [XmlElement(DataType = "normalizedString", IsNullable = false)]
    /// <summary>
    /// Gets or sets Lucene.Net.Documents.Document field name.
    /// </summary>
    public string Field
    {
      get { return _Field; }
      set { _Field = value; }
    }

    private string _Text = "";
    [XmlElement(DataType = "normalizedString", IsNullable = false)]
    /// <summary>
    /// Gets or sets Lucene.Net.Documents.Document field text value.
    /// </summary>
    public string Text
    {
      get { return _Text; }
      set { _Text = value; }
    }
  }
  #endregion

  #region EmailSearch class
  [XmlRoot(IsNullable = false)]
  public class MessageSearch : TextSearch
  {
    /// <summary>
    /// Gets or sets message body text search string.
    /// </summary> 
    [XmlElement(DataType = "normalizedString", IsNullable = false)]
    public string SearchBodyText;

    /// <summary>
    /// Gets or sets message subject text search string.
    /// </summary> 
    [XmlElement(DataType = "normalizedString", IsNullable = false)]
    public string SearchSubjectText;

    /// <summary>
    /// Gets or sets message <see cref="AddressesSearch">addresses search</see> model.
    /// </summary> 
    [XmlElement]
    public AddressesSearch Addresses;

    [XmlElement]
    public DateSendSearch DateSend;

    #region Search properties
    /// <summary>
    /// Gets query for current message search.
    /// Query for Body and Subject results already constructed to search on TextSearchResutItem's, OCR results, Address book string as well.
    /// </summary>
    /// <returns>Generated query string.</returns> 
    public override string Query
    {
      get
      {
        string query = "";
        string[] fields = new string[2];
        QueryOperand op = QueryOperand.AND;

        if (SearchBodyText != null)
          if (SearchBodyText.Length > 0) fields[0] = GetFieldsQuery(TextSource.Body, SearchBodyText, QueryOperand.OR);

        if (SearchSubjectText != null)
          if (SearchSubjectText.Length > 0) fields[1] = GetFieldsQuery(TextSource.Subject, SearchSubjectText, QueryOperand.OR);

        // When subject and body texts are equal, OR lets a match in either field count. Otherwise
        // both must match. For example, equal "x" gives "(text:(x) OR subject:(x))".
        if (SearchSubjectText != null && SearchBodyText != null)
        {
          if (SearchSubjectText.Equals(SearchBodyText)) op = QueryOperand.OR;
        }

        // The body clause always comes before the subject clause because of its slot in the fields
        // array.
        query = AppendQuery(query, fields, op);

        if (Addresses != null)
          if (Addresses.Query.Length > 0) query = AppendQuery(query, Addresses.Query);

        if (DateSend != null)
          if (DateSend.Query.Length > 0) query = AppendQuery(query, DateSend.Query);

        if (ExtraFields != null && ExtraFields.Length > 0)
        {
          foreach (FieldSearch @field in ExtraFields)
          {
            // An entry is used only when both Field and Text are non-empty. The field name is
            // lowered because Lucene field names are case-sensitive.
            if (@field.Field.Length > 0 && @field.Text.Length > 0)
            {
              query = AppendQuery(query, String.Format("({0}:({1}))", @field.Field.ToLower(), @field.Text.Trim()));
            }
          }
        }

        // by default reject all external found items
        if (query.Length > 0)
          query = AppendQuery(GetFieldsQuery(MainSource, QueryOperand.OR), query);
        
        return query;
      }
    }
    #endregion

    /// <summary>
    /// Gets message main search source.
    /// </summary>
    public override IndexMainSource MainSource
    {
      // Messages and embedded messages are searched together, which gives source values 1 and 2.
      get { return IndexMainSource.EmbeddedMessage | IndexMainSource.Message; }
    }
    internal bool SerachOnlyPrivateStores
    {
      get { return true; }
    }
  } 
  #endregion

  public class StoreSearch: Search
  {
    private Guid _StoreKey = Guid.Empty;

    /// <summary>
    /// Gets query of store search.
    /// </summary>
    public override string Query
    {
      get
      {
        string query = "";
        // Guid.Empty means no store was chosen and gives an empty query, so no store filter is
        // added.
        if (_StoreKey != Guid.Empty)
          query = String.Format("storekey:({0})", _StoreKey.ToString("N").ToLower());
        return query;
      }
    }


    /// <summary>
    /// The store key is fixed at construction, and nothing shown changes it later.
    /// </summary>
    public StoreSearch(Guid storeKey)
    {
      _StoreKey = storeKey;
    }
  }
}
