/*
 * Holds the label that shows a shop effect's command name.
 */
using UnityEngine;

public class ShopEffectDetailItem : MonoBehaviour 
{
    public UILabel cmdName;
}
