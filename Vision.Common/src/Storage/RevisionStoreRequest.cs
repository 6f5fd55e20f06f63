using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum RevisionStoreRequest : short
	{
        /// <summary>
        /// Controller uses short.MinValue; Unknown is -1, below every request type.
        /// </summary>
        Controller = -32768,
        Unknown = -1,
		DeleteStore = 0,
		DeleteMessage = 1,
		DeleteAttachment = 2,
		MainLogin = 3,
		StoreAdd = DeleteStore,
		MessageAdd = DeleteMessage,
		// Header row grouping the requests of one store.
		Store = Controller,
	}
}
