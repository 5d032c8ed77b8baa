namespace Privivan.Diagram
{
	/// <summary>
	/// Kind of an obstacle met by the path finder.
	/// </summary>
	public enum EObstacleType
	{
		Obstacle,
		Shape,
		Container
	}
}
