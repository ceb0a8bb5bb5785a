using Sandbox;
using UnityEngine;

/// <summary>
/// The tiles of the city block on screen: one cityBuilding2D per house below this object. The
/// name filter of the city screen shows all names (option 0), none (1), or only the names of one
/// kind of building (2 ingredient shop, 3 item shop, 4 library, 5 police, 6 hospital, 7 mall,
/// 8 labour market, 9 restaurants).
/// </summary>
public class cityTileMap : MonoBehaviour
{
    cityBuilding2D[] Houses
    {
        get { return GetComponentsInChildren<cityBuilding2D>(true); }
    }

    public cityBuilding2D GetHouseByName(string houseName)
    {
        foreach (cityBuilding2D house in Houses)
        {
            if (house.gameObject.name == houseName)
            {
                return house;
            }
        }
        return null;
    }

    public cityBuilding2D GetHouseByType(int buildingType)
    {
        foreach (cityBuilding2D house in Houses)
        {
            if (house.buildingInfo != null && house.buildingInfo.buildingType == buildingType)
            {
                return house;
            }
        }
        return null;
    }

    public void RefreshBuildingName(CityBuilding building)
    {
        foreach (cityBuilding2D house in Houses)
        {
            if (house.buildingInfo == building)
            {
                house.RefreshName();
            }
        }
    }

    public void RefreshTiles()
    {
        foreach (cityBuilding2D house in Houses)
        {
            house.Refresh();
        }
    }

    public void ShowBuildingNames(int option)
    {
        foreach (cityBuilding2D house in Houses)
        {
            int type = house.buildingInfo == null ? -1 : house.buildingInfo.buildingType;
            house.ShowName(option == 0 || (option != 1 && IsOfOption(type, option)));
        }
    }

    static bool IsOfOption(int type, int option)
    {
        switch (option)
        {
            case 2: return type == CityBuildingType.ingredientShop;
            case 3: return type == CityBuildingType.itemShop;
            case 4: return type == CityBuildingType.library;
            case 5: return type == CityBuildingType.police;
            case 6: return type == CityBuildingType.hospital;
            case 7: return type == CityBuildingType.mall;
            case 8: return type == CityBuildingType.giantShop;
            case 9: return type == CityBuildingType.cafe1 || type == CityBuildingType.cafe2 || type == CityBuildingType.cafe3;
        }
        return false;
    }
}
