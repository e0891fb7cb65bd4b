/*
 * Loads tex_texture.png from the Application.dataPath folder through a file URL, copies it into
 * the assigned texture and shows it on this renderer's material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadExternalTexture : MonoBehaviour
{
    public Texture2D texture;

    void Start()
    {
        StartCoroutine(ChangeTexture());
    }

    IEnumerator ChangeTexture()
    {
        string url = "file://"+ Application.dataPath + "/tex_texture.png";
		WWW www = new WWW(url);
		yield return www;
		www.LoadImageIntoTexture(texture);					
        GetComponent<Renderer>().material.mainTexture = texture;
    }
}
