/*
 * Plain records for horary events: an event's name, rule count, boxed rules, karaka values,
 * remarks and help file, and a rule's cusp with its positive and negative house lists.
 */
namespace KpHoraryAnalysis {
    using System;
    using System.Collections;

    public struct sMuhEventInfo {

       public string eventName;

       public byte nRules;

       public ValueType[] ruleList;

       public byte eventKarakesh;

       public byte eventKarakaHouse;

       public string Remarks;

       public string helpFileName;
    }

    public struct sMuhEventRule {

        public byte cuspId;

        public ArrayList posHouseList;

        public ArrayList negHouseList;
    }
}
