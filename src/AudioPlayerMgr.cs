/*
 * Plays the game's sound effects and switches between menu and in-game music. Each Play method
 * needs its clip assigned and an AudioSource on the same GameObject, and otherwise does nothing.
 * Music is not played through that AudioSource; it is switched by turning one of two GameObjects
 * on and the other off.
 */
using UnityEngine;

public class AudioPlayerMgr : MonoBehaviour
{
    public AudioClip linkSound;
    public AudioClip clickSound;
    public AudioClip click2Sound;
    public AudioClip linkAllSound;
    public AudioClip linkAllBombSound;
    /// <summary>
    /// Filled only in Start, so ins returns null to anything that calls it before this component's
    /// Start has run.
    /// </summary>
    public static AudioPlayerMgr _ins;

    public GameObject playbgmGameObject;
    public GameObject menuBgmGameObject;

    #region 访问器
    public static AudioPlayerMgr ins
    {
        get { return _ins; }
    }
    #endregion
    // Start is called before the first frame update
    void Start()
    {
        _ins = this;
    }

    public void PlayLinkSound()
    {
        AudioSource audioSource;
        if (linkSound != null&& TryGetComponent<AudioSource>(out audioSource)){
            // Volume stays set on the shared AudioSource, so each method sets it again; without
            // this line the 0.15 set for the bomb sound would carry over to this clip.
            audioSource.volume = 1;
            audioSource.PlayOneShot(linkSound);
        }
    }

    public void PlayClickSound()
    {
        AudioSource audioSource;
        if (clickSound != null && TryGetComponent<AudioSource>(out audioSource))
        {
            audioSource.volume = 1;
            audioSource.PlayOneShot(clickSound);
        }
    }

    public void PlayClick2Sound()
    {
        AudioSource audioSource;
        if (click2Sound != null && TryGetComponent<AudioSource>(out audioSource))
        {
            audioSource.volume = 1;
            audioSource.PlayOneShot(click2Sound);
        }
    }

    public void PlayLinkAllSound()
    {
        AudioSource audioSource;
        if (linkAllSound != null && TryGetComponent<AudioSource>(out audioSource))
        {
            audioSource.volume = 1;
            audioSource.PlayOneShot(linkAllSound);
        }
    }

    public void PlayLinkAllBombSound()
    {
        AudioSource audioSource;
        if (linkAllBombSound != null && TryGetComponent<AudioSource>(out audioSource))
        {
            audioSource.volume = 0.15f;
            audioSource.PlayOneShot(linkAllBombSound);
        }
    }

    public void PlayMenuBGM()
    {
        // Exactly one of the two music objects stays active after either call, and both fields
        // must be assigned in the Inspector.
        playbgmGameObject.SetActive(false);
        menuBgmGameObject.SetActive(true);
    }

    public void PlayGameBGM()
    {
        playbgmGameObject.SetActive(true);
        menuBgmGameObject.SetActive(false);
    }
}
