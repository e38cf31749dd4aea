/*
 * Tests the chart and analysis libraries directly, without the form. Every chart is cast for one
 * fixed moment and place through Cast, so positions, lords and dasa periods are repeatable. The
 * tests cover the sub-lord tables, the rules for adding to and deleting from the analysis lists,
 * the significator strings, the event table layout and the transit-time searches. The assembly
 * attribute turns off parallel runs, so these tests never overlap the form tests, which share the
 * working directory and Places.xml.
 */
using System;
using System.Collections;
using System.Linq;
using DateUtil;
using EphCalc;
using EphCuspTransit;
using EphTransit;
using VedicBpUtil;
using Xunit;
using ZenrolorAnalysis;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LibraryTests
{
  // 2020-01-01 06:00 UT at Chennai, Krishnamurti ayanamsa.
  static readonly DateTime Moment = new DateTime(2020, 1, 1, 6, 0, 0);
  /// <summary>
  /// With number and max left at 0, the ascendant comes from the moment itself rather than from a
  /// sub-lord table entry.
  /// </summary>
  static EphCalcPlanet Cast(int number = 0, int max = 0) { return new EphCalcPlanet(Moment, 13.08, 80.28, 5, number, max); }

  static sZenrolorAnalysisObj Obj(eObjectType type, params byte[] ids)
  {
    return new sZenrolorAnalysisObj { type = type, idList = new ArrayList(ids) };
  }

  [Fact]
  public void AnalysisKeepsOneDbasMatchesInOrderAndListsCusps()
  {
    CZenrolorAnalysis za = new CZenrolorAnalysis();
    za.AddSelected(Obj(eObjectType.OBJECT_TYPE_DBAS, 1, 2, 3, 4));
    // Only one DBAS entry is kept: a second DBAS replaces the first, so the count stays 1 and the
    // first id is now 5.
    za.AddSelected(Obj(eObjectType.OBJECT_TYPE_DBAS, 5, 6, 7, 8));
    Assert.Equal(1, za.nObjSelect);
    Assert.Equal((byte)5, ((sZenrolorAnalysisObj)za.objSelectList[0]).idList[0]);
    // AddSelected returns 0 when it adds and -1 for a duplicate. Ids 1,2 and 2,1 both count as new
    // because order matters.
    Assert.Equal(0, za.AddSelected(Obj(eObjectType.OBJECT_TYPE_PLANET, 1, 2)));
    Assert.Equal(0, za.AddSelected(Obj(eObjectType.OBJECT_TYPE_PLANET, 2, 1)));
    Assert.Equal(-1, za.AddSelected(Obj(eObjectType.OBJECT_TYPE_PLANET, 1, 2)));
    za.AddFixed(Obj(eObjectType.OBJECT_TYPE_CUSP, 6));
    Assert.Equal(-1, za.AddFixed(Obj(eObjectType.OBJECT_TYPE_CUSP, 6)));
    za.AddSelected(Obj(eObjectType.OBJECT_TYPE_CUSP, 3));
    // The fixed list holds only cusp 6, while GetCuspsList merges fixed and selected cusps, giving
    // 3 and 6.
    Assert.Equal(new[] { 6 }, Enumerable.Range(0, 12).Where(i => (bool)za.GetFixedCuspsList()[i]));
    Assert.Equal(new[] { 3, 6 }, Enumerable.Range(0, 12).Where(i => (bool)za.GetCuspsList()[i]));
    // A DBAS-typed delete with no ids still removes the DBAS entry, after which FindDBASIndex
    // reports -1.
    Assert.Equal(0, za.DeleteSelected(Obj(eObjectType.OBJECT_TYPE_DBAS)));
    Assert.Equal(-1, za.FindDBASIndex(za.objSelectList));
  }

  [Fact]
  public void SignificatorStringsMarkBadhakaMarakaAndSubLords()
  {
    CZenrolorAnalysis za = new CZenrolorAnalysis();
    int mBala = 0;
    bool[] cusps = new bool[12];
    // The houses are shown one-based, so flagged cusps 0, 4 and 6 appear as 1, 5 and 7; the "(B)"
    // mark sets mBala to -1.
    Assert.Equal("Su : 5(B)[1,7]", za.PlanetSgnfString("", 0, 4, 0, 6, -1, -1, new[] { 4, 1, 2, 11 }, ref mBala, cusps));
    Assert.Equal(-1, mBala);
    Assert.Equal(new[] { 0, 4, 6 }, Enumerable.Range(0, 12).Where(i => cusps[i]));
    mBala = 0;
    za.GetBmmString(11, new[] { 4, 1, 2, 11 }, "", ref mBala, cusps);
    Assert.Equal(0, mBala);
    bool flag = false;
    // For planet 2 (shown as Ma), the result depends on the cusp and label: an empty string, a
    // Moksha sentence for cusp 11 shown as 12, or "; 3(M)", which drops mBala to -1.
    Assert.Equal("", za.GetSubLordBMM(2, 3, 1, "M", ref mBala, ref flag));
    Assert.Equal("; Ma is sub lord of 12(Moksha)", za.GetSubLordBMM(2, 2, 11, "Moksha", ref mBala, ref flag));
    Assert.Equal("; 3(M)", za.GetSubLordBMM(2, 2, 2, "M", ref mBala, ref flag));
    Assert.Equal(-1, mBala);
  }

  [Fact]
  public void SubTablesHaveTheirLengthsAscendAndSplitAtSigns()
  {
    double[] t249 = EphCalcPlanet.CreateSubLord249Table(), t2193 = EphCalcPlanet.CreateSubLord2193Table();
    Assert.Equal(249, t249.Length);
    Assert.Equal(2193, t2193.Length);
    // Both tables must be strictly ascending, so no sub boundary is repeated or out of order.
    Assert.True(t249.Zip(t249.Skip(1), (a, b) => a < b).All(x => x));
    Assert.True(t2193.Zip(t2193.Skip(1), (a, b) => a < b).All(x => x));
    // Ketu's sub of Ashwini lasts 7/120 of 13deg20', Venus's 20/120 follows; 30 is a sign split.
    Assert.Equal(7 / 9.0, t249[1], 9);
    // Ketu's 7 parts plus Venus's 20 make 27/120 of 40/3 degrees, which is 3 degrees, or 27/9.
    Assert.Equal(27 / 9.0, t249[2], 9);
    // 27 stars times 9 subs gives 243, so the 249 entries include extra cuts at sign boundaries
    // such as 30 degrees.
    Assert.Contains(30.0, t249);
    // In the 2193 table the first cut is Ketu's share within Ketu's sub: 40/3 × 7/120 × 7/120 =
    // 49/1080.
    Assert.Equal(7 * 7 / 1080.0, t2193[1], 9);
  }

  [Fact]
  public void ChartLordsAgreeWithTheirPositions()
  {
    EphCalcPlanet chart = Cast();
    // order gives the star lord for star ids 0–8 and repeats every nine stars; signLords lists
    // each sign's lord starting from sign 0.
    byte[] order = { 8, 5, 0, 1, 2, 7, 4, 6, 3 }, signLords = { 2, 5, 3, 1, 0, 3, 5, 2, 4, 6, 6, 4 };
    // The Sun stands in sidereal Sagittarius, in Purva Ashadha, Venus's star.
    Assert.Equal(8, chart.pPlanets[0].rasiId);
    Assert.Equal(19, chart.pPlanets[0].starId);
    foreach (sPlanetInfo p in chart.pPlanets.Take(2))
    {
      // Worked example: a position of 255 degrees gives sign 255/30 = 8 and star 255×27/360 =
      // 19.125, truncated to 19, whose lord is order[19 % 9] = order[1] = 5.
      Assert.Equal((int)(p.pos / 30), p.rasiId);
      Assert.Equal(signLords[p.rasiId], p.rasiLordId);
      Assert.Equal((int)(p.pos * 27 / 360), p.starId);
      Assert.Equal(order[p.starId % 9], p.starLordId);
      Assert.Equal(chart.HouseOf(p.pos), p.cuspId);
    }
    // Planet 7 lies exactly opposite planet 8.
    Assert.Equal(chart.pPlanets[7].pos, (chart.pPlanets[8].pos + 180) % 360, 6);
    sCuspInfo c = chart.pCusps[chart.pPlanets[0].cuspId];
    Assert.Contains((byte)0, c.sgnfOCC);
    // Every planet in the Sun's cusp's sgnfPCBL list has the cusp's first sgnfBL entry as its star
    // lord.
    Assert.All(c.sgnfPCBL, p => Assert.Equal(c.sgnfBL[0], chart.pPlanets[p].starLordId));
    Assert.Equal(chart.pPlanets[1].starLordId, chart.pRPInfo.moonStLord);
    Assert.Equal(3, chart.pRPInfo.dayLord); // a Wednesday
  }

  [Fact]
  public void HoraryNumberSetsTheAscendantAtItsTableEntry()
  {
    EphCalcPlanet chart = Cast(2, 249);
    // Number 2 maps to table index 1, the Venus sub within Ketu's star: star lord 8 and sub lord
    // 5. Number 2000 in the 2193 range maps to index 1999.
    Assert.Equal(EphCalcPlanet.CreateSubLord249Table()[1], chart.pCusps[0].pos, 9);
    Assert.Equal(8, chart.pCusps[0].starLordId);
    Assert.Equal(5, chart.pCusps[0].subLordId);
    Assert.Equal(EphCalcPlanet.CreateSubLord2193Table()[1999], Cast(2000, 2193).pCusps[0].pos, 9);
  }

  [Fact]
  public void DasaRunsFromTheMoonsStarLord()
  {
    EphCalcPlanet chart = Cast();
    byte[] atBirth = chart.GetDBASLords(chart.jdUT);
    // The dasa at the moment of casting belongs to the Moon's star lord, and the first period ends
    // after dasaRemain years of 365.25 days.
    Assert.Equal(chart.pPlanets[1].starLordId, atBirth[0]);
    Assert.Equal(chart.pVDasaInfo.pDasaInfo[0].endDate, chart.jdUT + chart.pVDasaInfo.dasaRemain * 365.25, 3);
    byte[] next = chart.GetDBASLords(chart.pVDasaInfo.pDasaInfo[0].endDate + 1);
    Assert.Equal(chart.pVDasaInfo.pDasaInfo[1].lordId, next[0]);
    // One day into the second period, the lord of the first sub-period matches the lord of the
    // period.
    Assert.Equal(next[0], next[1]);
  }

  [Fact]
  public void EventTableHasTitleRowsRemarksAndAnswers()
  {
    EphCalcPlanet chart = Cast();
    CZenrolorAnalysis za = new CZenrolorAnalysis();
    za.AddFixed(Obj(eObjectType.OBJECT_TYPE_CUSP, 6));
    za.AddFixed(Obj(eObjectType.OBJECT_TYPE_CUSP, 9));
    // Fixed cusps 6 and 9 each get a list of houses for and a list of houses against, in that
    // order.
    za.AddEventInfo("Event", "Remarks", new ArrayList { new ArrayList(new byte[] { 1, 6, 10 }), new ArrayList(new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 }) },
                    new ArrayList { new ArrayList(new byte[] { 0, 5, 9 }), new ArrayList() });
    string[] table = za.GetEventAnalysis(chart);
    // 14 strings: the title, two rows of six cells each (indices 1–6 and 7–12), then the remarks.
    Assert.Equal(14, table.Length);
    Assert.Equal("Event", table[0]);
    Assert.Equal("Remarks", table[13]);
    Assert.Equal("7", table[1]);
    Assert.Equal(EphStrings.DisplayNames.GetPlanetShortName(chart.pCusps[6].subLordId), table[2]);
    // The answer cell is "Y" only when column 3 names more houses than column 4.
    Assert.Equal(table[3].Split(' ').Where(h => h != "").Count() > table[4].Split(' ').Where(h => h != "").Count() ? "Y" : "N", table[5]);
    Assert.StartsWith("SL " + table[2], table[6]);
    // Cusp 9's answer, with all twelve houses in favour and none against, is "Y".
    Assert.Equal("Y", table[11]);
  }

  [Fact]
  public void FindTimeIntervalReportsTheMomentOrFlagTwo()
  {
    EphCalcPlanet chart = Cast();
    byte flag;
    bool retro;
    double target = (chart.pPlanets[1].pos + 20) % 360;
    // The Moon reaches a point 20 degrees ahead within 30 days. Flag 0 reports success, and a
    // chart recast at the returned moment has the Moon there to 3 decimals.
    DateTime found = new EphTransitData().FindTimeInterval(chart, eObjectType.OBJECT_TYPE_PLANET, 1, Moment, Moment.AddDays(30), out flag, target, Moment, out retro);
    Assert.Equal(0, flag);
    Assert.False(retro);
    Assert.Equal(target, new EphCalcPlanet(found, 13.08, 80.28, 5, 0, 0).pPlanets[1].pos, 3);
    new EphTransitData().FindTimeInterval(chart, eObjectType.OBJECT_TYPE_PLANET, 0, Moment, Moment.AddDays(10), out flag, (chart.pPlanets[0].pos + 100) % 360, Moment, out retro);
    // The Sun cannot move 100 degrees in 10 days, so the search reports flag 2.
    Assert.Equal(2, flag);
    target = (chart.pCusps[0].pos + 90) % 360;
    // The cusp search finds the ascendant 90 degrees ahead within a single day.
    found = new EphCuspTransitData(2193).FindTimeInterval(chart, eObjectType.OBJECT_TYPE_CUSP, 0, Moment, Moment.AddDays(1), out flag, target, Moment, out retro);
    Assert.Equal(0, flag);
    Assert.Equal(target, new EphCalcPlanet(found, 13.08, 80.28, 5, 0, 0).pCusps[0].pos, 3);
  }
}
