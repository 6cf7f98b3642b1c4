/*
 * Steps through a serialized list of tutorial sequences one at a time. Each frame UpdateTutorial
 * runs the matching setup once when the current sequence's isInit is set. When isCompleted is set
 * it advances the index, and after both checks it calls the ExecuteTutorial delegate of wait
 * checks. Setups reveal or spawn tutorial objects, often after LeanTween delays, and register a
 * check that completes the step when IsWaitDone is set from outside, the spawned enemy list
 * empties, or the spawned totem is gone. After the last sequence it records completion in
 * PlayerPrefs, turns IS_TUTORIAL off and heals the player. ResetTutorial rewinds everything to the
 * first sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
    public class TutorialMgr : Singleton<TutorialMgr>
    {

        [Header("TUTORIAL_LISTS")]
        [SerializeField] List<TutorialSequenceData> tutorialSequenceList = new List<TutorialSequenceData>();
        /// <summary>
        /// Setups read the enemy at index 0 or loop over all of them; OnTutorialUnitDeath removes
        /// entries, and an empty list completes WaitForEnemyWipeOut.
        /// </summary>
        List<GameObject> m_spawnedEnemies = new List<GameObject>();

        public List<Vector2> IntroTileGridPos;

        #region GETTERS N SETTERS
        public List<GameObject> TutorialSpawnedEnemies { get { return m_spawnedEnemies; } }
        public GameObject TutorialTiki { get { return m_tutorialTiki; } }
        public GameObject TutorialCover { get { return m_tutorialCover; } }
        public GameObject TutorialTotem { get { return m_tutorialTotem; } set { m_tutorialTotem = value; } }
        public GameObject TutorialBomb { get { return m_tutorialBomb; } }
        public GameObject TutorialChest { get { return m_tutorialChest; } }
        public GameObject TutorialChestParent { get { return m_tutorialTreasureChestParent; } }
        public GameObject SpawnedTutorialTotem { get { return m_spawnedTutoriaTotem; } set { m_spawnedTutoriaTotem = value; } }
        /// <summary>
        /// Minigame.EndOfMiniGame reads this sequence's name to decide whether to set IsWaitDone.
        /// </summary>
        public TutorialSequenceData CurrentTutorialSequence { get { return curTutorialSequence; } }
        public bool TutorialIsStarting { get { return m_isStart; } set { m_isStart = value; } }
        public GameObject SpawnedCover { get { return m_spawnedCover; } set { m_spawnedCover = value; } }
        /// <summary>
        /// Set true by outside code such as the minigame's end; WaitForWaitDone uses it up and sets
        /// it back to false.
        /// </summary>
        public bool IsWaitDone { get { return m_isWaitDone; } set { m_isWaitDone = value; } }
        #endregion

        #region TUTORIAL VARIABLES
        [Space(20)]
        [Header("TUTORIAL_PREFABS")]
        [SerializeField] GameObject m_tutorialTiki;
        [SerializeField] GameObject m_tutorialCover;
        [SerializeField] GameObject m_tutorialTotem;
        [SerializeField] GameObject m_tutorialBomb;
        [SerializeField] GameObject m_tutorialChest;

        [Space(20)]
        [Header("TUTORIAL_VARIABLES")]
        [SerializeField] GameObject m_tutorialTreasureChestParent;
        /// <summary>
        /// WaitForTotemDeath completes once this reads as null, which a destroyed Unity object
        /// does.
        /// </summary>
        [SerializeField] GameObject m_spawnedTutoriaTotem;

        [SerializeField] TutorialSequenceData curTutorialSequence;
        bool m_isStart = false;
        GameObject m_spawnedCover;
        bool m_isWaitDone = false;

        /// <summary>
        /// Index into tutorialSequenceList; UpdateTutorial never moves it past Count - 1.
        /// </summary>
        int tutorialIndex;

        /// <summary>
        /// Each setup adds a wait check to this delegate with +=. It is cleared when a step
        /// completes and when the tutorial is reset, so checks from one step never run in
        /// another.
        /// </summary>
        System.Action ExecuteTutorial;
        #endregion

        /// <summary>
        /// Outside tutorial mode the serialized sequence stays current, and m_isStart stays false
        /// unless set through TutorialIsStarting.
        /// </summary>
        void Start()
        {
            if (GameConfig.IS_TUTORIAL)
            {
                curTutorialSequence = tutorialSequenceList[tutorialIndex];

                Singleton<MenuMgr>.Instance.GetInGameCanvas().ToggleTutoriaBombTimerBtn(false);
            }
        }

        /// <summary>
        /// Runs every frame; UpdateTutorial returns at once unless m_isStart is true.
        /// </summary>
        void Update()
        {
            UpdateTutorial(curTutorialSequence);
        }

        /// <summary>
        /// Clears the flags on the sequence being left before switching back to index 0. It re-arms
        /// every sequence so its setup runs again, destroys the tutorial enemies and empties the
        /// bomb weapon. m_isStart is set false at the start and true at the end, so processing
        /// resumes on the next frame from the first sequence.
        /// </summary>
        public void ResetTutorial()
        {
            tutorialIndex = 0;
            curTutorialSequence.isCompleted = false;
            curTutorialSequence.isInit = false;
            curTutorialSequence = tutorialSequenceList[tutorialIndex];
            ExecuteTutorial = null;
            InGameCanvas inGameCanvas = Singleton<MenuMgr>.Instance.GetInGameCanvas();

            GameConfig.IS_FIRST_TIME_MINIGAME = true;
            WeaponData weapon = Singleton<GameController>.Instance.Player.GetComponent<PlayerEquipment>().GetWeaponData(WeaponType.BombTimer);
            GameConfig.IS_TUTORIAL = true;
            m_isStart = false;
            weapon.quantity = 0;
            // isInit true means each sequence's setup runs again the first frame it is current.
            tutorialSequenceList.ForEach(x => { x.isCompleted = false; x.isInit = true; });
            m_spawnedEnemies.ForEach(x => { Destroy(x); });
            m_spawnedEnemies.Clear();
            inGameCanvas.UpdateSelectedWeapon(WeaponType.Spear);
            inGameCanvas.ToggleTutoriaBombTimerBtn(false);
            // The bomb step's blocker goes off with it, so the next pass's toggles pair up again.
            inGameCanvas.TutorialPanelBlocker.SetActive(false);
            // Turns off the object that the bomb step enables two seconds after its tikis spawn.
            transform.GetChild(0).gameObject.SetActive(false);
            m_isStart = true;
        }


        /// <summary>
        /// Removing the tiki here is what lets WaitForEnemyWipeOut see the list empty.
        /// </summary>
        public void OnTutorialUnitDeath(GameObject tikiThatDied)
        {
            m_spawnedEnemies.Remove(tikiThatDied);
        }

        /// <summary>
        /// Within one frame the order is setup, then completion, then wait checks. A check that
        /// sets isCompleted is handled on the next frame: frame N the check completes, frame N+1
        /// the delegate is cleared and the index advances, and frame N+2 the new sequence's setup
        /// runs.
        /// </summary>
        void UpdateTutorial(TutorialSequenceData curTutorial)
        {
            if (!m_isStart) { return; }

            if (curTutorial.isInit)
            {
                m_isStart = true;

                DebugMode.Log("Init Tutorial " + curTutorial.name);

                //Match ths current enum to the current tutorial index
                if (curTutorialSequence.sequenceType == SequenceType.Tutorial1)
                {
                    Tutorial1SetUp();
                }
                else if (curTutorialSequence.sequenceType == SequenceType.Tutorial2)
                {
                    Tutorial2SetUp();
                }
                else if (curTutorialSequence.sequenceType == SequenceType.Tutorial3)
                {
                    Tutorial3SetUp();
                }
                else if (curTutorialSequence.sequenceType == SequenceType.Tutorial4)
                {
                    Tutorial4SetUp();
                }
                else if (curTutorialSequence.sequenceType == SequenceType.Tutorial5)
                {
                    Tutorial5SetUp();
                }

                // Cleared after the setup so it runs only once per arming.
                curTutorial.isInit = false;
            }

            //If the tut sequence is completed
            if (curTutorialSequence.isCompleted)
            {
                ExecuteTutorial = null;                 //We stop the execution of the current

                //Check for the next sequence
                bool isNext = false;

                // Moves on unless this is the last entry; with 5 sequences, index 4 takes the
                // finish branch.
                if (tutorialIndex != tutorialSequenceList.Count - 1)
                {
                    tutorialIndex++;
                    isNext = true;
                }

                if (isNext == true)
                {
                    curTutorialSequence = tutorialSequenceList[tutorialIndex];
                }
                else
                {
                    DebugMode.Log("Tutorial Done");

                    //Complete Achivement
                    Singleton<AchievementMgr>.Instance.UpdateCompleteAchievementProgress(AchievementType.CompleteTutorial, 1f);

                    // Stops all further processing; the guard below also keeps any check from
                    // running in this final frame.
                    m_isStart = false;
                    GameConfig.IS_TUTORIAL = false;
                    PlayerPrefs.SetInt("IsDoneTutorial", 1);

                    //Heal
                    GameController.Instance.Player.GetComponent<Player>().OnHeal(GameController.Instance.Player.GetComponent<Health>().Max);
                }
            }

            if (ExecuteTutorial != null && m_isStart) { ExecuteTutorial(); }
        }

        #region TUT SETUPS

        /// <summary>
        /// Expects a tutorial enemy to be in the list already; its fifth child is hidden for two
        /// seconds and then shown.
        /// </summary>
        void Tutorial1SetUp()
        {
            if (curTutorialSequence.name == "Tutorial1ShootEnemy")
            {
                m_spawnedEnemies[0].transform.GetChild(4).gameObject.SetActive(false);

                LeanTween.delayedCall(2f, delegate ()
                {
                    m_spawnedEnemies[0].transform.GetChild(4).gameObject.SetActive(true);
                });

                ExecuteTutorial += WaitForEnemyWipeOut;
            }
        }

        /// <summary>
        /// Each branch adds its wait check inside the half-second delayed call, so the check starts
        /// only once the step's objects are in place.
        /// </summary>
        void Tutorial2SetUp()
        {
            if (curTutorialSequence.name == "Tutorial2SpawnEnemy")
            {
                LeanTween.delayedCall(0.5f, delegate ()
                {
                    Singleton<EnemySpawner>.Instance.TutorialSpawnMinion(Singleton<TutorialMgr>.Instance.TutorialTiki, true, 1);
                    // A durable enemy can't be killed yet; the Tutorial2ShootEnemy step clears
                    // this flag.
                    m_spawnedEnemies[0].GetComponent<Health>().Durable = true;
                    m_spawnedEnemies[0].transform.GetChild(4).gameObject.SetActive(false);
                    ExecuteTutorial += WaitForWaitDone;
                });
            }
            else if (curTutorialSequence.name == "Tutorial2HideInCover")
            {
                LeanTween.delayedCall(0.5f, delegate ()
                {
                    m_spawnedCover.transform.GetChild(4).gameObject.SetActive(true);
                    // Pulses the cover's highlight alpha up to 1 and back over one second,
                    // repeating.
                    LeanTween.alpha(m_spawnedCover.transform.GetChild(4).GetChild(1).gameObject, 1f, 1f).setLoopPingPong().setEase(LeanTweenType.easeOutQuad);

                    ExecuteTutorial += WaitForWaitDone;
                });
            }
            else if (curTutorialSequence.name == "Tutorial2ShootEnemy")
            {
                LeanTween.delayedCall(0.5f, delegate ()
                {
                    m_spawnedCover.transform.GetChild(4).gameObject.SetActive(false);
                    m_spawnedEnemies[0].GetComponent<Health>().Durable = false;
                    m_spawnedEnemies[0].transform.GetChild(4).gameObject.SetActive(true);

                    ExecuteTutorial += WaitForEnemyWipeOut;
                });

            }
        }

        /// <summary>
        /// The chest step first resets m_isWaitDone so a signal left from an earlier step can't
        /// complete it on its first check. It shows the parent's first child for one second, then
        /// adds the chest under the parent and hides that child.
        /// </summary>
        void Tutorial3SetUp()
        {
            if (curTutorialSequence.name == "Tutorial3SpawnChest")
            {
                m_isWaitDone = false;

                m_tutorialTreasureChestParent.transform.GetChild(0).gameObject.SetActive(true); 

                LeanTween.delayedCall(1f, delegate ()
                {
                    Instantiate(m_tutorialChest, m_tutorialTreasureChestParent.transform);
                    m_tutorialTreasureChestParent.transform.GetChild(0).gameObject.SetActive(false);
                });

                ExecuteTutorial += WaitForWaitDone;
            }
            else if (curTutorialSequence.name == "Tutorial3TapBomb")
            {
                InGameCanvas inGameCanvas = Singleton<MenuMgr>.Instance.GetInGameCanvas();

                LeanTween.delayedCall(1f, delegate ()
                {
                    inGameCanvas.ToggleTutoriaBombTimerBtn(true);
                    // A toggle, not a set; the matching call in Tutorial3ShootEnemy returns the
                    // blocker to its prior state, and ResetTutorial forces it off.
                    inGameCanvas.ToggleTutorialPanelBlocker();
                    inGameCanvas.BombTimerButton.EnableTutorialImage(true);

                    Singleton<EnemySpawner>.Instance.TutorialSpawnMinion(Singleton<TutorialMgr>.Instance.TutorialTiki, true, 3);

                    // Tikis spawned for the bomb step stay durable and idle, so nothing can happen
                    // to them before the tap.
                    foreach (GameObject gObj in m_spawnedEnemies)
                    {
                        gObj.GetComponent<Health>().Durable = true;
                        gObj.GetComponent<GridTutorialTiki>().IsIdleOnly = true;
                        gObj.transform.GetChild(4).gameObject.SetActive(false);
                    }

                    //Animate and Glow!
                    LeanTween.delayedCall(2f, delegate ()
                    {
                        transform.GetChild(0).gameObject.SetActive(true);
                    });

                    // The wait for the tap starts once the tikis are there, as in the other delayed steps.
                    ExecuteTutorial += WaitForWaitDone;
                });
            }
            else if (curTutorialSequence.name == "Tutorial3ShootEnemy")
            {
                InGameCanvas inGameCanvas = Singleton<MenuMgr>.Instance.GetInGameCanvas();
                // Removes the bomb button's tutorial image and toggles the blocker back, closing
                // the pair opened in the tap step.
                inGameCanvas.BombTimerButton.EnableTutorialImage(false);
                inGameCanvas.ToggleTutorialPanelBlocker();
                // The tikis of the bomb step came in durable; now the bomb is to take them.
                m_spawnedEnemies.ForEach(x => x.GetComponent<Health>().Durable = false);
                ExecuteTutorial += WaitForEnemyWipeOut;
            }
        }

        /// <summary>
        /// The barrier step empties the bomb weapon and switches to the spear, then hides the glow
        /// object before opening the totem's barrier and showing its pointer. The death step then
        /// waits for the totem to be gone.
        /// </summary>
        void Tutorial4SetUp()
        {
            if (curTutorialSequence.name == "Tutorial4TotemRemoveBarrier")
            {

                WeaponData selectedWeapon = Singleton<GameController>.Instance.Player.GetComponent<PlayerEquipment>().GetWeaponData(WeaponType.BombTimer);
                InGameCanvas inGameCanvas = Singleton<MenuMgr>.Instance.GetInGameCanvas();
                selectedWeapon.quantity = 0;
                inGameCanvas.UpdateBombText();
                inGameCanvas.UpdateSelectedWeapon(WeaponType.Spear);
                transform.GetChild(0).gameObject.SetActive(false);

                //Activate Totem
                m_spawnedTutoriaTotem.GetComponent<Totem>().TutorialRemoveBarrier();
                m_spawnedTutoriaTotem.GetComponent<Totem>().TutorialPointer.SetActive(true);

                ExecuteTutorial += WaitForWaitDone;


            }
            else if (curTutorialSequence.name == "Tutorial4TotemDeath")
            {
                ExecuteTutorial += WaitForTotemDeath;

            }
        }

        /// <summary>
        /// Heals the player to full before the minigame; the wait completes when
        /// Minigame.EndOfMiniGame sets IsWaitDone during this sequence.
        /// </summary>
        void Tutorial5SetUp()
        {
            if (curTutorialSequence.name == "Tutorial5Minigame")
            {
                //Heal
                GameController.Instance.Player.GetComponent<Player>().OnHeal(GameController.Instance.Player.GetComponent<Health>().Max);

                ExecuteTutorial += WaitForWaitDone;
            }
        }
        #endregion

        #region TUT WAIT UNTIL EVENTS NAKADONE

        /// <summary>
        /// Sets the flag back to false once it has completed the step, so the next waiting step
        /// needs a fresh signal.
        /// </summary>
        void WaitForWaitDone()
        {
            if (m_isWaitDone && m_isStart)
            {
                curTutorialSequence.isCompleted = true;
                m_isWaitDone = false;
            }
        }

        void WaitForTotemDeath()
        {
            if (m_spawnedTutoriaTotem == null && m_isStart)
            {
                curTutorialSequence.isCompleted = true;
            }
        }

        /// <summary>
        /// Runs every frame until the step completes. During Tutorial3ShootEnemy it keeps the bomb
        /// count at 1 and refreshes its text, so the player always has a bomb until the tikis are
        /// gone; the totem step later sets it back to 0.
        /// </summary>
        void WaitForEnemyWipeOut()
        {
            //Reload
            WeaponData selectedWeapon = Singleton<GameController>.Instance.Player.GetComponent<PlayerEquipment>().GetWeaponData(WeaponType.BombTimer);
            InGameCanvas inGameCanvas = Singleton<MenuMgr>.Instance.GetInGameCanvas();

            if (m_spawnedEnemies.Count <= 0 && m_isStart)
            {
                curTutorialSequence.isCompleted = true;
            }

            if (curTutorialSequence.name == "Tutorial3ShootEnemy")
            {
                selectedWeapon.quantity = 1;
                inGameCanvas.UpdateBombText();
            }
        }
        #endregion
    }
}
