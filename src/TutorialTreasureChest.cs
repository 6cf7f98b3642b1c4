/*
 * A tutorial chest that shows one of its model's child variants at random and opens when it dies.
 * Any trigger entry deals 1 damage, and hits deal their own damage. On death it plays the
 * variant's open trigger, shakes the model, spawns smoke, plays a sound and destroys itself after
 * 1.5 s. When the shake ends, SpawnItem launches the tutorial bomb upward and drops it above a
 * random powerup point, on battle tiles only.
 */
using UnityEngine;

public class TutorialTreasureChest : MonoBehaviour, IHittable
{
    [SerializeField] private Trigger m_trigger;
    [SerializeField] private GameObject model;
    [SerializeField] private Animator m_animator;

    private int chestIndex;

    [SerializeField] private AudioClip sfx_chestOpen;
    public Health Health { get; private set; }

    [SerializeField] private float gravityModifier = -9.81f;

    private void Awake()
    {
        // Health must sit on the same object, since its Death event is subscribed right away.
        Health = GetComponent<Health>();
        Health.Death += OnDeath;

        m_trigger.TriggerEntered += OnEnter;
        // All variants are hidden first so that only the chosen one is visible.
        foreach (Transform child in model.transform)
        {
            child.gameObject.SetActive(false);
        }

        // The int overload excludes the upper bound: with 3 children the index is 0, 1 or 2.
        chestIndex = Random.Range(0, model.transform.childCount);
        model.transform.GetChild(chestIndex).gameObject.SetActive(true);

        // Replaces any serialized animator with the chosen variant's own.
        m_animator = model.transform.GetChild(chestIndex).GetComponent<Animator>();
    }

    private void Update()
    {
        // Pressing Z calls SpawnItem directly, without opening the chest.
        if (Input.GetKeyDown(KeyCode.Z))
        {
            SpawnItem();
        }
    }

    private void OnEnter(Collider other)
    {
        Health.TakeDamage(1, null);
    }

    private void OnDeath()
    {
        // Example: variant 2 fires the trigger OpenChest2.
        m_animator.SetTrigger("OpenChest" + chestIndex);

        // Five 0.2 s loops take about 1 s, so SpawnItem runs before the 1.5 s destroy below.
        LeanTween.rotateZ(model.gameObject, transform.rotation.z + 5f, 0.2f)
                 .setLoopCount(5)
                 .setEase(LeanTweenType.easeShake)
                 .setOnComplete(SpawnItem);

        InGameEffectsMgr.Instance.SpawnEffect(InGameEffectType.SMOKE_POOF_SMALL, transform.position, 1f, 1.5f);

        AudioMgr.Instance.PlaySFX(sfx_chestOpen);
        Destroy(gameObject, 1.5f);
    }

    private void SpawnItem()
    {
        Transform[] powerupPoints = TileMgr.Instance.CurrentTile.GetPoints().PlayerPowerupPoints;

        // The target point is picked before the tile check, so it is chosen even when nothing
        // spawns.
        Transform target = powerupPoints[Random.Range(0, powerupPoints.Length)];
        target.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);

        // Outside battle tiles, no bomb appears.
        if (TileMgr.Instance.CurrentTile.TileType != TileType.BATTLE)
        {
            return;
        }
               
        GameObject powerUpObj = Instantiate(Tutorial.TutorialMgr.Instance.TutorialBomb, transform.position, Quaternion.identity);
        powerUpObj.GetComponent<Rigidbody>().AddForce(Vector3.up * 5f, ForceMode.Impulse);

        // The bomb rises 2 units over 1.5 s, then 10 more in 0.35 s, and is moved above the target
        // while keeping its height. Its collider is enabled only at that point, so it can be
        // collected after landing; its rotation returns to zero along the way.
        LeanTween.moveLocalY(powerUpObj.gameObject, powerUpObj.transform.position.y + 2f, 1.5f)
                .setEase(LeanTweenType.easeOutCubic)
                .setOnComplete(() =>
                {
                    LeanTween.moveY(powerUpObj, powerUpObj.transform.position.y + 10f, 0.35f).setOnComplete(() =>
                    {
                        powerUpObj.transform.position = new Vector3(target.transform.position.x, powerUpObj.transform.position.y, target.transform.position.z);
                        powerUpObj.GetComponent<Collider>().enabled = true;
                    });
                   
                    LeanTween.rotate(powerUpObj.gameObject, Vector3.zero, 0.7f);
                });
    }

    public void OnHit(GameObject hitter, HitEventArgs args)
    {
        // The hitter is dropped; the chest's Health gets a null source.
        Health.TakeDamage(args.damage, null);
    }
}
