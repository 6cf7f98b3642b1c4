using UnityEngine;
using System.Linq;

public class DetectTarget_Cube : DetectTarget {

	[SerializeField] private Bounds bounds;

	public override bool DetectEnemies() {
		// bounds.center is an offset from this transform; the box is not rotated with it.
		var collided = Physics.OverlapBox(transform.position + bounds.center, bounds.extents, Quaternion.identity, detectableLayers, QueryTriggerInteraction.Ignore);

		if (collided.Count() > 0) {
			// Target is kept when nothing overlaps, so a previous target still counts as detected.
			Target = collided.First().gameObject.transform;
		}

		return Target;
	}
	
	void OnDrawGizmos() {
		
	}
}
