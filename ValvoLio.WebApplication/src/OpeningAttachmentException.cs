/*
 * Exception whose Message is always "Cannot open attachment", regardless of how it is built.
 */
using System;

namespace ValvoLio.WebApplication
{
	public class OpeningAttachmentException : Exception
	{
		public override string Message
		{
			get
			{
				return ("Cannot open attachment");
			}
		}  //end Message
		
		#region constructor
		public OpeningAttachmentException()	{}  //end OpeningAttachmentException
		
		#endregion
	}
}
