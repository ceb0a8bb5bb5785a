/*
 * Data row holding a surname and female and male first names.
 */
using Sandbox;
using UnityEngine;

public class randomNamesConfig
{
    public int id;
    public string surName;
    public string femaleFirstName;
    public string maleFirstName;
}
