/// <summary>
/// A replayable manipulation that ends the battle: Execute turns localPlayerWin into a win or loss
/// for mgr.Finish, GetData appends the flag after the base data, and SetData reads it back in that
/// same order.
/// </summary>
public class BattleFinishManipulation : Manipulation
{
	int localPlayerWin;

	internal BattleFinishManipulation()
	{
	}

	public BattleFinishManipulation(int localPlayerWin)
		: base(Type.Finish)
	{
		this.localPlayerWin = localPlayerWin;
	}

	public override void Execute(BattleMgr mgr)
	{
		PlayerInBattle localPlayer = mgr.LocalPlayer();
		// Only values above zero count as a win; zero and negatives are a loss.
		bool win = localPlayerWin > 0;
		mgr.Finish(win, false, win ? 1 : 0, false);
	}

	public override int[][] GetData()
	{
		int[] data = new[] { localPlayerWin };
		return PlaybackUtils.AppendArray(base.GetData(), data);
	}

	public override void SetData(int[][] data, ref int startIndex, int version)
	{
		base.SetData(data, ref startIndex, version);
		int[] values = data[startIndex++];

		localPlayerWin = values[0];
	}
}
