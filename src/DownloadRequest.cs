/*
 * Tracks one named resource request through its status, progress, result and error, and passes
 * each change on to a list of waiting requests. Res_Global keys the first request for a name in a
 * table and attaches later requests for that name as waiters. Setting status, progress or error,
 * or sending an update, on the first request repeats the same call on every waiter, and on their
 * waiters in turn. A request runs its callback only when it was set up as returned, which happens
 * only in the two constructors that take a ReturnFunction.
 */
using UnityEngine;
using System.Collections.Generic;

public class DownloadRequest
{
	private DownloadHeader header;
	private DownloadStatus status = DownloadStatus.None;
	private DownloadContentType contentType = DownloadContentType.AssetBundle;

	private bool returned;
	private bool saveLocally = true;
	private bool loadLocally;

	private float progress;
	
	private string error;
	
	private Object returnedBundle;
	private ReturnFunction returnFunction;
	
	/// <summary>
	/// Requests that asked for the same name after this one. They get every status, progress, error
	/// and result pushed to this request.
	/// </summary>
	private List<DownloadRequest> waiters = new List<DownloadRequest>();

	public DownloadRequest(string name)
	{
		SetUp(new DownloadHeader(name, 0, DownloadType.None), false, null);
	}
	
	public DownloadRequest(DownloadHeader header)
	{
		SetUp(header, false, returnFunction);
	}
	
	public DownloadRequest(string name, DownloadType type, ReturnFunction returnFunction)
	{
		SetUp(new DownloadHeader(name, 0, type), true, returnFunction);	
	}
	
	public DownloadRequest(DownloadHeader header, ReturnFunction returnFunction)
	{
		SetUp(header, true, returnFunction);	
	}
	
	
	public bool isReturned 
	{
		get { return returned; }
	}
	
	
	public int Id
	{
		get { return header.Id; }	
	}

	public string Name
	{
		get { return header.name; }	
	}
		
	public DownloadType Type
	{
		get { return header.type; }	
	}
	
	public DownloadStatus Status
	{
		get { return status; }
	}

	public DownloadStatus SetStatus
	{
		set
		{
			status = value;
			foreach (DownloadRequest request in waiters)
			{
				request.SetStatus = value;
			}
		}
	}

	
	public float Progress
	{
		get { return progress; }	
	}

	public float SetProgress
	{
		set
		{
			progress = value;
			foreach (DownloadRequest request in waiters)
			{
				request.SetProgress = progress;
			}
		}
	}
	
	public void SetFromStorage (Object resource)
	{
		status = DownloadStatus.Completed;
		progress = 1.0f;
		returnedBundle = resource; 
		SendUpdate(returnedBundle);
	}
	
	public Object Resource 
	{
		get { return returnedBundle; }	
	}
	
	

	public List<DownloadRequest> Waiters 
	{
		get { return waiters; }
	}
	
	/// <summary>
	/// The resource is stored even on a non-returned request, but the callback and waiter
	/// forwarding run only when returned is true. A returned request without a callback is switched
	/// to Error instead, which also pushes that error to every waiter before they receive the
	/// update.
	/// </summary>
	public void SendUpdate (Object resource)
	{
		returnedBundle = resource;
		
		if (!isReturned)
		{
			return;
		}
		
		if (returnFunction != null)
		{
			returnFunction.Invoke(this);
			
		}
		else
		{
			string errorMsg = "Error | Res_Global Loader | Null Return Function " + " Name " + Name + " Number ";
			SetError(errorMsg);
		}
		
		foreach(DownloadRequest waiter in waiters)
		{
			waiter.SendUpdate(returnedBundle);		
		}
	}
	
	public void AddWaiter (DownloadRequest newWaiter)
	{
		waiters.Add(newWaiter);	
	}
	
	/// <summary>
	/// Every constructor calls this. Status is reset to Requested, which is the state Res_Global's
	/// polling routine looks for when it starts downloads.
	/// </summary>
	public void SetUp(DownloadHeader header, bool isReturned, ReturnFunction returnFunction)
	{
		this.header = header;
		this.returnFunction = returnFunction;
		
		status = DownloadStatus.Requested;
		returned = isReturned;
	}
	
	public void SetError (string error)
	{
		this.error = error;
		status = DownloadStatus.Error;
		Debug.Log(error);
		
		// Each waiter gets the same message and its own Error status, so a failure on the loading
		// request fails the whole chain.
		foreach(DownloadRequest waiter in waiters)
		{
			waiter.SetError(error);
			waiter.SetStatus = DownloadStatus.Error;
		}
	}

	public DownloadContentType SetContentType
	{
		set {contentType = value; }
	}

	public DownloadContentType GetContentType
	{
		get {return contentType; }
	}

	public bool SaveLocally
	{
		get { return saveLocally; }
	}

	public bool LoadLocally
	{
		get { return loadLocally; }
	}

	public bool SetLoadLocally
	{
		set { loadLocally = value; }
	}
}
