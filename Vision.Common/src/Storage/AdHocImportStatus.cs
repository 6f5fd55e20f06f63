/*
 * Stages of an ad hoc import request, numbered 0 to 4 from New to Error.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum AdHocImportStatus
	{
		New = 0,
		Processed = 1,
		ServiceRequest = 2,
		InitiatorReponse = 3,
		Error = 4,
	}
}
