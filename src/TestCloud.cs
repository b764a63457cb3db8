/*
 * Counts app pauses, resumes and quits across runs in PlayerPrefs. It shows those counts with the
 * SavedGameHelper sign-in state and offers a sign-in/out toggle and a jump to the Loading scene.
 * Initialize runs in Awake, before Start asks to authenticate.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class TestCloud : MonoBehaviour {

    [SerializeField]
    private Text _txtLog;

    [SerializeField]
    private Text _txtLogIn;

    private int _pauseCount = 0;
    private int _resumeCount = 0;
    private int _quitCount = 0;


    void Awake ()
    {
        // GetInt returns 0 for a missing key, so the first run starts every count at zero.
        _pauseCount = PlayerPrefs.GetInt ("Pause");
        _resumeCount = PlayerPrefs.GetInt ("Resume");
        _quitCount = PlayerPrefs.GetInt ("Quit");

        SavedGameHelper.Initialize();
    }

    // Use this for initialization
    void Start () {
        // The UI is refreshed whether or not sign-in succeeded.
        SavedGameHelper.Authenticate((success) => {
            UpdateUI();
        });
    }

    void UpdateUI ()
    {
        _txtLog.text = string.Format ("Pause:{0} Resume:{1} Quit:{2}", _pauseCount, _resumeCount, _quitCount);
        _txtLogIn.text = SavedGameHelper.Authenticated ? "Log Out" : "Log In";
    }

    void OnApplicationPause (bool paused)
    {
        if (paused)
        {
            // Saved but not shown here; the display catches up on the next resume.
            _pauseCount++;
            PlayerPrefs.SetInt ("Pause", _pauseCount);
        }
        else
        {
            _resumeCount++;
            PlayerPrefs.SetInt ("Resume", _resumeCount);
            UpdateUI ();
        }
    }

    void OnApplicationQuit ()
    {
        _quitCount++;
        PlayerPrefs.SetInt ("Quit", _quitCount);
    }

    public void LogInOut ()
    {
        if (SavedGameHelper.Authenticated)
        {
            SavedGameHelper.SignOut ();
            // Signing out refreshes at once, while signing in refreshes only when the callback
            // arrives.
            UpdateUI ();
        }
        else
        {
            SavedGameHelper.Authenticate ((success) => {
                UpdateUI ();
            });
        }
    }

	public void Loading ()
    {
        SceneManager.LoadScene ("Loading");
    }
}
