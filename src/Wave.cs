/*
 * Describes one wave: timed enemy elements, an optional instant element and its position, extra
 * spawn counts and flags, and dialogs. A new wave has empty lists and BossHealthIcon set to -1.
 */
using System.Collections.Generic;

public class Wave
{
    public Wave()
    {
        Elements = new List<WaveElement>();
        Dialogs = new List<Dialog>();
        BossHealthIcon = -1;
    }

    public List<WaveElement> Elements { get; set; }
    public WaveElement InstantElement { get; set; }
    public bool UseInstantElementPosition { get; set; }
    public float InstantElementPosition { get; set; }
    public int TentaclesCount { get; set; }
    public bool HasAntena { get; set; }
    public bool HasAid { get; set; }
    public int BossHealthIcon { get; set; }
    public List<Dialog> Dialogs { get; set; }
}
