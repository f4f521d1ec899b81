/*
 * Forwards progress to an outer notifier by scaling the inner fraction current/total into the
 * outer range from m_sdwFrom to m_sdwTo, out of a fixed outer total; text and cancellation pass
 * straight through.
 */
using System;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Progress indicator that maps to a different outer scale.
	/// </summary>
	internal class ProgressGear : IProgressNotify
	{
		private IProgressNotify m_clOuter;
		private int m_sdwFrom;
		private int m_sdwTo;
		private int m_sdwTotal;
		
		public ProgressGear( IProgressNotify clOuter, int sdwFrom, int sdwTo, int sdwTotal )
		{
			m_clOuter = clOuter;
			m_sdwFrom = sdwFrom;
			m_sdwTo = sdwTo;
			m_sdwTotal = sdwTotal;
		}

		public void SetProgress( int sdwCurrent, int sdwTotal )
		{
			// For example, with from 20, to 60 and 5 of 10, the result is 20 + (40*5)/10 = 40.
			// Integer division truncates, and an inner total of 0 throws.
			m_clOuter.SetProgress( m_sdwFrom + ( ( m_sdwTo - m_sdwFrom ) * sdwCurrent ) / sdwTotal, m_sdwTotal );
		}
		
		public void SetText( string strText )
		{
			m_clOuter.SetText( strText );
		}
		
		public bool HasUserCancelled
		{
			get { return m_clOuter.HasUserCancelled; }
		}
	}
}
