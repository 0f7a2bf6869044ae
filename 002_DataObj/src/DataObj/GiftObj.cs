/*
 * Represents a gift or request exchanged with another player. InitData fills it from a server
 * dictionary and builds the nested player as a PlayerObj.
 */
using Common;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

namespace DataObj
{
    /// <summary>
    /// 礼物对象
    /// </summary>
    public class GiftObj : BaseObj
    {
        /// <summary>
        /// 赠送的用户
        /// </summary>
        public PlayerObj friendPlayer;
        /// <summary>
        /// 礼物ID
        /// </summary>
        public int id;
        /// <summary>
        /// 赠送的物品ID
        /// </summary>
        public string itemId;

        /// <summary>
        /// 赠送的物品数量
        /// </summary>
        public int itemNum;

        /// <summary>
        /// 礼物类型（赠送，请求）
        /// </summary>
        public GiftType type;

        /// <summary>
        /// 赠送日期
        /// </summary>
        public DateTime? sendDt;

        public override void InitData(IDictionary data)
        {
            if (data == null)
                return;
            // friendPlayer is set only when a "player" entry exists; otherwise it keeps its
            // earlier value, which is null on a fresh object.
            if (data.Contains("player"))
            {
                friendPlayer = new PlayerObj();
                friendPlayer.InitData(data.GetValue<IDictionary>("player"));
            }
            id = data.GetValue<int>("id");
            itemId = data.GetValue<string>("itemId");
            itemNum = data.GetValue<int>("itemNum");
            // The numeric "type" value is cast straight to GiftType without a range check.
            type = (GiftType)data.GetValue<int>("type");
            DateTime dt;
            // sendDt stays unset unless the string parses exactly as year-month-day
            // hour:minute:second, with surrounding white space allowed.
            if (data.Contains("sendDt") && DateTime.TryParseExact(data.GetValue<string>("sendDt"), "yyyy-MM-dd HH:mm:ss", null, System.Globalization.DateTimeStyles.AllowWhiteSpaces, out dt))
            {
                sendDt = dt;
            }
        }
    }
}
