/// <summary>
/// Names the integer codes 0, 1 and 2; each value casts directly to int.
/// </summary>
public enum SKLFTYPES : int
{
    REGISTRY = 2,
    FILE = 1,
    SKLF_AUTO = 0,
}
