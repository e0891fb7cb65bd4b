/*
 * Holds the scene names used by the game and the ordered list of playable levels, whose positions
 * index per-level data elsewhere. Also provides a reversible XOR transform used on save file
 * lines.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class Scenes
{
    public static string[] list = { level1, level2, level3, level4, level5 };

    /// <summary>
    /// Returns -1 for any name not in list, including menu, intro, credits and error.
    /// </summary>
    public static int Index(string scene)
    {
        return Array.IndexOf(list, scene);
    }

    public const string error = "SceneError";
    public const string intro = "SceneIntro";
    public const string menu = "SceneMenu";
    public const string credits = "SceneCredits";

    public const string level1 = "SceneLevel1";
    public const string level2 = "SceneLevel2";
    public const string level3 = "SceneLevel3";
    public const string level4 = "SceneLevel4";
    public const string level5 = "SceneLevel5";
    
    /// <summary>
    /// Each character is XORed with the key character at the same position modulo the key length.
    /// Because XOR is its own inverse, applying the method twice restores the text, so one method
    /// both encodes and decodes.
    /// </summary>
    public static string CryptDecrypt(string text)
    {
        string key = "_F2_F*&&*/}#*";
        var result = new StringBuilder();

        for (int i = 0; i < text.Length; i++)
        {
            result.Append((char) (text[i] ^ key[i % key.Length]));
        }

        return result.ToString();
    }
}
