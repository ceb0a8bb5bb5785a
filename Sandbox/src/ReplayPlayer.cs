/// <summary>
/// Feeds a replay's manipulations to the battle by frame: Update posts each due one, nulls its slot
/// and then compacts.
/// </summary>
public class ReplayPlayer
{
	private CompactArray<Manipulation> manipulations = new CompactArray<Manipulation>();
	private Replay replay;
	private BattleMgr battleMgr;

	public ReplayPlayer(Replay replay)
	{
		this.replay = replay;
	}

	public void Prepare(BattleMgr mgr)
	{
		this.battleMgr = mgr;
		manipulations.Clear();
		manipulations.AddRange(replay.Manipulations);
	}

	public void Update(int frame)
	{
		bool changed = false;
		for (int i = 0, count = manipulations.Count; i < count; i++)
		{
			var man = manipulations.Get(i);
			if (man == null) continue;

			// Stops at the first later manipulation, so the list must be sorted by frame.
			if (man.frame > frame) break;

			battleMgr.PostManipulationInternal(man);
			manipulations.SetNull(i);
			changed = true;
		}
		if (changed) manipulations.Compact();
	}
}
