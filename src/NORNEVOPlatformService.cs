/*
 * A single persistent component wraps Google Play Games sign-in behind Unity's Social API.
 * GoogleLogin configures and activates the Play Games platform with saved games enabled, then
 * authenticates the local user and records the result in bLoginPass before calling back.
 * GoogleLogout relies on that flag to decide whether to sign out.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class NORNEVOPlatformService : MonoBehaviour
{
    public bool isAutoLogin = true;

    private static NORNEVOPlatformService _instance;
    public static NORNEVOPlatformService instance 
    {
        get
        {
            // Lazy lookup: reuse any instance already in the scene, or else create a hidden,
            // unsaved object to host one.
            if ( _instance == null )
            {
                _instance = FindObjectOfType( typeof ( NORNEVOPlatformService ) ) as NORNEVOPlatformService;
                if ( _instance == null )
                {
                    GameObject gobj = new GameObject();
                    gobj.hideFlags = HideFlags.HideAndDontSave;
                    _instance = gobj.AddComponent<NORNEVOPlatformService>();
                }
            }
            return _instance;
        }
    }

    private static PlayGamesClientConfiguration _GPGConfig;

    public string _googleIdToken = null;
    public bool bLoginPass = false;

    public void generate()
    {
        Debug.LogWarning("NORNEVOPlatformService is Generated!");
    }

    
    void Awake()
    {
        // The first instance to wake is kept across scene loads, and any later duplicate destroys
        // its own GameObject.
        if ( _instance == null )
        {
            _instance = this;
            DontDestroyOnLoad ( gameObject );
        }
        else
        {
            Destroy (gameObject);
        }
    }

    public void DestroyMe() 
    { 
        DestroyImmediate(this.gameObject, true);
    }

    #region Common

    public static bool LoginState => Social.localUser.authenticated;
    public static string UserName => Social.localUser.userName;

    private void Init()
    {
        _GPGConfig = new PlayGamesClientConfiguration.Builder()
                .EnableSavedGames()
                .Build();

        PlayGamesPlatform.InitializeInstance(_GPGConfig);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }

    public void GoogleLogin(Action onEndCall = null)
    {
        // Init runs on every login call, so the platform is rebuilt and activated again each time.
        Init();
        Login((success, message) =>
        {
            // Only the success flag is kept; the message is dropped.
            bLoginPass = success;
            onEndCall?.Invoke();
        });
    }

    void Login(Action<bool, string> onResult = null)
    {
        Social.localUser.Authenticate(onResult);
    }

    public void GoogleLogout(Action onEndCall = null)
    {
        // When no login has succeeded, nothing happens and onEndCall is not invoked.
        if ( bLoginPass == true )
        {
            PlayGamesPlatform.Instance.SignOut();
            bLoginPass = false;
            onEndCall?.Invoke();
        }
    }

    public static string GetUniqueDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    #endregion
}
