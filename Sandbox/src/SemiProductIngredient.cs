/*
 * Spawns the visual for a semi-product ingredient at its equipment's output slot, with a sorting
 * order taken from the equipment's sprite layer.
 */
using UnityEngine;

public class SemiProductIngredient : Ingredient {
	public Equipment equipment;
	public SceneSlot slot;
	
	protected override void CreateComp (int slotID = 0)
	{
		if(this.config == null){
			Logger.LogError("config is NULL!");
			return;
		}			
		
		// The prefab is loaded once into the shared static field and reused by later calls.
		if(Ingredient.prefab == null){
			Ingredient.prefab = App.ResourceMgr.LoadRes("Prefab/Ingredients/Ingredient_prefab2D")as GameObject;			
		}			
		if(Ingredient.prefab != null){
			
			Transform slot = LevelInfo.FindEquipmentOutputSlot(equipment.Config.id,equipment.Level,slotID);

			GameObject obj = GameObject.Instantiate(prefab) as GameObject;
			obj.name = this.config.name;
			this.comp = obj.GetComponent<IngredientComp>();
			this.comp.Owner = this ;
			this.comp.InitSprite();
			// molecule should be above equipment comp
			this.comp.SetSpriteSortingOrder(equipment.Comp.GetSortingLayer());
			
			if(slot!=null){
				// Parenting to the slot places the object at the slot's position with a small z
				// offset; unparenting then keeps that world position, leaving the object free of
				// the slot.
				obj.transform.parent = slot;
				// it is guaranteed that ingredient x-y-z is 0
				obj.transform.localPosition = new Vector3(0f,0f,-0.01f);
				
				obj.transform.parent = null;
				this.comp.Show = true;
				if(equipment.Config.id == 22010){
					obj.GetComponent<BoxCollider>().size = new Vector3(0.18f,0.18f,0);
				}
			}else{
				Logger.LogError("cannot find slot "+slotID + " for "+config.name);
			}			
		}
	}
}
