namespace TelveZa.Basis.Misc
{
    /// <summary>
    /// Maps an integer argument to a double; implementers define the mapping.
    /// </summary>
    public interface ParamGetter
    {
        double Get(int v);
    }
}
