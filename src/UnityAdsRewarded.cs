/*
 * Plays the "rewardedVideo" ad placement and reports the outcome to a caller's callback as an
 * Events code. ShowInterstitial stores the callback, then HandleShowResult maps the ad result to
 * Completed, Skipped or Failed and invokes it.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public static class  UnityAdsRewarded{
	public enum Events
	{
		Completed = 1,
		Skipped  = 2,
		Failed = 3
	}

	/// <summary>
	/// This is one shared slot. A second call made before the first result arrives replaces the
	/// callback, and a null callback throws when the result comes in.
	/// </summary>
	private static Action<int> _callback = null;

	public static void ShowInterstitial(Action<int> callback)
    {
		_callback = callback;
		var options = new ShowOptions {
			resultCallback = HandleShowResult
		};
		// When no ad is ready, nothing is shown and the callback gets Failed.
		if ((Advertisement.IsReady ("rewardedVideo"))) {
			Advertisement.Show("rewardedVideo", options);
		} else {
			HandleShowResult (ShowResult.Failed);
		}
    }

	private static void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("Video completed.");
			_callback ((int)Events.Completed);
			break;
		case ShowResult.Skipped:
			Debug.LogWarning ("Video was skipped.");
			_callback ((int)Events.Skipped);
			break;
		case ShowResult.Failed:
			Debug.LogError ("Video failed to show.");
			_callback ((int)Events.Failed);
			break;
		}
	}
}
