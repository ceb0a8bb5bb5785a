/*
 * Shows a city building's picture and name, and sends BagClickItemMsg with the building's house id
 * when clicked.
 */
using Sandbox;
using UnityEngine;

public class BuildingItemForCmd : MonoBehaviour
{
	public UITexture icon;

	public UILabel buildingName;

	public int buildingId;

	public void Initialize(CityBuilding building)
	{
		string text = string.Empty;
		// Texture names are one-based and padded to two digits: buildingType 4 loads
		// "City/building05", and buildingType 9 loads "City/building10".
		int textureIndex = building.buildingType + 1;
		if (textureIndex >= 10)
		{
			text = string.Empty + textureIndex;
		}
		else
		{
			text = "0" + textureIndex;
		}
		Texture2D texture2D = Resources.Load("City/building" + text) as Texture2D;
		this.icon.mainTexture = texture2D;
		// Uses the texture's size scaled to 90%, so a 200x100 texture gives 180x90; a failed load
		// leaves texture2D null.
		this.icon.width = Mathf.FloorToInt((float)texture2D.width * 0.9f);
		this.icon.height = Mathf.FloorToInt((float)texture2D.height * 0.9f);
		this.buildingName.text = building.name;
		this.buildingId = building.houseId;
	}

	private void OnClick()
	{
		QuickParamMsg quickParamMsg = new QuickParamMsg("BagClickItemMsg");
		quickParamMsg._int = this.buildingId;
		App.Game.GUIFrameMgr.GUIMsgMgr.SendMsg(quickParamMsg);
	}
}
