/*
 * Plays the lose-life or destroy-enemy clip once through the AudioSource on the same object.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
  public AudioClip loseLifeClip;
  public AudioClip destroyEnemyClip;

  public void PlayLoseLife()
  {
    GetComponent<AudioSource>().PlayOneShot(loseLifeClip);
  }

  public void PlayDestroyEnemy()
  {
    GetComponent<AudioSource>().PlayOneShot(destroyEnemyClip);
  }
}
