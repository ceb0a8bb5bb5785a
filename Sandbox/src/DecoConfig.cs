/// <summary>
/// Plain record of one decoration's id, name, goIndex and cost.
/// </summary>
public class DecoConfig
{
	public int	id;
	public string	name;
    public int goIndex;
    public int cost;
}
