using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Decodes GIF LZW codes into index runs. Codes must be passed to getValue in stream order, since
/// each call adds an entry built from the previous run.
/// </summary>
public class CodeTable
{
    private Dictionary<int, int[]> mCodeTableBase;
    private int mLzwMinValue;
    private int mClearCodePos;
    private int mEndOfInfoCodePos;
    private int[] mLastVal;
    private bool mDataEnded;
    private int mLastKey;

    public CodeTable(int lzwMinValue)
    {
        mLzwMinValue = lzwMinValue;
        // Above 11 no table is built and the data counts as ended at once.
        if (lzwMinValue > 11)                           // GIF codes never exceed 12 bits
        {
            mCodeTableBase = new Dictionary<int, int[]>();
            mDataEnded = true;
            return;
        }
        initializeTable();
    }

    // Does the dirty work of resetting the table and initializing it's initial state.
    void initializeTable()
    {
        mCodeTableBase = new Dictionary<int, int[]>();
        for (int i = 0; i < (1 << mLzwMinValue); i++)
        {
            int[] entry = { i };
            mCodeTableBase.Add(i, entry);
        }

        // E.g. min value 2: roots 0..3, clear 4, end 5, first new key 6.
        mClearCodePos = 1 << mLzwMinValue;              // These positions will never be used if we initalize to one more than CT's max value
        mEndOfInfoCodePos = (1 << mLzwMinValue) + 1;
        mCodeTableBase.Add(mClearCodePos, null);
        mCodeTableBase.Add(mEndOfInfoCodePos, null);

        mLastKey = mEndOfInfoCodePos;                  // Variable determines what the next new key will be equal to. Essentially CTs size
        mLastVal = null;
    }

    // Returns the CodeTable value of key
    public int[] getValue(int key)
    {
        // This is the lookup table reset code. Just delete, reinitialise and ignore.
        if (key == mClearCodePos)                     
        {                                  
            // mLastVal is null again, so the next code is treated as a first code.
            initializeTable();                              
            return null;                                    
        }                                                   

        // This is the end of information code. Mark the data as ended.
        if (key == mEndOfInfoCodePos)                       
        {
            mDataEnded = true;
            return null;
        }
        
        if (mLastVal == null)
        {
            if (!mCodeTableBase.ContainsKey(key)) return null;
            mLastVal = mCodeTableBase[key];            // Special case for first key, used initally. LastVal becomes needed later
        }
        else if (mCodeTableBase.ContainsKey(key))     // If it's in the table add it
        {
            int[] val = mCodeTableBase[key];
            int[] newEntry = new int[mLastVal.Length + 1];
            mLastVal.CopyTo(newEntry, 0);
            // The new entry is the previous run plus the first index of this run.
            newEntry[mLastVal.Length] = val[0];         // This wierd bit where it copies (last+val[0]) is purely necessary for weirdness later
            // Once key 4095 is used, codes still decode but no entries are added.
            if (mLastKey < 0xFFF) mCodeTableBase.Add(++mLastKey, newEntry);     // The table holds at most 4096 codes
            mLastVal = val;
        }
        else                                          // If it's not just use the last bit again
        {
            int[] newEntry = new int[mLastVal.Length + 1];
            mLastVal.CopyTo(newEntry, 0);
            // The code is not yet defined, so it must be the last run plus its own first index,
            // e.g. {3,5} gives {3,5,3}.
            newEntry[mLastVal.Length] = newEntry[0];
            if (mLastKey < 0xFFF) mCodeTableBase.Add(++mLastKey, newEntry);
            mLastVal = newEntry;
        }

        return mLastVal;
    }

    // Returns true if the code stops here (required for reading)
    public bool HasDataEnded()
    {
        return mDataEnded;
    }

    // Returns the index where new values will be appended
    public int GetLastKey()
    {
        return mLastKey;
    }
}
