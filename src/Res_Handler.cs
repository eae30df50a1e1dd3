/*
 * Connects game code to Res_Global. It maps a module type to a fixed resource name and requests it
 * with ResourceCome as the callback. It also loads streamed scenes after clearing every loaded
 * prefab. ResourceCome ignores calls while loading and logs failures, and its per-name cases take
 * no action.
 */
using UnityEngine;

public class Res_Handler : MonoBehaviour
{
	public static Res_Handler link;

    private const string QUEST_MODULE_NAME = "quests";
    private const string GOODS_MODULE_NAME = "goods";
	private const string GEAR_MODULE_NAME = "gears";
	private const string BUILDING_MODULE_NAME = "buildings";
	private const string UNKNOWN_MODULE_NAME = "unknown";
	

void Awake(){
	link = this;
	DontDestroyOnLoad(this);
}	
	
void ResourceCome(DownloadRequest requestInfo)
{

		// Skips calls made while the request is still loading, so only Completed or Error results
		// go further.
		if (requestInfo.Status == DownloadStatus.Loading)
		{
			return;
		}

		if (requestInfo.Status == DownloadStatus.Error)
		{		
			var message = "shit happens with download";
			Debug.Log(message);
			return;
		}


		switch (requestInfo.Name)
		{
			
		case (QUEST_MODULE_NAME):
		{
				break;
		}
			
		case (GOODS_MODULE_NAME):
		{
				break;
		}
		case (GEAR_MODULE_NAME):
		{
				break;
		}
		case (BUILDING_MODULE_NAME):
		{
				break;
		}
		}
}

public void ClearScene ()
{

}

public void LoadScene (string name, DownloadType type)
{
	// Clearing first destroys and unloads loaded objects and bundles in every category, and
	// empties all request tables before the scene request is filed.
	Res_Global.ClearAllPrefabs ();
	Res_Global.RequestStreamedScene (name, 0, type, new ReturnFunction (ResourceCome));
}

public void LoadResource (DownloadType type, ModuleType moduleType)
{
	string resName = GetModuleName(moduleType);
	Res_Global.GetPrefab(new ReturnFunction(ResourceCome), resName, type);
}	

/// <summary>
/// Module types without a case map to a fixed fallback name, which is then requested like any
/// other.
/// </summary>
private string GetModuleName (ModuleType moduleType)
{
	switch (moduleType)
		{
			case (ModuleType.Buildings):
			{
				return BUILDING_MODULE_NAME;	
			}
						
			case (ModuleType.Gears):
			{
				return GEAR_MODULE_NAME;	
			}
			case (ModuleType.Goods):
			{
				return GOODS_MODULE_NAME;	
			}

			case (ModuleType.Quests):
			{
				return QUEST_MODULE_NAME;	
			}
			default: return UNKNOWN_MODULE_NAME;
		}	
}

}
