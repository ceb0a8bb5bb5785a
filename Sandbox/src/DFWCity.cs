using UnityEngine;
using System.Collections.Generic;

public class DFWCity
{
    public DFWCityConfig config;

    public List<DFWCityGrid> grids = new List<DFWCityGrid>();

    // progress
    public float cityProgress; // 1.0f = 100%

    /// <summary>
    /// One progress value per landmark, four landmarks per city.
    /// </summary>
    public float[] landMarkProgress = new float[4]; // everyone is 0.0f to 1.0f
    
}

public class DFWCityStatus
{
    /// <summary>
    /// Holds a city config id, not a list index.
    /// </summary>
    public int index; // city config id
    public int bCompleted;
}
