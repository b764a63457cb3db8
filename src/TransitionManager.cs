/*
 * Runs scene changes behind a full-screen black quad drawn by this object's own camera. LoadScene
 * and its shortcuts call into the singleton, which starts a coroutine with these steps: block UI,
 * wait Delay, animate the material's _Progress from 0 to 1, load the scene, wait until it is
 * active, animate back to 0, restore UI and hide the quad. OnFinished is a one-shot hook that is
 * consumed at the end of a transition.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

[ExecuteInEditMode]
public class TransitionManager : Singleton<TransitionManager>
{
    private static readonly float Delay = 0.1f;

    public static readonly float Duration = 0.5f;

    private Camera _camera;

    private MeshRenderer _meshRenderer;

    private Material _material;

    private string _sceneName;

    public static Action OnFinished { get; set; }

    #region MonoBehaviour

    protected override void Awake()
    {
        base.Awake();

        _camera = GetComponent<Camera>();

        MeshFilter meshFilter = GetComponent<MeshFilter>();
        // The quad matches the orthographic view: orthographicSize 5 with a 16:9 aspect gives
        // half-extents of about 8.89 by 5, and triangles 0,1,2 and 3,2,1 cover it.
        meshFilter.mesh = GetMesh(_camera);

        _meshRenderer = GetComponent<MeshRenderer>();

        // The texture is a single clear pixel, so the look comes from the black material color and
        // the _Progress value.
        Texture2D blank = new Texture2D(1, 1);
        blank.SetPixel(0, 0, Color.clear);
        blank.Apply();

        _material = _meshRenderer.material;
        _material.mainTexture = blank;
        _material.color = Color.black;
    }

    #endregion

    private Mesh GetMesh(Camera camera)
    {
        float y = camera.orthographicSize;
        float x = y * camera.aspect;

        return new Mesh()
        {
            vertices = new Vector3[]
            {
                new Vector3(-x, -y, 0),
                new Vector3(-x, y, 0),
                new Vector3(x, -y, 0),
                new Vector3(x, y, 0),
            },
            uv = new Vector2[]
            {
                new Vector2(0, 0),
                new Vector2(0, 1),
                new Vector2(1f, 0),
                new Vector2(1f, 1f),
            },
            triangles = new int[]
            {
                0, 1, 2, 3, 2, 1
            }
        };
    }

    private void TransitionScene(string sceneName)
    {
        _sceneName = sceneName;
        StartCoroutine(Transition());
    }

    private IEnumerator Transition()
    {
        IgnoreRaycast ignoreRaycast = FindObjectOfType<IgnoreRaycast>();

        if (ignoreRaycast != null)
        {
            ignoreRaycast.interactable = false;
        }

        float delay = Delay;

        while (delay > 0)
        {
            // Unscaled time keeps the transition running when timeScale is 0.
            delay -= Helper.UnscaledDeltaTime;
            yield return null;
        }

        _camera.enabled = true;
        _meshRenderer.enabled = true;

        yield return StartCoroutine(TickMaterialProgress(Duration, false));

        SceneManager.LoadScene(_sceneName);

        // SceneManager.LoadScene completes on a later frame, so the active scene is checked and,
        // if needed, polled until its name matches.
        if (SceneManager.GetActiveScene().name != _sceneName)
        {
            yield return StartCoroutine(WaitForSceneToLoad());
        }

        // The new scene has its own IgnoreRaycast. Its interactable state is saved here so it can
        // be restored after the reveal.
        ignoreRaycast = FindObjectOfType<IgnoreRaycast>();

        bool uiEnabled = true;

        if (ignoreRaycast != null)
        {
            uiEnabled = ignoreRaycast.interactable;
            ignoreRaycast.interactable = false;
        }

        yield return StartCoroutine(TickMaterialProgress(Duration, true));

        if (ignoreRaycast != null)
        {
            ignoreRaycast.interactable = uiEnabled;
        }

        _meshRenderer.enabled = false;
        _camera.enabled = false;

        if (OnFinished != null)
        {
            // OnFinished is cleared before the handler runs, so a handler that sets OnFinished
            // again keeps it for the next transition.
            Action onFinish = OnFinished;
            OnFinished = null;

            onFinish();
        }
    }

    private IEnumerator WaitForSceneToLoad()
    {
        while (SceneManager.GetActiveScene().name != _sceneName)
        {
            yield return null;
        }
    }

    private IEnumerator TickMaterialProgress(float duration, bool reverseDirection)
    {
        Camera mainCamera = Camera.main;

        if (mainCamera != null)
        {
            // Moves to the main camera so the quad stays over the view after the scene changes.
            this.transform.position = mainCamera.transform.position;
        }

        float start = reverseDirection ? 1f : 0f;
        _material.SetFloat("_Progress", start);

        yield return null;

        float delta = reverseDirection ? -1f : 1f;

        float elapsed = 0f;

        while (true)
        {
            elapsed += Helper.UnscaledDeltaTime;

            if (elapsed < duration)
            {
                // Linear ramp: with duration 0.5 and 0.25 elapsed, the value is 0.5 in either
                // direction. The last step writes exactly 1 or 0.
                _material.SetFloat("_Progress", start + delta * elapsed / duration);

                yield return null;
            }
            else
            {
                _material.SetFloat("_Progress", start + delta);

                break;
            }
        }
    }

    public static void LoadScene(string sceneName)
    {
        Instance.TransitionScene(sceneName);
    }

    public static void ReloadScene()
    {
        LoadScene(SceneManager.GetActiveScene().name);
    }

    public static void LoadStageSelection()
    {
        LoadScene(Constants.StageSelection);
    }

    public static void LoadSceneShop()
    {
        LoadScene(Constants.Shop);
    }

    public static void LoadStory()
    {
        LoadScene(Constants.Story);
    }
}
