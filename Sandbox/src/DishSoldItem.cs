/*
 * Sold-dish card. Its layout matches the proficiency card, but the icon is 50 units and the label
 * shows the sold count. The proficiency bar is set straight to its target. When an
 * EffectForNumberChange is attached, it counts from 0 to the sold count. A level-up shows a badge
 * and posts the same phone message as the proficiency card.
 */
using UnityEngine;
using Sandbox;

public class DishSoldItem : MonoBehaviour {
	int dishId;
	public UILabel dishName;
	public UISprite bg;
	public UISprite dishIcon;
	public UnityEngine.GameObject[] levels = null;
	public UISlider proficencyPercent;
	public UISprite percentFg;
	public UISprite sp_levelup;
	public UILabel lb_count;
	public UILabel lb_exp;
	float animationDelay = 1f;
	float iconDimension = 50;

	private int proficiency;
	private Sandbox.DishLearned dishLearnStatus;

	private float timeSincePlayAnim = 0;
	private bool bPlayPercentAnim = false;

	private float destPercent = 0f;
	public EffectForNumberChange anim_exp;

	void Awake()
	{
		proficencyPercent.value = 0;
	}

	public void Init(DishConfig cfg, int count, DishLearned dishLearnStatus, bool bLevelUp)
	{
		this.dishId = cfg.id;
		
		lb_count.text = "售出: " + count;
		
		if (cfg != null)
		{
			dishName.text = cfg.Name;
			
			if (bg != null)
			{
				bg.color = UIUtil.GetRarenessColor(cfg.rareness);
			}
			
			if (dishIcon != null)
			{
				string dishIconSpriteName = "Dish_" + dishId;
				dishIcon.spriteName = dishIconSpriteName;
				NGUIAtlas atlas = UIUtil.GetAtlasForDish(dishId);
				UISpriteData spriteData = atlas.GetSprite(dishIconSpriteName);
				if (spriteData != null)
				{
					dishIcon.atlas = atlas;
					float scale = 1;
					// The longer side is scaled to 50. A 100x50 sprite gets scale 0.5 and becomes
					// 50x25.
					if (spriteData.height > spriteData.width)
					{
						scale = (iconDimension / spriteData.height);
					}
					else
					{
						scale = (iconDimension / spriteData.width);
						
					}
					
					dishIcon.width = Mathf.FloorToInt(spriteData.width * scale);
					dishIcon.height = Mathf.FloorToInt(spriteData.height * scale);
				}
			}
		}
		
		
		this.dishLearnStatus = dishLearnStatus;
		int currentLevel = GameConfig.GetDishProficencyLevel(this.dishLearnStatus.proficiency);
		// The bar fraction is current proficiency over the next level's threshold. This card
		// stores destPercent and sets the bar to it directly.
		int goal = GameConfig.GetNextProficencyLevelValue(currentLevel + 1);
		
		// Levels outside the levels array leave every marker as it was.
		if (currentLevel >= 0 && currentLevel < levels.Length) {
			for (int i = 0; i < levels.Length; i++)
			{
				if (i == currentLevel)
				{
					levels[i].SetActive(true);
				}
				else
				{
					levels[i].SetActive(false);
				}
			}
		}
		
		// Multiplying by 1f forces float division. Proficiency 45 with a goal of 60 gives 0.75,
		// where integer division would give 0.
		float percent = 1f * this.dishLearnStatus.proficiency / goal;
		
		destPercent = percent;
		proficencyPercent.value = destPercent;
		
		
		percentFg.color = new Color(bg.color.r * 0.5f, bg.color.g * 0.5f, bg.color.b * 0.5f, 1);

		// anim_exp is optional, so cards without it show no counting effect.
		if (anim_exp != null)
		{
			anim_exp.Init(0, count);
		}
		
		if (bLevelUp) {
			sp_levelup.gameObject.SetActive(true);
			// The message reports currentLevel, which was computed from the proficiency passed in.
			string toastMsg = GameConfig.highLightColorCode + cfg.Name + "[-]" + "的造诣等级升至" + GameConfig.highLightColorCode + currentLevel + "[-]" + "级";
			(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).AddPhoneMsg(-3, App.Game.World.lastDate_year, App.Game.World.lastDate_month, App.Game.World.lastDate_day, toastMsg);
		}
	}


}
