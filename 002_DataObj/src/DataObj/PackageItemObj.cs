/*
 * Holds one backpack entry, an item id and its count, read from a server dictionary.
 */
using Common;
using System.Collections.Generic;
using System.Collections;

namespace DataObj
{
    /// <summary>
    /// 背包物品对象
    /// </summary>
    public class PackageItemObj : BaseObj
    {
        /// <summary>
        /// 物品ID
        /// </summary>
        public string itemId;

        /// <summary>
        /// 物品数量
        /// </summary>
        public int num;

        public override void InitData(IDictionary data)
        {
            // Null data leaves both fields as they were.
            if (data == null)
                return;
            itemId = data.GetValue<string>("itemId");
            num = data.GetValue<int>("num");
        }
    }
}
