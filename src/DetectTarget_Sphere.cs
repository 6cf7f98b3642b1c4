using UnityEngine;
using System.Linq;

public class DetectTarget_Sphere : DetectTarget {

	[SerializeField] private float radius;
	
	public float Radius { set { radius = value; } }

	void Start () {
		// Enemies take their detection radius from Stats.atkRange, overriding the serialized
		// value.
		if(GetComponent<Enemy>()){
            radius = GetComponent<Stats>().atkRange;
		}
	}
	
	public override bool DetectEnemies() {
        
        var collided = Physics.OverlapSphere(transform.position, radius, detectableLayers, QueryTriggerInteraction.Ignore);

		// With no hits the Target is cleared, so detection ends when the target leaves range.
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
