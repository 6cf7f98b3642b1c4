/*
 * Player progress is kept as JSON encrypted with Triple DES and wrapped in Base64, in two places:
 * a local file under the persistent data path and a Google Play Games cloud saved game with the
 * same name. Loading is a chain of steps. Init either activates the platform and signs in, or goes
 * straight to the cloud read. The cloud read fills m_onlineSaveData, and every branch then ends in
 * LoadSaveDataFromDevice, which fills m_offlineSaveData, sets m_initDone and fires the OnLoad
 * callback once. StartLoad then merges the two copies into m_savedData and passes the values to
 * the other managers. Saving gathers live values into m_savedData and commits them to the cloud
 * when signed in; every cloud outcome also writes the local file, which resets playtime and fires
 * the queued OnSave callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Linq;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;


/// <summary>
/// The four time values are held as strings; [System.Serializable] lets Unity's serializers, such
/// as JsonUtility, read and write its public fields.
/// </summary>
[System.Serializable]
public class TimeSaveData
{
    public string exitDateTime;
    public string nextEnergyDateTime;

    public string endTime;
    public string startTime;
}

public class TestDataMgr : Singleton<TestDataMgr>
{
    /// <summary>
    /// The same name serves as the local file name and as the cloud saved-game name.
    /// </summary>
    const string SAVE_DATA_FILE_NAME = "RaltaTixSaveData.json";
    /// <summary>
    /// m_savedData is the working copy used by saves and pushed to the managers; the other two hold
    /// what was read from the device file and from the cloud, and null means nothing was found or
    /// read.
    /// </summary>
    private SaveData m_savedData;
    private SaveData m_offlineSaveData;
    private SaveData m_onlineSaveData;

    public SaveData SaveData { get { return m_savedData; } }
    /// <summary>
    /// StartSave and StartLoad return early until this is true; it is set after the sign-in attempt
    /// finishes or after the local file has been read.
    /// </summary>
    private bool m_initDone = false;

    /// <summary>
    /// OnSave collects callbacks with += across StartSave calls and is cleared after one
    /// invocation; OnLoad is replaced by each Init and cleared after one invocation.
    /// </summary>
    System.Action OnSave;
    System.Action OnLoad;

    public event System.Action<string> NameUpdate;

    void Awake()
    {
    }

    void Start()
    {
        m_savedData = null;
        m_offlineSaveData = null;
        m_onlineSaveData = null;
    }

    /// <summary>
    /// callback runs once, at the end of LoadSaveDataFromDevice, whichever path the load takes.
    /// </summary>
    public void Init(System.Action callback)
    {
        // Saves and loads are refused again until the new load chain finishes.
        m_initDone = false;
        OnLoad = callback;

        // if first play in the session
        if (Singleton<GameController>.Instance.IsFirstPlay)
        {
            // First play in the session activates the platform and attempts sign-in before reading
            // data.
            StartCoroutine(GooglePlayInit());
        }

        else
        {
            // The platform is already active, so a signed-in user reads the cloud copy first, and
            // anyone else reads only the device file.
            if (Social.localUser.authenticated)
                StartGooglePlayLoadData();
            else
                StartCoroutine(LoadSaveDataFromDevice());
        }
    }

    /// <summary>
    /// Tries up to five requests and calls callback exactly once: true on the first request without
    /// an error, false after the fifth failure.
    /// </summary>
    public IEnumerator InternetCheck(System.Action<bool> callback)
    {
        Singleton<MenuMgr>.Instance.ShowLoadingCanvas("Checking internet");
           
        for (int i = 0; i < 5; i++)
        {
            WWW www = new WWW("https://www.google.com/");
            yield return www;

            // A null error means the request completed.
            if(www.error == null)
            {
                callback(true);
                yield break;
            }
            
            DebugMode.LogFB(www.error);
            // i == 4 is the fifth and last attempt.
            if (i == 4)
            {
                callback(false);
                yield break;
            }

        }
    }

    #region Encrypt String
    /// <summary>
    /// The key is the 16-byte MD5 hash of a fixed string, used as a two-key Triple DES key in ECB
    /// mode. ISO10126 padding fills with random bytes, so the same input can encrypt differently
    /// each time. Example: 20 UTF-8 bytes are padded to 24, giving 24 cipher bytes and 32 Base64
    /// characters; 16 bytes gain a full 8-byte pad block.
    /// </summary>
    public string GetEncryptedData(string input)
    {
        byte[] keyArray;
        byte[] toEncryptArray = System.Text.UTF8Encoding.UTF8.GetBytes(input);

        // encrypting data
        MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
        // This string must stay identical to the one in GetDecryptedData, or existing saves stop
        // decrypting.
        byte[] key = System.Text.UTF8Encoding.UTF8.GetBytes("SAVE_DATA_KEY_PLACEHOLDER");
        keyArray = hashmd5.ComputeHash(key);

        TripleDESCryptoServiceProvider tDes = new TripleDESCryptoServiceProvider();
        tDes.Key = keyArray;
        tDes.Mode = CipherMode.ECB;
        tDes.Padding = PaddingMode.ISO10126;

        ICryptoTransform cTransform = tDes.CreateEncryptor();
        byte[] encryptedByteToBase64String = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        // encode it
        return System.Convert.ToBase64String(encryptedByteToBase64String, 0, encryptedByteToBase64String.Length);
    }
    #endregion

    /// <summary>
    /// Reverses GetEncryptedData. Input that is not valid Base64 throws a FormatException, and a
    /// cipher length that is not a multiple of 8 makes the transform throw; neither this method nor
    /// the loaders catch these.
    /// </summary>
    public string GetDecryptedData(string input)
    {
        byte[] keyArray;

        byte[] toDecryptBase64StringToArray = System.Convert.FromBase64String(input);

        // decrypting data
        MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
        byte[] key = System.Text.UTF8Encoding.UTF8.GetBytes("SAVE_DATA_KEY_PLACEHOLDER");
        keyArray = hashmd5.ComputeHash(key);

        TripleDESCryptoServiceProvider tDes = new TripleDESCryptoServiceProvider();
        //set the secret key for the tripleDES algorithm
        tDes.Key = keyArray;
        //mode of operation. there are other 4 modes. 
        //We choose ECB(Electronic code Book)
        tDes.Mode = CipherMode.ECB;
        //padding mode(if any extra byte added)
        tDes.Padding = PaddingMode.ISO10126;

        ICryptoTransform cTransform = tDes.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toDecryptBase64StringToArray,
                                    0, toDecryptBase64StringToArray.Length);
        //Return the Clear decrypted TEXT

        string test = System.Text.Encoding.UTF8.GetString(resultArray);
        return test;
    }

    //convert save data to json file
    string ConvertSaveDataToJson(SaveData data)
    {
        //convert to json
        string jsonData = JsonUtility.ToJson(data);

        //encrypt
        return GetEncryptedData(jsonData);

    }

    /// <summary>
    /// Local and cloud data both go through this method: decrypt first, then parse into SaveData.
    /// </summary>
    SaveData ConvertJsonToSaveData(string jsonFile)
    {
        //decrypt
        string decryptedData = GetDecryptedData(jsonFile);

        // convert to safedata
        return JsonUtility.FromJson<SaveData>(decryptedData);
    }

    /// <summary>
    /// Copies the live values from the managers into m_savedData, then saves to the cloud when
    /// signed in and to the device otherwise.
    /// </summary>
    public void StartSave(System.Action callback)
    {
        // cannot save if there is no data to save
        if (!m_initDone)
            return;

        // Callbacks add up across calls, and all of them fire when the next local write finishes.
        OnSave += callback;

        // set the current email used
        if (Social.localUser.authenticated)
        {
            // The account email is stored so StartLoad can tell whether a local file belongs to
            // the signed-in account.
            m_savedData.m_gpId = ((PlayGamesLocalUser)Social.localUser).Email;
        }

        System.DateTime time = System.DateTime.UtcNow;

        // data to be saved
        m_savedData.SetCoins(Singleton<GameController>.Instance.PlayerData.TotalCoins);
        m_savedData.SetGems(Singleton<GameController>.Instance.PlayerData.TotalGems);

        // if there is a player
        if (Singleton<GameController>.Instance.Player != null)
        {
            // Bombs are updated only while a player exists; otherwise the previously stored count
            // is kept.
            WeaponData weapon =  Singleton<GameController>.Instance.Player.GetComponent<PlayerEquipment>().GetWeaponData(WeaponType.BombTimer);
            m_savedData.SetBombs(weapon.quantity);
          
        }

        m_savedData.SetAchievements(Singleton<AchievementMgr>.Instance.GetAchievementSaveDataList());
        m_savedData.SetTikiSaveDataList(Singleton<CharacterMgr>.Instance.TikiDataList);

        m_savedData.SetPowerUpSaveDataList(Singleton<PowerUpMgr>.Instance.PowerUps);

        // GetLatestSaveData compares this timestamp first when the two copies share an account.
        m_savedData.SetTimeStamp(time);
     
        // Only the session's playtime is added; SaveDataToDevice resets the counter afterwards so
        // the same seconds are not added twice.
        m_savedData.AddPlaytime((int)Singleton<PlaytimeCounter>.Instance.Playtime);

        m_savedData.SetEnergy(Singleton<TestTimeManager>.Instance.CurrentEnergy);


        if (Social.localUser.authenticated)
        {
            StartGooglePlaySaveData();
        }

        else
        {
            StartCoroutine(SaveDataToDevice());
        }     
    }


    /// <summary>
    /// Raises NameUpdate with the signed-in user's name, or with "OFFLINE" when signed out.
    /// </summary>
    public void SetName()
    {
        if (Social.localUser.authenticated)
        {
            NameUpdate?.Invoke(((PlayGamesLocalUser)Social.localUser).userName);
        }

        else
        {
            NameUpdate?.Invoke("OFFLINE");
        }
    }

    /// <summary>
    /// Chooses m_savedData from the two copies and pushes it to the managers; it needs the load
    /// chain to have set m_initDone first.
    /// </summary>
    public void StartLoad()
    {
        // cannot load before the data is initialized
        if (!m_initDone)
            return;

        // Only the local copy exists: it is used when it has no account id, when it matches the
        // signed-in email, or when nobody is signed in. A local file tied to a different signed-in
        // account is ignored, and the game starts from a fresh SaveData(0,0,0,0).
        if (m_onlineSaveData == null && m_offlineSaveData != null)
        {
            if (string.IsNullOrEmpty(m_offlineSaveData.m_gpId))
            {
                m_savedData = new SaveData(0,0,0,0);

                m_savedData = m_offlineSaveData;
            }
            else if (Social.localUser.authenticated)
            {
                //if it the same google play account that was used in logging in
                if(((PlayGamesLocalUser)Social.localUser).Email == m_offlineSaveData.m_gpId)
                {
                    m_savedData = new SaveData(0,0,0,0);
                    m_savedData = m_offlineSaveData;
                }
                else
                {
                    //starts the game new game with no save data
                    m_savedData = new SaveData(0,0,0,0);
                }
            }
            else
            {
                m_savedData = new SaveData(0,0,0,0);
                m_savedData = m_offlineSaveData;
            }
        }

        else if (m_onlineSaveData != null && m_offlineSaveData == null)
        {
            // Only the cloud copy exists, so it is used.
            m_savedData = new SaveData(0,0,0,0);

            m_savedData = m_onlineSaveData;

        }

        else if (m_onlineSaveData == null && m_offlineSaveData == null)
        {
            // Neither copy exists, so the game starts from zeros.
            m_savedData = new SaveData(0,0,0,0);


        }


        else if (m_onlineSaveData != null && m_offlineSaveData != null)
        {
            DebugMode.Log("Online save data ID:" + m_onlineSaveData.m_gpId);
            DebugMode.Log("Offline save data ID:" + m_offlineSaveData.m_gpId);

            //Start new game if online save data id and offline save data id are not the same
            if (m_onlineSaveData.m_gpId != m_offlineSaveData.m_gpId)
            {
                // The account ids differ, so the cloud copy wins and the local one is discarded.
                m_savedData = new SaveData(0,0,0,0);
                m_savedData = m_onlineSaveData;
            }
        
            //Get the latest if they're the same
            else if (m_onlineSaveData.m_gpId == m_offlineSaveData.m_gpId)
            {
                // Same account, so the newer copy is kept.
                SaveData latestSaveData = GetLatestSaveData(m_onlineSaveData, m_offlineSaveData);
                m_savedData = latestSaveData;
            }
        }

        // loaded data
        Singleton<GameController>.Instance.PlayerData.Init(m_savedData.m_coins, m_savedData.m_gems);
        // Bombs are not applied here; SetBombCountFromSaveData does that separately.
        Singleton<AchievementMgr>.Instance.SetAchievementSaveDataList(m_savedData.m_achievementsSaveDataList);
        Singleton<PowerUpMgr>.Instance.SetPowerUpList(m_savedData.m_powerUpSaveDataList);

        //Time
        Singleton<TestTimeManager>.Instance.StartLoadData();

        //Tiki
        Singleton<CharacterMgr>.Instance.SetTikiDataList(m_savedData.m_tikiSaveDataList);

        //Shop
        Singleton<ShopMgr>.Instance.Init();


        //Banner Ads
        Singleton<AdsMgr>.Instance.GetBanner();

    }

    public void SetBombCountFromSaveData()
    {
        Singleton<GameController>.Instance.PlayerData.SetBomb(m_savedData.m_bombs);
    }

    /// <summary>
    /// A later timestamp wins. When the timestamps are equal, the greater total playtime wins.
    /// Example: equal timestamps, online "01:30:00" and offline "02:00:00" give TimeSpan.Compare ==
    /// -1, so the offline copy is returned. Strings that DateTime.Parse or TimeSpan.Parse cannot
    /// read throw.
    /// </summary>
    private SaveData GetLatestSaveData(SaveData onlineSaveData, SaveData offlineSaveData)
    {
        // Both copies need non-null power-up lists, because these log lines read their counts.
        DebugMode.Log("ONLINE SAVE DATA: " + onlineSaveData.m_powerUpSaveDataList.SaveDataList.Count);
        DebugMode.Log("OFFLINE SAVE DATA: " + offlineSaveData.m_powerUpSaveDataList.SaveDataList.Count);

        //Comparision of dates first
        //Date: Online is later
        if (System.DateTime.Compare(System.DateTime.Parse(onlineSaveData.m_dateTimeTimestamp),
            System.DateTime.Parse(offlineSaveData.m_dateTimeTimestamp)) > 0)
        {
            return onlineSaveData;
        }
        //Date: Offline is later
        else if (System.DateTime.Compare(System.DateTime.Parse(onlineSaveData.m_dateTimeTimestamp),
          System.DateTime.Parse(offlineSaveData.m_dateTimeTimestamp)) < 0)
        {
            return offlineSaveData;
        }
        //Their date is the same if not 1 or -1. Compare Time
        else
        {
            //if their dates are the same, return save file with more playtime
            if (System.TimeSpan.Compare(System.TimeSpan.Parse(onlineSaveData.m_totalPlaytime),
           System.TimeSpan.Parse(offlineSaveData.m_totalPlaytime)) == 1)
            {
                return onlineSaveData;
            }
            else if (System.TimeSpan.Compare(System.TimeSpan.Parse(onlineSaveData.m_totalPlaytime),
                System.TimeSpan.Parse(offlineSaveData.m_totalPlaytime)) == -1)
            {
                return offlineSaveData;
            }
        }

        // If timestamps and playtimes are both equal, the online copy is returned.
        return onlineSaveData;
    }

    //Save local save data file
    public IEnumerator SaveDataToDevice()
    {
        // The file write is synchronous, so the flag is already true when WaitUntil checks it.
        bool isDone = false;
        Singleton<MenuMgr>.Instance.ShowLoadingCanvas();
        string filepath = Path.Combine(Application.persistentDataPath, SAVE_DATA_FILE_NAME);

        //Write file encryption
        string saveData = ConvertSaveDataToJson(m_savedData);
        // WriteAllText replaces the whole file with the freshly encrypted data.
        File.WriteAllText(filepath, saveData);


        isDone = true;
        yield return new WaitUntil(() =>
        {
            return isDone;
        });
      
        // Resetting here keeps the next AddPlaytime from counting this session twice.
        Singleton<PlaytimeCounter>.Instance.Playtime = 0;

        Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);

        if (OnSave != null)
        {
            // Clearing after the call means each queued callback fires only once.
            OnSave.Invoke();
            OnSave = null;
        }

    }

    /// <summary>
    /// The last step of every load path: a missing file leaves m_offlineSaveData null. StartLoad is
    /// not called here.
    /// </summary>
    public IEnumerator LoadSaveDataFromDevice()
    {
        bool isDone = false;

        Singleton<MenuMgr>.Instance.ShowLoadingCanvas();

        string filePath = Path.Combine(Application.persistentDataPath, SAVE_DATA_FILE_NAME);
        if (File.Exists(filePath))
        {
            string encryptedData = File.ReadAllText(filePath);
            m_offlineSaveData = ConvertJsonToSaveData(encryptedData);

            isDone = true;
        }

        else
        {
            m_offlineSaveData = null;
            isDone = true;
        }


        yield return new WaitUntil(() =>
        {
            return isDone;
            
        });

       
        m_initDone = true;

        Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);

        if (OnLoad != null)
        {
            OnLoad.Invoke();
            OnLoad = null;
        }
        yield break;
    }

    // google play

    IEnumerator GooglePlayInit()
    {
        // Saved games must be enabled for the cloud calls, and the email request supplies the
        // account id stored in m_gpId.
        Singleton<MenuMgr>.Instance.ShowLoadingCanvas();

        // enable saved games to export save data
        PlayGamesClientConfiguration config = new
        PlayGamesClientConfiguration.Builder().EnableSavedGames().RequestEmail().Build();

        // Activate the Google Play Games platform
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();


        // Activation is synchronous, so the flag starts true.
        bool isDone = true;
        yield return new WaitUntil(() =>
        {
            return isDone;
        });

        StartCoroutine(GooglePlaySignIn());
    }

    /// <summary>
    /// Sign-in success and failure both end the wait; on failure StartGooglePlayLoadData finds the
    /// user unauthenticated and falls back to the device file.
    /// </summary>
    IEnumerator GooglePlaySignIn()
    {
        bool isDone = false;

        Social.localUser.Authenticate((bool success) =>
        {
            // handle success or failure
            if (success)
            {
                isDone = true;
            }
            else
            {
                isDone = true;
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Can't connect to Google Play");
            }
        });


        yield return new WaitUntil(() =>
        {
            return isDone;
        });

        // From here StartSave and StartLoad are accepted, even while the cloud read is still
        // pending.
        m_initDone = true;

        // initial load from the server
        StartGooglePlayLoadData();
    }

    //Show Achievements and Leaderboatrd UI
    public void ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }

    //Achievements
    public void UnlockAchievement(string achievementID, float amount)
    {
        // The success result of the progress report is ignored.
        PlayGamesPlatform.Instance.ReportProgress(achievementID,
            amount, (bool success) =>
            {

            });
    }

    //Load and Save vvv
    void OpenSavedGame(string filename, System.Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        // Opens the named saved game from cache or network; on a conflict, the version with the
        // longest playtime is kept automatically.
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithAutomaticConflictResolution(filename,
            DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, callback);
    }

    //Load
    public void StartGooglePlayLoadData()
    {

        if (Social.localUser.authenticated)
        {
            OpenSavedGame(SAVE_DATA_FILE_NAME, LoadDataCallback);
        }

        else
        {
            StartCoroutine(LoadSaveDataFromDevice());
        }

    }

    /// <summary>
    /// On success the file's bytes are read next; on failure only the device file is loaded, and
    /// m_onlineSaveData keeps its previous value.
    /// </summary>
    void LoadDataCallback(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // main thread dispatcher
        Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
        {
            Singleton<MenuMgr>.Instance.ShowLoadingCanvas();
        });

        if (status == SavedGameRequestStatus.Success)
        {
            LoadGameData(game);
        }

        else
        {
            Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
            {
                Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);
                DebugMode.Log("Opening file failed");

                StartCoroutine(LoadSaveDataFromDevice());

            });
        }

    }

    void LoadGameData(ISavedGameMetadata game)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ReadBinaryData(game, OnLoadCallback);

    }

    /// <summary>
    /// Base64 text is pure ASCII, so ASCII decoding recovers the string written as UTF-8 in
    /// SaveGame. Empty data, as in a newly created saved game, leaves m_onlineSaveData null. Both
    /// outcomes continue to the device load, on the main thread.
    /// </summary>
    void OnLoadCallback(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // main thread dispatcher
            Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
            {
                //Json File Decryption
                string encryptedDataToString = System.Text.ASCIIEncoding.ASCII.GetString(data);
                
                if (!string.IsNullOrEmpty(encryptedDataToString))
                {
                    m_onlineSaveData = ConvertJsonToSaveData(encryptedDataToString);
                }
                else
                {
                    m_onlineSaveData = null;
                }

                Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);

                StartCoroutine(LoadSaveDataFromDevice());
            });

        }

        else
        {
            Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
            {
                StartCoroutine(LoadSaveDataFromDevice());
            });
        }

    }

    #region Leaderboard
    /// <summary>
    /// Does nothing while signed out, and the result of the report is ignored.
    /// </summary>
    public void PostScoreToLeaderboard(int amount)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        Social.ReportScore(amount, "LEADERBOARD_ID_PLACEHOLDER", (bool success) =>
        {
            // handle success or failure
        });
    }
    #endregion

    /// <summary>
    /// Shows up to five saves, with deletion allowed and creation of a new save not allowed.
    /// </summary>
    public void ShowSaveDataUI()
    {

        uint MaxNumToDisplay = 5;
        bool AllowCreateSavedGame = false;
        bool ShowDeleteButton = true;

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        savedGameClient.ShowSelectSavedGameUI("Select saved game",
            MaxNumToDisplay, AllowCreateSavedGame, ShowDeleteButton, OnSavedGameSelected);
    }

    public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
    }

    /// <summary>
    /// Ads and timed saves stop first, IsFirstPlay makes the next Init activate the platform and
    /// sign in again, then pending coroutines and tweens are stopped before scene 0 reloads.
    /// </summary>
    public void GooglePlaySignOut()
    {

        //Hide Ad Banner
        Singleton<AdsMgr>.Instance.HideBanner();

        //Mute Playtime Collection for a Account!
        Singleton<TestTimeManager>.Instance.CanSave = false;

        Singleton<GameController>.Instance.IsFirstPlay = true;

        GameConfig.IS_PLAYING = false;

        PlayGamesPlatform.Instance.SignOut();
        StopAllCoroutines();
        LeanTween.cancelAll();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);

      
    }
    /// <summary>
    /// Coins and gems are zeroed and then written through the cloud save path, which also rewrites
    /// the device file on every outcome.
    /// </summary>
    public void ResetData()
    {
        

        m_savedData.SetCoins(0);
        m_savedData.SetGems(0);
        OpenSavedGame(SAVE_DATA_FILE_NAME, SaveDataCallback);
       
    }

    //Save functions;
    public void StartGooglePlaySaveData()
    {

        //Save data to cloud and if not available store data locally.
        if (Social.localUser.authenticated)
        {
            OpenSavedGame(SAVE_DATA_FILE_NAME, SaveDataCallback);
        }

        else
        {
            StartCoroutine(SaveDataToDevice());
        }
    }

    /// <summary>
    /// The data is serialized when this callback runs, so any changes made after StartSave are
    /// included.
    /// </summary>
    void SaveDataCallback(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // run in main thread
        Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
       {
           Singleton<MenuMgr>.Instance.ShowLoadingCanvas();
       });

        if (status == SavedGameRequestStatus.Success)
        {
            string saveData = ConvertSaveDataToJson(m_savedData);

            // The playtime goes into the metadata, which UseLongestPlaytime conflict resolution
            // compares.
            SaveGame(game, saveData, System.TimeSpan.Parse(m_savedData.m_totalPlaytime));
        }

        else
        {
            Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
           {
               Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);

               StartCoroutine(SaveDataToDevice());
           });
        }

    }

    /// <summary>
    /// The encrypted Base64 string is stored as UTF-8 bytes, together with the updated playtime and
    /// description.
    /// </summary>
    void SaveGame(ISavedGameMetadata game, string jsonFile, System.TimeSpan totalPlaytime)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
        builder = builder
            .WithUpdatedPlayedTime(totalPlaytime)
            .WithUpdatedDescription("Saved game at " + System.DateTime.UtcNow);

        // Syntax; string to bytes
        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        byte[] savedData = encoding.GetBytes(jsonFile);

        SavedGameMetadataUpdate updatedMetadata = builder.Build();

        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSaveCallback);
    }

    /// <summary>
    /// Both outcomes also write the local file, which keeps it in step and fires the pending OnSave
    /// callbacks.
    /// </summary>
    void OnSaveCallback(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // run in main thread
            Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
            {
                Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);
                StartCoroutine(SaveDataToDevice());
            });

            DebugMode.Log("SSSSSSAAAAAAAVVVVEEEEEEEEE DDDDDDOOOOOOOOOOOOOONNNNNNNNNNEEEEEEEEEEE");
        }
        else
        {
            Singleton<UnityMainThreadDispatcher>.Instance.Enqueue(() =>
            {
                Singleton<MenuMgr>.Instance.HideCanvas(MenuCanvasType.LOADING_CANVAS);
         
                StartCoroutine(SaveDataToDevice());
            });

            DebugMode.Log("Saving file failed");
        }
    }
}
