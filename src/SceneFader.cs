using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Fades a full-screen image in from black when a scene starts and out to black before loading
/// another scene, with alpha taken from the curve over a 0.5-second window.
/// </summary>
public class SceneFader : MonoBehaviour
{
    public Image img;
    public AnimationCurve curve;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(FadeIn());
    }

    public void FadeTo(string scene)
    {
        StartCoroutine(FadeOut(scene));
        gameObject.SetActive(true);
    }

    IEnumerator FadeIn()
    {
        // t counts down from 0.5 to 0, so the curve is read backwards, and a curve rising from 0
        // to 1 takes the image from opaque to clear.
        float t = 0.5f;

        while (t > 0f)
        {
            t -= Time.deltaTime;
            float a = curve.Evaluate(t);
            img.color = new Color(0f, 0f, 0f, a);
            yield return 0;
        }
    }

    IEnumerator FadeOut(string scene)
    {
        float t = 0f;

        while (t < 0.5f)
        {
            t += Time.deltaTime;
            float a = curve.Evaluate(t);
            img.color = new Color(0f, 0f, 0f, a);
            yield return 0;
        }

        // The scene loads only after the loop has accumulated 0.5 seconds of frame time.
        SceneManager.LoadScene(scene);
    }
}
