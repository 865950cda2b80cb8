/*
 * Holds an id string paired with a byte array; both are set by the constructor and stay writable
 * through the ID and Data properties.
 */
using System.Web;

/// <summary>
/// Thumbnail
/// </summary>
public class Thumbnail
{

    private string id;
    private byte[] thumbnail_data;

    public Thumbnail(string id, byte[] data)
    {
        ID = id;
        Data = data;
    }

    public string ID
    {
        get { return id; }
        set { id = value; }
    }

    public byte[] Data
    {
        get { return thumbnail_data; }
        set { thumbnail_data = value; }
    }


}
