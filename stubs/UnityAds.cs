// Stand-in for Unity Ads (UnityEngine.Advertisements): a rewarded video is always ready and reports Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool IsReady(string _placementId)
		{
			return true;
		}

		public static void Show(string _placementId, ShowOptions _showOptions)
		{
			_showOptions.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
