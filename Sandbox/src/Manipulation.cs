/// <summary>
/// A player action in a battle, posted to the battle manager and recorded for replays. Its data is
/// rows of ints: the first row is the kind and the frame, and each kind appends its own rows.
/// </summary>
public abstract class Manipulation
{
    public enum Type
    {
        Finish = 1,
    }

    public int frame;
    Type type;

    protected Manipulation()
    {
    }

    protected Manipulation(Type type)
    {
        this.type = type;
    }

    public abstract void Execute(BattleMgr mgr);

    public virtual int[][] GetData()
    {
        return new int[][] { new int[] { (int)type, frame } };
    }

    public virtual void SetData(int[][] data, ref int startIndex, int version)
    {
        int[] row = data[startIndex++];
        type = (Type)row[0];
        frame = row[1];
    }

    /// <summary>
    /// Reads the manipulation that starts at startIndex and moves startIndex past its rows.
    /// </summary>
    public static Manipulation Load(int[][] data, ref int startIndex, int version)
    {
        Manipulation m;
        switch ((Type)data[startIndex][0])
        {
            case Type.Finish:
                m = new BattleFinishManipulation();
                break;
            default:
                throw new System.InvalidOperationException("unknown manipulation " + data[startIndex][0]);
        }
        m.SetData(data, ref startIndex, version);
        return m;
    }
}
