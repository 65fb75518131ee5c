/*
 * One news entry as returned by the news API. The JsonProperty names map the reply's snake_case
 * keys onto private fields, and SerializeField lets the same fields appear in the inspector. All
 * fields are read-only from outside the class.
 */
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class NewsItem
{
    [JsonProperty("heading")] [SerializeField] private string header;

    [JsonProperty("text")] [SerializeField] private string body;

    [JsonProperty("url")] [SerializeField] private string url;

    [JsonProperty("url_text")] [SerializeField] private string urlText;

    [JsonProperty("img_path")] [SerializeField] private string imagePath;

    public string Header
    {
        get { return header; }
    }

    public string Body
    {
        get { return body; }
    }

    public string Url
    {
        get { return url; }
    }

    public string UrlText
    {
        get { return urlText; }
    }

    public string ImagePath
    {
        get { return imagePath; }
    }
}
