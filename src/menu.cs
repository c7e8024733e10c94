/*
 * Creates the ad client on Awake. On Start it subscribes to the joystick's release, which toggles
 * every object in swich and loads scene 1. It also shows a fullscreen ad on certain rounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class menu : MonoBehaviour {
	private static readonly Dictionary<string, string> REVMOB_APP_IDS = new Dictionary<string, string> {
		{"Android", "YOUR_ANDROID_REVMOB_MEDIA_ID"},
		{"IOS", "copy your iOS RevMob Media ID here"},
	};
    private RevMob revmob;
    public GUI_Joystick collect;
    void Awake () {
        revmob = RevMob.Start(REVMOB_APP_IDS, "SCP");
    }
    public GameObject[] swich;
    // Use this for initialization
    void Start () {
    collect.OnRelease += delegate
    {
        foreach (GameObject i in swich)
        {
            i.SetActive(!i.activeSelf);
        }
        Application.LoadLevel(1);
    };
    // A count of 0 already satisfies % 2 == 0, so the ad shows on every even round count.
    if (game.rounds == 0 || game.rounds % 2 == 0)
        {
            revmob.ShowFullscreen();
        }
    }
}
