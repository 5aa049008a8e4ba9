/// <summary>
/// Names the integer codes 0 and 1; each value casts directly to int.
/// </summary>
public enum SKSEMTYPES : int
{
    SEMTCPIP = 1,
    SEMFILE = 0,
}
