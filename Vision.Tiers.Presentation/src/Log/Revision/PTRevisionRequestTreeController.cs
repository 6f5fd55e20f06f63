/*
 * Holds two integers, Index and Parent, as settable properties with no checks.
 */
using System;

using DevExpress.XtraEditors;

namespace Vision.Tiers.Presentation.Log.Revision
{
	public class PTRevisionRequestTreeController
	{
		int _Index;
		public int Index 
		{
			get { return _Index; }
			set { _Index = value; }
		}

		int _Parent;
		public int Parent 
		{
			get { return _Parent; }
			set { _Parent = value; }
		}
	}
}
