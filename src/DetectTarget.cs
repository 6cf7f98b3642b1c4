/*
 * Base for components that search the detectable layers and expose what they find as Target.
 */
using UnityEngine;

public abstract class DetectTarget : MonoBehaviour {

    public Transform Target { get; protected set; }

	[SerializeField] protected LayerMask detectableLayers;
	
	public abstract bool DetectEnemies();

}
