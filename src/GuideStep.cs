/*
 * One step of the new-player guide (keyed by GuideStepNum): the parameters the step points at, such
 * as the travel event or the building index the guide highlights.
 */
using System.IO;

public class GuideStep : DescObject
{
    private static IGuideStepFetcher mFetcher;
    private int[] mParam = new int[0];

    public GuideStep()
    {
    }

    public GuideStep(GuideStep origin)
        : base(origin)
    {
        mParam = origin.mParam;
    }

    /// <summary>
    /// Set once at start; later assignments are ignored.
    /// </summary>
    public static IGuideStepFetcher GuideStepFetcher
    {
        get { return mFetcher; }
        set { if (mFetcher == null) mFetcher = value; }
    }

    /// <summary>
    /// After the base fields: the parameters, a one-byte count and int32 values.
    /// </summary>
    public override void Serialize(BinaryReader ios)
    {
        base.Serialize(ios);
        int size = ios.ReadByte();
        mParam = new int[size];
        for (int i = 0; i < size; i++)
        {
            mParam[i] = ios.ReadInt32();
        }
    }

    /// <summary>
    /// Parameter index of guide step step; 0 when the step has no row or no such parameter.
    /// </summary>
    public static int TryGetParam(int step, int index = 0)
    {
        GuideStep guideStep = mFetcher == null ? null : mFetcher.GetGuideStepNoCopy(step);
        if (guideStep == null || index < 0 || index >= guideStep.mParam.Length)
        {
            return 0;
        }
        return guideStep.mParam[index];
    }
}
