/*
 * Keeps one persistent Tapjoy helper that logs connect results and sends new-user funnel events.
 * Instance finds or creates the component, OnEnable hooks the Tapjoy connect events, and
 * TrackNewUserFunnelEvent sends an event at once or waits in a coroutine for a connection.
 */
using UnityEngine;
using System.Collections;
using TapjoyUnity;

public class TapjoyIns : MonoBehaviour
{

    static TapjoyIns _instance;
    /// <summary>
    /// Looks for an existing component first. Only if none is found does it create a new GameObject
    /// that survives scene loads, so later calls return that same object.
    /// </summary>
    public static TapjoyIns Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(TapjoyIns)) as TapjoyIns;

                if (!_instance)
                {
                    var obj = new GameObject();
                    obj.name = "TapjoyIns";
                    _instance = obj.AddComponent<TapjoyIns>();
                    DontDestroyOnLoad(_instance);

                }
            }
            
            return _instance;
        }
    }
    

    private void OnEnable()
    {
   
        TapjoyUnity.Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        TapjoyUnity.Tapjoy.OnConnectFailure += HandleConnectFailure;
    }

    private void OnDisable()
    {
        
        TapjoyUnity.Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
        TapjoyUnity.Tapjoy.OnConnectFailure -= HandleConnectFailure;
    }
    
    public void Init()
    {

    }

    public void HandleConnectSuccess()
    {
        Debug.Log("C#: Handle Connect Success");
    }

    public void HandleConnectFailure()
    {
        Debug.Log("C#: Handle Connect Failure");
    }

    public void TrackNewUserFunnelEvent(string type)
    {
        if (TapjoyUnity.Tapjoy.IsConnected)
        {
            // The PlayerPrefs flag keyed by "Tutorial Funnel" plus the type gates sending. It is
            // set to 1 right after TrackEvent, so a type is sent once while the flag stays stored.
            int sent = PlayerPrefs.GetInt("Tutorial Funnel" + type, 0);
            if (sent == 0)
            {
                Debug.Log("Tutorial Funnel" + type);
                TapjoyUnity.Tapjoy.TrackEvent("Tutorial Funnel", type, 0L);
                PlayerPrefs.SetInt("Tutorial Funnel" + type, 1);
                PlayerPrefs.Save();
                Debug.Log("Tutorial Funnel End" + type);
            }
        }
        else
        {
            StartCoroutine(TrackNewUserFunnelEventE(type));
        }
    }


    IEnumerator TrackNewUserFunnelEventE(string type)
    {
        // Polls once per frame until Tapjoy is connected, then re-enters the public method so the
        // flag check still applies.
        while (!TapjoyUnity.Tapjoy.IsConnected)
        {
            yield return 0;
        }
        TrackNewUserFunnelEvent(type);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
