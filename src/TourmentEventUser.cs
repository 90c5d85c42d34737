/*
 * Holds one player's tournament record and rank, with their profile in Data.
 */
using UnityEngine;

public class TourmentEventUser
{
    public int Win;
    public int Lost;
    public int Matches;
    public int Ratio;
    public int Position;
    public int RankigPoints;
    public int ParticipationPoints;

    public User Data;
}
