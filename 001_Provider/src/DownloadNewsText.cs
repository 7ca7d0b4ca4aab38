/*
 * Shows downloaded news one article at a time, with previous/next buttons and an optional link
 * button. Start first fills the page from the PlayerPrefs copy, or from a fixed no-connection
 * message, and starts the download coroutine only when the stored download time is more than 60
 * minutes old. A successful download replaces the stored copy and timestamp, and a failed one
 * falls back to the offline path. Every path ends in LoadArticlesIntoPage, which splits the text
 * into newsArticles and shows the first article through ChangeArticle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

// Class that downloads the latest news


public class DownloadNewsText : MonoBehaviour
{
    public Text newsText;
    public List<string> newsArticles;
    private int currentArticle;
    public Button prevButton;
    public Button nextButton;
    public Button linkoutButton;

    private string url = "http://news.example/temp/news.txt";
    private string articles = string.Empty;
    private string linkoutURL = string.Empty;

    void Start()
    {
        OfflineNews();

        int lastDownloadTime = PlayerPrefs.GetInt("NewsDownloadTime");
        // Minutes since 1970 UTC, so a copy from days ago, or none yet (0), counts as stale.
        int minutesSinceDownload = Mathf.Abs(lastDownloadTime - (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalMinutes);
        Debug.LogWarning("Time since last download: " + minutesSinceDownload);
        // Example: a stored 1000 and a current 1030 give 30, so the cached copy stays; a current
        // 1090 gives 90, so a download starts.
        if (minutesSinceDownload > 60)
        {
            StartCoroutine(GetTextFromWWW());
        }
    }

    public void Linkout()
    {
        System.Uri link;
        // Only an absolute http or https address is opened; anything else, including an empty
        // linkoutURL, does nothing.
        if (System.Uri.TryCreate(linkoutURL.Trim(), System.UriKind.Absolute, out link)
            && (link.Scheme == System.Uri.UriSchemeHttp || link.Scheme == System.Uri.UriSchemeHttps))
        {
            Application.OpenURL(linkoutURL);
        }
    }

    public void ChangeArticle(int increment=1)
    {
        if (newsArticles == null) return;
        if (newsArticles.Count < 1) return;

        // Example with 3 articles at index 1 and increment 1: the index becomes 2, and 2+1 is not
        // above 3, so both buttons are enabled. Pressing next again gives 3, and 3+1 exceeds 3, so
        // the index is clamped back to 2 and next is disabled.
        currentArticle +=increment;
        if (currentArticle + increment > newsArticles.Count)
        {
            currentArticle = newsArticles.Count - 1;
            nextButton.interactable = false;
        }
        else if (currentArticle + increment < 0)
        {
            currentArticle = 0;
            prevButton.interactable = false;
        }
        else
        {
            nextButton.interactable = true;
            prevButton.interactable = true;
        }


            // An article written as text|address shows the part before the first bar and keeps the
            // second part for Linkout.
            string article = newsArticles[currentArticle];
            if (article.Contains("|") ){
                newsText.text = article.Split('|')[0];
                linkoutURL = article.Split('|')[1];
                if (linkoutButton != null)
                {
                    linkoutButton.gameObject.SetActive(true);
                }
            }
            else
            {
                newsText.text =  article;
                if (linkoutButton != null)
                {
                    linkoutButton.gameObject.SetActive(false);
                }
            }


    }

    void OfflineNews()
    {
        Debug.LogWarning("Offlin News");
        // Ends with a separator line, so the parser turns it into exactly one article.
        articles = "No connection, couldn't download the news.\n---\n";

        if (PlayerPrefs.HasKey("news"+url)){
            articles = PlayerPrefs.GetString("news" + url);
            Debug.LogWarning("News pulled from offline sources");
        }

        LoadArticlesIntoPage();
    }

    // Function that downloads the news
    IEnumerator GetTextFromWWW()
    {
        Debug.LogError("Downloading news data");
        WWW www = new WWW(url);
        yield return www;
        articles = string.Empty;

        if (www.error != null)
        {
            Debug.LogError("Error with news loading: " + www.error);
            // OfflineNews already rebuilds the page, and the call below rebuilds it again from the
            // same text.
            OfflineNews();
        }
        else
        {
            articles = www.text;

            PlayerPrefs.SetString("news" + url, www.text);
            PlayerPrefs.SetInt("NewsDownloadTime", (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalMinutes);
            Debug.LogWarning("Downloaded news from the server");
        }
        LoadArticlesIntoPage();
    }

    private void LoadArticlesIntoPage()
    {
        string[] articleLines = articles.Split("\n"[0]);
        newsArticles = new List<string>();
        string articleText = string.Empty;
        for (int i = 0; i < articleLines.Length; i++)
        {
            if (articleLines[i].Trim().ToLower().Equals("---"))
            {
                newsArticles.Add(articleText);
                articleText = string.Empty;
                // The line right after a separator is skipped. Example: the lines A, B, ---, x, C,
                // --- give two articles, A and B joined, then C. Text after the last separator is
                // never added.
                i++;
            }
            else
            {
                articleText += articleLines[i] + "\n";
            }
        }

        currentArticle = 0;
        // Increment 0 shows article 0 without moving. With no articles, ChangeArticle returns
        // early and the text stays as it was.
        ChangeArticle(0);
    }
}
