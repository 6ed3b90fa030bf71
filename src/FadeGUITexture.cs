/*
 * Fades the attached GUI texture's alpha with per-frame coroutines. FadeOut lowers alpha from half
 * opacity toward zero and then hides the texture. FadeIn raises alpha from zero toward full, and
 * FadeInAndLoad does the same rise and then loads a level. Each loop eases alpha with Lerp toward
 * its goal and stops at a grace margin, because easing alone only ever approaches the goal.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FadeGUITexture : MonoBehaviour
{
    public AudioClip fadeInSound;
    
    public AudioClip fadeOutSound;
    
    public float outGracePeriod;
    
    public float inGracePeriod;
    
    public float fadeSpeed;
    
    public virtual void Start()
    {
        // The fade-out only runs within two seconds of a level load, so an instance created later
        // in the level skips the opening fade.
        if ( (Time.timeSinceLevelLoad <= 2f) )
        {
            this.guiTexture.enabled = true;
            this.Fade(true);
        }
    }
    
    /// <summary>
    /// True starts FadeOut and false starts FadeIn. Both are started by name, which lets FadeIn and
    /// FadeInAndLoad stop a FadeOut started here by that same name.
    /// </summary>
    public virtual void Fade(bool direction)
    {
        if ( direction )
        {
            StartCoroutine("FadeOut");
        }
        else
        {
            StartCoroutine("FadeIn");
        }
    }
    
    public virtual IEnumerator FadeOut()
    {
        if ( fadeOutSound )
        {
            this.audio.PlayOneShot(fadeOutSound);
        }
        Color startColor = this.guiTexture.color;
        // FadeOut always begins at half opacity, whatever the current alpha is.
        startColor.a = 0.5f;
        this.guiTexture.color = startColor;
        while (this.guiTexture.color.a > outGracePeriod)
        {
            // Each frame closes the fraction Timer.deltaTime times fadeSpeed of the remaining gap.
            // For example, at alpha 0.5 with speed 1 and a delta of 0.02, alpha drops to 0.49. The
            // loop ends once alpha reaches outGracePeriod, which is 0.2 by default.
            float alpha = Mathf.Lerp(this.guiTexture.color.a, 0, (Timer.deltaTime * fadeSpeed));
            Color fadedColor = this.guiTexture.color;
            fadedColor.a = alpha;
            this.guiTexture.color = fadedColor;
            yield return null;
        }
        this.guiTexture.enabled = false;
    }
    
    public virtual IEnumerator FadeIn()
    {
        // A running name-started FadeOut is stopped first so the two loops do not fight over
        // alpha.
        StopCoroutine("FadeOut");
        if ( fadeInSound )
        {
            this.audio.PlayOneShot(fadeInSound);
        }
        Color startColor = this.guiTexture.color;
        startColor.a = 0f;
        this.guiTexture.color = startColor;
        this.guiTexture.enabled = true;
        // With the default inGracePeriod of 0.01, the loop ends once alpha reaches 0.99.
        while (this.guiTexture.color.a < (1f - inGracePeriod))
        {
            float alpha = Mathf.Lerp(this.guiTexture.color.a, 1f, (Timer.deltaTime * fadeSpeed));
            Color fadedColor = this.guiTexture.color;
            fadedColor.a = alpha;
            this.guiTexture.color = fadedColor;
            yield return null;
        }
    }
    
    public virtual IEnumerator FadeInAndLoad(string level)
    {
        StopCoroutine("FadeOut");
        Color startColor = this.guiTexture.color;
        startColor.a = 0f;
        this.guiTexture.color = startColor;
        this.guiTexture.enabled = true;
        while (this.guiTexture.color.a < (1f - inGracePeriod))
        {
            float alpha = Mathf.Lerp(this.guiTexture.color.a, 1f, (Timer.deltaTime * fadeSpeed));
            Color fadedColor = this.guiTexture.color;
            fadedColor.a = alpha;
            this.guiTexture.color = fadedColor;
            yield return null;
        }
        // The level loads only after the loop finishes, so the switch happens once the texture is
        // nearly opaque.
        Application.LoadLevel(level);
    }
    
    public virtual void Main()
    {
    }
    
    public FadeGUITexture()
    {
        this.outGracePeriod = 0.2f;
        this.inGracePeriod = 0.01f;
        this.fadeSpeed = 1f;
    }
}
