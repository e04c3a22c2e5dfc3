using System;
using UnityEngine;

/// <summary>
/// Counts the photos a superfan holds, up to PictureMax. Raises events when a photo is taken, when
/// the limit is hit and when the stack is sent.
/// </summary>
public class PictureCollector : MonoBehaviour 
{
    //============================================================================
    // EVENTS
    //============================================================================

    /// <summary>
    /// Event called when a picture is taken
    /// </summary>
    public event Action<PictureCollector> PictureTaken;

    /// <summary>
    /// Event called when the picture number reached the maximum
    /// </summary>
    public event Action<PictureCollector> PictureMaxReached;

    /// <summary>
    /// Event called when a picture is consumed
    /// </summary>
    public event Action<PictureCollector> PictureConsumed;

    //============================================================================
    // PROPERTIES
    //============================================================================
    private int mPicture;
    /// <summary>
    /// Get/Set the number of picture
    /// </summary>
    public int Picture
    {
        get { return mPicture; }
        set
        {
            // Any assignment that lands at or above PictureMax raises PictureMaxReached, including
            // loading a saved count.
            mPicture = value;
            if (mPicture >= PictureMax && PictureMaxReached != null)
                PictureMaxReached(this);
        }
    }

    public int PictureMax = 10;

    public bool MaxPictureIsReached
    {
        get { return Picture >= PictureMax; }
    }



    //============================================================================
    // PUBLIC METHODS
    //============================================================================
    /// <summary>
    /// Method used by the superfan and called when it's taking a photo
    /// </summary>
    /// <returns>If false, the photo has been discarded</returns>
    public bool TakePicture()
    {
        // At the limit the photo is refused and no event fires.
        if (Picture >= PictureMax)
            return false;

        ++mPicture;

        if (PictureTaken != null)
            PictureTaken(this);

        if (Picture >= PictureMax && PictureMaxReached != null)
            PictureMaxReached(this);

        return true;
    }

    /// <summary>
    /// Method used by the superfan and called when it's sending the photo
    /// </summary>
    public void ConsumePicture()
    {
        // Goes through the setter, so with a PictureMax of zero or less this reset also counts as
        // reaching the limit.
        Picture = 0;

        if (PictureConsumed != null)
            PictureConsumed(this);
    }
}
