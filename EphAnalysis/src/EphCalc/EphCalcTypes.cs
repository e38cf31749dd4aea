/*
 * Plain data types for chart calculations. The first is a four-level period tree: each dasa holds
 * bhukti entries, each bhukti holds antara entries and each antara holds sookshma entries, and
 * every level carries a lord id and an end date. The last is a transit record built from boxed
 * values and untyped lists.
 */
using System;
using System.Collections;

namespace EphCalc
{
  public struct sSookshmaInfo
  {
    public int    lordId;
    public double endDate;
  }

  public struct sAntaraInfo
  {
    public int             lordId;
    public double          endDate;
    public int             nSookshma;
    public sSookshmaInfo[] pSookshmaInfo;
  }

  public struct sBhuktiInfo
  {
    public int           lordId;
    public double        endDate;
    public int           nAntara;
    public sAntaraInfo[] pAntaraInfo;
  }

  public struct sDasaInfo
  {
    public int           lordId;
    public double        endDate;
    /// <summary>
    /// Each n count sits beside its array, and nothing here keeps the count equal to the array
    /// length, so a reader must pick one of them to loop on.
    /// </summary>
    public int           nBhukti;
    public sBhuktiInfo[] pBhuktiInfo;
  }

  public struct sVimsottariDasaInfo
  {
    public double      dasaRemain;
    public int         nDasa;
    public sDasaInfo[] pDasaInfo;
  }

  public struct sTransitInfo
  {
    public byte                    objId;
    public VedicBpUtil.eObjectType objType;
    /// <summary>
    /// Start and end are boxed as ValueType, so a reader must unbox them to whatever type the
    /// writer stored.
    /// </summary>
    public ValueType               startDT;
    public ValueType               endDT;
    public int                     nTransits;
    /// <summary>
    /// These ArrayLists hold untyped objects, so each reader casts the elements to the types its
    /// writer put in.
    /// </summary>
    public ArrayList               pIndex;
    public ArrayList               pPos;
    public ArrayList               pDayLord;
    public ArrayList               pRasiLord;
    public ArrayList               pStarLord;
    public ArrayList               pSubLord;
    public ArrayList               pRetro;
    public ArrayList               pDateTime;
  }
}
