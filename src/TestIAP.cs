/*
 * Purchase test scene. Start stores the first Canvas found into GameManager.MainCanvas, BuyProduct
 * forwards an ID to Manager.BuyProduct, and an IMGUI Back button returns to StageSelection.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

using Random = UnityEngine.Random;

public class TestIAP : MonoBehaviour
{
    void Start ()
    {
        GameManager.MainCanvas = FindObjectOfType<Canvas> ();
    }

    void OnDestroy ()
    {
    }

    public void BuyProduct(string productID)
    {
        Manager.BuyProduct (productID);
    }

    public void RestorePurchases()
    {
        
    }

    void OnProductPurchased(string productID)
    {
        
    }

    void OnProductPurchaseFailed(string productID)
    {

    }

    void OnGUI ()
    {
        // The button sits 10 px from the left and 120 px above the screen bottom, and is 160 by 80
        // px.
        if (GUI.Button (new Rect (10, Screen.height - 120, 160, 80), "Back"))
        {
            SceneManager.LoadScene ("StageSelection");
        }
    }
}
