/*
 * Stops this object's Animation at Start and plays it after delayTime seconds, offsetting when the
 * clip begins; the object needs an Animation component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DelayAni : MonoBehaviour
{
    Animation mAni;
    public float delayTime = 1.0f;
    // Start is called before the first frame update
    void Start()
    {
        mAni = GetComponent<Animation>();
        mAni.Stop();
        StartCoroutine(PlayAfterDelay());
    }
    IEnumerator PlayAfterDelay()
    {
        yield return new WaitForSeconds(delayTime);
        mAni.Play();
    }
}
