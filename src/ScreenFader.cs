using UnityEngine;

public enum ScreenFaderPlayDirection
{
    FadeIn = 0,
    FadeOut = 1,
    FadeInOut = 2, 
    FadeOutIn = 3
}

[RequireComponent(typeof (TweenAlpha))]
public class ScreenFader : MonoBehaviour
{
    public static ScreenFader Instance;
    static TweenAlpha tweenAlphaScript;
    static AnimationCurve pingPongCurve  = new AnimationCurve( new Keyframe( 0.0f, 0.0f, 0.0f, 0.0f ) ,new Keyframe( 0.5f, 1.0f, 0.0f, 0.0f ), new Keyframe( 1.0f, 0.0f, 0.0f, 0.0f )); 
    static AnimationCurve defaultCurve  = new AnimationCurve( new Keyframe( 0.0f, 0.0f, 0.0f, 1.0f ) ,new Keyframe( 1.0f, 1.0f, 1.0f, 0.0f )); 

    void Awake()
    {
        Instance = this;
        tweenAlphaScript = GetComponent<TweenAlpha>();
    }

    public static void PlayTween(ScreenFaderPlayDirection direction, float duration = -1)
    {
        if (Instance != null)
        {

            if (duration != -1)
            {
                tweenAlphaScript.duration = duration;
            }

            if (direction == ScreenFaderPlayDirection.FadeInOut)
            {
                tweenAlphaScript.animationCurve = pingPongCurve;
                tweenAlphaScript.from = 0;
                tweenAlphaScript.to = 1;
            }
            else if (direction == ScreenFaderPlayDirection.FadeOutIn)
            {
                tweenAlphaScript.animationCurve = pingPongCurve;
                tweenAlphaScript.from = 1;
                tweenAlphaScript.to = 0;
            }
            else if (direction == ScreenFaderPlayDirection.FadeIn)
            {
                tweenAlphaScript.animationCurve = defaultCurve;
                tweenAlphaScript.from = 0;
                tweenAlphaScript.to = 1;
            }
            else if (direction == ScreenFaderPlayDirection.FadeOut)
            {
                tweenAlphaScript.animationCurve = defaultCurve;
                tweenAlphaScript.from = 1;
                tweenAlphaScript.to = 0;
            }


            tweenAlphaScript.ResetToBeginning();
            tweenAlphaScript.PlayForward();
        }
        else
        {
            Debug.LogError("ScreenFader script not initialized!");
        }
    }
}
