/*
 * Static helpers for the pages: HTML escaping of angle brackets, tolerant conversion of objects to
 * DateTime and int, streaming an attachment to the response, and a license check that counts calls
 * in the session. DownloadAttachment depends on the page's UserSession to open the attachment, and
 * LicenseCheck uses object2int to read its counter, so a missing counter starts at zero.
 */
using System;
using System.Web;

using Vision.Common;
using Vision.Common.Identifiers;
using Vision.Content.Indexing;
using Vision.Content.Indexing.Search;
using Vision.Content.Indexing.Searches;

using Vision.Tiers;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Folders;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Stores;
using Vision.Tiers.Presentation.Users;

using license = ValvoLio.License.Client;

namespace ValvoLio.WebApplication
{
	/// <summary>
	/// Some small helpers
	/// </summary>
	public class Tools 
	{
		#region Constructor and Destructor
		/// <summary>
		/// Protected so the class cannot be created from outside; all members are static.
		/// </summary>
		protected Tools()	
		{}
		#endregion

		#region Methods
		/// <summary>
		/// Ersetzt HTML Steuerzeichen in einem übergebenen String durch HTML kodierte Zeichen
		/// </summary>
		/// <param name="s">String</param>
		/// <returns>Der übergbene String mit formatierten Zeichen</returns>
		public static string ReplaceHTMLBrackets(string s)
		{
			// Greater-than is replaced first; order does not matter here because neither
			// replacement contains the other bracket.
			return s.Replace(">", "&gt;").Replace("<", "&lt;");
		}
		/// <summary>
		/// Convert an Object into a DateTime
		/// </summary>
		public static DateTime object2datetime(object o)
		{
			try
			{
				return Convert.ToDateTime(o);
			}
			catch
			{
				// Any value Convert.ToDateTime rejects, such as "abc", yields DateTime.MinValue.
				return DateTime.MinValue;
			}
		}
		/// <summary>
		/// Convert an Object into an int
		/// </summary>
		public static int object2int(object o)
		{
			// Null and DBNull map to 0 without trying a conversion; values that fail to convert,
			// like "abc", also give 0 in the catch.
			if (o == null || o == DBNull.Value)
				return 0;
			try
			{
				return Convert.ToInt32(o);
			}
			catch
			{
				return 0;
			}
		}
		/// <summary>
		/// Download Attachment into HttpResponse
		/// </summary>
		/// <param name="Page">Current Page</param>
		/// <param name="ShortTermIdentifier">ShortTermIdentifier</param>
		public static void DownloadAttachment(AuthenticatedPage Page, string ShortTermIdentifier)
		{
			PTAttachment AttachToView = null;
			// Any failure opening the attachment, and a null result below, are both reported as
			// NotAuthenticatedException.
			try
			{
				AttachToView = Page.UserSession.OpenAttachment(new AttachmentShortTermIdentifier(ShortTermIdentifier), true);
			}
			catch
			{
				throw new NotAuthenticatedException();
			}
			if (AttachToView == null)
				throw new NotAuthenticatedException();
			
			try
			{
				// An empty content type falls back to the generic binary type.
				Page.Response.ContentType = (AttachToView.ContentType != "" ? AttachToView.ContentType : "application/octet-stream");
				Page.Response.AppendHeader("Content-Disposition", "attachment; filename=" + AttachToView.DisplayName);
				// With buffering off, data is sent as it is copied instead of being held until the
				// end.
				Page.Response.BufferOutput = false;
				using (System.IO.Stream AttachmentStream = AttachToView.OpenStream())
				{
					// The stream is copied through ToolBox.CopyStream with 1 * 1024 = 1024 as its
					// last argument; any failure while writing becomes OpeningAttachmentException.
					ToolBox.CopyStream(AttachmentStream, Page.Response.OutputStream, 1 * 1024);
				}
			}
			catch
			{
				throw new OpeningAttachmentException();
			}
			// Outside the try, so the exception Response.End raises to stop the request is not
			// turned into OpeningAttachmentException.
			Page.Response.End();
		}
		public static void LicenseCheck(System.Web.SessionState.HttpSessionState session)
		{
			if (license.License.ClientGracePeriodExpired)
			{
				// A missing counter reads as 0, so the first call stores 1; calls one to four
				// pass, the fifth throws and resets the counter to 0, and the cycle repeats.
				int count = object2int(session["ExpiredLicenseCheckCounter"]);
				session["ExpiredLicenseCheckCounter"] = ++count;
				if (count > 4)
				{
					session["ExpiredLicenseCheckCounter"] = 0;
					throw new license.LicenseException(license.License.GetLicenseKeyStatusAsText(), license.License.LicenseKeyStatus);
				}
			}
		}
		#endregion
	}
}
