/*
 * Builds three lookups from one list of scenario rows and answers queries against them. The maps
 * are created only in ParseConfig, so it has to run before any query. Rows are grouped by pk for
 * direct lookup. Rows of dialog type above 2 are also grouped by type into NPCDialogConfig buckets
 * that pick a scenario at random. Rows above 100 are grouped again by type and relation parameter
 * for interaction commands. Each NPCDialogConfig groups its rows into one ScenarioConfig per pk.
 */
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

/// <summary>
/// Groups rows sharing a dialog type (and, in the interaction list, a relation parameter) into one
/// ScenarioConfig per pk.
/// </summary>
public class NPCDialogConfig
{
    public NPCDialogConfig(int dialogType, int relationParam)
    {
        DialogType = dialogType;
        RelationParam = relationParam;
    }


    public int DialogType { get; private set; }
    public int RelationParam { get; private set; }

    private Dictionary<int, ScenarioConfig> dialogs = new Dictionary<int, ScenarioConfig>();

    public void ParseAndAddLineConfig(PBScenarioConf pbConf)
    {
        if (dialogs.ContainsKey(pbConf.pk))
        {
            ScenarioConfig config = null;
            dialogs.TryGetValue(pbConf.pk, out config);
            if (config != null)
            {
                config.ParseAndAddLineConfig(pbConf);
                return;
            }
        }
        else
        {
            ScenarioConfig newConfig = new ScenarioConfig(pbConf.pk);
            newConfig.ParseAndAddLineConfig(pbConf);
            dialogs.Add(pbConf.pk, newConfig);
        }
    }

    public ScenarioConfig GetRandomConfig()
    {

        // Random.Range with ints excludes the upper bound, so with three keys the index is 0, 1 or
        // 2; dialogs is non-empty whenever ScenarioConfigManager builds this object, since it adds
        // a row right after creating it.
        int randomIndex = Random.Range(0, dialogs.Keys.Count);
        var key = new List<int>(dialogs.Keys)[randomIndex];

        ScenarioConfig conf = null;
        if (dialogs.TryGetValue(key, out conf))
        {
            return conf;
        }
        return null;
    }

    public ScenarioConfig GetConfigForInteractCmd(int cmdId, int param)
    {
        //随机服务端发过来的交互命令
        ScenarioConfig conf = null;
        // cmdId and param are not read; the result is the config of the first key in the
        // dictionary's enumeration.
        var key = new List<int>(dialogs.Keys)[0];
        if (dialogs.TryGetValue(key, out conf))
        {
            return conf;
        }
        return null;
    }
}

public class ScenarioConfigManager
{
    private Dictionary<int, ScenarioConfig> gidScenarioMap;
    private Dictionary<int, NPCDialogConfig> dialogTypeScenarioMap;
    private List<NPCDialogConfig> dialogOfInteractCmdList;

    public void ParseConfig(List<PBScenarioConf> pbConfList)
    {
        gidScenarioMap = new Dictionary<int, ScenarioConfig>();
        pbConfList.ForEach(e =>
        {
            if (!gidScenarioMap.ContainsKey(e.pk))
            {
                gidScenarioMap[e.pk] = new ScenarioConfig(e.pk);
            }
            gidScenarioMap[e.pk].ParseAndAddLineConfig(e);
        });

        dialogTypeScenarioMap = new Dictionary<int, NPCDialogConfig>();
        pbConfList.ForEach(e =>
        {
            if (e.dialogType > 2) //去除NPC聊天和好感度类型NPC聊天
            {
                if (!dialogTypeScenarioMap.ContainsKey(e.dialogType))
                {
                    // RelationParam comes from the first row seen for a type; later rows of that
                    // type keep their own value only in their lines.
                    dialogTypeScenarioMap[e.dialogType] = new NPCDialogConfig(e.dialogType, e.relationParam);
                }
                dialogTypeScenarioMap[e.dialogType].ParseAndAddLineConfig(e);
            }
        });

        dialogOfInteractCmdList = new List<NPCDialogConfig>();
        pbConfList.ForEach(e =>
        {
            if (e.dialogType > 100)//服务端交互指令
            {
                // Rows above 100 have also passed the check above, so they sit in both the type
                // map and this list.
                var config = dialogOfInteractCmdList.Find(c => c.DialogType == e.dialogType && c.RelationParam == e.relationParam);
                if (config == null)
                {
                    config = new NPCDialogConfig(e.dialogType, e.relationParam);
                    dialogOfInteractCmdList.Add(config);
                }
                config.ParseAndAddLineConfig(e);
            }
        });

    }

    public ScenarioConfig QueryConfig(int gid)
    {
        ScenarioConfig config = null;
        if (gidScenarioMap.TryGetValue(gid, out config))
        {
            return config;
        }
        return null;
    }

    public ScenarioConfig QueryDialog(int dialogType)
    {
        NPCDialogConfig npcConfig = null;
        // Any type of 2 or less, or with no rows, gives null.
        dialogTypeScenarioMap.TryGetValue(dialogType, out npcConfig);
        ScenarioConfig conf = null;
        if (npcConfig != null)
        {
            conf = npcConfig.GetRandomConfig();
        }

        return conf;
    }

    public ScenarioConfig QueryDialogByInteractCmd(int cmd, int param)
    {
        ScenarioConfig conf = null;
        // Linear scan; parsing keeps each type-and-parameter pair unique, so at most one entry
        // matches, and null comes back when none does.
        foreach (var item in dialogOfInteractCmdList)
        {
            if (item.DialogType == cmd && item.RelationParam== param)
            {
                conf = item.GetConfigForInteractCmd(cmd, param);
                break;
            }
        }
        return conf;
    }
}
