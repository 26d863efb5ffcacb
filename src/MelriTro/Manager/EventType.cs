/*
 * Four event kinds with fixed values 0 to 3.
 */
namespace MelriTro.Manager
{
	public enum EventType
	{
		RightNoteSingle = 0,
		ErrorNoteSingle = 1,
		StaveScore = 2,
		ClearSingle = 3
	}
}
