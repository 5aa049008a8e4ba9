/// <summary>
/// An int enum with two members: TS_GETLFHANDLE is 1 and TS_SETCPKEY is 2.
/// </summary>
public enum SKTRANSFERSTEPS : int
{
    TS_SETCPKEY = 2,
    TS_GETLFHANDLE = 1,
}
