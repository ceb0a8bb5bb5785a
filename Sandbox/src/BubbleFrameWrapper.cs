/*
 * Runs a customer's overhead frame: a camera-facing panel with the wished dishes, mood bar, spicy
 * and ripe pips, a red heart and a combo counter. ShowDishes copies the dish list, and
 * RefreshDishes picks layout A, B or C by its size. Lists longer than three are grouped by dish id
 * and labelled with counts. When owner.Owner.specialBehavior is 13, StartShowDish starts a
 * two-second timer that Update checks through CheckInvisibleDish. When it runs out, RefreshDishes
 * redraws and the icons turn to Dish_unknown. With specialBehavior 6, every icon is Dish_any and
 * every name is replaced by a fixed string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


//每个顾客comp的气泡
public class BubbleFrameWrapper : MonoBehaviour
{

    public UILabel text;
    public UISlider moodBar;
    public UISprite moodSprite;
    public UISprite[] spicies;
    public UISprite[] ripes;
    public UISprite nospicy;
    public GameObject dishBoardGroup;
    public TweenScale dishBoardTS;

    private Transform camTrans;
    private float talkShowDuration = 3f;

    //3个菜
    public GameObject dishGroupA;

    public GameObject dishGroupB;

    public GameObject dishGroupC;

    public UILabel dishName1ForGroupA;
    public UISprite dish1ForGroupA;

    public UILabel dishName1ForGroupB;
    public UISprite dish1ForGroupB;
    public UILabel dishName2ForGroupB;
    public UISprite dish2ForGroupB;

    public UILabel dishName1ForGroupC;
    public UISprite dish1ForGroupC;
    public UILabel dishName2ForGroupC;
    public UISprite dish2ForGroupC;
    public UILabel dishName3ForGroupC;
    public UISprite dish3ForGroupC;

    public UIWidget redHeartGroup;

    public UILabel giftLabel;

    public UISprite dialogDishWishBg;      //绿背景，菜单对话
    public UIWidget specialCustomerHint;   //特殊顾客菜单气泡提醒

    //Combo
    public GameObject comboGroup;
    public UILabel lb_combo;
    public TweenScale comboTs;
    public TweenAlpha comboTa;

    private float talkShowTime;
    private string lastTalk;
    private bool bShowTalk;
    private bool bAutoHideTalkAfterTime; //闲聊和表情需要自己间隔时间，逻辑操作行为时不需要

    [HideInInspector]
    public CustomerComp owner;

	//上一个头顶状态显示，Feel/Love状态保存一下
	private string prevText;
	private bool bHavePrevText;
	private bool bShowTempTalk;
	private float tempTalkShownTime;
	private float tempTalkDuration;
	
	private float timeAlreadyShowDish; //已经显示食物多少s
  /// <summary>
  /// Keeps the last list given to ShowDishes so RefreshDishes can redraw it when the reveal timer
  /// ends.
  /// </summary>
  List<DishConfig> dishes2Show = new List<DishConfig>(); //为了半透/刷新
	// Use this for initialization
	void Start ()
	{
		camTrans = Camera.main.gameObject.transform;
	}

  public void SetText(string s)
  {
    if (text != null)
    {
      text.text = s;
    }
    camTrans = Camera.main.gameObject.transform;

  }

  public void HideDishes()
  {
    dishGroupA.SetActive(false);
    dishGroupB.SetActive(false);
    dishGroupC.SetActive(false);
  }

  public void ShowRedHeart()
  {
    if (redHeartGroup != null)
    {
      redHeartGroup.gameObject.SetActive(true);
    }
  }

  public void DoDishBoardTS()
  {
    dishBoardTS.ResetToBeginning();
    dishBoardTS.PlayForward();
  }

  private string GetDishSpriteName(int dishId)
  {
    string uiPic = "Dish_" + dishId;
    // Behaviour 6 takes precedence. Behaviour 13 keeps the real icon while bShowDish is true and
    // switches to the unknown sprite after CheckInvisibleDish clears it.
    if (owner.Owner.specialBehavior == 6)
      uiPic = "Dish_any";
    else if (owner.Owner.specialBehavior == 13 && !bShowDish)
      uiPic = "Dish_unknown";
    return uiPic;

  }
  private string GetDishTextName(string dishName)
  {
    string s = dishName;
    // Under behaviour 13 the name is blank for the whole time, even while the real icon is still
    // visible.
    if (owner.Owner.specialBehavior == 6)
      s = "随便";
    else if (owner.Owner.specialBehavior == 13)
      s = "";
    return s;
  }
  public void ShowDishes(List<DishConfig> dishes)
  {
	  // StartShowDish has to run before RefreshDishes so that bShowDish is already true for this
	  // first draw.
	  StartShowDish();
    dishes2Show.Clear();
    dishes2Show.AddRange(dishes);
    RefreshDishes();
  }


  private void RefreshDishes()
  {
    if (dishes2Show.Count > 0)
    {
      // The atlas comes from the first dish alone and is applied to all six sprites, so every dish
      // in the list is looked up in that one atlas.
      var atlas = UIUtil.GetAtlasForDish(dishes2Show[0].id);
      dish1ForGroupA.atlas = atlas;
      dish1ForGroupB.atlas = atlas;
      dish2ForGroupB.atlas = atlas;
      dish1ForGroupC.atlas = atlas;
      dish2ForGroupC.atlas = atlas;
      dish3ForGroupC.atlas = atlas;
    }
    // An empty list matches no branch, so no group is switched and whatever was active stays
    // active.
    if (dishes2Show.Count == 1)
    {
      dishGroupA.SetActive(true);
      dishGroupB.SetActive(false);
      dishGroupC.SetActive(false);

      dish1ForGroupA.spriteName = GetDishSpriteName(dishes2Show[0].id);
      UpdateIconSize(dish1ForGroupA);
      dishName1ForGroupA.text = GetDishTextName(dishes2Show[0].Name);
    }
    else if (dishes2Show.Count == 2)
    {
      dishGroupA.SetActive(false);
      dishGroupB.SetActive(true);
      dishGroupC.SetActive(false);

      dish1ForGroupB.spriteName = GetDishSpriteName(dishes2Show[0].id);
      UpdateIconSize(dish1ForGroupB);
      dishName1ForGroupB.text = GetDishTextName(dishes2Show[0].Name);

      dish2ForGroupB.spriteName = GetDishSpriteName(dishes2Show[1].id);
      UpdateIconSize(dish2ForGroupB);
      dishName2ForGroupB.text = GetDishTextName(dishes2Show[1].Name);
    }
    else if (dishes2Show.Count == 3)
    {
      dishGroupA.SetActive(false);
      dishGroupB.SetActive(false);
      dishGroupC.SetActive(true);

      dish1ForGroupC.spriteName = GetDishSpriteName(dishes2Show[0].id);
      UpdateIconSize(dish1ForGroupC);
      dishName1ForGroupC.text = GetDishTextName(dishes2Show[0].Name);

      dish2ForGroupC.spriteName = GetDishSpriteName(dishes2Show[1].id);
      UpdateIconSize(dish2ForGroupC);
      dishName2ForGroupC.text = GetDishTextName(dishes2Show[1].Name);

      dish3ForGroupC.spriteName = GetDishSpriteName(dishes2Show[2].id);
      UpdateIconSize(dish3ForGroupC);
      dishName3ForGroupC.text = GetDishTextName(dishes2Show[2].Name);
    }
    else if (dishes2Show.Count > 3) //黑土豆特殊
    {
      // Counts repeats per id. For example, ids 5, 5, 5 and 7 give {5: 3, 7: 1}, which selects
      // layout B with labels ending in " X3" and " X1".
      Dictionary<int, int> countForDishes = new Dictionary<int, int>();
      foreach (var dish in dishes2Show)
      {
        if (!countForDishes.ContainsKey(dish.id))
        {
          countForDishes.Add(dish.id, 1);
        }
        else
        {
          countForDishes[dish.id] = countForDishes[dish.id] + 1;
        }
      }

      // With more than three distinct ids, no layout is switched and the loop below writes
      // nothing.
      if (countForDishes.Keys.Count == 1)
      {
        dishGroupA.SetActive(true);
        dishGroupB.SetActive(false);
        dishGroupC.SetActive(false);
      }
      else if (countForDishes.Keys.Count == 2)
      {
        dishGroupA.SetActive(false);
        dishGroupB.SetActive(true);
        dishGroupC.SetActive(false);
      }
      else if (countForDishes.Keys.Count == 3)
      {
        dishGroupA.SetActive(false);
        dishGroupB.SetActive(false);
        dishGroupC.SetActive(true);
      }

      // Slot order follows the dictionary's key enumeration, not the order of the list.
      for (int i = 0; i < countForDishes.Keys.Count; i++)
      {
        int dishId = countForDishes.Keys.ElementAt(i);
        // In this branch the config is fetched by id and the plain Dish_ sprite name is used, so
        // the specialBehavior overrides in GetDishSpriteName and GetDishTextName do not apply.
        DishConfig dish = App.Game.GDHolder.GetDishConfig(dishId);
        if (countForDishes.Keys.Count == 1)
        {
          if (i == 0)
          {
            dish1ForGroupA.spriteName = "Dish_" + dish.id;
            UpdateIconSize(dish1ForGroupA);
            dishName1ForGroupA.text = dish.Name + " X" + countForDishes[dishId];

          }
        }
        else if (countForDishes.Keys.Count == 2)
        {
          if (i == 0)
          {
            dish1ForGroupB.spriteName = "Dish_" + dish.id;
            UpdateIconSize(dish1ForGroupB);
            dishName1ForGroupB.text = dish.Name + " X" + countForDishes[dishId];
          }
          else if (i == 1)
          {
            dish2ForGroupB.spriteName = "Dish_" + dish.id;
            UpdateIconSize(dish2ForGroupB);
            dishName2ForGroupB.text = dish.Name + " X" + countForDishes[dishId];
          }
        }
        else if (countForDishes.Keys.Count == 3)
        {
          if (i == 0)
          {
            dish1ForGroupC.spriteName = "Dish_" + dish.id;
            UpdateIconSize(dish1ForGroupC);
            dishName1ForGroupC.text = dish.Name + " X" + countForDishes[dishId];
          }
          else if (i == 1)
          {
            dish2ForGroupC.spriteName = "Dish_" + dish.id;
            UpdateIconSize(dish2ForGroupC);
            dishName2ForGroupC.text = dish.Name + " X" + countForDishes[dishId];
          }
          else if (i == 2)
          {
            dish3ForGroupC.spriteName = "Dish_" + dish.id;
            UpdateIconSize(dish3ForGroupC);
            dishName3ForGroupC.text = dish.Name + " X" + countForDishes[dishId];
          }
        }
      }
    }

  }

  /// <summary>
  /// Scales the icon so its longer side is 70 while keeping the aspect ratio. A 140x100 sprite
  /// gives a ratio of 0.5 and a size of 70x50; a square sprite takes the width branch with the same
  /// result.
  /// </summary>
  private void UpdateIconSize(UISprite icon)
  {
    // Depends on RefreshDishes having set icon.atlas first. If the sprite is not in that atlas,
    // the icon keeps its current size.
    var spriteData = icon.atlas.GetSprite(icon.spriteName);
    if (spriteData != null)
    {
      float ratio = 0.0f;
      //宽高比大于1表示横向图片
      if (spriteData.height > spriteData.width)
      {
        ratio = 70.0f / spriteData.height;
      }
      else
      {
        ratio = 70.0f / spriteData.width;
      }
      icon.width = Mathf.FloorToInt(spriteData.width * ratio);
      icon.height = Mathf.FloorToInt(spriteData.height * ratio);
    }
  }

  /// <summary>
  /// The thresholds are exclusive, so exactly 0.6 shows yellow and exactly 0.3 shows red.
  /// </summary>
  public void SetMood(float ratio)
  {
    moodBar.value = ratio;
    if (ratio > 0.6f)
    {
      moodSprite.color = Color.green;
    }
    else if (ratio > 0.3f)
    {
      moodSprite.color = Color.yellow;
    }
    else
    {
      moodSprite.color = Color.red;
    }
  }

  /// <summary>
  /// Shows the first spicy pips in array order. With three pips, 2 lights the first two and hides
  /// nospicy, while 0 hides every pip and shows nospicy. A value above the array length logs an
  /// error and leaves the pips as they were.
  /// </summary>
  public void SetSpicy(int spicy)
  {
    if (spicy > spicies.Length)
    {
      Logger.LogError("Error! spicy is " + spicy);
      return;
    }
    int index = 0;
    for (index = 0; index < spicies.Length; index++)
    {
      spicies[index].enabled = false;
    }
    if (spicy == 0)
    {
      nospicy.enabled = true;
      return;
    }
    nospicy.enabled = false;
    for (index = 0; index < spicy; index++)
    {
      spicies[index].enabled = true;
    }
  }

  /// <summary>
  /// Works the same way as SetSpicy but has no separate "none" sprite, so 0 simply hides every ripe
  /// pip.
  /// </summary>
  public void SetRipe(int ripe)
  {
    if (ripe > ripes.Length)
    {
      Logger.LogError("Error! Ripe is " + ripe);
      return;
    }
    int index = 0;
    for (index = 0; index < ripes.Length; index++)
    {
      ripes[index].enabled = false;
    }
    for (index = 0; index < ripe; index++)
    {
      ripes[index].enabled = true;
    }
  }

  public void ShowDialog(string text, bool bAutoHide = true)
  {
    if (!gameObject.activeSelf)
    {
      gameObject.SetActive(true);
    }
    // The dialog text is not drawn by this frame. A non-auto-hide call only changes the wish
    // background tint and shows the special-customer hint, and an auto-hide call leaves both as
    // they are.
    if (!bAutoHide)
    {
      dialogDishWishBg.color = new Color(1.0f, 0.82f, 0.84f);
	    specialCustomerHint.gameObject.SetActive(true);
    }
  }

  public void ShowDishBoard()
  {
    dishBoardGroup.SetActive(true);
  }

  public void HideDishBoard()
  {
    dishBoardGroup.SetActive(false);
  }

  void Update()
  {
    transform.forward = camTrans.forward;

    CheckInvisibleDish();
  }

  void CheckInvisibleDish()
  {
    // A showDishDuration of 0 disables the timer. It fires once, because clearing bShowDish stops
    // any further counting.
    if (bShowDish && showDishDuration > 0)
    {
      timeAlreadyShowDish += Time.deltaTime;
      if (timeAlreadyShowDish >= showDishDuration)
      {
        bShowDish = false;
        RefreshDishes();
      }
    }
  }

  /// <summary>
  /// Starts true so that the first dish draw shows real icons before StartShowDish ever runs.
  /// </summary>
  private bool bShowDish = true;
  private float showDishDuration = 2f;

  private void StartShowDish()
  {
    bShowDish = true;
    // Only behaviour 13 gets a positive duration and a reset elapsed time; every other behaviour
    // sets the duration to 0, which turns the reveal timer off.
    if (owner.Owner.specialBehavior == 13)
    {
      showDishDuration = 2f;
      timeAlreadyShowDish = 0;
    }
    else
        showDishDuration = 0;
  }

    /// <summary>
    /// Replays both tweens from the start on each combo. CancelInvoke drops any pending hide, so
    /// each new combo keeps the group up for a fresh 1.5 seconds; a null comboGroup makes the call
    /// do nothing.
    /// </summary>
    public void ShowComboInfo(int comboCount)
    {
        if (comboGroup == null)
        {
            return;
        }
        comboGroup.SetActive(true);

        comboTs.ResetToBeginning();
        comboTa.ResetToBeginning();
        comboTs.PlayForward();
        comboTa.PlayForward();

        // Shows the localized combo prefix followed directly by the count, for example the prefix
        // and then 7.
        lb_combo.text = App.StringResCtrl.GetMutiText("ui_combo") + comboCount;
        CancelInvoke();
        Invoke("HideComboInfo", 1.5f);
    }

    private void HideComboInfo()
    {
        comboGroup.SetActive(false);
    }
}
