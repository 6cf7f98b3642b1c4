using UnityEngine;
using System.Linq;

public class DetectTarget_Cube : DetectTarget {

	[SerializeField] private Bounds bounds;

	public override bool DetectEnemies() {
		// bounds.center is an offset from this transform; the box is not rotated with it.
		var collided = Physics.OverlapBox(transform.position + bounds.center, bounds.extents, Quaternion.identity, detectableLayers, QueryTriggerInteraction.Ignore);

		// Target is cleared when nothing overlaps, so a previous target no longer counts as detected.
		if (collided.Count() > 0) {
			Target = collided.First().gameObject.transform;
		}
		else {
			Target = null;
		}

		return Target;
	}
	
	void OnDrawGizmos() {
		
	}
}
