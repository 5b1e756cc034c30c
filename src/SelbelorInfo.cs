using UnityEngine;

/// <summary>
/// One badge of the player's: its title, page, description, stars and category, and its image
/// once downloaded.
/// </summary>
public class SelbelorInfo
{
    public string title;
    public string selbelorURL;
    public string description;
    public string stars;
    public string category;
    public Texture2D selbelorImage;

    public SelbelorInfo(string title, string url, string description, string stars, string category)
    {
        this.title = title;
        this.selbelorURL = url;
        this.description = description;
        this.stars = stars;
        this.category = category;
    }
}
