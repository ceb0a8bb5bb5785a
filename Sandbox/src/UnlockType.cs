/// <summary>
/// Essentially a lightweight enum.
/// </summary>
public class UnlockType {
	/// <summary>
	/// Const values are compiled into callers, so renumbering requires rebuilding them.
	/// </summary>
	public const int function = 1;
	public const int dish = 2;
	public const int cafe = 3;
	public const int dishProficencyLevelUp = 4;
	public const int item = 5;
}
