/*
 * Builds and posts form-encoded requests to the game server, one static method per endpoint. Each
 * method appends an endpoint name to GameConfig.GetServerURL() and passes the WWWForm with its
 * matching HttpHandler callback to WebRequestMgr.Instance.Post. Results arrive later through that
 * callback, so nothing is returned here. SendTryLogin sends no sessionId, but every other request
 * method reads the static sessionId field, so that field must be set before they run; nothing in
 * this class assigns it. Most senders first show a networking indicator through
 * UIUtil.ShowNetWorking with a text key, though several background calls skip it.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class HttpSender
{
    /// <summary>
    /// Picks the platform uid from the current login channel. Channel 1 uses the device id.
    /// Channels 2, 5 and 6 use the third-party user id, and when bBindOldGuestAccount is set they
    /// also send the device id as guestCode. For example, channel 5 with the bind flag posts
    /// platformUid set to userId3rdParty and guestCode set to deviceId.
    /// </summary>
    public static void SendTryLogin()
    {
        string url = GameConfig.GetServerURL() + "tryLogin";
        WWWForm form = new WWWForm();

        // Stays empty for any channel other than 1, 2, 5 and 6, and is still posted that way.
        string platformUidStr = "";
        // Read on every call but added to the form only when bHaveGuestCode is true.
        string guestCode = UIUtil.deviceId.ToString();
        bool bHaveGuestCode = false;

        if (ThirdPartyLoginMgr.GetInstance().currentChannel == 1)
        {
            platformUidStr = UIUtil.deviceId.ToString();
        }
        else if (ThirdPartyLoginMgr.GetInstance().currentChannel == 2)
        {
            platformUidStr = ThirdPartyLoginMgr.GetInstance().userId3rdParty;
            if (ThirdPartyLoginMgr.GetInstance().bBindOldGuestAccount)
            {
                bHaveGuestCode = true;
            }
        }
        else if (ThirdPartyLoginMgr.GetInstance().currentChannel == 6)
        {
            platformUidStr = ThirdPartyLoginMgr.GetInstance().userId3rdParty;
            if (ThirdPartyLoginMgr.GetInstance().bBindOldGuestAccount)
            {
                bHaveGuestCode = true;
            }
        }
        else if (ThirdPartyLoginMgr.GetInstance().currentChannel == 5)
        {
            platformUidStr = ThirdPartyLoginMgr.GetInstance().userId3rdParty;
            if (ThirdPartyLoginMgr.GetInstance().bBindOldGuestAccount)
            {
                bHaveGuestCode = true;
            }
        }

        // The channel number is sent unchanged even when no branch above matched it.
        form.AddField("channel", ThirdPartyLoginMgr.GetInstance().currentChannel);
        form.AddField("platformUid", platformUidStr);
        form.AddField("os", ThirdPartyLoginMgr.GetInstance().currentOS);
        if (bHaveGuestCode)
        {
            form.AddField("guestCode", guestCode);
        }
        UIUtil.ShowNetWorking("sys_networking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseTryLogin);
    }

    /// <summary>
    /// The session token sent by every request below; it stays null until something outside this
    /// class assigns it.
    /// </summary>
    public static string sessionId;

    public static void SendGetAllChars()
    {
        string url = GameConfig.GetServerURL() + "getAllChars"; ;
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        // The character endpoints always target server 1, because serverId is hard-coded rather
        // than taken from a parameter.
        form.AddField("serverId", 1);

        UIUtil.ShowNetWorking("sys_networking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseGetAllChars);
    }
    /// <summary>
    /// slotId goes out unchecked as charIndex, so any range checks are left to the caller or the
    /// server.
    /// </summary>
    public static void SendGetCharBin(int slotId)
    {
        string url = GameConfig.GetServerURL() + "getCharBin"; ;
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("serverId", 1);
        form.AddField("charIndex", slotId);

        UIUtil.ShowNetWorking("sys_downloadingCloudSave");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseGetCharBin);
        Logger.LogYellow("SendGetCharBin " + slotId);
    }
    /// <summary>
    /// chunk is posted as one text field, so the caller must supply character data already
    /// serialized to a string.
    /// </summary>
    public static void SendUpdateCharBin(int slotId, string chunk)
    {
        string url = GameConfig.GetServerURL() + "updateChar"; ;
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("serverId", 1);
        form.AddField("charIndex", slotId);
        form.AddField("chunk", chunk);

        UIUtil.ShowNetWorking("sys_uploadingCloudSave");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseUpdateCharBin);
        Logger.LogYellow("SendUpdateCharBin " + slotId);
    }
    /// <summary>
    /// bForce is an int rather than a bool so it can go straight into the form as "force"; it
    /// defaults to 0.
    /// </summary>
    public static void SendCreateChar(int slotId, string charName, int bForce = 0)
    {
        string url = GameConfig.GetServerURL() + "createChar"; ;
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("serverId", 1);
        form.AddField("charName", charName);
        form.AddField("charIndex", slotId);
        form.AddField("force", bForce);

        UIUtil.ShowNetWorking("sys_networking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseCreateChar);

        Logger.LogYellow("SendCreateChar " + slotId);
    }
    public static void SendDeleteChar(int slotId)
    {
        string url = GameConfig.GetServerURL() + "deleteChar"; ;
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("serverId", 1);
        form.AddField("charIndex", slotId);

        UIUtil.ShowNetWorking("sys_networking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseDeleteChar);
    }
    /// <summary>
    /// No networking indicator is shown here, unlike the other character calls, so the UI is not
    /// blocked while selection is pending.
    /// </summary>
    public static void SendSelectChar(int slotId)
    {
        string url = GameConfig.GetServerURL() + "selectChar"; ;
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("serverId", 1);
        form.AddField("charIndex", slotId);

        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseSelectChar);
        Logger.LogYellow("SendSelectChar " + slotId);
    }

    public static void SendGetVersion()
    {
        string url = GameConfig.GetServerURL() + "getVersion"; ;
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);

        // Unlike the login channel, this value depends only on the runtime platform: 1 on iPhone,
        // 0 on Android, and 99 anywhere else. An editor run, for example, sends 99.
        int channel = 99;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            channel = 1;
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            channel = 0;
        }
        form.AddField("channel", channel);

        UIUtil.ShowNetWorking("sys_getVersion");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseGetVersion);
    }

    /// <summary>
    /// Not set when a request is sent; only UpdateTimeOfLastConnection writes it, using the app
    /// clock.
    /// </summary>
    public static System.DateTime timeLastConnection;
    /// <summary>
    /// Sent without an indicator, so it can run in the background.
    /// </summary>
    public static void SendGetUnixTime()
    {
        string url = GameConfig.GetServerURL() + "getUnixTime"; ;
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);

        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseGetUnixTime);
    }
    /// <summary>
    /// MiniJSON turns the list into a JSON array string, so [3, 7] is posted as "[3,7]" in the data
    /// field; no indicator is shown.
    /// </summary>
    public static void SendPlayerLog(List<int> logData)
    {
        string url = GameConfig.GetServerURL() + "uploadPlayerLog"; 
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);

        string tempStr = Json.Serialize(logData);
        form.AddField("data", tempStr);

        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseUpdataPlayerLog);
    }
    public static void SendNewRankData(DailyInstanceRecord recordInfo)
    {
        string url = GameConfig.GetServerURL() + "newRankData";
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        // Income is cast to int for its own field, while the whole record travels in chunk,
        // serialized by SaveLoadMgr.
        form.AddField("income", (int)recordInfo.income);

        string str = SaveLoadMgr.GetSerializedRecordData(recordInfo);
        form.AddField("chunk", str);

        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseNewRankData);
    }
    public static void SendGetRank()
    {
        string url = GameConfig.GetServerURL() + "getRank";
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);

        UIUtil.ShowNetWorking("sys_loadingRanking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseGetRank);
    }
    /// <summary>
    /// Opens a purchase order for productId. Closing it later needs the orderId and transId that
    /// OrderClose sends.
    /// </summary>
    public static void OrderOpen(string productId)
    {
        string url = GameConfig.GetServerURL() + "orderOpen";
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("productId", productId);

        UIUtil.ShowNetWorking("sys_networking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseOrderOpen);
    }
    public static void OrderClose(string orderId, string transId)
    {
        string url = GameConfig.GetServerURL() + "orderClose";
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("orderId", orderId);
        form.AddField("transId", transId);

        UIUtil.ShowNetWorking("sys_networking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseOrderClose);
    }
    /// <summary>
    /// Sends only an amount. This and the following currency calls all use the same indicator key
    /// and differ only in endpoint and field names.
    /// </summary>
    public static void UseDiamond(int count)
    {
        string url = GameConfig.GetServerURL() + "useDiamond";
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("count", count);

        UIUtil.ShowNetWorking("sys_networking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseUseDiamond);
    }
    /// <summary>
    /// wayId is posted next to count, so the same endpoint can record different sources of
    /// diamonds.
    /// </summary>
    public static void AddDiamond(int count, int wayId)
    {
        string url = GameConfig.GetServerURL() + "addDiamond";
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("count", count);
        form.AddField("wayId", wayId);

        UIUtil.ShowNetWorking("sys_networking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseAddDiamond);
    }
    public static void UseMoney(int count)
    {
        string url = GameConfig.GetServerURL() + "useMoney";
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("count", count);

        UIUtil.ShowNetWorking("sys_networking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseUseMoney);
    }
    public static void AddMoney(int count, int wayId)
    {
        string url = GameConfig.GetServerURL() + "addMoney";
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("count", count);
        form.AddField("wayId", wayId);

        UIUtil.ShowNetWorking("sys_networking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseAddMoney);
    }
    /// <summary>
    /// The amount goes in a field named diamondCount, not count as in the other currency calls.
    /// </summary>
    public static void Diamond2Money(int count)
    {
        string url = GameConfig.GetServerURL() + "diamond2Money";
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("diamondCount", count);

        UIUtil.ShowNetWorking("sys_networking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseDiamond2Money);
    }

    /// <summary>
    /// Both amounts are posted in one request, so the server receives them together rather than as
    /// separate money and diamond calls.
    /// </summary>
    public static void UseMoneyAndDiamond(int money, int diamond)
    {
        string url = GameConfig.GetServerURL() + "useMoneyAndDiamond";
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("diamond", diamond);
        form.AddField("money", money);

        UIUtil.ShowNetWorking("sys_networking");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseUseMoneyAndDiamond);
    }

    public static void Migrate(int coin, int diamond)
    {
        string url = GameConfig.GetServerURL() + "migrate";
        WWWForm form = new WWWForm();
        form.AddField("sessionId", sessionId);
        form.AddField("coin", coin);
        form.AddField("diamond", diamond);

        // Shows the indicator under its own text key, which is used as written.
        UIUtil.ShowNetWorking("sys_hint_uoloadResource");
        WebRequestMgr.Instance.Post(url, form, HttpHandler.ResponseMigrate);
    }

    /// <summary>
    /// Makes no request; it only records the current App.TimeClock time in timeLastConnection.
    /// </summary>
    public static void UpdateTimeOfLastConnection()
    {
        timeLastConnection = App.TimeClock.Now;
    }
}
