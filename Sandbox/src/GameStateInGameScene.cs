/*
 * Runs a scene transition behind a fading mask while counting a loading percentage, shows a
 * city-block view that ends that transition and saves progress, drives a modal dialog, and
 * animates a number label. SwitchingState advances one step per frame: it plays the fade-in clip,
 * starts the level load with a listener, then switches to the target state once loading is
 * reported. Its Exit hands the mask to a CustomUpdater that destroys it later. When manual close
 * is requested, the mask stays until ManulCloseDone runs, which ViewOtherState.Enter calls on the
 * state registered as Loading. CommonDialogWrapper stores confirm and cancel callbacks that run
 * after the dialog closes, and EffectForNumberChange steps a label toward a target value.
 */
using UnityEngine;
using System;

public class SwitchingState : GameState
{
    public SwitchingState(int id) : base(id)
    {
    }

    /// <summary>
    /// doneFadeIn is set once the fade-in clip has finished and loading has begun. doneLoaded is
    /// set when the target scene reports loaded, or at once when there is no target scene.
    /// </summary>
    private bool doneFadeIn;
    private bool doneLoaded;

    private LevelListener listener;
    private Animation maskAnimation;
    private GameObject maskObj;
    private bool startedFadeIn;
    private bool startedFadeOut;
    private float startLoadingTime;

    /// <summary>
    /// Progress is a percentage starting at 0. Only IncreaseLoadingProgress clamps it to
    /// totalLoadingP. levelLoadingThreshold is where a manual-close load stops, and it also scales
    /// the fractions passed to IncreaseLoadingProgress.
    /// </summary>
    private float totalLoadingP = 100.0f;
    private float loadingP = 0.0f;
    private float levelLoadingThreshold = 70.0f;
    private float loadingSpeedIdle = 10.0f;


    private SwitchingStateParam stateParam;

    private const string SwitchingClipName = "Switching";
    private const string SwitchingInClipName = "SwitchingIn";
    private const string SwitchingOutClipName = "SwitchingOut";

    /// <summary>
    /// Copied from the parameter in Enter. When true, the mask outlives Exit until ManulCloseDone
    /// sets bManualCloseDone.
    /// </summary>
    public bool bManualClose = false;
    private bool bManualCloseDone = false;

    /// <summary>
    /// Resets every per-transition flag so the same instance can run another transition. Any mask
    /// left from an earlier run is destroyed before a new one is made.
    /// </summary>
    public override void Enter(GameStateParam param)
    {
        Logger.LogYellow("Entering switching scene." + UnityEngine.Time.realtimeSinceStartup);
        this.startLoadingTime = UnityEngine.Time.realtimeSinceStartup;
        this.loadingP = 0.0f;
        App.Game.LogicSceneMgr.SetOpMgr(null);
        stateParam = (SwitchingStateParam) param;
        doneLoaded = false;
        startedFadeIn = false;
        doneFadeIn = false;
        startedFadeOut = false;
        bManualClose = stateParam.bManualClose;
        bManualCloseDone = false;

        if (maskObj != null)
        {
            UnityEngine.Object.Destroy(maskObj);
        }
        var prefab = Resources.Load(stateParam.PrefabPath) as GameObject;
        // If the prefab at PrefabPath does not load, no new mask is instantiated.
        if (prefab != null)
        {
            maskObj = (GameObject) UnityEngine.Object.Instantiate(prefab);
        }
        if (maskObj != null)
        {
            // Uses the first Animation found on the mask or its children; an empty result throws
            // here. DontDestroyOnLoad keeps the mask alive through the scene load it covers.
            maskAnimation = maskObj.transform.GetComponentsInChildren<Animation>()[0];
            UnityEngine.Object.DontDestroyOnLoad(maskObj);
        }
        App.Game.GUIFrameMgr.Active(GUIFrameID.LoadingFrame);
        UIUtil.EnableUIBg(true);
    }

    public override void Exit()
    {
        // The mask is not destroyed here. The updater's delegate captures this state and checks on
        // each call whether the mask may go: either no manual close was requested, or
        // ManulCloseDone has already run. Until then the loading frame stays up.
        if (maskObj != null)
        {
            var updateComponent = maskObj.AddComponent<CustomUpdater>();
            updateComponent.UpdateProc = delegate(GameObject gameObject)
            {
                // 强拆消失
                if (bManualClose == false || (bManualClose == true && bManualCloseDone == true))
                {
                    Logger.LogYellow("switching state exit...");
                    App.Game.GUIFrameMgr.DeActive(GUIFrameID.LoadingFrame, false);
                    UnityEngine.Object.Destroy(gameObject);
                }
            };
        }
    }

    /// <summary>
    /// Callback from the level manager. Only a matching scene name sets doneLoaded, but the frame
    /// activation and progress jump happen for any name. A manual close stops at the threshold
    /// (70), so ManulCloseDone or IncreaseLoadingProgress supplies the rest.
    /// </summary>
    private void OnLevelLoaded(String nameScene)
    {
        if (nameScene == stateParam.TargetSceneName)
        {
            doneLoaded = true;
        }
        App.Game.GUIFrameMgr.Active(GUIFrameID.LoadingFrame);
        if (!this.bManualClose)
        {
            this.loadingP = totalLoadingP;
        }
        else
        {
            this.loadingP = levelLoadingThreshold;
        }
    }

    /// <summary>
    /// percent is a fraction of the threshold. For example, 0.2 adds 14 points. From 70, a value of
    /// 0.5 adds 35 and reaches 105, which is clamped to 100.
    /// </summary>
    public void IncreaseLoadingProgress(float percent)
    {
        this.loadingP += (percent * this.levelLoadingThreshold);
        if (this.loadingP > totalLoadingP)
        {
            this.loadingP = totalLoadingP;
        }
    }

    /// <summary>
    /// Works as a small state machine that advances at most one step per frame. Progress rises 10
    /// per second before any check, so it keeps climbing during fades and after the switch. While
    /// the SwitchingIn or SwitchingOut clip plays, nothing else happens; the looping Switching clip
    /// does not block.
    /// </summary>
    public override void Update()
    {
        this.loadingP += this.loadingSpeedIdle * Time.deltaTime;
        if (startedFadeOut)
        {
            return;
        }
        if (maskAnimation.IsPlaying(SwitchingInClipName) || maskAnimation.IsPlaying(SwitchingOutClipName))
        {
            return;
        }
        // First step: start the fade-in and add 10 points.
        if (!startedFadeIn)
        {
            startedFadeIn = true;
            maskAnimation.Play(SwitchingInClipName);
            this.loadingP += 10.0f;
            return;
        }
        // Second step runs only after the fade-in clip ends. It either begins the async load under
        // the looping clip, or marks loading as done when TargetSceneName is null.
        if (!doneFadeIn)
        {
            doneFadeIn = true;
            if (stateParam.TargetSceneName != null)
            {
                listener = new LevelListener();
                listener.callback = OnLevelLoaded;
                maskAnimation.CrossFade(SwitchingClipName);
                App.LevelMgr.LoadLevel(stateParam.TargetSceneName, listener);
            }
            else
            {
                doneLoaded = true;
            }
            return;
        }

        // Final step: switch to the requested state. startedFadeOut then makes later updates only
        // advance progress.
        if (doneLoaded && !startedFadeOut)
        {
            App.Game.GameStateMgr.SwitchTo(stateParam.TargetSceneGameStateID, stateParam.TargetSceneParam);
            startedFadeOut = true;
            this.loadingP += 10.0f;
        }
    }

    /// <summary>
    /// Completes a manual close. Progress goes to full, and the Exit updater is allowed to destroy
    /// the mask.
    /// </summary>
    public void ManulCloseDone()
    {
        this.bManualCloseDone = true;
        this.loadingP = totalLoadingP;
        Logger.LogYellow("close switching scene." + UnityEngine.Time.realtimeSinceStartup);
    }
}

class ViewOthersStateParam : GameStateParam
{
}

public class ViewOtherState : GameState
{
    public ViewOtherState(int id) : base(id)
    {
    }

    /// <summary>
    /// Found on the "Main Camera" object in Enter. RefreshWeather does nothing while this is null.
    /// </summary>
    public weatherController weatherMgr;

    public override void Enter(GameStateParam param)
    {
        Debug.Log("ViewOthers State Begin...");
        App.Game.GUIFrameMgr.Active(GUIFrameID.CityBlockFrame);

        // A missing "Main Camera" makes the next line throw.
        var taget = GameObject.Find("Main Camera");
        weatherMgr = taget.GetComponent<weatherController>();
        RefreshWeather();
        (App.Game.GameStateMgr.GetState(GameStateID.Loading) as SwitchingState).ManulCloseDone();

        // Saves only when the newbie guide is off or the game date is past year 1, month 1. For
        // example, year 1 month 1 with the guide on does not save, while year 1 month 2 does. Exit
        // applies the same rule.
        bool bSaveNow = false;
        if (App.Game.NewbieGuideMgr.bEnable == false)
        {
            bSaveNow = true;
        }
        else
        {
            if ((App.Game.World.Year == 1 && App.Game.World.Month > 1) ||
                App.Game.World.Year > 1)
            {
                bSaveNow = true;
            }
        }
        if (bSaveNow)
        {
            SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
            // 点击返回 存储本地数据到 Server
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        }
    }

    public void RefreshWeather()
    {
        if (weatherMgr != null)
        {
            weatherMgr.SetWeather(App.Game.World.currentWeatherType);
        }
    }

    public override void Exit()
    {
        App.Game.GUIFrameMgr.DeActive(GUIFrameID.CityBlockFrame, false);

        bool bSaveNow = false;
        if (App.Game.NewbieGuideMgr.bEnable == false)
        {
            bSaveNow = true;
        }
        else
        {
            if ((App.Game.World.Year == 1 && App.Game.World.Month > 1) ||
                App.Game.World.Year > 1)
            {
                bSaveNow = true;
            }
        }
        if (bSaveNow)
        {
            SaveLoadMgr.SaveWorld(App.Game.currentSaveSlotId, true);
            // 点击返回 存储本地数据到 Server
            SaveLoadMgr.SaveUserData(App.Game.currentSaveSlotId);
        }
    }

    /// <summary>
    /// Adds a UICamera that receives events only from the BuildingMenu layer. It then activates and
    /// updates camera AI 1, seeded with the camera's current local pose and clip planes.
    /// </summary>
    private void InitCam()
    {
        GameObject taget = GameObject.Find("Main Camera");
        UICamera uiCam = taget.AddComponent<UICamera>();
        int iLayerId = LayerMask.NameToLayer("BuildingMenu");
        uiCam.eventReceiverMask = (1 << iLayerId);

        App.Game.LogicSceneMgr.Camera.UnityCamera = taget.GetComponent<Camera>();
        NormalCamAIParam normalCusParm = new NormalCamAIParam();
        normalCusParm.positon = taget.transform.localPosition;
        normalCusParm.rotation = taget.transform.localRotation;
        normalCusParm.near = App.Game.LogicSceneMgr.Camera.UnityCamera.nearClipPlane;
        normalCusParm.far = App.Game.LogicSceneMgr.Camera.UnityCamera.farClipPlane;
        App.Game.LogicSceneMgr.Camera.ActiveCameraAI(1, normalCusParm);
        App.Game.LogicSceneMgr.Camera.UpdateCameraAI(1, normalCusParm);
    }

    public override void Update()
    {
    }
}

// 自定义 dialog
public class CommonDialogWrapper : MonoBehaviour
{
    public GameObject oneBtnGrp;
    public GameObject twoBtnGrp;
    public UILabel lb_Caption;
    public UILabel lb_Message;
    public UILabel lb_Confirm;
    public UILabel lb_Cancel;

    public CommonDlg.ProcessConfirm proccessConfirm = null;
    public CommonDlg.ProcessCancel proccessCancel = null;

    public UISprite dialogBg;

    public GameObject costGroup;
    public UILabel lb_coin;
    public UILabel lb_mana;

    // 动画 并且添加碰撞器
    private void Awake()
    {
        AddCollider();
        lb_Message.enabled = false;
        lb_Caption.enabled = false;
        UIUtil.DoTweenScale(this.gameObject, 1.5f, 1.0f, 0.2f, 0.1f, 1.0f, OnShow);
    }

    private void AddCollider()
    {
        if (this.gameObject.GetComponent<BoxCollider>() == null)
        {
            BoxCollider boxCollider = this.gameObject.AddComponent<BoxCollider>();
            // The huge box makes clicks anywhere around the dialog land on it rather than on what
            // lies behind. The UIPanel is required; depth 100 orders it above other panels.
            boxCollider.size = new Vector3(10000f, 10000f, 1f);
        }
        else
        {
            this.gameObject.GetComponent<BoxCollider>().size = new Vector3(10000f, 10000f, 1f);
        }
        this.gameObject.GetComponent<UIPanel>().depth = 100;
    }

    private void OnShow()
    {
        lb_Message.enabled = true;
        lb_Caption.enabled = true;
    }

    public void OnConfirm()
    {
        // Closes the dialog before the callback runs. With a null callback the button only closes
        // the dialog.
        UIUtil.CloseCommonDialog();
        if (proccessConfirm != null)
        {
            proccessConfirm();
        }
    }

    public void OnCancel()
    {
        UIUtil.CloseCommonDialog();
        if (proccessCancel != null)
        {
            proccessCancel();
        }
    }

    #region Init Interface
    /// <summary>
    /// One-button form. proccessCancel is not assigned, so any value from an earlier call remains.
    /// </summary>
    public void Initialized(string message, string caption, CommonDlg.ProcessConfirm onConfirm)
    {
        CalcSize(message);
        this.oneBtnGrp.SetActive(true);
        this.twoBtnGrp.SetActive(false);

        this.proccessConfirm = onConfirm;
        this.lb_Caption.text = caption;
        this.lb_Message.text = message;
        lb_Confirm.text = App.StringResCtrl.GetMutiText("confirm");
    }

    public void Initialized(string message, string caption, CommonDlg.ProcessConfirm onConfirm,
        CommonDlg.ProcessCancel onCancel)
    {
        CalcSize(message);
        this.oneBtnGrp.SetActive(false);
        this.twoBtnGrp.SetActive(true);

        this.proccessConfirm = onConfirm;
        this.proccessCancel = onCancel;

        this.lb_Caption.text = caption;
        this.lb_Message.text = message;
        lb_Confirm.text = App.StringResCtrl.GetMutiText("confirm");
        lb_Cancel.text = App.StringResCtrl.GetMutiText("cancel");
    }

    public void Initialized(string message, string caption, string strConfirm, string strCancel,
        CommonDlg.ProcessConfirm onConfirm, CommonDlg.ProcessCancel onCancel)
    {
        CalcSize(message);
        this.oneBtnGrp.SetActive(false);
        this.twoBtnGrp.SetActive(true);

        this.proccessConfirm = onConfirm;
        this.proccessCancel = onCancel;

        this.lb_Caption.text = caption;
        this.lb_Message.text = message;
        lb_Confirm.text = strConfirm;
        lb_Cancel.text = strCancel;
    }


    // 花费 金币 和 法力的 外加扩展
    public void Initialized(string message, string caption,
        int coin, int mana, string strConfirm, string strCancel,
        CommonDlg.ProcessConfirm onConfirm, CommonDlg.ProcessCancel onCancel)
    {
        CalcSize(message);
        this.oneBtnGrp.SetActive(false);
        this.twoBtnGrp.SetActive(true);

        this.proccessConfirm = onConfirm;
        this.proccessCancel = onCancel;

        this.lb_Caption.text = caption;
        this.costGroup.SetActive(true);
        this.lb_coin.text = "" + coin;
        this.lb_mana.text = "" + mana;
        this.lb_Message.text = message;
        this.lb_Confirm.text = strConfirm;
        this.lb_Cancel.text = strCancel;
        if (coin == 0)
        {
            lb_coin.gameObject.SetActive(false);
        }
        if (mana == 0)
        {
            lb_mana.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Buckets by character count. Under 100 gives height 350 and font 25; 100 to 299 gives 500 and
    /// 20; 300 or more gives 700 and 20. For example, 150 characters gives 500. A null message
    /// throws.
    /// </summary>
    private void CalcSize(string msg)
    {
        if (msg.Length < 100)
        {
            this.dialogBg.height = 350;
            lb_Message.fontSize = 25;
        }
        else if (msg.Length < 300)
        {
            this.dialogBg.height = 500;
            lb_Message.fontSize = 20;
        }
        else
        {
            this.dialogBg.height = 700;
            lb_Message.fontSize = 20;
        }
    }

    #endregion
}

public class EffectForNumberChange : MonoBehaviour
{
    UILabel lb_text;
    public int src = 0;
    public int dest = 0;
    /// <summary>
    /// Kept as a float so fractional per-frame steps accumulate even at slow rates.
    /// </summary>
    float lastNumber = 0;
    bool bShowChange = false;
    int numberDeltaPerSec = 0;

    UIEffect.ProcessComplete onComplete;

    void Awake()
    {
        lb_text = this.gameObject.GetComponent<UILabel>();
    }

    /// <summary>
    /// Moves the value by rate times frame time. When it reaches or passes dest, it snaps to dest,
    /// stops, and fires onComplete once. The label shows the truncated integer. At 10 per second
    /// and 0.02 s frames, it gains 0.2 per frame, so the label changes every 5 frames.
    /// </summary>
    void Update()
    {
        if (lb_text != null && bShowChange)
        {
            // 根据每秒变化值，计算本帧变化差值
            float add = numberDeltaPerSec*Time.deltaTime;
            lastNumber += add;
            if (numberDeltaPerSec > 0)
            {
                if (lastNumber >= dest)
                {
                    lastNumber = dest;
                    bShowChange = false;
                    if (onComplete != null)
                    {
                        onComplete.Invoke();
                    }
                }
            }
            else
            {
                if (lastNumber <= dest)
                {
                    lastNumber = dest;
                    bShowChange = false;
                    if (onComplete != null)
                    {
                        onComplete.Invoke();
                    }
                }
            }
            int render = (int)lastNumber;
            lb_text.text = UIUtil.GetCashString(render);
        }
    }

    /// <summary>
    /// The rate depends on the size of the change: under 100 is ±10 per second, under 1000 is ±500,
    /// and otherwise ±5000. For example, 50 to 80 takes about 3 seconds, and 0 to 2500 about 0.5
    /// seconds. A zero change starts nothing, leaves any running animation as it was, and never
    /// calls onComplete.
    /// </summary>
    public void Init(int _src, int _dest, UIEffect.ProcessComplete _onComplete = null)
    {
        src = _src;
        dest = _dest;

        // 计算每秒变化值
        int delta = dest - src;

        int deltaAbs = Mathf.Abs(delta);
        if (deltaAbs < 100)
        {
            numberDeltaPerSec = Mathf.FloorToInt(10f * Mathf.Sign(delta));
        }
        else if (deltaAbs < 1000)
        {
            numberDeltaPerSec = Mathf.FloorToInt(500f * Mathf.Sign(delta));
        }
        else
        {
            numberDeltaPerSec = Mathf.FloorToInt(5000f * Mathf.Sign(delta));
        }

        if (deltaAbs > 0)
        {
            onComplete = _onComplete;
            bShowChange = true;
            lastNumber = src;
        }
    }
}
