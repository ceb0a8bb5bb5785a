/*
 * Turns replies to the game's HTTP requests into changes of game state and into messages for the
 * player. The replies cover login, character slots, cloud saves, version, server time, rankings,
 * purchases and currency. Each public static method receives a finished UnityWebRequest and reads
 * the body only after three checks: the transport flags, the HTTP status and the JSON "code"
 * field. Results go to the active LoginState, to the DataSysUser record held by App.Game.DataMgr,
 * or to frame instances such as RankFrame and IAPShopFrame. HttpSender.sessionId and the
 * last-connection time are the shared state that replies update for later requests.
 */
using System;
using UnityEngine;
using System.Text;            //for UnicodeEncoding
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Networking;


/// <summary>
/// Callbacks for UnityWebRequest replies. Each closes the waiting panel, splits transport failure,
/// non-200 HTTP status and a non-200 "code" field in the JSON body, and only then touches game
/// state.
/// </summary>
public class HttpHandler
{
    /// <summary>
    /// A transport failure here offers a retry by passing HttpSender.SendTryLogin as the dialog's
    /// confirm action.
    /// </summary>
    public static void ResponseTryLogin(UnityEngine.Networking.UnityWebRequest request)
	{
        // Closing the panel comes first so it disappears on every outcome, including the error
        // branches that only show a dialog or toast.
        UIUtil.CloseNetWorking();

        // Both flags are ORed, so a dropped connection and a reply with a status such as 500 lead
        // to the same retry dialog.
        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_connectFail"), HttpSender.SendTryLogin);
        }
        else
        {
            // Only exactly 200 counts as success; another status that is not flagged as an error,
            // for example 204, lands in the toast branch with that number appended.
            if (request.responseCode == 200)
            {
                Logger.LogYellow("response ok!");
                // Cleared on any 200 reply before the body is read, so it is reset even if the
                // server then reports a logic error.
                ThirdPartyLoginMgr.GetInstance().bBindOldGuestAccount = false;
                // The body is cast straight to a JSONObject, and the code, sessionId and msg below
                // are all read from this one parsed root.
                JSONObject respJSON = JSON.Parse(request.downloadHandler.text) as JSONObject;

                // The JSON code uses the same numbers as HTTP statuses, so 200 here means the
                // server accepted the login and any other value is a refusal reported inside a 200
                // reply.
                int retCode = (int)respJSON["code"];
                if (retCode == 200)
                {
                    // The session id is stored before the login state is told, so requests it
                    // sends next carry it.
                    HttpSender.sessionId = (string)respJSON["sessionId"];
                    // The last-connection time is refreshed only after a confirmed success, as in
                    // the other handlers that call it.
                    HttpSender.UpdateTimeOfLastConnection();
                    // Only the active LoginState is notified; if the game has moved to another
                    // state, the reply only updates the session.
                    LoginState lastState = App.Game.GameStateMgr.ActiveState as LoginState;
                    if (lastState != null)
                    {
                        // The login state gets no data in this call; it relies on the sessionId
                        // stored just above.
                        lastState.OnTryLoginSuccess();
                    }
                }
                else
                {
                    // The server's own msg is shown, and confirming the dialog sends the login
                    // frame into its failed path.
                    UIUtil.ShowCommonDialog((string)respJSON["msg"], OnConfirmTryLoginFailed);
                }

            }
            else
            {
                // The status number is joined to the localized prefix with no separator, so a 204
                // reply shows the prefix followed directly by 204.
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }

        }

    }
    /// <summary>
    /// Has the parameterless shape the dialog's confirm action needs, so the login frame hears of
    /// the failure only when the player dismisses the server's message.
    /// </summary>
    private static void OnConfirmTryLoginFailed()
    {
        LoginFrame.Instance.OnLoginFailed();
    }
    /// <summary>
    /// Does not change mode by itself; the game enters offline mode only if the player confirms
    /// this dialog, which then runs PerformOfflineMode.
    /// </summary>
    public static void Go2OfflineMode()
    {
        UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_networkNotAvailable"), PerformOfflineMode);

    }

    /// <summary>
    /// Sets offline mode before opening the login frame so the frame can read the flag when it
    /// activates.
    /// </summary>
    public static void PerformOfflineMode()
    {
        App.Game.bOfflineMode = true;
        App.Game.GUIFrameMgr.Active(GUIFrameID.loginFrame);
    }

    /// <summary>
    /// Builds one slot record per entry in "chars"; a missing or non-array "chars" gives an empty
    /// list, which is still passed on.
    /// </summary>
    public static void ResponseGetAllChars(UnityEngine.Networking.UnityWebRequest request) 
	{
        // As in every handler that shows a result, the waiting panel is closed before any branch
        // runs.
        UIUtil.CloseNetWorking();

        // Unlike the login reply, a transport or HTTP error here only shows a toast and offers no
        // retry action.
        if (request.isNetworkError || request.isHttpError)                  
        {
            // 网络错误
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
        }
        else
        {
            if (request.responseCode == 200)
            {
                Logger.LogYellow("response ok!");
                // The root node is kept both as a node and as an object cast; the code is read
                // through the object, and the chars list through the node, and both refer to the
                // same parsed data.
                JSONNode dataNode = JSON.Parse(request.downloadHandler.text);
                JSONObject dataObj = dataNode as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    JSONArray charList = dataNode["chars"] as JSONArray;
                    List<DataSysUser.SaveSlotInfo> gameSlots = (new List<DataSysUser.SaveSlotInfo>());

                    if (charList != null)
                    {
                        // Only the value of each enumerated pair is used; it is the array element,
                        // and each element is treated as one character record.
                        foreach (KeyValuePair<string, JSONNode> item in charList)
                        {
                            // The element is cast directly to a JSONObject, and its fields are
                            // then read by key through SimpleJSON's implicit conversions to string
                            // and int.
                            JSONObject jsonAdvert = (JSONObject)item.Value;

                            string _charId = jsonAdvert["charId"];
                            int _charIndex = jsonAdvert["charIndex"];
                            string _charName = jsonAdvert["charName"];
                            // In coinData, "d" holds mana and "c" coin; the same keys are read by
                            // every currency reply below.
                            int _mana = jsonAdvert["coinData"]["d"];
                            int _coin = jsonAdvert["coinData"]["c"];
                            // hasBin is read as an int, not a bool, and is turned into a flag a
                            // few lines below.
                            int _hasBin = jsonAdvert["hasBin"];
                            DataSysUser.SaveSlotInfo slotInfo = new DataSysUser.SaveSlotInfo();
                            slotInfo.charIndex = _charIndex;
                            slotInfo.charName = _charName;
                            slotInfo.mana = _mana;
                            slotInfo.coin = _coin;
                            slotInfo.charId = _charId;
                            // The server sends hasBin as a number; any positive value means a
                            // cloud save exists.
                            slotInfo.bHasBin = (_hasBin>0);
                            // Slots are added in the order the server lists them, not sorted by
                            // charIndex; for example, server order 2 then 0 stays 2 then 0.
                            gameSlots.Add(slotInfo);
                        }
                    }
                    // A successful reply with no characters still counts as a connection and
                    // refreshes the time.
                    HttpSender.UpdateTimeOfLastConnection();
                    LoginState lastState = App.Game.GameStateMgr.ActiveState as LoginState;
                    if (lastState != null)
                    {
                        // The list goes to the state even when it is empty, so zero slots is
                        // reported as a valid result and not as an error.
                        lastState.OnGetAllCharsOk(gameSlots);
                    }

                }
                else
                {
                    // In this branch the number shown is the JSON code, not the HTTP status; a
                    // body with code 500 inside a 200 reply shows the prefix followed by 500.
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode );
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
    }


    // called in charLogin state
    public static void ResponseGetCharBin(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        // Transport and HTTP errors sit outside the try block below, so they reach the toast
        // directly.
        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
        }
        else
        {
            if (request.responseCode == 200)
            {
                // Only this handler catches exceptions, so a malformed body here shows the message
                // and stack in a dialog instead of throwing out of the callback.
                try
                {
                    Logger.LogYellow("response ok!");

                    // Parsing and every field read below are inside the try, so a body that is not
                    // JSON, or lacks the expected keys, ends in the catch dialog.
                    JSONNode dataNode = JSON.Parse(request.downloadHandler.text);
                    JSONObject dataObj = dataNode as JSONObject;

                    int retCode = (int)dataObj["code"];
                    if (retCode == 200)
                    {
                        // chunk is the raw save data for the slot and is handed on unparsed.
                        string chunk = (string)dataNode["chunk"];
                        // The slot index comes from the reply itself, so the state stores the
                        // chunk under the slot the server names.
                        int charIndex = (int)dataNode["charIndex"];
                        LoginState lastState = App.Game.GameStateMgr.ActiveState as LoginState;
                        if (lastState != null)
                        {
                            lastState.OnGetCharBinOk(charIndex,chunk);
                        }


                    }
                    else
                    {
                        UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode);
                    }
                }
                catch (Exception ex)
                {
                    // The exception text and stack trace are joined with single spaces and shown
                    // as a raw dialog message, not through a localized key.
                    UIUtil.ShowCommonDialog("network Exception: " + ex.Message + " " + ex.StackTrace);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
        
    }


    /// <summary>
    /// Success here only tells the player with a toast; no LoginState or user data is changed by
    /// this handler.
    /// </summary>
    public static void ResponseUpdateCharBin(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)                  
        {
            // 网络错误
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
        }
        else
        {
            if (request.responseCode == 200)
            {
                Logger.LogYellow("response ok!");

                // The body text is read once into a local and then parsed; the result is the same
                // as parsing downloadHandler.text directly.
                string received = request.downloadHandler.text;
                JSONNode dataNode = JSON.Parse(received);
                JSONObject dataObj = dataNode as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                     int charIndex = (int)dataNode["charIndex"];
                     // The confirmation text is a fixed literal, not looked up through
                     // StringResCtrl like the other messages.
                     UIUtil.ShowToast("云存档已经更新");
                }
                else
                {
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }

    }


    /// <summary>
    /// Serves two flows: character creation from the login state, and creation started outside it,
    /// which then goes straight on to selecting the new character.
    /// </summary>
    public static void ResponseCreateChar(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)                  
        {
            // 网络错误
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
        }
        else
        {
            if (request.responseCode == 200)
            {
                Logger.LogYellow("response ok!");

                // The index, id and balances below are read from this one root, once through the
                // node and once through the object cast.
                JSONNode dataNode = JSON.Parse(request.downloadHandler.text);
                JSONObject dataObj = dataNode as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    int charIndex = (int)dataNode["charIndex"];
                    string charId = (string)dataNode["charId"];
                    // The new character's starting balances use the same coinData keys as the
                    // currency replies, "d" for mana and "c" for coin.
                    int mana = (int)dataObj["coinData"]["d"];
                    int coin = (int)dataObj["coinData"]["c"];

                    // The active state is captured first; whether it is a LoginState decides which
                    // of the two branches below runs.
                    LoginState lastState = App.Game.GameStateMgr.ActiveState as LoginState;
                    // The user data is updated before any state is told, so both branches below
                    // see the new id and balances.
                    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                    // The character id and both balances are written into the shared user record,
                    // so any code that reads DataSysUser sees the new character at once.
                    userData.charId = charId;
                    userData.viewUser.mana = mana;
                    userData.viewUser.myCompany.cash = coin;
                    if (lastState != null)
                    {
                        // In the login flow the state receives index, mana, coin and id in that
                        // order and takes over from here.
                        lastState.OnCreateCharOk(charIndex,mana,coin,charId);
                    }else
                    {
                        // 启动新手引导，直接创建账户，并进入游戏
                        lastState = App.Game.GameStateMgr.GetState(GameStateID.CharSelect) as LoginState;
                        // The CharSelect state is fetched by id, whether or not it is active, and
                        // cast to LoginState; if that cast fails, the branch does nothing beyond
                        // the user-data update above.
                        if (lastState != null)
                        {
                            // This reply has no character name, so the slot is labelled with the
                            // role name already held in the user record.
                            string role_name = userData.viewUser.myRole.name;
                            lastState.SetSlotInfo(charIndex, mana, coin, role_name, charId);
                            // A select request for the new index is sent straight away, so the
                            // player does not have to pick the character from a slot list.
                            HttpSender.SendSelectChar(charIndex);
                        }
                    }
                }
                else
                {
                    // This failure toast uses a fixed text with the code appended, not the
                    // localized server-error prefix used by the other handlers.
                    UIUtil.ShowToast("逻辑错误，代码" + retCode);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }

    }


    /// <summary>
    /// Deletion is reported to the state only after the server confirms; a failed request leaves
    /// the local slot list as it was.
    /// </summary>
    public static void ResponseDeleteChar(UnityEngine.Networking.UnityWebRequest request) 
	{
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)                  
        {
            // 网络错误
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
        }
        else
        {
            if (request.responseCode == 200)
            {
                Logger.LogYellow("response ok!");

                JSONNode dataNode = JSON.Parse(request.downloadHandler.text);
                JSONObject dataObj = dataNode as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    // The slot index comes from the reply, so the state is told which slot the
                    // server actually deleted.
                    int charIndex = (int)dataNode["charIndex"];
                    LoginState lastState = App.Game.GameStateMgr.ActiveState as LoginState;
                    if (lastState != null)
                    {
                        // When the game has left the login state, a confirmed deletion is not
                        // passed on anywhere.
                        lastState.OnDeleteCharOk(charIndex);
                    }
                }
                else
                {
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
    }

    /// <summary>
    /// The reply to a character selection; it is the same request that ResponseCreateChar sends
    /// after creating a character outside the login state.
    /// </summary>
    public static void ResponseSelectChar(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
            // 网络错误
        }
        else
        {
            if (request.responseCode == 200)
            {
                Logger.LogYellow("response ok!");

                JSONNode dataNode = JSON.Parse(request.downloadHandler.text);
                JSONObject dataObj = dataNode as JSONObject;

                // On a non-200 code the toast shows only the number, even though the server's msg
                // is read just below.
                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    int charIndex = (int)dataNode["charIndex"];
                    LoginState lastState = App.Game.GameStateMgr.ActiveState as LoginState;
                    // The connection time is refreshed before the state check, so it updates even
                    // when no LoginState is active.
                    HttpSender.UpdateTimeOfLastConnection();
                    if (lastState != null)
                    {
                        // The state receives only the slot index; the slot's other data must
                        // already be known to it, as set by an earlier slot list or by
                        // SetSlotInfo.
                        lastState.OnSelectCharOk(charIndex);
                    }

                }
                else
                {
                    string msg = (string)dataObj["msg"];
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
    }
    /// <summary>
    /// Uploading a save and then selecting share one success path: after the server stores the
    /// save, the state proceeds as if the character had been selected.
    /// </summary>
    public static void ResponseSetCharBin(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
            // 网络错误
        }
        else
        {
            if (request.responseCode == 200)
            {
                Logger.LogYellow("response ok!");

                string received = request.downloadHandler.text;
                
                // Parsed in the same way as the other replies; the code and charIndex come from
                // this one root.
                JSONNode dataNode = JSON.Parse(received);
                JSONObject dataObj = dataNode as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    // The index passed on is the one the server returns for the stored save, not
                    // one held locally.
                    int charIndex = (int)dataNode["charIndex"];
                    LoginState lastState = App.Game.GameStateMgr.ActiveState as LoginState;
                    if (lastState != null)
                    {
                        // A successful save upload is followed by the same path as selecting the
                        // character.
                        lastState.OnSelectCharOk(charIndex);
                    }

                }
                else
                {
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
    }

    /// <summary>
    /// The version string is passed on as the server sends it; this handler does no comparison.
    /// </summary>
    public static void ResponseGetVersion(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
            // 网络错误
        }
        else
        {
            if (request.responseCode == 200)
            {
                Logger.LogYellow("response ok!");
                
                JSONNode dataNode = JSON.Parse(request.downloadHandler.text);
                JSONObject dataObj = dataNode as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    // The string cast gives the value for the key, and the null check below guards
                    // the case where no value comes back.
                    string version = (string)dataNode["version"];
                    LoginState lastState = App.Game.GameStateMgr.ActiveState as LoginState;
                    // A missing "version" leaves the state untouched instead of passing null on.
                    if (lastState != null && (version!=null))
                    {
                        // The state does any comparison with the local version itself; this
                        // handler only passes the string on.
                        lastState.OnGetVersionOk(version);
                    }

                }
                else
                {
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }

    }

    /// <summary>
    /// The server time is not applied here; it is handed to the Build state as a pending value.
    /// </summary>
    public static void ResponseGetUnixTime(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
        }
        else
        {
            if (request.responseCode == 200)
            {
                Logger.LogYellow("response ok!");

                JSONNode dataNode = JSON.Parse(request.downloadHandler.text);
                JSONObject dataObj = dataNode as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    // The stamp is read as a 64-bit count of seconds, so values beyond the 32-bit
                    // range still convert correctly.
                    long unixTimeStamp = (long)dataNode["time"];
                    // The epoch is moved to local time first, so the result is local time: a stamp
                    // of 86400 gives 1970-01-02 00:00 in the local zone.
                    System.DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                    // AddSeconds adds the stamp to the local-time epoch; for example, a stamp of
                    // 3600 gives one o'clock on 1970-01-01 in that local time.
                    System.DateTime dt = dateTimeStart.AddSeconds(unixTimeStamp);
                    HttpSender.UpdateTimeOfLastConnection();
                    // The Build state is fetched whether or not it is active; it only gets a flag
                    // and the time, to apply when it next runs.
                    BuildState lastState = App.Game.GameStateMgr.GetState(GameStateID.Build) as BuildState;
                    // If no Build state is registered, the converted time is dropped after the
                    // connection time has been refreshed.
                    if (lastState != null)
                    {
                        // The flag tells the Build state that serverDt holds a new value to apply.
                        lastState.bShouldUpdateServerDateTime = true;
                        lastState.serverDt = dt;
                    }

                }
                else
                {
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
    }

    /// <summary>
    /// Background report: no waiting panel is closed and no error is shown, success only refreshes
    /// the last-connection time.
    /// </summary>
    public static void ResponseUpdataPlayerLog(UnityEngine.Networking.UnityWebRequest request)
    {
        // The error checks are combined into one positive guard, so each failure simply falls
        // through with nothing closed and nothing shown.
        if (!request.isNetworkError && !request.isHttpError)
        {
            if (request.responseCode == 200)
            {
                JSONNode dataNode = JSON.Parse(request.downloadHandler.text);
                JSONObject dataObj = dataNode as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    HttpSender.UpdateTimeOfLastConnection();
                }
            }
        }
    }

    /// <summary>
    /// Same silent pattern as the player log upload; failures are dropped.
    /// </summary>
    public static void ResponseNewRankData(UnityEngine.Networking.UnityWebRequest request)
    {
        // Only a confirmed upload logs a line and refreshes the connection time; every other
        // outcome leaves no trace.
        if (!request.isNetworkError && !request.isHttpError)
        {
            if (request.responseCode == 200)
            {
                JSONNode dataNode = JSON.Parse(request.downloadHandler.text);
                JSONObject dataObj = dataNode as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    // Success is written to the log only, since this request runs without a
                    // waiting panel or a player-facing message.
                    Logger.LogYellow("上传新记录成功！");
                    HttpSender.UpdateTimeOfLastConnection();
                }
            }
        }
    }

    /// <summary>
    /// Builds the daily income ranking from the reply and opens the rank frame with it.
    /// </summary>
    public static void ResponseGetRank(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
        }
        else
        {
            if (request.responseCode == 200)
            {
                Logger.LogYellow("response ok!");

                JSONNode dataNode = JSON.Parse(request.downloadHandler.text);
                JSONObject dataObj = dataNode as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    // Entries whose chunk fails to deserialize are skipped; when rankData is
                    // absent the rank frame is not opened at all.
                    JSONArray rankDataList = dataNode["rankData"] as JSONArray;
                    // The connection time is refreshed as soon as the code is 200, before the
                    // entries are read.
                    HttpSender.UpdateTimeOfLastConnection();
                    // A new list is built for each reply and then replaces the frame's list as a
                    // whole, so entries from earlier replies do not carry over.
                    List<DailyInstanceRecord> _ranklist = new List<DailyInstanceRecord>();
                    if (rankDataList != null)
                    {
                        foreach (KeyValuePair<string, JSONNode> item in rankDataList)
                        {
                            // Each array element is treated as one rank entry whose "chunk" holds
                            // a serialized record.
                            JSONObject jsonAdvert = (JSONObject)item.Value;
                            int _income = jsonAdvert["income"];
                            // Each entry is rebuilt from its chunk by SaveLoadMgr; the separate
                            // "income" value above is not put into the list.
                            var limit = SaveLoadMgr.GetDeserializedRecordData(jsonAdvert["chunk"]);
                            if (limit != null)
                            {
                                _ranklist.Add(limit);
                            }
                        }
                        // The list is assigned to the frame instance before the frame is
                        // activated, so the data is there when it opens.
                        RankFrame.Instance.daiyIncomeRanks = _ranklist;
                        App.Game.GUIFrameMgr.Active(GUIFrameID.RankFrame);
                        Logger.Log("获取排行榜成功！");
                    }
                }
                else
                {
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode);
                }
            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
    }

    /// <summary>
    /// A server order id is needed before the store purchase starts, so the purchase runs only from
    /// this reply.
    /// </summary>
    public static void ResponseOrderOpen(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        // A transport failure here only shows a toast, so no purchase starts without a server
        // order.
        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
            // 网络错误
        }
        else
        {
            if (request.responseCode == 200)
            {
                // The order id is read from the same parsed root as the code.
                JSONNode dataNode = JSON.Parse(request.downloadHandler.text);
                JSONObject dataObj = dataNode as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    string orderId = (string)dataNode["orderId"];
                    // The store purchase starts with the server's order id, which is how the later
                    // close request is tied to this order.
                    App.Game.PurchaseMgr.DoPurchase(orderId);
                }
                else
                {
                    string msg = (string)dataObj["msg"];
                    // Purchase failures show the code and the server's message, joined as prefix,
                    // code, a colon and the msg text.
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode + ": " + msg);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
    }


    /// <summary>
    /// The reply carries the new total under "diamond", not under coinData; the balance is set
    /// before the shop frame confirms.
    /// </summary>
    public static void ResponseOrderClose(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        // A failure while closing the order changes no balance and shows only a toast.
        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
            // 网络错误
        }
        else
        {
            if (request.responseCode == 200)
            {
                JSONNode dataNode = JSON.Parse(request.downloadHandler.text);
                JSONObject dataObj = dataNode as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    // The new balance comes from the top-level "diamond" key, read as an int.
                    int newMana = (int)dataNode["diamond"];
                    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                    userData.OnChangeManaDone(newMana);
                    // The shop frame is told to confirm only after the server has accepted the
                    // order.
                    IAPShopFrame.instance.OnConfirmBuyMana();
                }
                else
                {
                    string msg = (string)dataObj["msg"];
                    // The server's own msg is shown with the code, in the same format as the
                    // order-open failure.
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode + ": " + msg);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
    }

    /// <summary>
    /// Server replies carry the resulting balance, not a difference, so the local value is
    /// replaced, not adjusted.
    /// </summary>
    public static void ResponseUseDiamond(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        // Errors change no balance; the local mana stays as it was before the request.
        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
            // 网络错误
        }
        else
        {
            if (request.responseCode == 200)
            {
                // The parse and the object cast are done in one step; the code and coinData are
                // read from the result.
                JSONObject dataObj = JSON.Parse(request.downloadHandler.text) as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    // The "d" value is the mana balance after the spend, as the server counts it.
                    int newMana = (int)dataObj["coinData"]["d"];
                    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                    userData.OnChangeManaDone(newMana);
                }
                else
                {
                    string msg = (string)dataObj["msg"];
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode + ": " + msg);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
    }

    /// <summary>
    /// Reads the same reply shape as the diamond spend, but ends by clearing queued data-change
    /// events whatever the outcome.
    /// </summary>
    public static void ResponseAddDiamond(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
            // 网络错误
        }
        else
        {
            if (request.responseCode == 200)
            {
                JSONObject dataObj = JSON.Parse(request.downloadHandler.text) as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    int newMana = (int)dataObj["coinData"]["d"];
                    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                    userData.OnChangeManaDone(newMana);
                }
                else
                {
                    string msg = (string)dataObj["msg"];
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode + ": " + msg);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
        // What was queued for a change the server refused or never answered is dropped; a confirmed
        // change has run it already.
        (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).ClearAllDataChangeEvent();
    }


    /// <summary>
    /// Mirrors the diamond top-up for coin: the "c" value replaces the local money, and queued
    /// change events are cleared afterwards on every path.
    /// </summary>
    public static void ResponseAddMoney(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
            // 网络错误
        }
        else
        {
            if (request.responseCode == 200)
            {
                JSONObject dataObj = JSON.Parse(request.downloadHandler.text) as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    // "c" is the coin balance after the server applied the addition, not the
                    // amount added.
                    int newMoney = (int)dataObj["coinData"]["c"];
                    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                    // The money balance is replaced with the server's figure through the user
                    // record's own method.
                    userData.OnChangeMoneyDone(newMoney);
                }
                else
                {
                    string msg = (string)dataObj["msg"];
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode + ": " + msg);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }

        // What was queued for a change the server refused or never answered is dropped; a confirmed
        // change has run it already.
        (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).ClearAllDataChangeEvent();
    }

    /// <summary>
    /// Unlike the coin and diamond additions, this handler does not clear queued data-change events
    /// on any path.
    /// </summary>
    public static void ResponseUseMoney(UnityEngine.Networking.UnityWebRequest request) 
	{
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
            // 网络错误
        }
        else
        {
            if (request.responseCode == 200)
            {
                JSONObject dataObj = JSON.Parse(request.downloadHandler.text) as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    int newMoney = (int)dataObj["coinData"]["c"];
                    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                    userData.OnChangeMoneyDone(newMoney);
                }
                else
                {
                    string msg = (string)dataObj["msg"];
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode + ": " + msg);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
    }
    

    /// <summary>
    /// Handles a spend of both currencies; both new balances come from one reply and are applied in
    /// one call.
    /// </summary>
    public static void ResponseUseMoneyAndDiamond(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
            // 网络错误
        }
        else
        {
            if (request.responseCode == 200)
            {
                JSONObject dataObj = JSON.Parse(request.downloadHandler.text) as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    int newMoney = (int)dataObj["coinData"]["c"];
                    int newMana = (int)dataObj["coinData"]["d"];
                    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                    // Money is passed first and mana second here, the reverse of the argument
                    // order in the exchange handler below.
                    userData.OnChangeMoneyAndDiamondDone(newMoney, newMana);
                }
                else
                {
                    string msg = (string)dataObj["msg"];
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode + ": " + msg);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
        // What was queued for a change the server refused or never answered is dropped; a confirmed
        // change has run it already.
        (App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).ClearAllDataChangeEvent();
    }


    /// <summary>
    /// A diamond-to-coin exchange reports both resulting balances, which are applied together.
    /// </summary>
    public static void ResponseDiamond2Money(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
            // 网络错误
        }
        else
        {
            if (request.responseCode == 200)
            {
                JSONObject dataObj = JSON.Parse(request.downloadHandler.text) as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    int newMana = (int)dataObj["coinData"]["d"];
                    int newMoney = (int)dataObj["coinData"]["c"];
                    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                    // Mana is passed first and money second, the reverse of
                    // OnChangeMoneyAndDiamondDone above.
                    userData.OnExchangeMoneyDone(newMana,newMoney);
                }
                else
                {
                    string msg = (string)dataObj["msg"];
                    UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + retCode + ": " + msg);
                }

            }
            else
            {
                UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_serverError") + request.responseCode);
            }
        }
    }

    /// <summary>
    /// Clears the migrate flag and stamps the current slot's version only after the server accepts;
    /// any failure leaves both, so migration can be tried again.
    /// </summary>
    public static void ResponseMigrate(UnityEngine.Networking.UnityWebRequest request)
    {
        // 去掉网络等待Panel
        UIUtil.CloseNetWorking();

        // A transport failure gets a toast here, while the server-side failures below get a
        // dialog.
        if (request.isNetworkError || request.isHttpError)                  
        {
            UIUtil.ShowToast(App.StringResCtrl.GetMutiText("sys_hint_connectFail"));
            // 网络错误
        }
        else
        {
            if (request.responseCode == 200)
            {
                JSONObject dataObj = JSON.Parse(request.downloadHandler.text) as JSONObject;

                int retCode = (int)dataObj["code"];
                if (retCode == 200)
                {
                    int newMana = (int)dataObj["coinData"]["d"];
                    int newMoney = (int)dataObj["coinData"]["c"];
                    DataSysUser userData = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
                    // The flag is cleared only on this success path, so an earlier failure leaves
                    // it set for another attempt.
                    userData.ShouldMigrate = false;
                    // The version stamp goes on the save slot that is current at the moment the
                    // reply arrives.
                    SaveLoadMgr.RefreshVersionCodeOnSaveSlot(App.Game.currentSaveSlotId);
                    // A dialog is used rather than a toast, so the player has to dismiss the
                    // result of the upload.
                    UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_uoloadResource_done"));
                }
                else
                {
                    // A refusal inside a 200 reply shows the same failed dialog as a non-200
                    // status, with no code or message added.
                    UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_uoloadResource_failed"));
                }

            }
            else
            {
                // Any status other than 200 that the request did not flag as an error ends here,
                // with the same dialog as a server refusal.
                UIUtil.ShowCommonDialog(App.StringResCtrl.GetMutiText("sys_hint_uoloadResource_failed"));
            }
        }
    }

}
