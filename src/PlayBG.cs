using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayBG : MonoBehaviour
{
    Image image;
    public List<Sprite> BGBlur;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void BGSet(int index)
    {
        image = GetComponent<Image>();
        gameObject.SetActive(true);
        // Indices past the end are clamped to the last sprite. An empty list gives index -1, and
        // reading the list then throws.
        index = Mathf.Min(index, BGBlur.Count - 1);
        image.sprite = BGBlur[index];
    }
}
