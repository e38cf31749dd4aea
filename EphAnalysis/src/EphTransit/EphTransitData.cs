/*
 * Finds transit times for a chart object using the 249-entry sub-lord boundary table built in the
 * constructor. GetNextSubIndex finds the first boundary above a longitude. FindTimeFromPosition
 * passes a position to the chart through FindTimeInterval and loops until the chart returns flag 0
 * or 2.
 */
using System;
using EphCalc;
using EphStrings;

namespace EphTransit
{
  public partial class EphTransitData
  {
    public double[] m_dblSubLord249;

    //----------------------------------------------------------------------------
    public EphTransitData()
    {
      m_dblSubLord249 = EphCalcPlanet.CreateSubLord249Table();
    }

    //----------------------------------------------------------------------------
    private bool IsInside(double dblCurPos, 
                          double dblPrevPos,
                          double dblNextPos)
    {
      // Both bounds are inclusive and there is no wrap across 0 degrees.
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
        // The start and end dates stay fixed while the returned date is fed back in; any flag
        // except 0 or 2 triggers another pass, and the out values come from the last pass.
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
    private int GetNextSubIndex(double[] dblSubLord249, double v_dblPos, out double r_dblNextPos)
    {
      // Only a single 360 is removed, so positions of 720 or more match no interval.
      if (v_dblPos >= 360.0)
      {
        v_dblPos = v_dblPos - 360.0;
      }
      int  k;
      // The bound is fixed at 249, so the passed table must have at least 249 ascending entries
      // whatever its name.
      for (k = 0;k < 249 - 1;k++)
      {
        if (v_dblPos >= dblSubLord249[k] && v_dblPos < dblSubLord249[k+1])
        {
          r_dblNextPos = dblSubLord249[k+1];
          return(k+1);
        }
      }
      // A position outside every interval wraps to index 0 and the first boundary.
      r_dblNextPos = dblSubLord249[0];
      return(0);
    }
  }
}
