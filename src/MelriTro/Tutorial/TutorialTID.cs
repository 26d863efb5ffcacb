/*
 * Tutorial step ids grouped by thousands: 0, then 1001, then 2001 and 2002, then 3001.
 */
namespace MelriTro.Tutorial
{
	public enum TutorialTID
	{
		MELRITRO_OVER = 0,
		TEXT_WELCOME_FIRST = 1001,
		FUN_LOGIN = 2001,
		FUN_PROFILE = 2002,
		FUN_SINGLE_PLAY_FIRST = 3001
	}
}
