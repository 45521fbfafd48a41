using System.Collections.Generic;
using UnityEngine;

public class StagesCompleted 
{
    /// <summary>
    /// -1 until the server gives the record an id.
    /// </summary>
    public int id = Constants.defaultId;
    public int level;
    public List<int> quest_completed = new List<int>();
    public int player_id;
}
