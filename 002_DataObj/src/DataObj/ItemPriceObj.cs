/*
 * Pairs an item id with its coin and diamond prices; InitData fills all three.
 */
using Common;
using System.Collections.Generic;
using System.Collections;

namespace DataObj
{
    public class ItemPriceObj : BaseObj
    {
        /// <summary>
        /// 物品ID
        /// </summary>
        public string itemId;

        /// <summary>
        /// 金币价格
        /// </summary>
        public int coin;

        /// <summary>
        /// 钻石价格
        /// </summary>
        public int cash;

        /// <summary>
        /// Overwrites all three fields from the dictionary without Contains checks.
        /// </summary>
        public override void InitData(IDictionary data)
        {
            itemId = data.GetValue<string>("itemId");
            coin = data.GetValue<int>("coin");
            cash = data.GetValue<int>("cash");
        }
    }
}
