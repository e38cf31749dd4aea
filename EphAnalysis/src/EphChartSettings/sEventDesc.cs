/*
 * Describes an event by name, a byte house list and two byte fields.
 */
namespace EphChartSettings
{
  public struct sEventDesc
  {
    public string eventName;
    public byte[] houseList;
    public byte   eventKarakesh;
    public byte   eventKarakaHouse;
  }
}
