/*
 * Picks a random material, builds a five-point path from start to end with two randomly jittered
 * inner points, and queues a wait, the path movement and a second wait on this object; when the
 * queue finishes, the callback runs and the object is destroyed.
 */
using ST;
using UnityEngine;
using System.Collections.Generic;

public class LightningAnimation : MonoBehaviour
{
	public TrailRenderer Trail;
	public List<Material> Materials;

	public void Animate(Vector3 startPosition, Vector3 endPosition, float delay, float time, float stayTime, float offset, ActionDelegate onFinish, float startWidth = 0.3f, float endWidth = 0.3f)
	{
        // Only p1 and p3 get x/y jitter of up to offset; p2 at 45% stays on the straight line.
        Vector3 p1 = startPosition + 0.3f * (endPosition - startPosition)  + new Vector3(Random.Range(-offset, offset), Random.Range(-offset, offset), 0);
        Vector3 p2 = startPosition + 0.45f * (endPosition - startPosition);
        Vector3 p3 = startPosition + 0.55f * (endPosition - startPosition) + new Vector3(Random.Range(-offset, offset), Random.Range(-offset, offset), 0); 
		
		Trail.GetComponent<Renderer>().material = Materials[Random.Range(0, Materials.Count)];

        Trail.startWidth = startWidth;
        Trail.endWidth = endWidth;
		Trail.time = 0.3f;

        Vector3[] points = { startPosition, p1, p2, p3, endPosition };
        var interp = new NurbsInterpolation3D(points, 4, 1f);

		var t = new ST.NurbsPositionTransform(endPosition, time, interp, true);
		var wait0 = new ST.Wait(delay);
		var wait1 = new ST.Wait(stayTime);

		TransformManager.Instance.AddTransform(gameObject, (id, obj, transform, _) =>
		{
			// Other event types are ignored.
			if(_ == TransformEventType.OnListFinished)
			{
				if(onFinish != null)
				{
					onFinish();
				}

				Destroy(gameObject);
			}
		}, wait0, t, wait1);

    }
}
