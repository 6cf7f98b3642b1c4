/*
 * Records a raycast reported by a Trigger, then lets the owner roll once per recorded raycast to
 * decide whether to dodge.
 */
using UnityEngine;

public class Dodger : MonoBehaviour {

	[SerializeField] private Trigger trigger;
	[SerializeField, Range(0.0f, 1.0f)] private float dodgeChance = 1f;

	public RaycastHit DodgeHit { get; private set; }
	private bool toDodge;

	void Awake() { 
		trigger.Raycasted += OnRaycasted;
	}

	void OnRaycasted(object s, RaycastHit hit) {
		toDodge = true;
		DodgeHit = hit;
	}

	/// <summary>
	/// Consumes the pending flag, so a single raycast yields at most one roll; with dodgeChance 0.3
	/// the roll passes when the random value is 0.3 or less, and at 1 every roll passes.
	/// </summary>
	public bool CheckDodgeChance() {
		if(toDodge == false) {
			return false;
		}

		toDodge = false;

		return dodgeChance >= UnityEngine.Random.Range(0f, 1f);
	}

}
