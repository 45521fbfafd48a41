using System.Collections.Generic;
using UnityEngine;

public class StagesCompleted 
{
    /// <summary>
    /// -1 appears to mean the record has no server id yet.
    /// </summary>
    public int id = -1;
    public int level;
    public List<int> quest_completed = new List<int>();
    public int player_id;
}
