// Stand-in for the third-party screenshot plug-in ScreenshotManager: only its static event onSuccess, which nothing raises here.
using System;

public static class ScreenshotManager
{
	public static event Action<string> onSuccess;
}
