using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class TwitterShare
{
    public string picture;	// ';'-separated image URLs
    [JsonIgnore]
    public Texture2D twitterImage;
}

public class DataInfo
{
    public string thumbnailUrl;
    public string appUrl;
    public TwitterShare twiter_share;
}

public class MoreVo
{
    public string title;
    public string description;
    public string star;
    public string thumbnailUrl;
    public string appUrl;
}

/// <summary>
/// Reads the ads server's answers: get_android_ad gives a DataInfo object, get_more_app an array of
/// MoreVo, get_vote_url an object with a url.
/// </summary>
public class Parse
{
    /// <summary>
    /// A broken answer gives null, which VGLib treats as no full-screen ad.
    /// </summary>
    public DataInfo GetFullScreen(string json)
    {
        try
        {
            return JsonConvert.DeserializeObject<DataInfo>(json);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Throws on a broken answer; VGLib then keeps the list it had.
    /// </summary>
    public List<MoreVo> GetMoreApp(string json)
    {
        return JsonConvert.DeserializeObject<List<MoreVo>>(json);
    }

    public string GetRateUrl(string json)
    {
        return (string)JObject.Parse(json)["url"];
    }
}
