/*
 * Models one head-to-head match between the local player and another player, with each side read
 * into a PkUser. Completion, winner and reward state are worked out on each access from the two
 * sides and from GlobalData.Player._id, which tells which side is the local player. CompareTo
 * orders matches by the other side's MaxScore, so a sorted list puts the strongest opponents
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using System.Collections;

namespace DataObj
{
    /// <summary>
    /// Pk信息
    /// </summary>
    public class PkInfo : BaseObj, IComparable
    {
        /// <summary>
        /// Pk Id
        /// </summary>
        public int Id;

        /// <summary>
        /// 发起人信息
        /// </summary>
        public PkUser Sender;

        /// <summary>
        /// 应答人信息
        /// </summary>
        public PkUser Receiver;

        /// <summary>
        /// 胜利获取的金币
        /// </summary>
        public int RewardCoin;

        /// <summary>
        /// 是否发放比赛奖励
        /// </summary>
        public string RewardDate;

        public override void InitData(System.Collections.IDictionary data)
        {
            if (data == null)
                return;
            Id = data.GetValue<int>("id");

            // Sender and Receiver keep their earlier values when their keys are missing, which is
            // null on a fresh object; IsComplete checks Receiver for null, while IsSender and
            // OtherUser expect Sender to be set.
            if (data.Contains("sender"))
            {
                Sender = new PkUser();
                Sender.InitData(data.GetValue<IDictionary>("sender"));
            }
            if (data.Contains("receiver"))
            {
                Receiver = new PkUser();
                Receiver.InitData(data.GetValue<IDictionary>("receiver"));
            }
            RewardCoin = data.GetValue<int>("rewardCoin");
            RewardDate = data.GetValue<string>("rewardDate");
        }

        /// <summary>
        /// 是否已完成
        /// </summary>
        public bool IsComplete
        {
            get
            {
                // A match is complete once the receiver has a race date; the sender's date is not
                // checked.
                return Receiver != null && Receiver.RaceDate != null;
            }
        }

        /// <summary>
        /// 是否为发起人
        /// </summary>
        public bool IsSender
        {
            get
            {
                return Sender.UserId == GlobalData.Player._id;
            }
        }

        /// <summary>
        /// 是否获得胜利
        /// </summary>
        public bool IsWinner
        {
            get
            {
                // An unfinished match is never a win for either side.
                if (IsComplete == false)
                    return false;
                // Ties go to the receiver, because the sender needs a strictly higher score and
                // the receiver only an equal one; e.g. 100 to 100 is a win for the receiver and a
                // loss for the sender.
                if (IsSender)
                {
                    return Sender.Score > Receiver.Score;
                }
                else
                {
                    return Receiver.Score >= Sender.Score;
                }
            }
        }

        public bool IsFetchReward
        {
            get
            {
                // Any non-null RewardDate counts as fetched.
                return RewardDate != null;
            }
        }

        private PkUser OtherUser
        {
            get
            {
                // Picks whichever side is not the local player; when the local player is on
                // neither side, this gives the Sender.
                return Sender.UserId == GlobalData.Player._id ? Receiver : Sender;
            }
        }

        #region IComparable 成员

        /// <summary>
        /// Sorts by the opponent's MaxScore, higher first; equal opponents compare as 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            // A null or non-PkInfo argument compares as 0; e.g. if this match's opponent has
            // MaxScore 300 and the other match's opponent has 500, the result is 1 and this match
            // sorts after the other.
            PkInfo other = obj as PkInfo;
            if (other != null && other.OtherUser.MaxScore > OtherUser.MaxScore)
                return 1;
            if (other != null && other.OtherUser.MaxScore < OtherUser.MaxScore)
                return -1;
            return 0;
        }

        #endregion
    }
}
