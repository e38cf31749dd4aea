using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using DateUtil;
using VedicBpUtil;

namespace EphCalc
{
  /// <summary>
  /// A sidereal chart cast through the Swiss Ephemeris (libswe, Moshier mode): planets 0-8 are
  /// Su Mo Ma Me Ju Ve Sa Ra Ke, cusps 0-11 are Placidus.
  /// </summary>
  public class EphCalcPlanet
  {
    [DllImport("swe")] static extern void swe_set_sid_mode(int sidMode, double t0, double ayanT0);
    [DllImport("swe")] static extern int swe_calc_ut(double tjdUt, int ipl, int iflag, double[] xx, StringBuilder serr);
    [DllImport("swe")] static extern int swe_houses_ex(double tjdUt, int iflag, double geolat, double geolon, int hsys, double[] cusps, double[] ascmc);

    const int SEFLG_MOSEPH = 4, SEFLG_SPEED = 256, SEFLG_SIDEREAL = 65536;
    static readonly int[] sweIds = { 0, 1, 4, 2, 5, 3, 6, 10 };
    // Vimsottari order from Ashwini's lord, and each lord's years.
    static readonly byte[] dasaOrder = { 8, 5, 0, 1, 2, 7, 4, 6, 3 };
    static readonly int[] dasaYears = { 7, 20, 6, 10, 7, 18, 16, 19, 17 };
    static readonly byte[] signLords = { 2, 5, 3, 1, 0, 3, 5, 2, 4, 6, 6, 4 };
    // Longitudes are reckoned in units of 1/1080 degree, in which every sub and sub-sub starts
    // on a whole number: a star is 14400, a sub of a lord of y years 120*y.
    const long UNITS = 1080, STAR = 14400, CIRCLE = 360 * UNITS;

    public double jdUT;
    public double latitude;
    public double longitude;
    public sPlanetInfo[] pPlanets = new sPlanetInfo[9];
    public sCuspInfo[] pCusps = new sCuspInfo[eObject.NB_CUSPS];
    public sRPInfo pRPInfo;
    public sVimsottariDasaInfo pVDasaInfo;

    public static double[] CreateSubLord249Table() { return CreateSubTable(false); }

    public static double[] CreateSubLord2193Table() { return CreateSubTable(true); }

    static double[] CreateSubTable(bool subSubs)
    {
      SortedSet<long> starts = new SortedSet<long>();
      for (int sign = 0; sign < 12; sign++)
        starts.Add(sign * 30 * UNITS);
      long pos = 0;
      for (int star = 0; star < 27; star++)
        for (int i = 0; i < 9; i++)
        {
          int sub = (star + i) % 9;
          for (int j = 0; j < (subSubs ? 9 : 1); j++)
          {
            starts.Add(pos);
            pos += subSubs ? dasaYears[sub] * dasaYears[(sub + j) % 9] : 120 * dasaYears[sub];
          }
        }
      return starts.Select(u => u / (double)UNITS).ToArray();
    }

    /// <summary>
    /// The chart of a UT moment and place; with a horary number (1 to horaryMax, 249 or 2193)
    /// the ascendant is that table entry, the cusps those of the first moment from ut when it
    /// rises there.
    /// </summary>
    public EphCalcPlanet(DateTime ut, double lat, double lon, int ayanamsa, int horaryNumber, int horaryMax)
    {
      jdUT = DateConv.ToJulianDay(ut);
      latitude = lat;
      longitude = lon;
      swe_set_sid_mode(ayanamsa, 0, 0);
      for (int p = 0; p < 9; p++)
      {
        double speed;
        pPlanets[p].id = p;
        pPlanets[p].pos = PlanetPos(jdUT, p, out speed);
        pPlanets[p].retro = speed < 0;
      }
      double jdCusps = jdUT, asc = 0;
      if (horaryNumber > 0)
      {
        asc = (horaryMax == 2193 ? CreateSubLord2193Table() : CreateSubLord249Table())[horaryNumber - 1];
        bool retro;
        jdCusps = FindTime(eObjectType.OBJECT_TYPE_CUSP, 0, asc, jdUT, jdUT + 1.01, out retro);
      }
      double[] cusps = CuspPos(jdCusps);
      if (horaryNumber > 0)
        cusps[1] = asc;
      for (int c = 0; c < eObject.NB_CUSPS; c++)
      {
        pCusps[c].id = c;
        pCusps[c].pos = cusps[c + 1];
        GetLords(cusps[c + 1], out pCusps[c].rasiId, out pCusps[c].starId, out pCusps[c].rasiLordId,
                 out pCusps[c].starLordId, out pCusps[c].subLordId, out pCusps[c].subSubLordId);
      }
      for (int p = 0; p < 9; p++)
      {
        GetLords(pPlanets[p].pos, out pPlanets[p].rasiId, out pPlanets[p].starId, out pPlanets[p].rasiLordId,
                 out pPlanets[p].starLordId, out pPlanets[p].subLordId, out pPlanets[p].subSubLordId);
        pPlanets[p].cuspId = (byte)HouseOf(pPlanets[p].pos);
      }
      for (int c = 0; c < eObject.NB_CUSPS; c++)
      {
        byte bl = pCusps[c].rasiLordId;
        pCusps[c].sgnfOCC = Planets(p => pPlanets[p].cuspId == c);
        pCusps[c].sgnfPCO = Planets(p => pCusps[c].sgnfOCC.Contains(pPlanets[p].starLordId));
        pCusps[c].sgnfBL = new byte[] { bl };
        pCusps[c].sgnfPCBL = Planets(p => pPlanets[p].starLordId == bl);
      }
      pRPInfo.lagnaSnLord = pCusps[0].rasiLordId;
      pRPInfo.lagnaStLord = pCusps[0].starLordId;
      pRPInfo.lagnaSbLord = pCusps[0].subLordId;
      pRPInfo.moonSnLord = pPlanets[1].rasiLordId;
      pRPInfo.moonStLord = pPlanets[1].starLordId;
      pRPInfo.moonSbLord = pPlanets[1].subLordId;
      // The weekday at the place's mean local time; Julian day 0 began on a Monday at noon.
      // Planet ids 0-6 follow the weekdays from Sunday.
      pRPInfo.dayLord = (byte)((long)Math.Floor(jdUT + 0.5 + lon / 360.0 + 1) % 7);
      CalcDasa();
    }

    static byte[] Planets(Func<int, bool> test)
    {
      return Enumerable.Range(0, 9).Where(test).Select(p => (byte)p).ToArray();
    }

    static double PlanetPos(double jd, int p, out double speed)
    {
      double[] xx = new double[6];
      swe_calc_ut(jd, sweIds[Math.Min(p, 7)], SEFLG_MOSEPH | SEFLG_SPEED | SEFLG_SIDEREAL, xx, new StringBuilder(256));
      speed = xx[3];
      return p == 8 ? (xx[0] + 180) % 360 : xx[0];
    }

    double[] CuspPos(double jd)
    {
      double[] cusps = new double[13], ascmc = new double[10];
      swe_houses_ex(jd, SEFLG_SIDEREAL, latitude, longitude, 'P', cusps, ascmc);
      return cusps;
    }

    public int HouseOf(double pos)
    {
      for (int c = 0; c < eObject.NB_CUSPS; c++)
        if (Normalize(pos - pCusps[c].pos) < Normalize(pCusps[(c + 1) % eObject.NB_CUSPS].pos - pCusps[c].pos))
          return c;
      return 0;
    }

    static double Normalize(double deg)
    {
      return ((deg % 360) + 360) % 360;
    }

    /// <summary>
    /// Sign, star and the sign, star, sub and sub-sub lords of a longitude.
    /// </summary>
    public static void GetLords(double pos, out byte rasi, out byte star, out byte rasiLord,
                                out byte starLord, out byte subLord, out byte subSubLord)
    {
      // A table entry times UNITS may fall just short of its whole number.
      long u = (long)(Normalize(pos) * UNITS + 1e-6) % CIRCLE;
      rasi = (byte)(u / (30 * UNITS));
      star = (byte)(u / STAR);
      rasiLord = signLords[rasi];
      long rest = u % STAR;
      int sub = star % 9;
      starLord = dasaOrder[sub];
      while (rest >= 120 * dasaYears[sub])
      {
        rest -= 120 * dasaYears[sub];
        sub = (sub + 1) % 9;
      }
      subLord = dasaOrder[sub];
      int subSub = sub;
      while (rest >= dasaYears[sub] * dasaYears[subSub])
      {
        rest -= dasaYears[sub] * dasaYears[subSub];
        subSub = (subSub + 1) % 9;
      }
      subSubLord = dasaOrder[subSub];
    }

    void CalcDasa()
    {
      int first = pPlanets[1].starId % 9;
      double passed = pPlanets[1].pos * 27 / 360 - pPlanets[1].starId;
      pVDasaInfo.dasaRemain = dasaYears[first] * (1 - passed);
      double t = jdUT - passed * dasaYears[first] * 365.25;
      pVDasaInfo.nDasa = 9;
      pVDasaInfo.pDasaInfo = new sDasaInfo[9];
      for (int d = 0; d < 9; d++)
      {
        int ld = (first + d) % 9;
        sDasaInfo dasa = new sDasaInfo { lordId = dasaOrder[ld], nBhukti = 9, pBhuktiInfo = new sBhuktiInfo[9] };
        for (int b = 0; b < 9; b++)
        {
          int lb = (ld + b) % 9;
          sBhuktiInfo bhukti = new sBhuktiInfo { lordId = dasaOrder[lb], nAntara = 9, pAntaraInfo = new sAntaraInfo[9] };
          for (int a = 0; a < 9; a++)
          {
            int la = (lb + a) % 9;
            sAntaraInfo antara = new sAntaraInfo { lordId = dasaOrder[la], nSookshma = 9, pSookshmaInfo = new sSookshmaInfo[9] };
            for (int s = 0; s < 9; s++)
            {
              int ls = (la + s) % 9;
              t += 365.25 * dasaYears[ld] * dasaYears[lb] * dasaYears[la] * dasaYears[ls] / (120.0 * 120 * 120);
              antara.pSookshmaInfo[s] = new sSookshmaInfo { lordId = dasaOrder[ls], endDate = t };
            }
            antara.endDate = bhukti.endDate = dasa.endDate = t;
            bhukti.pAntaraInfo[a] = antara;
          }
          dasa.pBhuktiInfo[b] = bhukti;
        }
        pVDasaInfo.pDasaInfo[d] = dasa;
      }
    }

    /// <summary>
    /// The dasa, bhukti, antara and sookshma lords running at a Julian day (the first ones before
    /// the birth dasa), or null after the last dasa held ends.
    /// </summary>
    public byte[] GetDBASLords(double jd)
    {
      foreach (sDasaInfo d in pVDasaInfo.pDasaInfo)
        foreach (sBhuktiInfo b in d.pBhuktiInfo)
          foreach (sAntaraInfo a in b.pAntaraInfo)
            foreach (sSookshmaInfo s in a.pSookshmaInfo)
              if (jd < s.endDate)
                return new byte[] { (byte)d.lordId, (byte)b.lordId, (byte)a.lordId, (byte)s.lordId };
      return null;
    }

    /// <summary>
    /// The first Julian day from jdStart to jdEnd on which a planet, or a cusp of this place,
    /// stands at pos, or -1 when it does not get there.
    /// </summary>
    public double FindTime(eObjectType objType, int id, double pos, double jdStart, double jdEnd, out bool retro)
    {
      bool cusp = objType == eObjectType.OBJECT_TYPE_CUSP;
      double speed = 0, step = cusp ? 1 / 720.0 : 0.25;
      Func<double, double> offset = jd =>
        Normalize((cusp ? CuspPos(jd)[id + 1] : PlanetPos(jd, id, out speed)) - pos + 180) - 180;
      double t0 = jdStart, d0 = offset(t0), t1, d1;
      for (; t0 < jdEnd; t0 = t1, d0 = d1)
      {
        t1 = Math.Min(t0 + step, jdEnd);
        d1 = offset(t1);
        if (d0 == 0 || (Math.Abs(d1 - d0) < 90 && Math.Sign(d0) != Math.Sign(d1)))
        {
          for (int i = 0; i < 50 && d0 != 0; i++)
          {
            double tm = (t0 + t1) / 2, dm = offset(tm);
            if (Math.Sign(dm) == Math.Sign(d0)) { t0 = tm; d0 = dm; } else t1 = tm;
          }
          retro = speed < 0;
          return t0;
        }
      }
      retro = false;
      return -1;
    }

    /// <summary>
    /// FindTimeInterval of the transit classes: flag 0 and the UT moment the object reaches pos
    /// between the two dates, or flag 2 and lastDate when it does not.
    /// </summary>
    public DateTime FindTimeInterval(eObjectType objType, byte id, DateTime start, DateTime end,
                                     out byte flag, double pos, DateTime lastDate, out bool retro)
    {
      double jd = FindTime(objType, id, pos, DateConv.ToJulianDay(start), DateConv.ToJulianDay(end), out retro);
      flag = (byte)(jd < 0 ? 2 : 0);
      return jd < 0 ? lastDate : DateConv.FromJulianDay(jd);
    }
  }
}
