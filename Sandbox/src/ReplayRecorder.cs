/*
 * Collects one battle's manipulations: Start makes a fresh replay with the current version and
 * seed, Record appends, and GetReplay copies the list into it.
 */
using System.Collections.Generic;

public class ReplayRecorder
{
	private Replay replay = new Replay();

	private List<Manipulation> manipulations = new List<Manipulation>();

	public void Start(int randomSeed)
	{
		Logger.Log("start record " + randomSeed);
		replay = new Replay();
		replay.Version = Replay.CurrentVersion;
		replay.ConfigVersion = 1;
		replay.RandomSeed = randomSeed;
		manipulations.Clear();

	}

	public void Record(Manipulation manipulation)
	{
		manipulations.Add(manipulation);
	}

	public Replay GetReplay()
	{
		if (replay != null)
		{
			replay.Manipulations = manipulations.ToArray();
		}

		return replay;
	}
}
