/*
 * Keeps an event analysis setup and turns it into a report table. The setup is made of a fixed
 * list and a selected list of boxed sZenrolorAnalysisObj entries, each a type plus a byte id list,
 * together with an event name, remarks and per-rule positive and negative house lists. The Add and
 * Delete methods reject duplicates by type and identical id sequence, and AddSelected replaces any
 * earlier DBAS entry. GetEventAnalysis walks the fixed cusp entries in order, pairs the nth one
 * with the nth house lists and emits a flat string array. Its helpers share mBala and a cusp flag
 * array, and the houses marked in that array then filter the event house lists.
 */
using System;
using System.Collections;
using System.Linq;
using EphCalc;

namespace ZenrolorAnalysis
{
  public struct sZenrolorAnalysisObj
  {
    public ArrayList               idList;
    public VedicBpUtil.eObjectType type;
  }

  public class CZenrolorAnalysis
  {
    /// <summary>
    /// AddFixed, AddSelected, DeleteSelected and Clear keep these counts equal to the list counts;
    /// editing the public lists directly puts them out of step.
    /// </summary>
    public int       nObjFixed;
    public int       nObjSelect;
    public ArrayList objFixedList;
    public ArrayList objSelectList;
    public string    sEventName;
    public string    sEventRemarks;
    /// <summary>
    /// One ArrayList of byte houses per rule, in the order of the fixed cusps.
    /// </summary>
    public ArrayList evntPosCuspList;
    /// <summary>
    /// Same shape as evntPosCuspList; GetEventAnalysis reads both at the same rule index.
    /// </summary>
    public ArrayList evntNegCuspList;

    /// <summary>
    /// Static, so changing it affects the next GetEventAnalysis of every instance.
    /// </summary>
    public static bool nodeRuleFilterFlag = true;

    //----------------------------------------------------------------------------
    public CZenrolorAnalysis()
    {
      // The lists must exist before Clear runs, since Clear calls Clear on them and would throw on
      // null.
      objFixedList = new ArrayList();
      objSelectList = new ArrayList();
      Clear();
    }

    //----------------------------------------------------------------------------
    public void Clear()
    {
      objFixedList.Clear();
      objSelectList.Clear();
      nObjFixed = 0;
      nObjSelect = 0;
      sEventName = "";
      sEventRemarks = "";
      // New lists are assigned instead of clearing the current ones, so lists earlier passed to
      // AddEventInfo stay as the caller has them.
      evntPosCuspList = new ArrayList();
      evntNegCuspList = new ArrayList();
    }

    //----------------------------------------------------------------------------
    public void AddEventInfo(string pEventName, string pRemarks, ArrayList posList, ArrayList negList)
    {
      sEventName = pEventName;
      sEventRemarks = pRemarks;
      // The references are stored, not copied, so later edits by the caller show up in
      // GetEventAnalysis.
      evntPosCuspList = posList;
      evntNegCuspList = negList;
    }

    //----------------------------------------------------------------------------
    public int AddFixed(ValueType pObj)
    {
      // Returns -1 when an entry of the same type with the identical id sequence is already
      // present; otherwise appends the entry and returns 0.
      int nIndex = FindIndex(objFixedList, pObj);
      if (nIndex >= 0)
        return -1;
      objFixedList.Add(pObj);
      nObjFixed++;
      return 0;
    }

    //----------------------------------------------------------------------------
    public int AddSelected(ValueType pObj)
    {
      sZenrolorAnalysisObj obj = (sZenrolorAnalysisObj)pObj;
      // A DBAS entry skips the duplicate test: any earlier DBAS entry is removed and the new one
      // is appended at the end, so this path always returns 0.
      if (obj.type == VedicBpUtil.eObjectType.OBJECT_TYPE_DBAS)
      {
        int nDbasIndex = FindDBASIndex(objSelectList);
        if (nDbasIndex >= 0)
        {
          objSelectList.RemoveAt(nDbasIndex);
          nObjSelect--;
        }
      }
      else
      {
        int nIndex = FindIndex(objSelectList, pObj);
        if (nIndex >= 0)
          return -1;
      }
      objSelectList.Add(pObj);
      nObjSelect++;
      return 0;
    }

    //----------------------------------------------------------------------------
    public int DeleteSelected(ValueType pObj)
    {
      int nIndex;
      sZenrolorAnalysisObj obj = (sZenrolorAnalysisObj)pObj;
      // Any DBAS entry matches here, whatever its id list.
      if (obj.type == VedicBpUtil.eObjectType.OBJECT_TYPE_DBAS)
        nIndex = FindDBASIndex(objSelectList);
      else
        nIndex = FindIndex(objSelectList, pObj);

      if (nIndex >= 0)
      {
        objSelectList.RemoveAt(nIndex);
        nObjSelect--;
        return 0;
      }
      return -1;
    }

    //----------------------------------------------------------------------------
    public int FindDBASIndex(ArrayList objList)
    {
      if (objList.Count <= 0)
        return -1;
      for (int i = 0; i < objList.Count; i++)
      {
        sZenrolorAnalysisObj cur = (sZenrolorAnalysisObj)objList[i];
        if (cur.type == VedicBpUtil.eObjectType.OBJECT_TYPE_DBAS)
          return i;
      }
      return -1;
    }

    //----------------------------------------------------------------------------
    public int FindIndex(ArrayList objList, ValueType pObj)
    {
      if (objList.Count <= 0)
        return -1;
      sZenrolorAnalysisObj obj = (sZenrolorAnalysisObj)pObj;
      for (int i = 0; i < objList.Count; i++)
      {
        sZenrolorAnalysisObj cur = (sZenrolorAnalysisObj)objList[i];
        if (cur.type != obj.type)
          continue;
        // Entries match only with the same type and the same bytes in the same order, so ids {1,2}
        // do not match {2,1}; elements must be boxed bytes or the unboxing throws.
        if (cur.idList.Count != obj.idList.Count)
          continue;
        int j;
        for (j = 0; j < obj.idList.Count; j++)
        {
          if ((byte)cur.idList[j] != (byte)obj.idList[j])
            break;
        }
        // j reaches the count only when no id differed, so two empty id lists of the same type
        // match.
        if (j == obj.idList.Count)
          return i;
      }
      return -1;
    }

    //----------------------------------------------------------------------------
    public ArrayList GetFixedCuspsList()
    {
      ArrayList cuspList = new ArrayList();
      // One flag per cusp, indexed by zero-based cusp id; any id at or above NB_CUSPS throws on
      // the assignment below.
      for (int i = 0; i < VedicBpUtil.eObject.NB_CUSPS; i++)
        cuspList.Add(false);

      for (int i = 0; i < objFixedList.Count; i++)
      {
        sZenrolorAnalysisObj cur = (sZenrolorAnalysisObj)objFixedList[i];
        if (cur.type != VedicBpUtil.eObjectType.OBJECT_TYPE_CUSP)
          continue;
        for (int j = 0; j < cur.idList.Count; j++)
        {
          byte cuspId = (byte)cur.idList[j];
          cuspList[cuspId] = true;
        }
      }
      return cuspList;
    }

    //----------------------------------------------------------------------------
    public ArrayList GetCuspsList()
    {
      ArrayList cuspList = new ArrayList();
      for (int i = 0; i < VedicBpUtil.eObject.NB_CUSPS; i++)
        cuspList.Add(false);

      for (int i = 0; i < objFixedList.Count; i++)
      {
        sZenrolorAnalysisObj cur = (sZenrolorAnalysisObj)objFixedList[i];
        if (cur.type != VedicBpUtil.eObjectType.OBJECT_TYPE_CUSP)
          continue;
        for (int j = 0; j < cur.idList.Count; j++)
        {
          byte cuspId = (byte)cur.idList[j];
          cuspList[cuspId] = true;
        }
      }

      // Adds the selected cusps on top of the fixed ones, giving their union.
      for (int i = 0; i < objSelectList.Count; i++)
      {
        sZenrolorAnalysisObj cur = (sZenrolorAnalysisObj)objSelectList[i];
        if (cur.type != VedicBpUtil.eObjectType.OBJECT_TYPE_CUSP)
          continue;
        for (int j = 0; j < cur.idList.Count; j++)
        {
          byte cuspId = (byte)cur.idList[j];
          cuspList[cuspId] = true;
        }
      }
      return cuspList;
    }

    //----------------------------------------------------------------------------
    public int GetNbObjects()
    {
      // Counts ids, not entries: a fixed entry with two ids and a selected entry with one id give
      // 3.
      int nObjects = 0;
      for (int i = 0; i < objFixedList.Count; i++)
      {
        sZenrolorAnalysisObj cur = (sZenrolorAnalysisObj)objFixedList[i];
        nObjects += cur.idList.Count;
      }
      for (int i = 0; i < objSelectList.Count; i++)
      {
        sZenrolorAnalysisObj cur = (sZenrolorAnalysisObj)objSelectList[i];
        nObjects += cur.idList.Count;
      }
      return nObjects;
    }

    //----------------------------------------------------------------------------
    public string[] GetEventAnalysis(EphCalcPlanet pChart)
    {
      // The title, then per fixed cusp: cusp, its sub lord, the positive and negative houses that
      // the sub lord signifies through itself and its star lord, Y or N, the analysis; last the
      // remarks. bmmList: badhaka of the ascendant's sign (movable 11th, fixed 9th, dual 7th),
      // marakas 2nd and 7th, and the 12th.
      int[] bmmList = { new int[] { 10, 8, 6 }[pChart.pCusps[0].rasiId % 3], 1, 6, 11 };
      string[] bmmNames = { "B", "M", "M", "Moksha" };
      ArrayList table = new ArrayList();
      table.Add(sEventName);
      // Counts only the cusp entries, so the nth cusp entry uses the nth positive and negative
      // lists; those lists need at least as many entries, or the indexing throws.
      int rule = 0;
      foreach (sZenrolorAnalysisObj obj in objFixedList)
      {
        if (obj.type != VedicBpUtil.eObjectType.OBJECT_TYPE_CUSP)
          continue;
        // Only the first id of each cusp entry is analysed.
        byte cuspId = (byte)obj.idList[0];
        byte sl = pChart.pCusps[cuspId].subLordId;
        // These values are rebuilt for every cusp, so one cusp's signified houses do not carry
        // over to the next.
        int mBala = 0;
        bool bmmFlag = false;
        bool[] cuspList = new bool[VedicBpUtil.eObject.NB_CUSPS];
        Func<string, byte, string> sgnf = (pre, p) =>
        {
          // Under the node rule Ra and Ke give the houses of their sign lord.
          int owner = (p >= 7 && nodeRuleFilterFlag) ? pChart.pPlanets[p].rasiLordId : p;
          // Lists the cusps whose sign lord is the owner and pads them with four -1 values, so
          // owned[0..3] always exist; matches past the fourth are dropped, and GetBmmString skips
          // the -1 padding.
          int[] owned = Enumerable.Range(0, VedicBpUtil.eObject.NB_CUSPS).Where(c => pChart.pCusps[c].rasiLordId == owner)
                                  .Concat(new int[] { -1, -1, -1, -1 }).ToArray();
          return PlanetSgnfString(pre, p, pChart.pPlanets[p].cuspId, owned[0], owned[1], owned[2], owned[3],
                                  bmmList, ref mBala, cuspList);
        };
        // The sub lord and its star lord both mark the same cuspList, so the signified houses are
        // the union of the two.
        string sText = sgnf("SL ", sl) + sgnf("; StL ", pChart.pPlanets[sl].starLordId);
        // bmmFlag makes only the first matching BMM cusp carry the "is sub lord of" prefix; later
        // matches add just "; ".
        for (int k = 0; k < 4; k++)
          sText += GetSubLordBMM(sl, pChart.pCusps[bmmList[k]].subLordId, (byte)bmmList[k], bmmNames[k], ref mBala, ref bmmFlag);
        // Event houses survive only if marked in cuspList; they are zero-based here and shown with
        // 1 added.
        byte[] pos = ((ArrayList)evntPosCuspList[rule]).Cast<byte>().Where(h => cuspList[h]).ToArray();
        byte[] neg = ((ArrayList)evntNegCuspList[rule]).Cast<byte>().Where(h => cuspList[h]).ToArray();
        // Gives Y only when more positive than negative houses survive; a tie gives N. Example:
        // pos {1,10} and neg {7} display as "2 11", "8" and Y.
        table.AddRange(new string[] { (cuspId + 1).ToString(), EphStrings.DisplayNames.GetPlanetShortName(sl),
          string.Join(" ", pos.Select(h => h + 1)), string.Join(" ", neg.Select(h => h + 1)),
          pos.Length > neg.Length ? "Y" : "N", sText });
        rule++;
      }
      table.Add(sEventRemarks);
      // Every element is a string; the array holds 2 plus 6 per fixed cusp entry.
      return (string[])table.ToArray(typeof(string));
    }

    //----------------------------------------------------------------------------
    public string GetSubLordBMM(byte slId, byte bmmSLId, byte bmmId, string sBmm, ref int mBala, ref bool bmmFlag)
    {
      string sResult = "";
      // Example: with slId equal to the sub lord of bmmId 6, sBmm "M" and bmmFlag false, the
      // result is "; <name> is sub lord of 7(M)". Every match, the 12th included, sets mBala to
      // -1.
      if (slId == bmmSLId)
      {
        if (!bmmFlag)
          sResult = sResult + ("; " + EphStrings.DisplayNames.GetPlanetShortName(slId) + " is sub lord of ");
        else
          sResult = sResult + "; ";
        int nHouse = bmmId + 1;
        sResult = sResult + (nHouse.ToString() + "(" + sBmm + ")");
        bmmFlag = true;
        mBala = -1;
      }
      return sResult;
    }

    //----------------------------------------------------------------------------
    public string PlanetSgnfString(string pPreStr, int pId, int cIdIn, int cIdLord1, int cIdLord2, int cIdLord3, int cIdLord4, int[] bmmList, ref int mBala, bool[] cuspList)
    {
      // Example: pre "SL ", cIdIn 4, owned cusps 8 and 11 and bmmList {10,1,6,11} give "SL <name>
      // : 5[9,12(Moksha)]". The first owned cusp gets no separator, and the padding keeps -1
      // values at the end.
      string sResult = pPreStr + EphStrings.DisplayNames.GetPlanetShortName(pId);
      sResult = sResult + GetBmmString(cIdIn, bmmList, " : ", ref mBala, cuspList);
      sResult = sResult + "[";
      sResult = sResult + GetBmmString(cIdLord1, bmmList, "", ref mBala, cuspList);
      sResult = sResult + GetBmmString(cIdLord2, bmmList, ",", ref mBala, cuspList);
      sResult = sResult + GetBmmString(cIdLord3, bmmList, ",", ref mBala, cuspList);
      sResult = sResult + GetBmmString(cIdLord4, bmmList, ",", ref mBala, cuspList);
      sResult = sResult + "]";
      return sResult;
    }

    //----------------------------------------------------------------------------
    public string GetBmmString(int cId, int[] bmmList, string preStr, ref int mBala, bool[] cuspList)
    {
      string[] bmmNames = new string[4];
      bmmNames[0] = "B";
      bmmNames[1] = "M";
      bmmNames[2] = "M";
      bmmNames[3] = "Moksha";
      bool blnFound = false;
      bool blnBala = false;
      string sResult = "";

      // A negative id adds nothing and marks no house.
      if (cId < 0)
        return sResult;

      // The house is marked even when it is not in bmmList; the caller later filters the event
      // houses by these marks.
      cuspList[cId] = true;
      int nHouse = cId + 1;
      sResult = sResult + (preStr + nHouse.ToString());
      string sBmm = "(";
      // All four slots are checked, so a house can collect two labels: for a dual sign bmmList is
      // {6,1,6,11} and cId 6 yields "(BM)".
      for (int i = 0; i < 4; i++)
      {
        if (cId == bmmList[i])
        {
          sBmm = sBmm + bmmNames[i];
          blnFound = true;
          // Only the badhaka and maraka slots set mBala to -1; the 12th alone does not.
          if (i < 3)
            blnBala = true;
        }
      }
      if (blnFound)
        sResult = sResult + (sBmm + ")");
      if (blnBala)
        mBala = -1;
      return sResult;
    }
  }
}
