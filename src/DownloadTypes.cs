/// <summary>
/// Called with the request each time a download sends an update.
/// </summary>
public delegate void ReturnFunction(DownloadRequest request);

public enum DownloadStatus
{
	None,
	Requested,
	Loading,
	Completed,
	Error
}

public enum DownloadContentType
{
	AssetBundle,
	File,
	StreamedScene
}

public enum ModuleType
{
	Buildings,
	Gears,
	Goods,
	Quests
}
