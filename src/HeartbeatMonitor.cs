/*
 * Shows an offline warning while the device has no network. It checks every two seconds once a
 * current user exists, and users marked Offline never see it. The warning starts hidden and is
 * scaled and placed at startup, higher up when the main scene is loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Parse;

public class HeartbeatMonitor : MonoBehaviour
{
    private const float SCALE = 0.8f;
    private const float POSITION_X = 722f;
    private const float POSITION_Y = -880f;
    private const float POSITION_Y_IN_MAIN_SCENE = -680f;

    [SerializeField]
    private GameObject content;

    private UserManager userManager;

    void Awake()
    {
        content.SetActive(false);
    }

    private void Initialize()
    {
        userManager = Singleton<GlobalController>.Instance.UserManager;
        content.transform.SetLocalScale(SCALE, SCALE, 1);
        bool hasLoadedMainScene = Singleton<MainSceneController>.Instance != null;
        Vector3 position = new Vector3(POSITION_X, hasLoadedMainScene ? POSITION_Y_IN_MAIN_SCENE : POSITION_Y, 0);
        // Only x is multiplied by Settings.RelativeAspectRatio; y depends on the scene.
        content.transform.SetLocalPosition(Settings.RelativeAspectRatio * position.x, position.y,position.z);
    }

    void Start()
    {
        this.Initialize();

        StartCoroutine(this.CheckPulse());
    }

    /// <summary>
    /// Waits in 5-second steps for a user, then loops for as long as the coroutine is left running.
    /// </summary>
    private IEnumerator CheckPulse()
    {
        while (userManager.CurrentUser == null)
        {
            yield return new WaitForSeconds(5);
        }
        while (true)
        {
            
            if (userManager.CurrentUser.Offline)
            {
                content.SetActive(false);
            }
            else
            {
                content.SetActive(Application.internetReachability == NetworkReachability.NotReachable);
            }
            yield return new WaitForSeconds(2);
        }
    }

}
