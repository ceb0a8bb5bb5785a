/*
 * Integer category codes from 1 to 9; min and max bound that range, and money shares its value
 * with min.
 */
using UnityEngine;

public class RoleWishCategory {

    public static int min = 1;
    public static int money = 1;
    public static int reputation = 2;
    public static int social = 3;
    public static int love = 4;
    public static int skill = 5;
    public static int shopping = 6;
    public static int win = 7;
    public static int upgrade = 8;
    public static int fight = 9;
    public static int max = 9;
    
};
