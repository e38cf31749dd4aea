/*
 * Locates sub-lord boundaries in a table of ascending longitudes and asks a chart for the matching
 * times. The constructor picks the boundary table by the requested size. GetNextSubIndex finds the
 * first boundary above a longitude. FindTimeFromPosition passes that boundary to the chart through
 * FindTimeInterval and repeats the call until the returned flag is 0 or 2.
 */
using System;
using EphCalc;
using EphStrings;

namespace EphCuspTransit
{
  public partial class EphCuspTransitData
  {
    public double[] m_dblSubLord;
    public int      m_nMax;

    //----------------------------------------------------------------------------
    public EphCuspTransitData(int nMax)
    {
      // m_nMax is kept even when it selects the 249 table, and GetNextSubIndex uses it as its loop
      // bound, so the table must have at least m_nMax entries.
      this.m_nMax = nMax;
      // Only 2193 selects the larger table; every other value falls back to the 249 table.
      if (this.m_nMax == 2193)
      {
        this.m_dblSubLord = EphCalcPlanet.CreateSubLord2193Table();
      }
      else
      {
        this.m_dblSubLord = EphCalcPlanet.CreateSubLord249Table();
      }
    }

    //----------------------------------------------------------------------------
    private bool IsInside(double dblCurPos, 
                          double dblPrevPos,
                          double dblNextPos)
    {
      // Both ends are inclusive and there is no wrap at 360, so an interval that crosses 0 degrees
      // never reports inside.
      if      (dblCurPos > dblNextPos)
        return false;
      else if (dblCurPos < dblPrevPos)
        return false;
      else
        return true;
    }

    private DateTime FindTimeFromPosition(EphCalcPlanet pChart, 
        VedicBpUtil.eObjectType objType, 
        byte v_bytObjId, 
        DateTime v_dmtStartDate, 
        DateTime v_dmtEndDate, 
        double v_dblNextPos, 
        DateTime r_dmtDate, 
        out bool r_blnRetro, 
        out byte bytFlag)
    {
      bool blnExit = false;

      blnExit=false;
      do
      {
        // Each pass feeds the previous result date back in while keeping the start and end dates
        // fixed; flags other than 0 or 2 repeat the call.
        r_dmtDate = this.FindTimeInterval(pChart, objType,v_bytObjId, v_dmtStartDate, v_dmtEndDate,out bytFlag, v_dblNextPos, r_dmtDate, out r_blnRetro);
        if (bytFlag == 2) {
          blnExit = true;
        }
        if (bytFlag == 0) {
          blnExit = true;
        }
      } while (!blnExit);
      return r_dmtDate;
    }
    //----------------------------------------------------------------------------
    public DateTime FindTimeInterval(EphCalcPlanet pChart, VedicBpUtil.eObjectType objType, byte v_bytObjId,
        DateTime v_dmtStartDate, DateTime v_dmtEndDate, out byte bytFlag, double v_dblNextPos,
        DateTime r_dmtDate, out bool r_blnRetro)
    {
      return pChart.FindTimeInterval(objType, v_bytObjId, v_dmtStartDate, v_dmtEndDate, out bytFlag,
                                     v_dblNextPos, r_dmtDate, out r_blnRetro);
    }

    //----------------------------------------------------------------------------
    private int GetNextSubIndex(double[] dblSubLord, double v_dblPos, out double r_dblNextPos)
    {
      // Only one 360 is subtracted, so a value of 720 or more stays out of range and falls through
      // to index 0.
      if (v_dblPos >= 360.0)
      {
        v_dblPos = v_dblPos - 360.0;
      }
      int  k;
      for (k = 0;k < m_nMax - 1;k++)
      {
        // Example: a position with table[3] <= pos < table[4] returns 4 and sets the next position
        // to table[4].
        if (v_dblPos >= dblSubLord[k] && v_dblPos < dblSubLord[k+1])
        {
          r_dblNextPos = dblSubLord[k+1];
          return(k+1);
        }
      }
      // If the position is at or past the last boundary, or below the first, the search wraps to
      // index 0 and the first boundary.
      r_dblNextPos = dblSubLord[0];
      return(0);
    }
  }
}
