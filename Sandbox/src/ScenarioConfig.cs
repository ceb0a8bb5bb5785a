/*
 * Keeps one scenario's lines keyed by serial index, so ScenarioLines enumerates them in ascending
 * step order whatever order rows arrive in.
 */
using System.Collections.Generic;

public class ScenarioConfig
{
    public ScenarioConfig(int scenarioID)
    {
        ScenarioID = scenarioID;
    }

    public void ParseAndAddLineConfig(PBScenarioConf pbConf)
    {
        // A repeated serial index replaces the earlier line instead of throwing.
        scenarioLines[pbConf.serialIndex] = new ScenarioLineConfig(pbConf);

    }

    private SortedList<int, ScenarioLineConfig> scenarioLines = new SortedList<int, ScenarioLineConfig>();
    public int ScenarioID { get; private set; }

    public SortedList<int, ScenarioLineConfig> ScenarioLines
    {
        get { return scenarioLines; }
    }
}
