/*
 * Evaluates a 2D cubic Bezier path between two map transforms, using two handle transforms as
 * control points, and draws it in the editor. Initialize must run first: it sets the end points,
 * path data and map, then measures the length by sampling. Until then Start and End are null, and
 * every point method depends on them. Load copies the saved handle positions into the handles, and
 * Save writes them back and asks the map to store its data. Movement along the path uses the
 * distance-based CalculatePoint overload.
 */
using UnityEngine;

/// <summary>
/// Implementation of a 2D cubic bezier curve
/// </summary>
public class BezierCurve : MonoBehaviour 
{
	
	[SerializeField] private Transform handle1;
	[SerializeField] private Transform handle2;

    private ActualMap map;
    private MapPathData data;

	public Transform Start { get; private set; }
	public Transform End { get; private set; }
	public Transform Handle1 { get { return handle1; } }
	public Transform Handle2 { get { return handle2; } }
	public float Length { get; private set; }

	private void CalculateLength()
	{
		Vector3 previousPoint = CalculatePoint(0);
		float length = 0;
		// Sums straight segments between samples spaced 0.01 apart in t, which approximates the
		// arc length.
		for (float t = 0.01f; t < 1; t += 0.01f)
		{
			Vector3 point = CalculatePoint(t);
			length += Vector3.Distance(previousPoint, point);
			previousPoint = point;
		}
		
		Length = length;
	}

	/// <summary>
	/// Calculates a point on the curve.
	/// </summary>
	public Vector3 CalculatePoint(float t)
	{
        // Both end points are shifted down by 0.02 units. The handles are not shifted.
        Vector3 fudgeFactor = new Vector3(0, -0.02f);
		return CalculatePoint(t, Start.position + fudgeFactor, handle1.position, handle2.position, End.position + fudgeFactor);
	}

	/// <summary>
	/// Calculates a point along the curve based on time, speed and line length.
	/// </summary>
	/// <param name="time">The current time.</param>
	/// <param name="speed">Multiply the time and line length with this value."</param>
	public Vector3 CalculatePoint(float time, float speed, out bool reachedDestination, out float deltaTime)
	{
		Vector3 previousPoint = CalculatePoint(0);
		Vector3 currentPoint = Vector3.zero;
		// Walks the samples and adds up distance until it exceeds time * speed. For example, time
		// 2 and speed 1.5 stop at the first sample past 3 units. The t reached is returned through
		// deltaTime.
		float desiredLength = time * speed;
		float length = 0;
		float t = 0;
		for (t = 0.01f; t < 1; t += 0.01f)
		{
			currentPoint = CalculatePoint(t);
			length += Vector3.Distance(previousPoint, currentPoint);
			if (length > desiredLength) 
			{ 
				break; 
			}
			previousPoint = currentPoint;
		}

		deltaTime = t;
		// True only when the loop ran past its last sample without exceeding the desired distance.
		reachedDestination = t >= 1;
		return currentPoint;
	}

	private Vector3 CalculatePoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		// Bernstein form (1-t)^3 p0 + 3(1-t)^2 t p1 + 3(1-t) t^2 p2 + t^3 p3. At t = 0 it gives
		// p0, and at t = 1 it gives p3.
		float u = 1 - t;
		float tt = t * t;
		float uu = u * u;
		float uuu = uu * u;
		float ttt = tt * t;
		
		Vector3 point = uuu * p0;
		point += 3 * uu * t * p1;
		point += 3 * u * tt * p2;
		point += ttt * p3;

		return point;
	}

    /// <summary>
    /// Calculates the angle in degrees between the curve direction at the specified point and the right vector.
    /// </summary>
    public float CalculateRotation(float t)
    {
        Vector3 current = CalculatePoint(t);
        Vector3 previous = CalculatePoint(t - 0.01f);
        Vector3 diff = current - previous;
        // The direction comes from a backward difference over 0.01 of t. Vector3.Angle is unsigned
        // (0 to 180), so directions mirrored across the horizontal give the same result.
        return Vector3.Angle(diff, Vector3.right);
    }

	private void DrawCurve()
	{
		Vector3 previousPoint = CalculatePoint(0);
		Gizmos.color = Color.red; 
		for (float t = 0.01f; t < 1; t += 0.01f)
		{
			Vector3 point = CalculatePoint(t);
			Gizmos.DrawLine(previousPoint, point);
			previousPoint = point;
		}
	}

    public virtual void Initialize(MapPathData data, Transform start, Transform end)
    {
        this.map = Singleton<MapSceneController>.Instance.Map;
        this.data = data;
        this.Start = start;
        this.End = end;
        CalculateLength();
    }

    public void Load()
    {
        // Index 0 is handle1 and index 1 is handle2, matching Save.
        this.handle1.localPosition = data.GetHandlePosition(0, handle1.localPosition);
        this.handle2.localPosition = data.GetHandlePosition(1, handle2.localPosition);
    }

	protected virtual void OnDrawGizmos()
    {
        if (Start != null && End != null)
		{
			DrawCurve();
		}
	}

    public void Save()
    {
        data.SetHandlePosition(0, handle1.localPosition);
        data.SetHandlePosition(1, handle2.localPosition);
        map.SaveMapData();
    }
}
