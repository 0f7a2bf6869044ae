/*
 * Tracks one achievement's progress value and derives its level, title, points and next target
 * from the "achievement" config entry under Key. ItemConfig looks that entry up once it is first
 * needed and keeps it, and the other properties read its "levels" list. Level counts the
 * thresholds reached by walking that list until a level's "num" exceeds Value, and keeps the count
 * until Value changes. CurrentLevelConfig and NextLevelConfig index the list by Level, and the
 * display properties build on those two.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Common;

namespace DataObj
{
    public class AchievementItemObj : BaseObj
    {
        public string Key;
        
        /// <summary>
        /// Raw progress count, compared against each level's "num" threshold.
        /// </summary>
        private int _value;

        /// <summary>
        /// -2 marks the cached level as stale; Level then recomputes it and stores the index of the
        /// last reached level, or -1 when none is reached.
        /// </summary>
        private int _level = -2;
        
        private IDictionary _itemConfig;
        
        public AchievementItemObj(string key) {
            Key = key;
        }

        public int Value { 
            get {
                return _value;
            }
            set{
                _value = value;
                // Resetting the cache makes the next Level read recount against the new value.
                _level = -2;
            }
        }

        public string Name { 
            get {
                return ItemConfig.GetValue<string>("name");
            }
        }

        public string CurrentTitle { 
            get {
                if(CurrentLevelConfig == null){
                    return Name;
                }

                return CurrentLevelConfig.GetValue<string>("title");
            }
        }

        public string NextTarget { 
            get {
                if(NextLevelConfig == null){
                    return null;
                }

                string tip = ItemConfig.GetValue<string>("tip");
                // Integer division: num 5000 with unit 1000 formats the tip with 5, and a missing
                // unit divides by 1.
                int unit = ItemConfig.GetValueWithDefault<int>("unit", 1);
                int num = NextLevelConfig.GetValue<int>("num");

                return string.Format(tip, num / unit); 
            }
        }

        public int NextPoint { 
            get {
                return NextLevelConfig == null ? 0 : NextLevelConfig.GetValue<int>("point");
            }
        }

        public int SumPoint { 
            get {
                // Totals the points of every level whatever the progress, while MyPoint counts
                // only reached levels.
                return (from IDictionary p in ItemConfig.GetValue<List<object>>("levels")
                        select p.GetValue<int>("point")).Sum();
            }
        }

        public int MyPoint { 
            get {
                var allLevelsConfig = ItemConfig.GetValue<List<object>>("levels");
                int myPoint = 0;
                foreach(var ci in allLevelsConfig){
                    IDictionary currentLevelConfig = (IDictionary) ci;
                    // Counting stops at the first unmet threshold, so the reached levels are
                    // always a prefix of the list.
                    if(Value < currentLevelConfig.GetValue<int>("num")){
                        break;
                    }

                    myPoint += currentLevelConfig.GetValue<int>("point");
                }

                return myPoint;
            }
        }
        
        public int MaxLevel {
            get {
                return ItemConfig.GetValue<List<object>>("levels").Count;
            }
        }

        public int Level { 
            get {
                // With level nums 10, 50 and 100 and Value 60, the loop passes 10 and 50 and stops
                // at 100, so _level becomes 1 and Level returns 2.
                if(_level < -1){
                    _level = -1;
                    var allLevelsConfig = ItemConfig.GetValue<List<object>>("levels");
                    foreach(var ci in allLevelsConfig){
                        IDictionary currentLevelConfig = (IDictionary) ci;
                        if(Value < currentLevelConfig.GetValue<int>("num")){
                            break;
                        }

                        _level++;
                    }
                }

                return _level + 1;
            }
        }

        public IDictionary CurrentLevelConfig { 
            get {
                int level = Level - 1;

                // Level 0 (no threshold reached) yields null, so Name is shown instead.
                if(level < 0){
                    return null;
                }

                List<object> allLevelsConfig = ItemConfig.GetValue<List<object>>("levels");

                return (IDictionary) allLevelsConfig[level];
            }
        }

        public IDictionary NextLevelConfig { 
            get {
                int level = Level;

                List<object> allLevelsConfig = ItemConfig.GetValue<List<object>>("levels");

                // When every level is reached, Level equals the count, so there is no next level,
                // NextTarget is null and NextPoint is 0.
                return level < allLevelsConfig.Count ? (IDictionary) allLevelsConfig[level] : null;
            }
        }

        public IDictionary ItemConfig { 
            get {
                if(_itemConfig == null){
                    if(!string.IsNullOrEmpty(Key)){
                        // The entry is stored only once it is non-null, and an empty Key leaves it
                        // null, so a later read tries again.
                        _itemConfig = ConfigUtil.Instance.Config.GetValue<IDictionary>("achievement").GetValue<IDictionary>(Key);
                    }
                }

                return _itemConfig;
            }
        }
    }
}
