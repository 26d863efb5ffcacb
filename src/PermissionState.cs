/// <summary>
/// Four permission states, where the default value 0 is NotAllow.
/// </summary>
public enum PermissionState
{
	NotAllow = 0,
	Allow = 1,
	WaitAsk = 2,
	UnnecessaryPlatform = 3
}
