/*
 * Drives the city block detail screen. Awake builds the block navigation list from the world's
 * city 0 and builds the building-name filter list, and Start titles the screen with the block held
 * in CityBlockFrame.blockToShowDetail. InitNPCInBuildingList fills the building panel for one
 * building of that block: description text, action button, texture, owner card and presence
 * labels. It also writes CityBlockFrame.bSpecialStatusPeopleHere. The remaining methods toggle the
 * map and option panels, slide the bottom bar, rebuild the resident cards, and build the new-shop
 * type picker once, storing its default in CityBlockFrame.newShopType.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Sandbox;

public class CityBlockFrameWrapper : MonoBehaviour
{
    /// <summary>
    /// Starts true, matching a bar that is shown at first; SwithBottomBarVisible flips it before it
    /// picks the tween direction.
    /// </summary>
    private bool bBottomBarVisible = true;

    cityTileMap cityMap;

    public GameObject roleList;
    public GameObject roleBasicInfoItem;
    public UIGrid roleBaiscInfoGrid;

    public UILabel cityBlockName;
    public UILabel buildingName;
    public UITexture buildingTexture;
    public UILabel residentLabel;
    public UILabel peopleHereLabel;

    public GameObject openNewShop; 
        
    public UIGrid mapGrid;
    public GameObject mapItemPrefab;
    public GameObject mapGroup;

    public CityBlockNPCBasicInfoItem buildingOwner;

    public UIGrid optionGrid;
    public GameObject optionItemPrefab;
    public GameObject optionGroup;

    public UILabel buildingDetailLabel;

    public GameObject shoppingBtn;
    public UILabel shoppingBtnLabel;

    public UILabel speicalInfoLabel;

    public TweenPosition tp_BottomBtns;
    public UISprite switcnBtnSprite;


    public GameObject NewShopTypeGroupGO;
    public UIGrid shopTypeGrid;
    public GameObject shopTypePrefab;
    /// <summary>
    /// Filled only by AddShopTypeItem. The picker items are built once, guarded by
    /// shopTypesInitialized, and reused each time the picker opens again.
    /// </summary>
    List<ShopTypeItem> shopTypeItems = new List<ShopTypeItem>();
    bool shopTypesInitialized = false;

    void Awake()
    {
        // cityMap may stay null when no "cityMap" object exists; the map's functions check for that.
        GameObject obj = GameObject.Find("cityMap");
        if (obj != null)
        {
            cityMap = obj.GetComponent<cityTileMap>();
        }
        // The role list starts hidden; InitNPCInBuildingList shows it once a building is chosen.
        roleList.SetActive(false);
        InitCityBlocks();
        InitBuildingNameOptions();
        // When UIUtil.IsIOSBangScreen reports true, the block title moves 44 units down on y, so a
        // y of 300 becomes 256.
        if (UIUtil.IsIOSBangScreen())
        {
            var pos = cityBlockName.transform.localPosition;
            pos.y = pos.y - 44;
            cityBlockName.transform.localPosition = pos;
        }
    }

    void Start()
    {
        DataSysUser data = App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser;
        // CityBlockFrame.blockToShowDetail must already be set when this frame starts, because it
        // is read here without a null check.
        string actualName = CityBlockFrame.blockToShowDetail.blockName;
        
        cityBlockName.text = actualName;
    }

    void InitCityBlocks()
    {
        // City 0 supplies the blocks, and one map item is made per block in blockList order.
        City mainCity = App.Game.World.GetCityByID(0);
        foreach (CityBlock block in mainCity.blockList)
        {
            GameObject mapBlockItemGO = GameObject.Instantiate(mapItemPrefab) as GameObject;
            mapBlockItemGO.transform.parent = mapGrid.transform;
            CityMapBlockItem mapBlockItem = mapBlockItemGO.GetComponent<CityMapBlockItem>();
            // The item's message carries the block ID, and the GameObject is named "block" plus
            // that ID, e.g. "block3", so entries can be told apart.
            mapBlockItem.msg.msgData = block.blockID;
            mapBlockItem.SetNameText(block.blockName);
            
            mapBlockItemGO.name = "block" + block.blockID.ToString();
        }
        // Reposition runs once after all children are added, so the grid lays them out in a single
        // pass.
        mapGrid.Reposition();
    }

    void HideBuildingInfo()
    {
        if (roleList.activeSelf)
        {
            roleList.SetActive(false);
        }
    }

    void RefreshMapTiles()
    {
        if (cityMap != null)
        {
            cityMap.RefreshTiles();
        }
    }

    void InitBuildingNameOptions()
    {
        // IDs and names are parallel arrays of equal length, so entry i pairs id i with name i;
        // the id travels in the item's msgData.
        int[] optionIDs = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        string[] optionNames = new string[] { "显示全部", "隐藏全部", "食材店", "精品店", "图书馆", "警局", "医院", "商城", "人才市场", "餐厅" };
        for (int i = 0; i < optionIDs.Length; i++)
        {
            int id = optionIDs[i];
            GameObject optionItemGO = GameObject.Instantiate(optionItemPrefab) as GameObject;
            optionItemGO.transform.parent = optionGrid.transform;
            CityMapBlockItem optionItem = optionItemGO.GetComponent<CityMapBlockItem>();
            optionItem.msg.msgData = id;
            optionItem.SetNameText(optionNames[i]);
        }
        optionGrid.Reposition();
    }

    /// <summary>
    /// Forwards the option id to the map, and does nothing when Awake found no map.
    /// </summary>
    void ShowBuildingName(int option)
    {
        if (cityMap != null)
        {
            cityMap.ShowBuildingNames(option);
        }
    }
    void RefreshBuildingName(CityBuilding building)
    {
        if (cityMap != null)
        {
            cityMap.RefreshBuildingName(building);
        }
    }


    /// <summary>
    /// Fills the building panel for buildingID in the block held by
    /// CityBlockFrame.blockToShowDetail. The new-shop button is hidden first and shown again below
    /// only when an owner is found for a building idle for player use.
    /// </summary>
    public void InitNPCInBuildingList(int buildingID)
    {
        openNewShop.SetActive(false);

        CityBuilding building = CityBlockFrame.blockToShowDetail.GetBuilding(buildingID);

        buildingName.text = "building " + building.x + ", " + building.y + " 类型 " + building.buildingType;
        buildingName.text = building.name;
        // Cleared first, so building types that match none of the tests below show no description.
        buildingDetailLabel.text = "";
        if (building.buildingType == CityBuildingType.ingredientShop)
        {
            buildingDetailLabel.text = "这里出售各种食材";
        }
        else if (building.buildingType == CityBuildingType.itemShop)
        {
            buildingDetailLabel.text = "这里出售服饰和特殊物品";
        }
        else if (building.buildingType ==CityBuildingType.giantShop)
        {
            buildingDetailLabel.text = "这里人来人往，热闹非凡";
        }
        else if (building.buildingType == CityBuildingType.woods ||
            building.buildingType == CityBuildingType.flower ||
            building.buildingType == CityBuildingType.fountain)
        {
            buildingDetailLabel.text = "免费的休闲场所";
        }
        else if (building.buildingType == CityBuildingType.cafe1 ||
            building.buildingType == CityBuildingType.cafe2 ||
            building.buildingType == CityBuildingType.cafe3)
        {
            buildingDetailLabel.text = "来这里用餐的人们络绎不绝";
        }
        else if (building.buildingType == CityBuildingType.apartment ||
            building.buildingType == CityBuildingType.villa)
        {
            buildingDetailLabel.text = "私人宅邸，非请勿进";
        }
        else if (building.buildingType == CityBuildingType.police)
        {
            buildingDetailLabel.text = "为人民服务";
        }
        else if (building.buildingType == CityBuildingType.hospital)
        {
            buildingDetailLabel.text = "好多白衣天使";
        }
        else if (building.buildingType == CityBuildingType.mall)
        {
            buildingDetailLabel.text = "这里有各种娱乐设施";
        }
        else if (building.buildingType == CityBuildingType.library)
        {
            buildingDetailLabel.text = "知识就是力量";
        }

        // A building idle for player use replaces any type description with a rent line, built
        // from the user data's new-shop rent.
        if (building.bIdleForPlayerUse)
        {
            int rent =(App.Game.DataMgr.GetDataSys(DataSys.User) as DataSysUser).GetNewShopRent();
            buildingDetailLabel.text = "旺铺招租，租金 " + rent +"/月";
        }
        
        // Item shops always get a button label, cafes get one only when they are not a player
        // shop, and a villa gets one only when its owner is 0.
        bool tempShoppingBtnActive = false;
        shoppingBtnLabel.text = "";

        if (CityBuilding.IsItemShop(building.buildingType) ||
            (CityBuilding.IsCafe(building.buildingType) && !building.bPlayerShop))
        {
            if (CityBuilding.IsItemShop(building.buildingType))
            {
                shoppingBtnLabel.text = "购  物";
            }
            else if (CityBuilding.IsCafe(building.buildingType))
            {
                shoppingBtnLabel.text = "用  餐";
            }
        }
        else if (building.buildingType ==  CityBuildingType.mall)
        {
            shoppingBtnLabel.text = "老虎机";
        }
        else if (building.buildingType == 	CityBuildingType.police)
        {
            shoppingBtnLabel.text = "探监";
        }
        else if (building.buildingType == CityBuildingType.library)
        {
            shoppingBtnLabel.text = "料理书屋";
        }
        else if (building.buildingType == 	CityBuildingType.hospital)
        {
            shoppingBtnLabel.text = "病房";
        }
        else if (building.buildingType == CityBuildingType.giantShop)
        {
            shoppingBtnLabel.text = "人才市场";
        }

        else if (building.buildingType == CityBuildingType.villa && building.owner == 0)
        {
            shoppingBtnLabel.text = "购买";
        }

        // The button shows only when a label was chosen and the building is not up for rent. Every
        // label set above has at least two characters, so an empty label keeps the button hidden.
        if (shoppingBtnLabel.text.Length > 1 && !building.bIdleForPlayerUse)
        {
            tempShoppingBtnActive = true;
        }

        shoppingBtn.SetActive(tempShoppingBtnActive);

        // Old owner and resident cards are removed before anything new is added.
        ClearNPCList();
        // A negative building ID hides the role list and returns before the texture and owner
        // sections run.
        if (buildingID < 0)
        {
            if (roleList.activeSelf)
            {
                roleList.SetActive(false);
            }
            return;
        }
        string triggerName = "";
        // The texture name is the building type plus one, padded to two digits: type 4 gives "05"
        // and loads City/building05, while type 12 gives "13".
        int buildingTriId = building.buildingType + 1;
        if (buildingTriId >= 10)
        {
            triggerName = "" + buildingTriId;
        }
        else
        {
            triggerName = "0" + buildingTriId;
        }


        var buildingTex2d =
            Resources.Load("City/building" + triggerName) as Texture2D;
        buildingTexture.mainTexture = buildingTex2d;
        // The texture is shown at 1.3 times its pixel size, rounded down, so a 200 by 150 texture
        // becomes 260 by 195.
        buildingTexture.width = Mathf.FloorToInt(buildingTex2d.width * 1.3f);
        buildingTexture.height = Mathf.FloorToInt(buildingTex2d.height * 1.3f);

        TweenScale twScale = buildingTexture.GetComponent<TweenScale>();
        // Restarting the scale tween replays the pop-in each time a building is opened.
        twScale.ResetToBeginning();
        twScale.Play();

        if (CityBlockFrame.blockToShowDetail != null)
        {


            // In block 1, a player shop shows the own-building text and no owner card. In other
            // blocks it shows the owner's card and owner type, plus the new-shop button when the
            // building is idle for player use.
            if (building.bPlayerShop)
            {
                buildingOwner.gameObject.SetActive(false);
                if (CityBlockFrame.blockToShowDetail.blockID == 1)
                {
                    residentLabel.text = "这是自有建筑";
                }
                else
                {
                    Sandbox.Character charInFirstBlock = App.Game.World.GetCharacterByID(building.owner);
                    if (charInFirstBlock != null)
                    {
                        if (!roleList.activeSelf)
                        {
                            roleList.SetActive(true);
                        }
                        if (!buildingOwner.gameObject.activeSelf)
                        {
                            buildingOwner.gameObject.SetActive(true);
                        }
                        residentLabel.text = building.GetOwnerType();
                        buildingOwner.Init(charInFirstBlock);


                        if (building.bIdleForPlayerUse)
                        {
                            openNewShop.SetActive(true); 
                        }


                    }
                }
            }
            else
            {
                // A building that is not a player shop shows the owner card when the owner ID
                // resolves to a character. Otherwise the resident text is cleared and the card is
                // hidden.
                Sandbox.Character charInFirstBlock = App.Game.World.GetCharacterByID(building.owner);
                if (charInFirstBlock != null)
                {
                    if (!roleList.activeSelf)
                    {
                        roleList.SetActive(true);
                    }
                    if (!buildingOwner.gameObject.activeSelf)
                    {
                        buildingOwner.gameObject.SetActive(true);
                    }
                    residentLabel.text = building.GetOwnerType();
                    buildingOwner.Init(charInFirstBlock);

                    if (building.bIdleForPlayerUse)
                    {
                        openNewShop.SetActive(true); 
                    }
                }
                else
                {
                    residentLabel.text = "";
                    if (buildingOwner.gameObject.activeSelf)
                    {
                        buildingOwner.gameObject.SetActive(false);
                    }

                }

                
            }



        }
        // The role list ends visible on every path that reaches this point.
        if (!roleList.activeSelf)
        {
            roleList.SetActive(true);
        }

        // The here-label shows when any resident of any block in city 0 is currently in this
        // block's building given by CityBlockFrame.currentBuildingIdToShowDetail.
        peopleHereLabel.enabled = false;
        Sandbox.Character player = App.Game.World.GetCharacterByID(196);
        City cityMain = App.Game.World.GetCityByID(0);
        for (int j = 0; j < cityMain.blockList.Count; j++)
        {
            foreach (int npcId in cityMain.blockList[j].residentList)
            {
                Sandbox.Character residentNPC = App.Game.World.GetCharacterByID(npcId);
                if (residentNPC.currentLocation.blockID == CityBlockFrame.blockToShowDetail.blockID &&
                    residentNPC.currentLocation.buildingID == CityBlockFrame.currentBuildingIdToShowDetail)
                {
                    peopleHereLabel.enabled = true;
                    // The break ends only the current block's resident scan. Later blocks are
                    // still checked, but they can only set the label to enabled again.
                    break;
                }
            }
        }

        // This static flag is shared with CityBlockFrame. It is reset here and set to true only
        // when a police building holds a resident with specialStatus 4, or a hospital holds one
        // with specialStatus 3.
        CityBlockFrame.bSpecialStatusPeopleHere = false;
        for (int j = 0; j < cityMain.blockList.Count; j++)
        {
            foreach (int npcId in cityMain.blockList[j].residentList)
            {
                Sandbox.Character residentNPC = App.Game.World.GetCharacterByID(npcId);
                if (residentNPC.currentLocation.blockID == CityBlockFrame.blockToShowDetail.blockID
                    && residentNPC.currentLocation.buildingID == CityBlockFrame.currentBuildingIdToShowDetail)
                {
                    if (building.buildingType == CityBuildingType.police && residentNPC.specialStatus == 4)
                    {
                        speicalInfoLabel.text = "目前有人正在羁押";
                        CityBlockFrame.bSpecialStatusPeopleHere = true;
                        break;
                    }
                    else if (building.buildingType == CityBuildingType.hospital && residentNPC.specialStatus == 3)
                    {
                        speicalInfoLabel.text = "目前有人正在住院";
                        CityBlockFrame.bSpecialStatusPeopleHere = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds one card per ID in the shown block's resident list, in list order; when no block is
    /// set, the list is only cleared.
    /// </summary>
    public void InitNPCList()
    {
        ClearNPCList();
        if (CityBlockFrame.blockToShowDetail != null)
        {
            for (int i = 0; i < CityBlockFrame.blockToShowDetail.residentList.Count; i++)
            {
                int npcId = CityBlockFrame.blockToShowDetail.residentList[i];
                Sandbox.Character residentNPC = App.Game.World.GetCharacterByID(npcId);
                AddNPCBaiscInfoItem(residentNPC);
            }
        }
    }

    void AddNPCBaiscInfoItem(Sandbox.Character npc)
    {
        GameObject npcItemGO = GameObject.Instantiate(roleBasicInfoItem) as GameObject;
        CityBlockNPCBasicInfoItem npcDetail = npcItemGO.GetComponent<CityBlockNPCBasicInfoItem>();
        npcDetail.Init(npc);
        npcItemGO.transform.parent = roleBaiscInfoGrid.transform;
        npcItemGO.transform.localPosition = new Vector3(0, 0, 0);
        npcItemGO.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount stays steady during the loop.
    /// DetachChildren then takes the dying items off the grid at once, so Reposition lays out an
    /// empty grid.
    /// </summary>
    void ClearNPCList()
    {
        for (int i = 0; i < roleBaiscInfoGrid.transform.childCount; i++)
        {
            Destroy(roleBaiscInfoGrid.transform.GetChild(i).gameObject);
        }
        roleBaiscInfoGrid.transform.DetachChildren();
        roleBaiscInfoGrid.Reposition();
    }

    /// <summary>
    /// Toggles the block list: calling it while the list is open hides it. Opening it closes the
    /// option list and writes a user log entry with code 82 for the current world date.
    /// </summary>
    void ShowBlockList()
    {
        if(mapGroup.activeSelf)
        {
            mapGroup.SetActive(false);
            return;
        }
        mapGroup.SetActive(true);
        optionGroup.SetActive(false);
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 82, 0);
    }

    void HideAllList()
    {
        mapGroup.SetActive(false);
        optionGroup.SetActive(false);
    }

    /// <summary>
    /// Works like ShowBlockList but for the option list: it closes the block list and logs code 81
    /// when it opens.
    /// </summary>
    void ShowOptions()
    {
        if(optionGroup.activeSelf)
        {
            optionGroup.SetActive(false);
            return;
        }
        optionGroup.SetActive(true);
        mapGroup.SetActive(false);
        UserLogMgr.Instance.CreateLog(App.Game.World.Year, App.Game.World.Month, App.Game.World.Day, 81, 0);
    }

    /// <summary>
    /// Both directions play the tween forward with from and to swapped. Showing slides from x 1000
    /// to 0, hiding slides from 0 to 1000, and the arrow sprite flips to match.
    /// </summary>
    void SwithBottomBarVisible()
    {
        bBottomBarVisible = !bBottomBarVisible;
        if (bBottomBarVisible)
        {
            switcnBtnSprite.spriteName = "ui_arrow1_L";
            tp_BottomBtns.from = new Vector3(1000, 0, 0);
            tp_BottomBtns.to = new Vector3(0, 0, 0);
            tp_BottomBtns.ResetToBeginning();
            tp_BottomBtns.PlayForward();
        }
        else
        {
            switcnBtnSprite.spriteName = "ui_arrow1_R";
            tp_BottomBtns.to = new Vector3(1000, 0, 0);
            tp_BottomBtns.from = new Vector3(0, 0, 0);
            tp_BottomBtns.ResetToBeginning();
            tp_BottomBtns.PlayForward();
        }


    }

    /// <summary>
    /// The picker is built only on its first opening. Shop configs that are both for player use and
    /// available become items, in the dictionary's enumeration order.
    /// </summary>
    void ShowNewShopTypes(bool bShow)
    {
          
        if (bShow)
        {
            if (!NewShopTypeGroupGO.activeSelf)
            { 
                NewShopTypeGroupGO.SetActive(true);
                if (!shopTypesInitialized)
                {
                    shopTypesInitialized = true;
                    List<int> ids = new List<int>();
                    foreach (var shopConf in App.Game.GDHolder.GetAllShopConfDic().Values)
                    {
                        if (!shopConf.bPlayerUse|| !shopConf.bAvailable)
                            continue;
                        AddShopTypeItem(shopConf);
                        ids.Add(shopConf.id);
                    }
                    // A top-pivoted vertical grid is placed 60 units below the top of the
                    // enclosing panel's view, so a view height of 800 gives y = 340.
                    UIPanel panel = NGUITools.FindInParents<UIPanel>(shopTypeGrid.gameObject);
                    Vector2 size = panel.GetViewSize();
                    if (shopTypeGrid.arrangement == UIGrid.Arrangement.Vertical && shopTypeGrid.pivot == UIWidget.Pivot.Top)
                    {
                        var originPos = shopTypeGrid.transform.localPosition;
                        float finalY = (size.y * 0.5f )- 60;
                        shopTypeGrid.transform.localPosition = new Vector3(originPos.x, finalY, originPos.z);
                    }
                    shopTypeGrid.Reposition();
                    // The last collected ID becomes the default selection and is stored in
                    // CityBlockFrame.newShopType. At least one usable config must exist for this
                    // index to be valid.
                    var lastIndex = ids.Count - 1;
                    var defaultType = ids[lastIndex];

                    for (int i = 0; i < shopTypeItems.Count; i++)
                    {
                        shopTypeItems[i].Selected(defaultType);
                    }
                    CityBlockFrame.newShopType = defaultType;

                }
            }
        }
        else
        {
            if (NewShopTypeGroupGO.activeSelf)
            {
                NewShopTypeGroupGO.SetActive(false);
            }
        }
    }

    void AddShopTypeItem(ShopConfig cfg)
    {
        GameObject anItem = GameObject.Instantiate(shopTypePrefab) as GameObject;
        var item = anItem.GetComponent<ShopTypeItem>();
        item.Initialize(cfg);
        anItem.transform.parent = shopTypeGrid.transform;
        anItem.transform.localScale = new Vector3(1,1,1);
        anItem.transform.localPosition = Vector3.zero;
        shopTypeItems.Add(item);
    }

    /// <summary>
    /// Passes the chosen type to every built item's Selected, the same way the first build passes
    /// the default.
    /// </summary>
    void RefreshNewShopTypes(int chosenShopType)
    {
        foreach (var anItem in shopTypeItems)
        {
            anItem.Selected(chosenShopType);
        }
    }

    void PendingDoNextNBStep()
    {
    }

    /// <summary>
    /// Advances the newbie guide by one step through App.Game.NewbieGuideMgr.
    /// </summary>
    void DoNextNBStep()
    {
        App.Game.NewbieGuideMgr.NextStep();
    }
}
