/*
 * Data record of an id, a player id and a list of box ids.
 */
using UnityEngine;
using System.Collections.Generic;

class PartyNetworkData
{
    public int id;
    public int player_id;
    public List<int> monster_box_id = new List<int>();
}
