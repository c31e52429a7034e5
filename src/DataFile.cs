/*
 * Keeps one object of type T as JSON text in a file under the platform's persistent data path. The
 * constructor loads and parses that file, and falls back to a new T when the file is missing,
 * empty or fails to parse. Obj exposes the object for edits, and Save writes it back, logging any
 * failure instead of throwing.
 */
using System;
using LitJson;
using UnityEngine;
/*文件管理类。使用json格式文本作为文件存储数据的格式，方便序列化和反序列化*/
public class DataFile<T> where T : new() {
	T dataObj;		//数据对象
	string filePath;//文件路径
	//文件构造函数
	public DataFile(string filename) //指定文件名，根据当前平台自动生成文件保存路径
	{
		filePath = Application.persistentDataPath+"/"+filename;
		JsonMapper.RegisterImporter<int, long>(ImporterFunc);//系统本地进行序列化得到的是int，服务器上面传来的int64(long)
		if(System.IO.File.Exists(filePath))
		{
			try{
				string txt = System.IO.File.ReadAllText(filePath);
				if(!string.IsNullOrEmpty(txt))
				{
					dataObj = JsonMapper.ToObject<T>(txt);
				}
			}
			catch(Exception e)
			{
				Debug.LogError("Failed to read file: "+filePath+"\r\n"+e.ToString());
			}
		}
		if(dataObj == null) //如果没有数据，则创建实例
		{
			dataObj = new T();
		}
	}
	private long ImporterFunc(int input)
	{
		return input;
	}
	//清除数据
	public void Clear()
	{
		// After Clear, Obj returns default(T), which is null for reference types, and Save then
		// writes that value.
		dataObj = default(T);
	}
	
	//数据对象
	public T Obj{
		get{
			return dataObj;
		}
	}
	
	//保存内存中的对象
	public void Save()
	{
		try{
			string txt = JsonMapper.ToJson(dataObj);
			System.IO.File.WriteAllText(filePath,txt);
		}
		catch(Exception e)
		{
			Debug.LogError("Invalid data: "+dataObj+"\r\n"+e.ToString());
		}
	}
}
