/*
 * Holds integer constants naming newbie guide steps in two regions: the one under forceReaseon
 * lies between 52006 and 53201 and is not in numeric order, and the use case region holds 70001
 * and 70002. Being const, the values are compiled into every assembly that reads them, so a change
 * needs those assemblies rebuilt.
 */
using UnityEngine;
using LitJson;

public class NewbieGuideID
{
	// forceReaseon
	#region id1,2
	public const int NBG_FirstDayLevel = 52006;
	public const int NBG_TakeOut = 52011;
	public const int NBG_Combo = 52013;
	public const int NBG_Bargin = 52018;
	public const int NBG_TigerMachineBargin = 52019;
	public const int NBG_Popular = 52023;
	public const int NBG_Bakery = 52026;
	public const int NBG_DishFailed = 52027;
	public const int NBG_ForceStartInstance = 52036;
	public const int NBG_ChangeShopQueue = 52037;
	public const int NBG_BookStoreP2 = 52040;
	public const int NBG_Achieve = 52041;
	public const int NBG_HelpMoney = 52046;
	public const int NBG_DishTutorial = 52050;
	public const int NBG_UseDishBook = 53201;
	public const int NBG_EmployeeMood = 53108;
	public const int NBG_UseItemCard = 53109;
	public const int NBG_AssignEmployee = 53110;
	public const int NBG_SwitchRoom = 53111;
	public const int NBG_UseCardItemNew = 52112;
	public const int NBG_UseEnergyDrink = 52113;
	#endregion id1,2

	// use case
	#region id3
	public const int NBG_BuyIngredient = 70001;
	public const int NBG_SetIngredient = 70002;
	#endregion id3
}
