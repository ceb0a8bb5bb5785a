/*
 * Label-only row showing the name of either an ingredient config or an equipment config.
 */
using UnityEngine;
using Sandbox;

public class IngredientItem : MonoBehaviour {

	public UILabel lb_name;

	public void Initialize(IngredientConfig cfg)
	{
		lb_name.text = cfg.Name;
	}

	public void Initialize(EquipmentConfig cfg)
	{
		lb_name.text = cfg.Name;
	}
}
