using System;
using UnityEngine;

/// <summary>
/// Resource kinds known to the download client. -1 means not yet checked, which is different from
/// 0, unknown.
/// </summary>
public enum DownloadType
{
	/// <summary>
	/// Type was not check.
	/// </summary>
	None = -1,

	/// <summary>
	/// Type was not defined (was not resolved in request).
	/// </summary>
	Unknown = 0,

	/// <summary>
	/// Only Android Basic .apos type.
	/// </summary>
	Basic = 1,

	/// <summary>
	/// Textures type (etc type).
	/// </summary>
	Textures = 2,

	/// <summary>
	/// Atlas (e.g. .png, .unity3d) type.
	/// </summary>
	Atlas = 3, //.png, .unity3d - atlas

	/// <summary>
	/// AssetBundle .unity3d type.
	/// </summary>
	AssetBundle = 4, //.unity3d - bundle

	/// <summary>
	/// Any types.
	/// </summary>
	Any = 5,

	ContentPack = 6,
	DataPack = 7,
	LangPack = 8
}

/// <summary>
/// Types of added resources on server.
/// 
/// Server doesn't know about type of file - it should recognize by name and return answer. 
/// </summary>
public class DownloadHeader
{
	/// <summary>
	/// Resource Id on server (DB Resource id).
	/// </summary>
	public int Id;
	
	/// <summary>
	/// File name of resource in format: "fileName.extension".
	/// </summary>
	public string name;
	
	/// <summary>
	/// Resource type on DLC server.
	/// </summary>
	public DownloadType type = DownloadType.None;
	
	#region Constructors

	/// <summary>
	/// Id -1 marks a resource with no server id yet.
	/// </summary>
	public DownloadHeader(string name, int Id, DownloadType type)
	{
		Init(name, Id, type);
	}

	public DownloadHeader(string name, DownloadType type)
	{
		Init(name, -1, type);
	}
	
	public DownloadHeader(string name)
	{
		// With only a name, the type is Unknown (0), not None (-1), meaning it was not resolved.
		Init(name, -1, DownloadType.Unknown);
	}
	
	private void Init(string name, int Id, DownloadType type)
	{
		this.Id = Id;
		this.name = name;
		this.type = type;
	}
	#endregion
}
