/*
 * Holds a decoded animation's frames, canvas size and loop flag, and chooses which frame to show
 * from Unity's elapsed time. Update adds scaled delta time and moves currentFrame forward, or
 * backward when speed is negative, wrapping when loops is set and otherwise holding the last or
 * first frame. GetCurrentFrame and OnGUI then read the frame Update selected. Dispose destroys
 * every frame texture, so the frames should not be drawn afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GifImage
{
    /// <summary>
    /// Filled in playback order by the decoder. It must hold at least one frame before Update,
    /// OnGUI or GetCurrentFrame runs, since all of them index it.
    /// </summary>
    public List<GifFrame> frames;
    public bool loops;
    /// <summary>
    /// Set only when a single-frame image runs past its end; from then on Update returns at once.
    /// </summary>
    bool finished = false;

    public Vector2 canvasSize;

    /// <summary>
    /// Seconds spent inside the current frame; it goes negative when speed is negative.
    /// </summary>
    float time = 0;
    int currentFrame = 0;

    [System.Serializable]
    public class GifFrame
    {
        public Texture2D tex;
        public float delayTime;

        public enum DisposalMethod
        {
            NoneSpec = 0,
            DoNotDispose = 1,
            RestoreToBackground = 2,
            RestoreToPrevious = 3
        }
        public DisposalMethod disposalMethod;

        public GifFrame()
        {
            tex = null;
            delayTime = 0.0f;
            disposalMethod = DisposalMethod.NoneSpec;
        }
    }

    public GifImage()
    {
        frames = new List<GifFrame>();
    }

    public void Dispose()
    {
        foreach (GifFrame i in frames) GameObject.Destroy(i.tex);
    }

    public void Update(float speed)
    {
        if (finished) return;
        time += Time.deltaTime * speed;
        // Example: with every delay at 0.1 and time at 0.25, the loop subtracts 0.1 twice,
        // advances two frames and leaves 0.05.
        if (time >= frames[currentFrame].delayTime)
        {
            while (time >= frames[currentFrame].delayTime)
            {
                time -= frames[currentFrame].delayTime;
                currentFrame++;
                if (currentFrame >= frames.Count)
                {
                    if (frames.Count == 1)
                    {
                        speed = 0;
                        finished = true;
                        frames[0].delayTime = 1000f;
                    }

                    if (loops)
                    {
                        currentFrame = 0;
                    }
                    else
                    {
                        currentFrame = frames.Count - 1;
                        speed = 0;
                        time = 0;
                    }
                    break;                                      // One pass a call, so frames without delay can't hold it here
                }
            }
        }
        else if (time < 0)
        {
            // Each step moves back one frame and adds that frame's delay, until time is no longer
            // negative.
            while (time < 0)
            {
                currentFrame--;  
                if (currentFrame < 0)
                {

                    if (frames.Count == 1)
                    {
                        speed = 0;
                        finished = true;
                        frames[0].delayTime = 1000f;
                    }

                    if (loops)
                    {
                        currentFrame = frames.Count - 1;  
                        time += frames[currentFrame].delayTime;
                        break;                                  // One pass a call, as above
                    }
                    else
                    {
                        currentFrame = 0;
                        speed = 0;
                        time = 0;
                    }
                }                              
                time += frames[currentFrame].delayTime;   
            }                            
        }                           
    }                               

    public void OnGUI()
    {
        // The box takes its size from the first frame, since every frame texture is built at the
        // full canvas size.
        GUI.Box(new Rect(0, 0, frames[0].tex.width, frames[0].tex.height), frames[currentFrame].tex);
    }

    public GifFrame GetCurrentFrame()
    {
        return frames[currentFrame];
    }
}
