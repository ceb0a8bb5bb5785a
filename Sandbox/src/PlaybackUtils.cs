using System.Collections.Generic;

/// <summary>
/// Helpers for the rows of ints that replays are made of.
/// </summary>
public static class PlaybackUtils
{
    public static int[][] AppendArray(int[][] rows, int[] row)
    {
        int[][] result = new int[rows.Length + 1][];
        rows.CopyTo(result, 0);
        result[rows.Length] = row;
        return result;
    }

    /// <summary>
    /// Joins the rows of several manipulations into one list of rows.
    /// </summary>
    public static int[][] CompactToIntsInts(int[][][] datas)
    {
        List<int[]> rows = new List<int[]>();
        foreach (int[][] data in datas)
        {
            rows.AddRange(data);
        }
        return rows.ToArray();
    }
}
