/*
 * Shared enums, constants and plain structs describe chart objects, cusps, planets, dates, places,
 * time periods and ruling-planet data; none of them has behaviour, so all of them are filled in
 * and read by other code.
 */
using System;

namespace VedicBpUtil
{
	public enum eObjectHighlight
	{
		SGNF = 3,
		DBAS = 2,
		RP = 1,
		/// <summary>
		/// NONE is 0, so a defaulted or zeroed highlight field reads as NONE.
		/// </summary>
		NONE = 0
	}
	public enum eObjectType
	{
		OBJECT_TYPE_DBAS = 5,
		OBJECT_TYPE_STAR = 4,
		OBJECT_TYPE_RASI = 3,
		OBJECT_TYPE_CUSP = 2,
		OBJECT_TYPE_PLANET = 1,
		/// <summary>
		/// As the zero value, this is what a default sObjInfo holds in type.
		/// </summary>
		OBJECT_TYPE_GENERAL = 0
	}
	/// <summary>
	/// Constants rather than an enum, since callers compare them with bytes and ints.
	/// </summary>
	public static class eObject
	{
		/// <summary>
		/// A const is compiled into the code that uses it, so changing it needs those callers
		/// rebuilt.
		/// </summary>
		public const int NB_CUSPS = 12;

		/// <summary>
		/// A separator in id lists: no house or planet id.
		/// </summary>
		public const byte ODD_ONE = 0xFF;
	}
	public struct sCuspInfo
	{
		public int id;

		public double pos;

		public byte rasiId;

		public byte starId;

		public byte paadaId;

		public byte subId;

		public byte rasiLordId;

		public byte starLordId;

		public byte subLordId;

		public byte subSubLordId;

		public bool isEmpty;

		public int subExtId;

		/// <summary>
		/// Arrays are references: in a default struct they are null, and copying the struct shares
		/// the same arrays rather than duplicating them.
		/// </summary>
		public byte[] sgnfPCO;

		public byte[] sgnfOCC;

		public byte[] sgnfPCBL;

		public byte[] sgnfBL;

		public byte[] sgnfAsp;
	}
	public struct sDateTime
	{
		public int year;

		public int month;

		public int day;

		public int hour;

		public int mnt;

		public int sec;

		public int mSec;
	}
	public struct sDegMntSec
	{
		public int deg;

		public int mnt;

		public int sec;

		public int mSec;
	}
	public struct sHourMntSec
	{
		public int hour;

		public int mnt;

		public int sec;
	}
	public struct sLunarMonth
	{
		/// <summary>
		/// Typed as ValueType, these hold any boxed struct and must be unboxed to their exact type.
		/// </summary>
		public ValueType start;

		public ValueType end;

		public byte id;

		public byte type;
	}
	public struct sObjInfo
	{
		public eObjectType type;

		public int id;

		public double pos;

		public int state;

		public byte rasiId;

		public byte starId;

		public byte rasiLordId;

		public byte starLordId;

		public byte subLordId;

		public byte subSubLordId;
	}
	public struct sPeriod
	{
		public int nPeriods;

		public double[] startTime;

		public double[] endTime;
	}
	/// <summary>
	/// Latitude is + north, longitude + east, time zone in hours + ahead of UT.
	/// </summary>
	public struct sPlaceDesc
	{
		public string name;

		public string state;

		public string country;

		public double latitude;

		public double longitude;

		public double timeZone;
	}
	public struct sPlanetInfo
	{
		public int id;

		public double pos;

		public bool retro;

		public int state;

		public byte rasiId;

		public byte starId;

		public byte paadaId;

		public byte cuspId;

		public byte subId;

		public byte rasiLordId;

		public byte starLordId;

		public byte subLordId;

		public byte subSubLordId;

		public bool bCuspConj;

		public byte cuspConjId;

		public int subExtId;

		/// <summary>
		/// As a reference field it is null in a default struct, and struct copies share one list.
		/// </summary>
		public System.Collections.ArrayList pSgnfList;
	}
	public struct sRPInfo
	{
		public byte lagnaSnLord;

		public byte lagnaStLord;

		public byte lagnaSbLord;

		public byte moonSnLord;

		public byte moonStLord;

		public byte moonSbLord;

		public byte vedicDayLord;

		public byte dayLord;

		public byte moonStarId;

		/// <summary>
		/// These arrays start out null, and copies of sRPInfo share them, so writing through one
		/// copy changes the others.
		/// </summary>
		public byte[] RaRep;

		public byte[] KeRep;

		public byte[] RpAspects;

		public byte[] planetsInRetro;

		public byte[] planetsInStarOfRetro;

		public byte[] planetsInSubOfRetro;

		public byte[] planetsaspectedBySa;
	}
	public struct sYearMonthDay
	{
		public int year;

		public int month;

		public int day;
	}
}
