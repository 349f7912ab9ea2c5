/*
 * Sorts tArray in place, nearest to t first, by straight-line distance from t's position; equal
 * distances compare as 0.
 */
using UnityEngine;

public static class TransformExtensions
{
	public static void SortTransformsByDistance ( this Transform t, Transform[] tArray )
	{
		System.Array.Sort ( tArray,  (Transform x, Transform y) =>
			{
				var xDistance = Vector3.Distance ( t.position, x.position );
				var yDistance = Vector3.Distance ( t.position, y.position );

				if (xDistance > yDistance)
				{
					return 1;
				}
				if (xDistance < yDistance)
				{
					return -1;
				}
				return 0;
			}
		);
	}

}
