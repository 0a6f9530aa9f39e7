/*
 * Holds one race guess: the chosen player's uid and name and whether its reward was claimed, read
 * in reward, uid, name order.
 */
using System.IO;

public class RaceGuessInfo
{
    public int GuessUid;

    public string GuessName = string.Empty;

    public bool IsRewarded;

    public RaceGuessInfo()
    {
    }

    public RaceGuessInfo(int guessUid, string guessName)
    {
        this.GuessUid = guessUid;
        this.GuessName = guessName;
    }

    public void ReadFrom(BinaryReader ios)
    {
        this.IsRewarded = ios.ReadBoolean();
        this.GuessUid = ios.ReadInt32();
        this.GuessName = NetUtils.ReadUTF(ios);
        // A negative uid replaces the name just read with the name of the default hero returned by
        // GetHeroByCopy.
        if (this.GuessUid < 0)
        {
            Hero byCopy = Hero.HeroFetcher.GetHeroByCopy(GameConstUtils.id_sect_race_default_hero);
            this.GuessName = byCopy.Name;
        }
    }
}
