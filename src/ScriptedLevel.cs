/*
 * Holds a level's scripted plays indexed by move number; GetPlayInfo returns null for a negative
 * or out-of-range move.
 */
using UnityEngine;

public class ScriptedLevel : ScriptableObject
{
    [SerializeField]
    private ScriptedPlay[] plays;

    public ScriptedPlay[] Plays
    {
        get { return plays; }
        set { plays = value; }
    }

    public ScriptedPlay GetPlayInfo(int move)
    {
        if (move < 0 || move >= plays.Length)
        {
            return null;
        }
        return plays[move];
    }
}
