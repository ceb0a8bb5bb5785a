/*
 * Shows one dish's result card: name, count, rareness-colored background, icon fitted into 70
 * units, the active proficiency marker and a progress bar. The bar fills toward proficiency
 * divided by the next level's threshold. Init sets that target, and two seconds later an Invoke
 * enables the animation. Update then waits animationDelay more seconds and grows the bar by frame
 * time until it reaches the target. On level-up the card shows a badge and posts a phone message
 * through the user data system, dated with the world's last date.
 */
using UnityEngine;
using Sandbox;


public class DishProficencyItem : MonoBehaviour {
	int dishId;
	public UILabel dishName;
	public UISprite bg;
	public UISprite dishIcon;
	public UnityEngine.GameObject[] levels = null;
	public UISlider proficencyPercent;
	public UISprite percentFg;
	public UISprite sp_levelup;
	public UILabel lb_count;
	float animationDelay = 1;
	float iconDimension = 70;

	private int proficiency;
	private DishLearned dishLearnStatus;


	private float timeSincePlayAnim = 0;
	private bool bPlayPercentAnim = false;

	private float destPercent = 0f;

	/// <summary>
	/// The bar starts empty so the animation in Update grows it from zero.
	/// </summary>
	void Awake()
	{
		proficencyPercent.value = 0;
	}





	public void Init(DishConfig cfg, int count, DishLearned dishLearnStatus, bool bLevelUp)
	{
		this.dishId = cfg.id;

		lb_count.text = "X" + count;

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
		// The goal is the threshold of the next level. Proficiency 30 with a goal of 100 gives a
		// bar target of 0.3.
		int goal = GameConfig.GetNextProficencyLevelValue(currentLevel + 1);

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

		float percent = 1f * this.dishLearnStatus.proficiency / goal;

		destPercent = percent;


		// The bar foreground is the background color at half strength with full alpha, so bg must
		// be assigned here even though it was null-checked above.
		percentFg.color = new Color(bg.color.r * 0.5f, bg.color.g * 0.5f, bg.color.b * 0.5f, 1);

		// Invoke finds the method by its name string, so renaming PendingShowAnim stops the
		// animation from starting.
		Invoke ("PendingShowAnim", 2);

		if (bLevelUp) {
			sp_levelup.gameObject.SetActive(true);
			string toastMsg = GameConfig.highLightColorCode + cfg.Name + "[-]" + "的造诣等级升至" + GameConfig.highLightColorCode + currentLevel + "[-]" + "级";
			(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).AddPhoneMsg(-3, App.Game.World.lastDate_year, App.Game.World.lastDate_month, App.Game.World.lastDate_day, toastMsg);
		}
	}

	void PendingShowAnim()
	{
		bPlayPercentAnim = true;
	}

	void Update()
	{
		if (!bPlayPercentAnim)
		{
			return;
		}
		timeSincePlayAnim += Time.deltaTime;

		// The bar grows by 1.0 per second of frame time. A 0.3 target is reached about 0.3 s after
		// the 1 s delay, roughly 3.3 s after Init.
		if (timeSincePlayAnim > animationDelay)
		{
			proficencyPercent.value += Time.deltaTime;
			// Overshoot is clamped to the exact target and the animation flag is cleared, so
			// Update returns early afterwards.
			if (proficencyPercent.value >= destPercent)
			{
				proficencyPercent.value = destPercent;
				bPlayPercentAnim = false;
			}
		}

	}

}
