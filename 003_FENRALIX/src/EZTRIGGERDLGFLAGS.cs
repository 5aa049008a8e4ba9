/// <summary>
/// An int enum with a single member, EZTRIG_USEDLG, equal to 1.
/// </summary>
public enum EZTRIGGERDLGFLAGS : int
{
    EZTRIG_USEDLG = 1,
}
