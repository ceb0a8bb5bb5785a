/*
 * Runtime state of one wish: its config, progress, elapsed days and status flags.
 */
using UnityEngine;

public class RoleWish
{
    public RoleWishConfig cfg;
    public int progress;
    public int dayPasses;
    public bool bDone;
    public bool bExpired;
    
}
