/*
 * Maps planet ids 0 to 8 to two-letter short names; other ids throw IndexOutOfRangeException.
 */
namespace EphStrings
{
  public static class DisplayNames
  {
    private static readonly string[] planetShortNames = { "Su", "Mo", "Ma", "Me", "Ju", "Ve", "Sa", "Ra", "Ke" };

    public static string GetPlanetShortName(int planetId)
    {
      return planetShortNames[planetId];
    }
  }
}
