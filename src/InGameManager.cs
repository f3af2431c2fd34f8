/*
 * Runs one play scene: it collects the PlayerFire objects, disables camera AudioListeners, loads
 * the main scene additively when no UIMain exists, and reports failure or success to UIMain.mPlay.
 * Update fails the level when both of exactly two players are firing more than 20 units from the
 * origin, and DieEff, SucEff and bumpEff spawn effects and sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InGameManager : MonoBehaviour
{
    private static InGameManager _instance;
    public static InGameManager Instance
    {
        get
        {
            // Only looks up an existing instance and never creates one, so Instance is null in a
            // scene without this component.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(InGameManager)) as InGameManager;
                if (!_instance)
                {

                }
            }
            return _instance;
        }
    }
    public GameObject g_eff_destroy;
    public GameObject g_eff_fusion_result;
    public GameObject g_eff_bump;
    bool b_sucEff;
    public PlayerFire[] mPlayerFire;
    public float magnetDis = 5.0f;
    public float magnetPow = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        g_eff_destroy.SetActive(false);
        g_eff_fusion_result.SetActive(false);
        mPlayerFire = FindObjectsOfType<PlayerFire>();

        //audio
        Camera[] t_cams = FindObjectsOfType<Camera>();
        for (int i = 0; i < t_cams.Length; i++)
        {
            AudioListener t_audio = t_cams[i].gameObject.GetComponent<AudioListener>();
            if (t_audio != null)
                t_audio.enabled = false;
        }

        if (UIMain.Instance == null)
        {
            StartCoroutine(TempLoad());
        }

        // Cameras whose name doesn't contain "UI" are forced to a 16:9 aspect (about 1.78),
        // whatever the screen's shape.
        for (int i = 0; i < t_cams.Length; i++)
        {
            if(!t_cams[i].name.Contains("UI"))
                t_cams[i].aspect = 16f / 9.0f;
        }

            
    }
    /// <summary>
    /// Loads "main" additively and yields once, because LoadScene finishes on a later frame, then
    /// polls until UIMain appears and calls its TempLoad.
    /// </summary>
    IEnumerator TempLoad()
    {
        SceneManager.LoadScene("main", LoadSceneMode.Additive);
        yield return 0;
        while (UIMain.Instance == null)
        {
            yield return 0;
        }
        UIMain.Instance.TempLoad();
    }

    // Update is called once per frame
    void Update()
    {
        // Start runs again when mPlayerFire is null, which also repeats the camera and scene
        // setup.
        if(mPlayerFire == null)
        {
            Start();
        }
        if(mPlayerFire.Length == 2)
        {
            // A player counts as lost when it exists, is in _FIRE and is over 20 units from the
            // origin. Example: both firing at distance 21 calls Fail; one at 21 and one at 5 does
            // not.
            bool[] b_alive = new bool[2];
            for (int i = 0; i < 2; i++)
            {
                b_alive[i] = true;
                if (mPlayerFire[i] != null && mPlayerFire[i].mSTATE == PlayerFire.STATE._FIRE && Vector3.Distance(mPlayerFire[i].transform.position, Vector3.zero) > 20.0f)
                {
                    b_alive[i] = false;
                }
            }
            if (!b_alive[0] && !b_alive[1])
            {
                // These calls destroy the PlayerFire components, not their GameObjects.
                Destroy(mPlayerFire[0]);
                Destroy(mPlayerFire[1]);
                UIMain.Instance.mPlay.Fail();
            }
        }
    }
    /// <summary>
    /// Every entry of mPlayerFire must still be non-null here, because each one is dereferenced.
    /// </summary>
    public void DieEff()
    {
        for (int i = 0; i < mPlayerFire.Length; i++)
        {
            GameObject eff = Instantiate(g_eff_destroy);
            eff.transform.position = mPlayerFire[i].transform.position;
            eff.SetActive(true);

            Destroy(mPlayerFire[i].gameObject);
        }
        SoundManager.Instance.Play(SoundManager.Sound._die, false);
        UIMain.Instance.mPlay.Fail();
    }

    /// <summary>
    /// b_sucEff makes the fusion effect, sound and Clear happen only once for each InGameManager.
    /// </summary>
    public void SucEff(Vector3 pos)
    {
        if (!b_sucEff)
        {
            b_sucEff = true;
            g_eff_fusion_result.transform.position = pos;
            g_eff_fusion_result.SetActive(true);
            SoundManager.Instance.Play(SoundManager.Sound._fusion, false);
            UIMain.Instance.mPlay.Clear();
        }
    }
    public void bumpEff(Vector3 pos)
    {
        GameObject t_bumpEff = Instantiate(g_eff_bump);
        t_bumpEff.transform.position = pos;
        t_bumpEff.SetActive(true);
    }
}
