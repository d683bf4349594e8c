using UnityEngine;

/// <summary>
/// Attach to any transformable object to enable snap to grid functionality used in the ZSTerrain
/// </summary>
[ExecuteInEditMode]
public class ZST_SnapToGrid : MonoBehaviour
{
	/// <summary>
	/// Side length of the objects grid square. Default is 1 for ZSTerrain uses
	/// </summary>
	public float gridSideLength = 1.0f;

	/// <summary>
	/// Gets the objects currentPosition snapped to its nearest grid position based on its side length
	/// </summary>
	/// <returns>Vector3 snapped position</returns>
	public Vector3 GetGridPosition()
	{
		// Snaps the local position, so the grid is relative to the parent.
		return GetSnappedPosition(transform.localPosition);
	}

	/// <summary>
	/// Get a snapped position given an unsnapped position
	/// </summary>
	/// <param name="position">Vector3 unsnapped position</param>
	/// <returns>Vector3 snapped position</returns>
	public Vector3 GetSnappedPosition(Vector3 position)
	{
		// A zero side length would divide by zero, so the position is returned unchanged.
		if (gridSideLength == 0.0f)
			return position;

		// Rounds each axis to the nearest multiple; with side 0.5, x 1.3 becomes 1.5.
		var newPosition = new Vector3(gridSideLength * Mathf.Round(position.x / gridSideLength),
									   gridSideLength * Mathf.Round(position.y / gridSideLength), gridSideLength * Mathf.Round(position.z / gridSideLength));
		return newPosition;
	}
}
