using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

public class Res_Global : MonoBehaviour 
{
	#region Nested Class
	public class DownloadData
	{
		public Dictionary < string , Object > downloadPrefabs;
		public Dictionary < string , DownloadRequest > downloadRequests;
		public Dictionary < string , WWW > downloadWWW;
		public GameObject defaultPrefab;
		
		public DownloadData () 
		{
			downloadPrefabs = new Dictionary < string , Object >();
			downloadRequests = new Dictionary <string, DownloadRequest>();
			downloadWWW = new Dictionary <string, WWW>();
		}

		public Dictionary < string, WWW > GetDownloads()
		{
			return downloadWWW;
		}

		public Dictionary < string, DownloadRequest > GetRequests()
		{
			return downloadRequests;
		}

		public Dictionary < string, Object > GetStorage()
		{
			return downloadPrefabs;
		}
	}

	

	/// <summary>
	/// An inspector-filled group of ready prefabs for one category. SetStorage indexes them by
	/// prefab name so they are served without any download.
	/// </summary>
	[Serializable]
	public class DataContainer
	{
		private int count;
		public DownloadType type = DownloadType.None;
		public GameObject[] container;
		public GameObject defaultPrefab;
	}	
	#endregion
	
	
	//-------------------------------------------------------------------------------
	// STATIC SECTION 
	//-------------------------------------------------------------------------------
	private static bool DEBUG = true;
	private static string error = string.Empty;
	/// <summary>
	/// Hint that new Requested entries may exist. The polling routine scans the tables only while
	/// this is above zero, and resets it when a scan finds nothing.
	/// </summary>
	private static uint newRequestsCount = 0;
	
	/// <summary>
	/// One DownloadData for each DownloadType value, filled in Awake. Static entry points index
	/// this by type, so they depend on Awake having run.
	/// </summary>
	private static Dictionary <DownloadType, DownloadData> downloadData = new Dictionary <DownloadType, DownloadData>();
	/// <summary>
	/// Inspector prefabs per category. GetPrefab checks these before any download.
	/// </summary>
	private static Dictionary <DownloadType, Dictionary <string, GameObject> > storedData = new Dictionary <DownloadType, Dictionary <string, GameObject> >();
	
	private static Dictionary <DownloadType, GameObject> defaultData = new Dictionary <DownloadType, GameObject>();
	
	public static Res_Global link = null;

		
	//-------------------------------------------------------------------------------
	private void Awake ()
	{
		Init ();
	}

	//-------------------------------------------------------------------------------
	private void CheckForExistedReference ()
	{
		
		// Keeps a single instance. A second copy logs an error and removes its own component, and
		// Init then stops for it, so the static tables are not filled twice.
		if (link != null)
		{
			error = " Res_Global -> Init Res_Global  |  Such Object Exist !!!";
			SetException (error, true);
			Destroy (this);
		}
		else
		{
			link = this;
			DontDestroyOnLoad (this);
		}
	}
	
	//-------------------------------------------------------------------------------
	private void Init ()
	{
		CheckForExistedReference ();
		if (link != this) return;
		InitDownloadData ();
		SetStorage ();
	}

	//-------------------------------------------------------------------------------
	private void InitDownloadData ()
	{
		// Every enum value gets an entry, so downloadData[type] has a key for any defined type.
		Array enumValues = Enum.GetValues(typeof(DownloadType));
		
		foreach (DownloadType type in enumValues)
		{
			downloadData.Add (type, new DownloadData ());
		}
	}

	//-------------------------------------------------------------------------------
	private void SetStorage ()
	{
		// Several containers may share one type. Their prefabs merge into one dictionary, and a
		// later non-null default prefab overwrites an earlier one.
		foreach (DataContainer data in dataContainer)
		{
			if (data.defaultPrefab != null)
			{
				downloadData[data.type].defaultPrefab = data.defaultPrefab;
			}

			DownloadType type = data.type;
			if (!storedData.ContainsKey (type))
			{
				storedData.Add (type, new Dictionary <string, GameObject> ());
			}
			
			foreach (GameObject prefab in data.container)
			{
				if (prefab == null)
				{
					error = " Res_Global -> SetStorage  |  Null Reference";
					SetException (error, true);
					continue;				
				}
				
				string name = prefab.name;
				Debug.Log ("Adding to storedData: " + name);
				// Prefab names must be unique within a category. A duplicate is logged and the
				// first one is kept.
				if (storedData[type].ContainsKey (name))
				{
					error = " Res_Global -> SetStorage " + name + " |  Object With Such Name Exist In Storage";
					SetException (error, true);
					continue;
				}

				storedData[type].Add (name, prefab);					
			}
		}
		
	}

	public static void RequestStreamedScene (string resName, int Id, DownloadType type, ReturnFunction returnFunction)
	{
		// Marked as StreamedScene, so LoadResource accepts a bundle that has no main asset and
		// stores null under the name.
		ResourceHandler (new DownloadRequest (new DownloadHeader(resName, 0, type), returnFunction){ SetContentType = DownloadContentType.StreamedScene } , downloadData[type]);	
	}
	
	
	#region Get Prefab Section
	//===============================================================================
	public static void RequestFile (string resName, int Id, DownloadType type, ReturnFunction returnFunction)
	{
		// Marked as File, so LoadResource skips every bundle check and stores null under the name
		// once the download succeeds.
		ResourceHandler (new DownloadRequest (new DownloadHeader(resName, 0, type), returnFunction){ SetContentType = DownloadContentType.File } , downloadData[type]);			
	}

	public static void GetPrefab (ReturnFunction returnFunction, string resName, DownloadType type)
	{
		GetPrefab (returnFunction, resName, 0, type);
	}
	
	//-------------------------------------------------------------------------------
	public static void GetPrefab (ReturnFunction returnFunction, string resName, int Id, DownloadType type)
	{
		if (returnFunction == null)
		{
			error = " Res_Global -> Get Prefab " + resName + " |  Null Reference Return Function";
			SetException (error, true);
			return;
		}
		
		Debug.Log ("Get Prefab Request " + resName);
		
		// An inspector prefab skips the download. The request completes at once, its callback
		// fires before this method returns, and it replaces any table entry for the name as a
		// Completed request.
		Object resource = GetPrefabFromStorage (resName, type);
		DownloadRequest newRequest = new DownloadRequest (new DownloadHeader(resName, Id, type), returnFunction);
		
		if (resource != null)
		{
			newRequest.SetFromStorage (resource);
			
			downloadData[type].GetRequests()[resName] = newRequest;
			
			Debug.Log ("Resource Getted From Storage");
			return;
		}
		ResourceHandler (newRequest, downloadData[type]);
			
	}
	
	//-------------------------------------------------------------------------------
	public static Object GetPrefab (string resName, DownloadType type)
	{
		Object resource = GetPrefabFromStorage(resName, type);
		
		if (resource != null)
		{
			return resource;
		}
		
		Dictionary  <string, DownloadRequest> requests = downloadData[type].GetRequests();
				
		DownloadStatus status = ResourceExist (resName, requests);
		
		if (status == DownloadStatus.None)
		{
			requests.Add (resName, new DownloadRequest (new DownloadHeader(resName, -1, type)));
			newRequestsCount ++;
		}	
		else if (status == DownloadStatus.Completed || status == DownloadStatus.Error)
		{
			Dictionary  <string, Object> storage = downloadData[type].GetStorage();
			return GetResource (resName, storage);
		}
		return null;
	}	
	#endregion
	
	
	#region Clear Prefabs
	//-------------------------------------------------------------------------------
	public static void ClearAllPrefabs ()
	{
		foreach(DownloadType type in downloadData.Keys)
		{
			ClearPrefabs(downloadData[type], type);				
		}
	}

	//-------------------------------------------------------------------------------		
	public static void ClearPrefabs (DownloadType type)
	{
		ClearPrefabs(downloadData[type], type);	
	}

	//-------------------------------------------------------------------------------		
	private static void ClearPrefabs (DownloadData data, DownloadType type)
	{
		Dictionary  <string, WWW> downloads = data.GetDownloads();		
		Dictionary  <string, Object > storage = data.GetStorage();										
		Dictionary  <string, DownloadRequest> requests = data.GetRequests();

		foreach (KeyValuePair <string, Object> fullPair in storage)
		{
			if (fullPair.Value != null)
			{
				if (requests[fullPair.Key].Status == DownloadStatus.Completed)
				{
				
					if(DEBUG)
					{
						Debug.Log("Key To delete " + fullPair.Key);
					}
					
					DestroyImmediate(fullPair.Value, true);
	
				}
			}
		}
		
		foreach (WWW download in downloads.Values)
		{
			if(download != null)
			{
				if (download.assetBundle != null)
				{
					// Unload(true) also destroys objects already loaded from the bundle.
					download.assetBundle.Unload(true);
				}
				download.Dispose();
			}
		}
		
		downloads.Clear();
		storage.Clear();
		requests.Clear();
		
	}
	#endregion
	
	
	//-------------------------------------------------------------------------------	
	private static Object GetPrefabFromStorage (string resName, DownloadType type)
	{
		if (!storedData.ContainsKey (type))
		{
			return null;
		}		
		if (storedData[type].ContainsKey(resName))
		{
			if(storedData[type][resName] == null)
			{
				error = " Res_Global -> Get Prefab From Storage " + resName + " |  Null Reference Prefab In Storage";
				SetException (error, true);
				return null;
			}
			
			return storedData[type][resName];
		}
		return null;	
	}
	
	//-------------------------------------------------------------------------------
	private static DownloadStatus ResourceExist (string resName, Dictionary  <string, DownloadRequest> requests)
	{
		if (requests.ContainsKey (resName))
		{
			return requests[resName].Status;
		}
		return DownloadStatus.None;
	}
	
	//-------------------------------------------------------------------------------
	private static Object GetResource (string resName,  Dictionary  <string, Object> storage)
	{
		if (storage.ContainsKey(resName))
		{
			if (storage[resName] != null)
			{
				return storage[resName];
			}
			
			error = " Res_Global -> Get Resource " + resName + " | Resource Reference Is Null";
			SetException (error, true);
			return null;			
		}
		error = " Res_Global -> Get Resource " + resName + " | Resource Not Found";
		SetException (error, true);
		return null;
	}

	//-------------------------------------------------------------------------------
	private static void SetException (string errorMsg, bool toConsole)
	{
		if (DEBUG && toConsole)
		{
			Debug.LogError(errorMsg);
		}
	}
	
	//-------------------------------------------------------------------------------
	private static void ResourceHandler (DownloadRequest downloadRequest, DownloadData data)
	{
		Debug.Log ("Set Get Prefab Request In Queue " + downloadRequest.Name);
		
		Dictionary  <string, DownloadRequest> requests = data.GetRequests();
		Dictionary  <string, Object> storage = data.GetStorage();
		string resName = downloadRequest.Name;
		
		Debug.Log("Check For Exist");
		DownloadStatus status = ResourceExist (resName, requests);
		Debug.Log("Exist Checked");
		if (status == DownloadStatus.None)
		{
			requests.Add (resName, downloadRequest);
			newRequestsCount ++;
			return;
		}
		
		
		if (status == DownloadStatus.Completed)
		{
			
			// This checks the content type of the request that did the loading. File and
			// StreamedScene loads store no object, so the new request completes with null.
			if(requests[resName].GetContentType == DownloadContentType.AssetBundle)
			{
				downloadRequest.SetFromStorage(GetResource (resName, storage));
			}
			
			else
			{
				downloadRequest.SetFromStorage(null);	   
				
			}
			return;
	
		}		
		
		if (status == DownloadStatus.Error)
		{
			error = " Res_Global -> Resource Handler " + resName + " | Resource download Failed";
			SetException (error, true);
			downloadRequest.SetError(error);
			// SetError has already marked the request as failed. SendUpdate still hands over
			// whatever the failed load stored, which is the category's default prefab when one was
			// set.
			downloadRequest.SendUpdate(storage.ContainsKey(resName) ? storage[resName] : null);
			return;		
		}
		
		if (requests.ContainsKey(resName))
		{
			requests[resName].AddWaiter(downloadRequest);
			return;
		}
		
		error = " Res_Global -> Set Waiter " + resName + " | Resource Not Found";
		SetException (error, true);
	}
	//===============================================================================
	//					NON STATIC SECTION 
	//===============================================================================
 	#region Non Static Section
	private const string UNITY_BUNDLE_EXTENSION = ".unity3d";

	public DataContainer[] dataContainer;
	public string downloadPath = "http://bundles.example/upload/game/Bundles/";
	
	uint loadingsCount = 0;
		
	private bool setProgress = true;
	private bool sendProgress = true;



	
	
#region Path Section	
	/// <summary>
	/// Builds the remote URL from downloadPath, the name and a suffix for the category. For
	/// example, "goods" with ContentPack gives downloadPath + "goods_content.unity3d". Types
	/// without a case give an empty string.
	/// </summary>
	private string GetPathToResource (string resName, DownloadType type)
	{
		string path2Res = string.Empty;  

		switch (type)
		{
			case DownloadType.ContentPack: 
			{
				path2Res = downloadPath + resName + "_content" + UNITY_BUNDLE_EXTENSION;
				break;
			}
			case DownloadType.DataPack:
			{
				path2Res = downloadPath + resName + "_data" + UNITY_BUNDLE_EXTENSION;			

				break;
			}
			case DownloadType.LangPack: 
			{
				path2Res = downloadPath + resName + "_lang" + UNITY_BUNDLE_EXTENSION;
				break;
			}		
		}
		return path2Res;
	}
	//-------------------------------------------------------------------------------
	private string GetLocalPathToResource (string resName, DownloadType type)
	{
		string path2Res = Application.dataPath + "/" + Enum.GetName(typeof(DownloadType), type) + "/" + resName + UNITY_BUNDLE_EXTENSION;
  		return path2Res;
	}
#endregion	
	

	
	//-------------------------------------------------------------------------------		
	private IEnumerator LoadResource (string resName, DownloadData data)
	{
		loadingsCount ++;
		
		Dictionary  <string, WWW> downloads = data.GetDownloads();
		Dictionary  <string, Object > storage = data.GetStorage();
		Dictionary  <string, DownloadRequest> requests = data.GetRequests();
		DownloadRequest currentRequest = requests[resName];
		GameObject defaultPrefab = data.defaultPrefab;
		
		bool isError = false;
		
		if (storage.ContainsKey (resName))
		{
			yield return null;
		}

		string fullPath = string.Empty;
		LOAD_ATTEMPT:
		WWW download;

		if (currentRequest.LoadLocally)
		{
			Debug.Log("Try To Get locally");
			fullPath = "file://" + GetLocalPathToResource(resName, currentRequest.Type);
			download = new WWW (fullPath);
			downloads.Add (resName, download);
			yield return download;
		}
		else
		{
			fullPath = GetPathToResource(resName, currentRequest.Type);
			download = new WWW (fullPath);

			// A failed local attempt leaves its WWW under the same name. It is removed before the
			// remote retry, since Dictionary.Add rejects a duplicate key.
			if (downloads.ContainsKey (resName))
			{
				downloads.Remove(resName);
			}
			
			downloads.Add (resName, download);
			
			if (DEBUG)
			{
				Debug.Log ("Start Download " +resName);
			}
			yield return download;
		}

		// The checks run in order, so a File needs only an error-free download. A StreamedScene
		// also needs a bundle, and an AssetBundle also needs a main asset.
		if (download == null)
		{
			isError  = true;
			error = "Error | Res_Global Loader | - Null Download ";			
		}

		else if (download.error != null)
		{
			isError  = true;
			error = "Error | Res_Global Loader | " + download.error;			
		}

		else if (currentRequest.GetContentType == DownloadContentType.File)
		{
			// Not Add To Storage
		}

		else if (download.assetBundle == null)
		{
			isError = true;
			error = "Error | Res_Global Loader | - Null Reference - download.assetBundle";
		}
				
		else if (currentRequest.GetContentType == DownloadContentType.StreamedScene)
		{
			// Not Add To Storage
		}
		
		else if (download.assetBundle.mainAsset == null)
		{
			isError = true;			
			error = "Error | Res_Global Loader | - Null Reference - download.assetBundle.mainAsset";
		}

		
		
		if (isError)
		{
			// Clearing the flag makes the second pass take the remote branch, so a local failure
			// is retried at most once.
			if (currentRequest.LoadLocally)
			{
				currentRequest.SetLoadLocally = false;
				isError = false;
				goto LOAD_ATTEMPT;
			}
			
			SetException (error, true);
			currentRequest.SetError(error);
			
			error = "Error | Res_Global Loader | while downloading Asset Bundle -> ";
			SetException (error, true);

			if ((currentRequest.GetContentType == DownloadContentType.AssetBundle) && (defaultPrefab != null))
			{
				// The default prefab is stored under the failed name. Later requests for that name
				// then receive it through ResourceHandler's Error path.
				storage.Add(resName, defaultPrefab);
				currentRequest.SendUpdate(GetResource(resName, data.GetStorage()));
			}
			else
				currentRequest.SendUpdate(null);

			
		}
		else
		{
			if (currentRequest.GetContentType == DownloadContentType.AssetBundle)
			{
				Object newResource = download.assetBundle.mainAsset;
				storage.Add (resName, newResource);
				// Status is set before SendUpdate, so callbacks and waiters already see Completed
				// when they run.
				currentRequest.SetStatus = DownloadStatus.Completed;

				currentRequest.SendUpdate(GetResource(resName, data.GetStorage()));
			}
			else
			{
				storage.Add (resName, null);
				currentRequest.SetStatus = DownloadStatus.Completed;
				currentRequest.SendUpdate(null);
			}

			Debug.Log ("Completed Download " + resName);
		}
		
		// Counts loads still running; SetProgress does nothing while this is zero.
		loadingsCount --;

	}
	
	void OnEnable () 
	{
		StartCoroutine(DownloadResourcesRoutine());
	}
	
	
	/// <summary>
	/// Runs every frame for the component's lifetime. While the hint is positive it scans the
	/// categories until one starts a download, and it clears the hint when none of them has
	/// Requested entries.
	/// </summary>
	IEnumerator DownloadResourcesRoutine () 
	{
		bool isFound = false;
		
		while(true)
		{	
			isFound = false;
					
			if (newRequestsCount > 0)
			{
				foreach (DownloadData data in downloadData.Values)
				{
					if (!isFound)
					{
						isFound = DownloadsHandler(data);
					}
				}
			
				if (!isFound)
				{
					newRequestsCount = 0;
				}
			}
			
			
			yield return null;	
			
		}
	}


	//-------------------------------------------------------------------------------
	private void SetProgress (bool sendingProress) 
	{
		if (loadingsCount > 0)
		{
				
			foreach (DownloadData data in downloadData.Values)
			{
					
				foreach (DownloadRequest request in data.downloadRequests.Values)
				{
					request.SetProgress = data.downloadWWW[request.Name].progress;
					if (sendProgress)
					{ 
						request.SendUpdate(null);
					}
				}
			}
		}
	}
	
	//-------------------------------------------------------------------------------
	private bool DownloadsHandler (DownloadData data)
	{
		Debug.Log("Handled Request");
		Dictionary  <string, DownloadRequest> requests = data.downloadRequests;

		bool isFound = false;

		lock (requests)
		{			
			foreach (string resName in requests.Keys)
			{
				if (requests[resName].Status == DownloadStatus.Requested)
				{
					isFound = true;
					requests[resName].SetStatus = DownloadStatus.Loading;
					StartCoroutine(LoadResource (requests[resName].Name, data));

					if (newRequestsCount > 0)
					{
						newRequestsCount --;
					}
				}		
			}
			
		}
		return isFound;
	}
	#endregion
}
