/*
 * Holds the data for one level: its waves, end dialogs, rank thresholds and music. A new level
 * starts with empty lists and music index -1.
 */
using System.Collections.Generic;

public class GameLevel
{
    public GameLevel()
    {
        Waves = new List<Wave>();
        EndDialogs = new List<Dialog>();
        MusicIndex = -1;
    }

    public int Background { get; set; }
    public int[] RankTimes { get; set; }
    public int[] RankDamages { get; set; }
    public int[] RankPoints { get; set; }
    public int StyleRankBonus { get; set; }
    public int MusicIndex { get; set; }
    public List<Wave> Waves { get; set; }
    public List<Dialog> EndDialogs { get; set; }
}
