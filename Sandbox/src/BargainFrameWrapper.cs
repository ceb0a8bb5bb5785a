/*
 * Runs a three-column slot reel for a bargaining minigame, with the goal as either an ingredient
 * or a coin. Init fills every column with random ingredient tiles plus one goal tile and stores
 * each tile's id in its ItemWithData. After that, Update scrolls the columns downward each frame.
 * The first button press starts all columns, and each later press asks the next column, left to
 * right, to stop. When a column stops, its tiles are realigned and the tile in the result window
 * is recorded in combination and shown in resultIcon. When the third column stops, CheckResult
 * runs one second later, plays a sound and writes the match count to BargainFrame.instance.result.
 */
using UnityEngine;

public class BargainFrameWrapper : MonoBehaviour
{
    public UISprite goalIcon;
    public UISprite[] tiles1;
    public UISprite[] tiles2;
    public UISprite[] tiles3;
    /// <summary>
    /// Vertical velocity of each column in local units per second; Init overwrites the first three
    /// entries and makes them negative, so the columns scroll downward.
    /// </summary>
    public float[] speeds;

    /// <summary>
    /// Both arrays are indexed by column 0 to 2 and need at least three entries, because Update
    /// walks three columns every frame.
    /// </summary>
    public bool[] isMoving;
    public bool[] isShouldStop;
    public UILabel btnLabel;

    /// <summary>
    /// One icon per column; Init hides them all, and each one is shown with the sprite of its
    /// column's stopped tile.
    /// </summary>
    public UISprite[] resultIcon;

    bool bStarted = false;
    /// <summary>
    /// Index of the next column that Stop will halt, so columns stop strictly in order 0, 1, 2.
    /// </summary>
    int curIdx;

    /// <summary>
    /// The goal id as passed to Init; goal tiles store it in ItemWithData so that CheckResult can
    /// compare each column's result against it.
    /// </summary>
    int goalData;
    public UILabel[] lb_localizations;

    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            // Each label's current text is used as a key and replaced with the matching localized
            // string.
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

    void Start()
    {
        InitLocalizationLabels();
    }

    public void Init(int goalIconId)
    {
        btnLabel.text = App.StringResCtrl.GetMutiText("bargain_start");
        // Each column gets a different speed; after the negation below, column 0 moves 300 units
        // down per second and column 2 moves 600.
        speeds[0] = 300;
        speeds[1] = 450;
        speeds[2] = 600;
        App.Game.DataMgr.GetDataSys(DataSys.User);

        int knazi_jiehua = 0;
        int kkk;
        for(kkk = 0 ; kkk < speeds.Length ; kkk ++)
        {
            // knazi_jiehua is zero, so the subtraction leaves each value unchanged and the
            // negation only flips the sign, for example 450 becomes -450.
            speeds[kkk] -= knazi_jiehua;
            speeds[kkk] = 0 - speeds[kkk];
        }
        
        // A positive id shows that ingredient. Zero or below shows a coin from Atlas/Custom, and
        // if that atlas does not load, the sprite keeps its previous look.
        if (goalIconId > 0)
        {
            goalIcon.spriteName = "Ingredient_" + goalIconId;
            NGUIAtlas atlas = UIUtil.GetAtlasForIngredient(goalIconId);
            if (atlas != null)
                goalIcon.atlas = atlas;
        }
        else
        {
            NGUIAtlas atlas = (UnityEngine.Resources.Load("Atlas/Custom", typeof(NGUIAtlas)) as NGUIAtlas);
            if (atlas != null)
            {
                goalIcon.spriteName = "coin";
                goalIcon.atlas = atlas;
            }
        }
        goalData = goalIconId;
        ItemWithData data = null;
        for(int i = 0 ; i < resultIcon.Length ; i ++)
        {
            resultIcon[i].gameObject.SetActive(false);
        }

        // Each column has exactly one goal tile at a fixed row: index 2 in tiles1, 3 in tiles2 and
        // 1 in tiles3. Every other tile gets a random ingredient, and its id is stored in
        // ItemWithData so the stop logic reads the id and not the sprite name.
        for (int i = 0; i < tiles1.Length; i++)
        {
            var turn = i == 2 ? 1 : 0;
            data = tiles1[i].GetComponent<ItemWithData>();
            if (turn == 1)
            {
                if (goalIconId > 0)
                {
                    tiles1[i].spriteName = "Ingredient_" + goalIconId;
                    NGUIAtlas atlas = UIUtil.GetAtlasForIngredient(goalIconId);
                    if (atlas != null)
                        tiles1[i].atlas = atlas;
                }
                else
                {
                    NGUIAtlas atlas = (UnityEngine.Resources.Load("Atlas/Custom", typeof(NGUIAtlas)) as NGUIAtlas);
                    if (atlas != null)
                    {
                        tiles1[i].spriteName = "coin";
                        tiles1[i].atlas = atlas;
                    }
                }
                data.data = goalData;
            }
            else
            {
                int rand = App.Game.GDHolder.GetRandomIngredientID();

                NGUIAtlas atlas = UIUtil.GetAtlasForIngredient(App.Game.GDHolder.GetIngredientConfig(rand));
                tiles1[i].atlas = atlas;
                tiles1[i].spriteName = "Ingredient_" + rand;
                data.data = rand;
            }
            goalCombination[0] = 2;
        }
        for (int i = 0; i < tiles2.Length; i++)
        {
            var turn = i == 3 ? 1 : 0;
            data = tiles2[i].GetComponent<ItemWithData>();
            if (turn == 1)
            {
                if (goalIconId > 0)
                {
                    tiles2[i].spriteName = "Ingredient_" + goalIconId;
                    NGUIAtlas atlas = UIUtil.GetAtlasForIngredient(goalIconId);
                    if (atlas != null)
                        tiles2[i].atlas = atlas;
                }
                else
                {
                    NGUIAtlas atlas = (UnityEngine.Resources.Load("Atlas/Custom", typeof(NGUIAtlas)) as NGUIAtlas);
                    if (atlas != null)
                    {
                        tiles2[i].spriteName = "coin";
                        tiles2[i].atlas = atlas;
                    }
                }
                data.data = goalData;
            }
            else
            {
                int rand = App.Game.GDHolder.GetRandomIngredientID();

                NGUIAtlas atlas = UIUtil.GetAtlasForIngredient(App.Game.GDHolder.GetIngredientConfig(rand));
                tiles2[i].atlas = atlas;
                tiles2[i].spriteName = "Ingredient_" + rand;
                data.data = rand;
            }
            goalCombination[1] = 3;
        }
        for (int i = 0; i < tiles3.Length; i++)
        {
            var turn = i == 1 ? 1 : 0;
            data = tiles3[i].GetComponent<ItemWithData>();
            if (turn == 1)
            {
                if (goalIconId > 0)
                {
                    tiles3[i].spriteName = "Ingredient_" + goalIconId;
                    NGUIAtlas atlas = UIUtil.GetAtlasForIngredient(goalIconId);
                    if (atlas != null)
                        tiles3[i].atlas = atlas;
                }
                else
                {
                    NGUIAtlas atlas = (UnityEngine.Resources.Load("Atlas/Custom", typeof(NGUIAtlas)) as NGUIAtlas);
                    if (atlas != null)
                    {
                        tiles3[i].spriteName = "coin";
                        tiles3[i].atlas = atlas;
                    }
                }
                data.data = goalData;
            }
            else
            {
                int rand = App.Game.GDHolder.GetRandomIngredientID();

                NGUIAtlas atlas = UIUtil.GetAtlasForIngredient(App.Game.GDHolder.GetIngredientConfig(rand));
                tiles3[i].atlas = atlas;
                tiles3[i].spriteName = "Ingredient_" + rand;
                data.data = rand;
            }
            goalCombination[2] = 1;
        }
    }

    private int[] combination = new int[3];
    private int[] goalCombination = new int[3];
    /// <summary>
    /// All three columns are processed every frame; UpdateTileMove returns at once for any column
    /// that is not moving.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < 3; i++)
        {
            UpdateTileMove(i);
        }
    }

    void UpdateTileMove(int col)
    {
        UISprite[] tile;
        float speed = speeds[col];
        if (col == 0)
            tile = tiles1;
        else if (col == 1)
            tile = tiles2;
        else
            tile = tiles3;

        // Once isMoving is false the column stays parked, so the realignment below runs only in
        // the frame in which the column stops.
        if (!isMoving[col])
            return;

        int i;
        float offset = 0f;
        for (i = 0; i < tile.Length; i++)
        {
            Transform trans = tile[i].transform;
            var pos = trans.localPosition;

            // For example, a speed of -300 at 60 frames per second moves each tile by -5 per
            // frame.
            float delt = speed * Time.deltaTime;

            float y = pos.y + delt;
            // -270 is the bottom edge. While spinning, a tile that passes it jumps up 500 and
            // re-enters at the top, so a column loops over a 500-unit strip. Once a stop is
            // requested, the first tile to cross records its overshoot instead (y = -275 gives
            // offset -5) and halts the column. Tiles later in the same pass still move in this
            // frame.
            if (y < -270)
            {
                if (isShouldStop[col])
                {
                    offset = 270 + y;
                    isMoving[col] = false;
                }
                else
                {
                    y += 500;
                }
            }

            trans.localPosition = new Vector3(pos.x, y, pos.z);
        }

        // Subtracting the negative offset lifts every tile by the overshoot, so the crossing tile
        // lands exactly on -270; an offset of -5 raises all tiles by 5. The tile whose y before
        // the shift lies strictly between 0 and 100 becomes the column's result.
        if (isShouldStop[col] && !isMoving[col])
        {
            for (i = 0; i < tile.Length; i++)
            {
                var t = tile[i];
                var pos = t.transform.localPosition;
                if (pos.y > 0.0f && pos.y < 100.0f)
                {
                    Debug.Log("it's NO " + i);
                    ItemWithData data = t.GetComponent<ItemWithData>();
                    // The stored id, not the sprite, is what CheckResult compares with goalData.
                    combination[col] = data.data;

                    if (t.spriteName != "coin")
                    {
                        // Ingredient sprites are named "Ingredient_<id>", so cutting the
                        // 11-character prefix recovers the id for the atlas lookup.
                        int ingredientID = System.Convert.ToInt32(t.spriteName.Substring(11));
                        var atlas = UIUtil.GetAtlasForIngredient(App.Game.GDHolder.GetIngredientConfig(ingredientID));
                        resultIcon[col].atlas = atlas;
                    }
                    else
                    {
                        NGUIAtlas atlas = (UnityEngine.Resources.Load("Atlas/Custom", typeof(NGUIAtlas)) as NGUIAtlas);
                        if (atlas != null)
                        {
                            resultIcon[col].spriteName = "coin";
                            resultIcon[col].atlas = atlas;
                        }
                    }
                    resultIcon[col].spriteName = t.spriteName;

                    resultIcon[col].gameObject.SetActive(true);

                    // Because Stop halts columns in order, column 2 is always the last to settle,
                    // so its result starts the delayed check.
                    if(col == 2)
                    {
                        Debug.Log("done!");
                        pendingCheckResult();
                    }
                }

                float y = pos.y - offset;
                t.transform.localPosition = new Vector3(pos.x, y, pos.z);
            }
        }
    }

    /// <summary>
    /// The first click starts all columns; every later click stops the next column.
    /// </summary>
    void CheckButtonClick()
    {
        if(!bStarted)
        {
            StarBargain();
        }else
        {
            Stop();
        }
    }

    /// <summary>
    /// Sets all three columns moving with no stop pending and resets the column counter for Stop.
    /// </summary>
    public void StarBargain()
    {
        btnLabel.text = App.StringResCtrl.GetMutiText("bargain_stop");
        for (int i = 0; i < 3; i++)
        {
            isMoving[i] = true;
            isShouldStop[i] = false;
        }
        curIdx = 0;
        bStarted = true;
    }

    public void Stop()
    {
        // Once all three columns have been told to stop, further calls do nothing and play no
        // sound.
        if (curIdx > 2)
            return;

        App.SndMgr.Play("snd_click", false, 1, false);
        isShouldStop[curIdx] = true;
        curIdx++;
    }

    void pendingCheckResult()
    {
        // Invoke calls CheckResult by name one second later, which leaves time for the last result
        // icon to show before the sound plays.
        Invoke("CheckResult", 1);
    }

    /// <summary>
    /// Counts the columns whose id equals goalData. A count of 0 plays the error sound, 3 plays the
    /// win sound, and 1 or 2 plays the partial sound; the count is then passed to
    /// BargainFrame.instance.result.
    /// </summary>
    void CheckResult()
    {
        int i;
        int rightCnt = 0;
        for (i = 0; i < combination.Length; i++)
        {
            if (combination[i] == goalData)
                rightCnt++;
        }

        if(rightCnt == 0)
        {
            App.SndMgr.Play("snd_error", false, 1, false);
        }
        else if (rightCnt == 3)
        {
            App.SndMgr.Play("snd_win", false, 1, false);
        }
        else
        {
            App.SndMgr.Play("snd_goal_completed", false, 1, false);
        }

        BargainFrame.instance.result = rightCnt;

    }
}
