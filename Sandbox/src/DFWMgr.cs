/*
 * Runs a demo board game on a ring of 80 map cells. On Awake it builds the cell layout and city
 * data in code, spawns one grid object per cell and places the player on the city's start cell.
 * Pressing Go rolls 1 to 6 and stores that as a step count. Update then moves the player one cell
 * each time more than half a second has passed, until the count reaches zero. The direction button
 * flips which way the following steps go.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DFWMgr : MonoBehaviour
{
    public List<DFWCityStatus> myCities = new List<DFWCityStatus>();

    public DFWCity currentCity;

    public int shieldLeft;

    public bool bMoveClockwise = true;

    public int diceLeft = 50;
    /// <summary>
    /// Index into mapGridConfs of the player's current cell; SetPlayerToDestPos reads it, so it has
    /// to stay within 0 to Count - 1.
    /// </summary>
    public int playerGridIdx;
    DFWCityConfig cityConf;

    List<DFWMapGridConfig> mapGridConfs = new List<DFWMapGridConfig>();
    List<DFWCityGridConfig> cityGridConfs = new List<DFWCityGridConfig>();

    GameObject playerGO;

    bool bMoving;
    int moveStepLeft;

    const float movingStepInterval = 0.5f;
    float timeWhileMoving = 0f;


    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Order matters: the city step reads cityGridConfs and cityConf made by the config step, and
    /// the player step reads the city's starter index and the map cell list.
    /// </summary>
    public void Initialize()
    {
        CreateFakeConfigData();
        CreateFakeCity();
        CreateFakeMap();
        CreateFakePlayer();
    }

    void CreateFakePlayer()
    {
        GameObject playerGOPrefab = Resources.Load("DFW/player") as GameObject;
        if (playerGOPrefab == null)
        {
            Debug.Log("player prefab is null!");
            return;
        }

        playerGO = GameObject.Instantiate(playerGOPrefab);
        
        // set initial pos
        playerGridIdx = currentCity.config.starterGridIndex;

        // The player is placed on the starter cell at once, so it shows on the board before any
        // roll.
        SetPlayerToDestPos();
    }

    void CreateFakeMap()
    {
        GameObject mapGridGO = Resources.Load("DFW/grid") as GameObject;
        if (mapGridGO == null)
        {
            Debug.Log("grid prefab is null!");
            return;
        }

        // A new parent sits at the origin, so each cell's local position equals its world
        // position.
        GameObject parentGO = new GameObject();
        parentGO.name = "mapGrids";

        int iName = 1;
        foreach (DFWMapGridConfig gridConf in mapGridConfs)
        {
            GameObject go = GameObject.Instantiate(mapGridGO);
            go.transform.parent = parentGO.transform;
            go.transform.localPosition = new Vector3(gridConf.posX, 0, gridConf.posY);
            // Cells are named 1 to 80, one more than their index in mapGridConfs.
            go.name = iName.ToString();
            iName++;
        }
    }

    void CreateFakeCity()
    {
        // fake 80 grids
        for (int i = 0; i < 80; ++i)
        {
            DFWCityGrid cityGrid = new DFWCityGrid();
            cityGrid.id = i;
            // Reads indexes 0 to 79 of cityGridConfs, so it relies on the config step having added
            // all 80 entries first.
            cityGrid.config = cityGridConfs[i];
            
            // basic event: just get money
            cityGrid.basicEventParam = 100; // for demo

            cityGrid.additionalEventId = -1;
            cityGrid.additionalEventParam = 0;
            
        }

        currentCity = new DFWCity();
        currentCity.config = cityConf;

    }

    void CreateFakeConfigData()
    {
        // map grid conf
        int i = 0;
        int startX = -10;
        int startY = -10;
        int gridId = 0;

        // The four loops trace the border of a 20 by 20 square: x -10..9 at y -10, then x 10 with
        // y -10..9, then x 10..-9 at y 10, then x -10 with y 10..-9. Index 79 sits at (-10,-9),
        // next to index 0 at (-10,-10), so the ring closes.
        for (i = 0; i < 20; ++i)
        {
            DFWMapGridConfig conf = new DFWMapGridConfig();
            conf.id = gridId;
            conf.posX = startX + i;
            conf.posY = startY;
            gridId++;
            mapGridConfs.Add(conf);
        }
        for (i = 0; i < 20; ++i)
        {
            DFWMapGridConfig conf = new DFWMapGridConfig();
            conf.id = gridId;
            conf.posX = startX + 20;
            conf.posY = startY + i;
            gridId++;
            mapGridConfs.Add(conf);
        }

        for (i = 0; i < 20; ++i)
        {
            DFWMapGridConfig conf = new DFWMapGridConfig();
            conf.id = gridId;
            conf.posX = startX + 20 - i;
            conf.posY = startY + 20;
            gridId++;
            mapGridConfs.Add(conf);
        }
        for (i = 0; i < 20; ++i)
        {
            DFWMapGridConfig conf = new DFWMapGridConfig();
            conf.id = gridId;
            conf.posX = startX;
            conf.posY = startY + 20 - i;
            gridId++;
            mapGridConfs.Add(conf);
        }


        // fake city config, only for Dalian
        cityConf = new DFWCityConfig();
        cityConf.id = 1;
        cityConf.name = "Dalian";
        cityConf.starterGridIndex = 0;
        cityConf.style = 0;

        // fake grid conf
        for (i = 0; i < 80; ++i)
        {
            DFWCityGridConfig gridConf = new DFWCityGridConfig();
            gridConf.id = i;
            gridConf.index = i;
            gridConf.cityId = cityConf.id;

            gridConf.basicEventId = 1;
            gridConf.basicIcon = 1; // money
            gridConf.bTriggerByPass = false;

            cityGridConfs.Add(gridConf);
        }
        

    }

    public void RollDice()
    {
        // The int overload excludes the upper bound, so the roll is 1 to 6.
        int diceResult = UnityEngine.Random.Range(1, 7);
        Debug.Log("dice: " + diceResult);

        moveStepLeft = diceResult;


        PlayerMove();
    }

    public void PlayerMove()
    {
        // Only arms the movement; the steps happen in Update, so the first one comes after the
        // interval, not right away.
        bMoving = true;
        timeWhileMoving = 0;
    }

    void Move()
    {
        // Clockwise lowers the index and counterclockwise raises it, with each side wrapping at
        // its own end of the list.
        int delta = bMoveClockwise ? -1 : 1;
        int adjacentGridIdx = playerGridIdx + delta;

        if (bMoveClockwise)
        {
            // Example: clockwise from cell 0 gives -1, which wraps to 79.
            if (adjacentGridIdx < 0)
                adjacentGridIdx = mapGridConfs.Count - 1;
        }
        else
        {
            if (adjacentGridIdx >= mapGridConfs.Count)
                adjacentGridIdx = 0;
        }

        // update player real pos
        playerGridIdx = adjacentGridIdx;
        moveStepLeft -= 1;
        SetPlayerToDestPos();

        // Rolls are at least 1 and each step lowers the count by one, so movement ends exactly
        // after the rolled number of steps.
        if (moveStepLeft == 0)
        {
            StopMove();
        }
    }

    void StopMove()
    {
        bMoving = false;
    }

    void SetPlayerToDestPos()
    {
        DFWMapGridConfig gridConf = mapGridConfs[playerGridIdx];
        playerGO.transform.position = new Vector3(gridConf.posX, 0.5f, gridConf.posY);
    }


    void Update()
    {
        if (bMoving)
        {
            // The timer is reset to 0 after a step, so any time past the interval is dropped and
            // each step waits at least the full 0.5 s.
            timeWhileMoving += Time.deltaTime;

            if (timeWhileMoving > movingStepInterval)
            {
                Move();
                timeWhileMoving = 0;
            }

        }
    }

    void OnGUI()
    {
        // Go is hidden while moving, so a new roll can't overwrite moveStepLeft mid-move.
        if (bMoving == false)
        {
            if (GUI.Button(new Rect(0, 0, 100, 50), "Go!"))
            {
                RollDice();
            }
        }

        string name = bMoveClockwise == true ? "CW" : "CCW";
        if (GUI.Button(new Rect(120, 0, 100, 50), name))
        {
            // Allowed even while moving; Move reads the flag on every step, so the remaining steps
            // change direction.
            bMoveClockwise = !bMoveClockwise;
        }

        // steps left
        if (bMoving)
        {
            // Centres a 30 by 30 label: on a 1920 wide screen, x = (1920 - 30) / 2 = 945.
            int x = (Screen.width - 30) / 2;
            int y = (Screen.height - 30) / 2;
            GUI.Label(new Rect(x, y, 30, 30), moveStepLeft.ToString());
        }
    }
}
