/*
 * Plays sounds by name: SoundPlay scans the inspector array for the first exact name match,
 * assigns that entry's clip to its AudioSource and plays it. Unknown names do nothing.
 */
using UnityEngine;

[System.Serializable]
public class SoundProperties
{
	[SerializeField]
	internal string soundName;
	[SerializeField]
	internal AudioClip sound;
	[SerializeField]
	internal AudioSource audioSource;
}

public class Sound_Player : MonoBehaviour 
{
	[SerializeField]
	private SoundProperties[] soundProperties;

	public void SoundPlay(string name)
	{
		for (int i = 0; i < soundProperties.Length; i++) 
		{
			if (soundProperties [i].soundName == name) 
			{
				soundProperties [i].audioSource.clip = soundProperties[i].sound;
				soundProperties [i].audioSource.Play();
				break;
			}
		}
	}
}
