/*
 * Caches effect prefabs by key, loaded from Resources under "Effects/", and returns a new instance
 * on each call; Despose empties the cache but leaves created instances in place.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CarControl
{
    class ParticalControl
    {
        private static Dictionary<string, Transform> dic = new Dictionary<string, Transform>();

        public ParticalControl()
        {            
        }

        public static Transform GetParticalInstance(string key)
        {
            Transform tran = null;
            if (dic.ContainsKey(key))
            {
                tran = dic[key];
            }
            else
            {
                GameObject gameObj = Resources.Load("Effects/" + key) as GameObject;
                tran = gameObj.transform;
                dic[key] = tran;
            }
            // The cache holds the loaded asset itself, so callers always get a clone.
            tran = GameObject.Instantiate(tran) as Transform;
            return tran;
        }

        public static void Despose()
        {
            dic.Clear();
        }
    }
}
