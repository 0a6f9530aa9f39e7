/*
 * Battle display effect record read from a binary reader. The first fetcher given to
 * AvatarResultFetcher is kept for lookups. A copy made by the copy constructor shares every array
 * with its source.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 战斗表现
/// </summary>
public class AvatarResult : DescObject
{
    private static IAvatarResultFetcher mFetcher;
    /// <summary>
    /// Pet takes the value 2, following Spell's explicit 1.
    /// </summary>
    public enum AvatarResultType
    {
        None,
        Spell = 1,  //招式释放
        Pet,            //宠物表现
    }
    private int mOrder;
    /// <summary>
    /// Starts empty so that Describ is never null before Serialize runs. The other arrays stay null
    /// until then.
    /// </summary>
    private string[] mDesc = new string[0];
    private int mMonster;
    public AvatarResultType Type;
    private int[] mRound;
    private int[] mAttribute;
    private int[] mValue;
    public AvatarResult(){}
    public AvatarResult(AvatarResult origin):base(origin)
    {
        mOrder = origin.mOrder;
        mDesc = origin.mDesc;
        mMonster = origin.mMonster;
        Type = origin.Type;
        mRound = origin.mRound;
        mAttribute = origin.mAttribute;
        mValue = origin.mValue;
    }
    public static IAvatarResultFetcher AvatarResultFetcher
    {
        // Only the first non-null fetcher is kept, and later sets are ignored.
        set 
        {
            if (mFetcher == null)
            {
                mFetcher = value;        
            }
        }
        get
        {
            return mFetcher;
        }
    }
    /// <summary>
    /// The stream order is: an order byte, a type byte, a 32-bit monster id, attribute bytes,
    /// 16-bit values, description strings and then 32-bit rounds. Each list is prefixed by a
    /// one-byte count, so it holds at most 255 entries.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        mOrder = ios.ReadByte();
        Type = (AvatarResultType)ios.ReadByte();
        mMonster = ios.ReadInt32();
        int size = ios.ReadByte();
        mAttribute = new int[size];
        for (int i = 0; i < size; i++)
        {
            mAttribute[i] = ios.ReadByte();
        }

        size = ios.ReadByte();
        mValue = new int[size];
        for (int i = 0; i < size; i++)
        {
            mValue[i] = ios.ReadInt16();
        }
        size = ios.ReadByte();
        mDesc = new string[size];
        for (int i = 0; i < size; i++)
        {
            mDesc[i] = NetUtils.ReadUTF(ios);
        }
        size = ios.ReadByte();
        mRound = new int[size];
        for (int i = 0; i < size; i++)
        {
            mRound[i] = ios.ReadInt32();
        }
    }

    public int Order { get { return mOrder; } }
    public string[] Describ { get { return mDesc; } }
    public int Monster { get { return mMonster; } }
    public int[] Round { get { return mRound; } }
    public int[] Attribute { get { return mAttribute; } }
    public int[] Value { get { return mValue; } }

}
