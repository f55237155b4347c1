/*
 * Shows the shared game-wide ad banner while this object is enabled and hides it when disabled.
 */
using UnityEngine;
public class ADMobBanner : MonoBehaviour {
    void OnEnable()
    {
        if (GameManager.Instance.bannerView != null)
        {
            GameManager.Instance.bannerView.Show();
        }
    }

	void OnDisable(){
        if (GameManager.Instance.bannerView != null)
        {
            GameManager.Instance.bannerView.Hide();
        }
    }
}
