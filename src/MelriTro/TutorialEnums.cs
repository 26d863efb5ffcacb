/*
 * Small enums for tutorial layout and platform. Most put None at 0, but DialogDir puts None at 5
 * and Left at 0, and ClickType starts at 1, so its default value 0 is not a named member.
 */
namespace MelriTro
{
	public enum AvatarDir
	{
		None = 0,
		Left = 1,
		Right = 2,
		Top = 3,
		Bottom = 4
	}

	public enum ClickType
	{
		FullScreen = 1,
		Button = 2
	}

	public enum DialogDir
	{
		Left = 0,
		Right = 1,
		Top = 2,
		Bottom = 3,
		Mid = 4,
		None = 5
	}

	public enum FingerDir
	{
		None = 0,
		Left = 1,
		Right = 2,
		Top = 3,
		Bottom = 4
	}

	public enum MaskType
	{
		None = 0,
		Circle = 1,
		Rect = 2
	}

	public enum Platform
	{
		None = 0,
		IOS = 1,
		Android = 2
	}

	public enum ShowType
	{
		None = 0,
		Clone = 1,
		Mask = 2
	}
}
