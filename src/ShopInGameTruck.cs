/*
 * When the player enters its trigger, the truck plays its open animation, forces the player to
 * stand and disables its collider so it fires once. After OpenDelay it opens the in-game shop with
 * the game paused; closing the shop plays the close animation, resumes the player and sets time
 * scale back to 1.
 */
using UnityEngine;

public class ShopInGameTruck : MonoBehaviour
{
    private static readonly float OpenDelay = 1f;

    private Animator _truckAnimator;

    private void Awake()
    {
        _truckAnimator = GetComponentInChildren<Animator>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (ColliderHelper.IsPlayer(col))
        {
            _truckAnimator.Play(HashDictionary.Open);
            MainGame.MainPlayer.ForceStand();
            gameObject.DelayCall(OpenDelay, OpenInGameShop, false);
            GetComponent<Collider2D>().enabled = false;
        }
    }

    private void OpenInGameShop()
    {
        SimpleSingleton<MainGameUI>.Instance.OpenShopInGamePopup(new Callback(OnShopInGameClosed));
        // Pauses the game only after the popup has been asked to open.
        Time.timeScale = 0;
    }

    private void OnShopInGameClosed()
    {
        _truckAnimator.Play(HashDictionary.Close);
        MainGame.MainPlayer.Resume();
        // Sets the scale to 1 instead of any value it had before the shop opened.
        Time.timeScale = 1;
    }
}
