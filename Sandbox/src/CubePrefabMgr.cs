/*
 * Keeps two name-keyed registries, one for cube prefabs and one for trail prefabs, plus the prefab
 * names chosen for the local and remote player. Callers register objects once and then look them
 * up by name. The name properties are stored as given and not checked against the registries.
 */
using UnityEngine;
using System.Collections.Generic;

public class CubePrefabMgr
{
    public void AddPrefab(string name, Object prefab)
    {
        // Dictionary.Add throws on a name that is already registered.
        cubePrefabs.Add(name, prefab);
    }

    public void AddTrail(string name, Object trail)
    {
        trailPrefabs.Add(name, trail);
    }

    public Object GetPrefab(string name)
    {
        // An unknown name returns null rather than throwing.
        if (cubePrefabs.ContainsKey(name))
        {
            return cubePrefabs[name];
        }

        return null;
    }

    public Object GetTrail(string name)
    {
        if (trailPrefabs.ContainsKey(name))
        {
            return trailPrefabs[name];
        }

        return null;
    }

    public string CubePrefabNameForLocalPlayer
    {
        get { return cubePrefabNameForLocalPlayer; }
        set { cubePrefabNameForLocalPlayer = value; }
    }
    public string CubePrefabNameForRemotePlayer
    {
        get { return cubePrefabNameForRemotePlayer; }
        set { cubePrefabNameForRemotePlayer = value; }
    }

    string cubePrefabNameForLocalPlayer;
    string cubePrefabNameForRemotePlayer;

    private Dictionary<string, Object> cubePrefabs = new Dictionary<string, Object>();
    private Dictionary<string, Object> trailPrefabs = new Dictionary<string, Object>();
}
