using Tutorial;
using UnityEngine;

public class TutorialBomb : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponentInChildren<Trigger>().TriggerEntered += CollectItem;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Hides the chest model, grants one bomb and, only during the chest spawning step of the
    /// tutorial, lets the sequence move on.
    /// </summary>
    private void CollectItem(Collider other)
    {
        TutorialMgr.Instance.TutorialChestParent.transform.GetChild(0).gameObject.SetActive(false);

        GameController.Instance.PlayerData.AddBomb(1);

        if (TutorialMgr.Instance.CurrentTutorialSequence.name == "Tutorial3SpawnChest")
        {
            TutorialMgr.Instance.IsWaitDone = true;
        }

        // The pickup lingers for 1.5 seconds before it is destroyed.
        Destroy(gameObject, 1.5f);
    }
}
