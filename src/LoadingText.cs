/*
 * Cycles a loading label through one, two and three trailing dots, two seconds each, restarting
 * forever, and shows one random tip from screenText at start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour
{
    public Text textComponent;
    protected string text;
    public Text TipText;

    public float waitTime = 3f;

    public List<string> screenText = new List<string>();

    public void Start()
    {
        text = textComponent.text;
        StartCoroutine(loadingTextEffect(2f));
        // The int overload of Random.Range excludes its upper bound, so screenText needs at least
        // one entry.
        TipText.text = screenText[Random.Range(0, screenText.Count)];
    }
    IEnumerator loadingTextEffect(float waitTime)
    {
        textComponent.text = text + ".";
        yield return new WaitForSeconds(waitTime);
        textComponent.text = text + "..";
        yield return new WaitForSeconds(waitTime);
        textComponent.text = text + "...";
        yield return new WaitForSeconds(waitTime);
        StartCoroutine(loadingTextEffect(2f));
    }
}
