/*
 * Wraps each game-server call in a named RemoteServiceRequest and sends it through the shared
 * RemoteServiceManager. On success, the reply is copied into GlobalData (player, friends,
 * activities, prices, messages) before the raw result is handed to the caller. RemoteClient is a
 * lazily created singleton living on a persistent GameObject. Its Init sets the manager's gateway
 * settings and adds an end-of-invoke hook: on a not-logged-in error it resends the failed batch
 * with a login from the last stored login parameters placed first; otherwise it refreshes the
 * player from any common data. Login, Register and AutoRegister each send their request in a batch
 * together with the friend-list query. Most callbacks go through ExecuteCallback, which skips
 * handlers owned by a destroyed or inactive MonoBehaviour and logs their exceptions instead of
 * letting them escape.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RemoteService;
using DataObj;

namespace Common
{
    public class RemoteClient : MonoBehaviour
    {
        /// <summary>
        /// Set once by the Instance getter; the component lives on a GameObject created there.
        /// </summary>
        private static RemoteClient _instance;
        /// <summary>
        /// True while a login request is outstanding. While set, the end-of-invoke hook does not
        /// start a second, automatic re-login. The login callbacks clear it when the reply arrives.
        /// </summary>
        private bool _isLogining;
        /// <summary>
        /// Parameters of the most recent Login call, stored by reference. The end-of-invoke hook
        /// reuses them to log in again after a not-logged-in error. While this is null or empty, no
        /// automatic re-login happens.
        /// </summary>
        private Dictionary<String, object> _loginParam;

        /// <summary>
        /// Lazily creates the singleton. The new GameObject is marked DontDestroyOnLoad, so it
        /// survives scene changes. Init runs exactly once, right after the component is added, so
        /// the gateway settings and the end-of-invoke hook exist before the first request goes out.
        /// </summary>
        public static RemoteClient Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("RemoteClient");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<RemoteClient>();
                    _instance.Init();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Configures the shared RemoteServiceManager with the gateway URL and key, then subscribes
        /// one handler to its InvokeEndEvent. That handler runs after every invoke and has two
        /// branches: transparent re-login for a not-logged-in error, or applying the response's
        /// common data to the player and the navigation UI.
        /// </summary>
        private void Init()
        {
            RemoteService.RemoteServiceManager.Instance.GatewayUrl = "https://api.example/game/service.php";
            RemoteService.RemoteServiceManager.Instance.SecureKey = "SECURE_KEY_PLACEHOLDER";
            RemoteService.RemoteServiceManager.Instance.InvokeEndEvent += (sender, cencalArgs) => {

                InvoteEndEventArgs end = cencalArgs;
                // Re-login is attempted only if no login is already in flight, stored login
                // parameters exist, and the server answered with the NO_LOGIN error code. Checking
                // _isLogining keeps a failing login from triggering itself again.
                if (!_isLogining                                
                    && _loginParam != null
                    && _loginParam.Count > 0
                    && end.ResponsePackage.ErrorCode == (int)ServiceErrorCode.NO_LOGIN)
                {
                    // Marks the end event as cancelled before resending, so the failed response is
                    // not treated as final. Seq is reset to 0 because a fresh session starts with
                    // the new login.
                    end.Cancel = true;
                    RemoteServiceManager.Instance.Seq = 0;
                    _isLogining = true;
                    // Unlike the public Login, this login's callback only refreshes the existing
                    // GlobalData.Player. It does not create a new one, does not touch the default
                    // page and calls no user handler.
                    var loginRequest = new RemoteServiceRequest(LoginServiceName, _loginParam, (RemoteServiceResponseResult result) => {

                        _isLogining = false;

                        if (result.IsSuccess
                            && result.Data is IDictionary
                            && GlobalData.Player != null)
                        {
                            GlobalData.Player.InitData((IDictionary)result.Data);
                        }

                    });

                    // The login request is inserted at index 0 of the failed batch's own request
                    // list, and that whole list is resent. The server therefore sees the login
                    // first, and the original requests, with their original callbacks, are
                    // replayed after it. For example, a failed batch [buyGoods] becomes [login,
                    // buyGoods].
                    var resendList = end.RequestPackage.RequestList;
                    resendList.Insert(0, loginRequest);
                    RemoteServiceManager.Instance.InvokeServiceBatch(resendList);

                    // Returning here skips the common-data processing for the failed response.
                    return;
                }


                // Common data travels alongside every response. A response without it ends the
                // hook here.
                IDictionary commonData = end.ResponsePackage.CommonData;
                if (commonData == null)
                {
                    return;
                }

                // A "player" entry in the common data refreshes the current player. The navigation
                // panel's money, tyre display and medal-upgrade panel are refreshed only when a
                // NavigationPanel instance exists, so this also works outside scenes that contain
                // it.
                if (commonData.Contains("player")
                    && commonData["player"] is IDictionary
                    && GlobalData.Player != null)
                {
                    GlobalData.Player.InitData((IDictionary)commonData["player"]);
                    if (NavigationPanel.Instance != null)
                    {
                        NavigationPanel.Instance.RefreshMoney();
                        NavigationPanel.Instance.RefreshTyreInfo();
                        MedalUpgradePanel.Display();
                    }
                }
            };
        }

        /// <summary>
        /// Read both by Login and by the re-login path in Init, so a change here affects both.
        /// </summary>
        public static string LoginServiceName = "User.login_";

        public static string CheckOrderServiceName = "Payment.chkOrder";
        public static string RegisterOrderServiceName = "Payment.regOrder";

        /// <summary>
        /// Receives an achievement object. Used by the two GetAchievement overloads.
        /// </summary>
        public delegate void AchievementCallback(AchievementObj achievement);

        /// <summary>
        /// Receives the players parsed from a search or recommendation reply. The list is empty
        /// when the call failed or returned no list.
        /// </summary>
        public delegate void SearchUserResult(IList<PlayerObj> playerList);

        /// <summary>
        /// Forwards straight to the shared RemoteServiceManager, so it reads and changes the same
        /// gateway that Init set.
        /// </summary>
        public string GateWayUrl
        {
            get
            {
                return RemoteService.RemoteServiceManager.Instance.GatewayUrl;
            }
            set
            {
                RemoteService.RemoteServiceManager.Instance.GatewayUrl = value;
            }
        }

        /// <summary>
        /// Cuts the gateway URL at "/service.php". For example, a gateway ending in
        /// "/game/service.php" yields a URL ending in "/game". The gateway must contain that
        /// suffix: otherwise IndexOf returns -1 and String.Remove throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string ServerUrl
        {
            get
            {
                return RemoteService.RemoteServiceManager.Instance.GatewayUrl.Remove(GateWayUrl.IndexOf("/service.php"));
            }
        }

        /// <summary>
        /// Appends a random "t" query value from NGUITools.RandomRange, so repeated fetches of the
        /// resource list do not use one identical URL.
        /// </summary>
        public string ResourceJsUrl
        {
            get
            {
                return ServerUrl + "/config/resources.js?t=" + NGUITools.RandomRange(0, 100000);
            }
        }

        private void OnApplicationPause(bool pause)
        {
        }

        private void OnApplicationQuit()
        {
        }

        private void Start()
        {
           
        }


        /// <summary>
        /// The shared way most requests deliver their result. A null handler is ignored. Unity's
        /// overloaded == reports a destroyed MonoBehaviour as null, so handlers belonging to
        /// destroyed or inactive objects are skipped rather than run against a dead UI. Handlers
        /// from non-MonoBehaviour targets, including static methods whose Target is null, always
        /// run.
        /// </summary>
        private void ExecuteCallback(ResultHandler handler, RemoteServiceResponseResult result)
        {
            if (handler == null)
            {
                return;
            }

            if (handler.Target is MonoBehaviour)
            {
                MonoBehaviour behaviour = (MonoBehaviour)handler.Target;
                if (behaviour == null || !behaviour.gameObject.activeInHierarchy)
                {
                    return;
                }
            }

            // Exceptions thrown by the handler are logged through Debug.LogException and not
            // rethrown. A faulty UI callback therefore never escapes into the request pipeline.
            try
            {
                handler(result);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            
        }

        /// <summary>
        /// On success the new name and one extra change count are applied locally before the
        /// handler runs. The handler can therefore read the updated player right away.
        /// </summary>
        public void ChangePlayerName(string newName, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() { 
                {"newName",newName},
            };

            var request = new RemoteServiceRequest("User.changeName", param, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess)
                {
                    GlobalData.Player.name = newName;
                    GlobalData.Player.ChangeNameNum++;
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Sends only the item id. No local state changes here; any player update comes through the
        /// response's common data in the Init hook.
        /// </summary>
        public void BuyAndUseItem(string itemId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() { 
                {"itemId",itemId},
            };

            var request = new RemoteServiceRequest("Store.buyAndUseItem", param, delegate(RemoteServiceResponseResult result)
            {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// The request carries no parameters. The handler gets the raw result.
        /// </summary>
        public void FetchDailyCashRwd(ResultHandler handler)
        {
            var request = new RemoteServiceRequest("Gift.giveDailyCashReward", null, delegate(RemoteServiceResponseResult result)
            {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// On success the global message list is cleared in place and refilled from the "msgData"
        /// list. It is then replaced by a new list sorted by msgId, highest first: ids 3, 7, 5
        /// become 7, 5, 3. A success without a dictionary or without "msgData" leaves the list
        /// empty.
        /// </summary>
        public void GetSystemMessage(int num, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() { 
                {"msgNum",num},
            };

            var request = new RemoteServiceRequest("Message.getSystemMsg", param, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess)
                {
                    var list = GlobalData.SystemMsgList;
                    list.Clear();
                    if (result.Data is IDictionary)
                    {
                        IList msgData = ((IDictionary)result.Data).GetValue<IList>("msgData");
                        if (msgData != null)
                        {
                            foreach (IDictionary item in msgData)
                            {
                                SystemMsgObj obj = new SystemMsgObj();
                                obj.InitData(item);
                                list.Add(obj);
                            }
                        }
                    }
                    GlobalData.SystemMsgList = list.OrderByDescending(obj => obj.msgId).ToList();
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Both rank-activity queries feed the same GlobalData.RankActivity object. Whichever reply
        /// arrives last defines its state.
        /// </summary>
        public void RankActivityTop(int num, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() { 
                {"num",num},
            };

            var request = new RemoteServiceRequest("RankActivity.getTop", param, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    GlobalData.RankActivity.InitData((IDictionary)result.Data);
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        public void RankActivityMyRanks(int num, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() { 
                {"num",num},
            };

            var request = new RemoteServiceRequest("RankActivity.getMyRanks", param, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    GlobalData.RankActivity.InitData((IDictionary)result.Data);
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Every race-activity call that returns a dictionary reloads GlobalData.RaceActivity
        /// wholesale from it.
        /// </summary>
        public void RaceActivityQueryInfo(ResultHandler handler)
        {
            RemoteServiceRequest request = new RemoteServiceRequest("RaceActivity.queryInfo", null, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    GlobalData.RaceActivity.InitData((IDictionary)result.Data);
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Places a bet of num on the given track. The activity state is then reloaded from the
        /// reply.
        /// </summary>
        public void RaceActivityBet(int track,int num,ResultHandler handler)
        {
            var param = new Dictionary<String, object>() { 
                {"track",track},
                {"num",num},
            };

            var request = new RemoteServiceRequest("RaceActivity.bet", param, delegate(RemoteServiceResponseResult result) {
                
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    GlobalData.RaceActivity.InitData((IDictionary)result.Data);
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        public void RaceActivityFetchRewardAndRemove(ResultHandler handler)
        {
            RemoteServiceRequest request = new RemoteServiceRequest("RaceActivity.fetchRewardAndRemove", null, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    GlobalData.RaceActivity.InitData((IDictionary)result.Data);
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// This reply is a boolean. Only a true value clears LastRunTime to 0 locally; false, or a
        /// non-boolean reply, leaves the cooldown as it was.
        /// </summary>
        public void RaceActivityCleanCdTime(ResultHandler handler)
        {
            RemoteServiceRequest request = new RemoteServiceRequest("RaceActivity.cleanCdTime", null, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess && result.Data is bool)
                {
                    bool success = (bool)result.Data;
                    if (success)
                    {
                        GlobalData.RaceActivity.MyRaceInfo.LastRunTime = 0;
                    }
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// The goods id is sent under the key "itemId". A dictionary reply is treated as the full
        /// player data.
        /// </summary>
        public void BuyGoods(string goodsId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() { 
                {"itemId",goodsId},
            };

            var request = new RemoteServiceRequest("Store.buyGoods", param, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    GlobalData.Player.InitData((IDictionary)result.Data);
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        public void FetchDailyTaskReward(ResultHandler handler)
        {
            var request = new RemoteServiceRequest("Task.fetchDailyTaskReward", null, delegate(RemoteServiceResponseResult result) {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Only the "todayResetNum" field of the reply is applied; the rest of the player is
        /// untouched.
        /// </summary>
        public void ResetDailyTask(ResultHandler handler)
        {
            var request = new RemoteServiceRequest("Task.resetDailyTask", null, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    GlobalData.Player.TodayResetNum = ((IDictionary)result.Data).GetValue<int>("todayResetNum");
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }



      

        

        /// <summary>
        /// On success the global gift list is cleared in place and refilled. Entries that are not
        /// dictionaries are skipped, so a mixed list yields only the valid gifts, and a non-list
        /// reply leaves the list empty.
        /// </summary>
        public void QueryGiftList(ResultHandler handler)
        {
            var request = new RemoteServiceRequest("Gift.queryGiftList", null, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess)
                {
                    List<GiftObj> list = GlobalData.GiftList;
                    list.Clear();
                    if (result.Data is IList)
                    {
                        foreach (object item in (IList)result.Data)
                        {
                            if (!(item is IDictionary))
                            {
                                continue;
                            }

                            GiftObj obj = new GiftObj();
                            obj.InitData((IDictionary)item);
                            list.Add(obj);
                        }
                    }
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// On success the friend, if present in the local list, is marked as no longer requestable,
        /// whatever the reply holds. The player's request quota drops by one only when the reply
        /// data is true.
        /// </summary>
        public void RequestCash(string friendId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"fid" , friendId}
            };
            var request = new RemoteServiceRequest("Gift.requestCash", param, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess)
                {
                    var player = GlobalData.FriendInfo.FriendList.FirstOrDefault(fp => fp._id == friendId);
                    if (player != null)
                    {
                        player.CanRequestCash = false;
                    }

                    if (result.Data != null && (bool)result.Data)
                    {
                        GlobalData.Player.QuotaRequestCash--;
                    }
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        public void GiveCash(int giftId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"giftId" , giftId}
            };
            var request = new RemoteServiceRequest("Gift.giveCash", param, delegate(RemoteServiceResponseResult result)
            {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        public void ConfirmGiveGift(int giftId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"giftId" , giftId}
            };
            var request = new RemoteServiceRequest("Gift.confirmGiveGift", param, delegate(RemoteServiceResponseResult result)
            {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// All gift ids travel together in one "giftIds" parameter, as a single request.
        /// </summary>
        public void ConfirmGiveGiftBatched(IList<int> giftIds, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"giftIds" , giftIds}
            };
            var request = new RemoteServiceRequest("Gift.confirmGiveGiftBatched", param, delegate(RemoteServiceResponseResult result)
            {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// This mirrors RequestCash: the friend's give-energy flag is cleared on any success, and
        /// the give-energy quota drops by one only when the reply data is true.
        /// </summary>
        public void GiveEnergy(string friendId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"fid" , friendId}
            };
            var request = new RemoteServiceRequest("Gift.giveEnergy", param, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess)
                {
                    var player = GlobalData.FriendInfo.FriendList.FirstOrDefault(fp => fp._id == friendId);
                    if (player != null)
                    {
                        player.CanGiveEnergy = false;  
                    }

                    if (result.Data != null && (bool)result.Data)
                    {
                        GlobalData.Player.QuotaGiveEnergy--;
                    }
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        public void FetchPaymentGiftReward(string giftId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"giftId" , giftId}
            };
            var request = new RemoteServiceRequest("Gift.givePaymentReward", param, delegate(RemoteServiceResponseResult result)
            {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// The count is clamped to at least 1, so 0 or -3 is sent as 1. The same clamped count is
        /// subtracted from the local package entry on success, and only if the item is already in
        /// the package: 5 owned minus num 2 leaves 3.
        /// </summary>
        public void UseItemFromPackage(string itemId, int num, ResultHandler handler)
        {
            num = Math.Max(num, 1);
            var param = new Dictionary<String, object>() {
                {"itemId" , itemId},
                {"num" , num}
            };
            var request = new RemoteServiceRequest("User.useItem", param, delegate (RemoteServiceResponseResult result) {
                if (result.IsSuccess)
                {
                    PlayerObj player = GlobalData.Player;
                    if (player.package.ContainsKey(itemId))
                    {
                        player.package[itemId].num -= num;
                    }
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        public void FetchPkReward(int pkId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"pkId" , pkId}
            };
            var request = new RemoteServiceRequest("Friend.fetchPkReward", param, delegate(RemoteServiceResponseResult result)
            {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Only the result is forwarded to the handler; no local PK state changes.
        /// </summary>
        public void ReadPkRecord(int pkId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"pkId" , pkId}
            };

            var request = new RemoteServiceRequest("Friend.readPkRecord", param, delegate(RemoteServiceResponseResult result)
            {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// On success the global PK list is cleared in place and rebuilt from the reply. A non-list
        /// reply leaves the list empty and unsorted.
        /// </summary>
        public void QueryPkList(ResultHandler handler)
        {
            var request = new RemoteServiceRequest("Friend.queryPkList", null, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess)
                {
                    List<PkInfo> list = GlobalData.PkInfoList;
                    list.Clear();

                    if (result.Data is IList)
                    {
                        foreach (IDictionary item in (IList)result.Data)
                        {
                            PkInfo obj = new PkInfo();
                            obj.InitData(item);
                            list.Add(obj);
                        }
                        // PkInfo's own ordering puts the highest opponent MaxScore first; Reverse
                        // turns it to lowest first.
                        list.Sort();
                        list.Reverse();
                    }
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// The handler always receives a list; on failure or a non-list reply it is empty. The
        /// lifecycle check here matches ExecuteCallback, but exceptions from this handler are not
        /// caught.
        /// </summary>
        public void QueryRecommendPlayer(int num, SearchUserResult handler)
        {
            var param = new Dictionary<String, object>() { 
                {"num",num},
            };

            var request = new RemoteServiceRequest("Friend.queryRecommendUser", param, delegate(RemoteServiceResponseResult result) {

                IList<PlayerObj> players = new List<PlayerObj>();
                if (result.IsSuccess && result.Data is IList)
                {
                    foreach (IDictionary obj in (IList)result.Data)
                    {
                        PlayerObj player = new PlayerObj();
                        player.InitData(obj);
                        players.Add(player);
                    }
                }

                if (handler != null)
                {
                    if (handler.Target is MonoBehaviour)
                    {
                        MonoBehaviour behaviour = (MonoBehaviour)handler.Target;
                        if (behaviour == null || !behaviour.gameObject.activeInHierarchy)
                        {
                            return;
                        }
                    }

                    handler(players);
                }
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// The request is built by populateQueryFriendInfoRequest, so it behaves the same as the
        /// friend query that Login and Register send in their batches.
        /// </summary>
        public void QueryFriendInfo(ResultHandler handler)
        {
            RemoteServiceRequest request = populateQueryFriendInfoRequest(handler);

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Builds, but does not send, the friend query. Its callback clears both friend lists
        /// first, even on failure, so a failed query leaves them empty. On success the current
        /// GlobalData.Player is appended after the friends, so the player appears in the friend
        /// list. The pending list is reordered by maxScore, highest first. The handler may be null.
        /// </summary>
        private RemoteServiceRequest populateQueryFriendInfoRequest(ResultHandler handler)
        {
            RemoteServiceRequest request = new RemoteServiceRequest("Friend.queryFriends", null, delegate(RemoteServiceResponseResult result) {
                FriendInfo info = GlobalData.FriendInfo;
                info.PendingFriendList.Clear();
                info.FriendList.Clear();
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    IDictionary data = result.Data as IDictionary;
                    IList friends = data.GetValue<IList>("friend");
                    if (friends != null)
                    {
                        foreach (IDictionary obj in friends)
                        {
                            PlayerObj player = new PlayerObj();
                            player.InitData(obj);
                            info.FriendList.Add(player);
                        }
                    }
                    // Appends whatever GlobalData.Player holds when this callback runs. In the
                    // Login and Register batches, that is the new player only if the first
                    // request's callback has already replaced it.
                    info.FriendList.Add(GlobalData.Player);

                    IList pendingFriends = data.GetValue<IList>("pendingFriend");
                    if (pendingFriends != null)
                    {
                        foreach (IDictionary obj in pendingFriends)
                        {
                            PlayerObj player = new PlayerObj();
                            player.InitData(obj);
                            info.PendingFriendList.Add(player);
                        }
                    }

                    info.PendingFriendList =
                        info.PendingFriendList.OrderByDescending(p => p.maxScore).ToList();
                }

                ExecuteCallback(handler, result);
            });
            return request;
        }

        /// <summary>
        /// A null id returns at once without sending anything and without calling the handler.
        /// </summary>
        public void AddFriend(string friendId, ResultHandler handler)
        {
            if (friendId == null)
            {
                return;
            }

            var param = new Dictionary<String, object>() {
                {"fid" , friendId}
            };
            var request = new RemoteServiceRequest("Friend.addFriend", param, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    FriendInfo info = GlobalData.FriendInfo;

                    // A friend moves only if it is still in the pending list. The new friend entry
                    // is built from the reply data, not copied from the pending entry.
                    PlayerObj pFriend = info.PendingFriendList.FirstOrDefault(fp => friendId == fp._id);
                    if (pFriend != null)
                    {
                        info.PendingFriendList.Remove(pFriend);

                        var friend = new PlayerObj();
                        friend.InitData((IDictionary)result.Data);
                        info.FriendList.Add(friend);
                    }
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Like AddFriend, a null id returns without a request or a handler call. Local removal
        /// needs a reply that is exactly true.
        /// </summary>
        public void DeleteFriend(string friendId, ResultHandler handler)
        {
            if (friendId == null)
            {
                return;
            }

            var param = new Dictionary<String, object>() {
                {"fid" , friendId}
            };
            var request = new RemoteServiceRequest("Friend.delFriend", param, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess && result.Data is bool && (bool)result.Data)
                {
                    // The accepted list is searched first. The pending list is searched only if
                    // the id is not among accepted friends, so at most one entry is removed.
                    PlayerObj player = GlobalData.FriendInfo.FriendList.FirstOrDefault(p => friendId == p._id);
                    if (player != null)
                    {
                        GlobalData.FriendInfo.FriendList.Remove(player);
                    }
                    else
                    {
                        player = GlobalData.FriendInfo.PendingFriendList.FirstOrDefault(p => friendId == p._id);
                        if (player != null)
                        {
                            GlobalData.FriendInfo.PendingFriendList.Remove(player);
                        }
                    }
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }


        /// <summary>
        /// Sends the name with page and pageSize. Parsing and handler delivery match
        /// QueryRecommendPlayer: the list is empty on failure, and the handler is skipped for
        /// destroyed or inactive targets.
        /// </summary>
        public void SearchUserByName(string name, int page, int pageSize, SearchUserResult handler)
        {
            var param = new Dictionary<String, object>() {
                {"name" , name},
                {"page" , page},
                {"pageSize" , pageSize},
            };
            var request = new RemoteServiceRequest("Friend.searchUserByName", param, delegate(RemoteServiceResponseResult result) {
                
                IList<PlayerObj> players = new List<PlayerObj>();
                if (result.IsSuccess && result.Data is IList)
                {
                    foreach (IDictionary obj in (IList)result.Data)
                    {
                        PlayerObj player = new PlayerObj();
                        player.InitData(obj);
                        players.Add(player);
                    }
                }

                if (handler != null)
                {
                    if (handler.Target is MonoBehaviour)
                    {
                        MonoBehaviour behaviour = (MonoBehaviour)handler.Target;
                        if (behaviour == null || !behaviour.gameObject.activeInHierarchy)
                        {
                            return;
                        }
                    }

                    handler(players);
                }
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Sends the flag as "status". No local player field is updated here.
        /// </summary>
        public void SetIsOpenEnergy(bool isOpenEnergy, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"status" , isOpenEnergy}
            };
            var request = new RemoteServiceRequest("User.setOpenEnergy", param, delegate(RemoteServiceResponseResult result) {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        public void SetIsOpenPk(bool isOpenPk, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"status" , isOpenPk}
            };
            var request = new RemoteServiceRequest("User.setOpenPk", param, delegate(RemoteServiceResponseResult result) {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Queries the current player's achievements and reloads the global achievement object from
        /// a dictionary reply. The handler always receives GlobalData.Achievement, even on failure,
        /// in which case it holds the previous state.
        /// </summary>
        public void GetAchievement(AchievementCallback handler)
        {
            var param = new Dictionary<String, object>() {
                {"uid" , GlobalData.Player._id}
            };

            var request = new RemoteServiceRequest("Achievement.getAchievement", param, delegate(RemoteServiceResponseResult result)
            {
                if(result.IsSuccess && result.Data is IDictionary)
                {
                    GlobalData.Achievement.InitData((IDictionary)result.Data);
                }

                if(handler != null)
                {
                    handler(GlobalData.Achievement);
                }
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// For any user: the handler gets null on failure, a fresh object on success, and that
        /// object stays uninitialised when the reply is not a dictionary. GlobalData.Achievement is
        /// never touched here.
        /// </summary>
        public void GetAchievement(string userId, AchievementCallback handler)
        {
            var param = new Dictionary<String, object>() {
                {"uid" , userId},
            };

            var request = new RemoteServiceRequest("Achievement.getAchievement", param, delegate(RemoteServiceResponseResult result)
            {
                AchievementObj achieveObj = null;
                
                if (result.IsSuccess)
                {
                    achieveObj = new AchievementObj();
                    if (result.Data is IDictionary)
                    {
                        achieveObj.InitData((IDictionary)result.Data);
                    }
                }

                if (handler != null)
                {
                    handler(achieveObj);
                }
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }

        public void AchieveLevelUpgrade(ResultHandler handler)
        { 
            var request = new RemoteServiceRequest("Achievement.achieveLevelUpgrade", null, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    GlobalData.Player.InitData((IDictionary)result.Data);
                }

                ExecuteCallback(handler, result);
            });
            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Selects which car stat UpgradeCarOption upgrades. Each value maps to a short option code
        /// in that method.
        /// </summary>
        public enum CarOption
        {
            Accelerate, MaxSpeed, Oil
        }

        public void StartRace(string carId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"carId" , carId}
            };

            var request = new RemoteServiceRequest("Car.StartRace", param, delegate(RemoteServiceResponseResult result)
            {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Every FinishRace variant adds its fields to the caller's dictionary, so the dictionary
        /// is changed in place. Dictionary.Add throws ArgumentException when a key already exists,
        /// so param must not already contain coin, score, distance, or the variant's extra key.
        /// </summary>
        public void FinishRaceNormal(string carId, int coin, int score, int distance, Dictionary<string, object> param, ResultHandler handler)
        {
            param.Add("coin", coin);
            param.Add("score", score);
            param.Add("distance", distance);
            FinishRace(carId, param, handler);
        }

        public void FinishRaceAndSendPkMessage(string carId, int coin, int score, int distance, string pkUserId, Dictionary<string, object> param, ResultHandler handler)
        {
            param.Add("coin", coin);
            param.Add("score", score);
            param.Add("distance", distance);
            param.Add("pkUserId", pkUserId);
            FinishRace(carId, param, handler);
        }

        /// <summary>
        /// This variant adds a pkId, where FinishRaceAndSendPkMessage adds the pkUserId of the
        /// opponent being challenged.
        /// </summary>
        public void FinishRaceAndFinishPkMessage(string carId, int coin, int score, int distance, int pkId, Dictionary<string, object> param, ResultHandler handler)
        {
            param.Add("coin", coin);
            param.Add("score", score);
            param.Add("distance", distance);
            param.Add("pkId", pkId);
            FinishRace(carId, param, handler);
        }

        public void FinishRaceForRaceActivity(string carId, int coin, int score, int distance, Dictionary<string, object> param, ResultHandler handler)
        {
            param.Add("coin", coin);
            param.Add("score", score);
            param.Add("distance", distance);
            param.Add("activityId", "race");
            FinishRace(carId, param, handler);
        }

        /// <summary>
        /// activityId and challengeSn are set through the indexer, so existing entries for those
        /// two keys are overwritten instead of throwing. coin, score and distance still use Add.
        /// </summary>
        public void FinishRaceForRankActivity(string carId, int coin, int score, int distance, int challengeSn, Dictionary<string, object> param, ResultHandler handler)
        {
            param.Add("coin", coin);
            param.Add("score", score);
            param.Add("distance", distance);
            param["activityId"] = "rank";
            param["challengeSn"] = challengeSn;
            FinishRace(carId, param, handler);
        }

        /// <summary>
        /// Expects param to already hold "score" and "distance" as boxed ints, which every public
        /// variant guarantees. A different boxed type would make the casts throw
        /// InvalidCastException. carId is added last, so it too must not be present already.
        /// </summary>
        private void FinishRace(string carId,Dictionary<string, object> param, ResultHandler handler)
        {
            int score = (int)param["score"];
            int distance = (int)param["distance"];

            param.Add("carId", carId);

            RemoteServiceRequest request = new RemoteServiceRequest("Car.finishRace2", param, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    GlobalData.Player.InitData((IDictionary)result.Data);
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// A dictionary reply replaces the car entry entirely. The indexer also adds the car if it
        /// was not present.
        /// </summary>
        public void UpgradeCar(string carId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"carId" , carId}
            };

            var request = new RemoteServiceRequest("Car.upgradeCar", param, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    CarObj car = new CarObj();
                    car.InitData((IDictionary)(result.Data));
                    GlobalData.Player.cars[carId] = car;
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Each CarOption value maps to one option code. A value outside the enum adds no "option"
        /// key, and the request is sent without it.
        /// </summary>
        public void UpgradeCarOption(string carId, CarOption option, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"carId" , carId}
            };
            switch (option)
            {
                case CarOption.Accelerate:
                    param.Add("option", "ACC");
                    break;
                case CarOption.MaxSpeed:
                    param.Add("option", "MXSPD");
                    break;
                case CarOption.Oil:
                    param.Add("option", "OIL");
                    break;

            }

            var request = new RemoteServiceRequest("Car.upgradeOption", param, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    CarObj car = new CarObj();
                    car.InitData((IDictionary)(result.Data));
                    GlobalData.Player.cars[carId] = car;
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        public void ExchangeItem(string itemId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"itemId" , itemId},
            };

            var request = new RemoteServiceRequest("Store.changeBySnsPoint", param, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    GlobalData.Player.InitData((IDictionary)result.Data);
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Every entry of a dictionary reply becomes one price object keyed by its type name. Each
        /// value is cast to IDictionary, so a non-dictionary value throws inside the callback.
        /// </summary>
        public void QueryItemPrice(string types, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"type" , types}
            };

            var request = new RemoteServiceRequest("Store.queryItemPrice", param, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    foreach (DictionaryEntry pair in (IDictionary)result.Data)
                    {
                        var itemPrice = new ItemPriceObj();
                        itemPrice.InitData((IDictionary)pair.Value);
                        // A type already in the map gets the new price.
                        GlobalData.ItemPriceMap[(string)pair.Key] = itemPrice;
                    }
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// The current driver changes locally only when the reply is exactly true.
        /// </summary>
        public void ChangeDriver(string driverId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"driverId" , driverId}
            };

            var request = new RemoteServiceRequest("User.changeCurrDriver", param, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess && result.Data is bool)
                {
                    bool success = (bool)result.Data;
                    if (success)
                    {
                        PlayerObj player = GlobalData.Player;
                        player.currDriverId = driverId;
                    }
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// An already owned car is left untouched, even though the reply carries fresh car data.
        /// Only a missing car is added.
        /// </summary>
        public void BuyCar(string carId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"carId" , carId}
            };

            var request = new RemoteServiceRequest("Store.buyCar", param, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    PlayerObj p = GlobalData.Player;
                    if (!p.cars.ContainsKey(carId))
                    {
                        CarObj carObj = new CarObj();
                        carObj.InitData((IDictionary)result.Data);
                        p.cars.Add(carId, carObj);
                    }
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// Drivers are bought through the same Store.buyItem service as items, with the driver id
        /// as "itemId" and no count. The id is added to driverIds once, so repeating the purchase
        /// never duplicates it.
        /// </summary>
        public void BuyDriver(string driverId, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"itemId" , driverId}
            };

            var request = new RemoteServiceRequest("Store.buyItem", param, delegate(RemoteServiceResponseResult result)
            {
                if (result.IsSuccess && result.Data is bool)
                {
                    bool success = (bool)result.Data;
                    if (success)
                    {
                        PlayerObj p = GlobalData.Player;
                        if (!p.driverIds.Contains(driverId))
                        {
                            p.driverIds.Add(driverId);
                        }
                    }
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// On a true reply the package entry is created if missing, then its count grows by num:
        /// owning 2 and buying 3 gives 5.
        /// </summary>
        public void BuyItem(string itemId, int num, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"itemId" , itemId},
                {"num" , num}
            };

            var request = new RemoteServiceRequest("Store.buyItem", param, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess && result.Data is bool)
                {
                    bool success = (bool)result.Data;
                    if (success)
                    {
                        PlayerObj p = GlobalData.Player;
                        if (!p.package.ContainsKey(itemId))
                        {
                            PackageItemObj item = new PackageItemObj()
                            {
                                itemId = itemId
                            };
                            p.package.Add(itemId, item);
                        }
                        p.package[itemId].num += num;
                    }
                }
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// When playerId is omitted, it is still sent, with a null value.
        /// </summary>
        public void RegOrder(string itemId, ResultHandler handler, string playerId = null)
        {
            var param = new Dictionary<String, object>() {
                {"itemId", itemId}, {"playerId", playerId}
            };

            var request = new RemoteServiceRequest(RegisterOrderServiceName, param, delegate(RemoteServiceResponseResult result) {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        public void CheckOrder(string orderNum, ResultHandler handler)
        {
            var param = new Dictionary<String, object>() {
                {"orderNum", orderNum}
            };

            var request = new RemoteServiceRequest(CheckOrderServiceName, param, delegate(RemoteServiceResponseResult result) {
                ExecuteCallback(handler, result);
            });

            RemoteServiceManager.Instance.InvokeService(request);
        }

        /// <summary>
        /// The register request and the friend query go in one batch, with register first.
        /// onRegister is called directly, not through ExecuteCallback, so it runs even for inactive
        /// targets, and its exceptions are not caught here. The friend query has no handler.
        /// </summary>
        public void Register(Dictionary<String, object> param, ResultHandler onRegister)
        {
            RemoteServiceRequest registerReq = new RemoteServiceRequest("User.register_", param, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    GlobalData.Player = new PlayerObj();
                    GlobalData.Player.InitData((IDictionary)result.Data);
                }
                if (onRegister != null)
                {
                    onRegister(result);
                }
            });

            RemoteServiceRequest queryReq = populateQueryFriendInfoRequest(null);

            RemoteServiceManager.Instance.InvokeServiceBatch(new List<RemoteServiceRequest>() { registerReq, queryReq });
        }

        /// <summary>
        /// Like Register, but with no parameters, and the main page is set as the default on
        /// success. Its handler goes through ExecuteCallback. The login parameters are not stored,
        /// so this session gets no automatic re-login.
        /// </summary>
        public void AutoRegister(ResultHandler handler)
        {
            RemoteServiceRequest autoRegisterReq = new RemoteServiceRequest("User.autoRegister_", null, delegate(RemoteServiceResponseResult result) {
                if (result.IsSuccess && result.Data is IDictionary)
                {
                    NavigationPanel.DefaultPage = NavigationPanel.Pages.MainPage;
                    GlobalData.Player = new PlayerObj();

                    GlobalData.Player.InitData((IDictionary)result.Data);
                }

                ExecuteCallback(handler, result);
            });

            RemoteServiceRequest queryReq = populateQueryFriendInfoRequest(null);

            RemoteServiceManager.Instance.InvokeServiceBatch(new List<RemoteServiceRequest>() { autoRegisterReq, queryReq });
        }

        /// <summary>
        /// Sets _isLogining before sending, so the end-of-invoke hook does not start its own
        /// re-login while this one is pending.
        /// </summary>
        public void Login(string loginName, string password, ResultHandler handler)
        {
            Dictionary<String, object> param = new Dictionary<string, object>() { 
                {"loginName", loginName},
                {"password", password}
            };

            _isLogining = true;
            Login(param, handler);
        }

        /// <summary>
        /// Calls the three-argument overload with no friend-query handler.
        /// </summary>
        public void Login(Dictionary<String, object> param, ResultHandler loginFinishHandler)
        {
            Login(param, loginFinishHandler, null);
        }

        /// <summary>
        /// Stores param for later automatic re-login, then sends login and friend query as one
        /// batch. On success the login callback creates a new GlobalData.Player and sets the main
        /// page as default. _isLogining is cleared on any reply.
        /// </summary>
        public void Login(Dictionary<String, object> param, ResultHandler loginFinishHandler, ResultHandler fetchFreindFinishHandler)
        {
			_loginParam = param;

            RemoteServiceRequest loginRequest = new RemoteServiceRequest(LoginServiceName, param, delegate (RemoteServiceResponseResult result)
            {
                _isLogining = false;

                if (result.IsSuccess && result.Data is IDictionary)
                {
                    NavigationPanel.DefaultPage = NavigationPanel.Pages.MainPage;
                    GlobalData.Player = new PlayerObj();

                    GlobalData.Player.InitData((IDictionary)result.Data);
                }

                ExecuteCallback(loginFinishHandler, result);
            });


            RemoteServiceRequest queryReq = populateQueryFriendInfoRequest(fetchFreindFinishHandler);

            RemoteServiceManager.Instance.InvokeServiceBatch(new List<RemoteServiceRequest>() {loginRequest, queryReq});
        }  
    }
}
