/*
 * Turns screen taps, or mouse clicks in the editor, into spear throws by the player. Shoot
 * raycasts from the camera, faces the hit point and starts the throw animation, and it also
 * notifies Trigger components along the ray. Animation events then call PrepareShoot to play a
 * throw sound and CastProjectile to spawn the projectile. The hit stored by Shoot is used by
 * CastProjectile, so the throw lands where the last tap pointed. IsThrowing blocks Movement until
 * the cast finishes or is refused.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class Shooter : MonoBehaviour {

	[SerializeField] private int maxProjectile = 5;
	[SerializeField] private Animator animator;
	[SerializeField] private AnimationEventHelper throwEvent;
	public AnimationEventHelper ShootAnimationEvent { get { return throwEvent; } set { throwEvent = value; } }

	public bool IsThrowing { get; set; }
    [SerializeField] private GameObject projectilePrefab;
	public GameObject ProjectilePrefab {
		get { return projectilePrefab; }
		set { projectilePrefab = value; }
	}
	[SerializeField] private Transform projectilePoint;
	[SerializeField] private float projectileSpeed = 9.8f;
	
	[SpaceAttribute(10f), Layer, SerializeField] private int projectileLayer;

	[SerializeField] private LayerMask raycasterMask, targetedReceiverLayers;
    private Queue<Projectile> projectiles = new Queue<Projectile>();
    [SerializeField] private Camera camera;
    private RaycastHit hit;
    
    public System.Action<int> ThrowWeapon;

    private bool m_initDone;
	
	// Use this for initialization
	void Start () {
        camera = CameraMgr.Instance.MainCamera.GetComponent<Camera>();
	}

	/// <summary>
	/// Subscriptions are made in Awake and guarded by m_initDone so they are added only once;
	/// ThrowWeapon reports the remaining quantity to PlayerEquipment.
	/// </summary>
	void Awake() {
		if(!m_initDone) {
			throwEvent.AnimationKeyed += CastProjectile;
			throwEvent.PrepareShootKeyed += PrepareShoot;
            ThrowWeapon += GetComponent<PlayerEquipment>().OnWeaponUse;
			m_initDone = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
        // Shooting is off in minigames and during the hide-in-cover tutorial step.
        if (GameManager.Instance.GameType == GameMode.Minigame) {
            return;
        }

		if (Tutorial.TutorialMgr.Instance.CurrentTutorialSequence.name == "Tutorial2HideInCover") {
			return;
		}

		foreach (var touch in Input.touches) {
			if(touch.phase == TouchPhase.Began) {
				// A touch that begins over UI ends input handling for the whole frame, including
				// later touches.
				if(EventSystem.current.IsPointerOverGameObject(touch.fingerId)){
					return;
				}
				Shoot(touch.position.x, touch.position.y);
			}
		}
        
        if(Application.isEditor && Input.GetMouseButtonDown(0)) {
            if (EventSystem.current.IsPointerOverGameObject()) {
                return;
            }
            Shoot(Input.mousePosition.x, Input.mousePosition.y);
        }
    }

    /// <summary>
    /// The throw starts only when the ray hits raycasterMask and the player is alive; the target is
    /// flattened to y 0 so the character turns only around its vertical axis.
    /// </summary>
    void Shoot(float xPos, float yPos) {
        var ray = camera.ScreenPointToRay(new Vector3(xPos, yPos, camera.nearClipPlane));

        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, raycasterMask)) {

            if(GetComponent<PlayerState>().GetCurrentState() == PState.Death) {
                return;
            }

			var target2D = new Vector3(hit.point.x, 0, hit.point.z);
			Debug.DrawLine(transform.position, new Vector3(hit.point.x, 0, hit.point.z), Color.red, 5f);
            transform.LookAt(target2D);

			IsThrowing = true;

			animator.SetTrigger("ThrowSpear");

		}

        // Every hit on targetedReceiverLayers with a Trigger is told about the raycast; Dodger
        // listens to this to decide on a dodge.
        var hits = Physics.RaycastAll(ray, float.PositiveInfinity, targetedReceiverLayers);
		if(hits.Length > 0) {
			foreach(var h in hits){
				var trigger = h.collider.GetComponent<Trigger>();

				if (trigger) {
					trigger.OnRaycasted(this, hit);
				}
			}
		}
        
	}
	
	void PrepareShoot(){
		// Picks one throw clip at random from the projectile prefab's list.
		var sfxList = projectilePrefab.GetComponent<Projectile>().GetSfxThrow;
		AudioMgr.Instance.PlaySFX(sfxList[Random.Range(0,sfxList.Length)]);
	}
	
	/// <summary>
	/// Runs from the animation event, so it uses the hit stored by the most recent Shoot.
	/// </summary>
	void CastProjectile() {

        var equipment = GetComponent<PlayerEquipment>(); 
        // Non-spear weapons with no ammo refuse the throw, shake the bomb timer button for
        // feedback and release IsThrowing.
        if (equipment.CurWeaponData.weaponType != WeaponType.Spear
            && equipment.AmmoCount <= 0) {
            var inGameCanvas = MenuMgr.Instance.GetInGameCanvas();
            StartCoroutine(ShakeObj.Shake(inGameCanvas.BombTimerButton.gameObject, 0.5f, 0.5f));
			IsThrowing = false;
			return;
        }

        // With a ChanceProjectile component, each spear throw may swap the prefab for one it
        // chooses.
        if (equipment.CurWeaponData.weaponType == WeaponType.Spear && GetComponent<ChanceProjectile>()) {
            ProjectilePrefab = GetComponent<ChanceProjectile>().ChanceSpear();
        }

        var proj = Instantiate(projectilePrefab);
        proj.layer = projectileLayer;
        proj.AddComponent<PlayerSpearHitCallback>();
        proj.transform.position = projectilePoint.position;
        proj.transform.rotation = Quaternion.LookRotation(projectilePoint.up, projectilePoint.forward);
        proj.GetComponent<Projectile>().Initialize(gameObject);
        ThrowWeapon(equipment.CurWeaponData.quantity - 1);

        // Launch velocity comes from Projectile.HitTargetAtTime using the spawn point, the hit
        // point, gravity and projectileSpeed; a marker is then spawned at the same hit point.
        proj.GetComponent<Rigidbody>().velocity = Projectile.HitTargetAtTime(proj.transform.position, hit.point, Physics.gravity, projectileSpeed);

		IsThrowing = false;
        MarkersManager.Instance.SpawnMarker(hit.point, proj.GetComponent<Projectile>(), projectileSpeed, proj.GetComponent<Projectile>().radius, ColorType.Blue);
    }   
}
