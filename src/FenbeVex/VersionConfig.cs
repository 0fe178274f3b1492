/*
 * Adds an integer dataVersion field to what LanveTor provides.
 */
namespace FenbeVex
{
	using Core.Utilities.Bridge;

	public class VersionConfig : LanveTor
	{
		public int dataVersion;
	}
}
