/*
 * Holds a planet id, a flag, a cusp count and an unmanaged byte pointer.
 */
namespace EphAnalysis
{
	public struct sNodePlanet
	{
		public byte planetId;
		public bool noPlanetsinStar;
		public int nCusps;
		public unsafe byte* cuspList;
	}
}
