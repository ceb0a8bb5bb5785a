/*
 * Data record for a container; slots starts as an empty list rather than null.
 */
using System.Collections.Generic;

public class ContainerConfig
{
    public int id;
    public string name;
    public int equipId;
    public List<int> slots = new List<int>();
}
