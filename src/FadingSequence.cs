/*
 * Draws a full-screen one-pixel texture in OnGUI, with an alpha that Update moves linearly toward
 * a target by deltaTime/tweenDuration each frame. FadeOut ramps alpha from 0 to 1, FadeIn from 1
 * to 0, and SetColor holds it fully opaque. OnFinished fires when alpha reaches its target, and
 * WaitForNextLevel freezes the fade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadingSequence : MonoBehaviour
{
    public delegate void FadingEvent();
    public FadingEvent OnFinished;

    private Texture2D texture;
    private float tweenDuration = 0.9f;

    private float alphaValue;
    private float targetValue;
    private bool waitForNextLevel;

    private void Awake()
    {
        texture = new Texture2D(1, 1);
        texture.SetPixel(1, 1, Color.black);
        texture.Apply();
    }

    private void ApplyColor(Color newCol)
    {
        texture.SetPixel(1, 1, newCol);
        texture.Apply();
    }

    private void Update()
    {
        // This test stays true while alpha rests at a nonzero target, so after a fade out or
        // SetColor reaches 1, UpdateValue and OnFinished run again every frame.
        if (alphaValue != targetValue || alphaValue != 0)
        {
            UpdateValue();
        }
    }
    
    private void OnGUI()
    {
        drawGui();
    }

    private void UpdateValue()
    {
        if (waitForNextLevel)
        {
            return;
        }

        // Alpha snaps to the target when the remaining gap is smaller than one frame's step; for
        // example, tweenDuration 0.5 at 60 fps gives steps of about 0.033.
        if (Mathf.Abs(targetValue - alphaValue) < (Time.deltaTime / tweenDuration))
        {
            alphaValue = targetValue;

            if (OnFinished != null)
            {
                OnFinished();
            }
        }
        else
        {
            alphaValue += Time.deltaTime / tweenDuration * Mathf.Sign(targetValue - alphaValue);
        }
    }

    private void drawGui()
    {
        if (alphaValue > 0 && texture != null)
        {
            GUI.color = new Color(1, 1, 1, alphaValue);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
        }
    }

    public void FadeOut(float dur)
    {
        FadeOut(dur, Color.black);
    }

    public void FadeOut(float dur, Color fadeCol)
    {
        ApplyColor(fadeCol);

        tweenDuration = dur;
        alphaValue = 0f;
        targetValue = 1f;
    }

    public void FadeIn(float dur)
    {
        FadeIn(dur, Color.black);        
    }

    public void FadeIn(float dur, Color fadeCol)
    {
        ApplyColor(fadeCol);

        tweenDuration = dur;
        alphaValue = 1f;
        targetValue = 0f;
    }
    
    public void SetColor(Color col)
    {
        ApplyColor(col);
        alphaValue = 1f;
        targetValue = 1f;
    }

    public void WaitForNextLevel()
    {
        waitForNextLevel = true;
    }
}
