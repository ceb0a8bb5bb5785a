/*
 * Lays a checkerboard grid of transparent cube sprites over a canvas. For each cube it records a
 * start point, two waypoints and two delays for a UIObjectFly animation. GetDimension must run
 * before CreateCubes, because CreateCubes reads the counts and start offsets that GetDimension
 * computes. The six lists are parallel, indexed by row * cube_count_per_row + column.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwitchingUIFrameWrapper : MonoBehaviour {
    public UIWidget myCanvas;

    public UISprite cubePrefab;
    List<GameObject> cubes = new List<GameObject>();
    /// <summary>
    /// Gap between cubes, in the same units as the widget sizes.
    /// </summary>
    float interval = 2f;
    float canvas_width;
    float canvas_height;
    float cube_width;
    float cube_height;
    int cube_count_per_row;
    int cube_count_per_col;
    float start_x;
    float start_y;
    float delay_interval = 0.02f;
    List<Vector3> orgin_list = new List<Vector3>();
    List<Vector3> dest1_list = new List<Vector3>();
    List<Vector3> dest2_list = new List<Vector3>();
    List<float> delay1_list = new List<float>();
    List<float> delay2_list = new List<float>();
    float max_delay1;
    float max_delay2;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Fits as many cube-plus-gap cells as the canvas holds and centres the grid. Example: a width
    /// of 100, a cube of 30 and a gap of 2 give 3 cubes per row and start_x = -50 + (100 - 96) / 2
    /// + 1 = -47, so the cell centres are at -32, 0 and 32.
    /// </summary>
    void GetDimension()
    {
        canvas_width = myCanvas.width;
        canvas_height = myCanvas.height;
        cube_width = cubePrefab.width;
        cube_height = cubePrefab.height;

        cube_count_per_row = Mathf.FloorToInt(canvas_width / (cube_width + interval));
        cube_count_per_col = Mathf.FloorToInt(canvas_height / (cube_height + interval));

        // start_x and start_y are the lower-left inner corner: the canvas edge, plus half the
        // leftover space, plus half a gap.
        start_x = -canvas_width * 0.5f + (canvas_width - cube_count_per_row * (cube_width + interval)) * 0.5f + interval * 0.5f;
        start_y = -canvas_height * 0.5f + (canvas_height - cube_count_per_col * (cube_height + interval)) * 0.5f + interval * 0.5f;
    }

    void CreateCubes()
    {
        float next_pos_x = start_x;
        float next_pos_y = start_y;
        // The UIObjectFly group size is set to the full number of cubes in the grid.
        UIObjectFly.AllCountInGroup = cube_count_per_col * cube_count_per_row;

        // Reset so that indices in every list refer only to the grid being built.
        cubes.Clear();
        orgin_list.Clear();
        dest1_list.Clear();
        dest2_list.Clear();
        delay1_list.Clear();
        delay2_list.Clear();

        for (int i = 0; i < cube_count_per_col; i++)
        {
            for (int j = 0; j < cube_count_per_row; j++)
            {
                next_pos_x = start_x + j * (cube_width + interval) + cube_width * 0.5f;
                next_pos_y = start_y + i * (cube_height + interval) + cube_height * 0.5f;
                int idx = i * cube_count_per_row + j;

                GameObject go = NGUITools.AddChild(myCanvas.gameObject, cubePrefab.gameObject);
                // Every cube is spawned on the first cell. dest1 moves it along column 0 to its
                // own row, and dest2 then moves it across to its own cell.
                go.transform.localPosition = new Vector3(start_x + cube_width * 0.5f, start_y + cube_height * 0.5f, 0);
                go.name = "box_" + idx;

                UIObjectFly uiObjFly = go.AddComponent<UIObjectFly>();
                uiObjFly.bDestoryAfterComplete = false;
                uiObjFly.delay_of_step_one = 0f;
                Color color;
                // Colours alternate by row plus column parity: an even sum gives white and an odd
                // sum gives yellow.
                if (i % 2 == 0)
                {
                    if (j % 2 == 0)
                    {
                        color = Color.white;
                    }
                    else
                    {
                        color = Color.yellow;
                    }
                }
                else
                {
                    if (j % 2 == 0)
                    {
                        color = Color.yellow;
                    }
                    else
                    {
                        color = Color.white;
                    }
                }
                // Alpha 0 makes every cube start invisible.
                color.a = 0f;
                uiObjFly.SetColor(color);

                cubes.Add(go);
                orgin_list.Add(go.transform.localPosition);
                dest1_list.Add(new Vector3(start_x + cube_width * 0.5f, next_pos_y, 0));
                dest2_list.Add(new Vector3(next_pos_x, next_pos_y, 0));
                // A row delay for the first move and a row-plus-column delay for the second move
                // make a diagonal wave: at 0.02 per step, row 2, column 3 waits 0.04 and then 0.1.
                delay1_list.Add(i * delay_interval);
                // Because both loops count upward, the last cube leaves max_delay1 and max_delay2
                // at their largest values.
                max_delay1 = i * delay_interval;
                delay2_list.Add(j * delay_interval + i * delay_interval);
                max_delay2 = j * delay_interval + i * delay_interval;
            }
        }
    }

	void FadeIn()
	{
	}
	void FadeOut()
	{
	}
}
