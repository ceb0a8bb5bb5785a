using System.Collections.Generic;

/// <summary>
/// A list whose entries can be set to null while it is walked, and removed afterwards by Compact.
/// </summary>
public class CompactArray<T> where T : class
{
    List<T> items = new List<T>();

    public int Count
    {
        get { return items.Count; }
    }

    public T Get(int index)
    {
        return items[index];
    }

    public void SetNull(int index)
    {
        items[index] = null;
    }

    public void AddRange(T[] range)
    {
        items.AddRange(range);
    }

    public void Clear()
    {
        items.Clear();
    }

    public void Compact()
    {
        items.RemoveAll(item => item == null);
    }
}
