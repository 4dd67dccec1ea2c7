using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Where all the dark magic happens.
public class AnimatedGifDrawer 
{
    public GifImage result;
    public byte[] bytes;
    bool isDoneInt;
    bool isErrorInt;

    // This is stored as a separate class for readability.
    class GraphicControl
    {
        public bool transparency;       // Whether this frame is transparent or not
        public GifImage.GifFrame.DisposalMethod disposalMethod;
        public float delayTime;
        public int transparentColIndex;
    }

    public bool isDone
    {
        get { return isDoneInt; }
    }

    public bool isError
    {
        get { return isErrorInt; }
    }

    public IEnumerator getFromBytes()
    {
        // Verify that header is actually a GIF
        if (bytes == null || bytes.Length < 13) { isDoneInt = true; isErrorInt = true; yield break; }
        string header = string.Empty;
        for (int i = 0; i < 6; i++) header += (char)bytes[i];
        if (!header.Contains("GIF")) { isDoneInt = true; isErrorInt = true; yield break; }
        int backgroundColorIndex = bytes[11];

        // Grab Global Color Table IF it can
        Color32[] gColTable = null;

        int nextToRead = 10;
        result = new GifImage();
        
        result.canvasSize = new Vector2((bytes[7] << 8) + bytes[6], (bytes[9] << 8) + bytes[8]);
        bool hasGlobalColorTable = ((128 & bytes[10]) == 0) ? false : true;  // 1 bit
        if (hasGlobalColorTable)
        {
            int sizeOfCT = 2 << ((7 & bytes[nextToRead++]));         // 3 bits
            backgroundColorIndex = bytes[nextToRead];                // 1 byte      
            nextToRead += 2;
            gColTable = ReadColorTable(bytes, ref nextToRead, sizeOfCT);
        }
        else
        {
            nextToRead = 13;                                         // Blocks start after the 13-byte header
        }

        bool ended = false;
        while (!ended)
        {
            if (nextToRead >= bytes.Length)
            {
                result = null;              // Return NULL. Let the calling class check for fail.
                isDoneInt = true;
                isErrorInt = true;
                yield break;
            }
            byte sectionIntroducer = bytes[nextToRead++];                   // Block defining variable. If it's equal to trailer, something has gone horrifically, horrifically wrong
            if (sectionIntroducer == 0x3B)                                  // Trailer stuff
            {
                ended = true;                                               // Program has succesfully ended here.
                isDoneInt = true;
            }
            else if (sectionIntroducer == 0x21)                             // 0x21 defines if it's an extension block
            {
                byte extentionType = bytes[nextToRead++];                   // Defines the type of extention. We want to ignore all but GCE
                if (extentionType == 0xFF)                                  // Getting the sub-type of extension.
                {
                    // Application Extentions. Because they are useless they are ignored completely, but since they contain the information neccesary to determine looping, they are read, if only to be thrown away
                    string applicationName = string.Empty;
                    nextToRead++;                                           // Consume the block size (11) before the name
                    for (int i = 0; i < 11 && nextToRead < bytes.Length; i++) applicationName += (char)bytes[nextToRead++];
                    if (applicationName.Contains("NETSCAPE"))                // Look for looping information.
                    {
                        result.loops = true;
                    }
                    // These "blocks" contain lots of smaller blocks (such as platform specific information in Windows Media Player). Can be discarded for our purposes.
                    while (nextToRead < bytes.Length && bytes[nextToRead] != 0)
                    {
                        nextToRead += 1 + bytes[nextToRead];
                    }
                    nextToRead++;                                           // Consume the extra bit at the end of the block
                }
                else if (extentionType == 0xF9)                             // The one case we DO want to handle is the GCE. 
                {
                    GraphicControl gc = new GraphicControl();
                    nextToRead++;                                           // Consume unused blocksize= 4
                    gc.disposalMethod = (GifImage.GifFrame.DisposalMethod)((bytes[nextToRead] & 0x1C) >> 2);         // Check disposal method
                    gc.transparency = ((bytes[nextToRead++] & 0x01) == 0) ? false : true; ;     // Check if it's transparent
                    gc.delayTime = ((bytes[nextToRead + 1] << 8) + (bytes[nextToRead])) / 100.0f;       // Convert centiseconds to seconds
                    if (gc.delayTime == 0) gc.delayTime = 0.016f;       // Some dodgy GIF editors put no delay in. Negative delay retreats in it's timing - bad. 0 slows to max delay - very bad.
                    nextToRead += 2;
                    gc.transparentColIndex = bytes[nextToRead++];
                    nextToRead++;                                       // Consume unused terminator

                    if (bytes[nextToRead] == 0x21 && bytes[nextToRead + 1] == 0xFE)     // Check if a comment is present. If it is, consume it.
                    {
                        nextToRead += 2;
                        while (nextToRead < bytes.Length && bytes[nextToRead] != '\0') nextToRead += 1 + bytes[nextToRead];
                        if (nextToRead >= bytes.Length)
                        {
                            result = null;              // Return NULL. Let the calling class check for fail.
                            isDoneInt = true;
                            isErrorInt = true;
                            yield break;
                        }
                        nextToRead++;
                    }

                    if (bytes[nextToRead] == 0x21)                      // Check for plain text extension to consume & ignore it
                    {
                        nextToRead++;
                        if (bytes[nextToRead++] == 1)                // Again, it is .1 longer than known
                        {
                            SkipPlainText(bytes, ref nextToRead);
                        }
                    }
                    else if (bytes[nextToRead++] == 0x2C)               // It it's not, load the frame if it's an image block
                    {
                        result.frames.Add(ReadImageBlock(bytes, gColTable, backgroundColorIndex, ref nextToRead, result, gc));
                        yield return true;
                    }
                }
                else if (extentionType == 0xFE)                         // Found a comment extension. Consume. Consume. CONSUME. Throw away. IGNORE.
                {
                    while (nextToRead < bytes.Length && bytes[nextToRead] != '\0') nextToRead += 1 + bytes[nextToRead];
                    if (nextToRead >= bytes.Length)
                    {
                        result = null;              // Return NULL. Let the calling class check for fail.
                        isDoneInt = true;
                        isErrorInt = true;
                        yield break;
                    }
                    nextToRead++;
                }
                else if (extentionType == 1)
                {
                    SkipPlainText(bytes, ref nextToRead);
                }
            }
            else if (sectionIntroducer == 0x2C)                         // Yeah, but what if the file ISN't legacy-cool? Time to read the image block.
            {
                result.frames.Add(ReadImageBlock(bytes, gColTable, backgroundColorIndex, ref nextToRead, result));
            }
            else                                                        // I f*** up. Or there's been an improper file conversion. Or someone is toying with you.
            {
                result = null;              // Return NULL. Let the calling class check for fail.
                isDoneInt = true;
                isErrorInt = true;
                yield break;
            }
        }
        isDoneInt = true;
        yield break;
    }

    // Evil things that I ignore
    private static int SkipPlainText(byte[] bytes, ref int nextToRead)
    {
        nextToRead += 1 + bytes[nextToRead];
        while (nextToRead < bytes.Length && bytes[nextToRead] != '\0') nextToRead += 1 + bytes[nextToRead];
        if (nextToRead >= bytes.Length)
        {
            return System.Int32.MaxValue;              // Return NULL. Let the calling class check for fail.
        }
        nextToRead++;
        return nextToRead;
    }

    // Reads an Image block and then returns the screen canvas with the frame in it
    static GifImage.GifFrame ReadImageBlock(byte[] bytes, Color32[] colorTable, int bgColIndex, ref int nextToRead, GifImage gif, GraphicControl gc = null)
    {
        // Image Count Image Descriptor. 
        GifImage.GifFrame curFrame = new GifImage.GifFrame();

        // General variables
        int left = (bytes[nextToRead + 1] << 8) + bytes[nextToRead]; nextToRead += 2;       // Image Deescriptor - sprite's left pos.        Load texture at position offset by this (from left, flip y axis)
        int top =   (bytes[nextToRead + 1] << 8) + bytes[nextToRead]; nextToRead += 2;       // Image Deescriptor - sprite's top pos.         Load texture at position offset by this (from top, flip y axis)
        int width = (bytes[nextToRead + 1] << 8) + bytes[nextToRead]; nextToRead += 2;       // Image Deescriptor - sprite's width 
        int height =  (bytes[nextToRead + 1] << 8) + bytes[nextToRead]; nextToRead += 2;      // Image Deescriptor - sprite's height

        bool isInterlaced = ((bytes[nextToRead] & 0x40) == 0) ? false : true; // Whether rows are interlaced or no
        if ((bytes[nextToRead] & 0x80) != 0)              // Optional: Local color table data.
        {
            int sizeOfCT = 2 << ((7 & bytes[nextToRead++]));    // 3 bits
            colorTable = ReadColorTable(bytes, ref nextToRead, sizeOfCT);       // Replaces color table
        }
        else
        {
            nextToRead++;                                       // Dead, wasted bit.
        }

        // Image Data
        int firstByteOfCodeBlock = bytes[nextToRead++];          // Stores the LZW Minimum Code Value (And, once it gets later, the Clear Code). This also triples as incrementor in the upper levels of the algorithm.

        List<int> list = new List<int>();                        // The lower level algorithm that decrunches the LZW.
        int lzwMinValue = firstByteOfCodeBlock;                  // The thing Data Descriptor is named after. 
        int nextIndexLength = lzwMinValue;
        int currentNumForIndex = 0;
        int runningTotalFromBlock = 0;
        CodeTable codeTable = new CodeTable(firstByteOfCodeBlock);
        long pixelCount = (long)width * height;                  // Indices beyond the frame's own area are never drawn

        while (nextToRead < bytes.Length && bytes[nextToRead] > 0)
        {
            int sectionSize = bytes[nextToRead++] + (nextToRead - 1);           // nextToRead -1 to make these properly concurrent
            while (nextToRead <= sectionSize && nextToRead < bytes.Length)      // Read all bytes in this block. 
            {
                if (!codeTable.HasDataEnded())                                  // Once LZW has said it's done, the remaining bytes are just skipped
                {
                    for (int j = 0; j < 8; j++)                                 // LZW 
                    {
                        runningTotalFromBlock += ((bytes[nextToRead] & (1 << (j % 32))) == 0) ? 0 : (1 << ((currentNumForIndex) % 32));      // Absolutely nasty bit of bitshifting garbage. Damn Endians
                        currentNumForIndex++;
                        if (currentNumForIndex == nextIndexLength + 1)          // Now that we have enough, read these two bytes.
                        {
                            currentNumForIndex = 0;
                            int[] tempArray = codeTable.getValue(runningTotalFromBlock);
                            runningTotalFromBlock = 0;

                            if (tempArray != null)
                            {
                                if (list.Count + (long)tempArray.Length <= pixelCount)
                                {
                                    list.AddRange(tempArray);
                                }
                                else
                                {
                                    for (int k = 0; k < tempArray.Length && list.Count < pixelCount; k++) list.Add(tempArray[k]);
                                }
                                if (codeTable.GetLastKey() < 0x0800 && codeTable.GetLastKey() == ((1 << (nextIndexLength + 1)) - 1))  // Why would anyone want LZW key sizes to exceed 0x0800? They would immediately either reset, or end.
                                { nextIndexLength++; }
                            }
                            else
                            {
                                if (codeTable.HasDataEnded()) break;

                                // Now what? There's no proper value for that. No need to panic though, as we don't need to keep it, since it's just discarded
                                // Key gets added and later referential keys are wrong, but those are invisible anyway.
                                nextIndexLength = lzwMinValue;   // Resetting is a good idea at this point, because screw it, something has gone horribly, horribly wrong there.
                            }
                        }
                    }
                }
                nextToRead++;
            }
        }

        // Store the resultant texture in the GifImage's frame
        Texture2D tex = null;

        if (gc != null)     // if it has different disposal methods.
        {
            curFrame.delayTime = gc.delayTime;

            GifImage.GifFrame.DisposalMethod prevMethod = gif.frames.Count > 0 ? gif.frames[gif.frames.Count - 1].disposalMethod : GifImage.GifFrame.DisposalMethod.RestoreToBackground;
            switch (prevMethod)
            {
                case GifImage.GifFrame.DisposalMethod.RestoreToPrevious:
                    // Search backwards until you find a non-restoretoprevious frame
                    int n = gif.frames.Count - 1;
                    for (; n >= 0; n--)
                    {
                        if (gif.frames[n].disposalMethod != GifImage.GifFrame.DisposalMethod.RestoreToPrevious)
                        {
                            break;
                        }
                    }
                    if (n < 0)
                    {
                        if (gc.transparency)
                        {
                            tex = GenerateTexture(colorTable, gif.canvasSize, list, left, top, width, height, gc, isInterlaced);
                        }
                        else
                        {
                            tex = GenerateTexture(colorTable, gif.canvasSize, list, left, top, width, height, isInterlaced);
                        }
                    }
                    else if (gif != null && gif.frames.Count > 0)   // Generate texture that is overlaid on the frame restored to
                    {
                        tex = GenerateTexture(colorTable, gif.canvasSize, list, left, top, width, height, gc, gif.frames[n].tex, isInterlaced);
                    }
                    else
                    {
                        if (gc.transparency)
                        {
                            tex = GenerateTexture(colorTable, gif.canvasSize, list, left, top, width, height, gc, isInterlaced);
                        }
                        else
                        {
                            tex = GenerateTexture(colorTable, gif.canvasSize, list, left, top, width, height, isInterlaced);
                        }
                    }
                    break;
                case GifImage.GifFrame.DisposalMethod.DoNotDispose:
                    if (gif != null && gif.frames.Count > 0)      // Generate texture that is overlaid on the previous texture
                    {
                        tex = GenerateTexture(colorTable, gif.canvasSize, list, left, top, width, height, gc, gif.frames[gif.frames.Count - 1].tex, isInterlaced);
                    }
                    else
                    {
                        if (gc.transparency)
                        {
                            tex = GenerateTexture(colorTable, gif.canvasSize, list, left, top, width, height, gc, isInterlaced);
                        }
                        else
                        {
                            tex = GenerateTexture(colorTable, gif.canvasSize, list, left, top, width, height, isInterlaced);
                        }
                    }
                    break;
                case GifImage.GifFrame.DisposalMethod.NoneSpec:
                default:
                    if (gc.transparency)
                    {
                        tex = GenerateTexture(colorTable, gif.canvasSize, list, left, top, width, height, gc, isInterlaced);
                    }
                    else
                    {
                        tex = GenerateTexture(colorTable, gif.canvasSize, list, left, top, width, height, isInterlaced);
                    }
                    break;
            }
            curFrame.disposalMethod = gc.disposalMethod;
        }
        else
        {
            tex = GenerateTexture(colorTable, gif.canvasSize, list, left, top, width, height, isInterlaced);
        }

        nextToRead++;       // Consume the non-existant genuinely useless terminator
        tex.Apply();
        curFrame.tex = tex;
        return curFrame;            // Return the frame. Over the course of the program's running, the array will be filled with finished frames.
    }

    static int GetInterlaceRowNum(int baseRowNum, int height, ref int rowSubtractor, ref int interlaceStep)
    {
        int[] jumpTable = { 8, 8, 4, 2 };
        int[] offTable = { 0, 4, 2, 1 };

        int rowNum = ((baseRowNum - rowSubtractor) * jumpTable[interlaceStep]) + offTable[interlaceStep];
        while (rowNum >= height && interlaceStep < 3)
        {
            interlaceStep++;
            rowSubtractor = baseRowNum;
            rowNum = ((baseRowNum - rowSubtractor) * jumpTable[interlaceStep]) + offTable[interlaceStep];
        }

        return rowNum;
    }

    // Generates the frame texture with graphic controls and based upon the previous frame
    static Texture2D GenerateTexture(Color32[] colorTable, Vector2 canvasSize, List<int> indexList, int left, int top, int width, int height, GraphicControl gc, Texture2D previous, bool interlace)
    {
        int n = 0;
        Texture2D tex = new Texture2D((int)canvasSize.x, (int)canvasSize.y);
        tex.SetPixels32(previous.GetPixels32());
        int relative = (int)(canvasSize.y - height - top);

        if (interlace)
        {
            int rowSubtractor=0, interlaceStep=0;

            foreach (int colorNumber in indexList)
            {
                int baseRowNum = n / width;
                int rowNum = GetInterlaceRowNum(baseRowNum, height, ref rowSubtractor, ref interlaceStep);

                if ((!gc.transparency || colorNumber != gc.transparentColIndex) && IsValidColorIndex(colorTable, colorNumber))
                    tex.SetPixel(left + (n % width), height - rowNum + relative - 1, colorTable[colorNumber]);
                n++;
            }
        }
        else
        {

            foreach (int colorNumber in indexList)
            {
                if ((!gc.transparency || colorNumber != gc.transparentColIndex) && IsValidColorIndex(colorTable, colorNumber))
                    tex.SetPixel(left + (n % width), height - (n / width) + relative - 1, colorTable[colorNumber]);
                n++;
            }
        }

        tex.filterMode = FilterMode.Point;
        return tex;
    }

    // Repeated code for the first frame
    static Texture2D GenerateTexture(Color32[] colorTable, Vector2 canvasSize, List<int> indexList, int left, int top, int width, int height, GraphicControl gc, bool interlace)
    {
        int n = 0;
        Texture2D tex = new Texture2D((int)canvasSize.x, (int)canvasSize.y);
        Color32 trans = new Color32(0x00, 0x00, 0x00, 0x00);
        int relative = (int)(canvasSize.y - height - top);              // Positioning on the Y-Axis. Since all editors use (0,0) at top-left, we have to correct this bit where we can
        if (interlace)
        {
            int rowSubtractor = 0;
            int interlaceStep = 0;
            foreach (int colorNumber in indexList)
            {
                int baseRowNum = n / width;              // Finds what the row would be
                int rowNum = GetInterlaceRowNum(baseRowNum, height, ref rowSubtractor, ref interlaceStep);       // Deals with the bizarre hack that is interlacing

                // Tests to see if the color is transparent. 
                if (colorNumber == gc.transparentColIndex)
                    tex.SetPixel(left + (n % width), height - rowNum + relative - 1, trans);
                else if (IsValidColorIndex(colorTable, colorNumber))
                    tex.SetPixel(left + (n % width), height - rowNum + relative - 1, colorTable[colorNumber]);
                n++;
            }
        }
        else
        {
            foreach (int colorNumber in indexList)
            {
                if (colorNumber == gc.transparentColIndex)
                    tex.SetPixel(left + (n % width), height - (n / width) + relative - 1, trans);
                else if (IsValidColorIndex(colorTable, colorNumber))
                    tex.SetPixel(left + (n % width), height - (n / width) + relative - 1, colorTable[colorNumber]);
                n++;
            }
        }

        tex.filterMode = FilterMode.Point;
        return tex;
    }

    // Repeated code for the first frame
    // However this time it's being built from scratch without any previous texture or weird transparency constraintsd
    static Texture2D GenerateTexture(Color32[] colorTable, Vector2 canvasSize, List<int> indexList, int left, int top, int width, int height, bool interlace)
    {
        int n = 0;
        Texture2D tex = new Texture2D((int)canvasSize.x, (int)canvasSize.y);
        int relative = (int)(canvasSize.y - height - top);

        if (interlace)
        {
            int rowSubtractor = 0;
            int interlaceStep = 0;
            foreach (int colorNumber in indexList)
            {
                int baseRowNum = n / width;
                int rowNum = GetInterlaceRowNum(baseRowNum, height, ref rowSubtractor, ref interlaceStep);

                if (IsValidColorIndex(colorTable, colorNumber))
                    tex.SetPixel(left + (n % width), height - rowNum + relative - 1, colorTable[colorNumber]);
                n++;
            }
        }
        else
        {
            foreach (int colorNumber in indexList)
            {
                if (IsValidColorIndex(colorTable, colorNumber))
                    tex.SetPixel(left + (n % width), height - (n / width) + relative - 1, colorTable[colorNumber]);
                n++;
            }
        }

        tex.filterMode = FilterMode.Point;
        return tex;
    }

    private static bool IsValidColorIndex(Color32[] colorTable, int colorNumber)
    {
        return colorTable != null && colorNumber >= 0 && colorNumber < colorTable.Length;
    }

    static Color32[] ReadColorTable(byte[] bytes, ref int nextToRead, int sizeOfCT)
    {
        Color32[] table = new Color32[sizeOfCT];
        for (int i = 0; i < sizeOfCT && nextToRead + 2 < bytes.Length; i++)
        {
            byte red = bytes[nextToRead++];
            byte green = bytes[nextToRead++];
            byte blue = bytes[nextToRead++];

            table[i] = new Color32(red, green, blue, 0xFF);
        }

        return table;
    }
}
