/*
 * Drives one building in the 2D city view, whose sprite sits on the parent object. On Start it
 * adds a resident icon, a bouncing own-shop icon and a coloured name plate beside it. A click
 * highlights the building with pulsing brightness and sends SelectBuildingMsg with buildingIndex,
 * unless a newbie guide step rejects it. The static shinningBuilding holds the highlighted
 * instance, so each new highlight switches the previous one off.
 */
using UnityEngine;

using Sandbox;

public class cityBuilding2D : MonoBehaviour
{
	public int buildingIndex;
	public int houseIndex;
	public bool bHouse = false;
	
	private SpriteRenderer spriteRender;
	
	private int shinningSpeed = 1;
	private int shinningSign = -1;
	private float minLum = 0.7f;
	private bool bShinning = false;
	
	private static cityBuilding2D shinningBuilding;
	
	private SpriteRenderer peopleIcon;
	
	private GameObject namePrefab;
	private UILabel nameLabel;
	private UISprite nameBg;
	public CityBuilding buildingInfo;
	
	private bool Shinning
	{
		get
		{
			return bShinning;
		}
		// Ignored until Start has found the parent's SpriteRenderer. Switching off restores white,
		// which undoes the dimming that Update applied.
		set{
			if(spriteRender == null)
			{
				return;
			}
			bShinning = value;
			
			if(bShinning)
			{
				shinningBuilding = this;
			}
			else
			{
				Color color		= new Color(1, 1, 1);
				spriteRender.color = color;
			}
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// Runs before the icon and name steps, which read spriteRender.sortingOrder to draw above
		// the building.
		spriteRender 	= transform.parent.gameObject.GetComponent<SpriteRenderer>();
		CheckToShowNPCDatingIcon();
		CheckToShowShopIcon();
		ShowName();
	}
	
	/// <summary>
	/// Safe to repeat: the resident icon is reused, and the shop icon is skipped once a child named
	/// MyShopIndicator exists.
	/// </summary>
	public void Refresh()
	{
		this.CheckToShowNPCDatingIcon();
		this.CheckToShowShopIcon();
	}
	/// <summary>
	/// Both stay null for building types without a name plate, which makes this a no-op.
	/// </summary>
	public void ShowName(bool bShow)
	{
		if (nameLabel != null)
		{
			nameLabel.enabled = bShow;
		}
		if (nameBg != null)
		{
			nameBg.enabled = bShow;
		}
	}
	
	/// <summary>
	/// Requires the label that ShowName created on Start.
	/// </summary>
	public void RefreshName()
	{
		this.nameLabel.text = this.buildingInfo.name;
	}
	
	void CheckToShowNPCDatingIcon()
	{
		bool bChatting		= false;
		
		// Shows the icon when any resident of any block in city 0 is currently at this building in
		// the block being displayed.
		City city = App.Game.World.GetCityByID(0);
		
		//判断户外
		for (int i = 0; i < city.blockList.Count; ++i)
		{
			foreach(int charID in city.blockList[i].residentList)
			{
				Sandbox.Character ch = App.Game.World.GetCharacterByID(charID);
				if(ch.currentLocation.blockID == CityBlockFrame.blockToShowDetail.blockID
					&& ch.currentLocation.buildingID == this.buildingIndex)
				{
					// A character who cannot move counts only as a hospital patient in a hospital
					// or a prisoner at the police building. Either way the break ends this block's
					// resident list, and the outer loop continues with the next block.
					if (ch.CanMove() == false)
					{
						if (buildingInfo.buildingType == CityBuildingType.hospital && ch.specialStatus == GameConfig.StatusHospital)
						{
							bChatting	= true;
							break;
						}
						if (buildingInfo.buildingType == CityBuildingType.police && ch.specialStatus == GameConfig.StatusPrison)
						{
							bChatting	= true;
							break;
						}
						break;
					}
					else
					{
						bChatting		= true;
						break;
					}
				}
			}
		}
		
		if (bChatting)
		{
			// Created the first time it is needed and only toggled after that. Its sorting order
			// sits 100 above the building so it draws on top.
			if(peopleIcon == null)
			{
				GameObject goPresonIcon = GameObject.Instantiate(UnityEngine.Resources.Load("CityTile/residentIcon")) as GameObject;
			goPresonIcon.transform.parent = this.transform.parent;
			goPresonIcon.transform.localPosition = new Vector3(1.2f, 0.45f, 0);
				
				peopleIcon		= goPresonIcon.GetComponent<SpriteRenderer>();
				peopleIcon.sortingOrder = spriteRender.sortingOrder + 100;
			}
			else
			{
				peopleIcon.enabled = true;
			}
		}
		else
		{
			if(peopleIcon != null)
			{
				peopleIcon.enabled = false;
			}
		}
	}
	
	void ShowName()
	{
		// Only types in showNameMin..showNameMax, inclusive, get a name plate.
		if (buildingInfo.buildingType < CityBuildingType.showNameMin || buildingInfo.buildingType > CityBuildingType.showNameMax)
		{
			return;
		}
		
		
		if (namePrefab == null)
		{
			namePrefab = App.ResourceMgr.LoadRes("CityTile/buildingName") as GameObject;
		}
		
		GameObject goName = GameObject.Instantiate (namePrefab) as GameObject;
		goName.transform.parent = this.transform.parent;
		goName.transform.localPosition = new Vector3 (0.8f, 0.17f, 0);
		goName.transform.localScale = new Vector3 (0.01f, 0.01f, 0.01f);
		Transform labelNode = goName.transform.Find ("bg/Label");
		if (labelNode != null)
		{
			UILabel label = labelNode.GetComponent<UILabel>();
			nameLabel = label;
			label.text = buildingInfo.name;
		}
						
		Transform bgNode = goName.transform.Find ("bg");
		
		if (bgNode != null)
		{
			UISprite bgSprite		= bgNode.GetComponent<UISprite>();
			nameBg = bgSprite;
			
			// Categories are tested in order and the first match sets the colour. Cafes split on
			// player ownership or availability for player use.
			if (CityBuilding.IsItemShop(buildingInfo.buildingType))
			{
				bgSprite.color	= new Color(0x13 / 255.0f, 0x5D / 255.0f, 0x80 / 255.0f);
			}
			else if (CityBuilding.IsServiceBuilding(buildingInfo.buildingType))
			{
				bgSprite.color	= new Color(0x6A / 255.0f, 0x26 / 255.0f, 0x90 / 255.0f);
			}
			else if (CityBuilding.IsCafe(buildingInfo.buildingType))
			{
				if (buildingInfo.bPlayerShop || buildingInfo.bIdleForPlayerUse)
				{
					bgSprite.color	= new Color(0xC8 / 255.0f, 0x2B / 255.0f, 0x21 / 255.0f);
				}
				else
				{
					bgSprite.color	= new Color(0xCD / 255.0f, 0x58 / 255.0f, 0x18 / 255.0f);
				}
			}
			else
			{
				bgSprite.color	= new Color(0x1E / 255.0f, 0x1E / 255.0f, 0x1E / 255.0f);
			}
		}
	}
	
	void CheckToShowResidentIcon()
	{
		if(this.buildingIndex < 0) return;
		bool bShowInCity = false;
		if(CityBlockFrame.blockToShowDetail != null)
		{
			for(int i = 0; i < CityBlockFrame.blockToShowDetail.residentList.Count; i++)
			{
				int chrID = CityBlockFrame.blockToShowDetail.residentList[i];
				if(App.Game.World.GetCharacterByID(chrID).homeLocation.buildingID == this.buildingIndex)
				{
					bShowInCity = true;
					break;
				}
			}
		}
		
		if(bShowInCity){
			GameObject goIcon = GameObject.Instantiate(Resources.Load("CityTile/residentIcon")) as GameObject;
			goIcon.transform.parent = this.transform.parent;
			goIcon.transform.localPosition = new Vector3(1.2f, 0.45f, 0);
			
			SpriteRenderer sr = goIcon.GetComponent<SpriteRenderer>();
			
			sr.sortingOrder = spriteRender.sortingOrder + 100;
		}
	}
	
	void CheckToShowShopIcon()
	{
		if(this.buildingIndex < 0) return;
		
		// The indicator is given this name when it is created, so finding it means the building is
		// already marked.
		if(transform.parent.Find("MyShopIndicator") != null)
		{
			return;
		}
		
		//用于判断是否是商品销售店面
		DataSysUser dataSys = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
		{
			// Marks the building once for each shop of the player's company located at this block
			// and building index.
			for (int i = 0; i < dataSys.viewUser.myCompany.allShops.Count; ++i)
			{
				PBViewShop shopInfo = dataSys.viewUser.myCompany.allShops[i];
				{
					if(shopInfo.blockID == CityBlockFrame.blockToShowDetail.blockID 
						&& shopInfo.buildingID == this.buildingIndex
						)
					{
						//添加可视化小图标					
						GameObject goShopIndicator = GameObject.Instantiate(Resources.Load("CityTile/shopIcon")) as GameObject;
						goShopIndicator.name = "MyShopIndicator";
						goShopIndicator.transform.parent = this.transform.parent;
						goShopIndicator.transform.localPosition = new Vector3(0.8f, 0.65f, 0);
						
						SpriteRenderer sr = goShopIndicator.GetComponent<SpriteRenderer>();
						
						sr.sortingOrder = spriteRender.sortingOrder + 100;
						
						// Bounces between local y 0.65 and 0.75, taking 0.5 seconds each way and
						// repeating.
						iTween.MoveTo(goShopIndicator, iTween.Hash(
							"y", 0.75f, 
							"islocal", true, //是相对于父物体的坐标
							"easetype", iTween.EaseType.easeInOutCubic, 
							"looptype", iTween.LoopType.pingPong,
							"time", 0.5f,
							"oncomplete", "OnTweenComplete" //完成时调用的函数
							)
						);
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(bShinning == false || spriteRender == null)
		{
			return;
		}
		// While the dating-at-building frame is open, the highlight is dropped here and on any
		// other shining building.
		if(App.Game.GUIFrameMgr.IsActive(GUIFrameID.DatingAtBuildingFrame))
		{
			if (shinningBuilding != null && shinningBuilding != this)
			{
				shinningBuilding.Shinning	= false;
			}
			
			Shinning = false;
		}
	
		// The red channel serves as brightness, since all three channels are kept equal.
		float alpha = spriteRender.color.r;
		
		alpha		+= Time.deltaTime * shinningSpeed * shinningSign;
		// The sign flips at the ends, so brightness swings between about 0.7 and 1. For example,
		// 0.72 with a -0.03 step gives 0.69, which is drawn this frame before the building
		// brightens again.
		if (alpha >= 1)
		{
			shinningSign	= -1;
		}
		else if (alpha <= minLum)
		{
			shinningSign	= 1;
		}
		
		Color color		= new Color(alpha, alpha, alpha);
		spriteRender.color = color;
	}
	
	void OnMouseUpAsButton()
	{
		// Clicks are ignored while a building detail is open, while the market frame is active, or
		// while the pointer is over a UI object other than UIRoot.
		if (CityBlockFrame.currentBuildingIdToShowDetail >= 0)
		{
			return;
		}
		
		if (App.Game.GUIFrameMgr.IsActive(GUIFrameID.MarketFrame))
		{
			return;
		}
		
		if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<UIRoot>() == null)
		{
			return;
		}
		
		DoClick();
	}
	
	/// <summary>
	/// bOnlyShine highlights the building without sending the selection message.
	/// </summary>
	public void DoClick(bool bOnlyShine = false)
	{
		// During a newbie guide, only the building the current step expects goes on, and the click
		// advances the guide. Other clicks return without highlighting.
		if( App.Game.NewbieGuideMgr.IsDoingGuide)
		{
			if(App.Game.NewbieGuideMgr.bGuideFromUIHelp)
			{
				if(App.Game.NewbieGuideMgr.ActiveNewbieGuide.PassType == 11)
				{
					// The arrow target name holds the expected building type as an integer. Other
					// UI-help pass types are not gated.
					int buildingTypeGuide = int.Parse(App.Game.NewbieGuideMgr.ActiveNewbieGuide.mArrow.mNameTarget);
					if(buildingInfo.buildingType == buildingTypeGuide)
					{
						App.Game.NewbieGuideMgr.NextStep();
					}
					else
					{
						return;
					}
				}
			}
			else
			{
				// Each branch pairs a building type or a literal building name with a guide index
				// or guide id.
				if(buildingInfo.buildingType == CityBuildingType.ingredientShop)
				{
					if(App.Game.NewbieGuideMgr.ActiveIndex == 4)
					{
						App.Game.NewbieGuideMgr.NextStep();
					}
					else
					{
						return;
					}
				}
				else if(buildingInfo.name == "空闲" && (App.Game.NewbieGuideMgr.ActiveIndex == 7 ))
				{
					App.Game.NewbieGuideMgr.NextStep();
				}
				else if(buildingInfo.name == "我的店铺" && (App.Game.NewbieGuideMgr.ActiveIndex == 14 ))
				{
					App.Game.NewbieGuideMgr.NextStep();
				}
				else if(App.Game.NewbieGuideMgr.CurrentNewbieGuideGid == 52040 && 
					(buildingInfo.buildingType == CityBuildingType.library)
					)
				{
					App.Game.NewbieGuideMgr.NextStep();
				}
				else
				{
					return;
				}
			}
		}
		
		if (shinningBuilding != null && shinningBuilding != this)
		{
			shinningBuilding.Shinning	= false;
		}
		
		Shinning			= true;
		
		if (bOnlyShine)
		{
			return;
		}
		
		
		QuickParamMsg msg = new QuickParamMsg("SelectBuildingMsg");
		msg._int = this.buildingIndex;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(msg);
	}
}
