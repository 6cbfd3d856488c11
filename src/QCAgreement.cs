/*
 * Declares an empty public class with only a parameterless constructor.
 */
namespace Zalbetia
{
	public class QCAgreement
	{
		public QCAgreement()
		{
		}
	}
}
