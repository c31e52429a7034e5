/*
 * Shows a randomly chosen cross-promotion through a registered handler as two textures. Cached
 * entries from RecommendConfig.xml in persistent storage are offered to the handler at Awake and
 * again at Init. Start's background thread refreshes fieldList from the network, rewrites the XML
 * and fetches missing images, then raises hasDownloaded, which Update consumes on the main thread
 * to show a fresh pick.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using UnityEngine;
using System.Xml.Linq;
using System.Threading;

public class RecommendModel : MonoBehaviour 
{
	//匹配自身
	private const string selfName 				= "Master Moto 2";
	/// <summary>
	/// Set by the download thread only after every image succeeds; Update clears it before showing
	/// a pick, so each successful download triggers at most one refresh.
	/// </summary>
	private static bool hasDownloaded 			= false;
	private static string selfID 				= "com.melrarel.games.mastermoto2";
	private static string url 					= "market://details?id=com.melrarel.games.racingcar";
	private static List<FieldModel> fieldList 	= new List<FieldModel>();
	private static string recommendDataPath 		= string.Empty;
	
	public delegate void RefreshHandle(Texture2D recommend1, Texture2D recommend2);
	/// <summary>
	/// There is a single subscriber: Init replaces rather than adds, and LoadRecommend does nothing
	/// while this is null.
	/// </summary>
	static event RefreshHandle Refreshed 		= null;

	public static void Clear()
	{
		fieldList.Clear();
	}
	
	public static void Add(FieldModel fm)
	{
        // Skips this game itself, matched by exact name or by its package id anywhere inside
        // fm.id, and skips any name whose image paths would land outside the recommend folder.
        if(!fm.name.Equals(selfName) && fm.id.IndexOf(selfID) < 0 && IsInRecommendFolder(fm.name))
		{	
			fieldList.Add(fm);
		}
	}

	private static bool IsInRecommendFolder(string name)
	{
		try
		{
			// Both image paths must start with the folder path plus separator; for example, a name
			// like "../x" resolves above the folder and is rejected, and a path that throws
			// returns false.
			string baseDir	= Path.GetFullPath(recommendDataPath + "/");
			string full		= Path.GetFullPath(recommendDataPath + "/" + name + ".png");
			string full2	= Path.GetFullPath(recommendDataPath + "/" + name + "2.png");
			return full.StartsWith(baseDir, StringComparison.Ordinal)
				&& full2.StartsWith(baseDir, StringComparison.Ordinal);
		}
		catch
		{
			return false;
		}
	}
	
	public static void Init(RefreshHandle refresher)
	{
		Refreshed = refresher;
		// Awake ran before this handler was registered, so the cached list is shown now.
		ReadRecommendConfig();
	}
	
	void Awake ()
	{
		recommendDataPath = Application.persistentDataPath + "/recommend";
		ReadRecommendConfig();
	}
	
	void Start ()
	{
		// The web requests and file writes block, so they run off the main thread; their result
		// reaches the UI only through hasDownloaded.
		Thread thread = new Thread(DownloadData);
		thread.Start();	
	}

	void Update ()
	{
		if(hasDownloaded)
		{
			hasDownloaded = false;
			if(fieldList.Count > 0)
			{
				LoadRecommend(fieldList[UnityEngine.Random.Range(0, fieldList.Count)]);
			}
		}
	}
	
	void DownloadData()
	{
        RecommendHandler.ObtainRecommend();
		
		if (fieldList.Count > 0)
		{
			WriteRecommendConfig();
			bool flag = DownloadImages();
            // The flag is false if any image failed to download.
            if (flag) RecommendModel.hasDownloaded = true;
		}
	}
	
	static void ReadRecommendConfig()
	{
		string path = recommendDataPath + "/RecommendConfig.xml";
		List<FieldModel> tempList = new List<FieldModel>();
		try
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.XmlResolver = null;
			XDocument doc;
			using (XmlReader reader = XmlReader.Create(path, settings))
			{
				doc = XDocument.Load(reader);
			}
            XElement root = doc.Root;
			// Each element needs name and url attributes; a missing one throws, the catch ends the
			// loop, and the entries collected so far are still used.
			foreach (XElement fields in root.Elements())
			{
                FieldModel fm       = new FieldModel();
                fm.name             = fields.Attribute("name").Value;
                fm.url              = fields.Attribute("url").Value;
				
				// Only entries whose two images are both on disk become candidates.
				if(IsInRecommendFolder(fm.name)
				&& File.Exists(recommendDataPath + "/" + fm.name + ".png")
				&& File.Exists(recommendDataPath + "/" + fm.name + "2.png"))
				{
					tempList.Add(fm);
				}
			}
		}catch{}
		
		if(tempList.Count > 0)
		{
			LoadRecommend(tempList[UnityEngine.Random.Range(0, tempList.Count)]);
		}
	}
	
	static void WriteRecommendConfig()
	{
		if (!Directory.Exists(recommendDataPath))
			Directory.CreateDirectory(recommendDataPath);

		string path	= recommendDataPath + "/RecommendConfig.xml";
		
		try
		{
			XDocument doc			= new XDocument();
			XElement root			= new XElement("Recommends");
			
			foreach (FieldModel fm in fieldList)
			{
				XElement fields		= new XElement("Recommend", string.Empty);
				XAttribute att		= new XAttribute("name", fm.name);
				fields.Add(att);
				att					= new XAttribute("url", fm.url);
				fields.Add(att);
                root.Add(fields);
			}

			doc.Add(root);
            doc.Save(path);
		}
		catch (Exception e)
		{
			Debug.LogError("WriteRecommendConfig: " + e.ToString());
		}
	}
	
	static bool DownloadImages()
	{
		if (fieldList.Count == 0)
            return false;

		bool flag = true;

		foreach (FieldModel fm in fieldList)
		{
			if (!File.Exists(recommendDataPath + "/" + fm.name + ".png"))
			{
                // The &= operator does not short-circuit, so every missing image is still
                // attempted after an earlier failure; for example, true, false, true leaves flag
                // false.
                flag	&= DownloadWebImage(fm.icon, recommendDataPath + "/" + fm.name + ".png");
			}
			if (!File.Exists(recommendDataPath + "/" + fm.name + "2.png"))
			{
                flag	&= DownloadWebImage(fm.icon2, recommendDataPath + "/" + fm.name + "2.png");
			}
		}
		return flag;
	}

	static bool DownloadWebImage(string Url, string Path)
	{
		WebResponse wResp	= null;
		Stream s			= null;
		FileStream fs		= null;
		try
		{
			WebRequest wReq		= WebRequest.Create(Url);
			wResp				= wReq.GetResponse();
			s					= wResp.GetResponseStream();
			fs					= File.Open(Path, FileMode.Create);
			byte[] buffer		= new byte[1024];
			// Starts at 1 so the loop runs at least once; the final read returns 0 bytes, writes
			// nothing and ends the loop.
			int downLength		= 1;
            while (downLength > 0)
			{
				downLength		= s.Read(buffer, 0, 1024);
				fs.Write(buffer, 0, downLength);
			}
			fs.Close();
			s.Close();
			fs.Dispose();
			s.Dispose();
			wReq				= null;
			wResp				= null;
			return true;
		}
		catch (Exception e)
		{
			Debug.LogError("DownloadWebImage: " + e.ToString());
			// A partial image is removed, so the next start downloads it again.
			if (fs != null) { fs.Close(); File.Delete(Path); }
			if (s != null) s.Close();
			if (wResp != null) wResp.Close();
		}

        return false;
	}

	public static void LoadRecommend(FieldModel fieldModel)
	{
		if (Refreshed == null)
			return;

		url				= fieldModel.url;
        string name             = fieldModel.name;
		Texture2D texture21 	= null;
		Texture2D texture22 	= null;

		if (File.Exists(recommendDataPath + "/" + name + ".png"))
		{
			string path			= recommendDataPath + "/" + name + ".png";
			texture21			= Texture2DFromFile(path, 165, 225);
		}
		if (File.Exists(recommendDataPath + "/" + name + "2.png"))
		{
			string path			= recommendDataPath + "/" + name + "2.png";
			texture22			= Texture2DFromFile(path, 346, 200);
		}

		// Either texture can be null when its file is missing or fails to load, so the handler
		// must accept nulls.
		Refreshed(texture21, texture22);
	}

	static Texture2D Texture2DFromFile(string file, int width, int hight)
	{
		try
		{
			byte[] data			= File.ReadAllBytes(file);
			Texture2D texture	= new Texture2D(width, hight, TextureFormat.RGBA32, false);
			texture.LoadImage(data);
			return texture;
		}
		catch(Exception e)
		{
			MonoBehaviour.print(e.ToString());
			return null;
		}
	}

	public static void OpenRecommend()
	{
		// Opens the url of the last entry passed to a registered handler, or the initial url if
		// none has been shown.
		Application.OpenURL(url);
	}
}
