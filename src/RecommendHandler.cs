using System;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

public class RecommendHandler : MonoBehaviour 
{
    /// <summary>
    /// when get the json text data (an array of FieldModel), refill the recommend list
    /// </summary>
    /// <param name="jsonText"></param>
    public static void GetTransformData(string jsonText)
    {
        RecommendModel.Clear();
        foreach (FieldModel fm in LitJson.JsonMapper.ToObject<FieldModel[]>(jsonText))
        {
            RecommendModel.Add(fm);
        }
    }

     /// <summary>
     /// get the json text having webrequest from network
     /// </summary>
     /// <returns></returns>
     public static string GetUrltoHtml(string Url, string type)
     {
         // Any failure, whether network, encoding or reading, is swallowed and empty is returned,
         // which callers treat as no data.
         try
         {
             WebRequest wReq = WebRequest.Create(Url);
             // This is a blocking call, so it must run off the main thread, as RecommendModel
             // does.
             WebResponse wResp = wReq.GetResponse();
             Stream s = wResp.GetResponseStream();
             using (StreamReader sr = new System.IO.StreamReader(s, Encoding.GetEncoding(type)))
             {
                 return sr.ReadToEnd();
             }
         }
         catch{}
         return string.Empty;
     }

     //call the get json text && analysize method
     public static void ObtainRecommend()
     {
         string json = GetUrltoHtml("http://www.publisher.example/recommend/more_android.json", "UTF-8");
         //call the items recommed func to analysing the json text
         if (!string.Empty.Equals(json))
         {
             GetTransformData(json);
         }
     }
}
