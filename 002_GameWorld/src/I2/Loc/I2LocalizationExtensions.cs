/*
 * Static class that declares no extension methods or other members.
 */
namespace I2.Loc
{
	public static class I2LocalizationExtensions
	{
	}
}
