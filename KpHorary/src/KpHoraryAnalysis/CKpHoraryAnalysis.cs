/*
 * Reads event definitions from an XML file into a list of event records holding 0-based cusp and
 * house rules, then loads a chosen event into an analysis object. The constructor must run first,
 * since SetEvent and GetEventHelpFileName both index that list by event position.
 */
using DateUtil;
using System;
using System.Collections;
using System.IO;
using System.Xml;
using VedicBpUtil;
using ZenrolorAnalysis;

namespace KpHoraryAnalysis
{
	internal class CKpHoraryAnalysis
	{
		public ArrayList pEvents;

		/// <summary>
		/// Folder of the loaded XML file, which help file names are resolved against.
		/// </summary>
		private String dataDir;

		/* Loads the events of an XML file: Event elements (Name, Remarks, Help) holding Rule
		   elements (Cusp, Pos, Neg), with cusps and houses written 1-12. */
		public CKpHoraryAnalysis(String fileName)
		{
			pEvents = new ArrayList();
			dataDir = Path.GetDirectoryName(fileName);
			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			foreach (XmlElement ev in doc.GetElementsByTagName("Event"))
			{
				sMuhEventInfo info = new sMuhEventInfo();
				info.eventName = ev.GetAttribute("Name");
				info.Remarks = ev.GetAttribute("Remarks");
				info.helpFileName = ev.GetAttribute("Help");
				XmlNodeList rules = ev.GetElementsByTagName("Rule");
				info.nRules = (byte)rules.Count;
				info.ruleList = new ValueType[rules.Count];
				for (int r = 0; r < rules.Count; r++)
				{
					XmlElement el = (XmlElement)rules[r];
					sMuhEventRule rule = new sMuhEventRule();
					// Cusp "1" becomes index 0.
					rule.cuspId = (byte)(Convert.ToByte(el.GetAttribute("Cusp")) - 1);
					rule.posHouseList = GetHouseList(el.GetAttribute("Pos"));
					rule.negHouseList = GetHouseList(el.GetAttribute("Neg"));
					info.ruleList[r] = rule;
				}
				pEvents.Add(info);
			}
		}

		public String GetEventHelpFileName(int eventId)
		{
			return Path.Combine(dataDir, ((sMuhEventInfo)pEvents[eventId]).helpFileName);
		}

		/* Hands the event's rules to the analysis: each rule's cusp as a fixed object and its
		   house lists, rule by rule. */
		public void SetEvent(int eventId, CZenrolorAnalysis pZenrolorAnalysis)
		{
			// eventId is the Event element's position in document order.
			sMuhEventInfo info = (sMuhEventInfo)pEvents[eventId];
			ArrayList posList = new ArrayList();
			ArrayList negList = new ArrayList();
			// Clearing first stops fixed cusps from an earlier event mixing in; entry r of posList
			// and negList pairs with the r-th fixed cusp added below.
			pZenrolorAnalysis.Clear();
			foreach (sMuhEventRule rule in info.ruleList)
			{
				posList.Add(rule.posHouseList);
				negList.Add(rule.negHouseList);
				sZenrolorAnalysisObj obj = new sZenrolorAnalysisObj();
				obj.type = eObjectType.OBJECT_TYPE_CUSP;
				obj.idList = new ArrayList();
				obj.idList.Add(rule.cuspId);
				pZenrolorAnalysis.AddFixed(obj);
			}
			pZenrolorAnalysis.AddEventInfo(info.eventName, info.Remarks, posList, negList);
		}

		private ArrayList GetHouseList(String pStr)
		{
			ArrayList list = GetStringToList(pStr);
			for (int i = 0; i < list.Count; i++)
				list[i] = (byte)((byte)list[i] - 1);
			return list;
		}

		/* private function GetStringToList */
		private ArrayList GetStringToList(String pStr)
		{
			int i;
			String cNum;
			ArrayList cListNum;

			cNum = "";
			cListNum = new ArrayList();
			cListNum.Clear();

			// Parses colon-separated numbers: "1:10:11" yields 1, 10 and 11. An empty string
			// throws here, because Substring needs one character.
			cNum = pStr.Substring(0, 1);
			for (i = 1; i < pStr.Length; ++i)
			{
				if (pStr[i] == ':')
				{
					cListNum.Add(System.Convert.ToByte(cNum));
					// Moves past the colon so the next digit starts a new number; the check below
					// handles a trailing colon, as in "1:", which yields just 1.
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
