// Stand-in for OpenIAB's FastRegisterError: why a fast registration with the store failed. The
// store stand-in never registers, so it names no reason.
public enum FastRegisterError
{
}
