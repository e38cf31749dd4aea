/*
 * Holds chart-wide settings in public fields: the constructor fills in defaults, two getters read
 * them, and Dispose follows the standard pattern but calls an empty cleanup method.
 */
using System;
using VedicBpUtil;
using System.Collections;

namespace VedicBpBaseSettings
{
	public class VedicBaseSettings : IDisposable
	{
		public VedicBaseSettings()
		{
			this.ayanType = 5;
			this.pPlacesList = new ArrayList();
			this.defPlaceId = 0;
			// The default place is stored boxed as ValueType, so readers must unbox it as
			// sPlaceDesc.
			this.pDefPlaceDesc = default(VedicBpUtil.sPlaceDesc);
			this.pRelationList = new ArrayList();
		}

		private void __finalize()
		{
		}

		public int GetDefaultAyanamsa()
		{
			return this.ayanType;
		}

		public string GetRelationRotateString(int index)
		{
			// Throws if index is outside the list, or if the item there is not a string.
			return (string)this.pRelationList[index];
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.__finalize();
			}
		}

		public bool useCharaRasi;

		public int chartStyle;

		public bool createLog;

		public byte ayanType;

		public ArrayList pPlacesList;

		public int defPlaceId;

		public ValueType pDefPlaceDesc;

		public ArrayList pRelationList;
	}
}
