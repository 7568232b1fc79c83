// Stand-in for the MobileMovieTexture plug-in: there is no video, so Play finishes at once
// (GameOverUI times its screen with its own coroutines).
using UnityEngine;

public class MobileMovieTexture : MonoBehaviour
{
	public delegate void OnFinished(MobileMovieTexture sender);
	public event OnFinished onFinished;

	public void Play()
	{
		if (onFinished != null)
			onFinished(this);
	}
}
