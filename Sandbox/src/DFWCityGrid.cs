/// <summary>
/// Pairs a city grid config with an id and integer event ids and parameters.
/// </summary>
public class DFWCityGrid
{
    public int id;
    public DFWCityGridConfig config;
    public int basicEventParam;
    public int additionalEventId;
    public int additionalEventParam;
}
