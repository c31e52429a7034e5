/*
 * Checks once a day, after the newbie stage, for a newer app version listed in a remote XML file,
 * and offers its link. Start records the day and calls CheckUpdate, which downloads the file
 * asynchronously with WebClient. The completion handler parses the XML. When the entry's version
 * is above the bundle version, it stores the link, localized title, description and version, and
 * sets isShowUI. Update then opens the confirm dialog from the player loop, and confirming opens
 * the stored link.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

public class UpdateUI : MonoBehaviour {
    public DialogUI dialog;
    private static string uri = "https://updates.example/update/mastermoto2_update.xml";

    private static string nodePathName = "google_iab";
    private string link;
    private string desc;
    private string version;
    private string title;
     
    private bool isShowUI=false;

    void Start() {
        if(!GameData.GetBool(GameKey.NewbieStatus.ToString(),true)) {
            int lastTimeCheck = GameData.Get<int>(GameKey.LastCheckUpdateDay.ToString(),0);
            // The day is saved before the request is sent, so a failed download is not retried
            // until the day of year changes.
            if (lastTimeCheck != DateTime.Now.DayOfYear)
            {
                GameData.Set<int>(GameKey.LastCheckUpdateDay.ToString(), DateTime.Now.DayOfYear);
                GameData.Save(false);
                CheckUpdate();
            }
        }
    }

    void CheckUpdate() {
        WebClient client = new WebClient();
        client.Encoding = System.Text.Encoding.UTF8;
        client.DownloadStringCompleted += DownloadStringCompleted;
        client.DownloadStringAsync(new Uri(uri));
    }

    void DownloadStringCompleted(object sender,DownloadStringCompletedEventArgs e) {
        if(e.Error != null) {
            Debug.LogError(e.Error.Message);
            return;
        }
        try {
            if(e.Result.Length > 0) {
                string wordString = e.Result;
                // A leading character with code 0 or 239 and above is dropped before parsing.
                if(wordString[0] >= 239 || wordString[0] == 0) {
                    wordString = wordString.Substring(1);
                }
                ParseUpdateString(wordString);
            }
            
        }catch(Exception) {
        }
        
    }

    void ParseUpdateString(string xmlText) {
        try
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTD processing is prohibited and no resolver is set, so the parser loads no external
            // entities or documents.
            settings.ProhibitDtd = true;
            settings.XmlResolver = null;
            XDocument xmlObj;
            using (XmlReader reader = XmlReader.Create(new StringReader(xmlText), settings))
            {
                xmlObj = XDocument.Load(reader);
            }

            XElement element = xmlObj.Root.Element(nodePathName);
            if (element == null)
            {
                return;
            }

            // Attribute names take a language suffix: _cn when the language is Chinese and _en for
            // every other language.
            string language = "_en";
            if (Localization.language == "Chinese")
            {
                language = "_cn";
            }
            
            // Version compares part by part as numbers, so 1.10 is above 1.9. A missing attribute
            // or a malformed string throws and is logged below.
            Version updateVersion = new Version(element.Attribute("version").Value);
            Version curVersion = new Version(CurrentBundleVersion.version);
            if (updateVersion > curVersion)
            {
                Debug.Log("New version: " + updateVersion.ToString());
                link = element.Attribute("link").Value;
                title = element.Attribute("title" + language).Value;
                version = element.Attribute("version").Value;
                // Literal backslash-n sequences in the description become real line breaks.
                desc = element.Attribute("desc" + language).Value.Replace("\\n", "\n");
                isShowUI=true;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("UpdateUI Error: " + e.Message);
        }

    }

    void Update() {
        // The flag is cleared before ShowUI runs, so each parsed update opens the dialog only
        // once.
        if(isShowUI) {
            isShowUI = false;
            ShowUI();
        }
    }

    void gotoMarket() {
        // Nothing opens when no update link was stored.
        if(!string.IsNullOrEmpty(link)) {
            Application.OpenURL(link);

        }
    }

    void ShowUI() {
        string message = desc +"\nV"+version;
        dialog.ShowDialog(DialogType.Confim, message, title, gotoMarket, null);
    }

    /// <summary>
    /// 去谷歌市场
    /// </summary>
    public static void GotoMarket() {
        // Opens the store page by package id through the market: URI scheme, without using the
        // downloaded link.
        Application.OpenURL("market://details?id=" + "com.melrarel.games.mastermoto2");
    }
}
