/*
 * Opens an external privacy policy page in the system browser when clicked.
 */
using MelriTro.CacheData;
using MelriTro.Http;
using UnityEngine;
using UnityEngine.UI;

public class PrivacyStatement : MonoBehaviour {
    public void mobHrefClick() {
        Application.OpenURL("https://www.mob.com/about/policy");
    }
}
