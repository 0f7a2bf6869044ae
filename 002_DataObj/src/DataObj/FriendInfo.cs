/*
 * Holds two lists of players, confirmed friends and pending ones, each starting empty so callers
 * can add to them at once.
 */
using System.Collections.Generic;

namespace DataObj
{
    public class FriendInfo
    {
        /// <summary>
        /// 好友列表
        /// </summary>
        public IList<PlayerObj> FriendList = new List<PlayerObj>();

        /// <summary>
        /// 挂起好友列表
        /// </summary>
        public IList<PlayerObj> PendingFriendList = new List<PlayerObj>();
    }
}
