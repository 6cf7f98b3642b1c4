/*
 * Listens to a Trigger and calls Pickup on entering objects that pass both a layer filter and a
 * tag filter, passing its own GameObject as the picker.
 */
using UnityEngine;
using System.Linq;

public class Picker : MonoBehaviour {

	[SerializeField] private Trigger trigger;
    [SerializeField] private LayerMask pickablesLayerFilter;
	[SerializeField, TagSelector] private string[] tagsFilter;

	void Awake() {
		trigger.TriggerEntered += OnTrigger;
	}
	
	void OnTrigger(Collider other) {

		// Tests the collider's layer bit in the mask: layer 8 is bit 256, and the object is
		// ignored when that bit is not set.
		if((pickablesLayerFilter.value & 1 << other.gameObject.layer) <= 0) {
			return;
		}

		if(tagsFilter.Contains(other.tag) == false) {
			return;
		}
		
		// Looked up by type because IPickable is an interface.
		var pickable = (IPickable)other.GetComponent(typeof(IPickable));

		if (pickable == null) {
			return;
		}

		pickable.Pickup(gameObject);
    }
	
}
