/// <summary>
/// An int enum: CP_NOFLAGS is 0 and is LFile's default m_cpFlags, and CPC_SKIPCOMPNO is 1.
/// </summary>
public enum SKCPCHECK : int
{
    CPC_SKIPCOMPNO = 1,
    CP_NOFLAGS = 0,
}
