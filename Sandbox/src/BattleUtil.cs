/// <summary>
/// Battle results kept between screens: the stars won in a player-against-player battle.
/// </summary>
public static class BattleUtil
{
    public static int starsGotInPVPBattle;
}
