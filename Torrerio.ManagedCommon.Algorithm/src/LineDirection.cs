/*
 * The direction of a step between points, where Unknown marks that there is no step yet.
 */
namespace Torrerio.ManagedCommon.Algorithm
{
	public enum LineDirection
	{
		Unknown = 0,
		Left = 1,
		Up = 2,
		Right = 3,
		Down = 4
	}
}
