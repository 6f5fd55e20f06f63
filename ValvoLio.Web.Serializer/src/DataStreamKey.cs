/*
 * Pairs a message with one stream opened from it, under a key that is generated once per instance.
 */
using System;
using System.IO;

using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Messages;

namespace ValvoLio.Web.Serializer
{
	
	
	
	// Holds the Key for the stream when writing data.
	public class DataStreamKey
		{
			/// <summary>
			/// A fresh Guid per instance lets MessageKey.OpenData track several streams of one
			/// message separately.
			/// </summary>
			private Guid _Key = Guid.NewGuid();
			private PTMessage _Message;
			private Stream _Data;


			public Guid Key
			{
				get { return _Key; }
			}

			public Stream Data
			{
				get { return _Data; }
			}

			public PTMessage Message
			{
				get { return _Message; }
			}

			public DataStreamKey(
				PTMessage message,
				Stream data)
			{
				_Message = message;
				_Data = data;
			}
		}
	}
