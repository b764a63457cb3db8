/*
 * Plays a popup for the collected stars. Start shows every star except the newest one at once.
 * After the appear clip, the newest star plays its own appear animation. After lifeTime the
 * disappear clip plays, and the object destroys itself once that clip has also run.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarCollectPopup : MonoBehaviour
{
    Animator _animator;
    public Animator[] starAnimators = new Animator[3];
    public GameObject[] starObjs = new GameObject[3];

    private float appearLenght;
    private float disappearLenght;
    private static float lifeTime = 1.5f;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        appearLenght = _animator.GetLength("Appear3Stars");
        disappearLenght = _animator.GetLength("Disappear3Stars");
    }

    void Start()
    {
        gameObject.DelayCall(appearLenght, OnPopupShow);
        // Uses the count minus one. For example, with 3 collected stars this shows stars 0 and 1
        // and leaves star 2 for OnPopupShow.
        for (int i = 0; i < StarFlagHelper.Count(Star.CollectedStarFlag) - 1; i++)
        {
            starObjs[i].SetActive(true);
        }
    }

    void OnPopupShow()
    {
        var i = StarFlagHelper.Count(Star.CollectedStarFlag) - 1;
        starObjs[i].SetActive(true);
        starAnimators[i].enabled = true;
        starAnimators[i].Play(HashDictionary.Appear);

        // Both delays start here, so the object is destroyed just as the disappear clip ends.
        gameObject.DelayCall(disappearLenght + lifeTime, OnPopupClosed);
        gameObject.DelayCall(lifeTime, () => {
            _animator.Play(HashDictionary.Disappear3Stars);
        });
    }

    void OnPopupClosed()
    {
        Destroy(gameObject);
    }

    public void SetStar()
    {
        for (int i = 0; i < StarFlagHelper.Count(Star.CollectedStarFlag) - 1; i++)
        {
            starObjs[i].SetActive(true);
        }
    }

    void OnDestroy()
    {
        gameObject.KillTweens();
    }

    public static void CreateStarCollectPopup(StarFlag currentCollected, StarFlag newCollected)
    {
        Instantiate(SingletonScriptableObject<PrefabFactory>.Instance.StarCollectPopup, GameManager.MainCanvas.transform, false);
    }
}
