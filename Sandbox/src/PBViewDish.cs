/*
 * Serializable menu dish with two comparers for List.Sort. CompareWish sorts by the dish config's
 * category in ascending order, and ComparePrice sorts by price, highest first.
 */
using System;

[Serializable]
public class PBViewDish
{
    public int type;
    public int price;
    public bool bNew;

    public static int CompareWish(PBViewDish a, PBViewDish b)
    {
        // The category compared below comes from each dish's config, looked up by its type.
        DishConfig aCfg = App.Game.GDHolder.GetDishConfig(a.type);
        DishConfig bCfg = App.Game.GDHolder.GetDishConfig(b.type);
        if (aCfg.category < bCfg.category)
            return -1;
        else if (aCfg.category > bCfg.category)
            return 1;
        else
            return 0;
    }

    public static int ComparePrice(PBViewDish a, PBViewDish b)
    {
        if (a.price > b.price)
            return -1;
        else if (a.price < b.price)
            return 1;
        else
            return 0;
    }
}
