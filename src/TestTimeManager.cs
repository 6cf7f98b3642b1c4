/*
 * Keeps an energy count that refills by one unit per recharge interval, both while the app runs
 * and across pauses and restarts. StartLoadData must run once the data manager's save data is
 * loaded: it reads the stored energy, restores the timing file, checks the clock and credits units
 * earned while away. While the timer runs, Update moves a time-of-day clock one second at a time
 * through a window from startTime to endTime, and grants a unit when the clock leaves that window.
 * Timing state goes to an encrypted JSON file in the persistent data path on pause and after
 * spends and credits, and is read back on resume. ApUpdate reports current and max energy, and
 * CountdownUpdate reports the time left to the next unit.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class TestTimeManager : Singleton<TestTimeManager>
{
    #region Properties

    /// <summary>
    /// Gates pause and resume handling. StartLoadData sets it to true, so a pause before loading
    /// saves nothing.
    /// </summary>
    public bool CanSave { get { return m_canSave; } set { m_canSave = value; } }
    public float CurrentEnergy { get { return currentEnergy; } }
    public float MaxEnergy { get { return maxEnergy; } }
    [HideInInspector] public DateTime CurrentDateTime;
    /// <summary>
    /// UTC moment the next unit falls due. It is saved as a string and compared with UtcNow to
    /// count units earned while away.
    /// </summary>
    [HideInInspector] public DateTime NextEnergyDateTime;

    #endregion Properties

    #region Private Variables

    /// <summary>
    /// currentTime, startTime and endTime are UTC times of day. endTime is startTime plus
    /// RechargeInterval and can pass 24 hours: a start of 23:50:00 with 1800 gives 1.00:20:00.
    /// </summary>
    private TimeSpan currentTime;
    private TimeSpan startTime;
    private TimeSpan endTime;

    /// <summary>
    /// Lets CountDown act each frame. It is cleared while paused and at full energy.
    /// </summary>
    private bool timerStart;

    [SerializeField] private float currentEnergy;

    private TimeSaveData m_timeSaveData;

    private const string TIME_SAVE_DATA_FILE_NAME = "TimeSaveData.json";
    private bool m_canSave;
    #endregion Private Variables

    #region Actions

    public event Action<float, float> ApUpdate;
    public event Action<TimeSpan> CountdownUpdate;

    #endregion Actions

    #region Serialize Variables

    /// <summary>
    /// Seconds per unit of energy. GetNextActionPointTime truncates it to whole seconds for the
    /// window's end.
    /// </summary>
    [SerializeField] private float RechargeInterval = 1800;

    [SerializeField] private float maxEnergy = 5;

    #endregion Serialize Variables

    private void Awake()
    {
    }

    /// <summary>
    /// Frame time left before the clock ticks one second. It starts at 1, so the first tick comes
    /// after about a second of frames.
    /// </summary>
    private float oneSecondCounter = 1;

    private void Update()
    {
        CountDown();
    }

    /// <summary>
    /// At zero or less energy, shows a prompt and returns without running callback. Otherwise
    /// spends one unit, then saves the time file and the game data before the callback.
    /// </summary>
    public void UseEnergy(Action callback)
    {
        if (currentEnergy <= 0)
        {
            Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Not enough energy");
            return;
        }

        Singleton<MenuMgr>.Instance.ShowLoadingCanvas();

        currentEnergy -= 1;

        // A fresh window opens only on leaving full, for example 5 to 4. Below full a countdown is
        // already running, and restarting it would throw away the time already served.
        if (currentEnergy == maxEnergy - 1)
        {
            GetNextActionPointTime();
        }

        StartCoroutine(WaitForSave(callback));
    }

    private IEnumerator WaitForSave(Action callback)
    {
        // The time file is written before the data manager's save starts.
        yield return StartCoroutine(SaveTimeToDevice(() => { }));

        Singleton<TestDataMgr>.Instance.StartSave(callback);

        if (ApUpdate != null)
        {
            ApUpdate.Invoke(currentEnergy, maxEnergy);
        }
    }

    public void StartLoadData()
    {
        m_timeSaveData = new TimeSaveData();

        // Energy comes from the data manager's save data, so that data must already be loaded.
        currentEnergy = Singleton<TestDataMgr>.Instance.SaveData.m_energy;
        DebugMode.Log($"CURRENT ENERGY: {currentEnergy}");

        m_canSave = true;
        if (LoadTimeFromDevice())
        {
            DebugMode.Log($"TIME SAVE DATA LOADED");

            // When the clock was set back, CheckTimeIfTampered has already deducted energy and
            // saved, so this credit step is skipped.
            if (!CheckTimeIfTampered())
            {
                // At full energy, sends a zero countdown and returns early, skipping the final
                // ApUpdate because it already fired here.
                if (currentEnergy >= maxEnergy)
                {
                    if (ApUpdate != null)
                    {
                        ApUpdate.Invoke(currentEnergy, maxEnergy);
                    }

                    if (CountdownUpdate != null)
                    {
                        CountdownUpdate.Invoke(new TimeSpan(0, 0, 0));
                    }
                    return;
                }

                // Syncs the time-of-day clock so the window set by AddEnergy or by the saved data
                // lines up with now.
                UpdateCurrentTime();

                if (!string.IsNullOrEmpty(m_timeSaveData.nextEnergyDateTime))
                {
                    // When the string is empty, NextEnergyDateTime keeps its default value.
                    NextEnergyDateTime = DateTime.Parse(m_timeSaveData.nextEnergyDateTime);
                }

                int gatheredAp = ComputeGatheredAp();
                
                if (gatheredAp > 0)
                {
                    // The due time must be captured first, because AddEnergy calls
                    // GetNextActionPointTime, which replaces NextEnergyDateTime with now plus one
                    // interval.
                    DateTime passedDue = NextEnergyDateTime;
                    AddEnergy(gatheredAp);
                    KeepTimeServed(passedDue);
                    StartCoroutine(SaveTimeToDevice(() => { }));
                    Singleton<TestDataMgr>.Instance.StartSave(() => { });
                }
                else if (gatheredAp <= 0)
                {
                    // No unit earned yet, so the saved window and due time are resumed as they
                    // were.
                    ContinueCountdownFromSave();
                }
            }
        }
        else
        {
            DebugMode.Log($"CREATED NEW TIME SAVE DATA");

            m_timeSaveData = new TimeSaveData();

            // Opens a window from now, unless energy is already full.
            GetNextActionPointTime();

            StartCoroutine(SaveTimeToDevice(() => { }));
        }

        if (ApUpdate != null)
        {
            ApUpdate.Invoke(currentEnergy, maxEnergy);
        }
    }

    /// <summary>
    /// Unity calls this with true on pause and false on resume.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (!m_canSave)
            {
                return;
            }

            DebugMode.Log($"APPLICATION IS PAUSING!");
            timerStart = false;

            // Saving stamps exitDateTime with the pause moment, which the resume branch reads
            // back.
            StartCoroutine(SaveTimeToDevice(() =>
            {
                if (ApUpdate != null)
                {
                    ApUpdate.Invoke(currentEnergy, maxEnergy);
                }
            }));
        }
        else
        {
            if (!m_canSave)
            {
                return;
            }

            // Reloads the file written on pause, so the credit is measured against the due time
            // stored then.
            if (LoadTimeFromDevice())
            {
                if (!CheckTimeIfTampered())
                {
                    UpdateCurrentTime();
                    int gatheredAp = ComputeGatheredAp();
                    if (gatheredAp > 0)
                    {
                        DateTime passedDue = NextEnergyDateTime;
                        AddEnergy(gatheredAp);
                        KeepTimeServed(passedDue);
                        StartCoroutine(SaveTimeToDevice(() => { }));
                        Singleton<TestDataMgr>.Instance.StartSave(() => { });
                    }
                }
            }
            // The frame clock restarts whether or not any units were credited.
            timerStart = true;
        }
    }

    private void CountDown()
    {
        if (timerStart)
        {
            // The window is time of day only, so a window that crosses midnight has an end above
            // 24 hours; a load or resume after midnight wraps the time below its start, and that
            // time is the next day's.
            if (currentTime < startTime)
            {
                currentTime = currentTime.Add(new TimeSpan(1, 0, 0, 0));
            }

            // Inside the window the clock advances. Once it passes endTime a unit is granted: with
            // an end of 10:30:00, the tick to 10:30:01 calls AddEnergy(1), which opens the next
            // window.
            if (currentTime >= startTime && currentTime <= endTime)
            {
                IncreaseCurrentTime();
            }
            else
            {
                AddEnergy(1);
            }
        }
    }

    /// <summary>
    /// When amount is at least maxEnergy, energy is set straight to max. Otherwise amount is added,
    /// which subtracts when it is negative, and the result is clamped at max; for example 3 plus 4
    /// with a max of 5 gives 5. The timer restarts only below max. Each call ends by opening a new
    /// window from now.
    /// </summary>
    public void AddEnergy(float amount)
    {
        timerStart = false;

        if (amount >= maxEnergy)
        {
            currentEnergy = maxEnergy;
        }
        else if (amount < maxEnergy)
        {
            currentEnergy += amount;
        }

        if (currentEnergy >= maxEnergy)
        {
            currentEnergy = maxEnergy;
        }
        else if (currentEnergy < maxEnergy)
        {
            timerStart = true;
        }

        if (ApUpdate != null)
        {
            ApUpdate.Invoke(currentEnergy, maxEnergy);
        }

        GetNextActionPointTime();
    }

    /// <summary>
    /// Treats a saved exit time later than now as the clock having been set back, and deducts one
    /// unit per whole interval of that gap. Returns false when no exit time is stored.
    /// </summary>
    public bool CheckTimeIfTampered()
    {
        if (string.IsNullOrEmpty(m_timeSaveData.exitDateTime))
        {
            return false;
        }

        DateTime previousDateTime = DateTime.Parse(m_timeSaveData.exitDateTime);

        // The difference is positive only when the saved exit lies ahead of the current UTC time,
        // and the check needs at least one whole second of it.
        TimeSpan timeDifference = previousDateTime.Subtract(DateTime.UtcNow);
        if (timeDifference.Days > 0 ||
            timeDifference.Hours > 0 ||
            timeDifference.Minutes > 0 ||
            timeDifference.Seconds > 0)
        {
            DebugMode.Log("Cheat detected");
            int difDays = Mathf.Abs(timeDifference.Days);
            int difHours = Mathf.Abs(timeDifference.Hours);
            int difMinutes = Mathf.Abs(timeDifference.Minutes);

            double days = difDays * 24 * 60 * 60;
            double hours = difHours * 60 * 60;
            double mins = difMinutes * 60;
            // For example, an exit 1 h 30 m ahead gives 3600 + 1800 = 5400 s. With an interval of
            // 1800, that deducts 3 units.
            double totalTimeDiffInSeconds = days + hours + mins + timeDifference.Seconds;
            
            AddEnergy((int)(totalTimeDiffInSeconds / RechargeInterval) * (-1));

            GetNextActionPointTime();

            StartCoroutine(SaveTimeToDevice(() =>
            {
                if (ApUpdate != null)
                {
                    ApUpdate.Invoke(currentEnergy, maxEnergy);
                }
            }));

            Singleton<TestDataMgr>.Instance.StartSave(() => { });
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the unit due at the saved next-energy time and the whole units earned since, capped at max energy.
    /// </summary>
    public int ComputeGatheredAp()
    {
        double gainedEnergy = 0;

        // The difference is negative once the due time has passed.
        TimeSpan timeDif = NextEnergyDateTime.Subtract(DateTime.UtcNow);

        int days = 0;
        if (int.TryParse(timeDif.Days.ToString(), out days))
        {
            // Taking the absolute value of each component gives the size of the gap whichever side
            // of now the due time lies.
            days = Mathf.Abs(days);
        }
        else
        {
            days = 0;
        }

        int hours = 0;
        if (int.TryParse(timeDif.Hours.ToString(), out hours))
        {
            hours = Mathf.Abs(hours);
        }
        else
        {
            hours = 0;
        }

        int mins = 0;
        if (int.TryParse(timeDif.Minutes.ToString(), out mins))
        {
            mins = Mathf.Abs(mins);
        }
        else
        {
            mins = 0;
        }

        // Under two whole days, counts whole intervals. With a due time 1 h 10 m ago and an
        // interval of 1800, 4200 / 1800 gives 2, and the unit due at that time adds 1, for 3.
        if (days <= 1)
        {
            double days1 = days * 24 * 60 * 60;
            double hours1 = hours * 60 * 60;
            double mins1 = mins * 60;
            double totalTimeDiff = days1 + hours1 + mins1 + Mathf.Abs(timeDif.Seconds);
            gainedEnergy = totalTimeDiff / RechargeInterval;

            gainedEnergy = Mathf.Abs((int)gainedEnergy);
            // The unit due at the next-energy time itself, once that time has passed.
            if (timeDif.Ticks <= 0)
            {
                gainedEnergy += 1;
            }
        }
        else if (days >= 2)
        {
            DebugMode.Log($"Difference in Days: {days}");
            // Two or more days refill exactly to max.
            gainedEnergy = maxEnergy - currentEnergy;
        }

        // The cap is maxEnergy, not the units missing, so AddEnergy does the final clamp.
        if (gainedEnergy >= maxEnergy)
        {
            gainedEnergy = maxEnergy;
        }

        return (int)gainedEnergy;
    }

    /// <summary>
    /// Adds one second to the clock for each second of frame time and reports endTime minus the
    /// clock. With an end of 10:30:00 and a clock at 10:29:45, listeners get 15 s.
    /// </summary>
    private void IncreaseCurrentTime()
    {
        if (oneSecondCounter <= 0)
        {
            oneSecondCounter = 1;
            TimeSpan oneSecond = new TimeSpan(0, 0, 1);
            currentTime = currentTime.Add(oneSecond);

            // The window's end, the target's time of day, past 24 hours as the time is when the
            // window crosses midnight.
            TimeSpan limitHardTimeSpan = endTime;

            TimeSpan countDown = limitHardTimeSpan - currentTime;
            if (CountdownUpdate != null)
            {
                CountdownUpdate.Invoke(countDown);
            }
        }
        else
        {
            oneSecondCounter -= Time.deltaTime;
        }
    }

    /// <summary>
    /// After energy for time away, the new window keeps the time already served toward the next
    /// unit since the last one fell due.
    /// </summary>
    private void KeepTimeServed(DateTime passedDue)
    {
        // At full energy there is no countdown to shift.
        if (currentEnergy >= maxEnergy)
        {
            return;
        }

        // With an interval of 1800 and the due time 2700 s ago, 2700 % 1800 = 900 s already
        // served, so the window and the due time move back 15 minutes. That leaves 15 minutes to
        // the next unit.
        TimeSpan served = TimeSpan.FromSeconds(DateTime.UtcNow.Subtract(passedDue).TotalSeconds % RechargeInterval);
        startTime -= served;
        endTime -= served;
        NextEnergyDateTime -= served;
    }

    private void UpdateCurrentTime()
    {
        CurrentDateTime = DateTime.UtcNow;
        currentTime = new TimeSpan(CurrentDateTime.Hour, CurrentDateTime.Minute, CurrentDateTime.Second);
    }

    /// <summary>
    /// Parses the saved strings, and DateTime.Parse and TimeSpan.Parse throw on null or malformed
    /// text. After a restart past midnight, CountDown wraps the clock into the saved window.
    /// </summary>
    private void ContinueCountdownFromSave()
    {
        NextEnergyDateTime = DateTime.Parse(m_timeSaveData.nextEnergyDateTime);
        startTime = TimeSpan.Parse(m_timeSaveData.startTime);
        endTime = TimeSpan.Parse(m_timeSaveData.endTime);

        if (ApUpdate != null)
        {
            ApUpdate.Invoke(currentEnergy, maxEnergy);
        }

        timerStart = true;
    }

    /// <summary>
    /// At full energy, sends a zero countdown and leaves the timer state as it is. Otherwise opens
    /// a window of one interval starting now.
    /// </summary>
    private void GetNextActionPointTime()
    {
        if (currentEnergy >= maxEnergy)
        {
            if (CountdownUpdate != null)
            {
                CountdownUpdate.Invoke(new TimeSpan(0, 0, 0));
            }
            return;
        }

        CurrentDateTime = DateTime.UtcNow;
        currentTime = new TimeSpan(CurrentDateTime.Hour, CurrentDateTime.Minute, CurrentDateTime.Second);
        startTime = currentTime;
        endTime = currentTime.Add(new TimeSpan(0, 0, (int)RechargeInterval));

        NextEnergyDateTime = DateTime.UtcNow;
        NextEnergyDateTime = NextEnergyDateTime.AddSeconds(RechargeInterval);
        timerStart = true;
    }

    private void SetVariablesOfTimeSaveData()
    {
        // The exit stamp lets the next load detect a clock set back. These strings use the current
        // culture's format, which DateTime.Parse reads back.
        m_timeSaveData.exitDateTime = DateTime.UtcNow.ToString();
        m_timeSaveData.nextEnergyDateTime = NextEnergyDateTime.ToString();
        m_timeSaveData.startTime = !string.IsNullOrEmpty(startTime.ToString()) ? startTime.ToString() : m_timeSaveData.startTime;
        m_timeSaveData.endTime = !string.IsNullOrEmpty(endTime.ToString()) ? endTime.ToString() : m_timeSaveData.endTime;
    }

    /// <summary>
    /// The file is written at once, before the first yield, so the wait is already satisfied. The
    /// callback is queued on the main-thread dispatcher rather than run inline.
    /// </summary>
    public IEnumerator SaveTimeToDevice(Action callback)
    {
        bool isDone = false;
        string filepath = Path.Combine(Application.persistentDataPath, TIME_SAVE_DATA_FILE_NAME);

        SetVariablesOfTimeSaveData();

        string timeSaveData = JsonUtility.ToJson(m_timeSaveData);
        DebugMode.Log($"TIME DATA SAVED: {timeSaveData}");

        // Encrypted through the data manager, and LoadTimeFromDevice decrypts with the matching
        // call.
        timeSaveData = Singleton<TestDataMgr>.Instance.GetEncryptedData(timeSaveData);

        File.WriteAllText(filepath, timeSaveData);

        isDone = true;

        yield return new WaitUntil(() => { return isDone; });

        Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
        {
            callback.Invoke();
        });
    }

    /// <summary>
    /// Returns false when no file exists. Otherwise it replaces m_timeSaveData with the decrypted
    /// contents.
    /// </summary>
    public bool LoadTimeFromDevice()
    {
        string filepath = Path.Combine(Application.persistentDataPath, TIME_SAVE_DATA_FILE_NAME);

        if (File.Exists(filepath))
        {
            string timeSaveData = File.ReadAllText(filepath);
            m_timeSaveData = JsonUtility.FromJson<TimeSaveData>(Singleton<TestDataMgr>.Instance.GetDecryptedData(timeSaveData));

            string timeData = JsonUtility.ToJson(m_timeSaveData);
            DebugMode.Log($"TIME DATA LOADED: { timeData }");

            return true;
        }
        return false;
    }
}
