using DateUtil;
using System;
using System.Collections;

namespace KpHoraryAnalysis
{
	internal class CKpHoraryAnalysis
	{
		public ArrayList pEvents;

		/* private function GetStringToList */
		private ArrayList GetStringToList(String pStr)
		{
			int i;
			String cNum;
			ArrayList cListNum;

			cNum = "";
			cListNum = new ArrayList() as ArrayList;
			cListNum.Clear();

			// The first character starts the number, which is why the loop begins at 1; an empty
			// input throws here.
			cNum = pStr.Substring(0, 1);
			for (i = 1; i < pStr.Length; ++i)
			{
				if (pStr[i] == ':')
				{
					// Each value must be digits from 0 to 255, or the conversion throws.
					cListNum.Add(System.Convert.ToByte(cNum));
					// Steps past the colon, so the next character is added at once; "12:5" gives
					// 12 and 5.
					i++;
					cNum = "";
				}
				if (i < pStr.Length)
					cNum += pStr.Substring(i, 1);
			}
			if(cNum.Length > 0)
				cListNum.Add(System.Convert.ToByte(cNum));
			return cListNum;
		}		
	}
}
