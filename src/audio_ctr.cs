using UnityEngine;

/// <summary>
/// Claim sounds, on the Sound object: each plays Sound/chi, peng, gang or hu through its AudioSource.
/// </summary>
public class audio_ctr : MonoBehaviour {

    public void play_chi() { play("chi"); }

    public void play_peng() { play("peng"); }

    public void play_gang() { play("gang"); }

    public void play_hu() { play("hu"); }

    void play(string sound)
    {
        this.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Sound/" + sound));
    }
}
