/*
 * Types the credits out as if on a terminal. Start takes the lines already in creditsText, clears
 * the text and starts a coroutine. After four seconds the coroutine appends each line one
 * character at a time, with a short click from source for each. It keeps at most sixteen lines on
 * screen, types a final command, clears the screen, types a closing message and returns to the
 * menu scene. Update lets Escape skip to the menu only after five seconds have passed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Credits : MonoBehaviour
{
    /// <summary>
    /// Seconds since the scene began. It stops growing once above 5, and only then is Escape
    /// checked.
    /// </summary>
    private float timerEscape;
    public Text creditsText;
    public AudioClip clip;
    public AudioSource source;
    public List<string> displayLines;

    void Start()
    {
        string[] lines = creditsText.text.Split('\n');
        creditsText.text = string.Empty;
        // The coroutine runs right away up to its first wait, so the clip assigned next is set
        // well before the first Play call four seconds later.
        StartCoroutine(RoutineShowTextStripped(lines, .04f));
        source.clip = clip;
    }

    void Update()
    {
        if (timerEscape > 5)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneManager.LoadScene(Scenes.menu);
            }
        }
        else
        {
            timerEscape += Time.deltaTime;
        }
    }

    public IEnumerator RoutineShowTextStripped(string[] lines, float stripTime)
    {
        yield return new WaitForSeconds(4);
        int i = 0;

        int count = 0;

        int j = 0;

        while (j < lines.Length)
        {
            string strippedString = string.Empty;
            // Regex.Split with this pattern also returns its capture groups. For
            // "<color=red><size=27>Art</size></color>" the parts are [1] "<color=red><size=27>",
            // [2] "Art" and [3] "</size></color>".
            string regexPattern =
                "(<color=.*><size=27>)(.*)(<\\/size></color>)"; //String to search for and remove then add after, can be more dynamic than this!
            MatchCollection matches =
                Regex.Matches(lines[j], regexPattern); //When this string pattern is matched we don't want to strip its text
            if (matches.Count > 0)
            {
                yield return new WaitForSeconds(stripTime * 10);

                string[] splitRegex = Regex.Split(lines[j], regexPattern);
                creditsText.text = creditsText.text + splitRegex[1]; //Add the first part before its in regex

                int stripRegexStart =
                    creditsText.text.Length; //Where this string starts so we can build out the region properly
                creditsText.text = creditsText.text + splitRegex[3]; //Add the last bit
                // The inner text is inserted one character at a time between the opening and
                // closing tags already appended, so the rich text stays balanced while typing.
                // With "Art", after two steps the text ends
                // "<color=red><size=27>Ar</size></color>".
                while (i < splitRegex[2].Length)
                {
                    strippedString = splitRegex[2].Substring(i, 1);
                    creditsText.text = creditsText.text.Insert(stripRegexStart + i, strippedString);
                    i++;
                    source.pitch = 1;
                    source.Play();

                    // With stripTime 0.04, each character waits between 0.012 and 0.1 seconds.
                    yield return new WaitForSeconds(stripTime * Random.Range(.3f, 2.5f));
                }

                source.pitch = .9f;
                source.Play();
                yield return new WaitForSeconds(stripTime * 10);
            }
            else
            {
                while (i < lines[j].Length)
                {
                    strippedString = lines[j].Substring(i, 1);
                    i++;
                    creditsText.text = creditsText.text + strippedString;
                    source.pitch = 1;
                    source.Play();

                    yield return new WaitForSeconds(stripTime * Random.Range(.3f, 2.5f));
                }

                source.pitch = .9f;
                source.Play();
                yield return new WaitForSeconds(stripTime * 6);
            }

            // Both branches share the character index, so it must be reset before the next line.
            i = 0;

            count = count + 1;

            // From the sixteenth line on, each finished line drops the oldest line from the top,
            // so the display scrolls like a terminal instead of growing.
            if (count >= 16)
            {
                var lineIndex = creditsText.text.IndexOf('\n');
                if (lineIndex != -1)
                {
                    creditsText.text = creditsText.text.Substring(lineIndex + 1);
                }
            }

            creditsText.text = creditsText.text + "\n";

            yield return new WaitForSeconds(stripTime * 2);

            j = j + 1;
        }

        i = 0;

        // Typed more slowly than the credits: 0.08 to 0.1 seconds per character with stripTime
        // 0.04.
        string thanks = "/cls";
        while (i < thanks.Length)
        {
            string strippedString = thanks.Substring(i, 1);
            i++;
            creditsText.text = creditsText.text + strippedString;
            source.pitch = 1;
            source.Play();
            yield return new WaitForSeconds(stripTime * Random.Range(2f, 2.5f));
        }

        yield return new WaitForSeconds(stripTime * 10);

        // Replaces all text with eight line breaks, which pushes the closing message down the
        // screen.
        creditsText.text = "\n \n \n \n \n \n \n \n";

        i = 0;

        thanks = "Thanks for Playing";
        while (i < thanks.Length)
        {
            string strippedString = thanks.Substring(i, 1);
            i++;
            creditsText.text = creditsText.text + strippedString;
            source.pitch = 1;
            source.Play();
            yield return new WaitForSeconds(stripTime * Random.Range(.3f, 2.5f));
        }

        yield return new WaitForSeconds(stripTime * 10);

        SceneManager.LoadScene(Scenes.menu);
    }
}
