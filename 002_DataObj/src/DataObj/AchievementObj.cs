/*
 * Keeps one AchievementItemObj per name in Constants.AchievementNames and loads their values from
 * a name-to-number map. Keys not in that list are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Common;


namespace DataObj
{
    public class AchievementObj : BaseObj
    {

        public Dictionary<string, AchievementItemObj> AchievementItemDict = new Dictionary<string, AchievementItemObj>();

        public AchievementObj(){
            foreach(string key in Constants.AchievementNames){
                AchievementItemDict[key] = new AchievementItemObj(key);
            }
        }

        public override void InitData(IDictionary data) {
            foreach (DictionaryEntry de in data) {
                // The conversion runs before the key check, so a value that cannot become an int
                // throws even when its key is ignored.
                int val = Convert.ToInt32(de.Value);
                string key = (string)de.Key;
                if (AchievementItemDict.ContainsKey(key)) {
                    AchievementItemDict[key].Value = val;
                }
            }
        }
    }
}
