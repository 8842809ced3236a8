using UnityEngine;

/// <summary>
/// Sound effects and the looping background music, from Resources/Sound. Effects play only while
/// m_SoundOpen is on; the music is muted while m_MusicOpen is off.
/// </summary>
public class MusicMgr : MonoBehaviour
{
    public AudioSource m_MusicSource;
    public AudioSource m_SoundSource;

    private void Awake()
    {
        m_MusicSource = gameObject.AddComponent<AudioSource>();
        m_MusicSource.clip = Resources.Load<AudioClip>("Sound/bgm");
        m_MusicSource.loop = true;
        m_MusicSource.mute = !Singleton.Instance.m_GameDataMgr.m_MusicOpen;
        m_MusicSource.Play();
        m_SoundSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Keeps the music's mute in step with the setting, whoever changes it.
    /// </summary>
    private void Update()
    {
        m_MusicSource.mute = !Singleton.Instance.m_GameDataMgr.m_MusicOpen;
    }

    /// <summary>
    /// The button click.
    /// </summary>
    public void PlayerSoundNormal()
    {
        PlayerSound("click", 1f);
    }

    public void PlayerSound(string name, float volume)
    {
        if (!Singleton.Instance.m_GameDataMgr.m_SoundOpen)
        {
            return;
        }
        m_SoundSource.clip = Resources.Load<AudioClip>("Sound/" + name);
        m_SoundSource.volume = volume;
        m_SoundSource.Play();
    }
}
