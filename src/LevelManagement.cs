/*
 * Controls one playable level scene. Awake registers the component as the static Instance and
 * finds the object tagged Player; Start records the scene index and name and starts the round
 * clock, either at once or when the camera preview ends. Death and finish both measure time from
 * that start. GetKilled fires OnDead, while ReachFinishStepper runs CheckScores, which fires
 * OnCheckingScores, saves results through SavesManager and then fires OnScoresChecked. Static
 * helpers load other scenes, and most of them reset Time.timeScale to 1 first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelManagement : MonoBehaviour {

    public const int NumberOfNonLevelScenes = 5;

    public static LevelManagement Instance;

    public GameObject bloodParticle;

    private GameObject _player;
	
    private float _roundStartTime;

    public GameObject Detonator;

    public GameObject DeadEffect;

    public GameObject BulletExplosionEffect;

    public delegate void FinishReach();

    public delegate void Dead();

    [HideInInspector]
    public int CurrentLevel;

    [HideInInspector]
    public string CurrentLevelName;

    [HideInInspector]
    public int CurrentLevelBestScore;

    [HideInInspector]
    public MapData OldMapData;

    [HideInInspector]
    public MapData NewMapData;

    #region Public events handlers

    public event FinishReach OnCheckingScores;
    public event FinishReach OnScoresChecked;
    public event Dead OnDead;	
	
	#endregion
	
    void Awake()
    {
        AudioManager.TurnOnSounds(PlayerPrefsManager.IfSoundTurnOn());
        Utils.RunGarbageCollector();
        Camera.main.transparencySortMode = TransparencySortMode.Orthographic;
        
        // Each scene's manager overwrites this static reference on Awake. RestartLevel and
        // LoadNextLevel read CurrentLevel through it, so Start must already have run in the
        // current scene.
        LevelManagement.Instance = this;

        _player = GameObject.FindGameObjectWithTag("Player");
    }

    // Use this for initialization
	void Start ()
	{
	    CurrentLevel = Application.loadedLevel;
	    CurrentLevelName = Application.loadedLevelName;
	    var cameraManager = CameraManager.GetCameraMovementManager();
	    if (cameraManager != null)
	    {
	        // The clock starts only after the preview, so the preview's length is not counted in
	        // the round time.
	        cameraManager.OnCameraPreviewEnded += () =>
	        {
	            StartRoundTime();
	        };
	    }
	    else
	    {
	        StartRoundTime();
	    }
	    
	
    }
    
    void StartRoundTime()
    {
        
        _roundStartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void GetKilled()
    {
        AudioManager.Instance.PlayDead();
        // Passing -1 makes the method measure the elapsed time itself.
        UpdateModificationsAndTime(-1);
        Camera.main.transform.parent = null;

        var playerPos = _player.transform.position;
        var playerRot = _player.transform.rotation;

        
        // The offset is rotated by the player's rotation, so the effect appears 0.22 units along
        // the player's local up axis. For a player turned upside down, it appears 0.22 below.
        Instantiate(DeadEffect, playerPos + playerRot * new Vector3(0, 0.22f, 0), Quaternion.identity);
        
        var roundTime = Time.time - _roundStartTime;
        // NewMapData is filled before OnDead fires, so it already holds this attempt's time and
        // modification count.
        NewMapData = new MapData() {time = roundTime, modifications = ControlHandler.Instance.ModificationsCounter};
        OnDead();
    }

    public void ReachFinishStepper()
    {
        ControlHandler.Instance.LevelFinish();
        AudioManager.Instance.PlaySuccess();
        StartCoroutine(CheckScores());      
    }

    public IEnumerator CheckScores()
    {
        // The time is taken before the wait, so the MoveTimeInSeconds delay does not count toward
        // the round.
        var roundTime = Time.time - _roundStartTime;
        yield return new WaitForSeconds(Constants.MoveTimeInSeconds);
        OnCheckingScores();

        // Waits one frame between OnCheckingScores and saving.
        yield return null;

        var newMapData = new MapData() {time = roundTime, modifications = ControlHandler.Instance.ModificationsCounter, name = CurrentLevelName};
        // The returned previous record is kept in OldMapData next to NewMapData so both results
        // are available.
        var oldMapData = SavesManager.UpdateAndGetMapData(newMapData);
        OldMapData = oldMapData;
        NewMapData = newMapData;

        UpdateModificationsAndTime(roundTime);
        OnScoresChecked();
    }

    public void UpdateModificationsAndTime(float time = -1)
    {
        // -1 means "measure now". For example, with a start at 10 s and Time.time at 42.5 s, time
        // becomes 32.5.
        if (time == -1)
        {
            time = Time.time - _roundStartTime;
        }
        
        // The totals grow by one round per call; the death path and the finish path each call this
        // once.
        SavesManager.AddToTotalRotation(ControlHandler.Instance.ModificationsCounter);

        if (Constants.KongregateVersion)
        {
            Application.ExternalEval("console.log('update rotations');");
            KongregateAPI.Submit("NumberOfRotation", ControlHandler.Instance.ModificationsCounter);
        }
        SavesManager.AddToTotalTime(time);
    }

    void OnDestroy()
    {   
    }

    public static void LoadMainScene()
    {
        Time.timeScale = 1;
        Application.LoadLevel("0_main");
    }

    public static void LoadLevelsScene()
    {
        Time.timeScale = 1;
        Utils.RunGarbageCollector();
        Application.LoadLevel("0_levels");
    }

    public static void LoadLevelByName(string roundName)
    {
        Utils.RunGarbageCollector();
        Application.LoadLevel(roundName);
    }

    public static void LoadPreviewScene()
    {
        Time.timeScale = 1;
        Application.LoadLevel("0_levelPreview");
    }

    public static void RestartLevel()
    {
        Time.timeScale = 1;
        
        Application.LoadLevel(Instance.CurrentLevel);
    }
    
    public static void LoadAchiLevel()
    {
        Application.LoadLevel("0_achievements");
    }
    
    public static void LoadHelpLevel()
    {
        Application.LoadLevel("0_help");
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.Save();
    }

    public static void LoadNextLevel()
    {
        Time.timeScale = 1;
        // The next level is the next build index after the current scene.
        Application.LoadLevel(Instance.CurrentLevel + 1);
    }

    public static string GetSceneId()
    {
        // Returns the name of the object tagged SceneID, or null when the scene has none.
        var sceneIdObject = GameObject.FindGameObjectWithTag("SceneID");
        if (sceneIdObject != null)
        {
            return sceneIdObject.name;
        }
        return null;
    }

    public static void ApplicationQuit()
    {
        Application.Quit();
    }
}
