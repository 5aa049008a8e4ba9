/// <summary>
/// An int enum with a single member, PP_FORCESLOTNUM, equal to 1.
/// </summary>
public enum SKCOPYADDFLAGS : int
{
    PP_FORCESLOTNUM = 1,
}
