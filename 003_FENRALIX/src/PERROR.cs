/// <summary>
/// An int enum with a single member, PE_SUCCESSSENDINFO, equal to 69.
/// </summary>
public enum PERROR : int
{
    PE_SUCCESSSENDINFO = 69,
}
