/*
 * At start, downloads an XML list of games from url and adds each link's title, image and URL to
 * RecomendedGames. It then picks a random entry whose title differs from thisGameName and shows
 * that entry's thumbnail and title on this object's button. GameManager uses the static instance
 * to slide the panel in or out and to pick again when the pause window closes. GoGameLink opens
 * the URL of the picked entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LoadXML : MonoBehaviour {


    [System.Serializable]
    public struct moreGamesLnks
    {
        public string gameTitle;
        public string gameThumb;
        public string gameLink;
    };
    /// <summary>
    /// The first LoadXML to wake fills this slot, and later ones do not replace it.
    /// </summary>
    public static LoadXML instance;
    public string thisGameName;
    public GEAnim GeAnimPanel;

    public List<moreGamesLnks> RecomendedGames;
    public string url = "http://www.moregames.example/links/moregames.xml";
    private int whichGame;
    void Awake()
    {
        CreateInstance();
    }

    void CreateInstance()
    {
        if (instance == null)
        {
            instance = this;
        }

    }



    IEnumerator Start()
    {
        WWW www = new WWW(url);

        yield return www;
        if (www.error == null)
        {
            Debug.Log("Loaded following XML " + www.data);
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external entities and DTDs are not fetched while parsing.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(www.data);
            // Expects a moregames root with link children. A link that lacks title, image or
            // urllink makes SelectSingleNode return null, and the read throws.
            ProcessLinks(xmlDoc.SelectNodes("moregames/link"));

        }
        else
        {
            Debug.Log("ERROR: " + www.error);
        }
    }
    void ProcessLinks(XmlNodeList nodes)
    {
        foreach (XmlNode node in nodes)
        {
            RecomendedGames.Add(new moreGamesLnks
            {
                gameTitle = node.SelectSingleNode("title").InnerText,
                gameThumb = node.SelectSingleNode("image").InnerText,
                gameLink = node.SelectSingleNode("urllink").InnerText
            });
        }
        FindRandomGame();
    }

    public void FindRandomGame()
    {
        if (RecomendedGames == null || RecomendedGames.TrueForAll(game => game.gameTitle == thisGameName))
        {
            return;
        }
        whichGame = Random.Range(0, RecomendedGames.Count);
        // Redraws until the pick differs from this game; the check above makes sure another game
        // is listed, and with none it shows nothing.
        while (thisGameName == RecomendedGames[whichGame].gameTitle)
        {
            whichGame = Random.Range(0, RecomendedGames.Count);
        }
        StartCoroutine(LinkShow());

    }

    IEnumerator LinkShow()
    {
        // LoadImageIntoTexture resizes the texture to the downloaded image.
        Texture2D texture = new Texture2D(256, 256);


        WWW www = new WWW(RecomendedGames[whichGame].gameThumb);
        yield return www;
        www.LoadImageIntoTexture(texture);
        GetComponent<RawImage>().texture = texture;
        GetComponentInChildren<Text>().text = RecomendedGames[whichGame].gameTitle;
        // The button stays usable only from the first loaded thumbnail onward.
        gameObject.GetComponent<Button>().interactable = true;
    }

    public void ShowMoreGames(bool value)
    {
        if (GeAnimPanel)
        {
            if (value == true)
            {
                GeAnimPanel.MoveIn(eGUIMove.SelfAndChildren);
            }
            else
            {
                // Entry moves the panel and its children, while exit moves only the panel itself.
                GeAnimPanel.MoveOut(eGUIMove.Self);
            }
        }
    }

    public void GoGameLink()
    {
        Application.OpenURL(RecomendedGames[whichGame].gameLink);
    }
}
