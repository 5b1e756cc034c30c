using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI; //this is required for the UI overlay

/// <summary>
/// Show images from a resource swapping each one out and then repeating.
/// USE: main menu screens - swapping out screen shots, etc
/// </summary>
public class Controller_ImageToggle : MonoBehaviour
{
    /// <summary>
    /// The image alternates between the two sprites every half second for as long as this object's
    /// coroutines run.
    /// </summary>
    private Image img;
    public Sprite sprite1;
    public Sprite sprite2;

    private void Start()
    {
        img = GetComponent<Image>();
        StartCoroutine(WaitAndSwapSprite());
    }

    IEnumerator WaitAndSwapSprite()
    {
        Debug.Log("wait and swap sprite");
        yield return new WaitForSeconds(0.5f);
        SwapSprite();
    }

    void SwapSprite()
    {
        Debug.Log("swap sprite");
        // Any sprite other than sprite1, including the starting one, is replaced by sprite1.
        if(img.sprite == sprite1)
        {
            img.sprite = sprite2;
        }
        else
        {
            img.sprite = sprite1;
        }
        // Each swap starts a fresh wait, making an endless loop without a while loop.
        StartCoroutine(WaitAndSwapSprite());
    }

}
