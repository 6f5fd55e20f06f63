/*
 * Default operator joining search terms: OR (0) or AND (1).
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum FullTextSearchOperator
	{
		OR = 0,
		AND = 1,
		And = AND,
	}
}
