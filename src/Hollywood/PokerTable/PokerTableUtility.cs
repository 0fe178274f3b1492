/*
 * Empty injectable utility with only a default constructor.
 */
namespace Hollywood.PokerTable
{
	using FenbeVex.IoC;
	using FenbeVex.IoC.MCVS;

	public class PokerTableUtility :
		Injectable, 
		IUtility
	{
		public PokerTableUtility()
		{
		}
	}
}
