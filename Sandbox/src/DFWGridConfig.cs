/// <summary>
/// Field-only records for a map grid cell's position and a city grid cell's settings.
/// </summary>
public class DFWMapGridConfig
{
    public int id;
    public int posX;
    public int posY;
}

public class DFWCityGridConfig
{
    public int id;
    public int cityId;
    public int index;
    public int basicEventId;
    public int basicIcon;
    public bool bTriggerByPass;
}
