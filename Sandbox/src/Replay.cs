/*
 * Holds one recorded battle: the format version, config version, random seed and its
 * manipulations, which it converts to and from a single jagged int array.
 */
using System.Collections.Generic;

public class Replay
{
	public const int VersionInitial = 1;

	public const int CurrentVersion = VersionInitial;

	Manipulation[] manipulations;

	public Manipulation[] Manipulations
	{
		get { return manipulations; }
		set { manipulations = value; }
	}

	public int Version { get; internal set; }

	public int ConfigVersion { get; internal set; }

	public int RandomSeed { get; internal set; }

	public void Decode(int version, int configVersion, int randomSeed, int[][] manipulationData)
	{
		Version = version;
		ConfigVersion = configVersion;
		RandomSeed = randomSeed;
		InitiateManipulations(manipulationData);
	}

	private void InitiateManipulations(int[][] data)
	{
		var manipulationList = new List<Manipulation>();
		int startIndex = 0;
		// Load must move startIndex past the rows it reads, or this loop never ends; an empty
		// array yields no manipulations.
		while (startIndex < data.Length)
		{
			manipulationList.Add(Manipulation.Load(data, ref startIndex, Version));
		}
		manipulations = manipulationList.ToArray();
	}

	public int[][] GetManipulationsData()
	{
		// An unset list encodes as an empty array instead of throwing.
		if (manipulations == null) return new int[0][];

		int[][][] datas = new int[manipulations.Length][][];
		for (int i = 0; i < manipulations.Length; i++)
		{
			datas[i] = manipulations[i].GetData();
		}
		// The rows of each manipulation are merged in list order, matching the order Decode reads
		// them back.
		return PlaybackUtils.CompactToIntsInts(datas);
	}
}
